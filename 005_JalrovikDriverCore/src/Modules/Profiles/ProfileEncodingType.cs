using System;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// Enum for an encoded strings
    /// </summary>
    public enum ProfileEncodingType
    {
        /// <summary>
        /// value 0
        /// </summary>
        None
    }
}
