/*
 * A saved settings profile stored through DataContract serialization: identity, name, description,
 * icon, type, the saved settings bytes (Data) and the ProfileDetails list. Name, Description, Icon
 * and the two display lists raise PropertyChanged so bound views refresh. The display lists are
 * not DataMembers, so after loading, or after changing details or the description,
 * UpdateDetailsForView must be called to rebuild them. IsValid is the check applied to a profile
 * read from a file.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// A saved set of settings: the view models' saved state (Data) and its details for display.
    /// </summary>
    [DataContract]
    public class Profile : INotifyPropertyChanged
    {
        /// <summary>
        /// The ID value that marks the factory default profile rather than one tied to a driver's
        /// ModelSignature.
        /// </summary>
        public static readonly string FactoryDefaultID = "FactoryDefault";

        /// <summary>
        /// Raised with the property name after each notifying setter stores its new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        //  The driver the profile was saved for (ModelSignature), or FactoryDefaultID.
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// Backing field so that the setter can raise PropertyChanged; the same pattern repeats for
        /// Description, Icon and both display lists.
        /// </summary>
        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChange("Name");
            }
        }

        private string _Description;
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                NotifyPropertyChange("Description");
            }
        }

        private IconEnum _Icon;
        [DataMember]
        public IconEnum Icon
        {
            get { return _Icon; }
            set
            {
                _Icon = value;
                NotifyPropertyChange("Icon");
            }
        }

        /// <summary>
        /// The constructor sets this to Custom, and IsValid accepts only Custom.
        /// </summary>
        [DataMember]
        public ProfileType Type { get; set; }

        //  VMCPropertyStorage saved to a stream.
        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>
        /// Deserialization does not run the constructor, so this can be null when the stored data
        /// lacks it; UpdateDetailsForView guards against that.
        /// </summary>
        [DataMember]
        public ProfileDetailList ProfileDetails { get; set; }

        private List<string> _DetailsForView;
        /// <summary>
        /// Not a DataMember, so it is never stored; UpdateDetailsForView rebuilds it from
        /// ProfileDetails.
        /// </summary>
        public List<string> DetailsForView
        {
            get { return _DetailsForView; }
            set
            {
                _DetailsForView = value;
                NotifyPropertyChange("DetailsForView");
            }
        }

        private List<string> _DetailsWithDescriptionForView;
        public List<string> DetailsWithDescriptionForView
        {
            get { return _DetailsWithDescriptionForView; }
            set
            {
                _DetailsWithDescriptionForView = value;
                NotifyPropertyChange("DetailsWithDescriptionForView");
            }
        }
        #endregion

        /// <summary>
        /// These defaults apply only to profiles created in code, because a deserialized Profile
        /// skips the constructor.
        /// </summary>
        public Profile()
        {
            Type = ProfileType.Custom;
            ProfileDetails = new ProfileDetailList();
        }

        public void UpdateDetailsForView()
        {
            // Replaces a null ProfileDetails, which a deserialized profile can have, so
            // ToViewLines below has an object to work on.
            if (ProfileDetails == null)
            {
                ProfileDetails = new ProfileDetailList();
            }
            // This must be set before the block below, because the description list copies
            // DetailsForView.
            DetailsForView = ProfileDetails.ToViewLines();

            List<string> withDescription = new List<string>();
            if (!string.IsNullOrEmpty(Description))
            {
                // The description comes first, prefixed with the localized "Description" label, in
                // the form "<label>: <text>"; with an empty description no such line is added.
                withDescription.Add(ResourceHelper.GetStringFromResource(ProfileItemDetailValue.Description.ToString()) + ": " + Description);
            }
            withDescription.AddRange(DetailsForView);
            // A new list is assigned rather than the old one being filled, so the setter raises
            // PropertyChanged and the view refreshes.
            DetailsWithDescriptionForView = withDescription;
        }

        //  A profile read from a file must be a user's profile with a name and saved settings (its driver is checked on import).
        public static bool IsValid(Profile profile)
        {
            // A whitespace-only name, missing Data or any type other than Custom makes the profile
            // invalid.
            return profile != null && !string.IsNullOrWhiteSpace(profile.Name) && profile.Data != null && profile.Type == ProfileType.Custom;
        }

        protected void NotifyPropertyChange(string propertyName)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
