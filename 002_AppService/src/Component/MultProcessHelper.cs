/*
 * Process helpers: RunningInstance finds another process with the current process's name,
 * HandleRunningInstance restores and foregrounds its main window, and KillProcess ends every
 * process with a given name. HandleRunningInstance accepts null, so RunningInstance's result can
 * be passed straight in.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AppService.Component
{
    public static class MultProcessHelper
    {
        private const int WS_SHOWNORMAL = 1;
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(System.IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr hWnd);

        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process process in processes)
            {
                // The current process is skipped, the first other match wins, and null means no
                // other same-named process exists.
                if (process.Id != current.Id)
                {
                    return process;
                }
            }
            return null;
        }

        public static void KillProcess(string name)
        {
            Process[] processes;
            processes = Process.GetProcessesByName(name);
            foreach(Process p in processes)
            {
                // Kill runs on each match, including the current process if the given name is its
                // own.
                p.Kill();
            }
        }


        public static bool HandleRunningInstance(Process instance)
        {
            bool result = false;
            if (instance != null)
            {
                result = ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);
                // result keeps only SetForegroundWindow's outcome, because it overwrites
                // ShowWindowAsync's return value.
                result = SetForegroundWindow(instance.MainWindowHandle);
            }
            return result;
        }
    }
}
