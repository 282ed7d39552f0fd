/*
 * Holds one gallery image. Setting ImagePath immediately decodes a frozen thumbnail, sized by the
 * thumbnail-quality setting, and then works out an aspect-ratio label from the full image. If
 * decoding fails, an error resource image replaces the thumbnail and the ratio step is skipped, so
 * aspectRatio stays unset. The image property is kept out of XML serialization, while the other
 * public members are plain data.
 */
using System;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using WinDesktopSpotlight.Core;

namespace WinDesktopSpotlight {
    public class ImageInfo {
        public long FileSize;

        private string imgPath;
        public string aspectRatio;
        public string ImageName { get; set; }

        public string ImagePath {
            get {
                return imgPath;
            }
            set {
                imgPath = value;
                // Decoding happens inside the setter, and SetImg reads
                // SettingsManager.currentSettings before its try block, so the settings must
                // already be loaded before any path is assigned.
                SetImg(value);
            }
        }
        [XmlIgnore] // This prevents the serializer from attempting to serialize this.
        public BitmapImage image { get; set; }

        private void SetImg(string val) {

            int dw = 512;
            int dh = 512;

            // Quality levels 1 to 5 map to a square decode box of 256, 512, 650, 750 or 850
            // pixels; any other value keeps the 512 default.
            switch (SettingsManager.currentSettings.ThumbnailQuallity) {
                case 1:
                    dw = 256;
                    dh = 256;
                    break;
                case 2:
                    dw = 512;
                    dh = 512;
                    break;
                case 3:
                    dw = 650;
                    dh = 650;
                    break;
                case 4:
                    dw = 750;
                    dh = 750;
                    break;
                case 5:
                    dw = 850;
                    dh = 850;
                    break;
                default:
                    break;
            }

            BitmapImage bi = new BitmapImage();

            bool ERR = false;
            try {
                bi.BeginInit();
                bi.UriSource = new Uri(val);
                // Both decode sizes are set, so WPF scales the thumbnail to exactly dw by dh (for
                // example 512x512) rather than keeping the source's proportions.
                bi.DecodePixelHeight = dh;
                bi.DecodePixelWidth = dw;
                bi.EndInit();
                // A frozen bitmap can be read from threads other than the one that created it.
                bi.Freeze();

                image = bi;

                image.Freeze();

                // Returning from the try block still runs the finally block, and on success that
                // block is where the aspect ratio gets computed.
                return;
            } catch (Exception ex) {
                LoggerHelper.LogError(ex, "SetImg 39");
                ERR = true;

            } finally {
                if (ERR) {
                    image = new BitmapImage(new Uri("pack://application:,,,/Resources/169Error.png"));
                }
                else {
                    try {
                        Calculate_AR(val);

                    } catch (Exception ex) {

                        LoggerHelper.LogError(ex, "Calculate AR Val");

                    } finally
                    {
                        // aspectRatio can only still be empty here if Calculate_AR threw, because
                        // every path through it assigns a label.
                        if (string.IsNullOrEmpty(aspectRatio)) {
                            aspectRatio = "undefined";
                        }
                    }
                }
            }
        }

        public void Calculate_AR(string filePath) {
            // The full file is loaded separately from the thumbnail because the thumbnail is
            // decoded square and would always give a ratio of 1.
            var img = new BitmapImage(new Uri(filePath));
            var HEIGHT = img.Height;
            var WIDTH = img.Width;

            // Width and Height are in DIPs. The ratio rounds, for example 1920/1080 to 1.8 and
            // 1080/1920 to 0.6, so each shape is compared with its rounded value.
            double value = Math.Round(WIDTH / HEIGHT, 1); // round to 1 decimal place

            if (value == 1.8 || WIDTH == 1920 && HEIGHT == 1080) // 16:9
            {
                aspectRatio = "16:9";
            } else if (value == 0.6 || WIDTH == 1080 && HEIGHT == 1920) {
                aspectRatio = "9:16";
            }
            else
            {
                // Any other shape gets a label ending in its rounded ratio; for example, a 4:3
                // image gives 1.333, which rounds to "Undefined >1.3".
                aspectRatio = "Undefined >" + value.ToString();
            }
        }
    }
}
