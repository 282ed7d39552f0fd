/*
 * Sets the desktop wallpaper. Set reads the image at the given URI through WebClient, saves it as
 * wallpaper.bmp in the temp folder, and writes the style into the current user's Control
 * Panel\Desktop registry key. It then calls SystemParametersInfo so the new wallpaper is applied
 * and broadcast.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using System.Net;
using System.Drawing.Imaging;

using System.Drawing;

namespace WinDesktopSpotlight {
    public sealed class Wallpaper {
        /// <summary>
        /// The private constructor limits use to the static Set method.
        /// </summary>
        Wallpaper() { }

        const int SPI_SETDESKWALLPAPER = 20;
        const int SPIF_UPDATEINIFILE = 0x01;
        const int SPIF_SENDWININICHANGE = 0x02;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        public enum Style : int {
            Tiled,
            Centered,
            Stretched
        }

        public static void Set(Uri uri, Style style) {

            string tempPath = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");
            // Each call overwrites the same temp file, so only the latest wallpaper is kept there.
            using (WebClient client = new WebClient())
            using (Stream stream = client.OpenRead(uri.ToString()))
            using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream))
                img.Save(tempPath, ImageFormat.Bmp);

            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);

            // Stretched writes WallpaperStyle 2 with TileWallpaper 0, Centered writes 1 and 0, and
            // Tiled writes 1 and 1; all values are stored as strings.
            if (style == Style.Stretched) {
                key.SetValue(@"WallpaperStyle", 2.ToString());
                key.SetValue(@"TileWallpaper", 0.ToString());
            }

            if (style == Style.Centered) {
                key.SetValue(@"WallpaperStyle", 1.ToString());
                key.SetValue(@"TileWallpaper", 0.ToString());
            }

            if (style == Style.Tiled) {
                key.SetValue(@"WallpaperStyle", 1.ToString());
                key.SetValue(@"TileWallpaper", 1.ToString());
            }
            key.Close();

            // The registry style is written before this call so that it applies when the wallpaper
            // changes. The flags persist the setting and notify other windows of the change.
            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, tempPath, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }
    }
}
