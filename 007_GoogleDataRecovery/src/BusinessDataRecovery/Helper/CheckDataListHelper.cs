/*
 * Shares one static list of Visibility flags, one per chosen data category, across screens.
 */
using System.Collections.Generic;
using System.Windows;

namespace BusinessDataRecovery.Helper
{
    public class CheckDataListHelper
    {
        public CheckDataListHelper()
        {

        }

        public static List<Visibility> selectedDataList = new List<Visibility>();
    }
}
