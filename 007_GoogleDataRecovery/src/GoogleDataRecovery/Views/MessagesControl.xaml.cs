/*
 * Code-behind for one chat message bubble whose DataContext is a SelecteMessageDetail. On load it
 * passes that data to the content presenter and aligns the bubble right for the user's own
 * messages and left otherwise. It also reformats the timestamp and applies the "WeChat_Text"
 * template. When the text block initializes, its line height and a twelve-line height cap are
 * worked out from a System.Drawing font. On load, text of eleven lines or more is flagged as long,
 * and the read-more link shows the full text in a dialog. The copy button copies the message only
 * when the registration check passes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using GoogleDataRecovery.Controls;
using GoogleDataRecovery.Dialogs;
using GoogleDataRecovery.Models;
using TS.UI.Presentations;
using UltData_Android.Helper;

namespace GoogleDataRecovery.Views
{
    /// <summary>
    /// MessagesControl.xaml 的交互逻辑
    /// </summary>
    public partial class MessagesControl
    {
        /// <summary>
        /// 绑定BaseView ,这里面放着各种按钮等命令
        /// </summary>
        private BaseView _baseView;



        #region 构造函数

        /// <summary>
        /// Only builds the XAML tree. All data-dependent setup waits for the Loaded handler, when
        /// DataContext is available.
        /// </summary>
        public MessagesControl()
        {
            InitializeComponent();
        }


        #endregion

        #region "依赖项属性"
        /// <summary>
        /// Key
        /// </summary>
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register(nameof(Key), typeof(string), typeof(MessagesControl), new PropertyMetadata(null));
        /// <summary>
        /// Key
        /// </summary>
        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }
        /// <summary>
        /// IsDeleted
        /// </summary>
        public static readonly DependencyProperty IsDeletedProperty = DependencyProperty.Register(nameof(IsDeleted), typeof(string), typeof(MessagesControl), new PropertyMetadata(string.Empty, OnIsDeletedPropertyChanged));
        /// <summary>
        /// These flags default to false and have no change callback, so setting them only affects
        /// whatever binds to them.
        /// </summary>
        public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register(nameof(IsCompleted), typeof(bool), typeof(MessagesControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsRegisterProperty = DependencyProperty.Register(nameof(IsRegister), typeof(bool), typeof(MessagesControl), new PropertyMetadata(false));

        /// <summary>
        /// IsRegister
        /// </summary>
        public bool IsRegister
        {
            get { return (bool)GetValue(IsRegisterProperty); }
            set { SetValue(IsRegisterProperty, value); }
        }
        /// <summary>
        /// IsDeleted
        /// </summary>
        public string IsDeleted
        {
            get { return (string)GetValue(IsDeletedProperty); }
            set { SetValue(IsDeletedProperty, value); }
        }
        /// <summary>
        /// IsCompleted
        /// </summary>
        public bool IsCompleted
        {
            get { return (bool)GetValue(IsCompletedProperty); }
            set { SetValue(IsCompletedProperty, value); }
        }
        #endregion






        #region "属性通知"
        /// <summary>
        /// 属性通知 IsDeleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        static void OnIsDeletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The default value is an empty string, which never matches the marker below, so a new
            // control keeps its normal foreground.
            if (args.NewValue != null)
            {
                MessagesControl thisMd = (sender as MessagesControl);
                // Only this exact string turns the text red. Any other value leaves the foreground
                // as it already is.
                if (args.NewValue.ToString() == "deleteddeleteddeleted")
                {
                    thisMd.Foreground = new SolidColorBrush(Colors.Red);
                }
            }

        }
        #endregion


        /// <summary>
        /// 显示阅读全文！
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the same DataContext plus the message text in Tag. It opens modally,
            // centered over the main window.
            SelecteMessageDetail selecteMessage = DataContext as SelecteMessageDetail;
            LongTextDetailDialog dialog = new LongTextDetailDialog();
            dialog.DataContext = DataContext;
            dialog.Tag = selecteMessage.MessageContentText;
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            WindowManager.ShowDialog(dialog);
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock textBlock = sender as HighlightTextBlock;
            // ActualHeight cannot exceed MaxHeight, which the Initialized handler sets to twelve
            // lines. The long-text flag is therefore set at eleven lines, before the cap is
            // reached.
            if (textBlock.ActualHeight >= textBlock.LineHeight * 11)
            {
                textBlock.IsLongText = true;
            }
        }

        /// <summary>
        /// Initialized fires before Loaded, so LineHeight and MaxHeight are set here before
        /// Tb_content_Loaded compares against them.
        /// </summary>
        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            HighlightTextBlock textBlock = sender as HighlightTextBlock;
            if (textBlock != null)
            {
                System.Drawing.FontFamily fontFamily = new System.Drawing.FontFamily(textBlock.FontFamily.ToString());
                // Convert.ToInt64 rounds the WPF font size to a whole number of pixels before the
                // GDI+ font is created.
                System.Drawing.Font font = new System.Drawing.Font(fontFamily, Convert.ToInt64(textBlock.FontSize), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                int lineAscent = fontFamily.GetCellAscent(System.Drawing.FontStyle.Regular);
                // The ascent is scaled from design units to pixels. For example, with an ascent of
                // 90% of the em height and size 14: 12.6 floors to 12, plus 8 gives a LineHeight
                // of 20 and a MaxHeight of 240, so text counts as long from 220 pixels.
                float emSize = (font.Size * lineAscent) / fontFamily.GetEmHeight(System.Drawing.FontStyle.Regular);
                textBlock.LineHeight = (Math.Floor(emSize)) + 8;
                textBlock.MaxHeight = textBlock.LineHeight * 12;
            }
        }

        /// <summary>
        /// 每次窗体尺寸变化都需要调整，保证气泡最大的位置不超过　遮挡右边按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                // The bubble may use at most 60% of the control's width. A 1000-pixel-wide
                // control, for example, caps it at 600.
                this.PART_GD.MaxWidth = e.NewSize.Width * 0.6;
            }
        }
        /// <summary>
        /// 每次加载都要重新设置DataTemplate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no real data or parent view, so setup is skipped.
            if (Execute.InDesignMode)
            {
                return;
            }

            if (_baseView == null)
            {
                // The parent BaseView is looked up only once and kept for later loads.
                _baseView = TS.UI.Presentations.VisualTreeHelperEx.GetParentObject<BaseView>(this);
            }
            SelecteMessageDetail data = DataContext as SelecteMessageDetail;
            if (data != null)
            {
                this.PART_Content.DataContext = data;
                PART_EXPORT_TIPS_TEXT_Changed(data);
                this.PART_GD.HorizontalAlignment = data.MessageIsFromMeBol ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                //格式化日期格式为  "yyyy/MM/dd HH:mm:ss"
                DateTime mssageTime;
                // Parsing uses the current culture. If it fails, the raw string is shown
                // unchanged.
                if (DateTime.TryParse(data.MessageTime, out mssageTime))
                {
                    PART_Time.Text = mssageTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else { PART_Time.Text = data.MessageTime; }


                // The template is applied after the content's DataContext is set, so its bindings
                // resolve against the message.
                this.PART_Content.ContentTemplate = this.TryFindResource("WeChat_Text") as DataTemplate;

            }
        }
        /// <summary>
        /// 设置提示文字为“复制”
        /// </summary>
        /// <param name="data"></param>
        private void PART_EXPORT_TIPS_TEXT_Changed(SelecteMessageDetail data)
        {
            if (data != null)
            {
                // The tooltip text comes from the language service under the copy key.
                PART_EXPORT_TIPS.Text = AppService.Component.Components.LanSer.GetString("scaning_tooltips_copy");
            }
        }
        /// <summary>
        /// 弹出聊天记录选择窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            bool isRegValid = false;
            // Copying is allowed only when this registration check succeeds. The description it
            // returns is not used here.
            if (ComRegisterHelper.CanUseFeatureAccountCenterV3(out var desc1))
            {
                isRegValid = true;
            }
            if (isRegValid)
            {
                SelecteMessageDetail data = DataContext as SelecteMessageDetail;
                Clipboard.SetDataObject(data.MessageContentText);

            }
            else
            {
                ILanguageService LanSer = IoC.Get<ILanguageService>();

                // Users who fail the check are sent to the account center instead, and nothing is
                // copied.
                ComRegisterHelper.AccountCenter("");
            }
        }
    }
}
