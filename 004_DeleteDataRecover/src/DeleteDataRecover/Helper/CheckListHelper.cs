/*
 * Holds one process-wide, mutable list of Visibility values in a static field.
 */
using System.Collections.Generic;
using System.Windows;

namespace DeleteDataRecover.Helper
{
    public class CheckListHelper
    {
        public static List<Visibility> saveCheckList = new List<Visibility>();
    }


}
