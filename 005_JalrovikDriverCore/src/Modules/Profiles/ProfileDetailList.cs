/*
 * Holds the detail lines of a profile in two sections, basic and custom. It turns them into
 * localized display text for Profile.UpdateDetailsForView. Both Add methods store each value as
 * text through CreateDetail, and ToViewLines renders the basic section first, then the custom one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// The details of a profile, in basic settings and custom settings.
    /// </summary>
    [DataContract]
    public class ProfileDetailList
    {
        [DataMember]
        public List<ProfileDetail> BasicSettings { get; set; }

        [DataMember]
        public List<ProfileDetail> CustomSettings { get; set; }

        /// <summary>
        /// Deserialization skips this constructor, so either list can be null afterwards;
        /// AddViewLines tolerates that.
        /// </summary>
        public ProfileDetailList()
        {
            BasicSettings = new List<ProfileDetail>();
            CustomSettings = new List<ProfileDetail>();
        }

        public void AddBasicSettings(ProfileItemType itemType, ProfileItemDetailValue item, ProfileDetailType detailType, object value)
        {
            BasicSettings.Add(CreateDetail(itemType, item, detailType, value));
        }

        public void AddCustomSettings(ProfileItemType itemType, ProfileItemDetailValue item, ProfileDetailType detailType, object value)
        {
            CustomSettings.Add(CreateDetail(itemType, item, detailType, value));
        }

        //  Lines for display: "Basic settings", its items, "Custom settings", its items.
        public List<string> ToViewLines()
        {
            // The basic section always comes before the custom section, each headed by its
            // localized title.
            List<string> lines = new List<string>();
            AddViewLines(lines, ProfileItemDetailValue.BasicSettings, BasicSettings);
            AddViewLines(lines, ProfileItemDetailValue.CustomSettings, CustomSettings);
            return lines;
        }

        protected static void AddViewLines(List<string> lines, ProfileItemDetailValue title, List<ProfileDetail> details)
        {
            // An empty or null section is left out entirely, heading included, so a profile with
            // no custom items shows only the basic block.
            if (details == null || details.Count == 0)
            {
                return;
            }
            lines.Add(ResourceHelper.GetStringFromResource(title.ToString()));
            foreach (ProfileDetail detail in details)
            {
                string value = detail.Value;
                // Enum and ResourceMatch values hold resource keys and are translated. Every other
                // type is shown as stored.
                if (detail.DetailType == ProfileDetailType.Enum || detail.DetailType == ProfileDetailType.ResourceMatch)
                {
                    value = ResourceHelper.GetStringFromResource(detail.Value);
                }
                string label = ResourceHelper.GetStringFromResource(detail.Item.ToString());
                // With label L and value V the line is "L: V", or "L V" when ItemType is
                // ResourceMatchNoColon.
                lines.Add(detail.ItemType == ProfileItemType.ResourceMatchNoColon ? label + " " + value : label + ": " + value);
            }
        }

        protected static ProfileDetail CreateDetail(ProfileItemType itemType, ProfileItemDetailValue item, ProfileDetailType detailType, object value)
        {
            // A null value becomes an empty string. Anything else goes through ToString, so 3
            // becomes "3" and an enum becomes its member name, which AddViewLines then uses as a
            // resource key for Enum details.
            return new ProfileDetail()
            {
                ItemType = itemType,
                Item = item,
                DetailType = detailType,
                Value = value == null ? string.Empty : value.ToString()
            };
        }
    }
}
