/*
 * Holds one process-wide list of category visibilities, shared by every caller and read by
 * position.
 */
using System.Collections.Generic;
using System.Windows;

namespace BusinessDataRecovery.Helper
{
    public class CheckDataListHelper
    {
        public static List<Visibility> selectedDataList = new List<Visibility>();
    }
}
