/*
 * Runs image enhancement through an external RealSRImaging process, which takes Base64-encoded
 * JSON requests on standard input and reports JSON progress lines on standard output.
 * NeedOpenEnhancedImage must run first: it checks the config switch and the hardware, asks the
 * user in a modal dialog, and stores the answer that CanEnhangce requires for every image.
 * EnhancedIamge filters each image, starts the process on demand, writes the request, and blocks
 * on an AutoResetEvent until a background polling task reads a final result, making up to three
 * attempts. Stop sends a stop command, Quit resets the counters and kills the process, and
 * lifecycle events are reported through the GA manager.
 */
namespace DeleteDataRecover.EnhanceImage
{
    using AppService.Component;
    using AppService.Core;
    using DeleteDataRecover.Dialogs;
    using log4net;
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Security.Policy;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using TS.WebP;
    using Path = System.IO.Path;

    /// <summary>
    /// 图片增强管理器 。 
    /// 生成图片名规则：原始图片 IMG_20190703_173538.jpg 增强后IMG_20190703_173538_Enhancer.jpg
    /// </summary>
    public class EnhancedImageManager
    {
        #region private properties

        /// <summary>
        /// logger记录埋点
        /// </summary>
        private ILog logger;
        /// <summary>
        /// 用于GA上报的ga manager
        /// </summary>
        private IGAManager ga;
        /// <summary>
        /// 是否开启
        /// </summary>
        private bool isOpenEnhancedImage;
        /// <summary>
        /// 实时增强图片 进程
        /// </summary>
        private Process realSRImagingProcess;

        /// <summary>
        /// 是否停止标识位
        /// </summary>
        private bool isStop;

        /// <summary>
        /// Filled lazily on the first failure report and reused afterwards, so the processor and
        /// video controller WMI queries are not repeated for every failed image.
        /// </summary>
        private string cpuName;
        private string gpuName;
        /// <summary>
        /// 图片增強是否成功
        /// </summary>
        private bool isEnhanceSuccess;
        /// <summary>
        /// 当前图片尺寸
        /// </summary>
        private double currentImageSize;
        /// <summary>
        /// 是否强制关闭
        /// </summary>
        private bool isForeceClose;
        /// <summary>
        /// 用于初始化进程日志路径
        /// </summary>
        private string initLogPath;
        #endregion

        /// <summary>
        /// 获得增强成功次数 
        /// </summary>
        public int GetEnhanceSuccessfulCount {get;private set;}
        /// <summary>
        /// 可以增强次数
        /// </summary>
        public int GetCanEnhanceImageCount { get; private set; }

        /// <summary>
        /// Accumulated by EnhancedIamge after each image's retry loop finishes, and read through
        /// TotalTime.
        /// </summary>
        private double totalTime = 0;

        private int totalEhanceTimes =0;
        /// <summary>
        /// 平均每张增强时间
        /// </summary>
        public double EnhanceAvgTime {
           get {
                if(totalEhanceTimes!=0)
                {
                    return totalTime / totalEhanceTimes;
                }

                return 0;
            }
        }
        /// <summary>
        ///  增强图片总时间
        /// </summary>
        public double TotalTime
        {
            get
            {
                return totalTime; 
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public EnhancedImageManager()
        {
            // Reads the IsForeceClose switch from DeleteDataRecover.exe.config; when it is true,
            // NeedOpenEnhancedImage and CanEnhangce both return false, regardless of the hardware
            // or the user's choice.
            logger = AppService.Component.LogManager.GetLog4logger(GetType());
            ga = IoC.Get<IGAManager>();
            var exeConfigFile = "DeleteDataRecover.exe.config";
            var confingFileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = exeConfigFile
            };

            var appSettingConfingMap = ConfigurationManager.OpenMappedExeConfiguration(confingFileMap, ConfigurationUserLevel.None);

            if (appSettingConfingMap.AppSettings.Settings["IsForeceClose"] != null && appSettingConfingMap.AppSettings.Settings["IsForeceClose"].Value != null)
            {
                logger.Info($"check is IsForeceClose :{appSettingConfingMap.AppSettings.Settings["IsForeceClose"].Value}");
                // bool.TryParse accepts only true or false, case-insensitively; any other value
                // sets isForeceClose to false, which leaves enhancement allowed.
                bool.TryParse(appSettingConfingMap.AppSettings.Settings["IsForeceClose"].Value, out isForeceClose);
            }
            // Log file path that is passed to the external process in every request; it is built
            // from the application base directory, not from the current directory.
            initLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"logs\RealImage.log");

        }

        /// <summary>
        /// 图片增强标准点上报
        /// </summary>
        /// <param name="label"></param>
        private void SendEnlargeEnlargeProcessGA(string label)
        {
            // Every process lifecycle report uses category Enlarge and action EnlargeProcess, and
            // only the label varies, for example ProcessStart or ProcessFinish.
            ga.AsynSendGAReport("Enlarge", "EnlargeProcess", label);
        }

        /// <summary>
        /// 增强失败GA上报，额外上报分辨率，和cpu等信息
        /// </summary>
        private void SendEnlargeEnlargeFailProcessGA()
        {
            if (string.IsNullOrEmpty(cpuName))
            {
                cpuName = GetCpuName();
            }

            if (string.IsNullOrEmpty(gpuName))
            {
                gpuName = GetGpuName();
            }
            // The label joins pixel count, processor, video controller and free memory in MB; e.g.
            // 120000 pixels with 3500 MB free gives 120000/<cpu>/<gpu>/3500MB.
            ulong a = GetCurrentFreeUseMenory();
            string label = string.Format("{0}/{1}/{2}/{3}MB", currentImageSize, cpuName, gpuName, a);
            ga.AsynSendGAReport("Enlarge", "EnlargeFail", label);
        }

        /// <summary>
        /// 开启进程
        /// </summary>
        private void StartProcess()
        {

            // The build is chosen by Is64BitOS; the path is relative, so it resolves against the
            // process's current directory, which need not be the application folder.
            string fileRealImageName = Is64BitOS()
                ? @".\RealImage\x64\RealSRImaging.exe"
                : @".\RealImage\x86\RealSRImaging.exe";

            // Returning without a process is tolerated here: EnhancedIamge checks again by process
            // name afterwards and gives up on that image.
            if (!File.Exists(fileRealImageName))
            {
                logger.Warn("RealSRImaging.exe not exists");

                return;

            }
            // Any previous Process object is disposed before it is replaced, so its handle and
            // redirected streams are released.
            if (realSRImagingProcess != null)
            {
                realSRImagingProcess.Dispose();
            }

            realSRImagingProcess = new Process();
            realSRImagingProcess.StartInfo.FileName = fileRealImageName;
            realSRImagingProcess.StartInfo.CreateNoWindow = true;
            realSRImagingProcess.StartInfo.UseShellExecute = false;
            // Both streams are redirected because requests go to StandardInput and PollingProgess
            // reads results from StandardOutput; redirection requires UseShellExecute to be false.
            realSRImagingProcess.StartInfo.RedirectStandardOutput = true;
            realSRImagingProcess.StartInfo.RedirectStandardInput = true;
            realSRImagingProcess.Start();
            SendEnlargeEnlargeProcessGA("ProcessStart");
        }
        /// <summary>
        /// 转为Base64
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string ToBase64String(string str)
        {
            // Requests travel as the UTF-8 bytes of the JSON text in Base64 form, so non-ASCII
            // characters in paths are carried as plain ASCII on the pipe.
            var s = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(s);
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
            // The configuration switch is checked before any hardware query runs or any dialog is
            // shown.
            if (isForeceClose)
                return false;

            // A failed hardware check returns without asking the user, which leaves
            // isOpenEnhancedImage false, so later enhancement calls do nothing.
            var result = CheckHardware();
            if (!result)
            {
                logger.Info($"check Hardware result:{result}");
                return false;
            }

            //此处开启对话框

            ulong lowPhysicalMenoryLimit = (ulong)800;
            var currentFreeUseMenory = GetCurrentFreeUseMenory();//MB
            logger.Info($"Current free use menory:{currentFreeUseMenory}MB");
            // Example: 600 MB free gives true and the dialog opens in its low-memory form, while
            // 4096 MB free gives false.
            var enhanceImageModel = currentFreeUseMenory < lowPhysicalMenoryLimit;//小于800M则改变提示 
            var enhancedImageView = new EnhancedImageDialog(enhanceImageModel)
            {
                Owner = System.Windows.Application.Current.MainWindow
            };

            // Shown modally over the main window; the call returns only after the user closes the
            // dialog, and the choice read from it becomes the gate checked by CanEnhangce.
            WindowManager.ShowDialog(enhancedImageView);
            isOpenEnhancedImage = enhancedImageView.IsOpenEnhancedImage;
            SendEnlargeStateGA(isOpenEnhancedImage);
            return isOpenEnhancedImage;
        }

        private void SendEnlargeStateGA(bool isOpen)
        {

            IoC.Get<IGAManager>().AsynSendGAReport("Enlarge", "EnlargeState", isOpen ? "Enabled" : "Disabled");
        }

        /// <summary>
        /// 获取系统系统版本
        /// </summary>
        /// <returns></returns>
        private static Version GetOSVersion()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Version FROM Win32_OperatingSystem");
            // Takes the Version property of the first Win32_OperatingSystem instance; if no
            // instance is returned, ToString throws, and CheckHardware turns that exception into
            // false.
            var s = searcher.Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Version")).FirstOrDefault().ToString();
            //6.3.9200          win8.1
            //6.3。9600         win8.1
            //6.2.9200          win8.0
            //6.1.7601          win7 sp1
            Version version =null;
            // If parsing fails, TryParse sets version to null.
            Version.TryParse(s, out version);

            return version;
        }

        /// <summary>
        /// 小于win8系统
        /// </summary>
        /// <returns></returns>
        private static bool IsBelowOrEqualWin7()
        {
            var osVersion = GetOSVersion();

            // Anything below 6.2, the Windows 8 version number, counts as too old; e.g. 6.1.7601
            // returns true and 6.3.9600 returns false.
            var win7SP1Version = new Version(6, 2, 0);//win8以下版本
            

            if (osVersion < win7SP1Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否小于2G
        /// </summary>
        /// <returns></returns>
        private static bool BelowOrEqualPhysicalMemory2GB()
        {
            var physicalMemory = GetTotalPhysicalMemory();
            // The limit is in whole gigabytes, as summed by GetTotalPhysicalMemory, so a total of
            // 2 or less disables enhancement.
            var limit = (ulong)2;//2G
            if (physicalMemory <= limit)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// 获取物理内存总量
        /// </summary>
        /// <returns></returns>
        private static ulong GetTotalPhysicalMemory()
        {
            ulong ret = 0;

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select Capacity from Win32_PhysicalMemory"))
            {
                foreach (var item in searcher.Get())
                {
                    if (item["Capacity"] == null)
                    {
                        continue;
                    }
                    // Each module's byte capacity is truncated to whole GB before summing; e.g.
                    // two 4 GB modules give 4 + 4 = 8. Modules with no Capacity value are skipped.
                    ret += (ulong)item["Capacity"] / 1024 / 1024 / 1024;//单位G                    
                }
            }

            return ret;
        }
        /// <summary>
        /// 获取当前可以使用的内存
        /// </summary>
        /// <returns></returns>
        private ulong GetCurrentFreeUseMenory()
        {
            ulong ret = 0;

            var searcher = new ManagementObjectSearcher("SELECT FreePhysicalMemory FROM Win32_OperatingSystem");

            // FreePhysicalMemory is reported in kilobytes, so 4194304 KB becomes 4096 MB; if
            // parsing fails, ret stays 0, which NeedOpenEnhancedImage treats as low memory.
            if (!ulong.TryParse(searcher.Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("FreePhysicalMemory")).FirstOrDefault().ToString(), out ret))
            {
                logger.Warn("TryParse freePhysicalMemory fail");
            }


            return ret / 1024;//单位 MB
        }

        /// <summary>
        /// 查询是否支持的基卡
        /// </summary>
        /// <returns></returns>
        private static bool IsSupportGpuSpeed()
        {
            // Delegates to the native GPU support check and returns its result unchanged.
            return RealSRImagingNativeMethods.CheckIsSupportSystem();

        }

        /// <summary>
        /// 检查硬件       
        /// </summary>
        /// <returns></returns>
        public static bool CheckHardware()
        {
            // Checks run in the order OS version, physical memory, GPU support, and stop at the
            // first failure, so the native GPU check is skipped on machines that already fail; any
            // exception also counts as unsupported hardware.
            var logger = AppService.Component.LogManager.GetLog4logger("");
            try
            {
                //判断系统是否大于等于Win8
                if (IsBelowOrEqualWin7())
                {
                    return false;
                }
                //判断物理内存是否大于2G
                if (BelowOrEqualPhysicalMemory2GB())
                {
                    return false;
                }
                //还有检测显卡驱动是否满足
                if (!IsSupportGpuSpeed())
                {
                    return false;
                }
            }
            catch (ManagementException ex)
            {
                logger.Warn("Check Hardware ManagementException", ex);
                return false;
            }
            catch (Exception ex)
            {
                logger.Warn("Check Hardware Exception", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查是否是64位系统
        /// </summary>
        /// <returns></returns>
        public static bool Is64BitOS()
        {
            return !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"));
        }

        /// <summary>
        /// 可以进行图片增强
        /// </summary>
        /// <returns></returns>
        private bool CanEnhangce(string imagePath)
        {
            // Each rejection returns false without touching the counters; only an image that
            // passes every check increments GetCanEnhanceImageCount and sets currentImageSize.
            if (isForeceClose)
                return false;
            if (!isOpenEnhancedImage)
                return false;

            if (!File.Exists(imagePath))
                return false;

            var file = new FileInfo(imagePath);
            if (file.Extension.Trim().ToLower() != ".jpg" && file.Extension != ".webp" && file.Extension != ".jpeg" && file.Extension != ".png")
            {
                return false;
            }

            try
            {
                float width = 0;
                float height = 0;
                // WebP files are measured by decoding them with WebPDecoder, and a null result
                // rejects the file; other formats are measured through System.Drawing.
                if (file.Extension == ".webp")
                {
                    BitmapSource source = WebPDecoder.WebPDecode(File.ReadAllBytes(imagePath));
                    if (source == null)
                    {
                        logger.Warn($"can not open webp file.file name:{imagePath}");
                        return false;
                    }
                    height = source.PixelHeight;
                    width = source.PixelWidth;
                }
                else
                {
                    // The using block releases the file handle that Image.FromFile holds until the
                    // image is disposed.
                    using (System.Drawing.Image img = System.Drawing.Image.FromFile(imagePath))
                    {
                        width = img.Width;
                        height = img.Height;
                    }
                }


                // Example: 400 x 400 = 160000 is still accepted, while 401 x 400 = 160400 is
                // rejected.
                if ((width * height) > 400 * 400)//图片总像素大于16万则不增强
                {
                    return false;
                }
                // Kept for the failure report label built in SendEnlargeEnlargeFailProcessGA.
                currentImageSize = width * height;
                GetCanEnhanceImageCount++;
            }
            catch (OutOfMemoryException ex)
            {

                // Image.FromFile throws OutOfMemoryException for files without a valid image
                // format, which is why this exception marks the file as unusable; other exceptions
                // propagate to EnhancedIamge's catch.
                logger.Warn($"Enhangce image The file does not have a valid image format.filename:{imagePath}", ex);
                return false;
            }
            return true;
        }

        private bool CheckProcessExist()
        {
            // Matches by process name across the whole machine, not through the Process object
            // held in realSRImagingProcess.
            var enhanceImagingProcessCount = Process.GetProcessesByName("RealSRImaging").Count();
            return enhanceImagingProcessCount > 0;
        }
        /// <summary>
        /// 开始增强图片
        /// </summary>
        /// <param name="imagePath"></param>
        public void EnhancedIamge(string imagePath)
        {
            try
            {
                // Rejected images return before any process is started.
                if (!CanEnhangce(imagePath))
                {
                    return;
                }
                
                // The external program is started only when no process with that name is running.
                if (!CheckProcessExist())
                {
                    //重新启动不一定成功，进程可能异常
                    StartProcess();
                }

                // Checked again because StartProcess may return without starting anything, or the
                // program may exit right away.
                if (!CheckProcessExist())
                {

                    logger.Warn("RealSRImaging process not exist");

                    return;
                }

              
                //输入图片相对路径，输出图片相对路径
                var newPicPath = Path.Combine(Path.GetDirectoryName(imagePath), Path.GetFileNameWithoutExtension(imagePath) + "_Enhancer" + Path.GetExtension(imagePath));

                // The output file sits beside the input, with _Enhancer before the extension; e.g.
                // pics\IMG_1.jpg becomes pics\IMG_1_Enhancer.jpg. Path.Combine returns the second
                // path unchanged when it is absolute, so both relative and absolute image paths
                // work.
                var enhanceImageInputParam = new EnhanceImageInput(initLogPath
                                                                       , 0
                                                                       , Path.Combine(AppDomain.CurrentDomain.BaseDirectory, imagePath)
                                                                       , Path.Combine(AppDomain.CurrentDomain.BaseDirectory, newPicPath)
                                                                       , Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"RealImage\resource\models-DF2K_JPEG"), 0, 0);

                var enhnaceImageStringValue = JsonConvert.SerializeObject(enhanceImageInputParam);
                logger.Info($"start enchance image {enhnaceImageStringValue}");
                var enhanceImageBase64 = ToBase64String(enhnaceImageStringValue);
               
                var loop = 1;//尝试增强次数
                var sw = Stopwatch.StartNew();               
                do
                {

                    if (isStop)
                    {
                        break;
                    }
                    logger.Info($"star enchance current : {loop}");
                    // The request is written without a newline. PollingProgess then starts a
                    // reader task, and WaitOne blocks this thread until that task signals a final
                    // result or the end of the output stream.
                    realSRImagingProcess.StandardInput.Write(enhanceImageBase64);                   
                    //轮询读取进程
                    PollingProgess();
                    //阻塞等待线程
                    autoResetEvent.WaitOne();
                    // Trace: attempt 1 fails and loop becomes 2; attempt 2 fails and loop becomes
                    // 3; attempt 3 fails and loop becomes 4, which ends the loop, so at most three
                    // requests are written. A success or a closed output stream ends it sooner.
                    loop++;
                }
                while (!isEnhanceSuccess && loop <= 3);
                
                sw.Stop();
                totalTime += sw.ElapsedMilliseconds / 1000;
                logger.Info($"enchance take time:{sw.Elapsed}");
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller receives no signal that
                // the image failed.
                logger.Error("enhanced image  Exception", ex);
            }
        }
        //阻塞线程
        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// 轮询读取图片增强进度
        /// </summary>
        private void PollingProgess()
        {
            // Runs on a pool thread so the caller can block on autoResetEvent; every exit from
            // this loop must call Set, otherwise EnhancedIamge waits forever.
            Task.Run(() =>
            {
                while (true)
                {
                    StreamReader sOut = realSRImagingProcess.StandardOutput;
                    logger.Info($"enchancing image read progress");
                    // ReadLine blocks until the process writes a full line or closes its output.
                    var param = sOut.ReadLine();
                    logger.Info($"enchancing image progress param: {param}");
                    //说明进程异常，跳出进程
                    if (param == null)
                    {
                        // A null line means the output stream has ended; setting isEnhanceSuccess
                        // ends the caller's retry loop even though no image was produced, and
                        // GetEnhanceSuccessfulCount is not incremented.
                        autoResetEvent.Set();
                        logger.Warn($"enchancing image progress is null");
                        isEnhanceSuccess = true; //说明异常，不再增强
                        break;
                    }

                    try
                    {
                        // A line that is not valid JSON throws; the catch below logs it and the
                        // loop goes on to read the next line.
                        EnhanceProgress rateProgress = JsonConvert.DeserializeObject<EnhanceProgress>(param);
                        //不等于-1则是增强结束了
                        if (rateProgress.err_code != -1)
                        {
                            // Only err_code 0 counts as success; any other final code, such as -3
                            // or -99, sends the failure report instead.
                            isEnhanceSuccess = rateProgress.err_code == 0;
                            if (isEnhanceSuccess)
                            {
                                GetEnhanceSuccessfulCount++;
                            }
                            else
                            {
                                SendEnlargeEnlargeFailProcessGA();
                            }
                            // Set is called after the flag and counters are updated, so the
                            // waiting thread sees the final result when it resumes.
                            autoResetEvent.Set();
                            break;
                        }

                        //一样技术停顿
                        Thread.Sleep(2);

                    }
                    catch (Exception ex)
                    {
                        logger.Error("Polling Progess Exception", ex);
                    }
                }
            });
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // When no process was ever started, there is nothing to stop.
            if (realSRImagingProcess == null)
                return;

            Task.Run(() =>
            {
                try
                {
                    // isStop is set before the command is written; EnhancedIamge checks it before
                    // each attempt, so no further request is written even if the process ignores
                    // the command.
                    isStop = true;
                    var stopInput = new EnhanceImageStopInput(1);
                    logger.Info($"stop enhance image");
                    var enhnaceImageStringValue = JsonConvert.SerializeObject(stopInput);
                    var enhanceImageBase64 = ToBase64String(enhnaceImageStringValue);
                    // Runs on a pool thread so the caller is not blocked by the write; errors such
                    // as writing to a process that has exited are only logged.
                    realSRImagingProcess.StandardInput.Write(enhanceImageBase64);
                }
                catch (Exception ex)
                {

                    logger.Error($"stop image exception", ex);
                }


            });
        }

        /// <summary>
        /// 获取电脑
        /// </summary>
        /// <returns></returns>
        private string GetCpuName()
        {
            // Falls back to the string Null when no processor instance is returned; only the first
            // processor's name is used.
            var cpuInfo = "Null";

            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select Architecture,Name from Win32_Processor"))
            {

                foreach (var item in mos.Get())
                {
                    cpuInfo = ((ManagementObject)item)["Name"].ToString();

                    break;
                }
            }

            return cpuInfo;
        }

        private string GetGpuName()
        {
            var videoInfo = "Null";
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_VideoController"))
            {
                foreach (var item in mos.Get())
                {
                    if (item["Name"] == null)
                        continue;
                    // With several video controllers, the last one that has a name is kept.
                    videoInfo = item["Name"].ToString();
                }
            }
            return videoInfo;
        }


        public void Quit()
        {
            try
            {
                // The counters are cleared before the process is touched, so they reset even if
                // killing the process fails.
                GetEnhanceSuccessfulCount = 0;
                GetCanEnhanceImageCount = 0;

                if (realSRImagingProcess != null)
                {
                    SendEnlargeEnlargeProcessGA("ProcessFinish");
                    logger.Info($"kill realimaging process");
                    // Kill runs only while some process named RealSRImaging exists; Dispose then
                    // releases the handle either way.
                    if (CheckProcessExist())
                    {
                        realSRImagingProcess.Kill();
                    }

                    realSRImagingProcess.Dispose();
                }


            }
            catch (Win32Exception ex)
            {

                // Process.Kill raises Win32Exception when the process cannot be terminated.
                logger.Error("kill realSRImagingProcess Win32Exception", ex);
            }
            catch (Exception ex)
            {
                logger.Error("kill realSRImagingProcess Exception ", ex);
            }
        }
    }

    /// <summary>
    /// One progress line from the external process; PollingProgess deserializes each output line
    /// into this type and treats err_code -1 as still running.
    /// </summary>
    public class EnhanceProgress
    {
        public float rate { get; set; }
        /// <summary>
        /// 0 成功
        ///-3 原图太大
        ///-4 根据机器硬件性能，增强之后的图片尺寸超过了该机器可以支持的1440P尺寸。需要有机器区分标准，如果达不到性能标准，不允许增强
        ///-1 增强过程中
        ///-99 其他错误导致 
        /// </summary>
        public int err_code { get; set; }

    }
}
