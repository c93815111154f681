/*
 * View that loads its XAML, takes keyboard focus once loaded, and swallows Backspace presses.
 * Focus matters here because key events route from the focused element, so without it this view's
 * KeyDown handler would not see the keys it is meant to block.
 */
using AppService.Component;
using AppService.Core;
using AppService.VVM.Interface;
using GoogleDataRecovery.Models;
using static GoogleDataRecovery.Models.MessagesContent;
using GoogleDataRecovery.ViewModels;
using log4net;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AndroidWeChatDataBackup;
using TS.Common.Helper;
using TS.UI.Controls;
using TS.UI.Navigations;
using UltData_Android.Themes.Controls;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// GoogleDataSelectedView
    /// </summary>
    public partial class GoogleDataSelectedView : BaseView
    {
        public GoogleDataSelectedView()
        {
            InitializeComponent();
        }

        private void BaseView_KeyDown(object sender, KeyEventArgs e)
        {
            //禁用backspace按键，否则有时候会触发后退，导致busy画不上去
            if (e.Key == Key.Back)
            {
                // Handled stops later handlers, including back navigation, from acting on this
                // key.
                e.Handled = true;
            }
        }



        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing the view makes keystrokes route through it, so the Backspace filter applies
            // from the moment it appears.
            this.Focus();
        }
    }
}
