/*
 * Reads, writes, checks and deletes Windows registry entries under a caller-supplied root key.
 * Reads and existence checks open the sub-key read-only, deletion opens it for writing, and
 * writing creates the sub-key path if it is absent.
 */
using AgentSupportCLR;
using System;
using Microsoft.Win32;

namespace WhatsApp.Helper
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Returns the named value as a string, or an empty string when the sub-key or value is
        /// missing or any error occurs.
        /// </summary>
        public static string GetRegistryData(RegistryKey root, string subkey, string name)
        {
            string value = "";

            try
            {
                RegistryKey regKey = root.OpenSubKey(subkey, false);

                if (regKey != null)
                {
                    // A missing value makes GetValue return null, so ToString throws and the catch
                    // yields an empty string.
                    value = regKey.GetValue(name).ToString();
                }
            }
            catch (Exception)
            {
                value = string.Empty;
            }

            return value;
        }

        public static void SetRegistryData(RegistryKey root, string subkey, string name, string value)
        {
            // CreateSubKey opens an existing sub-key for writing or creates it, so SetValue works
            // on a new path.
            RegistryKey key = root.CreateSubKey(subkey);

            key.SetValue(name, value);
        }

        public static void DeleteRegist(RegistryKey root, string subkey, string name)
        {
            RegistryKey regKey = root.OpenSubKey(subkey, true);

            // Here name is matched exactly, case-sensitively, against child sub-key names rather
            // than value names, and the whole matching subtree is deleted.
            foreach (string s in regKey.GetSubKeyNames())
            {
                if (s == name)
                {
                    regKey.DeleteSubKeyTree(name);
                }
            }
        }

        /// <summary>
        /// Like deletion, this checks child sub-key names, not value names, and returns false when
        /// subkey itself is missing.
        /// </summary>
        public static bool IsRegistryExist(RegistryKey root, string subkey, string name)
        {
            bool exist = false;

            RegistryKey regKey = root.OpenSubKey(subkey, false);

            if (regKey != null)
            {
                foreach (string s in regKey.GetSubKeyNames())
                {
                    if (s == name)
                    {
                        exist = true;
                        return exist;
                    }
                }
            }

            return exist;
        }
    }
}
