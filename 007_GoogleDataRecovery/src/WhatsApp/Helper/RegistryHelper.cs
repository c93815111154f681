/*
 * Static helpers over Microsoft.Win32 registry keys under a given root. They read a value as a
 * string, write a string value and create the key path if needed, delete a subkey by name, and
 * check whether a subkey exists. Only the read swallows exceptions; the other methods let them
 * propagate.
 */
using AppService;
using Microsoft.Win32;
using System;

namespace WhatsApp.Helper
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Returns an empty string when the key or the value is missing, or on any other exception,
        /// so a missing value cannot be told apart from an empty one.
        /// </summary>
        public static string GetRegistryData(RegistryKey root, string subkey, string name)
        {
            string result = "";
            try
            {
                // Opens the key read-only, since it is only read.
                RegistryKey aimdir = root.OpenSubKey(subkey);
                if (aimdir != null)
                {
                    // A missing value makes GetValue return null, and ToString then throws; the
                    // catch turns that into an empty string.
                    result = aimdir.GetValue(name).ToString();
                }
            }
            catch (Exception)
            {
                result = string.Empty;
            }

            return result;
        }
        /// <param name="subkey">可以是 SOFTWARE\\TEST 也可以是 SOFTWARE\\TEST\\MSCHANNEL</param>
        /// <param name="name">注册表键名</param>
        /// <param name="value">注册表键值</param>
        public static void SetRegistryData(RegistryKey root, string subkey, string name, string value)
        {
            // CreateSubKey opens or creates every level of the path with write access; the string
            // value is stored as a registry string.
            RegistryKey aimdir = root.CreateSubKey(subkey);
            aimdir.SetValue(name, value);
        }
        //删除注册表指定的键
        public static void DeleteRegist(RegistryKey root, string subkey, string name)
        {
            // Opened writable because DeleteSubKeyTree needs it. name is a subkey, not a value; a
            // missing parent key leaves aimdir null.
            RegistryKey aimdir = root.OpenSubKey(subkey, true);
            string[] subkeyNames;
            subkeyNames = aimdir.GetSubKeyNames();
            foreach (string s in subkeyNames)
            {
                // Matching uses exact string equality, and a matching subkey is removed together
                // with all its children.
                if (s == name)
                    aimdir.DeleteSubKeyTree(name);
            }
        }
        /// <summary>
        /// 判断当前项是否存在
        /// </summary>
        public static bool IsRegistryExist(RegistryKey root, string subkey, string name)
        {
            // Checks subkey names only, not value names; a missing parent key gives false.
            bool result = false;
            string[] subkeyNames;
            RegistryKey aimdir = root.OpenSubKey(subkey);
            if (aimdir != null)
            {
                subkeyNames = aimdir.GetSubKeyNames();
                foreach (string keyName in subkeyNames)
                {
                    if (keyName == name)
                    {
                        result = true;
                        return result;
                    }
                }
            }
            return result;
        }
    }
}
