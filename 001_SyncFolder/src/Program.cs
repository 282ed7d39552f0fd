/*
 * Loads settings through SettingsManager, then calls SpotlightHandler.SyncImages; command-line
 * arguments are ignored.
 */
using WinDesktopSpotlight;
using WinDesktopSpotlight.Core;

namespace SyncFolder
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            SettingsManager.LoadConfig();

            SpotlightHandler.SyncImages();
        }
    }
}
