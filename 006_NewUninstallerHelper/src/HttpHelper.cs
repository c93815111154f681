/*
 * Posts a JSON price query for one goods id to a shop endpoint and returns the raw response body.
 * A lazily created singleton sets the process-wide TLS protocol list when it is first used.
 * GetGoodsPriceAsync builds and serializes the query, and PostRequestAsync performs the POST,
 * logging any failure through LogHelper and returning null.
 */
using NewUninstaller.Model;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace NewUninstaller.Helper
{
    public class HttpHelper
    {
        private static readonly object _objLock = new object();
        private static HttpHelper _instance;

        public static HttpHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_objLock)
                    {
                        if (_instance == null)
                            _instance = new HttpHelper();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// ServicePointManager.SecurityProtocol applies to the whole process, so once Instance is
        /// first read this setting replaces the protocol list for every connection
        /// ServicePointManager manages.
        /// </summary>
        private HttpHelper()
        {
            // TLS 1.3 has no named member in .NET Framework 4.5
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12
                | (SecurityProtocolType)12288;
        }

        /// <summary>
        /// 请求商品价格
        /// </summary>
        /// <param name="langId"></param>
        /// <param name="goodsId"></param>
        /// <param name="currencyLetter"></param>
        public async Task<string> GetGoodsPriceAsync(int langId, int goodsId, string currencyLetter)
        {
            // The single goods id is wrapped in a one-element list, and the object is serialized
            // with Json.NET as the request body.
            var sendObj = new QueryParam()
            {
                l = langId,
                g = new List<int>() { goodsId },
                currency = currencyLetter,
                ip = "203.0.113.10"
            };
            // SHOP_URL (environment) points the query at another shop address, e.g. this machine.
            var reqUrl = (Environment.GetEnvironmentVariable("SHOP_URL") ?? "https://order-test.shop.example") + "/api/v1/cart/pre-init/goods-info";
            var sendStr = Newtonsoft.Json.JsonConvert.SerializeObject(sendObj);
            // A null result means the request threw; callers must check for it before parsing.
            return await PostRequestAsync(reqUrl, sendStr);
        }

        private async Task<string> PostRequestAsync(string url, string data)
        {
            try
            {
                // A new HttpClient is created and disposed on each call. PostAsync does not throw
                // on a non-success status, so an error response still returns its body text.
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    var sendData = new System.Net.Http.StringContent(data, Encoding.UTF8, "application/json");
                    var respMsg = await httpClient.PostAsync(url, sendData);
                    return await respMsg.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.WriteLog("HttpHelper Post ex: " + ex.ToString(), LogMode.Error);
            }
            return null;
        }
    }
}
