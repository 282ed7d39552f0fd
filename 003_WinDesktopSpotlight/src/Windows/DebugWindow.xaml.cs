/*
 * Debug window whose buttons write package-info XML samples, either empty or filled from a fixed
 * directory, and open the UpdateInfo window.
 */
using System.Windows;
using System.Windows.Controls;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight.Windows
{
    /// <summary>
    /// Interaction logic for DebugWindow.xaml
    /// </summary>
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            InitializeComponent();
        }

        private void btnSerializeImgPackage_Click(object sender, RoutedEventArgs e)
        {
            ImgPackageInfoFile.SaveXMLSample();
        }

        private void btnSerializeImgPackageWithData_Click(object sender, RoutedEventArgs e)
        {
            ImgPackageInfoFile file = new ImgPackageInfoFile();
            // The directory's contents are loaded into the file before it is passed to
            // SaveXMLSample.
            file.LoadDataFromDirectory(@"D:\Ostalo\Programiranje\WinDesktopSpotlight\WinDesktopSpotlight\SPOTLIGHT BACKUPS");

            ImgPackageInfoFile.SaveXMLSample(file);
        }

        private void btnOpenUpdateInfo_Click(object sender, RoutedEventArgs e)
        {
            UpdateInfo updateInfoWindow = new UpdateInfo();
            // Show opens the window without blocking, unlike the ShowDialog calls in the main
            // window.
            updateInfoWindow.Show();
        }
    }
}
