/*
 * Shares static scan and save state for the WeChat recovery flow and cleans up the temporary
 * UltData_WeChat folder on the drive with the most free space. TempWeChatPath is fixed once, when
 * the type is first used, so later changes in free space do not move it. Both DelectCacheFile
 * overloads try Directory.Delete, retry through CmdDelDir while the folder remains, and fall back
 * to CmdDelDir if an exception is thrown. CmdDelDir and RunCmd follow the same steps as their
 * FileHelper counterparts. All fields are public, static and unsynchronized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using WeChatDataRecover.Enum;
using WeChatDataRecover.Helper;
using WeChatDataRecover.Models;

namespace WeChatDataRecover.Helper
{
    public class SavePathHelper
    {
        static log4net.ILog logger = log4net.LogManager.GetLogger("SavePathHelper");
        /// <summary>
        /// This is evaluated in the static initializer, so an exception from the drive lookup
        /// surfaces as a TypeInitializationException on first use of the class. With no qualifying
        /// drive the folder is the relative UltData_WeChat.
        /// </summary>
        public static string TempWeChatPath = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "UltData_WeChat");

        public static bool isScanCacheComplete = true;

        public static string deviceSeril = string.Empty;

        public static List<SaveDevicePathInfo> saveBasePathInfo = new List<SaveDevicePathInfo>();

        public static List<string> saveUniList = new List<string>();

        public static List<string> saveMd5List = new List<string>();

        public static List<string> outJsonList = new List<string>();

        /// <summary>
        /// Starts as Notsupport until other code assigns it.
        /// </summary>
        public static WeChatDataRecover.Enum.Enum.WechatProgrammeType wechatProgrammeType = WeChatDataRecover.Enum.Enum.WechatProgrammeType.Notsupport;

        /// <summary>
        /// 删除所有
        /// </summary>
        /// <param name="deletePath"></param>
        public static void DelectCacheFile(string deletePath)
        {
            try
            {
                if (Directory.Exists(deletePath))
                    Directory.Delete(deletePath, true);

                // Each retry runs only while the folder still exists, so at most two shell deletes
                // follow the managed delete.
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
                // A thrown managed delete gets one shell rmdir before both the path and the
                // exception are logged.
                CmdDelDir(deletePath);
                logger.Info($"DelectCacheFile wechat TempSavePath====>" + deletePath);
                logger.Error("DelectCacheFile failed DelectCacheFile===>:" + ex.ToString());
            }
        }



        /// <summary>
        /// 删除缓存文件
        /// </summary>
        public static void DelectCacheFile()
        {
            try
            {

                // Targets the path fixed at type initialization, not the drive that currently has
                // the most free space.
                if (Directory.Exists(TempWeChatPath))
                    Directory.Delete(TempWeChatPath, true);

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
                logger.Info($"Exception wechat TempSavePath====>" + TempWeChatPath);
                logger.Error("wechat DelectCacheFile===>:" + ex.ToString());
            }
        }

        /// <summary>
        /// 强行删除文件夹
        /// </summary>
        /// <param name="fullPath"></param>
        public static void CmdDelDir(string fullPath)
        {
            try
            {
                // Paths containing a double quote, percent sign or line break are logged and not
                // deleted, since they could break the quoted rmdir argument.
                if (!string.IsNullOrEmpty(fullPath) && fullPath.IndexOfAny(new[] { '"', '%', '\r', '\n' }) >= 0)
                {
                    logger.Error("CmdDelDir: unsupported characters in path");
                    return;
                }
                string strCmd = "rmdir /s/q \"" + fullPath + "\"";
                RunCmd(strCmd, out _);
            }
            catch (Exception ex)
            {
                logger.Error("CmdDelDir:" + ex.ToString());
            }
        }

        #region 命令行操作
        public static void RunCmd(string cmd, out string output)
        {
            // Appending &exit ends the inner cmd.exe so ReadToEnd can return; "del X&" becomes
            // "del X&exit".
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            using (Process p = new Process())
            {
                string systemDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);
                string cmdPath = Path.Combine(systemDirectory, "cmd.exe");
                p.StartInfo.FileName = "cmd.exe";
                // The outer shell starts the system cmd.exe, which takes the command from
                // redirected standard input.
                p.StartInfo.Arguments = $"/c {cmdPath}";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.Verb = "RunAs";
                p.Start();
                p.BeginErrorReadLine();
                p.StandardInput.WriteLine(cmd);
                // Turning AutoFlush on after WriteLine flushes the pending line to the inner
                // shell.
                p.StandardInput.AutoFlush = true;

                // Output is read fully before WaitForExit so a full output pipe cannot stall
                // either process. Standard error is drained asynchronously and discarded.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
            }


        }
        #endregion
    }
}
