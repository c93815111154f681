using System.Collections.Generic;

namespace NewUninstaller.Model
{
    /// <summary>
    /// Body of the shop's goods-price query; the property names are the JSON field names.
    /// </summary>
    public class QueryParam
    {
        public int l { get; set; }
        public List<int> g { get; set; }
        public string currency { get; set; }
        public string ip { get; set; }
    }
}
