using System;
using System.IO;
using TS.Common.Helper.TSConfig;

namespace UltData_Android.Helper
{
    /// <summary>
    /// The sub-product bundled with this build: TSConfig.json beside the exe holds its section
    /// ("4ddig"); its icon lies in Resource.
    /// </summary>
    public static class SubProductHelper
    {
        public static bool HaveSubProduct()
        {
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TSConfig.json");
            return new TsConfigSubProductService().ReadSubProductConfigByKey(configFile, "4ddig") != null;
        }

        public static string GetSubProductIcon(SubProductType type)
        {
            return type == SubProductType.SP_4DDIG ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource", "4ddig.png") : string.Empty;
        }
    }
}
