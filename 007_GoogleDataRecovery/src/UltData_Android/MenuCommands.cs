/*
 * Supplies the application's menu and title-bar actions as static RelayCommand properties; each
 * getter builds a fresh command whose lambda fetches services from AppService.Core.IoC when it
 * runs. Most commands hand off to TSCommon's __nca5b25da1ca0d18ff8ad9751 instance, to helper
 * classes or to dialogs. The upgrade, register and feedback commands also log the current culture
 * and the PID from GetCurrentPid. GetCurrentPid tries up to three sources in order and ends with a
 * site-and-language table. The only shared state is the logger and _gAManager, which the discount
 * commands reassign from IoC each time they run.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using TS.UI.Presentations;
using UltData_Android.Dialogs;
using UpdateCom.Helpers;

namespace UltData_Android
{
    public static class MenuCommands
    {
        /// <summary>
        /// Reassigned from IoC at the start of ShowDiscountDialogCommand and MainCloseCommand, so
        /// it holds whichever instance was last resolved; nothing in this class reads it before one
        /// of those assignments.
        /// </summary>
        private static AppService.Component.IGAManager _gAManager;

        #region About
        private static ILog logger = AppService.Component.LogManager.GetLog4logger("MenuCommands");

        /// <summary>
        /// 关于
        /// </summary>
        public static RelayCommand MenuAboutCommand
        {
            get
            {
                // The getter returns a new command on each read; the dialog is owned by and
                // centred on the main window, and ShowDialog blocks until it closes.
                return new RelayCommand((p) => {
                    AboutDialog dialog = new AboutDialog();
                    dialog.Owner = Application.Current.MainWindow;
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    dialog.ShowDialog();
                });
            }
        }

        /// <summary>
        /// 升级命令
        /// </summary>
        public static RelayCommand MenuUpgradeCommand
        {
            get
            {
                return new RelayCommand((p) => {
                    //升级
                    var langservice = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
                    // The PID and the language service's culture are logged first, then both go to
                    // the update check with the main window as owner.
                    int pid = GetCurrentPid();
                    logger.Info("MenuUpgradeCommand CurrentInfo===>" + langservice.CurrentInfo.Culture.ToString() + ";GetCurrentPid==>" + pid.ToString());
                    UpdaterHelper.CheckUpdateWithMenu(langservice.CurrentInfo.Culture, pid, Application.Current.MainWindow);
                });
            }
        }

        /// <summary>
        /// 切换语言命令
        /// </summary>
        public static RelayCommand MenuChangeLanguageCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Any exception in these steps sends control to the catch, which repeats the
                    // same sequence with "en"; that includes a null parameter, which makes
                    // p.ToString() throw.
                    try
                    {
                        var langservice = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
                        langservice.ChangeLanguage(p.ToString());
                        // The culture passed on here is read back from the service after
                        // ChangeLanguage, so the later steps get the service's current culture
                        // rather than the raw parameter string.
                        TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().ChangedLanguage(langservice.CurrentInfo.Culture);
                        Helper.LangHelper.Cahnged(p.ToString());
                        // The account center switches too only when IsUseAccountCenterV3 is true,
                        // and it receives the new culture and GetPID.
                        if (Helper.ComRegisterHelper.IsUseAccountCenterV3())
                        {
                            AccountCenterV3.Services.AccountCenterManager.Instance.SwitchLanguage(langservice.CurrentInfo.Culture, TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().GetPID());
                        }
                    }
                    catch
                    {
                        //默认为英文
                        try
                        {
                            // If this English fallback also throws, the empty inner catch drops
                            // the error, and the steps that ran before the throw are not undone.
                            var langservice = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
                            langservice.ChangeLanguage("en");
                            TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().ChangedLanguage(langservice.CurrentInfo.Culture);
                            Helper.LangHelper.Cahnged("en");
                            if (Helper.ComRegisterHelper.IsUseAccountCenterV3())
                            {
                                // This fallback passes GetMainPID where the main path passes
                                // GetPID.
                                AccountCenterV3.Services.AccountCenterManager.Instance.SwitchLanguage(langservice.CurrentInfo.Culture, TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().GetMainPID());
                            }
                        }
                        catch
                        {
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 购买
        /// </summary>
        public static RelayCommand MenuBuyCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The click is broadcast as a bool on the "BtnBuyClickMessage" token before
                    // JumpBuy runs; JumpBuy receives the command parameter unchanged.
                    AppService.Messenger.Messenger.Default.Send<bool>(true, "BtnBuyClickMessage");
                    Helper.LinkHelper.JumpBuy(p);
                });
            }
        }

        /// <summary>
        /// 折扣菜单
        /// </summary>
        public static RelayCommand ShowDiscountDialogCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The field is refreshed from IoC on each run, and the report is sent
                    // asynchronously before the discount UI is shown.
                    _gAManager = AppService.Core.IoC.Get<AppService.Component.IGAManager>();
                    _gAManager.AsynSendGAReport("DiscountPopup", "DiscountShop_Icon");
                    Helper.DiscountHelper.Instance.ShowDiscountUI();
                });
            }
        }


        /// <summary>
        /// 退出程序
        /// </summary>
        public static RelayCommand MainCloseCommand
        {
            get
            {
                return new RelayCommand(
                    p =>
                    {
                        _gAManager = AppService.Core.IoC.Get<AppService.Component.IGAManager>();
                        // When CheckDiscount is true, closing is replaced by showing the discount
                        // UI and recording that the tip was shown, so the main window stays open.
                        // The main window closes only when CheckDiscount is false.
                        if (Helper.DiscountHelper.Instance.CheckDiscount())
                        {
                            _gAManager.AsynSendGAReport("DiscountPopup", "DiscountShop_Close");
                            Helper.DiscountHelper.Instance.ShowDiscountUI();
                            //记录提示
                            Helper.DiscountHelper.Instance.RecordShowTips();
                            logger.Info("open discountDialog UI");
                        }
                        else
                            Application.Current.MainWindow.Close();
                    });
            }
        }

        /// <summary>
        /// 打开Log命令
        /// </summary>
        public static RelayCommand MenuOpenLogCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    try
                    {
                        // Passing a directory to Process.Start opens it through the shell; a
                        // Win32Exception is ignored, while any other exception propagates out of
                        // the command.
                        System.Diagnostics.Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        //ignore
                    }
                });
            }
        }
          
        /// <summary>
        /// 注册命令
        /// </summary>
        public static RelayCommand MenuRegisterCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    var langservice = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
                    logger.Info("MenuRegisterCommand CurrentInfo===>" + langservice.CurrentInfo.Culture.ToString() + ";GetCurrentPid==>" + GetCurrentPid().ToString());
                    // actionName stays empty unless the parameter is the string "title_bar" or
                    // "main_menu", compared ignoring case. For example, "Title_Bar" gives
                    // "Register_Titlebar", while a non-string or any other value passes an empty
                    // name to AccountCenter.
                    string actionName = "";
                    string source = p as string;
                    if (source != null)
                    {
                        if (source.Equals("title_bar", StringComparison.CurrentCultureIgnoreCase))
                        {
                            actionName = "Register_Titlebar";
                        }
                        else if (source.Equals("main_menu", StringComparison.CurrentCultureIgnoreCase))
                        {
                            actionName = "Register_Menu";
                        }
                    }
                    Helper.ComRegisterHelper.AccountCenter(actionName);
                });
            }
        }
        #endregion

        #region Contact info
        /// <summary>
        /// Facebook
        /// </summary>
        public static RelayCommand MenuFacebookCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // This command, MenuHelpCommand, MenuLineCustomerCommand, SupportCommand,
                    // RegisterLineCommand and MenuCheckCodeCommand each call JumpLink with a fixed
                    // ProductLinkType, some with a fixed extra string, and all ignore the command
                    // parameter.
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.ProductSupport, "Facebook");
                });
            }
        }
        
        public static RelayCommand MenuFeedbackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    var langservice = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
                    // Removing the handler before adding it keeps a single subscription no matter
                    // how many times this command runs, so Instance_OrderProblem runs once per
                    // OrderFAQAction raise.
                    CommonRegister.Helpers.CommonUrlAction.OrderFAQAction -= Instance_OrderProblem;
                    CommonRegister.Helpers.CommonUrlAction.OrderFAQAction += Instance_OrderProblem;
                    logger.Info("MenuFeedbackCommand CurrentInfo===>" + langservice.CurrentInfo.Culture.ToString() + ";GetCurrentPid==>" + GetCurrentPid().ToString());
                    Helper.FeedBackCommonHepler.ShowFeedBackDialog();
                });
            }
        }

        private static void Instance_OrderProblem()
        {
            TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.ProductSupport, "FAQ");
        }

        private static void Instance_ProductSupportUrlAction()
        {
            TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.ProductInstructions);
        }

        private static string CompressLog()
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
        }

        /// <summary>
        /// 用户指南
        /// </summary>
        public static RelayCommand MenuHelpCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.UserGuide);
                });
            }
        }

        /// <summary>
        /// Line客服
        /// </summary>
        public static RelayCommand MenuLineCustomerCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.ProductSupport);
                });
            }
        }

        /// <summary>
        /// 支持页面
        /// </summary>
        public static RelayCommand SupportCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.Store);
                });
            }
        }

        /// <summary>
        /// 注册
        /// </summary>
        public static RelayCommand RegisterLineCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.RegisterUrl);
                });
            }
        }
        /// <summary>
        /// 验证码
        /// </summary>
        public static RelayCommand MenuCheckCodeCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(TSCommon.ProductLinkType.ProductSupport, "CheckCode");
                });
            }
        }
        #endregion


        /// <summary>
        /// 各站点打开站点
        /// </summary>
        /// <param name="target"></param>
        public static void OpenWebsite(TSCommon.ProductLinkType target)
        {
            // Exposes the same JumpLink call for any link type the caller chooses.
            TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(target);
        }

        #region PID
        /// <summary>
        /// 获取当前网站PID
        /// </summary>
        /// <returns></returns>
        public static int GetCurrentPid()
        {
            // Sources are tried in order: GetUpdatePID first, then GetPID if that result is zero
            // or negative, then the table below if both are. A positive value from either call is
            // returned as it is.
            int pid = TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().GetUpdatePID();
            if (pid <= 0)
            {
                pid = TSCommon.__nca5b25da1ca0d18ff8ad9751.Instance().GetPID();
            }
            if (pid > 0)
            {
                return pid;
            }
            else
            {
                var langservice = AppService.Core.IoC.Get<AppService.Component.ILanguageService>();
                // This default is returned when no language service is registered, or when the
                // language has no entry in langqueue.
                int defaultPid = 1054;
                if (langservice == null)
                {
                    return defaultPid;
                }
                // A null Site becomes an empty string and falls to column 0, and a null Name
                // becomes an empty string and falls to the default. A missing appConfig or
                // CurrentInfo keeps "ts" or "en".
                string site = "ts";
                string lang = "en";
                if (AppService.TSApplication.appConfig != null)
                {
                    site = (AppService.TSApplication.appConfig.Site ?? "").ToLower();
                }
                if (langservice.CurrentInfo != null)
                {
                    lang = (langservice.CurrentInfo.Name ?? "").ToLower();
                }
                // sitequeue maps a lower-cased site to a column of the language rows; its columns
                // start at 1, so column 0 is used only for sites that are not in the map.
                int inum = 0;   //site列表序号
                Dictionary<string, int> sitequeue = new Dictionary<string, int>()
                {
                    { "ts", 1  },
                    { "net", 2  },
                    { "any", 3  },
                    { "bing", 4  },
                    { "ultfonenet", 5  },
                    { "nxzsoftware",6},
                };
                // Every row has seven entries, one for each column 0 to 6, so the Count check
                // always passes for a listed language. For example, site "net" picks column 2, and
                // language "de" then returns 1286, its third entry.
                Dictionary<string, List<int>> langqueue = new Dictionary<string, List<int>>()
                {
                    {"en",new List<int>(){1054, 1054, 1056, 1058, 1672, 4506, 1054} },
                    {"ar",new List<int>(){1054, 1466, 2357, 1058, 2087, 4506, 1054} },
                    {"de",new List<int>(){1054, 1266, 1286, 3141, 1678, 4528, 1054} },
                    {"es",new List<int>(){1054, 1264, 1287, 3137, 1676, 4613, 1054} },
                    {"fr",new List<int>(){1054, 1275, 1285, 3139, 1673, 4597, 1054} },
                    {"ja",new List<int>(){1054, 1280, 1283, 3140, 1674, 4510, 1054} },
                    {"pt",new List<int>(){1054, 1278, 1284, 3138, 1677, 4571, 1054} },
                    {"ru",new List<int>(){1054, 1281, 1282, 3142, 1675, 4506, 1054} },
                    {"it",new List<int>(){1054, 2207, 1799, 1058, 4620, 4506, 1054} },
                    {"ko",new List<int>(){1054, 2605, 4059, 1058, 4062, 4506, 1054} },
                    {"zhcn",new List<int>(){2335, 1054, 1056, 1058, 1672, 4506, 5992} },
                    {"zhtw",new List<int>(){2336, 2000, 2933, 6052, 4672, 4506, 1054} },
                };
                if (sitequeue.ContainsKey(site))
                {
                    inum = sitequeue[site];
                }
                if (langqueue.ContainsKey(lang))
                {
                    List<int> lq = langqueue[lang];
                    if (lq.Count > inum)
                    {
                        return lq[inum];
                    }
                }
                return defaultPid;
            }
        }
        #endregion



    }
}
