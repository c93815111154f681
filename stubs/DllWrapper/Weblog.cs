// Stand-in for the maker's native wrapper DllWrapper: analytics (GA) reports and the registration
// server. Reports are dropped (nothing is sent); the registration server always refuses.
using System;
using System.Collections.Generic;
using DllWrapper.Register;

namespace DllWrapper.Weblog
{
    public class WeblogWrapper
    {
        static readonly WeblogWrapper _instance = new WeblogWrapper();

        public static WeblogWrapper Instance() => _instance;

        // Every report returns 0: nothing was sent.
        public int GAReportAsyn(int pid, string category, string action, string label, string dimension, string account) => 0;

        public int GAReportAsyn(string ga4Id, int pid, string category, string action, string label, string parameters, string uid) => 0;

        public int GAReport(int pid, string category, string action, string label, string dimension, string account) => 0;

        public int MultiLabelGAReportAsyn(int pid, string category, string action, Dictionary<string, string> labels, string dimension, string account) => 0;

        public int CoreFuncReportAsyn(int pid, string coreFunc, string subFunc, int count, string category, string action,
            Dictionary<string, string> labels, Dictionary<string, string> extraLabels, string dimension, string account) => 0;

        /// <summary>No local licence store: nothing verifies and no key is given.</summary>
        public bool VerifyRegisterInfoLocal(string email, string passwordOrCode, ref string licenseKey) => false;
    }

    public class Weblog
    {
        static readonly Weblog _instance = new Weblog();

        public static Weblog Instance() => _instance;

        public event EventHandler<RegisterResult> CheckRegisterValidEvent;

        /// <summary>The registration server refuses the request.</summary>
        public bool Register(string email, string code) => false;

        public void CheckRegisterInfoValid(bool fromServer)
        {
            CheckRegisterValidEvent?.Invoke(this, RegisterResult.NoRegist);
        }

        /// <summary>Nothing is ever stored, so there is nothing to remove.</summary>
        public void RemoveRegisterInfo()
        {
        }
    }
}
