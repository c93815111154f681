using System.Collections.Generic;
using AppService.Component;
using AppService.Core;
using TSCommon;

namespace UltData_Android.Helper
{
    public static class LinkHelper
    {
        /// <summary>
        /// Reports that a buy prompt was shown: its kind (for example "Upgrade"), where (label2) and
        /// in which module.
        /// </summary>
        public static void SendShowBuy(string action, string label2)
        {
            IoC.Get<IGAManager>().SendMultiLabelGAReportAsyn("ShowBuy", action, new Dictionary<string, string>()
            {
                { "Label1", GetCurrentModelHelper.mainModuleName },
                { "Label2", label2 }
            });
        }

        /// <summary>
        /// Opens the purchase page (a string parameter names where the click came from) and
        /// records the click for the discount offer.
        /// </summary>
        public static void JumpBuy(object source = null)
        {
            __nca5b25da1ca0d18ff8ad9751.Instance().JumpLink(ProductLinkType.kProductLinkType_Purchase, source as string ?? string.Empty);
            DiscountHelper.Instance.RecordBuy();
        }
    }
}
