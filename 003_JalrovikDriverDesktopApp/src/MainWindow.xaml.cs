using System.Windows;

namespace Jalrovik.Driver.DesktopApp
{
    /// <summary>
    /// The printing preferences window: the tab pages over the ViewModelContainer (DataContext), OK and Cancel
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
