/*
 * String helpers that wrap Path.GetDirectoryName, GetExtension and GetFileName. When the framework
 * call throws, for example on characters it rejects, they fall back to a manual result instead of
 * passing the exception on.
 */
using System;
using System.IO;

namespace DeleteDataRecover.Helper
{
    public static class PathExtension
    {
        public static string TSGetDirectoryName(this string path)
        {
            string targetPath = null;
            try
            {
                targetPath = Path.GetDirectoryName(path);
            }
            catch (Exception)
            {
                // Finds the last slash or backslash. Index 2 marks a drive root, so "C:\x" returns
                // "C:\", while "C:\" alone returns null. No separator, or one only at index 0,
                // also returns null.
                int lastIndex = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    if (path[i] == '\\' || path[i] == '/')
                    {
                        lastIndex = i;
                    }
                }
                if (2 == lastIndex)
                {
                    if (path.Length > 3)
                    {
                        targetPath = path.Substring(0, 3);
                    }
                    else
                    {
                        targetPath = null;
                    }
                }
                else if (lastIndex > 0)
                {
                    targetPath = path.Substring(0, lastIndex);
                }
            }
            return targetPath;
        }

        public static string TSGetExtension(string path)
        {
            var ex = string.Empty;
            try
            {
                ex = Path.GetExtension(path);
            }
            catch (Exception)
            {
                // Falls back to the text from the last dot, such as ".txt"; a dot only at index 0,
                // or no dot, gives an empty string.
                var lastIndex = path.LastIndexOf(".");
                if (lastIndex > 0)
                {
                    ex = path.Substring(lastIndex);
                }
            }
            return ex;
        }

        public static string TSGetFileName(this string path)
        {
            var result = string.Empty;
            try
            {
                // Newlines are removed before the framework call.
                result = Path.GetFileName(path.Replace("\n", ""));
            }
            catch (Exception)
            {
                // Every invalid file-name or path character is replaced, separators included, so
                // the whole path becomes one name; for example, C:\a|b gives C__a_b.
                var badchars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
                var _path = path;
                foreach (var s in badchars)
                {
                    _path = _path.Replace(s.ToString(), "_");
                }
                result = _path;
            }
            return result;
        }

    }
}
