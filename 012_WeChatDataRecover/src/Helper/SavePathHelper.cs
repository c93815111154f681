/*
 * Holds process-wide state for the local WeChat cache and removes cache folders, falling back to
 * the command shell when the managed delete fails. TempWeChatPath is fixed once, when the class is
 * first used, by probing drives through DiskHelper. Per-device caches live under it, named by
 * deviceSeril. DelectCacheFile tries Directory.Delete and then CmdDelDir, which builds an rmdir
 * command that RunCmd passes to a hidden cmd.exe.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using WeChatDataRecover.Manager;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.Helper
{
    public class SavePathHelper
    {
        static log4net.ILog logger = log4net.LogManager.GetLogger("SavePathHelper");//日志类
        /// <summary>
        /// This static initializer runs the drive probe on first use of the class, so a "Path
        /// Error" it throws surfaces as a TypeInitializationException. When no drive qualifies, the
        /// value is just the relative "UltData_WeChat".
        /// </summary>
        public static string TempWeChatPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_WeChat"); //备份手机文件路径
        public static bool isScanCacheComplete = true;
        /// <summary>
        /// Serial of the current device, set by the start view model; each device's cache folder is
        /// named with it.
        /// </summary>
        public static string deviceSeril = string.Empty;

        public static List<SaveDevicePathInfo> saveBasePathInfo = new List<SaveDevicePathInfo>();
        public static List<string> saveUniList = new List<string>();
        public static List<string> saveMd5List = new List<string>();
        public static List<string> outJsonList = new List<string>();
        public static void DelectCacheFile(string deletePath)
        {
           
            try
            {
                if (Directory.Exists(deletePath))
                {
                  
                    // Recursive delete of the whole tree.
                    Directory.Delete(deletePath, true);

                }
                // Up to two shell retries, each run only if the folder still exists; a successful
                // first retry stops the second from running.
                for (int i = 0; i < 2; i++)
                {
                    if (Directory.Exists(deletePath))
                    {
                        logger.Error("DelectCacheFile===>1Delect");
                        CmdDelDir(deletePath);
                    }
                }

            }
            catch (Exception ex)
            {
              
                // On an exception the shell delete is tried once more and the error is logged;
                // nothing is rethrown.
                CmdDelDir(deletePath);
                logger.Info("DelectCacheFile wechat TempSavePath====>" + deletePath);
                logger.Error("DelectCacheFile failed DelectCacheFile===>:" + ex.ToString());
            }

        }
        /// <summary>
        /// Same steps applied to the whole cache root, which removes the caches of every device at
        /// once.
        /// </summary>
        public static void DelectCacheFile()
        {
           
            try
            {

                if (Directory.Exists(TempWeChatPath))
                {
                    Directory.Delete(TempWeChatPath, true);

                }
                for (int i = 0; i < 2; i++)
                {
                    if (Directory.Exists(TempWeChatPath))
                    {
                        logger.Error("DelectCacheFile===>1Delect");
                        CmdDelDir(TempWeChatPath);
                    }
                }

            }
            catch (Exception ex)
            {
                CmdDelDir(TempWeChatPath);
                logger.Info("Exception wechat TempSavePath====>" + TempWeChatPath);
                logger.Error("wechat DelectCacheFile===>:" + ex.ToString());
            }

        }

        /// <summary>
        /// 当CSharp的相关api操作代错时，通过Cmd命令执行删除
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static void CmdDelDir(string fullPath)
        {
            try
            {
                // Paths containing a quote, a percent sign or a line break are refused and only
                // logged, because they could end the quoted argument, be expanded by cmd or start
                // a new command.
                if (fullPath != null && fullPath.IndexOfAny(new[] { '"', '%', '\r', '\n' }) >= 0)
                {
                    logger.Error("CmdDelDir: path contains characters not allowed in a command");
                    return;
                }
                string output;
                // The path is wrapped in quotes so spaces survive; /s removes subfolders and /q
                // skips the confirmation prompt.
                RunCmd("rmdir /s/q \"" + fullPath + "\"", out output);//删除文件夹
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers cannot tell whether the folder is
                // gone.
                logger.Error("CmdDelDir:" + ex.ToString());
            }
        }

        /// <summary>
        /// 执行cmd命令
        /// 多命令请使用批处理命令连接符：
        /// <![CDATA[
        /// &:同时执行两个命令
        /// |:将上一个命令的输出,作为下一个命令的输入
        /// &&：当&&前的命令成功时,才执行&&后的命令
        /// ||：当||前的命令失败时,才执行||后的命令]]>
        /// </summary>
        /// <param name="cmd">执行的命令</param>
        public static void RunCmd(string cmd, out string output)
        {
            // Any trailing '&' is stripped before "&exit" is added, e.g. "rmdir /s/q \"X\" &"
            // becomes "rmdir /s/q \"X\"&exit", so the shell exits after the command and its output
            // stream ends.
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            using (System.Diagnostics.Process p = new System.Diagnostics.Process())
            {
                string cmdExe = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");

                p.StartInfo.FileName = "cmd.exe";
                // The outer cmd.exe starts the system cmd.exe, and that inner shell reads the
                // command from the redirected input.
                p.StartInfo.Arguments = "/c " + cmdExe;
                p.StartInfo.UseShellExecute = false;        //是否使用操作系统shell启动

                p.StartInfo.RedirectStandardError = true;//重定向错误输出  
                p.StartInfo.RedirectStandardInput = true;//重定向标准输入  
                p.StartInfo.RedirectStandardOutput = true;//重定向输出
                p.StartInfo.CreateNoWindow = true;          //不显示程序窗口

                
                p.StartInfo.Verb = "RunAs" ;
                p.Start();//启动程序
                p.BeginErrorReadLine();

                //向cmd窗口发送输入信息
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;

                //输出cmd窗口命令需要执行才能返回的参数，执行完退出cmd窗口
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }

        }
    }
}
