/*
 * Provides the shared close-confirmation behaviour for these dialogs. While CanClose is false, a
 * closing attempt shows a yes/no prompt, and the window closes only if the user answers Yes.
 * Subclasses route their Closing handler to ModernWindowClosing. They call SetCanClose, or set
 * CanClose, to let the window close without asking.
 */
using System;
using TS.UI.Controls;
using System.Windows;
using UltData_Android.Themes.Controls;
using WhatsApp.Helper;
using System.ComponentModel;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// WhatsApp基本对话框，所有对话框继承该类
    /// </summary>
    public class BaseDialogEx : BaseDialog
    {
        #region 成员变量

        protected MessageDialog _messageDlg;
        /// <summary>
        /// 是否可关闭对话框
        /// </summary>
        public bool CanClose { get; set; }

        /// <summary>
        /// Set to false just before the confirmation prompt is shown and back to true after it
        /// returns or when CloseMessageDlg runs, so other code can tell whether a prompt is open.
        /// </summary>
        public bool MessageDlgClosed = true;
        #endregion

        #region 构造函数

        public BaseDialogEx()
        {
            // Every dialog starts guarded, so a close attempt asks for confirmation until CanClose
            // is set.
            CanClose = false;
        }

        #endregion

        #region 方法
        /// <summary>
        /// 对话框是否可关闭
        /// </summary>
        protected void ModernWindowClosing(object sender, CancelEventArgs e)
        {
            // Once the guard is lifted the event is left untouched, so the close proceeds with no
            // prompt.
            if (CanClose)
            {
                return;
            }
            string messageStr = GetRDString("scan_app_stop_tip");
            TS.UI.Controls.MessageBoxResult custom = TS.UI.Controls.MessageBoxResult.None;
            try
            {
                // 显示提示窗口
                MessageDlgClosed  = false;
                custom = YesNoMessageDialogCustom.ShowMessage(messageStr, string.Empty, GetRDString("btn_yes"), GetRDString("btn_no"), MessageBoxImage.Question, Application.Current.MainWindow);
                MessageDlgClosed = true;
                // Yes lets the window close and sets DialogResult to true; any other answer
                // cancels the close and sets DialogResult to false.
                if (TS.UI.Controls.MessageBoxResult.Yes == custom)
                {
                    DialogResult = true;
                    e.Cancel = false;
                }
                else
                {
                    DialogResult = false;
                    e.Cancel = true;
                }
            }
            catch (Exception exception)
            {
                LogHelper.WriteLog("", "BaseDialogEx.ModernWindowClosing exception===>:" + exception.ToString());
            }
            _messageDlg = null;
        }

        /// <summary>
        /// Lifts the guard first and then closes any open message dialog, so a later Close call
        /// goes through without a prompt.
        /// </summary>
        public void SetCanClose()
        {
            CanClose = true;
            CloseMessageDlg();
        }
        /// <summary>
        /// 关闭消息对话框
        /// </summary>
        public void CloseMessageDlg()
        {
            if (_messageDlg != null)
            {
                MessageDlgClosed = true;
                _messageDlg.Close();
            }
        }
        #endregion


    }
}
