using System;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// A collection of enumeration members.
    /// </summary>
    public enum ProfileDetailType
    {
        /// <summary>
        /// None = 0
        /// </summary>
        None,

        /// <summary>
        /// Marker = 1
        /// </summary>
        Marker,

        /// <summary>
        /// Separator = 2
        /// </summary>
        Separator,

        /// <summary>
        /// String = 3
        /// </summary>
        String,

        /// <summary>
        /// Int = 4
        /// </summary>
        Int,

        /// <summary>
        /// LengthNumber = 5
        /// </summary>
        LengthNumber,

        /// <summary>
        /// Enum = 6
        /// </summary>
        Enum,

        /// <summary>
        /// ResourceMatch = 7
        /// </summary>
        ResourceMatch,

        /// <summary>
        /// Formatted = 8
        /// </summary>
        Formatted
    }
}
