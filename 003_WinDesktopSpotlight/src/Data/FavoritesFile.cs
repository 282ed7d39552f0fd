/*
 * Holds the path of one image marked as a favorite; either constructor may be used.
 */
namespace WinDesktopSpotlight.Data
{
    public class FavoritesFile
    {
        public string ImagePath;

        public FavoritesFile()
        { }

        public FavoritesFile(string path)
        {
            this.ImagePath = path;
        }
    }
}
