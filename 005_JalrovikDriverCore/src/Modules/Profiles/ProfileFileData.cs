using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// The content of a profile export file.
    /// </summary>
    [DataContract]
    public class ProfileFileData
    {
        [DataMember]
        public List<Profile> ProfileData { get; set; }
    }
}
