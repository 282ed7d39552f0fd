/*
 * Shows how many images from the server's image package are still missing locally and downloads
 * them on request. The constructor fetches the package description as XML, drops files already
 * present in the local images folder and fills the count, size and date labels. The download click
 * then resolves a local path for each remaining image and starts one asynchronous download per
 * image. Each successful completion advances the progress bar, and the last one switches to the
 * up-to-date panel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using WinDesktopSpotlight.Core;
using System.Xml.Serialization;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight.Windows
{
    /// <summary>
    /// Interaction logic for PackageDownloadInfo.xaml
    /// </summary>
    public partial class PackageDownloadInfo : Window
    {
        const string downloadPackageInfoURL = "https://apphost.example/AppDataHost/WinDesktopSpotlight/Packages/imgPackageInfo.xml";
        const string downloadImagesURL = "https://apphost.example/AppDataHost/WinDesktopSpotlight/Packages/Files/";

        public bool noUpdate = true;
        ImgPackageInfoFile currentPackageInfo = null;
        public bool updateCheckFailed;//flag set after server comunication error

        public PackageDownloadInfo()
        {
            InitializeComponent();

            //download data 

            XmlSerializer ser = new XmlSerializer(typeof(ImgPackageInfoFile));
            // Any exception from fetching or deserializing shows one message and leaves
            // currentPackageInfo null, so the labels and visibility settings below are left
            // untouched.
            try
            {
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(downloadPackageInfoURL))
                    currentPackageInfo = (ImgPackageInfoFile)ser.Deserialize(reader);
               
            }
            catch (Exception)
            {
                MessageBox.Show("There was an error while comunicating with the server.");
                updateCheckFailed = true;
            }
            


            if (currentPackageInfo != null && updateCheckFailed != true)
            {
                // Deserialization fills the list field directly, bypassing the ignored property
                // whose setter would run these two steps, so they are called here explicitly.
                currentPackageInfo.EliminateExistingFiles(); // eliminate from files existing on server, images current user has already downloaded 
                currentPackageInfo.CalculateExtraInfo();//calculate additional info , image count , total image size

                lblCount.Content = currentPackageInfo.imageCount;
                lblPackSize.Content = currentPackageInfo.fileSize;
                lblLastUpdate.Content = currentPackageInfo.updateDate;

                // An empty remaining list means every server image already exists locally, so the
                // up-to-date panel replaces the download button.
                if (currentPackageInfo.filesOnServer.Count == 0)
                {
                    btnDownloadImages.Visibility = System.Windows.Visibility.Hidden;
                    CanvasUpToDate.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    btnDownloadImages.Visibility = System.Windows.Visibility.Visible;
                    CanvasUpToDate.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        private void btnDownloadImages_Click(object sender, RoutedEventArgs e)
        {
            //download package of images from server
            pbDownload.Visibility = System.Windows.Visibility.Visible;
            // Images whose names do not resolve inside the local images folder get a null path and
            // are left out, and the progress maximum counts only the rest.
            var downloads = currentPackageInfo.filesOnServer
                .Select(info => new { Info = info, TargetPath = GetImageTargetPath(info.ImageName) })
                .Where(d => d.TargetPath != null)
                .ToList();
            pbDownload.Maximum = downloads.Count;
            noUpdate = false; //signal that new images will be downloaded 

            foreach (var download in downloads)
            {
                using (WebClient client = new WebClient())
                {
                    // The target path is also passed as the user state so the completion handler
                    // can find the file to delete after a failure.
                    client.DownloadFileAsync(new Uri(downloadImagesURL + download.Info.ImageName), download.TargetPath, download.TargetPath);
                    client.DownloadFileCompleted += Client_DownloadFileCompleted;
                    btnDownloadImages.IsEnabled = false;
                }
            }

        }

        private static string GetImageTargetPath(string imageName)
        {
            //resolve the local path of an image, only inside the images folder
            try
            {
                string imagesFolder = System.IO.Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\SpotlightImages\\");
                string targetPath = System.IO.Path.GetFullPath(imagesFolder + imageName);
                // Accepts only a path strictly longer than the folder path and starting with it. A
                // name such as "..\a.jpg" resolves into the parent folder and yields null, and an
                // empty name resolves to the folder itself and fails the length test.
                if (targetPath.Length > imagesFolder.Length && targetPath.StartsWith(imagesFolder, StringComparison.OrdinalIgnoreCase))
                    return targetPath;
            }
            catch (Exception)
            {
            }
            return null;
        }

        void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            //a failed download is logged, its partial file removed and it is not counted as done
            if (e.Error != null || e.Cancelled)
            {
                if (e.Error != null)
                    LoggerHelper.LogError(e.Error, "Image download");
                System.IO.File.Delete((string)e.UserState);
                return;
            }
            //check file download process
            //when download is done , show the up to date panel
            if (pbDownload.Value == pbDownload.Maximum - 1)
            {
                btnDownloadImages.Visibility = System.Windows.Visibility.Hidden;
                pbDownload.IsIndeterminate = true;
                CanvasUpToDate.Visibility = System.Windows.Visibility.Visible;
            }
            pbDownload.Value = pbDownload.Value + 1;

            double ProgressPercentage = (pbDownload.Value / pbDownload.Maximum) * 100;
            btnDownloadImages.Content = string.Format("{0:0}", ProgressPercentage) + " %";

        }

        private void btnCloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
