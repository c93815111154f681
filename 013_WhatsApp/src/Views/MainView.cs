/*
 * A shell view that registers the available language dictionaries when it initializes. Each time
 * the module reports completion, it navigates its content frame to the connected view. Its
 * IClosing and ICleanup members do no work: OnWindowClosing returns false unconditionally, and
 * Cleanup is empty.
 */
using AppService.VVM;
using AppService.VVM.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using AppService;
using AppService.Core;
using TS.UI.Controls;
using WhatsApp.ViewModels;
using WhatsApp.Helper;

namespace WhatsApp.Views
{
    public partial class MainView : BaseView, IClosing, ILocalization, ICleanup
    {
        #region Constructors
        public MainView()
        {
            this.InitializeComponent();
            // Unsubscribing first keeps a single ModuleComplete handler.
            this.ModuleComplete -= MainView_ModuleComplete;
            this.ModuleComplete += MainView_ModuleComplete;
        }

        

        #endregion

        private void MainView_ModuleComplete(object sender, RoutedEventArgs e)
        {
            // The page is loaded into PART_ContentFrame through NavigationHelper, so every
            // ModuleComplete raise navigates again.
            NavigationHelper.GoToPage("/UltData_Android;component/Functions/WhatsApp/Views/ConnectedView.xaml", PART_ContentFrame);
        }

        #region 接口实现
        

        public bool OnWindowClosing()
        {
            return false;
        }

        public void Cleanup()
        {
        }

        #endregion

        #region Events
        /// <summary>
        /// WPF raises Initialized before Loaded, so these dictionaries are registered before the
        /// view is first shown.
        /// </summary>
        private void BaseView_Initialized(object sender, EventArgs e)
        {
            // These paths follow the same "/UltData_Android;component/Languages/{0}.xaml" pattern that
            // BaseView.OnLanguageChanged builds, so names such as "de" or "zhcn" refer to these
            // files. Adding a language means adding its file here as well.
            this.InitLanguage(new List<Uri>() {
                new Uri("/UltData_Android;component/Languages/de.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/en.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/es.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/fr.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/ja.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/pt.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/ru.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/ar.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/zhcn.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/UltData_Android;component/Languages/zhtw.xaml", UriKind.RelativeOrAbsolute)
            });
        }

        
        #endregion
    }
}
