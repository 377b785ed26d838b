/*
 * Describes one tab for data binding: image names for its states, a tab name, and a sub-label
 * derived from that name. ImageName is written through the BindableBase SetProperty helper.
 * TabName and the two state image names are plain assignments. TabSubLabel is worked out on every
 * read from the current TabName, so it always follows the name that was set last.
 */
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Properties;

namespace Jalrovik.Driver.Core.Features.Model
{
    /// <summary>
    /// Provides the data model of individual tabs
    ///     <code>ImageName</code> - Name of the image for a tab
    /// </summary>
    public class TabItem : BindableBase
    {
        protected string _ImageName;
        /// <summary>
        /// Name of the image
        /// </summary>
        public string ImageName
        {
            get
            {
                return _ImageName;
            }

            set
            {
                SetProperty(ref _ImageName, value);
            }
        }
        protected string _TabName;
        /// <summary>
        /// Assigns the field directly, unlike ImageName; because TabSubLabel reads this field, a
        /// new name changes the sub-label on its next read.
        /// </summary>
        public string TabName
        {
            get
            {
                return _TabName;
            }
            set
            {
                _TabName = value;
            }
        }
        protected string _TabSubLabel;
        public string TabSubLabel
        {
            get
            {
                // Matching is exact and case-sensitive; for example, "Layout" gives
                // Resources.LayoutSubLabel, while "layout" or any unlisted name falls to the
                // default case.
                switch (_TabName)
                {
                    case "QuickPrint":
                        return Resources.QuickPrintSubLabel;

                    case "Basic":
                        return Resources.BasicSubLabel;

                    case "Layout":
                        return Resources.LayoutSubLabel;

                    case "Finishing":
                        return Resources.FinishingSubLabel;

                    case "Imaging":
                        return Resources.ImagingSubLabel;

                    case "Publishing":
                        return Resources.PublishingSubLabel;

                    case "Job":
                        return Resources.JobSubLabel;

                    case "Advanced":
                        return Resources.AdvancedSubLabel;

                    case "Admin":
                        return Resources.AdminSubLabel;

                    default:
                        // Fallback for names outside the list; it returns the protected field,
                        // which has no setter here and stays null unless code with access to it
                        // assigns one.
                        return _TabSubLabel;
                }
            }
        }
        public string UnselectedImageName { get; set; }
        public string SelectedImageName { get; set; }
    }
}
