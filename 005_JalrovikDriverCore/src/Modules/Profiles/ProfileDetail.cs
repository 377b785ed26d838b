using System.Runtime.Serialization;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// One line of a profile's details: an item and its value.
    /// </summary>
    [DataContract]
    public class ProfileDetail
    {
        [DataMember]
        public ProfileItemType ItemType { get; set; }

        [DataMember]
        public ProfileItemDetailValue Item { get; set; }

        [DataMember]
        public ProfileDetailType DetailType { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
