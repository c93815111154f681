/*
 * Turns a Windows shortcut file into a WPF image of the icon of the file it points to. A COM
 * shell-link object, created once per instance, loads the shortcut and reports its target path.
 * The target's first icon is extracted at 32 by 32 pixels and passed through a PNG stream into a
 * frozen BitmapImage. Every failure ends in null so callers can show a default icon, and Dispose
 * releases the COM object.
 */
using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Interop;
using System.IO;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Windows.Media;
using System.Drawing;
using System.Security.Permissions;

namespace NewUninstaller.Helper
{
    public class ShellLink : IDisposable
    {
        /// <summary>
        /// Null when COM creation failed or after Dispose, in which case GetIconPath returns null.
        /// </summary>
        IShellLinkW _shellLink;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll", EntryPoint = "PrivateExtractIcons", CharSet = CharSet.Unicode)]
        private static extern int PrivateExtractIcons(string lpszFile, int nIconIndex, int cxIcon, int cyIcon, out System.IntPtr phicon, out System.IntPtr piconid, int nIcons, int flags);


        public ShellLink()
        {
            Init();
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the catch below also receive corrupted-state
        /// exceptions, such as access violations from native code, which .NET Framework otherwise
        /// does not pass to catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        public void Init()
        {
            try
            {
                // A creation failure is swallowed and leaves _shellLink null.
                _shellLink = (IShellLinkW)new CShellLink();
            }
            catch
            {
            }
        }

        [HandleProcessCorruptedStateExceptions]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        public ImageSource GetIconPath(string path)
        {
            try
            {
                if (_shellLink == null || !File.Exists(path))
                {
                    return null;
                }

                var persistFile = _shellLink as IPersistFile;

                if (persistFile == null)
                {
                    return null;
                }

                // Each call loads a new shortcut into the same COM object, replacing the one
                // loaded before.
                persistFile.Load(path, 0);
                // 260 characters is the classic Windows MAX_PATH length; GetPath writes the target
                // path into this buffer.
                var sbPath = new System.Text.StringBuilder(260);
                _shellLink.GetPath(sbPath, sbPath.Capacity, IntPtr.Zero, 0);
                var iconPath = sbPath.ToString();
                if (!File.Exists(iconPath))
                {
                    return null;
                }

                IntPtr iconHandle;
                System.IntPtr piconid;
                // Requests one icon, index 0, at 32 by 32 pixels. Only the returned handle is
                // checked, not the return value.
                PrivateExtractIcons(iconPath, 0, 32, 32, out iconHandle, out piconid, 1, 0);

                if (iconHandle != IntPtr.Zero)
                {
                    try
                    {
                        // Icon.FromHandle does not take ownership of the handle, so DestroyIcon in
                        // the finally block is still needed. It runs after the pixels have been
                        // copied into the bitmap.
                        using (System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(iconHandle))
                        {
                            using (System.Drawing.Bitmap bitmap = icon.ToBitmap())
                            {
                                var iconStream = new MemoryStream();
                                // PNG keeps the icon's transparency when WPF decodes the stream.
                                bitmap.Save(iconStream, System.Drawing.Imaging.ImageFormat.Png);
                                iconStream.Position = 0;

                                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = iconStream;
                                bitmapImage.EndInit();
                                // Freezing makes the image read-only, so threads other than the
                                // one that created it can use it.
                                bitmapImage.Freeze();

                                return bitmapImage;
                            }
                        }
                    }
                    finally
                    {
                        DestroyIcon(iconHandle);
                    }
                }
            }
            catch
            {
                //没有图标或图标损坏后获取出问题均走默认图标
            }
            return null;
        }

        /// <summary>
        /// The field is set to null after release, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_shellLink != null)
            {
                Marshal.ReleaseComObject(_shellLink);
                _shellLink = null;
            }
        }
    }
}
