/*
 * A singleton that, when attached to the application, keeps a reference to it and subscribes to
 * "OpenWebsite" messenger messages. Each message passes its string payload to OpenWebsite.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using AppService.Messenger;
using AppService.Extensions;

namespace UltData_Android.Manager
{
    public class LinkManager : Singleton<LinkManager>
    {
        ILanguageService language = null;  // 翻译接口

        ITSApplication _app;
        public void AttachApplication(ITSApplication app)
        {
            _app = app;
            // Registers with this instance as the recipient, so the subscription lasts as long as
            // the singleton.
            Messenger.Default.Register<string>(this, "OpenWebsite",
               (p) =>
               {
                   OpenWebsite(p);
               });

            language = IoC.Get<ILanguageService>();
        }

        public void OpenWebsite(string type)
        {
        }
    }
}
