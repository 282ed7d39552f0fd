/*
 * Holds the user's preferences as public fields with their default values, plus the enums those
 * fields use. Every field can be read or changed directly, with no accessor in between.
 */
namespace WinDesktopSpotlight.Data
{
    public class SettingsFile
    {
        /// <summary>
        /// With no initializer these start at each enum's first member, AR169 and LocalFolder.
        /// </summary>
        public GalleryAspectRatio galleryAspectRatio;
        public GallerySource gallerySource;

        public GalleryGridType galleryGridSize = GalleryGridType.Grid2x2;

        public int ThumbnailQuallity = 6;

        public bool CheckForUpdates = true;

        public bool ChangeBackgroundDaily = true;
        public bool SyncNewImagesDaily = true;

        public bool ShowFirstTimeSetup = true;

        public bool UseCustomSpotlightPath = false;

        public string CustomSpotlightPath = "";

        public BackgroundTime BackgroundChangeTimer = BackgroundTime.Time12; //determines when desktop bckgrnd is changed

        public Wallpaper.Style BackgroundStyle = Wallpaper.Style.Centered;

        public bool UseAdvancedRandomSelectionForBackground = true;

        public enum GallerySource
        {
            LocalFolder = 0,
            Favorites = 1,
            Blacklisted = 2

        }

        /// <summary>
        /// No explicit values are given, so Time08, Time12 and Time18 take 0, 1 and 2.
        /// </summary>
        public enum BackgroundTime
        {
            Time08,
            Time12,
            Time18
        }

        public enum GalleryGridType
        {
            Grid1x1 = 0,
            Grid2x2 = 1,
            Grid3x3 = 2
        }

        public enum GalleryAspectRatio
        {
            AR169 = 0,
            AR916 = 1
        }
    }

}
