using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NewUninstaller.Helper
{
    /// <summary>
    /// The Windows shell-link COM class (CLSID_ShellLink).
    /// </summary>
    [ComImport]
    [Guid("00021401-0000-0000-C000-000000000046")]
    [ClassInterface(ClassInterfaceType.None)]
    internal class CShellLink
    {
    }

    /// <summary>
    /// IShellLinkW up to GetPath, its first method (the only one called).
    /// </summary>
    [ComImport]
    [Guid("000214F9-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellLinkW
    {
        void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
    }
}
