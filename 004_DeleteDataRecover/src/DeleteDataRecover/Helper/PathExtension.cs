/*
 * Wraps Path.GetDirectoryName, GetExtension and GetFileName, and when one of them throws, works
 * the answer out by hand instead of failing.
 */
using System;
using System.IO;

namespace DeleteDataRecover.Helper
{
    /// <summary>
    /// Path文件帮助类
    /// </summary>
    public class PathExtension
    {
        /// <summary>
        /// 获取路径的目录部分
        /// </summary>
        /// <returns></returns>
        public static string TSGetDirectoryName(string path)
        {
            string DicName = null;
            try
            {
                DicName = Path.GetDirectoryName(path);
            }
            catch (Exception)
            {
                // sep ends as the index of the last '\' or '/'; it stays 0 when there is none or
                // the only one is at index 0, and then null is returned.
                int sep = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    if (path[i] == '\\' || path[i] == '/')
                    {
                        sep = i;
                    }
                }
                // A separator at index 2 means a drive root: "C:\a|b" gives "C:\", while "C:\"
                // alone has no parent and gives null.
                if (sep == 2)
                {
                    if (path.Length > 3)
                    {
                        DicName = path.Substring(0, 3);
                    }
                    else
                    {
                        DicName = null;
                    }
                }
                else if (sep > 0)
                {
                    // Otherwise cut before the last separator: "C:\dir\a|b" gives "C:\dir".
                    DicName = path.Substring(0, sep);
                }
            }
            return DicName;
        }

        /// <summary>
        /// 获取路径的拓展名部分
        /// </summary>
        /// <returns></returns>
        public static string TSGetExtension(string path)
        {
            string origPath = String.Empty;
            try
            {
                origPath = Path.GetExtension(path);
            }
            catch (Exception)
            {
                int lastIndex = path.LastIndexOf(".");
                // Requiring lastIndex > 0 means a name whose only dot is its first character, such
                // as ".cfg", gives an empty extension.
                if (lastIndex > 0)
                {
                    origPath = path.Substring(lastIndex);
                }
            }
            return origPath;
        }

        /// <summary>
        /// 获取路径的文件名部分
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string TSGetFileName(string path)
        {
            string origPath = String.Empty;
            try
            {
                // Newlines are removed before the lookup so they don't end up in the returned
                // name.
                origPath = Path.GetFileName(path.Replace("\n", ""));
            }
            catch (Exception)
            {
                // The fallback returns the whole path with every invalid name or path character
                // replaced by "_"; separators and ':' count as invalid, so "C:\a|b.txt" becomes
                // "C__a_b.txt".
                string invalidChars = (new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));
                for (int i = 0; i < invalidChars.Length; i++)
                {
                    var ch = invalidChars[i];
                    path = path.Replace(ch.ToString(), "_");
                }
                origPath = path;
            }
            return origPath;
        }
    }
}
