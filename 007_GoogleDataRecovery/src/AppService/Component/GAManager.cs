/*
 * Builds a Google Analytics custom-dimension query string and sends event reports through the
 * WeblogWrapper singleton, in fire-and-forget, synchronous, multi-label and core-function forms.
 * Init stores the version and site, SetGATrialState stores the trial flag, account and pid, and
 * each of them rebuilds _dimension. Every report call then passes the current _pid, _dimension and
 * _account, read at the moment of the call. Init has to run before SetGATrialState, because
 * SetDimension calls ToLower on _site and a null site would throw. The UI culture and OS caption
 * are looked up once and cached in _cd5 and _cd6.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using DllWrapper;
using DllWrapper.Weblog;
using System.ComponentModel.Composition;
using UltData_Android.Helper;

namespace AppService.Component
{
    /// <summary>
    /// Google 谷歌统计分析 管理器
    /// </summary>
    [Export(typeof(IGAManager))]
    public class GAManager : IGAManager
    {
        private string _id;
        private string _product;
        private string _version;
        /// <summary>
        /// Query string of the form "&amp;cd1=...&amp;cd7=..." appended to every report; stays null
        /// until Init or SetGATrialState has run.
        /// </summary>
        private string _dimension;
        private string _site;
        /// <summary>
        /// Passed as the first argument of every wrapper call; stays 0 until SetGATrialState sets
        /// it.
        /// </summary>
        private int _pid;

        private string _account;

        /// <summary>
        /// Starts true, so the dimension built by Init before any SetGATrialState call uses the
        /// true branch of SetDimension.
        /// </summary>
        private bool _isTrial = true;
        /// <summary>
        /// Cache for GetUICultureName; the empty string means the culture has not been read yet.
        /// </summary>
        private string _cd5 = "";
        /// <summary>
        /// Cache for GetOSName; once set, even to "Unknown", the WMI query is not run again.
        /// </summary>
        private string _cd6 = "";

        public GAManager()
        {
        }

        public void AsynSendGAReport(string category, string action, string label = "")
        {
            // Reports sent before SetGATrialState carry pid 0 and a null account, because those
            // fields only change there.
            WeblogWrapper.Instance().GAReportAsyn(_pid, category, action, label, _dimension, _account);
        }

        /// <summary>
        /// 发送Multi-label 类型的GA文档报告
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="labels">
        /// 例如 ： System.Collections.Generic.Dictionary<string, string>() { { "label_modified_time", "2013-05-16  14:35:08" }, { "label_shutdown_time", "2013-05-16 15:35:08" }}
        /// </param>
        public void SendMultiLabelGAReportAsyn(string category, string action, System.Collections.Generic.Dictionary<string, string> labels)
        {
            // Any exception from the wrapper is swallowed, so the caller gets no sign that a
            // report failed.
            try
            {
                // A null dictionary drops the report without calling the wrapper at all.
                if (labels == null)
                    return;

                WeblogWrapper.Instance().MultiLabelGAReportAsyn(_pid, category, action, labels, _dimension, _account);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 发送核心功能的GA文档报告
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="labels"></param>
        /// <param name="coreFunc"></param>
        /// <returns>
        /// 正常情况返回 greater than 0
        /// -1 数据库内存地址无效
        /// -2 表单地址无效
        /// -3 创建请求失败， 一般是无效的参数
        /// -4 连接失败， 请求地址无效
        /// -5 发送请求失败
        /// -6 请求被服务器终止
        /// -100 请求地址无效
        /// -101 返回的html数据为: </ html>
        /// -102 返回html地址无效
        /// </returns>
        public int SendCoreFuncMultiLabelGAReportAsyn(string category, string action, System.Collections.Generic.Dictionary<string, string> labels, string coreFunc = "")
        {
            int result = 0;

            try
            {

                // Null, empty or whitespace names are replaced with a name derived from the
                // current module, so the core-function label is never blank.
                if (string.IsNullOrWhiteSpace(coreFunc))
                {
                    coreFunc = AutoGetCoreFuncName();
                }
                result = WeblogWrapper.Instance().CoreFuncReportAsyn(_pid, coreFunc, null, 0, category, action, labels, null, _dimension, _account);

            }
            catch (Exception)
            {
                // -255 lies outside the wrapper's listed codes, so a caller can tell an exception
                // thrown here from a failure the wrapper reported itself.
                result = -255;
            }

            return result;
        }

        /// <summary>
        /// Compares GetCurrentModelHelper.mainModuleName against five known modules, ignoring case;
        /// for example "WhatsApp" gives "Device_WhatsApp", and any name that matches none of them
        /// falls through to "Others".
        /// </summary>
        public string AutoGetCoreFuncName()
        {
            string coreFunc = "Others";

            if (UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("device", StringComparison.CurrentCultureIgnoreCase))
            {
                coreFunc = "Device_Android";
            }
            else if (UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("whatsapp", StringComparison.CurrentCultureIgnoreCase))
            {
                coreFunc = "Device_WhatsApp";
            }
            else if (UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("wab", StringComparison.CurrentCultureIgnoreCase))
            {
                coreFunc = "Device_WAB";
            }
            else if (UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("wechat", StringComparison.CurrentCultureIgnoreCase))
            {
                coreFunc = "Device_WeChat";
            }
            else if (UltData_Android.Helper.GetCurrentModelHelper.mainModuleName.Equals("googledrive", StringComparison.CurrentCultureIgnoreCase))
            {
                coreFunc = "GoogleDrive";
            }

            return coreFunc;
        }

        public void Disposed()
        {
        }

        /// <summary>
        /// Stores the trial flag, account and pid and rebuilds _dimension, so every later report
        /// carries the new values.
        /// </summary>
        public void SetGATrialState(bool isTrial, string account, int pid)
        {
            _isTrial = isTrial;
            _account = account;
            _pid = pid;
            SetDimension(_isTrial);
        }

        public void SyncSendGAReport(string category, string action, string label = "")
        {
            // Blocking counterpart of AsynSendGAReport: it does not return until the wrapper's
            // GAReport call returns.
            WeblogWrapper.Instance().GAReport(_pid, category, action, label, _dimension, _account);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="op_id"></param>
        /// <param name="product_name"></param>
        /// <param name="product_version"></param>
        public void Init(string op_id, string product_name, string product_version, string site)
        {
            // Stored alongside the version and site; only the version and site feed into the
            // dimension string.
            _id = op_id;

            _product = product_name;
            _version = product_version;
            _site = site;

            // Builds the dimension with whatever trial flag is stored, which is the default true
            // if SetGATrialState has not run yet.
            SetDimension(_isTrial);

        }

        /// <summary>
        /// Reads the _isTrial field rather than its argument, then picks the site and traffic
        /// source and formats seven dimensions; for example version "1.0" on site "net" on a 64-bit
        /// OS gives
        /// "&amp;cd1=1.0&amp;cd2=&lt;status&gt;&amp;cd3=TS-Net&amp;cd4=PPC&amp;cd5=&lt;culture&gt;&amp;cd6=&lt;OS
        /// caption&gt;&amp;cd7=64".
        /// </summary>
        private void SetDimension(bool isTrial)
        {

            // 注册状态 Registered	Unregistered
            // CD5	en-US	fr-FR
            // CD6	操作系统名称
            // CD7	系统位数


            var status = String.Empty;
            if (_isTrial)
            {
                status = "Registered";
            }
            else
            {
                status = "Unregistered";
            }


            string site = String.Empty;

            string source = String.Empty;
            // Throws if _site is null, which is why Init must come before any rebuild of the
            // dimension.
            var siteLower = _site.ToLower();
            // The SubTS and SubGaltaNix flags take priority over the configured site name, and
            // both are reported with source SEO.
            if (SiteHelper.IsSubTS)
            {
                site = "UltDataAndroidSubTS";
                source = "SEO";
                
            }
            else if (SiteHelper.IsSubGaltaNix)
            {
                site = "UltDataAndroidSubGaltaNix";
                source = "SEO";
            }
            else if (siteLower == "net" || siteLower == "bing" || siteLower.Equals("telriRelNet", StringComparison.CurrentCultureIgnoreCase))
            {
                // "net" is renamed "TS-Net" and the other two keep the lower-cased form, so a site
                // of "TelriRelNet" is reported as "telrirelnet" with source PPC.
                site = siteLower == "net" ? "TS-Net" : siteLower;
                //Source: PPC
                source = "PPC";
                
            }
            else
            {
                // Every other site keeps its original casing, unlike the PPC branch, and is tagged
                // SEO.
                site = _site;

                //Source:SEO
                source = "SEO";

            }

            // Environment.Is64BitOperatingSystem describes the operating system, so a 32-bit
            // process on 64-bit Windows still reports "64".
            var platform = Environment.Is64BitOperatingSystem ? "64" : "32";
            _dimension = String.Format("&cd1={0}&cd2={1}&cd3={2}&cd4={3}&cd5={4}&cd6={5}&cd7={6}", _version, status, site, source, GetUICultureName(), GetOSName(), platform);
        }

        /// <summary>
        /// 获取当前系统区域
        /// </summary>
        private string GetUICultureName()
        {
            if (String.IsNullOrEmpty(this._cd5))
            {
                // InstalledUICulture is the UI culture of the Windows installation, not the user's
                // current setting, for example "en-US".
                this._cd5 = CultureInfo.InstalledUICulture.Name;
            }


            return this._cd5;
        }

        /// <summary>
        /// 获取当前操作系统名称
        /// </summary>
        private string GetOSName()
        {
            if (String.IsNullOrEmpty(this._cd6))
            {
                try
                {
                    // Set before the query so that if WMI throws, or returns no rows, the cached
                    // value stays "Unknown" and later calls do not retry.
                    this._cd6 = "Unknown";

                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select Caption from Win32_OperatingSystem"))
                    {
                        // Takes the caption of the first row whose caption is non-empty.
                        foreach (ManagementObject obj in searcher.Get())
                        {
                            this._cd6 = obj["Caption"].ToString();

                            if (!String.IsNullOrEmpty(this._cd6))
                            {
                                break;
                            }
                        }
                    }
                }
                catch (ManagementException)
                {

                }
                catch (SEHException)
                {

                }
            }


            return this._cd6;
        }
        /// <summary>
        /// 
        /// </summary>
        public string GetDimension()
        {

            // Returns null before the first Init or SetGATrialState call.
            return this._dimension;
        }


    }
};
