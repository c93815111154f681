/*
 * Keeps a process-wide list of selected RecoverDeviceDataType values, without duplicates, and
 * answers membership queries from it, including as a WPF Visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DeleteDataRecover.Helper
{
    public class CheckListHelper
    {
        static List<RecoverDeviceDataType> selectedDataType = new List<RecoverDeviceDataType>();

        public static Visibility ConverToVisibility(RecoverDeviceDataType dataType)
        {
            return selectedDataType.Contains(dataType) ? Visibility.Visible : Visibility.Collapsed;
        }

        public static void AddDataType(RecoverDeviceDataType dataType)
        {
            if (selectedDataType.Contains(dataType)) { return; }
            selectedDataType.Add(dataType);
        }

        public static bool Contains(RecoverDeviceDataType dataType)
        {
            return selectedDataType.Contains(dataType);
        }

        public static int Count()
        {
            return selectedDataType.Count;
        }

        public static void Clear()
        {
            selectedDataType.Clear();
        }

        /// <summary>
        /// Returns the live list itself, so any change the caller makes alters the shared
        /// selection.
        /// </summary>
        public static List<RecoverDeviceDataType> RecoverDeviceDataTypeList()
        {
            return selectedDataType;
        }
    }
}
