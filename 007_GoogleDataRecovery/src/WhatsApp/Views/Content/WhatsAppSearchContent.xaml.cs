/*
 * Search bar and data filter for a WhatsApp session view. A typed keyword goes lowercased to the
 * bound SearchCommand on a button click or Enter. Every text change goes to HightLightCommand, and
 * clearUpSearchedDataEventHandler is raised when the box becomes empty. The combo box maps its
 * three entries to the filter strings all, deleted and exist for ChangeFilterDataCommand. Its item
 * labels are filled on load from the counts of a SessionClassification data context. Searches and
 * filter choices are reported to the analytics manager, and localized strings come from the
 * enclosing BaseView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using AppService;
using AppService.Component;
using AppService.Core;
using TS.UI.Presentations;
using WhatsApp.Models;
using UltData_Android.Themes.Controls;

namespace WhatsApp.Views.Content
{

    /// <summary>
    /// Interaction logic for WhatsAppSearchContent.xaml
    /// </summary>
    public partial class WhatsAppSearchContent : UserControl
    {
        IGAManager _gAManager = null;
        /// <summary>
        /// Public delegate field set by the owner; it is raised only when the search text becomes
        /// empty.
        /// </summary>
        public ClearUpSearchedDataEvent clearUpSearchedDataEventHandler = null;
        BaseView _baseView;
        protected ILog _logger;
        /// <summary>
        /// Reset on each load so the first index-0 selection after a load is not reported; later
        /// ones are.
        /// </summary>
        bool isFirstSelect = true;

        #region Constructors

        public WhatsAppSearchContent()
        {
            _gAManager = IoC.Get<IGAManager>();
            this._logger = AppService.Component.LogManager.GetLog4logger("WhatsAppSearchContent");
            this.InitializeComponent();
            // Initial visibility comes from a global flag; a change of ShowFilter later overrides
            // it.
            if (WhatsApp.Helper.LanguageHelper.IsShowCombox)
                this.cb_change.Visibility = Visibility.Visible;
            else
                this.cb_change.Visibility = Visibility.Collapsed;
        }

        #endregion // Constructors

        #region Properties
        public static readonly DependencyProperty ChangeFilterDataCommandProperty =
            DependencyProperty.Register("ChangeFilterDataCommand",
                typeof(ICommand),
                typeof(WhatsAppSearchContent),
                new PropertyMetadata(null));

        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register("SearchCommand",
                                        typeof(ICommand),
                                        typeof(WhatsAppSearchContent),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty ShowFilterProperty =
            DependencyProperty.Register("ShowFilter",
                                        typeof(bool?),
                                        typeof(WhatsAppSearchContent),
                                        new PropertyMetadata(null, ShowFilterPropertyChanged));

        public static readonly DependencyProperty HightLightCommandProperty =
            DependencyProperty.Register("HightLightCommand",
                                        typeof(ICommand),
                                        typeof(WhatsAppSearchContent),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets whether to filter data by key word
        /// </summary>
        public bool ShowFilter
        {
            get { return (bool)GetValue(ShowFilterProperty); }
            set { SetValue(ShowFilterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command to change filter data
        /// </summary>
        public ICommand ChangeFilterDataCommand
        {
            get { return (ICommand)GetValue(ChangeFilterDataCommandProperty); }
            set { SetValue(ChangeFilterDataCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command to query data
        /// </summary>
        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public ICommand HightLightCommand
        {
            get { return (ICommand)GetValue(HightLightCommandProperty); }
            set { SetValue(HightLightCommandProperty, value); }
        }

        /// <summary>
        /// Runs only when ShowFilter changes, so the visibility set in the constructor stays until
        /// a value is assigned.
        /// </summary>
        private static void ShowFilterPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as WhatsAppSearchContent;
            control.cb_change.Visibility = (bool)args.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion // Properties

        #region Methods

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _logger.Info("Enter GetLanguageString Page---");
            isFirstSelect = true;
            _baseView = VisualTreeHelperEx.GetParentObject<BaseView>(this);


            if (this.DataContext == null)
                this._logger.Info("this DataContext is null---");
            if (!(this.DataContext is SessionClassification))
                this._logger.Info("this DataContext is not SessionClassification---");

            // Each label is a format string with the count in placeholder 0; if the string were
            // "All ({0})" and AllMessageCount 12, the label reads "All (12)". Without a BaseView,
            // the key itself is used as the format.
            if (this.DataContext != null && this.DataContext is SessionClassification)
            {
                var session = this.DataContext as SessionClassification;
                if (session != null)
                {
                    cbItem_all.Content = string.Format(GetLanguageString("scaning_data_show_all_data"), session.AllMessageCount);
                    cbItem_delete.Content = string.Format(GetLanguageString("scaning_data_show_deleted_data"), session.DeletedMessageCount);
                    cbItem_exist.Content = string.Format(GetLanguageString("scaning_data_show_existing_data"), session.ExistMessageCount);
                }
            }

        }

        private void Btn_search_Click(object sender, RoutedEventArgs e)
        {
            _gAManager.AsynSendGAReport("FunctionUse", "Search", "");
            // The keyword is lowercased before it reaches the command; the else branch passes a
            // null text unchanged.
            if (tb_searchKey.Text != null)
                SearchCommand?.Execute(tb_searchKey.Text.ToLower());
            else
                SearchCommand?.Execute(tb_searchKey.Text);
        }

        private void Tb_searchKey_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter repeats the button's search path, including the analytics report.
            if (e.Key == Key.Return)
            {
                _gAManager.AsynSendGAReport("FunctionUse", "Search", "");
                if (tb_searchKey.Text != null)
                    this.SearchCommand?.Execute(tb_searchKey.Text.ToLower());
                else
                    SearchCommand?.Execute(tb_searchKey.Text);
            }
        }

        private void Cb_change_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is all, 1 is deleted, and any other index, including -1 when nothing is
            // selected, falls to exist.
            if (cb_change.SelectedIndex == 0)
            {
                // Only the report is skipped for the first index-0 selection; the filter command
                // still runs.
                if (isFirstSelect)
                    isFirstSelect = false;
                else
                    _gAManager.AsynSendGAReport("FunctionUse", "Droplist", "AllData");
                ChangeFilterDataCommand?.Execute("all");
            }
            else if (cb_change.SelectedIndex == 1)
            {
                _gAManager.AsynSendGAReport("FunctionUse", "Droplist", "DeletedData");
                ChangeFilterDataCommand?.Execute("deleted");
            }
            else
            {
                _gAManager.AsynSendGAReport("FunctionUse", "Droplist", "ExistingData");
                ChangeFilterDataCommand?.Execute("exist");
            }
        }

        public void Cb_change_ResetSelection()
        {                      
            // Reruns the handler with the current index so the filter command fires again; sender
            // and args are unused, so nulls are accepted.
            Cb_change_SelectionChanged(null,null);
        }

        public void Tb_searchKey_CleanUp()
        {
            tb_searchKey.Text = "";
            // Setting the text raises TextChanged first when it was not already empty, so the
            // clear event and highlight run before this empty search.
            SearchCommand?.Execute(tb_searchKey.Text);
        }


        private void Tb_searchKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(tb_searchKey.Text))
            {
                // Fires only for empty text, so the args always carry an empty string.
                if ((object)clearUpSearchedDataEventHandler != null)
                {
                    ClearUpSearchedDataEventArgs arg = new ClearUpSearchedDataEventArgs();
                    arg.text = tb_searchKey.Text;
                    clearUpSearchedDataEventHandler(sender, arg);
                }
            }
            // Runs on every change, so the command also receives the empty string.
            HightLightCommand?.Execute(tb_searchKey.Text);
        }

        #endregion // Methods


        private string GetLanguageString(string key)
        {
            var str = key;
            if (_baseView != null)
                str = _baseView.GetRDString(key);

            return str;
        }

        private void Tb_searchKey_LostFocus(object sender, RoutedEventArgs e)
        {
            // Each focus loss arms a one-shot PreviewMouseUp handler, so the next click back into
            // the box is caught.
            this.tb_searchKey.PreviewMouseUp += Tb_searchKey_PreviewMouseDown;
        }

        private void Tb_searchKey_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //设置光标指针
            TextBox textBox = sender as TextBox;
            // The caret goes after the last character, e.g. index 5 for "hello", with nothing
            // selected.
            textBox.SelectionStart = textBox.Text.Length;
            textBox.SelectionLength = 0;
            this.tb_searchKey.PreviewMouseUp -= Tb_searchKey_PreviewMouseDown;//取消捕获事件，否则可能会在全选后取消全选。
        }
    }

    /// <summary>
    /// Carries the search box text at the moment it became empty.
    /// </summary>
    public class ClearUpSearchedDataEventArgs : EventArgs
    {
        /// <summary>
        /// Public field that defaults to an empty string; it is set before the event is raised.
        /// </summary>
        public string text = string.Empty;
    }
}
