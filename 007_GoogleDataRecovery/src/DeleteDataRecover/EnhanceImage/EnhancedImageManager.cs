/*
 * Drives an external RealSRImaging process that upscales small images one at a time.
 * NeedOpenEnhancedImage must run first: it checks the config switch and the hardware, shows
 * EnhancedImageDialog, and stores the user's choice, which CanEnhangce requires. EnhancedIamge
 * writes a Base64-encoded JSON TaskMessage to the child's standard input. It then blocks on
 * autoResetEvent while PollingProgess reads JSON progress lines from standard output on a
 * background task, retrying up to three attempts. Stop sends a stop message and sets isStop, and
 * Quit resets the counters and kills the child.
 */
using AppService.Component;
using AppService.Core;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using TS.WebP;

namespace DeleteDataRecover.EnhanceImage
{
    public class EnhancedImageManager
    {
        private log4net.ILog logger;
        private IGAManager ga;
        /// <summary>
        /// Stays null until StartProcess succeeds. Its redirected stdin and stdout are the only
        /// channel to the enhancer, and Stop returns early while it is null.
        /// </summary>
        private Process realSRImagingProcess;
        /// <summary>
        /// Assigned only from the dialog answer in NeedOpenEnhancedImage. While it is false,
        /// CanEnhangce rejects every image.
        /// </summary>
        private bool isOpenEnhancedImage = false;
        /// <summary>
        /// Set only by Stop, so after Stop every later EnhancedIamge call leaves its retry loop
        /// before writing a request.
        /// </summary>
        private bool isStop = false;

        /// <summary>
        /// Incremented by the polling task when a progress line reports err_code 0. Quit resets it
        /// to 0.
        /// </summary>
        public int GetEnhanceSuccessfulCount { get; private set; } = 0;
        /// <summary>
        /// Counts images that passed every CanEnhangce check, including the pixel-area limit.
        /// </summary>
        public int GetCanEnhanceImageCount { get; private set; } = 0;

        /// <summary>
        /// 增强图片的平均时间
        /// </summary>
        public double EnhanceAvgTime => totalEhanceTimes == 0 ? 0 : totalTime / totalEhanceTimes;

        /// <summary>
        /// 增强图片总耗时
        /// </summary>
        public double TotalTime => totalTime;

        /// <summary>
        /// Seconds summed over every EnhancedIamge call that reached the retry loop. EnhanceAvgTime
        /// divides it by totalEhanceTimes, e.g. 12.0 s over 4 calls gives 3.0 s.
        /// </summary>
        private double totalTime = 0;
        /// <summary>
        /// Starts unsignalled. The polling task sets it once per attempt, when the child reports a
        /// final err_code or its output ends, and this releases the WaitOne in EnhancedIamge.
        /// </summary>
        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        private int totalEhanceTimes = 0;
        /// <summary>
        /// Written by the polling task and read by the retry loop after WaitOne returns. It is also
        /// set true when the child's output stream ends.
        /// </summary>
        private bool isEnhanceSuccess = false;
        /// <summary>
        /// Pixel count (height × width) of the image last accepted by CanEnhangce; it is reported
        /// in the failure GA label.
        /// </summary>
        private double currentImageSize = 0;
        /// <summary>
        /// Both names are cached on the first failure report, so their WMI queries run once per
        /// instance.
        /// </summary>
        private string cpuName;
        private string gpuName;
        private string initLogPath;
        /// <summary>
        /// Switch read in the constructor. When it is true, NeedOpenEnhancedImage and CanEnhangce
        /// both return false.
        /// </summary>
        private bool isForeceClose = false;

        public EnhancedImageManager()
        {
            logger = LogManager.GetLog4logger(this.GetType());
            ga = IoC.Get<IGAManager>();
            // Opens DeleteDataRecover.exe.config by a relative file name. A missing IsForeceClose
            // key leaves the switch false, and an unparsable value also yields false, because
            // bool.TryParse sets its out argument to false on failure.
            ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
            configFileMap.ExeConfigFilename = "DeleteDataRecover.exe.config";
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            AppSettingsSection section = config.AppSettings;
            KeyValueConfigurationElement foreceCloseKey = section.Settings["IsForeceClose"];
            if (foreceCloseKey!=null && foreceCloseKey.Value != null)
            {
                logger.Info("check is IsForeceClose :" + foreceCloseKey.Value);
                bool.TryParse(foreceCloseKey.Value, out isForeceClose);
            }
            
            // Log file path passed to the child in every TaskMessage.
            initLogPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"logs\RealImage.log");
        }

        /// <summary>
        /// 发送增强流程GA
        /// </summary>
        /// <param name="label"></param>
        private void SendEnlargeEnlargeProcessGA(string label)
        {
            ga.AsynSendGAReport("Enlarge", "EnlargeProcess", label);

        }

        /// <summary>
        /// 发送增强失败GA
        /// </summary>
        private void SendEnlargeEnlargeFailProcessGA()
        {
            // CPU and GPU names are looked up lazily, while free memory is re-read on each
            // failure. Example label: 90000/<cpu>/<gpu>/512MB.
            if (string.IsNullOrEmpty(cpuName))
            {
                cpuName = GetCpuName();
            }
            if (string.IsNullOrEmpty(gpuName))
            {
                gpuName = GetGpuName();
            }
            var freeMenory = GetCurrentFreeUseMenory();
            var label = string.Format("{0}/{1}/{2}/{3}MB", currentImageSize, cpuName, gpuName, freeMenory);
            ga.AsynSendGAReport("Enlarge", "EnlargeFail", label);
        }


        /// <summary>
        /// 启动进程
        /// </summary>
        private void StartProcess()
        {
            // Chooses the x64 or x86 binary by OS bitness; the relative path resolves against the
            // current directory. If the file is missing, nothing is started, and the caller's
            // second CheckProcessExist ends the request.
            string realImagingPath = Is64BitOS() ? @".\RealImage\x64\RealSRImaging.exe" : @".\RealImage\x86\RealSRImaging.exe";
            if (!File.Exists(realImagingPath))
            {
                logger.Warn("RealSRImaging.exe not exists");
                return;
            }
            // This is reached only when no RealSRImaging process is running, so any previous
            // Process object belongs to an exited child. Disposing it releases that handle before
            // the field is replaced.
            if (realSRImagingProcess != null)
            {
                realSRImagingProcess.Dispose();
            }
            // Both streams are redirected because requests go in on stdin and progress lines come
            // back on stdout. Redirection requires UseShellExecute to be false.
            realSRImagingProcess = new Process
            {
                StartInfo =
                {

                    FileName = realImagingPath,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true
                }
            };
            realSRImagingProcess.Start();
            SendEnlargeEnlargeProcessGA("ProcessStart");
        }

        /// <summary>
        /// Requests travel as Base64 of the UTF-8 JSON text, e.g. "{}" becomes "e30=".
        /// </summary>
        private string ToBase64String(string str)
        {
            var textBytes = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(textBytes);
        }

        private void AnotherProcess_Exited(object sender, EventArgs e)
        {
            logger.Warn("AnotherProcess exit");
        }

        /// <summary>
        /// 是否需要开启图片增强
        /// </summary>
        /// <returns></returns>
        public bool NeedOpenEnhancedImage()
        {
            if (isForeceClose)
            {
                return false;
            }
            var checkHardware = CheckHardware();
            if (!checkHardware)
            {
                logger.Info($"check Hardware result:{checkHardware}");
                return false;
            }
            ulong currentFreeUseMenory = GetCurrentFreeUseMenory();
            logger.Info($"Current free use menory:{currentFreeUseMenory}MB");
            //低于800MB
            bool isNeedHint = currentFreeUseMenory < 800;
            EnhancedImageDialog dialog = new EnhancedImageDialog(isNeedHint);
            dialog.Owner = Application.Current.MainWindow;
            WindowManager.ShowDialog(dialog);
            isOpenEnhancedImage = dialog.IsOpenEnhancedImage;
            SendEnlargeStateGA(isOpenEnhancedImage);
            return isOpenEnhancedImage;
        }

        private void SendEnlargeStateGA(bool isOpen)
        {
            IGAManager ga = IoC.Get<IGAManager>();
            ga.AsynSendGAReport("Enlarge", "EnlargeState", isOpen ? "Enabled" : "Disabled");
        }

        /// <summary>
        /// 获取操作系统版本
        /// </summary>
        /// <returns></returns>
        private static Version GetOSVersion()
        {
            Version result = null;
            // Reads the Version property of the first Win32_OperatingSystem row, a dotted
            // major.minor.build string. If it does not parse, result stays null.
            object wmi = new ManagementObjectSearcher("SELECT Version FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Version")).FirstOrDefault();
            Version.TryParse(wmi.ToString(), out result);
            return result;
        }

        /// <summary>
        /// 是否小于等于window7
        /// </summary>
        /// <returns></returns>
        private static bool IsBelowOrEqualWin7()
        {
            var version = GetOSVersion();
            //windows8系统版本号
            var winver= new Version(6, 2, 0);
            // Compares against 6.2, so 6.1 returns true and 10.0 returns false.
            if (version < winver)
            {
                return true;
            }
            return false;
           
        }

        /// <summary>
        /// 是否小于等于2GB物理内存
        /// </summary>
        /// <returns></returns>
        private static bool BelowOrEqualPhysicalMemory2GB()
        {
            ulong totalPhysicalMemory = GetTotalPhysicalMemory();
            // The threshold is in whole GB because GetTotalPhysicalMemory truncates each module,
            // e.g. a single 2 GB module gives 2 and fails the check, while 4 GB passes.
            if (totalPhysicalMemory <= 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取物理总内存
        /// </summary>
        /// <returns></returns>
        private static ulong GetTotalPhysicalMemory()
        {
          
            ulong totalPhysicalMemory = 0;
            using (ManagementObjectSearcher winQuery = new ManagementObjectSearcher("select Capacity from Win32_PhysicalMemory"))
            {
                foreach (ManagementObject item in winQuery.Get())
                {
                    if (item["Capacity"] != null)
                    {
                        // Each module's Capacity in bytes is converted to GB by integer division
                        // before summing, so every module is truncated on its own, e.g. two 1.5 GB
                        // modules sum to 2.
                        totalPhysicalMemory += (ulong)item["Capacity"] / 1024 / 1024 / 1024;
                    }
                }
            }
            return totalPhysicalMemory;
        }

        /// <summary>
        /// 获取当前空闲物理内存 MB
        /// </summary>
        /// <returns></returns>
        private ulong GetCurrentFreeUseMenory()
        {
            ulong freePhysicalMemory = 0;
            // FreePhysicalMemory is reported in KB, and dividing by 1024 gives MB, e.g. 819200 KB
            // gives 800 MB. If parsing fails, the result is 0.
            object item = new ManagementObjectSearcher("SELECT FreePhysicalMemory FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("FreePhysicalMemory")).FirstOrDefault();
            if (!ulong.TryParse(item.ToString(), out freePhysicalMemory))
            {
                logger.Warn("TryParse freePhysicalMemory fail");
            }
            return freePhysicalMemory / 1024;
        }

        /// <summary>
        /// 是否支持显卡加速模式
        /// </summary>
        /// <returns></returns>
        private static bool IsSupportGpuSpeed()
        {
            // Delegates to the native SDK export; its answer is the last hardware gate.
            return RealSRImagingNativeMethods.CheckIsSupportSystem();
        }

        /// <summary>
        /// 检查硬件配置
        /// </summary>
        /// <returns></returns>
        public static bool CheckHardware()
        {
            // The gates run in order: OS version, then installed memory, then GPU support through
            // the native DLL. The first one that fails returns false, and any exception thrown by
            // these checks also makes the hardware count as unsupported.
            var logger =LogManager.GetLog4logger("");
            try
            {
                var isBelowOrEqualWin7 = IsBelowOrEqualWin7();
                if (isBelowOrEqualWin7)
                {
                    return false;
                }

                var isBelowOrEqualPhysicalMemory2GB = BelowOrEqualPhysicalMemory2GB();
                if (isBelowOrEqualPhysicalMemory2GB)
                {
                    return false;
                }

                var isSupportGpuSpeed = IsSupportGpuSpeed();
                if (!isSupportGpuSpeed)
                {
                    return false;
                }
            }
            catch (ManagementException me)
            {
                logger.Warn("Check Hardware ManagementException", me);
                return false;
            }
            catch (AccessViolationException exc)
            {
                logger.Warn("Check Hardware AccessViolationException", exc);
                return false;
            }
            catch(Exception ex)
            {
                logger.Warn("Check Hardware Exception", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否64位操作系统
        /// </summary>
        /// <returns></returns>
        public static bool Is64BitOS()
        {
            // PROCESSOR_ARCHITEW6432 is defined for 32-bit processes running on 64-bit Windows,
            // and its presence is taken to mean a 64-bit OS.
            bool returnbool = (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")));
            return returnbool;
        }

        /// <summary>
        /// 图片是否可以增强
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        private bool CanEnhangce(string imagePath)
        {
            // Checks run from cheapest to costliest: the switches, file existence, the extension,
            // and finally decoding the image to read its size.
            if (isForeceClose)
            {
                return false;
            }
            if (!isOpenEnhancedImage)
            {
                return false;
            }
            if (!File.Exists(imagePath))
            {
                return false;
            }
            var fileInfo = new FileInfo(imagePath);
            if (fileInfo.Extension.Trim().ToLower() != ".jpg" && fileInfo.Extension != ".webp" && fileInfo.Extension != ".jpeg" && fileInfo.Extension != ".png")
            {
                return false;
            }

            //小于等于400*400 时才可以增强
            try
            {
                float imageHeight = 0;
                float imageWidth = 0;
                // WebP files go through the WebP decoder rather than System.Drawing. A null decode
                // result rejects the file.
                if (fileInfo.Extension == ".webp")
                {
                    var bytes = File.ReadAllBytes(imagePath);
                    BitmapSource webpDecode = WebPDecoder.WebPDecode(bytes);
                    if (webpDecode == null)
                    {
                        logger.Warn("can not open webp file.file name:" + imagePath);
                        return false;
                    }
                    imageHeight = webpDecode.PixelHeight;
                    imageWidth = webpDecode.PixelWidth;
                }
                else
                {
                    // The using block releases the lock System.Drawing keeps on the file while the
                    // Image is open.
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(imagePath))
                    {
                        imageWidth = image.Width;
                        imageHeight = image.Height;
                    }
                }
                // The limit is an area of 160000 pixels (400×400), so 500×300 = 150000 passes and
                // 401×400 = 160400 fails.
                if (imageHeight * imageWidth > 160000)
                {
                    return false;
                }
                currentImageSize = imageHeight * imageWidth;
                GetCanEnhanceImageCount++;
            }
            catch (OutOfMemoryException ex)
            {
                logger.Warn("Enhangce image The file does not have a valid image format.filename:" + imagePath, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查进程是否存在
        /// </summary>
        /// <returns></returns>
        private bool CheckProcessExist()
        {
            // Matches by process name, so any RealSRImaging process on the machine counts, not
            // only the one this class started.
            int count = Process.GetProcessesByName("RealSRImaging").Count();
            return count > 0;
        }

        /// <summary>
        /// 图片增强
        /// </summary>
        /// <param name="imagePath"></param>
        public void EnhancedIamge(string imagePath)
        {
            try
            {
                if (!CanEnhangce(imagePath))
                {
                    return;
                }
                // Checked twice because StartProcess returns silently when the executable is
                // missing.
                if (!CheckProcessExist())
                {
                    StartProcess();
                }
                if (!CheckProcessExist())
                {
                    logger.Warn("RealSRImaging process not exist");
                    return;
                }
                // Output goes beside the source with an _Enhancer suffix, e.g. photo.jpg becomes
                // photo_Enhancer.jpg. Path.Combine keeps an absolute path unchanged and anchors
                // only relative paths to the application folder.
                string newName = Path.Combine(Path.GetDirectoryName(imagePath), Path.GetFileNameWithoutExtension(imagePath) + "_Enhancer" + Path.GetExtension(imagePath));
                // The model folder sits under RealImage\resource in the application folder.
                var taskMessage = new TaskMessage(initLogPath, 0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, imagePath), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, newName), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"RealImage\resource\models-DF2K_JPEG"), 0, 0);
                var message = JsonConvert.SerializeObject(taskMessage);
                logger.Info("start enchance image " + message);
                var enchanceMessage = ToBase64String(message);
                // Up to three attempts (currentEhanceTimes 1, 2, 3). Each one writes the same
                // request, starts a polling task, and blocks until that task signals. The loop
                // exits early on success or after Stop.
                int currentEhanceTimes = 1;
                Stopwatch stopWatch = Stopwatch.StartNew();
                //增强失败后重试
                do
                {
                    if (isStop)
                    {
                        break;
                    }
                    logger.Info($"star enchance current : {currentEhanceTimes}");
                    var changeWriter = realSRImagingProcess.StandardInput;
                    // Write rather than WriteLine, so the request is sent with no line terminator.
                    changeWriter.Write(enchanceMessage);
                    PollingProgess();
                    // Blocks this thread until the polling task sees a final err_code or the end
                    // of the child's output.
                    autoResetEvent.WaitOne();
                    currentEhanceTimes++;
                    if (isEnhanceSuccess)
                    {
                        break;
                    }
                }
                while (currentEhanceTimes <= 3);
                stopWatch.Stop();
                // Elapsed time covers all attempts and is added in seconds, e.g. 2500 ms adds 2.5.
                totalTime += stopWatch.ElapsedMilliseconds / 1000.0;
                totalEhanceTimes++;
                logger.Info($"enchance take time:{stopWatch.Elapsed}");
            }
            catch (Exception ex)
            {
                logger.Error("enhanced image  Exception", ex);
            }
        }

        /// <summary>
        /// 轮询进度
        /// </summary>
        private void PollingProgess()
        {
            // Runs on a thread-pool task so the caller can block on autoResetEvent. Each stdout
            // line is a JSON EnhanceProgress: err_code -1 means still running and reading
            // continues, 0 means success, and any other value means failure and sends a GA report.
            // A final value or a null line signals the waiting thread once.
            Task.Run(() =>
                {
                    while (true)
                    {
                        var textReader = realSRImagingProcess.StandardOutput;
                        logger.Info("enchancing image read progress");
                        string progress = textReader.ReadLine();
                        logger.Info("enchancing image progress param: " + progress);
                        // A null line means the child closed its standard output.
                        if (progress == null)
                        {
                            autoResetEvent.Set();
                            logger.Warn("enchancing image progress is null");
                            isEnhanceSuccess = true;
                            break;
                        }
                        EnhanceProgress result;
                        try
                        {
                            result = JsonConvert.DeserializeObject<EnhanceProgress>(progress);
                            if (result.err_code != -1)
                            {
                                isEnhanceSuccess = result.err_code == 0;
                                if (isEnhanceSuccess)
                                {
                                    GetEnhanceSuccessfulCount++;
                                }
                                else
                                {
                                    SendEnlargeEnlargeFailProcessGA();
                                }
                                autoResetEvent.Set();
                                break;
                            }
                            // Pauses 2 ms between in-progress lines before reading the next one.
                            Thread.Sleep(2);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Polling Progess Exception", ex);
                        }
                    }
                }
            );
        }

        //停止
        public void Stop()
        {
            // With no child process there is nothing to send, so the call is a no-op.
            if (realSRImagingProcess == null)
            {
                return;
            }
            // The pipe write runs on a thread-pool task, so the caller does not wait for it.
            // isStop is set first, so the retry loop in EnhancedIamge stops before its next
            // attempt.
            Task.Run(() =>
             {
                 try
                 {
                     isStop = true;
                     
                     var taskMessage = new TaskMessage(1);
                     logger.Info("stop enhance image");
                     var message = JsonConvert.SerializeObject(taskMessage);
                     var enchanceMessage = ToBase64String(message);
                     var changeWriter = realSRImagingProcess.StandardInput;
                     changeWriter.Write(enchanceMessage);
                 }
                 catch(Exception ex)
                 {
                     logger.Error("stop image exception",ex);
                 }
               
             });
           
        }

        /// <summary>
        /// 获取CPU名称
        /// </summary>
        /// <returns></returns>
        private string GetCpuName()
        {
            // Returns the first processor's Name, or the literal "Null" when no row has one.
            string strCpu = "Null";
            using (ManagementObjectSearcher winQuery = new ManagementObjectSearcher("select Architecture,Name from Win32_Processor"))
            {
                foreach (ManagementObject item in winQuery.Get())
                {
                    if (item["Name"] != null)
                    {
                        strCpu = item["Name"].ToString();
                        break;
                    }
                }
            }
            return strCpu;
        }

        /// <summary>
        /// 获取GPU名称
        /// </summary>
        /// <returns></returns>
        private string GetGpuName()
        {
            // Keeps overwriting strGpu, so the last video controller that reports a Name wins.
            string strGpu = "Null";
            using (ManagementObjectSearcher winQuery = new ManagementObjectSearcher("select * from Win32_VideoController"))
            {
                foreach (ManagementObject item in winQuery.Get())
                {
                    if (item["Name"] != null)
                    {
                        strGpu = item["Name"].ToString();
                    }
                }
            }
            return strGpu;
        }

        //关闭处理
        public void Quit()
        {

            // The counters are reset before the kill, so they are cleared even if the kill fails.
            // Kill is attempted only while a RealSRImaging process exists by name, and
            // Win32Exception or any other failure is only logged.
            try
            {
                GetEnhanceSuccessfulCount = 0;
                GetCanEnhanceImageCount = 0;
                if (realSRImagingProcess != null)
                {
                    SendEnlargeEnlargeProcessGA("ProcessFinish");
                    logger.Info("kill realimaging process");
                    if (CheckProcessExist())
                    {
                        realSRImagingProcess.Kill();
                    }

                    realSRImagingProcess.Dispose();
                }
            }
            catch (System.ComponentModel.Win32Exception wx)
            {
                logger.Error("kill realSRImagingProcess Win32Exception", wx);
            }
            
            catch (Exception ex)
            {
                logger.Error("kill realSRImagingProcess Exception ", ex);
            }
        }
    }

    /// <summary>
    /// 图片增强进度实体类
    /// </summary>
    public class EnhanceProgress
    {
        public float rate { get; set; }
        public int err_code { get; set; }
    }

    public class RealSRImagingNativeMethods
    {
        /// <summary>
        /// Bound by its decorated C++ export name to the x86 SDK DLL, resolved relative to the
        /// current directory, so the call needs a 32-bit process.
        /// </summary>
        [DllImport(@".\RealImage\x86\RealSRImagingSDK.dll", EntryPoint = "?CheckIsSupportSystem@@YA_NXZ", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool CheckIsSupportSystem();
    }
}
