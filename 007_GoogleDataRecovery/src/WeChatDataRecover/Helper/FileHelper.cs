/*
 * Deletes directories, first with Directory.Delete and then with an rmdir command run through a
 * hidden cmd.exe if the folder is still there or the managed delete threw. RunCmd is the shell
 * runner, and CmdDelDir builds a quoted rmdir for it. DeleteTencentBackup and DeleteFile apply the
 * same delete-then-retry sequence, one to the Android_WeChat folder and the other to a given path.
 * The delete methods log failures raised inside their try blocks instead of throwing them.
 */
using System;
using System.IO;
using WeChatDataRecover.Models;
using System.Diagnostics;

namespace WeChatDataRecover.Helper
{
    public class FileHelper
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger("");
        public static void RunCmd(string cmd, out string output)
        {
            // Trailing ampersands are stripped before &exit is appended, so "rmdir X&&" becomes
            // "rmdir X&exit". The exit closes the inner shell and lets standard output reach end
            // of stream.
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            using (Process p = new Process())
            {
                string systemDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
                string cmdPath = System.IO.Path.Combine(systemDirectory, "cmd.exe");
                p.StartInfo.FileName = "cmd.exe";
                // The outer cmd.exe runs the system cmd.exe as its /c command, and that inner
                // shell reads the command line from the redirected standard input.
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
                // Setting AutoFlush to true after WriteLine flushes the line already written, so
                // the inner shell receives it before ReadToEnd starts waiting.
                p.StandardInput.AutoFlush = true;

                // Output is read fully before WaitForExit so a full output pipe cannot leave both
                // processes waiting. Standard error is drained in the background and discarded.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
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
                // Paths holding a double quote, percent sign or line break are logged and skipped,
                // since such characters could end the quoted argument, expand a variable or start
                // another command.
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

        /// <summary>
        /// 删除腾讯备份的文件缓存
        /// </summary>
        public static void DeleteTencentBackup()
        {
            // The drive is chosen anew on each call, so this reaches the folder written earlier
            // only if the same drive still has the most free space. With no qualifying drive the
            // path becomes the relative Android_WeChat.
            string saveTempWebchatDataPath = $"{Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "Android_WeChat")}";
            try
            {
                if (Directory.Exists(saveTempWebchatDataPath))
                    Directory.Delete(saveTempWebchatDataPath, true);

                // Up to two shell rmdir attempts follow, and each runs only while the folder still
                // exists after the managed delete.
                for (int i = 0; i < 2; i++)
                {
                    if (Directory.Exists(saveTempWebchatDataPath))
                    {
                        logger.Error("Delect_com.tencent.mm===>1Delect");
                        CmdDelDir(saveTempWebchatDataPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // When the managed delete throws, one shell rmdir is tried before the path and the
                // exception are logged.
                CmdDelDir(saveTempWebchatDataPath);
                logger.Info($"Exception com.tencent.mm TempSavePath====>" + saveTempWebchatDataPath);
                logger.Error("com.tencent.mm DelectCacheFile===>:" + ex.ToString());
            }
        }

        /// <summary>
        /// 删除缓存文件
        /// </summary>
        /// <param name="filepath"></param>
        public static void DeleteFile(string filepath)
        {
            string saveTempWebchatDataPath = filepath;
            try
            {
                // Directory.Exists is false for a plain file, so a path that names a file removes
                // nothing.
                if (Directory.Exists(saveTempWebchatDataPath))
                    Directory.Delete(saveTempWebchatDataPath, true);

                for (int i = 0; i < 2; i++)
                {
                    if (Directory.Exists(saveTempWebchatDataPath))
                    {
                        logger.Error("DelectCacheFile===>1Delect");
                        CmdDelDir(saveTempWebchatDataPath);
                    }
                }
            }
            catch (Exception ex)
            {
                CmdDelDir(saveTempWebchatDataPath);
                logger.Info($"Exception wechat TempSavePath====>" + saveTempWebchatDataPath);
                logger.Error("wechat DelectCacheFile===>:" + ex.ToString());
            }
        }






    }
}
