/*
 * Wraps Path.GetDirectoryName, GetExtension and GetFileName so that paths the framework rejects
 * still produce a result. Each method tries the framework call first and, on any exception, falls
 * back to hand-written string handling. TSGetFileName is an extension method on string, and the
 * other two are plain static calls.
 */
using System;
using System.IO;

namespace BusinessDataRecovery.Helper
{
    public static class PathExtension
    {
        public static string TSGetDirectoryName(string path)
        {
            string dirParent = null;
            try
            {
                dirParent = Path.GetDirectoryName(path);
            }
            catch (Exception)
            {
                // The fallback finds the last '\' (char 92) or '/' and cuts there. Example:
                // "C:\a?b" gives num 2 and length 6, so the result is "C:\". "C:\" alone gives
                // null, and a path whose only separator is at index 0, or that has none, also
                // leaves null.
                int num = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    if (path[i] == 92 || path[i] == '/')
                    {
                        num = i;
                    }
                }
                if (2 == num)
                {
                    if (path.Length > 3)
                    {
                        dirParent = path.Substring(0, 3);
                    }
                    else
                    {
                        dirParent = null;
                    }
                }
                else if (num > 0)
                {
                    dirParent = path.Substring(0, num);
                }
            }
            return dirParent;
        }

        public static string TSGetExtension(string path)
        {
            string extensionName = string.Empty;
            try
            {
                extensionName = Path.GetExtension(path);
            }
            catch (Exception)
            {
                // The fallback takes everything from the last dot, dot included, so "a.b|c" gives
                // ".b|c". A dot at index 0, or no dot at all, leaves an empty string.
                int num = path.LastIndexOf(".");
                if (num > 0)
                {
                    extensionName = path.Substring(num);
                }
            }
            return extensionName;
        }

        public static string TSGetFileName(this string path)
        {
            string fileName = string.Empty;
            try
            {
                // Newlines are stripped before the framework call.
                fileName = Path.GetFileName(path.Replace("\n", ""));
            }
            catch (Exception)
            {
                // On failure every invalid file-name or path character becomes '_'. The whole
                // sanitized path is returned, not just its last segment.
                string oldData = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                string newData = oldData;
                foreach (char cc in newData)
                {
                    path = path.Replace(cc.ToString(), "_");
                }
                fileName = path;
            }
            return fileName;
        }
    }
}
