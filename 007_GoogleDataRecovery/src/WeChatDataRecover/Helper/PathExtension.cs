/*
 * Wraps Path.GetDirectoryName, Path.GetExtension and Path.GetFileName. When those throw on a
 * malformed path, each falls back to plain character scanning instead of failing.
 */
using System;
using System.IO;
using System.Windows;

namespace WeChatDataRecover.Helper
{
    public static class PathExtension
    {
        public static string TSGetDirectoryName(this string path)
        {
            string retPath = null;
            try
            {
                retPath = Path.GetDirectoryName(path);
            }
            catch (Exception ex)
            {
                // Finds the last slash or backslash. With none, or with one only at position 0,
                // null is returned.
                int index = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    if (path[i] == '\\' || path[i] == '/')
                    {
                        index = i;
                    }
                }
                // A last separator at index 2 marks a drive root: C:\a<b gives C:\, while a path
                // of exactly three characters gives null. Otherwise C:\dir\f< gives C:\dir.
                if (2 == index)
                {
                    if (path.Length > 3)
                    {
                        retPath = path.Substring(0, 3);
                    }
                    else
                    {
                        retPath = null;
                    }
                }
                else if (index > 0)
                {
                    retPath = path.Substring(0, index);
                }
            }
            return retPath;
        }


        public static string TSGetExtension(string path)
        {
            string retPath = string.Empty;

            try
            {
                retPath = Path.GetExtension(path);
            }
            catch (Exception ex)
            {
                // Takes the text from the last dot onward, so a.b<c.txt gives .txt. A dot only at
                // index 0, or no dot, leaves the empty string.
                int index = path.LastIndexOf('.');
                if (index > 0)
                {
                    retPath = path.Substring(index);
                }
            }

            return retPath;
        }


        public static string TSGetFileName(this string path)
        {
            string retPath = string.Empty;
            try
            {
                retPath = Path.GetFileName(path);
            }
            catch (Exception ex)
            {
                // The fallback returns the whole path, not just its last segment, with each
                // invalid file-name or path character replaced by an underscore. On Windows the
                // separators are among those characters, so no directory part is removed.
                string invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

                string invalidReStr = invalidChars;

                foreach (var item in invalidReStr)
                {
                    path = path.Replace(item + "", "_");

                }


                retPath = path;
            }
            return retPath;
        }
    }
}
