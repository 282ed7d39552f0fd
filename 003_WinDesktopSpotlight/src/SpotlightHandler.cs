/*
 * Copies images from the Windows Spotlight asset folder, or from a custom folder when the settings
 * ask for one, into a SpotlightImages folder beside the executable. Each copy is named after its
 * source file with ".jpg" appended. GetImages reads that folder back as ImageInfo objects,
 * filtered by gallery source, favorites and aspect ratio. Both entry points first call
 * CheckDependencies, which creates the image folder and writes preferences if no config file
 * exists. The shared state is the two static paths plus SettingsManager's current settings and
 * favorites list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WinDesktopSpotlight.Core;
using WinDesktopSpotlight.Data;
using static WinDesktopSpotlight.Data.SettingsFile;

namespace WinDesktopSpotlight {
    public static class SpotlightHandler {

        /// <summary>
        /// Per-user Spotlight asset location, built under LocalApplicationData.
        /// </summary>
        static string spotlightFolderPath = string.Format(@"{0}\Packages\Microsoft.Windows.ContentDeliveryManager_cw5n1h2txyewy\LocalState\Assets", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
        static string appScopeFolderPath = AppDomain.CurrentDomain.BaseDirectory + @"\SpotlightImages\";

        public static void SyncImages() {

            CheckDependencies();

            // if spotlight folder cant be found (potential bug for non-win10), abort and log info.
            if (!Directory.Exists(spotlightFolderPath)) {
                LoggerHelper.LogInfo("Can't find Spotlight Folder.");
                // This returns before the custom path is looked at, so a custom folder is not
                // synced when the standard Spotlight folder is absent.
                return;
            }

            List<string> files = new List<string>();
            files.AddRange(Directory.GetFiles(spotlightFolderPath));

            // if use spotlight custom path is ticked, then use that folder instead.
            if (SettingsManager.currentSettings.UseCustomSpotlightPath) {
                // If the custom folder does not exist, the Spotlight files already listed are used
                // instead, with no message.
                if (Directory.Exists(SettingsManager.currentSettings.CustomSpotlightPath)) {
                    files.Clear();
                    files.AddRange(Directory.GetFiles(SettingsManager.currentSettings.CustomSpotlightPath));
                }
            }


            foreach (string entry in files) {
                // A copy is named after the source file plus ".jpg", so asset "abc" becomes
                // "abc.jpg". If a copy with that name already exists, the entry goes to the size
                // comparison below.
                if (!File.Exists(appScopeFolderPath + Path.GetFileName(entry) + ".jpg")) // Find original name without extension.extension.jpg
                {
                    using (FileStream stm = File.Open(entry, FileMode.Open))
                    if (Extension.IsImage(stm)) {
                        // The stream is closed before File.Copy opens the same source file.
                        stm.Close();
                        File.Copy(entry, appScopeFolderPath + Path.GetFileName(entry) + ".jpg");
                    }
                } else {
                    FileInfo entryInfo = new FileInfo(entry);
                    long entryFileSize = entryInfo.Length;
                    FileInfo destInfo = new FileInfo(appScopeFolderPath + Path.GetFileName(entry) + ".jpg");
                    long destFileSize = destInfo.Length;
                    // Equal sizes are taken to mean the same image, so nothing is copied; a
                    // different size is treated as new content under the same asset name.
                    if (entryFileSize != destFileSize) {
                        string filePath;
                        int i = 0;
                        filePath = appScopeFolderPath + Path.GetFileName(entry) + "_" + i + ".jpg";
                        // Numbered names are probed in order (abc_0.jpg, then abc_1.jpg, and so
                        // on). A numbered copy with the same size as the source counts as already
                        // kept and ends the search at that name.
                        while (File.Exists(filePath)) // while our file exists, find a number that doesnt.
                        {
                            if (new FileInfo(filePath).Length == entryFileSize) break; // this content is already kept under this number
                            i += 1;
                            filePath = appScopeFolderPath + Path.GetFileName(entry) + "_" + i + ".jpg";
                        }

                        // found an empty slot.
                        if (!File.Exists(filePath)) {
                            // Only reached with a name no file uses yet, so File.Copy is never
                            // asked to overwrite.
                            using (FileStream stm = File.Open(entry, FileMode.Open))
                            if (Extension.IsImage(stm)) {
                                stm.Close();
                                File.Copy(entry, filePath);
                            }
                        }
                    }
                }
            }
        }

        private static void CheckDependencies() {
            // appscope folder doesnt exist, create it.
            if (!Directory.Exists(appScopeFolderPath)) {
                Directory.CreateDirectory(appScopeFolderPath);
            }

            // settings file doesnt exist, create it.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "userData\\config.cfg")) {
                // This runs on every sync and gallery load, not only at startup, so a deleted
                // config file is rewritten from the current settings.
                SettingsManager.SavePrefs();
            }
        }

        /// <summary>
        /// When both filters are set, pcOnly wins. A source other than Favorites or LocalFolder adds
        /// nothing.
        /// </summary>
        public static List<ImageInfo> GetImages(GallerySource source, bool pcOnly = false, bool mobileOnly = false) {

            CheckDependencies();

            List<ImageInfo> iList = new List<ImageInfo>();

            string[] selectedImages; // register images from our appscope folder.

            // Every file in the folder is loaded, numbered variants included. Each ImagePath
            // assignment below decodes a thumbnail and computes a ratio label.
            selectedImages = Directory.GetFiles(appScopeFolderPath);

            foreach (string imgPath in selectedImages) {
                ImageInfo img = new ImageInfo();
                img.ImagePath = imgPath;
                if (!pcOnly && !mobileOnly) // no filter to choose from
                {
                    // favorites source, return only favorited images - rest/ skip
                    if (source == GallerySource.Favorites) {
                        if(IsFavorited(imgPath)) {
                            iList.Add(img);
                        }
                    }
                    // if not favorites source, return all images
                    else if (source == GallerySource.LocalFolder) {
                        iList.Add(img);
                    }
                }
                // has filter to choose from
                else {
                    if (pcOnly) {
                        // The PC filter keeps only images labelled exactly "16:9"; images whose
                        // load failed have no label and are dropped.
                        if (img.aspectRatio == "16:9") {
                            if (source == GallerySource.Favorites) {
                                if(IsFavorited(imgPath)) {
                                    iList.Add(img);
                                }
                            } else if (source == GallerySource.LocalFolder) {
                                iList.Add(img);
                            }
                        }
                    } else if (mobileOnly) {
                        // The mobile filter keeps only images labelled exactly "9:16".
                        if (img.aspectRatio == "9:16") {
                            if (source == GallerySource.Favorites) {
                                if(IsFavorited(imgPath)) {
                                    iList.Add(img);
                                }
                            }
                            else if (source == GallerySource.LocalFolder) {
                                iList.Add(img);
                            }
                        }
                    }
                }
            }
            return iList;
        }

        private static bool IsFavorited(string originalPath) {
            // Linear scan comparing exact path strings, so a favorite stored with a different
            // spelling or path form of the same file does not match.
            foreach(FavoritesFile favorite in SettingsManager.favorites) {
                if (favorite.ImagePath == originalPath) {
                    return true;
                }
            }
            return false;
        }
    }
}
