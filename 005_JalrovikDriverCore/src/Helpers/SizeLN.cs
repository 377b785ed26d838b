/*
 * Describes a serializable width and height pair of LengthNumber values, each keeping both its
 * micron and thousandth-inch figures.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Helpers
{
    [DataContract]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Data contract")]
    public struct SizeLN
    {
        [DataMember]
        public LengthNumber Width { get; set; }

        [DataMember]
        public LengthNumber Height { get; set; }
    }
}
