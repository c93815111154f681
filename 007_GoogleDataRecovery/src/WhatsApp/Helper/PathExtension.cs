/*
 * Extension methods that call Path.GetDirectoryName, Path.GetExtension and Path.GetFileName. When
 * the framework call throws, as it can for paths with characters it rejects, each method computes
 * a result by hand instead of failing. None of the methods keeps state.
 */
using System.IO;

namespace WhatsApp.Helper
{
    public static class PathExtension
    {
        public static string TSGetDirectoryName(this string path)
        {
            string dir = null;
            try
            {
                dir = Path.GetDirectoryName(path);
            }
            catch (System.Exception ex)
            {
                // The fallback scans for the last backslash or slash. Example: "C:\a|b" has its
                // last separator at index 2 and gives "C:\", while "logs\x|y" gives "logs". No
                // separator, a separator only at index 0, or a bare three-character "C:\" gives
                // null.
                int endPos = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    if (path[i] == '\\' || path[i] == '/')
                    {
                        endPos = i;
                    }
                }

                if (2 == endPos)
                {
                    if (path.Length > (3))
                    {
                        dir = path.Substring(0, 3);
                    }
                    else
                    {
                        dir = null;
                    }
                }
                else if (endPos > 0)
                {
                    dir = path.Substring(0, endPos);
                }
            }
            return dir;
        }

        public static string TSGetExtension(this string path)
        {
            string extension = string.Empty;
            try
            {
                extension = Path.GetExtension(path);
            }
            catch (System.Exception ex)
            {
                // A leading dot or no dot gives an empty string; otherwise the result runs from
                // the last dot to the end, so "a|b.txt" gives ".txt".
                int startIdx = path.LastIndexOf(".");
                if (startIdx > 0)
                {
                    extension = path.Substring(startIdx);
                }
            }
            return extension;
        }

        public static string TSGetFileName(this string path)
        {
            string filename = string.Empty;

            try
            {
                filename = Path.GetFileName(path);
            }
            catch (System.Exception ex)
            {
                // Every invalid file-name or path character becomes '_', separators included, so
                // the whole path comes back flattened. On Windows, "C:\a\b|c" becomes "C__a_b_c".
                string invalidPath = new string(Path.GetInvalidFileNameChars())
                                     + new string(Path.GetInvalidPathChars());

                string invalidReStr = invalidPath;
                foreach (char ch in invalidReStr)
                {
                    path = path.Replace(ch.ToString(), "_");
                }

                filename = path;
            }
            return filename;
        }
    }
}
