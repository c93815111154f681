/*
 * Analytics reporting contract. GAManager exports it through MEF, and callers such as
 * DiscountDialog resolve it from IoC. Init and SetGATrialState set the state that every later
 * report carries.
 */
using System.Collections.Generic;

namespace AppService.Component
{
    /// <summary>
    /// 统计分析 管理器接口
    /// </summary>
    public interface IGAManager
    {
        void Init(string op_id, string product_name, string product_version, string site);

        void AsynSendGAReport(string category, string action, string label = "");

        void SendMultiLabelGAReportAsyn(string category, string action, Dictionary<string, string> labels);

        /// <summary>
        /// Returns the wrapper's status code, greater than 0 on success and negative on failure.
        /// </summary>
        int SendCoreFuncMultiLabelGAReportAsyn(string category, string action, Dictionary<string, string> labels, string coreFunc = "");

        void SyncSendGAReport(string category, string action, string label = "");

        void SetGATrialState(bool isTrial, string acount, int pid);

        void Disposed();

        string GetDimension();
    }
}
