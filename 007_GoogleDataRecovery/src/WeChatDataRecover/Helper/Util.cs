/*
 * Converts an identifier of the form name@suffix to the part before the first at sign.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using WeChatDataRecover.Enum;

namespace WeChatDataRecover.Helper
{
    public static class Util
    {
        /// <summary>
        /// 标识转换wxid
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // For example, "abc@xyz" gives "abc". With no @, IndexOf returns -1, Substring
                    // throws, and the catch returns id unchanged. Null or empty input gives the
                    // empty string.
                    var owner = id.Substring(0, id.IndexOf('@'));
                    return owner;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return id;
            }
        }
    }
}
