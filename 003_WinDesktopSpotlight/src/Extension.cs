using System.IO;

namespace WinDesktopSpotlight {
    public static class Extension {

        /// <summary>
        /// Reads the first bytes of the stream and tells whether they start a JPEG, PNG, GIF or
        /// BMP file. An empty or shorter stream is not an image.
        /// </summary>
        public static bool IsImage(Stream stream) {
            byte[] header = new byte[8];
            int read = stream.Read(header, 0, header.Length);

            if (read >= 3 && header[0] == 0xFF && header[1] == 0xD8 && header[2] == 0xFF) { // JPEG
                return true;
            }
            if (read >= 8 && header[0] == 0x89 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G'
                && header[4] == 0x0D && header[5] == 0x0A && header[6] == 0x1A && header[7] == 0x0A) { // PNG
                return true;
            }
            if (read >= 4 && header[0] == 'G' && header[1] == 'I' && header[2] == 'F' && header[3] == '8') { // GIF
                return true;
            }
            return read >= 2 && header[0] == 'B' && header[1] == 'M'; // BMP
        }
    }
}
