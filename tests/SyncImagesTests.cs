/*
 * Runs SpotlightHandler.SyncImages against temporary folders and checks which files land in its
 * image folder and under what names. The static constructor points the data folder at a unique
 * temp path before SpotlightHandler is first used, then reads its private destination folder by
 * reflection. Each test gets a new instance, whose constructor empties the source, custom and
 * destination folders and saves default settings. Parallel runs are off for the whole assembly
 * because every test here and in SettingsManagerTests shares static SettingsManager state and
 * these folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using WinDesktopSpotlight.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinDesktopSpotlight.Tests {
    public class SyncImagesTests {
        static readonly byte[] jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46 };
        static readonly byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D };

        /// <summary>
        /// A new Guid in "N" form gives each run its own folder, so files from earlier runs cannot
        /// leak in.
        /// </summary>
        static readonly string dataHome = Path.Combine(Path.GetTempPath(), "spotlight-tests-" + Guid.NewGuid().ToString("N"));
        static readonly string spotlightFolder = Path.Combine(dataHome, "Packages", "Microsoft.Windows.ContentDeliveryManager_cw5n1h2txyewy", "LocalState", "Assets");
        static readonly string customFolder = Path.Combine(dataHome, "custom");
        static readonly string imagesFolder;

        static SyncImagesTests() {
            // The Spotlight folder is read once from LocalApplicationData, which follows XDG_DATA_HOME
            // under Mono, so it is set before SpotlightHandler is first touched.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            // The field is non-public and static, so it is read with GetValue(null); reading it
            // also runs SpotlightHandler's static setup after XDG_DATA_HOME is set.
            imagesFolder = (string)typeof(SpotlightHandler).GetField("appScopeFolderPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        public SyncImagesTests() {
            // Deleting, then recreating, leaves each folder existing and empty before every test.
            foreach (string folder in new[] { spotlightFolder, customFolder, imagesFolder }) {
                if (Directory.Exists(folder)) {
                    Directory.Delete(folder, true);
                }
                Directory.CreateDirectory(folder);
            }
            SettingsManager.CheckDependencies();
            SettingsManager.currentSettings = new Data.SettingsFile();
            // Saving a fresh SettingsFile means each test's LoadConfig reads defaults, not
            // settings left by another test.
            SettingsManager.SavePrefs();
        }

        static string[] SyncedFiles() {
            // Sorting the names lets the assertions compare against a fixed array whatever order
            // the directory listing returns.
            return Directory.GetFiles(imagesFolder).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SyncCopiesImagesOnlyAsJpg() {
            File.WriteAllBytes(Path.Combine(spotlightFolder, "a1"), jpeg);
            File.WriteAllBytes(Path.Combine(spotlightFolder, "b2"), png);
            File.WriteAllText(Path.Combine(spotlightFolder, "c3"), "not an image");

            SettingsManager.LoadConfig();
            SpotlightHandler.SyncImages();

            // Both image assets get a .jpg name even though b2 holds PNG bytes, and the text file
            // c3 is skipped.
            Assert.Equal(new[] { "a1.jpg", "b2.jpg" }, SyncedFiles());
            // The PNG bytes are copied unchanged, only renamed.
            Assert.Equal(png, File.ReadAllBytes(Path.Combine(imagesFolder, "b2.jpg")));
        }

        [Fact]
        public void AssetWithSameNameAndOtherSizeIsKeptBesideFirstCopy() {
            string asset = Path.Combine(spotlightFolder, "a1");
            File.WriteAllBytes(asset, jpeg);
            SettingsManager.LoadConfig();
            SpotlightHandler.SyncImages();

            // The asset grows from 10 to 13 bytes while keeping its name, so the second sync meets
            // an existing a1.jpg of another size.
            byte[] larger = jpeg.Concat(new byte[] { 1, 2, 3 }).ToArray();
            File.WriteAllBytes(asset, larger);
            SpotlightHandler.SyncImages();

            // The first copy stays as a1.jpg and the new content is written beside it as a1_0.jpg.
            Assert.Equal(new[] { "a1.jpg", "a1_0.jpg" }, SyncedFiles());
            Assert.Equal(jpeg, File.ReadAllBytes(Path.Combine(imagesFolder, "a1.jpg")));
            Assert.Equal(larger, File.ReadAllBytes(Path.Combine(imagesFolder, "a1_0.jpg")));
        }

        [Fact]
        public void CustomSpotlightFolderReplacesDefaultWhenPresent() {
            File.WriteAllBytes(Path.Combine(spotlightFolder, "a1"), jpeg);
            File.WriteAllBytes(Path.Combine(customFolder, "d4"), png);
            SettingsManager.LoadConfig();
            // These are set after LoadConfig because LoadConfig replaces currentSettings and would
            // drop them.
            SettingsManager.currentSettings.UseCustomSpotlightPath = true;
            SettingsManager.currentSettings.CustomSpotlightPath = customFolder;

            SpotlightHandler.SyncImages();

            // Only the custom folder's asset is synced; a1 in the default folder is ignored.
            Assert.Equal(new[] { "d4.jpg" }, SyncedFiles());
        }
    }
}
