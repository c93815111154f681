using System;
using System.IO;

namespace GoogleDataRecovery.Helper
{
    public static class PathExtension
    {
        /// <summary>
        /// The file-name part of the path; a path that Path refuses comes back whole with its
        /// invalid characters replaced by "_".
        /// </summary>
        public static string TSGetFileName(this string path)
        {
            try
            {
                return Path.GetFileName(path);
            }
            catch (ArgumentException)
            {
                foreach (char ch in new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()))
                    path = path.Replace(ch, '_');
                return path;
            }
        }
    }
}
