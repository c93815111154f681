/*
 * Base window for the dialogs. It registers itself with WindowManager both at construction and on
 * Initialized, and on Initialized it takes the language service from IoC. GetRDString looks up
 * localized text and falls back to the key itself. OnLanguageChanged does nothing here.
 */
using AppService;
using AppService.Component;
using System.Windows;

namespace WhatsApp.Dialogs
{
    public class BaseDialog : TS.UI.Controls.ModernWindow, ILocalization
    {
        public BaseDialog()
        {
            // Removing the handler before adding it keeps exactly one subscription.
            this.Initialized -= BaseDialog_Initialized;
            this.Initialized += BaseDialog_Initialized;

            WindowManager.SetWindow(this);
        }

        private ILanguageService lanSer = null;

        private void BaseDialog_Initialized(object sender, System.EventArgs e)
        {
            // The language service is available only after Initialized has fired.
            lanSer = AppService.Core.IoC.Get<ILanguageService>();
            WindowManager.SetWindow(this);
        }


        public void OnLanguageChanged(string languageName)
        {
        }

        /// <summary>
        /// Call only after Initialized, when lanSer is set. A null lookup result returns the key,
        /// so a missing entry shows as its key text.
        /// </summary>
        public string GetRDString(string key)
        {
            string value = lanSer.GetString(key, this);
            if (value != null)
            {
                return value;
            }

            return key;
        }

        protected string softwareName = string.Empty;
    }
}
