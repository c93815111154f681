using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using NewUninstaller.Helper;
using Xunit;

namespace Tests.NewUninstallerHelper
{
    public class NewUninstallerHelperTests
    {
        // LanguageHelper.ChangeLanguage needs a WPF Application: set the site and language as the program leaves them.
        private static void Use(string site, string lang)
        {
            // Both helpers are singletons with private members, set here by reflection. The values
            // stay set across tests, so each test calls Use first.
            typeof(AppConfigHelper).GetField("_appSite", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(AppConfigHelper.Instance, site);
            typeof(LanguageHelper).GetProperty("CurrentLang", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(LanguageHelper.Instance, lang);
        }

        [Theory]
        [InlineData("en", 29.9, "$29.90", "en-US")]
        [InlineData("en", 1234.5, "$1,234.50", "en-US")]
        [InlineData("JA", 1480, "1,480円", "ja-JP")]
        [InlineData("xx", 1480, "1480", "")]
        public void CurrencyShow_PlacesSymbolByLanguagesCurrency(string lang, double price, string shown, string culture)
        {
            // The language picks the currency: "JA" in upper case still gives ja-JP. An unknown
            // language shows the bare number with no grouping and an empty culture.
            Use("TS", lang);
            Assert.Equal(shown, CurrencyHelper.Instance.GetCurrencyShow(price));
            Assert.Equal(culture, CurrencyHelper.Instance.GetCurCultureStr());
        }

        /// <summary>
        /// Site and language together pick the row. A site missing from the table ("CH") or a
        /// language missing for a site ("xx") gives an empty price.
        /// </summary>
        [Theory]
        [InlineData("TS", "en", "$9.59")]
        [InlineData("net", "de", "14,99€")]
        [InlineData("4DDiGNet", "zhtw", "NT$399")]
        [InlineData("Any", "ko", "$9.59")]
        [InlineData("TS", "xx", "")]
        [InlineData("CH", "en", "")]
        public void FinalPrice_ComesFromTheSitesTable(string site, string lang, string price)
        {
            Use(site, lang);
            Assert.Equal(price, CommonHelper.GetFinalPrice());
        }

        [Theory]
        [InlineData("ch", true, false)]
        [InlineData("nxzsoftware", true, false)]
        [InlineData("ANY", false, true)]
        [InlineData("UltfoneNet", false, true)]
        [InlineData("TS", false, false)]
        public void SiteChecks(string site, bool cn, bool ultFone)
        {
            Use(site, "en");
            Assert.Equal(cn, CommonHelper.IsCnSite());
            Assert.Equal(ultFone, CommonHelper.IsUltFoneSite());
        }

        [Fact]
        public void ProductName_FirstKnownNameWins()
        {
            // Only the first known name found in the text is converted. Text with no known name
            // gives an empty string.
            Assert.Equal("EaseUS MobiSaver", CommonHelper.ConvertProductName("MOBISAVER and DroidKit"));
            Assert.Equal(string.Empty, CommonHelper.ConvertProductName("Other tool"));
        }

        [Fact]
        public async Task GoodsPrice_PostsQueryToShopSetting_NullWhenUnreachable()
        {
            // Binding port 0 and stopping at once yields a free port for HttpListener. Another
            // process may still take it in between.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            // SHOP_URL sends the helper to the local listener. It is cleared in finally so other
            // tests are not affected.
            Environment.SetEnvironmentVariable("SHOP_URL", url);
            try
            {
                var reply = HttpHelper.Instance.GetGoodsPriceAsync(3, 42, "EUR");
                var got = listener.GetContextAsync();
                // The wait is at most 10 seconds, so a request that never comes fails the test
                // instead of hanging it.
                Assert.Same(got, await Task.WhenAny(got, Task.Delay(10000)));
                var ctx = await got;
                Assert.Equal("POST /api/v1/cart/pre-init/goods-info", ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath);
                Assert.Equal("{\"l\":3,\"g\":[42],\"currency\":\"EUR\",\"ip\":\"203.0.113.10\"}", new StreamReader(ctx.Request.InputStream).ReadToEnd());
                // Disposing the writer closes the response, which lets the pending reply complete.
                using (var writer = new StreamWriter(ctx.Response.OutputStream))
                    writer.Write("{\"price\":9.99}");
                Assert.Equal("{\"price\":9.99}", await reply);

                // With the listener stopped, the call must give null rather than throw.
                listener.Stop();
                Assert.Null(await HttpHelper.Instance.GetGoodsPriceAsync(3, 42, "EUR"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SHOP_URL", null);
            }
        }
    }
}
