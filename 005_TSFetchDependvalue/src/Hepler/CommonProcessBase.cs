/*
 * Runs an external executable hidden, passing a DataType argument and redirecting its UTF-8
 * standard output, then returns everything it printed as one string. GetInstance hands out a new
 * object on every call, so the process field belongs to a single run. Nothing is thrown to the
 * caller: a missing path yields an empty string, and an exception is logged and returns whatever
 * output was already read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace TSFetchDependvalue.Hepler
{
    internal class CommonProcessBase
    {
        Process _resourceProcess;
        private CommonProcessBase()
        {
            _resourceProcess = null;
        }
        public static CommonProcessBase GetInstance()
        {
            return new CommonProcessBase();
        }

        /// <summary>
        /// Blocks until the child exits. The parameter goes after a literal prefix, e.g.
        /// DataType_User_Runtime becomes the argument DataType:DataType_User_Runtime.
        /// </summary>
        public string StartFatchProcess(string exepath, string parameter)
        {
            string resourceValue = string.Empty;
            try
            {
                _resourceProcess = null;
                _resourceProcess = new Process();
                if (string.IsNullOrEmpty(exepath) || !File.Exists(exepath))
                {
                    AidedBase.LogProt?.Info("StartFatchProcess is exepath is not exist");
                    return resourceValue;
                }
                AidedBase.LogProt?.Info("StartFatchProcess start");
                ProcessStartInfo p = new ProcessStartInfo();
                p.FileName = exepath;
                p.Arguments = @"DataType:" + parameter;
                p.Verb = "runas";//管理员执行
                p.CreateNoWindow = true; //不显示DOS窗体
                p.UseShellExecute = false;
                p.RedirectStandardOutput = true;  //开启输出重定向
                p.StandardOutputEncoding = Encoding.UTF8;
                p.WindowStyle = ProcessWindowStyle.Hidden; //dos隐藏窗口运行  
                _resourceProcess.StartInfo = p;
                _resourceProcess.Start();
                // Reading all output before WaitForExit stops the child from stalling on a full
                // output pipe while this thread waits.
                resourceValue = _resourceProcess.StandardOutput.ReadToEnd(); //读取cmd命令行的输出参数
                _resourceProcess.WaitForExit();
                AidedBase.LogProt?.Info("StartFatchProcess End");
            }
            catch (Exception ex)
            {
                AidedBase.LogProt?.Error(string.Format("StartFatchProcess error:{0};code:{1}", ex.Message, ex.HResult), ex);
            }
            return resourceValue;
        }
    }
}
