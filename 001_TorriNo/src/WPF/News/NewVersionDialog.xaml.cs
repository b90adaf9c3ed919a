/*
 * Modal prompt that shows the given news text, bound through the window's own DataContext, and
 * reports the user's yes or no choice as its ShowDialog result.
 */
using System.Windows;
using TorriNo.Localization;
using TorriNo.Utils;

namespace TorriNo.WPF.News
{
    /// <summary>
    /// Interaction logic for NewVersionDialog.xaml
    /// </summary>
    public partial class NewVersionDialog : BaseWindow<ApplicationWPF>
    {
        public string News
        {
            get;
        }

        public NewVersionDialog(string news = "")
        {
            InitializeComponent();
            Title = MyApp.AppSettings.ApplicationNameWithVersion;

            DataContext = this;
            News = news;
        }

        private void cYesClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window, so ShowDialog returns true.
            DialogResult = true;
        }

        private void cNoClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
