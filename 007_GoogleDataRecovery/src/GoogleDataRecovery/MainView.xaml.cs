/*
 * Sets up the module's main view: after loading its XAML it passes a list of language resource
 * dictionaries to InitLanguage and subscribes to ModuleComplete. When that event arrives, the
 * handler loads the Google Drive login page into the main_frame element and marks the event
 * handled. Nothing else happens on navigation beyond the base class call, so the login page is the
 * only destination this view chooses itself.
 */
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using AppService.VVM.Interface;
using GoogleDataRecovery;
using GoogleDataRecovery.Models;
using GoogleDataRecovery.ViewModels;
using GoogleDataRecovery.Views;
using log4net;
using log4net.Appender;
using log4net.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml.Serialization;
using TS.Common.Helper;
using TS.UI.Controls;
using TS.UI.Navigations;
using UltData_Android.Themes.Controls;


namespace GoogleDataRecovery
{
    /// <summary>
    /// MainView
    /// </summary>
    public partial class MainView : GoogleDataRecovery.Views.BaseView
    {
        public MainView()
        {
            InitializeComponent();

            // Each entry is a pack URI to a XAML language dictionary in the UltData_Android
            // assembly, one per culture code; adding a language means adding its dictionary here.
            InitLanguage(new List<Uri>
            {
                new Uri("/UltData_Android;component/Languages/ar.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/de.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/en.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/es.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/fr.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/ja.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/pt.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/ru.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/zhcn.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/zhtw.xaml", UriKind.RelativeOrAbsolute)
            });

            // Removing first is a no-op when nothing is attached and ensures this instance holds
            // at most one subscription, so navigation cannot run twice for one event.
            ModuleComplete -= MainView_ModuleComplete;
            ModuleComplete += MainView_ModuleComplete;
        }

        private void MainView_ModuleComplete(object sender, RoutedEventArgs e)
        {
            AppService.VVM.NavigationHelper.GoToPage("/UltData_Android;component/Functions/GoogleDataRecovery/Views/GoogleDriveLoginView.xaml", main_frame);
            // Setting Handled stops the routed event from reaching other handlers, unless they
            // were registered to receive handled events too.
            e.Handled = true;
        }

        protected override void OnViewNavigated(object sender, EventArgs args)
        {
            base.OnViewNavigated(sender, args);
        }
    }
}
