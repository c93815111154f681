// Stand-in for the crash-report library BugSplatDotNet (no registry serves it): a report is only
// written to the local trace, nothing is sent.
using System;
using System.Diagnostics;

namespace BugSplatDotNet
{
    public class BugSplat
    {
        public static BugSplat CrashReporter { get; } = new BugSplat();

        public void createReport(Exception ex)
        {
            Trace.TraceError("Crash report (kept local): " + ex);
        }
    }
}
