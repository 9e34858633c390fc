/*
 * Gives fast read access to a bitmap's pixels. LockBits locks the whole image as 32-bit ARGB and
 * copies its rows into a byte array, and GetPixel then reads colours from that copy. LockBits must
 * run before GetPixel, and UnlockBits pairs with it to release the bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace NoiseWalker
{
    /// <summary>
    /// Reads a bitmap's pixels from a copy of its locked bits. A point outside the image gives
    /// Color.FromArgb(0, 0, 0, 0).
    /// </summary>
    public class LockBitmap
    {
        private Bitmap bmpSource;
        private BitmapData oData;
        private byte[] baPixels;

        public LockBitmap(Bitmap bmpSource)
        {
            this.bmpSource = bmpSource;
        }

        public void LockBits()
        {
            oData = bmpSource.LockBits(new Rectangle(0, 0, bmpSource.Width, bmpSource.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Stride is the byte length of one row, padding included, so the buffer holds every
            // row exactly as laid out in memory.
            baPixels = new byte[oData.Stride * oData.Height];
            Marshal.Copy(oData.Scan0, baPixels, 0, baPixels.Length);
        }

        public void UnlockBits()
        {
            bmpSource.UnlockBits(oData);
        }

        public Color GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= oData.Width || y >= oData.Height) return Color.FromArgb(0, 0, 0, 0);
            // Each pixel takes four bytes at x * 4 within its row; with stride 400, x = 3 and y =
            // 2, i = 812.
            int i = y * oData.Stride + x * 4;
            // The bytes are stored blue, green, red, alpha, so they are read back in reverse to
            // fit FromArgb's alpha, red, green, blue order.
            return Color.FromArgb(baPixels[i + 3], baPixels[i + 2], baPixels[i + 1], baPixels[i]);
        }
    }
}
