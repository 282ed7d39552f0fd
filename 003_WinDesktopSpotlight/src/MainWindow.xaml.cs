/*
 * Main gallery window for Spotlight images. On construction, a background worker syncs the images
 * and fills four lists: local and favorites, each split into 16:9 and 9:16. When the worker
 * finishes, InitGallery applies the saved grid size, source and aspect ratio on the UI thread. The
 * source and aspect-ratio buttons pick which of the four lists becomes the ListBox DataContext,
 * reading the other setting from SettingsManager.currentSettings and saving their own choice with
 * SavePrefs. Context-menu actions work on the selected ImageInfo, and a package download reloads
 * the local lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WinDesktopSpotlight.Core;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        readonly BackgroundWorker initImgsWorker = new BackgroundWorker();

        List<ImageInfo> newList = new List<ImageInfo>();
        /// <summary>
        /// The lists are filled by the worker and swapped in whole as the ListBox DataContext by
        /// the button handlers. Until loading ends they are the empty lists created here.
        /// </summary>
        List<ImageInfo> lst16_9 = new List<ImageInfo>();
        List<ImageInfo> lst9_16 = new List<ImageInfo>();
        List<ImageInfo> favorites16_9 = new List<ImageInfo>();
        List<ImageInfo> favorites9_16 = new List<ImageInfo>();
        /// <summary>
        /// Loads mainwindow stuff
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            #region InitGallery

            // DoWork runs on a pool thread, so it only assigns the lists and never touches
            // controls. RunWorkerCompleted is raised back on the UI thread because the worker is
            // started from the UI thread.
            BackgroundWorker bgrwr = new BackgroundWorker();
            bgrwr.DoWork += Bgrwr_DoWork;
            bgrwr.RunWorkerCompleted += Bgrwr_RunWorkerCompleted;
            bgrwr.RunWorkerAsync();

            #endregion
        }

        private void Bgrwr_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once loading ends, so the gallery is bound only after all four
            // lists are filled. A failure while syncing or loading is logged and shown first.
            if (e.Error != null)
            {
                LoggerHelper.LogError(e.Error, "Loading gallery");
                MessageBox.Show("There was an error while loading the images.");
            }
            // This runs even after an error, binding whatever lists were assigned before the
            // failure. For example, if GetImages throws for Favorites, both local lists are filled
            // and both favorites lists stay empty.
            InitGallery();
            initializationPbar.Visibility = Visibility.Hidden;
        }

        private void Bgrwr_DoWork(object sender, DoWorkEventArgs e)
        {
            // These steps run in order. An exception in any of them ends DoWork and reaches
            // RunWorkerCompleted as e.Error, leaving the later lists unassigned.
            SpotlightHandler.SyncImages();
            lst16_9 = SpotlightHandler.GetImages(SettingsFile.GallerySource.LocalFolder);
            // The call with (false, true) is the one stored as the 9:16 list, which the 916 button
            // binds with its own template.
            lst9_16 = SpotlightHandler.GetImages(SettingsFile.GallerySource.LocalFolder, false, true);
            favorites16_9 = SpotlightHandler.GetImages(SettingsFile.GallerySource.Favorites);
            favorites9_16 = SpotlightHandler.GetImages(SettingsFile.GallerySource.Favorites, false, true);
        }

        /// <summary>
        /// Initializes image gallery UI
        /// </summary>
        private void InitGallery()
        {
            //Set grid size type
            SetGalleryGridSize(SettingsManager.currentSettings.galleryGridSize);

            //Sets gallery source
            if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.LocalFolder)
            {
                // The local source is chosen through the aspect-ratio button, and its colors are
                // set after PerformClick so the highlight matches the saved setting. If the ratio
                // is neither value, nothing is bound here.
                if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR169)
                {
                    btn169.PerformClick();
                    btn169.Foreground = Brushes.Cyan;
                    btn916.Foreground = Brushes.LightGray;
                }
                else if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR916)
                {
                    btn916.PerformClick();
                    btn916.Foreground = Brushes.Cyan;
                    btn169.Foreground = Brushes.LightGray;
                }
            }
            else if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.Favorites)
            {
                //Set colors
                btnFavorites.Foreground = Brushes.Cyan;
                // The favorites button's handler picks favorites16_9 or favorites9_16 from the
                // saved aspect ratio. The colors are set both before and after the PerformClick
                // call.
                btnLocal.Foreground = Brushes.LightGray;
                btnFavorites.PerformClick();
                btnFavorites.Foreground = Brushes.Cyan;
                btnLocal.Foreground = Brushes.LightGray;
            }
        }

        /// <summary>
        /// Sets gallery resource style depending on the gallery source type and aspect ratio
        /// </summary>
        private void SetGalleryViewStyle()
        {
            //Sets gallery source
            if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.LocalFolder)
            {
                // Same steps as in InitGallery, reading the same saved settings.
                if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR169)
                {
                    btn169.PerformClick();
                    btn169.Foreground = Brushes.Cyan;
                    btn916.Foreground = Brushes.LightGray;
                }
                else if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR916)
                {
                    btn916.PerformClick();
                    btn916.Foreground = Brushes.Cyan;
                    btn169.Foreground = Brushes.LightGray;
                }
            }
            else if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.Favorites)
            {
                //Set colors
                btnFavorites.Foreground = Brushes.Cyan;
                btnLocal.Foreground = Brushes.LightGray;
                btnFavorites.PerformClick();
                btnFavorites.Foreground = Brushes.Cyan;
                btnLocal.Foreground = Brushes.LightGray;
            }
        }

        /// <summary>
        /// Sets ListBox Gallery style
        /// </summary>
        /// <param name="gridSize"></param>
        private void SetGalleryGridSize(SettingsFile.GalleryGridType gridSize)
        {
            // The ResourceDictionary indexer gives null for a missing key, and the null check
            // below then leaves ItemsPanel unchanged.
            ItemsPanelTemplate panelTemplate = null;
            // Any other value leaves the panel and button colors as they were.
            switch (gridSize)
            {
                case SettingsFile.GalleryGridType.Grid1x1:
                    panelTemplate = (ItemsPanelTemplate)this.Resources["ImageGalleryPanel1"];
                    btnGridSize1.Foreground = Brushes.Cyan;
                    btnGridSize2.Foreground = Brushes.LightGray;
                    btnGridSize4.Foreground = Brushes.LightGray;
                    break;
                case SettingsFile.GalleryGridType.Grid2x2:
                    panelTemplate = (ItemsPanelTemplate)this.Resources["ImageGalleryPanel2"];
                    btnGridSize2.Foreground = Brushes.Cyan;
                    btnGridSize1.Foreground = Brushes.LightGray;
                    btnGridSize4.Foreground = Brushes.LightGray;
                    break;
                // Grid3x3 is the case that highlights btnGridSize4.
                case SettingsFile.GalleryGridType.Grid3x3:
                    panelTemplate = (ItemsPanelTemplate)this.Resources["ImageGalleryPanel3"];
                    btnGridSize4.Foreground = Brushes.Cyan;
                    btnGridSize2.Foreground = Brushes.LightGray;
                    btnGridSize1.Foreground = Brushes.LightGray;
                    break;
            }
            if (panelTemplate != null)
                lbImageGallery.ItemsPanel = panelTemplate;
        }

        #region Menu buttons

        private void btnGridSize1_Click(object sender, RoutedEventArgs e)
        {
            SetGalleryGridSize(SettingsFile.GalleryGridType.Grid1x1);
            // Storing and saving the grid size lets InitGallery restore it on the next start.
            SettingsManager.currentSettings.galleryGridSize = SettingsFile.GalleryGridType.Grid1x1;
            SettingsManager.SavePrefs();
            btnGridSize1.Foreground = Brushes.Cyan;
            btnGridSize4.Foreground = Brushes.LightGray;
            btnGridSize2.Foreground = Brushes.LightGray;
        }
        private void btnGridSize2_Click(object sender, RoutedEventArgs e)
        {
            SetGalleryGridSize(SettingsFile.GalleryGridType.Grid2x2);
            SettingsManager.currentSettings.galleryGridSize = SettingsFile.GalleryGridType.Grid2x2;
            SettingsManager.SavePrefs();
            btnGridSize2.Foreground = Brushes.Cyan;
            btnGridSize4.Foreground = Brushes.LightGray;
            btnGridSize1.Foreground = Brushes.LightGray;
        }
        private void btnGridSize4_Click(object sender, RoutedEventArgs e)
        {
            SetGalleryGridSize(SettingsFile.GalleryGridType.Grid3x3);
            SettingsManager.currentSettings.galleryGridSize = SettingsFile.GalleryGridType.Grid3x3;
            SettingsManager.SavePrefs();
            btnGridSize4.Foreground = Brushes.Cyan;
            btnGridSize2.Foreground = Brushes.LightGray;
            btnGridSize1.Foreground = Brushes.LightGray;
        }
        private void btn916_Click(object sender, RoutedEventArgs e)
        {
            initializationPbar.Visibility = Visibility.Visible;
            // The 9:16 item template is set even when the source matches neither branch, in which
            // case the previous DataContext stays bound.
            lbImageGallery.ItemTemplate = (DataTemplate)this.Resources["ListImageDataTemplate916"];
            if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.LocalFolder)
            {
                //Add 9:16 images from directory to gallery
                lbImageGallery.DataContext = lst9_16;
            }
            else if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.Favorites)
            {
                lbImageGallery.DataContext = favorites9_16;
            }
            // btnLocal_Click and btnFavorites_Click read this saved ratio to choose between the
            // 16:9 and 9:16 lists.
            SettingsManager.currentSettings.galleryAspectRatio = SettingsFile.GalleryAspectRatio.AR916;
            SettingsManager.SavePrefs();
            btn916.Foreground = Brushes.Cyan;
            btn169.Foreground = Brushes.LightGray;
            initializationPbar.Visibility = Visibility.Hidden;
        }
        private void btn169_Click(object sender, RoutedEventArgs e)
        {
            initializationPbar.Visibility = Visibility.Visible;
            lbImageGallery.ItemTemplate = (DataTemplate)this.Resources["ListImageDataTemplate"];
            if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.LocalFolder)
            {
                //Add 16:9 images from directory to gallery
                lbImageGallery.DataContext = lst16_9;
            }
            else if (SettingsManager.currentSettings.gallerySource == SettingsFile.GallerySource.Favorites)
            {
                lbImageGallery.DataContext = favorites16_9;
            }
            SettingsManager.currentSettings.galleryAspectRatio = SettingsFile.GalleryAspectRatio.AR169;
            SettingsManager.SavePrefs();
            btn169.Foreground = Brushes.Cyan;
            btn916.Foreground = Brushes.LightGray;
            initializationPbar.Visibility = Visibility.Hidden;
        }
        private void btnLocal_Click(object sender, RoutedEventArgs e)
        {
            // The list is chosen from the saved aspect ratio before the source is saved. For
            // example, with AR916 saved, clicking Local binds lst9_16.
            if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR169)
            {
                //Add 16:9 images from directory to gallery
                lbImageGallery.DataContext = lst16_9;
            }
            else if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR916)
            {
                //Add 9:16 images from directory to gallery
                lbImageGallery.DataContext = lst9_16;
            }
            SettingsManager.currentSettings.gallerySource = SettingsFile.GallerySource.LocalFolder;
            SettingsManager.SavePrefs();
            btnLocal.Foreground = Brushes.Cyan;
            btnFavorites.Foreground = Brushes.LightGray;
        }
        private void btnFavorites_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btnLocal_Click but binds the favorites lists.
            if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR169)
            {
                //Add 16:9 favorite images to gallery
                lbImageGallery.DataContext = favorites16_9;
            }
            else if (SettingsManager.currentSettings.galleryAspectRatio == SettingsFile.GalleryAspectRatio.AR916)
            {
                //Add 9:16 favorite images to gallery
                lbImageGallery.DataContext = favorites9_16;
            }
            SettingsManager.currentSettings.gallerySource = SettingsFile.GallerySource.Favorites;
            SettingsManager.SavePrefs();
            btnFavorites.Foreground = Brushes.Cyan;
            btnLocal.Foreground = Brushes.LightGray;
        }
        private void btnDownloadPackage_Click(object sender, RoutedEventArgs e)
        {
            initializationPbar.Visibility = Visibility.Visible;
            Windows.PackageDownloadInfo pack = new Windows.PackageDownloadInfo();
            // If the update check failed, the dialog is never shown and the progress bar is
            // hidden again.
            if (!pack.updateCheckFailed)
            {
                // Centers the dialog over this window. For example, Left 100, Width 800 and a
                // dialog width of 400 give 100 + 400 - 200 = 300.
                pack.Left = (Left + Width / 2) - pack.Width / 2;
                pack.Top = (Top + Height / 2) - pack.Height / 2;
                // The window is dimmed while the modal dialog is open, and full opacity is
                // restored at the end of this branch.
                this.Opacity = 0.2;
                pack.ShowDialog();
                initializationPbar.Visibility = Visibility.Hidden;
                // Only the local lists are reloaded here; the favorites lists are kept as they
                // were.
                if (!pack.noUpdate)
                {
                    // The old list objects are emptied and then replaced by new lists. InitGallery
                    // then rebinds the gallery from the saved source and aspect ratio.
                    lst16_9.Clear();
                    lst9_16.Clear();
                    lst16_9 = SpotlightHandler.GetImages(SettingsFile.GallerySource.LocalFolder);
                    lst9_16 = SpotlightHandler.GetImages(SettingsFile.GallerySource.LocalFolder, false, true);

                    InitGallery();
                }
                this.Opacity = 1.0;
            }
            else
            {
                initializationPbar.Visibility = Visibility.Hidden;
            }
        }

        //Opens settings window
        private void btnOptions_Click(object sender, RoutedEventArgs e)
        {
            initializationPbar.Visibility = Visibility.Visible;
            // Uses the same centering and dimming as the package dialog. Nothing is reloaded after
            // the settings window closes.
            Settings settingsWindow = new Settings();
            settingsWindow.Left = (Left + Width / 2) - settingsWindow.Width / 2;
            settingsWindow.Top = (Top + Height / 2) - settingsWindow.Height / 2;
            this.Opacity = 0.2;
            settingsWindow.ShowDialog();
            initializationPbar.Visibility = Visibility.Hidden;
            this.Opacity = 1.0;
        }

        #endregion

        #region Context Menu

        private void btnSetSelectedItemAsDesktopBackground_Click(object sender, RoutedEventArgs e)
        {
            // With no item selected there is nothing to set.
            if (lbImageGallery.SelectedItem != null)
                Wallpaper.Set(new Uri(((ImageInfo)lbImageGallery.SelectedItem).ImagePath), Wallpaper.Style.Centered);
        }

        //Adds selected Item to favorites
        private void btnAddSelectedItemToFavorites_Click(object sender, RoutedEventArgs e)
        {
            // A null SelectedItem casts to null and returns early, but an item of another type
            // would throw InvalidCastException.
            var item = (ImageInfo)lbImageGallery.SelectedItem;
            if (item == null)
                return;
            // Only the stored favorites change here; favorites16_9 and favorites9_16 are not
            // reloaded.
            SettingsManager.favorites.Add(new FavoritesFile(item.ImagePath));
            SettingsManager.SaveFavorites();
        }

        //Opens image selected
        private void lbImageGallery_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbImageGallery.SelectedItem != null)
            {
                // Process.Start receives the image's file path.
                System.Diagnostics.Process.Start(((ImageInfo)lbImageGallery.SelectedItem).ImagePath);
            }
        }

        //Blacklist selected image
        private void btnBlacklistSelectedItem_Click(object sender, RoutedEventArgs e)
        {
            var item = (ImageInfo)lbImageGallery.SelectedItem;
            if (item == null)
                return;
            // Builds a Blacklisted permission record from the selected image and saves it. The
            // gallery lists are left unchanged.
            var file = new FilePermissions();
            file.fileName = item.ImageName;
            file.filePath = item.ImagePath;
            file.permission = FilePermissions.PermissionType.Blacklisted;
            SettingsManager.filePermissions.Add(file);
            SettingsManager.SavePermissions();
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on the UI thread when the window has loaded.
            UpdateHandler.CheckForUpdates();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
        }
    }
}
