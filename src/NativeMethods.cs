/*
 * Declares the shell and GDI interop: SHCreateItemFromParsingName yields an image factory, whose
 * GetImage returns a GDI bitmap handle that GetObjectBitmap can measure and DeleteObject frees.
 */
using System;
using System.Runtime.InteropServices;

namespace Thumbico
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Read from the interface's Guid attribute, so the IID passed to
        /// SHCreateItemFromParsingName always matches the declared interface.
        /// </summary>
        public static readonly Guid IShellItemImageFactoryGuid = typeof(IShellItemImageFactory).GUID;

        [ComImport, Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IShellItemImageFactory
        {
            /// <summary>
            /// PreserveSig hands back the HRESULT as an int instead of throwing on failure.
            /// </summary>
            [PreserveSig]
            int GetImage(SIZE size, ThumbnailFlags flags, out IntPtr phbm);
        }

        public struct SIZE
        {
            public int cx, cy;
        }

        public struct BITMAP
        {
            public int bmType, bmWidth, bmHeight, bmWidthBytes;
            public ushort bmPlanes, bmBitsPixel;
            public IntPtr bmBits;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHCreateItemFromParsingName(string path, IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IShellItemImageFactory factory);

        [DllImport("gdi32.dll", EntryPoint = "GetObject")]
        public static extern int GetObjectBitmap(IntPtr hgdiobj, int cbBuffer, ref BITMAP bitmap);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
