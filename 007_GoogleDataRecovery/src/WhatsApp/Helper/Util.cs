/*
 * Small shared helpers. SendId2Name keeps the part of a sender id before the first '@'.
 * IsManualCanal is a process-wide flag that starts false.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WhatsApp.Helper
{
    /// <summary>
    /// 工具类
    /// </summary>
    public static class Util
    { 

        /// <summary>
        /// 将SendId转转成Name
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string SendId2Name(string id)
        {
            try
            {
                // A null or empty id returns an empty string.
                if (!string.IsNullOrEmpty(id))
                {
                    // Example: "abc@host" gives "abc". With no '@', IndexOf returns -1, Substring
                    // throws, and the catch returns the id unchanged.
                    string sendername = id.Substring(0, id.IndexOf('@'));
                    return sendername;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return id;
            }
        }

        /// <summary>
        /// 是否手动切换频道
        /// </summary>
        public static bool IsManualCanal { get; set; } = false;
    }
}
