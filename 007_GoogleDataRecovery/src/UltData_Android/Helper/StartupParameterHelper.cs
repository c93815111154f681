using System;
using System.Linq;

namespace UltData_Android.Helper
{
    /// <summary>
    /// Values given on the command line as name=value (for example ProductName=...).
    /// </summary>
    public static class StartupParameterHelper
    {
        public static string ProductName => Get("ProductName");

        private static string Get(string name)
        {
            string prefix = name + "=";
            string arg = Environment.GetCommandLineArgs().Skip(1).Select(a => a.TrimStart('-', '/'))
                .FirstOrDefault(a => a.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return arg?.Substring(prefix.Length);
        }
    }
}
