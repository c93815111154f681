// Stands in for the native WhatsApp-database analysis SDK that the mixed-mode WhatsAppDataAnalyer
// wrappers call (SQLite record scan, chat data packaging). It analyses nothing:
// work on input that it can open ends with no records; input that it cannot read fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WhatsAppDataAnalyerNative
{
    /// <summary>Result codes of the engine (those of the packaging match the SDK's error codes).</summary>
    public static class EngineError
    {
        public const int Success = 0;
        public const int Param = 1;
        public const int NotInitialized = 2;
        public const int CannotRead = 3;
        public const int Stopped = 5;
    }

    /// <summary>SQLite record scan of a database file.</summary>
    public static class SqliteEngine
    {
        private static bool s_initialized;

        public static int Init(string logsPath, string configPath)
        {
            s_initialized = !string.IsNullOrEmpty(logsPath) && !string.IsNullOrEmpty(configPath);
            return s_initialized ? EngineError.Success : EngineError.Param;
        }

        /// <summary>Scans one database; no records are recovered, so no output file is written.</summary>
        public static int Scan(string sourceDbPath)
        {
            if (!s_initialized)
                return EngineError.NotInitialized;
            return File.Exists(sourceDbPath) ? EngineError.Success : EngineError.CannotRead;
        }

        public static void Uninit()
        {
            s_initialized = false;
        }
    }

    /// <summary>Packs the scanned databases into chat sessions.</summary>
    public static class DataPackageEngine
    {
        private static bool s_initialized;

        public static int Init(string logsPath, string configPath)
        {
            s_initialized = !string.IsNullOrEmpty(logsPath) && !string.IsNullOrEmpty(configPath);
            return s_initialized ? EngineError.Success : EngineError.Param;
        }

        /// <summary>Packs the given message databases (no sessions are found); stopRequested is asked first.</summary>
        public static int Pack(string primaryMsgFilePath, IList<string> secondMsgFilePaths, Func<bool> stopRequested)
        {
            if (!s_initialized)
                return EngineError.NotInitialized;
            if (stopRequested())
                return EngineError.Stopped;
            var files = new List<string>();
            if (!string.IsNullOrEmpty(primaryMsgFilePath))
                files.Add(primaryMsgFilePath);
            if (secondMsgFilePaths != null)
                files.AddRange(secondMsgFilePaths);
            if (files.Count == 0 || !files.All(File.Exists))
                return EngineError.Param;
            return EngineError.Success;
        }
    }
}
