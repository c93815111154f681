/*
 * Code-behind for the WhatsApp data download view, whose key box accepts only hexadecimal
 * characters. Every change regroups those characters into space-separated blocks of four.
 * PreviewTextInput rejects non-hex input before it reaches the box. TextChanged then strips
 * spaces, rebuilds the groups, saves the result in _legalDecyptKey and puts the caret back.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using GoogleDataRecovery.ViewModels;
using GoogleDataRecovery.Controls;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Helper;
using TS.UI.Presentations;

using System.Windows.Media.Animation;
using System.Windows.Resources;
using TS.Common;
using GoogleDataRecovery.Models;
using TS.MvvmLight;
using AndroidDataNetServer;
using UltData_Android.Helper;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// WhatsAppDataDownloadView.xaml 的交互逻辑
    /// </summary>
    public partial class WhatsAppDataDownloadView
    {


        /// <summary>
        /// Latest key text as formatted by TextChanged, group spaces included.
        /// </summary>
        private string _legalDecyptKey;
        


        #region 构造函数

        /// <summary>
        /// 初始化
        /// </summary>
        public WhatsAppDataDownloadView()
        {
            InitializeComponent();
        }


        #endregion

        #region 事件处理

        /// <summary>
        /// 找回密钥再次输入验证，只能输入16进制数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtDecryptKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            var index = tb.SelectionStart;
            // Counts key characters left of the caret, ignoring spaces. For "ABCD EF" with the
            // caret at the end, the count is 6.
            var digits = tb.Text.Substring(0, index).Replace(" ", "").Length;
            var str = tb.Text.Replace(" ", "");
            if (string.IsNullOrEmpty(str))
            {
                tb.SelectionStart = index;
                return;
            }
            string rstr = "";

            // For "ABCDEF", counter is 1, so two passes give "ABCD " then "EF". When the length is
            // a multiple of four, the last pass adds an empty string.
            var counter = str.Length / 4;
            for (var i = 0; i <= counter; i++)
            {
                var length = str.Length - (i * 4);
                var step = 4;
                var spaceStr = " ";
                if (length < 4)
                {
                    step = length;
                    spaceStr = "";
                }

                rstr += str.Substring(i * 4, step) + spaceStr;
            }
            // Trim removes the trailing space after a full last group. Assigning Text runs this
            // handler again, and that pass rebuilds the same string.
            tb.Text = rstr.Trim();
            _legalDecyptKey = tb.Text;

            // The caret is placed after the same number of key characters as before, stepping over
            // any inserted space. If that would land past the end, it goes to the end instead.
            var caret = digits + digits / 4;
            // For 6 key characters the caret goes to 6 + 1 = 7, just after "ABCD EF".
            if (caret < tb.Text.Length)
            {
                tb.SelectionStart = caret;
                return;
            }
            tb.SelectionStart = tb.Text.Length;
        }

        private void TxtDecryptKey_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is blocked unless every character in it is 0-9, A-F or a-f.
            e.Handled = !Regex.IsMatch(e.Text, "^[A-Fa-f0-9]+$");
        }
   
        #endregion

       
    }
}
