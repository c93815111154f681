/*
 * Shows a given text in a dialog and lets the user copy it to the clipboard. The text is held from
 * construction until the content control loads, and the dialog's Tag, when set, is passed on as
 * the control's Key.
 */
using System.Windows;
using System.Windows.Input;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// MoreTextDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MoreTextDetailDialog
    {
        private string strTxt = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="showTxt">显示内容</param>
        public MoreTextDetailDialog(string showTxt)
        {
            strTxt = showTxt;
            this.InitializeComponent();
        }

        private void Btn_copy_Click(object sender, RoutedEventArgs e)
        {
            // Copies what the control currently displays, not the text given to the constructor.
            Clipboard.SetDataObject(tb_content.DisplayText);
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Tag != null)
            {
                this.tb_content.Key = this.Tag.ToString();
            }
            if (!string.IsNullOrEmpty(strTxt))
            {
                this.tb_content.DisplayText = strTxt;
            }
        }        
    }
}
