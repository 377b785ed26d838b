/*
 * Describes a serializable rectangle whose position and size are each a LengthNumber. Every
 * coordinate carries both its micron and thousandth-inch values.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Helpers
{
    [DataContract]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Data contract")]
    public struct RectLN
    {
        [DataMember]
        public LengthNumber X { get; set; }

        [DataMember]
        public LengthNumber Y { get; set; }

        [DataMember]
        public LengthNumber Width { get; set; }

        [DataMember]
        public LengthNumber Height { get; set; }
    }
}
