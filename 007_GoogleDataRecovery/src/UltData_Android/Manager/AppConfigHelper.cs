/*
 * Reads and writes appSettings entries in a named config file instead of the running executable's
 * own config. The constructor only stores the path. WriteConfig adds or updates one key and saves
 * the file, and ReadConfig looks one key up.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace UltData_Android.Manager
{
    public class AppConfigHelper
    {
        private ExeConfigurationFileMap configFileMap = null;
        public AppConfigHelper(string filePath)
        {
            configFileMap = new ExeConfigurationFileMap();
            configFileMap.ExeConfigFilename = filePath;
        }

        public void WriteConfig(KeyValuePair<string, string> keyValue)
        {
            // Each call reopens the file, so a read always sees the last saved write.
            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            var setting = configuration.AppSettings.Settings[keyValue.Key];
            if (setting == null)
            {
                configuration.AppSettings.Settings.Add(new KeyValueConfigurationElement(keyValue.Key, keyValue.Value));
                
            }
            else
            {
                setting.Value = keyValue.Value;
            }
            // Full mode writes out every configuration property, not only the changed key.
            configuration.Save(ConfigurationSaveMode.Full, false);
        }

        public string ReadConfig(string key)
        {
            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            var setting = configuration.AppSettings.Settings[key];
            if (setting != null)
            {
                return setting.Value;
            }
            // A missing key gives an empty string rather than null.
            return System.String.Empty;
        }
    }
}
