namespace Jalrovik.Driver.Core.Features.ViewModel
{
    /// <summary>
    /// View model of the About page.
    /// </summary>
    public class AboutViewModel
    {
        protected ViewModelContainer viewModelContainer;

        public AboutViewModel(ViewModelContainer viewModelContainer)
        {
            this.viewModelContainer = viewModelContainer;
        }
    }
}
