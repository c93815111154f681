using System;
using System.Configuration;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using UltData_Android.Dialogs;
using UltData_Android.Models;

namespace UltData_Android.Helper
{
    /// <summary>
    /// The discount offer: read at start from the discount service that the "DiscountUrl" setting
    /// names (no setting, no offer), and offered once, to an unpaid user who has tried a function
    /// and not gone to buy.
    /// </summary>
    public class DiscountHelper
    {
        public static DiscountHelper Instance { get; } = new DiscountHelper();

        public static DiscountsInfo currentDiscountInfo;

        /// <summary>
        /// True while the discount dialog is open (the main window greys itself).
        /// </summary>
        public static event EventHandler<bool> ShowBgEvent;

        private readonly log4net.ILog logger = AppService.Component.LogManager.GetLog4logger("DiscountHelper");
        private bool _clickedFunction;
        private bool _bought;

        public bool IsShowed { get; private set; }

        public string DiscountCode => currentDiscountInfo?.Code;

        public string ActivityImage => currentDiscountInfo?.Image;

        public void Init()
        {
            string url = ConfigurationManager.AppSettings["DiscountUrl"];
            if (string.IsNullOrEmpty(url))
                return;
            Task.Run(() =>
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        var message = JsonConvert.DeserializeObject<DiscountsMessage>(client.DownloadString(url));
                        if (!string.IsNullOrEmpty(message?.Body?.Code))
                            currentDiscountInfo = message.Body;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("discount query failed", ex);
                }
            });
        }

        public bool CheckDiscount()
        {
            return currentDiscountInfo != null && _clickedFunction && !_bought && !IsShowed && !ComRegisterHelper.CanUseFeatureAccountCenterV3(out _);
        }

        public void RecordClickFunction()
        {
            _clickedFunction = true;
        }

        public void RecordBuy()
        {
            _bought = true;
        }

        public void RecordShowTips()
        {
            IsShowed = true;
        }

        public void ShowDiscountUI()
        {
            if (currentDiscountInfo == null)
                return;
            ShowBgEvent?.Invoke(this, true);
            var dialog = new DiscountDialog { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            dialog.ShowDialog();
            ShowBgEvent?.Invoke(this, false);
        }
    }
}
