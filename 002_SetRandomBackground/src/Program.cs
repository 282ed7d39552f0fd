/*
 * Picks a random wallpaper from the locally stored Spotlight images and applies it with the
 * configured background style. Images listed in SettingsManager.filePermissions are dropped from
 * both the candidate pool and the saved history. In advanced mode the history of shown paths is
 * read from and saved to userData\rndBckgHistory.xml, so each run picks an image not shown before.
 * Once every candidate has been shown, the oldest existing history entry is reused and moved to
 * the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using WinDesktopSpotlight;
using WinDesktopSpotlight.Core;
using WinDesktopSpotlight.Data;

namespace SetRandomBackground
{
    internal class Program
    {
        /// <summary>
        /// Candidate pool; it shrinks as blocked and already-shown images are removed.
        /// </summary>
        private static List<ImageInfo> loadImages;
        /// <summary>
        /// Paths already used as wallpaper, oldest first; stays empty when no saved history file
        /// exists.
        /// </summary>
        private static List<string> history = new List<string>();

        private static void Main(string[] args)
        {
            SettingsManager.CheckDependencies();
            loadImages = SpotlightHandler.GetImages(SettingsFile.GallerySource.LocalFolder, true, false);
            if (loadImages.Count == 0)
            {
                LoggerHelper.LogInfo("No images found in SpotlightImages folder. Closing SetRandomBackground.exe");
                return;
            }
            // Loaded before filtering and selection, which both read SettingsManager state.
            SettingsManager.LoadConfig();

            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "userData\\\\" + "rndBckgHistory.xml"))
            {
                string historyPath = AppDomain.CurrentDomain.BaseDirectory + "userData\\rndBckgHistory.xml";
                FileStream fs = new FileStream(historyPath, FileMode.Open);
                XmlSerializer sDes = new XmlSerializer(typeof(List<string>));
                history = (List<string>)sDes.Deserialize(fs);
                fs.Close();
            }
            // History must already be loaded here, because this step filters it as well as the
            // pool.
            EliminateBlacklisted();
            SetRndImg();
        }

        private static void SaveHistory()
        {
            string historyPath = AppDomain.CurrentDomain.BaseDirectory + "userData\\" + "rndBckgHistory.xml";
            FileStream fs = new FileStream(historyPath, FileMode.Create);
            TextWriter writer = new StreamWriter(fs);
            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
            serializer.Serialize(writer, history);
            writer.Close();
            fs.Close();
        }

        private static void SetRndImg()
        {
            var rnd = new Random();
            int idx = rnd.Next(0, loadImages.Count);
            // Plain mode makes one random pick and neither reads nor saves the history.
            if (!SettingsManager.currentSettings.UseAdvancedRandomSelectionForBackground)
            {
                // Blocked images are already removed, so every image may be gone here.
                if (loadImages.Count > 0)
                    Wallpaper.Set(new System.Uri(loadImages[idx].ImagePath), SettingsManager.currentSettings.BackgroundStyle);
                return;
            }
            // Draws without replacement: each pick already in the history is removed from the
            // pool, so the loop ends after at most as many draws as there were candidates.
            while (loadImages.Count > 0)
            {
                idx = rnd.Next(0, loadImages.Count);
                if (!history.Contains(loadImages[idx].ImagePath))
                {
                    Wallpaper.Set(new System.Uri(loadImages[idx].ImagePath), SettingsManager.currentSettings.BackgroundStyle);
                    history.Add(loadImages[idx].ImagePath);
                    SaveHistory();
                    break;
                }
                else
                {
                    loadImages.Remove(loadImages[idx]);
                }
            }
            // Example: with history [a, b, c] and every candidate already shown, a is set and the
            // history becomes [b, c, a].
            if (loadImages.Count == 0)
            {
                EliminateNonExistingFiles();
                // With a single entry, or a missing oldest file, no wallpaper is set and only the
                // cleaned history is saved.
                if (history.Count > 1 && File.Exists(history[0]))
                {
                    history.Add(history[0]);
                    Wallpaper.Set(new System.Uri(history[0]), SettingsManager.currentSettings.BackgroundStyle);
                    history.RemoveAt(0);
                }
                SaveHistory();
            }
        }

        private static void EliminateBlacklisted()
        {
            // Matches are collected first because a list cannot be changed while foreach walks it.
            List<ImageInfo> rem = new List<ImageInfo>();
            foreach (var image in loadImages)
            {
                foreach (var fp in SettingsManager.filePermissions)
                {
                    if (fp.filePath == image.ImagePath)
                    {
                        rem.Add(image);
                    }
                }
            }
            foreach (ImageInfo ii in rem)
            {
                loadImages.Remove(ii);
            }
            // The history is used by the rotation, so blocked images leave it too.
            history.RemoveAll(path => SettingsManager.filePermissions.Exists(fp => fp.filePath == path));
        }

        private static void EliminateNonExistingFiles()
        {
            // Collected first for the same reason; this keeps a deleted file from being chosen for
            // reuse.
            List<string> rem = new List<string>();
            foreach (string path in history)
            {
                if (!File.Exists(path))
                {
                    rem.Add(path);
                }
            }
            foreach (string path in rem)
            {
                history.Remove(path);
            }
        }
    }
}
