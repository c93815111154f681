/*
 * Maps WhatsApp contact ids to display names through one shared cache. GetInstance lazily creates
 * the single instance with double-checked locking, and AddUser inserts or overwrites a name.
 * GetUser reads the cache first. For an unseen key that matches the s.whatsapp.net pattern, it
 * caches and returns the part of the key before '@'.
 */
using GoogleDataRecovery.Helper;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LogHelper = WhatsApp.Helper.LogHelper;

namespace GoogleDataRecovery.Manager
{
    public class ChatUserManager
    {
        private ChatUserManager() { }

        private static readonly object _lock = new object();
        private static ChatUserManager _instance = null;

        public static ChatUserManager GetInstance()
        {
            // The null test runs once outside the lock to skip locking on later calls, and again
            // inside it so two threads cannot both create an instance.
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new ChatUserManager();
                        return _instance;
                    }
                    else
                        return _instance;
                }
            }
            else
                return _instance;
        }


        /// <summary>
        /// Regex.IsMatch is not anchored, so a key only has to contain a matching id somewhere in
        /// it.
        /// </summary>
        string idRegular = @"[\w!#$%&'*+/=?^_`{|}~-]+(?:\.[\w!#$%&'*+/=?^_`{|}~-]+)*@s.whatsapp.net";
        Dictionary<string, string> userDic = new Dictionary<string, string>();


        /// <summary>
        /// Works as an upsert: an existing key has its name replaced instead of raising a
        /// duplicate-key error.
        /// </summary>
        public void AddUser(string key, string value)
        {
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
                    if (Regex.IsMatch(key, idRegular))
                    {
                        var nameId = SendId2Name(key);
                        userDic.Add(key, nameId);
                        return nameId;
                    }
                }
                return key;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("", "GetUser====>Get user failed.", e);
                // Any exception is logged and null is returned, unlike the unmatched case, which
                // returns the key itself.
                return null;
            }
        }


        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // An id with no '@' makes IndexOf return -1, so Substring throws and the catch
                    // returns the id unchanged.
                    var name = id.Substring(0, id.IndexOf('@'));
                    return name;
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


    }
}
