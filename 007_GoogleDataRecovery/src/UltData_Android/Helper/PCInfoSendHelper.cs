using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UltData_Android.Helper
{
    /// <summary>
    /// Lists the third-party apps of each connected device once, in logs/DeviceApps.csv (one
    /// "serial,package" row per app).
    /// </summary>
    public static class PCInfoSendHelper
    {
        private static string CsvPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "DeviceApps.csv");

        /// <summary>
        /// True for a device serial whose apps are not listed yet.
        /// </summary>
        public static bool DeviceExitSerial(string serial)
        {
            if (string.IsNullOrEmpty(serial))
                return false;
            return !File.Exists(CsvPath) || !File.ReadLines(CsvPath).Any(line => line.StartsWith(serial + ","));
        }

        public static void DeviceExitToCSV(List<string> packages, string serial)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CsvPath));
            File.AppendAllLines(CsvPath, packages.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => serial + "," + p.Trim()));
        }
    }
}
