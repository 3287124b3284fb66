using System;
using System.Runtime.InteropServices;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Calls into Windows' own libraries. Under Mono, App.config's dllmap sends shell32.dll to
    /// libwinstubs.so (built from stubs/native/winstubs.c), which exports SHGetFileInfoW.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Win32 SHFILEINFO. Unicode, to match SHGetFileInfo below: the strings are UTF-16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        /// <summary>
        /// Fills psfi with what uFlags asks for (SearchResultFile.FileType asks for the type name
        /// with SHGFI_TYPENAME | SHGFI_USEFILEATTRIBUTES). CharSet.Unicode binds SHGetFileInfoW.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
    }
}
