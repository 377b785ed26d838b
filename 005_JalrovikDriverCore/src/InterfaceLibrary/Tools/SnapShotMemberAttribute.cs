using System;

namespace Jalrovik.Driver.Core.InterfaceLibrary.Tools
{
    /// <summary>
    /// Marks a member taken in a snapshot.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SnapShotMemberAttribute : Attribute
    {
        /// <summary>
        /// Name the member is taken under.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Comma-separated properties of the member's value taken as well.
        /// </summary>
        public string PropertiesToExpand { get; set; }
    }
}
