/*
 * Caches display names for chat ids in a process-wide singleton created with double-checked
 * locking. AddUser inserts or overwrites a name. GetUser returns a cached name, or resolves an id
 * matching idRegular through Util.SendId2Name and caches it. Any other key is returned unchanged.
 * GetUser returns null only when an exception is thrown.
 */
using WhatsApp.Helper;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WhatsApp.Manager
{
    public class ChatUserManager
    {
        /// <summary>
        /// The pattern has no anchors, so IsMatch succeeds if such an id appears anywhere in the
        /// key. The unescaped dots in the suffix match any character.
        /// </summary>
        string idRegular = @"[\w!#$%&'*+/=?^_`{|}~-]+(?:\.[\w!#$%&'*+/=?^_`{|}~-]+)*@s.whatsapp.net";
        Dictionary<string, string> userDic = new Dictionary<string, string>();
        private ChatUserManager() { }

        private static readonly object _lock = new object();

        private static ChatUserManager _instance = null;
        public static ChatUserManager GetInstance()
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new ChatUserManager();
                    }
                }
            }
            return _instance;
        }

        public void AddUser(string key, string value)
        {
            // Inserts a new key or overwrites an existing one, so a name set here takes precedence
            // over later lookups.
            if (!userDic.ContainsKey(key))
            {
                userDic.Add(key, value);
            }
            else
            {
                userDic[key] = value;
            }
        }

        public string GetUser(string key)
        {
            try
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if (userDic.ContainsKey(key))
                    {
                        return userDic[key];
                    }
                    // Only keys matching the id pattern are resolved. They are cached even if the
                    // resolved name is the same as the key.
                    if (Regex.IsMatch(key, idRegular))
                    {
                        var userName = Util.SendId2Name(key);
                        userDic.Add(key, userName);
                        return userName;
                    }
                }
                return key;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("", "GetUser====>Get user failed.", ex);
                // Callers get null here, while an unknown or empty key gives back the key itself.
                return null;
            }
        }
    }
}
