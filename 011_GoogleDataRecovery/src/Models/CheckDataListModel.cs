/*
 * Keeps one process-wide static list, empty at start and open to any code, whose entries each pair
 * a type name with a JSON path and a WPF Visibility.
 */
using System.Collections.Generic;
using System.Windows;

namespace GoogleDataRecovery.Models
{
    public class CheckDataListModel
    {
        #region CheckData
        public static List<CheckDataArray> CheckDataList = new List<CheckDataArray>();
        #endregion
    }
    public class CheckDataArray
    {
        public string TypeName
        {
            get;
            set;
        }
        public string JsonPath
        {
            get;
            set;
        }

        public Visibility CheckVisibi
        {
            get;
            set;
        }
    }
}
