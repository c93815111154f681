/*
 * Extracts the part of an id before its first '@'.
 */
using DllWrapper.Update;
using System;
using System.Windows;

namespace WeChatDataRecover.Helper
{
   public static class Util
    {
        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // E.g. "abc@chatroom" gives "abc". With no '@', IndexOf returns -1 and
                    // Substring throws, and the catch then returns id unchanged; null or empty
                    // gives an empty string.
                    return id.Substring(0, id.IndexOf('@'));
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
