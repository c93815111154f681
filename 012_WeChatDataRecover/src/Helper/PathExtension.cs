/*
 * Wraps three System.IO.Path calls so that a path the framework rejects with an exception still
 * gets a best-effort answer from plain string handling. Each method returns the framework's result
 * when that call succeeds and only falls back on failure; the methods are independent of each
 * other.
 */
using System;
using System.IO;

namespace WeChatDataRecover.Helper
{
    public class PathExtension
    {
        #region public static string GetDirectoryName(string path)
        /// <summary>
        /// 修正带有特殊字符的路径无法正常取使用Path.GetDirectoryName(String path)方法
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string TSGetDirectoryName(string path)
        {
            // Stays null when the fallback finds no usable separator.
            string result = null;
            try
            {
                result = Path.GetDirectoryName(path);
            }
            catch (System.Exception)
            {
                // Holds the index of the last '\' or '/'; it stays 0 when there is none, and the
                // branches below treat that the same as a separator at the very start.
                int num = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    if (path[i] == '\\' || path[i] == '/')
                    {
                        num = i;
                    }
                }
                // A last separator at index 2 marks the root of a drive path such as "C:\a<b", so
                // "C:\" is returned; a bare "C:\" has no parent and gives null.
                if (2 == num)
                {
                    if (path.Length > 3)
                    {
                        result = path.Substring(0, 3);
                    }
                    else
                    {
                        result = null;
                    }
                }
                else
                {
                    if (num > 0)
                    {
                        // E.g. "C:\dir\a<b" has its last separator at 6 and gives "C:\dir".
                        result = path.Substring(0, num);
                    }
                }
            }
            return result;
        }
        #endregion

        #region public static string GetExtension(string path)
        /// <summary>
        /// 修正带有特殊字符的路径无法正常取使用Path.GetExtension(String path)方法
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string TSGetExtension(string path)
        {
            string result = string.Empty;
            try
            {
                result = Path.GetExtension(path);
            }
            catch (System.Exception)
            {
               
                // The last dot anywhere in the path is used, so a dot in a folder name also
                // counts; a dot at index 0, or no dot at all, gives an empty string.
                int num = path.LastIndexOf(".");
                if (num > 0)
                {
                    result = path.Substring(num);
                }
            }
            return result;
        }
        #endregion

        #region public static string GetFileName(string path)
        /// <summary>
        /// 修正带有特殊字符的路径无法正常取使用Path.GetFileName(String path)方法
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string TSGetFileName(string path)
        {
            string result = string.Empty;
            try
            {
                result = Path.GetFileName(path);
            }
            catch (System.Exception)
            {
                // Every invalid file-name or path character becomes '_', including separators and
                // ':', so the whole path comes back flattened, e.g. "C:\a|b.txt" gives
                // "C__a_b.txt".
                string dividing = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                for (int i = 0; i < dividing.Length; i++)
                {
                    char temp = dividing[i];
                    path = path.Replace(temp.ToString(), "_");
                }
                result = path;
            }
            return result;
        }
        #endregion
    }
}
