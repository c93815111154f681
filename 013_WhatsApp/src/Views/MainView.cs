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
using DrWPF.Windows;
using AppService;
using AppService.Core;
using TS.UI.Controls;
using AppService.Controls;
using AppService.Modules.Interface;
using AppService.Modules;
using AppService.Windowless;
using AppService.Windowless.Interface;
using AppService.Windowless.Pattern;
using WhatsApp.ViewModels;
using WhatsApp.Helper;
using WhatsApp.Controls;

namespace WhatsApp.Views
{
    public partial class MainView : BaseView, IClosing, ILocalization, ICleanup
    {
        #region Constructors
        public MainView()
        {
            this.InitializeComponent();
            // Removing the handler before adding it keeps a single ModuleComplete subscription.
            this.ModuleComplete -= MainView_ModuleComplete;
            this.ModuleComplete += MainView_ModuleComplete;
        }

        

        #endregion

        private void MainView_ModuleComplete(object sender, RoutedEventArgs e)
        {
            // Every ModuleComplete sends the ModernFrame declared in MainView.xaml to the
            // connection page.
            NavigationHelper.GoToPage("/WhatsApp;component/Views/ConnectedView.xaml", PART_ContentFrame);
        }

        #region 接口实现
        

        public bool OnWindowClosing()
        {
            // Returns false in every case.
            return false;
        }

        public void Cleanup()
        {
        }

        #endregion

        #region Events
        private void BaseView_Initialized(object sender, EventArgs e)
        {
            // These paths follow the same "/WhatsApp;component/Languages/{0}.xaml" pattern that
            // BaseView.OnLanguageChanged builds, so names such as "de" or "zhcn" refer to these
            // files. Adding a language means adding its file here as well.
            this.InitLanguage(new List<Uri>() {
                new Uri("/WhatsApp;component/Languages/de.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/en.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/es.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/fr.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/ja.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/pt.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/ru.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/ar.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/zhcn.xaml", UriKind.RelativeOrAbsolute),
                new Uri("/WhatsApp;component/Languages/zhtw.xaml", UriKind.RelativeOrAbsolute)
            });
        }

        
        #endregion
    }
}
