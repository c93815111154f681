/*
 * Models for installed-application data: names, versions and install dates, grouped by registry
 * and by system path.
 */
using System.Collections.Generic;

namespace UltData_Android.Models
{
    public class PCInfoDataInfos
    {
        public AppsDataInfo apps { get; set; }
    }

    public class AppsDataInfo
    {
        public List<PCDataInfo> registry { get; set; }
        public List<PCDataInfo> system_path { get; set; }
    }

    public class PCDataInfo
    {
        public string install_date { get; set; }
        public string name { get; set; }
        public string version { get; set; }
    }
}
