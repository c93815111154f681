/*
 * Code-behind for one chat bubble that shows a single message and its time. The DataContext is
 * expected to be a SelecteMessageDetail; on load it sets the bubble side, the time text and the
 * content template. Font metrics computed at initialization set the text's line height and a
 * twelve-line cap, which the load handler uses to flag long text for the read-more link. Copying
 * the text needs a registered product, otherwise the register dialog opens.
 */
namespace GoogleDataRecovery.Views
{
    using AppService;
    using AppService.Component;
    using AppService.Core;
    using CommonRegister.Helpers;
    using GoogleDataRecovery.Controls;
    using GoogleDataRecovery.Dialogs;
    using GoogleDataRecovery.Models;
    using RegisterAndLog.AttributesExecute;
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using TS.UI.Presentations;

    public partial class MessagesControl : UserControl
    {
        /// <summary>
        /// Identifier string for the bubble, default null; no handler here reacts to it.
        /// </summary>
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(MessagesControl), new PropertyMetadata(null));

        public string Key
        {
            get
            {
                return (string)this.GetValue(KeyProperty);
            }
            set
            {
                this.SetValue(KeyProperty, value);
            }
        }

        /// <summary>
        /// Only the exact value "deleteddeleteddeleted" does anything: it turns the foreground red.
        /// Nothing sets the color back if the value changes later.
        /// </summary>
        public static readonly DependencyProperty IsDeletedProperty = DependencyProperty.Register("IsDeleted", typeof(string), typeof(MessagesControl), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnIsDeletedPropertyChanged)));
        public string IsDeleted
        {
            get
            {
                return (string)this.GetValue(IsDeletedProperty);
            }
            set
            {
                this.SetValue(IsDeletedProperty, value);
            }

        }

        /// <summary>
        /// Plain flags, both defaulting to false; no code in this class reads them.
        /// </summary>
        public static readonly DependencyProperty IsCompletedProperty = DependencyProperty.Register("IsCompleted", typeof(bool), typeof(MessagesControl), new PropertyMetadata(false));
        public bool IsCompleted
        {
            get
            {
                return (bool)this.GetValue(IsCompletedProperty);
            }
            set
            {
                this.SetValue(IsCompletedProperty, value);
            }
        }

        public static readonly DependencyProperty IsRegisterProperty = DependencyProperty.Register("IsRegister", typeof(bool), typeof(MessagesControl), new PropertyMetadata(false));
        public bool IsRegister
        {
            get
            {
                return (bool)this.GetValue(IsRegisterProperty);
            }
            set
            {
                this.SetValue(IsRegisterProperty, value);
            }
        }

        private static void OnIsDeletedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue != null)
            {
                MessagesControl messagesControl = sender as MessagesControl;
                if (args.NewValue.ToString() == "deleteddeleteddeleted")
                {
                    messagesControl.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }

        /// <summary>
        /// Nearest BaseView ancestor, looked up once on first load and kept for later loads.
        /// </summary>
        private BaseView _baseView;

        public MessagesControl()
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// Opens the full text in a modal dialog centered on the main window, passing the message
        /// text through Tag and the same DataContext.
        /// </summary>
        private void Hyperlink_ReadMore_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as SelecteMessageDetail;
            AppService.Component.WindowManager.ShowDialog(new LongTextDetailDialog() { DataContext = this.DataContext, Tag = vm.MessageContentText, Owner = System.Windows.Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }

        /// <summary>
        /// Relies on Initialized having set LineHeight first: text at least eleven lines tall is
        /// near the twelve-line MaxHeight, so it is flagged as long.
        /// </summary>
        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            if (tb.ActualHeight >= tb.LineHeight * 11)
            {
                tb.IsLongText = true;
            }
        }

        /// <summary>
        /// Derives a pixel line height from GDI+ metrics: ascent in design units times font size
        /// over em height, floored, plus 8. For a 14-pixel font with ascent 1854 of 2048 units: 14
        /// * 1854 / 2048 = 12.67, floor 12, line height 20, MaxHeight 240.
        /// </summary>
        private void Tb_content_Initialized(object sender, EventArgs e)
        {
            HighlightTextBlock tb = sender as HighlightTextBlock;
            if (tb != null)
            {
                System.Drawing.FontFamily ff = new System.Drawing.FontFamily(tb.FontFamily.ToString());
                // Convert.ToInt64 rounds the WPF font size to a whole number before building the
                // GDI+ font.
                System.Drawing.Font font = new System.Drawing.Font(ff, Convert.ToInt64(tb.FontSize), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                int height = ff.GetCellAscent(System.Drawing.FontStyle.Regular);
                float lineSpace = font.Size * height / ff.GetEmHeight(System.Drawing.FontStyle.Regular);
                tb.LineHeight = System.Math.Floor(lineSpace) + 8;
                tb.MaxHeight = tb.LineHeight * 12;
            }

        }

        /// <summary>
        /// Keeps the bubble at no more than 60% of the control's width; a 500-pixel-wide control
        /// caps it at 300.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                this.PART_GD.MaxWidth = e.NewSize.Width * 0.6;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (Execute.InDesignMode)
            {
                return;
            }
            // A reload, such as after moving in the visual tree, does not repeat the parent search
            // once it has found a BaseView.
            if (this._baseView == null)
            {
                _baseView = VisualTreeHelperEx.GetParentObject<BaseView>(this);
            }

            var vm = this.DataContext as SelecteMessageDetail;
            if (vm != null)
            {
                this.PART_Content.DataContext = vm;
                this.PART_EXPORT_TIPS_TEXT_Changed(vm);
                // Messages sent by the user sit on the right, others on the left.
                this.PART_GD.HorizontalAlignment = vm.MessageIsFromMeBol ? System.Windows.HorizontalAlignment.Right : System.Windows.HorizontalAlignment.Left;
                DateTime time = new DateTime();
                // A parsable time is shown in a fixed year/month/day 24-hour format; otherwise the
                // raw text is shown unchanged.
                if (DateTime.TryParse(vm.MessageTime, out time))
                {
                    this.PART_Time.Text = time.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else
                {
                    this.PART_Time.Text = vm.MessageTime;
                }
                this.PART_Content.ContentTemplate = this.TryFindResource("WeChat_Text") as DataTemplate;
            }
        }

        private void PART_EXPORT_TIPS_TEXT_Changed(SelecteMessageDetail data)
        {
            if (data != null)
            {
                this.PART_EXPORT_TIPS.Text = Components.LanSer.GetString("scaning_tooltips_copy");
            }

        }

        /// <summary>
        /// Copies the message text to the clipboard only for a registered product; otherwise opens
        /// the register dialog with the current UI culture and app name.
        /// </summary>
        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            if (RegisterHelper.IsRegsitered())
            {
                System.Windows.Clipboard.SetDataObject((this.DataContext as SelecteMessageDetail).MessageContentText);
            }
            else
            {
                RegisterHelper.ShowReigster(IoC.Get<ILanguageService>().CurrentInfo.Culture, TSApplication.appConfig.Name, System.Windows.Application.Current.MainWindow);
            }
        }
    }
}
