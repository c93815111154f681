using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using NewUninstaller;
using NewUninstaller.Enum;
using NewUninstaller.Helper;

namespace NewUninstallerExample
{
    /// <summary>
    /// Calls the helpers that run without WPF and prints what they return; the shop is a listener
    /// on 127.0.0.1 that this program starts and that echoes the query back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // AppSite is read once, when AppConfigHelper.Instance is first used, so this line
            // fixes the value for the whole run.
            Console.WriteLine("AppSite: " + AppConfigHelper.Instance.GetAppSite() + ", IsCnSite: " + CommonHelper.IsCnSite() + ", IsUltFoneSite: " + CommonHelper.IsUltFoneSite());
            foreach (var lang in new[] { "en", "de", "ja", "ko" })
            {
                // ChangeLanguage needs a WPF Application; set the language as it leaves it.
                typeof(LanguageHelper).GetProperty("CurrentLang", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(LanguageHelper.Instance, lang);
                // Runs after CurrentLang is set, so each line shows 29.9 in the currency of that
                // language.
                Console.WriteLine(lang + " (" + CurrencyHelper.Instance.GetCurCultureStr() + "): GetCurrencyShow(29.9) = " + CurrencyHelper.Instance.GetCurrencyShow(29.9) + ", GetFinalPrice = " + CommonHelper.GetFinalPrice());
            }
            Console.WriteLine("ConvertProductName(\"DroidKit for Android\"): " + CommonHelper.ConvertProductName("DroidKit for Android"));
            Console.WriteLine("ConvertGaStr(UseCompetitor): " + CommonHelper.ConvertGaStr(SelectOption.UseCompetitor));
            LogHelper.Instance.WriteLog("written by LogHelper", LogMode.Info);

            // Asks the system for a port that is free at this moment.
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Set before GetGoodsPriceAsync starts, so the price request goes to the listener
            // started just above.
            Environment.SetEnvironmentVariable("SHOP_URL", "http://127.0.0.1:" + port);
            var reply = HttpHelper.Instance.GetGoodsPriceAsync(1, 1001, "USD");
            // Blocks until the request arrives, so the price call must be started first and not
            // awaited, or this would wait forever.
            var ctx = listener.GetContext();
            var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            Console.WriteLine("Local shop got POST " + ctx.Request.Url.AbsolutePath);
            // Disposing the writer closes the response stream, which sends the echoed body; only
            // then can reply.Result complete.
            using (var writer = new StreamWriter(ctx.Response.OutputStream))
                writer.Write(body);
            Console.WriteLine("GetGoodsPriceAsync: " + reply.Result);
            listener.Stop();
        }

        /// <summary>
        /// Port 0 lets the system pick one; the port is freed at Stop, so another process could
        /// take it before HttpListener binds.
        /// </summary>
        private static int FreePort()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }
    }
}
