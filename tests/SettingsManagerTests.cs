/*
 * Tests that SettingsManager keeps state across a save and a fresh LoadConfig, and that LoadConfig
 * with no saved files yields defaults. Both tests drive the shared static fields currentSettings,
 * favorites and filePermissions directly, so they rely on the assembly-wide setting in
 * SyncImagesTests.cs that turns off parallel test runs.
 */
using System;
using System.IO;
using WinDesktopSpotlight.Core;
using WinDesktopSpotlight.Data;
using Xunit;

namespace WinDesktopSpotlight.Tests {
    public class SettingsManagerTests {

        [Fact]
        public void SavedPrefsFavoritesAndPermissionsComeBackFromLoadConfig() {
            // LoadConfig runs first so that favorites and filePermissions are non-null lists
            // before Clear is called on them below; the defaults test shows LoadConfig builds them
            // even after they were nulled.
            SettingsManager.LoadConfig();
            // Each value differs from its default as asserted in
            // LoadConfigWithoutFilesGivesDefaults, e.g. Favorites against LocalFolder and Time18
            // against Time12, so the round trip cannot pass just by falling back to defaults.
            SettingsManager.currentSettings = new SettingsFile {
                gallerySource = SettingsFile.GallerySource.Favorites,
                galleryAspectRatio = SettingsFile.GalleryAspectRatio.AR916,
                ThumbnailQuallity = 3,
                ShowFirstTimeSetup = false,
                CustomSpotlightPath = "/some/folder",
                BackgroundChangeTimer = SettingsFile.BackgroundTime.Time18,
                BackgroundStyle = Wallpaper.Style.Stretched
            };
            SettingsManager.favorites.Clear();
            SettingsManager.favorites.Add(new FavoritesFile("/images/fav.jpg"));
            SettingsManager.filePermissions.Clear();
            SettingsManager.filePermissions.Add(new FilePermissions { fileName = "bad.jpg", filePath = "/images/bad.jpg", permission = FilePermissions.PermissionType.Blacklisted });
            // Settings, favorites and permissions are saved by three separate calls, so each one
            // must be made for its data to come back.
            SettingsManager.SavePrefs();
            SettingsManager.SaveFavorites();
            SettingsManager.SavePermissions();

            // Nulling the in-memory state makes the assertions below check only what LoadConfig
            // read back from the saved files.
            SettingsManager.currentSettings = null;
            SettingsManager.favorites = null;
            SettingsManager.filePermissions = null;
            SettingsManager.LoadConfig();

            SettingsFile loaded = SettingsManager.currentSettings;
            Assert.Equal(SettingsFile.GallerySource.Favorites, loaded.gallerySource);
            Assert.Equal(SettingsFile.GalleryAspectRatio.AR916, loaded.galleryAspectRatio);
            Assert.Equal(3, loaded.ThumbnailQuallity);
            Assert.False(loaded.ShowFirstTimeSetup);
            Assert.Equal("/some/folder", loaded.CustomSpotlightPath);
            Assert.Equal(SettingsFile.BackgroundTime.Time18, loaded.BackgroundChangeTimer);
            Assert.Equal(Wallpaper.Style.Stretched, loaded.BackgroundStyle);
            // Assert.Single fails unless exactly one favorite came back, so leftovers from an
            // earlier save or a doubled entry would fail here.
            Assert.Equal("/images/fav.jpg", Assert.Single(SettingsManager.favorites).ImagePath);
            FilePermissions permission = Assert.Single(SettingsManager.filePermissions);
            Assert.Equal("bad.jpg", permission.fileName);
            Assert.Equal("/images/bad.jpg", permission.filePath);
            Assert.Equal(FilePermissions.PermissionType.Blacklisted, permission.permission);
        }

        [Fact]
        public void LoadConfigWithoutFilesGivesDefaults() {
            // The same folder that SettingsManager.CheckDependencies creates.
            string userData = AppDomain.CurrentDomain.BaseDirectory + "userData";
            // The folder is removed recursively, saved files included, so LoadConfig has nothing
            // to read and must fall back to defaults.
            if (Directory.Exists(userData)) {
                Directory.Delete(userData, true);
            }
            SettingsManager.currentSettings = null;
            SettingsManager.favorites = null;
            SettingsManager.filePermissions = null;

            SettingsManager.LoadConfig();

            // LoadConfig recreates the deleted folder itself.
            Assert.True(Directory.Exists(userData));
            SettingsFile loaded = SettingsManager.currentSettings;
            Assert.Equal(SettingsFile.GallerySource.LocalFolder, loaded.gallerySource);
            Assert.Equal(SettingsFile.GalleryGridType.Grid2x2, loaded.galleryGridSize);
            Assert.True(loaded.ShowFirstTimeSetup);
            Assert.False(loaded.UseCustomSpotlightPath);
            Assert.Equal(SettingsFile.BackgroundTime.Time12, loaded.BackgroundChangeTimer);
            Assert.Equal(Wallpaper.Style.Centered, loaded.BackgroundStyle);
            // The lists must exist but hold nothing; null here would fail the assertion.
            Assert.Empty(SettingsManager.favorites);
            Assert.Empty(SettingsManager.filePermissions);
        }
    }
}
