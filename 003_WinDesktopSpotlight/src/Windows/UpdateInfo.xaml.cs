/*
 * Displays the details of an available update taken from an UpdateFile and offers a text link that
 * opens the download page in the default handler. The link recolors itself with the mouse: gold on
 * hover, light blue when the pointer leaves and white while pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight.Windows
{
    /// <summary>
    /// Interaction logic for UpdateInfo.xaml
    /// </summary>
    public partial class UpdateInfo : Window
    {
        public UpdateInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the version text, message, date and changelog into the controls; the
        /// parameterless constructor leaves them unfilled.
        /// </summary>
        public UpdateInfo(UpdateFile f)
        {
            InitializeComponent();

            lblVersionString.Content = f.versionString;
            lblCustomMsg.Content = f.message;
            lblReleaseDate.Content = f.date;

            tbChangelog.Text = f.changes;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void tbOpenDownloadPage_MouseEnter(object sender, MouseEventArgs e)
        {
            tbOpenDownloadPage.Foreground = new SolidColorBrush(Color.FromRgb(249, 213, 89));
        }

        private void tbOpenDownloadPage_MouseLeave(object sender, MouseEventArgs e)
        {
            tbOpenDownloadPage.Foreground = new SolidColorBrush(Color.FromRgb(82, 227, 249));
        }

        private void tbOpenDownloadPage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            tbOpenDownloadPage.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        private void tbOpenDownloadPage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The page opens on mouse release; the press handler only changes the color.
            System.Diagnostics.Process.Start("https://apphost.example/index.php/software-tools/21-win-desktop-spotlight");
        }
    }
}
