// Stand-in for the maker's common library TS.Common: file names of paths that may hold
// characters that System.IO refuses.
using System;
using System.IO;

namespace TS.Common
{
    public class PathExtension
    {
        /// <summary>The file-name part; a path that Path refuses has its invalid characters replaced by '_'.</summary>
        public static string TSGetFileName(string path)
        {
            try
            {
                return Path.GetFileName(path);
            }
            catch (ArgumentException)
            {
                foreach (char ch in Path.GetInvalidPathChars())
                    path = path.Replace(ch, '_');
                return Path.GetFileName(path);
            }
        }
    }
}
