/*
 * Code-behind for the start view: it only loads its XAML and takes ribbon and back-to-main
 * behaviour from BaseView.
 */
using AppService;
using AppService.Core;
using AppService.VVM.Interface;
using BusinessDataRecovery.Helper;
using BusinessDataRecovery.ViewModels;
using System.Windows.Controls;
using TS.UI.Presentations;
using System.Windows;
using AppService.Component;
using BusinessDataRecovery.Models;

namespace BusinessDataRecovery.Views
{
    public partial class BusinessStartView : BaseView
    {
        public BusinessStartView()
        {
            InitializeComponent();
        }
    }
}
