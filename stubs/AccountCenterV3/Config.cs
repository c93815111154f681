// Stand-in for the maker's account service library AccountCenterV3: the product, goods and
// display settings that the program hands to it.
using System.Collections.Generic;

namespace AccountCenterV3.Utils.Config
{
    public enum ProductType
    {
        Standalone,
        Bundle,
    }

    public class PrivilegeDisplayConfig
    {
        public bool ShowDeviceLimit { get; set; }
        public bool ShowExpiryDate { get; set; }
        public bool ShowPcLimit { get; set; }
        public bool ShowTimesLimit { get; set; }
    }

    public class ProductConfigSection
    {
        public string ProductName { get; set; }
        public string LoginHelperImagePath { get; set; }
        public string LogoPath { get; set; }
        public ProductType ProductType { get; set; }
        public int BrandId { get; set; }
        public string BrandName { get; set; }
        public PrivilegeDisplayConfig PrivilegeDisplay { get; set; }
    }

    public class LanguageGoodsMapping
    {
        public int Pid { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public List<int> GoodsIds { get; set; }
    }

    public class MainProductInfoMapping
    {
        public string DefaultLanguage { get; set; }
        public Dictionary<string, LanguageGoodsMapping> GoodsIdLists { get; set; }
    }

    public class SubProductInfoMapping
    {
        public string IconPath { get; set; }
        public string GlobalProductName { get; set; }
        public string DefaultLanguage { get; set; }
        public PrivilegeDisplayConfig PrivilegeDisplay { get; set; }
        public Dictionary<string, LanguageInfoMapping> Languages { get; set; }

        public class LanguageInfoMapping
        {
            public int Pid { get; set; }
            public string Currency { get; set; }
            public string ProductName { get; set; }
            public string ProductDescription { get; set; }
            public List<SubProductGoods> GoodsInfos { get; set; }
        }

        public class SubProductGoods
        {
            public int Id { get; set; }
            public bool IsEnabled { get; set; }
        }
    }

    public class ProductInfoMappingConfiguration
    {
        public MainProductInfoMapping MainProduct { get; set; }
        public Dictionary<string, SubProductInfoMapping> SubProducts { get; set; }
    }

    public static class ConfigManager
    {
        /// <summary>The stand-in keeps no service settings, so there is nothing to read again.</summary>
        public static void Reload()
        {
        }
    }
}
