// Stand-in for the maker's common library TS.Common: the product and goods settings of
// TSConfig(.override).json, read with Newtonsoft.Json. A missing or unreadable file gives null.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TS.Common.Helper.TSConfig
{
    public class GoodsInfo
    {
        public int GoodsId { get; set; }
        public bool IsUsed { get; set; }
    }

    public class GoodsConfigInfo
    {
        public string Language { get; set; }
        public int PID { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public List<GoodsInfo> GoodsInfos { get; set; }
    }

    public class MainProductGoodsConfig
    {
        public List<GoodsConfigInfo> GoodsConfigInfos { get; set; }

        public static MainProductGoodsConfig ParseJson(string path)
        {
            return ConfigFile.Read(path)?.ToObject<MainProductGoodsConfig>();
        }
    }

    public class SubProductPidConfig
    {
        public string ProductName { get; set; }
        public List<GoodsConfigInfo> GoodsConfigInfos { get; set; }
    }

    public class TsConfigSubProductService
    {
        /// <summary>The sub-product section stored under key at the top of the file.</summary>
        public SubProductPidConfig ReadSubProductConfigByKey(string path, string key)
        {
            return ConfigFile.Read(path)?[key]?.ToObject<SubProductPidConfig>();
        }
    }

    static class ConfigFile
    {
        internal static JObject Read(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                return JObject.Parse(File.ReadAllText(path));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
