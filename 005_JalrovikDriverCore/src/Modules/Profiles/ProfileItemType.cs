using System;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// This class contains enumerations of profile item types.
    /// </summary>
    public enum ProfileItemType
    {
        /// <summary>
        /// Marker
        /// </summary>
        Marker,

        /// <summary>
        /// Separator
        /// </summary>
        Separator,

        /// <summary>
        /// String
        /// </summary>
        String,

        /// <summary>
        /// Enum
        /// </summary>
        Enum,

        /// <summary>
        /// ResourceMatch
        /// </summary>
        ResourceMatch,

        /// <summary>
        /// Formatted
        /// </summary>
        Formatted,

        /// <summary>
        /// ResourceMatchNoColon
        /// </summary>
        ResourceMatchNoColon
    }
}
