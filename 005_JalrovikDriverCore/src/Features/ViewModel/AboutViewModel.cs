using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Features.ViewModel
{
    /// <summary>
    /// What the About page shows: the printer and the version of the settings program.
    /// </summary>
    public class AboutViewModel
    {
        protected ViewModelContainer viewModelContainer;

        public AboutViewModel(ViewModelContainer viewModelContainer)
        {
            this.viewModelContainer = viewModelContainer;
        }

        public string PrinterName
        {
            get { return GlobalSettings.PrinterName; }
        }

        public string Version
        {
            get { return typeof(AboutViewModel).Assembly.GetName().Version.ToString(); }
        }
    }
}
