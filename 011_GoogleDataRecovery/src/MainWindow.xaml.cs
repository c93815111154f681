/*
 * Window that only loads its XAML. It exposes two static properties, the current backup analysis
 * type and the current view, which act as process-wide shared state; this class itself neither
 * reads nor writes them.
 */
using AppService;
using AppService.Core;
using GoogleDataRecovery;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Xml.Serialization;
using TS.Common.Helper;
using TS.UI.Controls;
using UltData_Android.Themes.Controls;

namespace GoogleDataRecovery
{
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so one value is shared by every MainWindow instance and can be set from any code
        /// without a window reference.
        /// </summary>
        public static GoogleDataRecovery.Models.BackupAnalysisType CurrDataTypeLocation { get; set; }

        public static GoogleDataRecovery.Views.BaseView CurrViewLocation { get; set; }

        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
