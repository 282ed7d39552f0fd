/*
 * Checks Extension.IsImage on byte arrays wrapped in memory streams: one header of each accepted
 * kind must pass, and text, a cut-short header and an empty array must fail.
 */
using System.IO;
using System.Text;
using Xunit;

namespace WinDesktopSpotlight.Tests {
    public class ExtensionTests {

        static bool IsImage(byte[] bytes) {
            return Extension.IsImage(new MemoryStream(bytes));
        }

        [Fact]
        public void IsImageAcceptsImageHeadersOnly() {
            Assert.True(IsImage(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0x00 }));
            Assert.True(IsImage(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00 }));
            Assert.True(IsImage(Encoding.ASCII.GetBytes("GIF89a....")));
            Assert.True(IsImage(Encoding.ASCII.GetBytes("BM6\0\0\0")));

            Assert.False(IsImage(Encoding.ASCII.GetBytes("plain text, not an image")));
            // These are the first four PNG signature bytes only; the PNG check needs all eight
            // read, so this is rejected.
            Assert.False(IsImage(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
            Assert.False(IsImage(new byte[0]));
        }
    }
}
