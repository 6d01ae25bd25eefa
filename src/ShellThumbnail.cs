/*
 * Produces a managed 32-bit ARGB bitmap of a file's shell thumbnail, or of the file's shell icon
 * when no thumbnail is returned. GetHBitmap asks the shell's image factory for a native HBITMAP.
 * HBitmapToManagedBitmap then copies those pixels into an independent GDI+ bitmap and deletes the
 * native handle.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Thumbico
{
    public static class ShellThumbnail
    {
        /// <summary>
        /// Returns null when neither request yields a handle; isIcon is true whenever the thumbnail
        /// request failed, even if the icon request failed too.
        /// </summary>
        public static Bitmap GetThumbnail(string path, int width, int height, ThumbnailFlags flags, out bool isIcon)
        {
            Bitmap managedBmp = null;
            isIcon = false;

            // Get the thumbnail
            var hBmp = GetHBitmap(path, width, height, ThumbnailFlags.ThumbnailOnly | flags);

            // Try to get an icon if the thumbnail didn't work.
            if (hBmp == System.IntPtr.Zero)
            {
                hBmp = GetHBitmap(path, width, height, ThumbnailFlags.IconOnly | flags);
                isIcon = true;
            }

            if (hBmp != System.IntPtr.Zero)
            {
                managedBmp = HBitmapToManagedBitmap(hBmp, PixelFormat.Format32bppArgb);
                if (isIcon)
                {
                    // We've loaded an icon - it's drawn upside down so correct that here
                    managedBmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
            }

            return managedBmp;
        }

        private static System.IntPtr GetHBitmap(string path, int width, int height, ThumbnailFlags flags)
        {
            System.IntPtr hbitmap = System.IntPtr.Zero;
            NativeMethods.IShellItemImageFactory factory;

            // A nonzero HRESULT leaves hbitmap as IntPtr.Zero, which GetThumbnail treats as
            // failure; the COM factory is released only on success because none is obtained
            // otherwise.
            if (NativeMethods.SHCreateItemFromParsingName(path, System.IntPtr.Zero, NativeMethods.IShellItemImageFactoryGuid, out factory) == 0)
            {
                NativeMethods.SIZE size = new NativeMethods.SIZE { cx = width, cy = height };
                factory.GetImage(size, flags, out hbitmap);
                Marshal.ReleaseComObject(factory);
            }

            return hbitmap;
        }

        private static Bitmap HBitmapToManagedBitmap(System.IntPtr nativeHBitmap, PixelFormat pixelFormat)
        {
            NativeMethods.BITMAP nativeBitmap = default(NativeMethods.BITMAP);
            NativeMethods.GetObjectBitmap(nativeHBitmap, Marshal.SizeOf(nativeBitmap), ref nativeBitmap);

            // Create a gdi+ shared Bitmap
            var sharedBmp = new Bitmap(nativeBitmap.bmWidth, nativeBitmap.bmHeight, nativeBitmap.bmWidthBytes, pixelFormat, nativeBitmap.bmBits);

            // Copy it as we're about to destroy the original
            var copyBmp = new Bitmap(nativeBitmap.bmWidth, nativeBitmap.bmHeight, pixelFormat);
            Graphics g = Graphics.FromImage(copyBmp);
            g.DrawImage(sharedBmp, 0, 0);
            g.Dispose();
            sharedBmp.Dispose();

            // Release the native resource
            NativeMethods.DeleteObject(nativeHBitmap);

            // Return the copy
            return copyBmp;
        }
    }
}
