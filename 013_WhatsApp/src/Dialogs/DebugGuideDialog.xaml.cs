/*
 * Drives a debug guide dialog whose text blocks and selection are bound to its own properties,
 * because the constructor sets DataContext to this. StrDialogModelSelect starts as "more". The
 * Model button replaces it with the connected device's manufacturer in lower case, or with "brand"
 * when none is reported. The command sets it from its parameter. Three boolean flags toggle the
 * model, selected and success text, and each raises PropertyChanged. The dialog can open an
 * MtpDialog, and it closes that dialog before running the shared confirmation from BaseDialogEx.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using TS.UI.Presentations;
using WhatsApp.Manager;
using WhatsApp.Helper;
using AppService.Core;
using AppService.Component;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// DebugGuide.xaml 的交互逻辑
    /// </summary>
    public partial class DebugGuideDialog : BaseDialogEx, INotifyPropertyChanged
    {
        #region Model_Guide
        /// <summary>
        /// Model Selected is More
        /// </summary>
        private void More_Guide_Click(object sender, RoutedEventArgs e)
        {
            // Switching back to the general guide hides the selected text and shows both the model
            // and success text.
            IsDialogShowSelectedText = false;
            IsDialogShowModelText = true;
            IsDialogShowSuccessText = true;
            StrDialogModelSelect = "more";
        }

        /// <summary>
        /// Model Selected is Model | Brand
        /// </summary>
        private void Model_Guide_Click(object sender, RoutedEventArgs e)
        {
            IsDialogShowModelText = false;
            IsDialogShowSelectedText = true;

            // When no device info is returned, the selection and the success flag keep their
            // previous values; only the two text flags above change.
            if (ConnectManager.GetInstance().GetCurrentInfo() != null)
            {
                if (ConnectManager.GetInstance().GetCurrentInfo().Manufacture != null)
                {
                    // DialogModelTemplateSelector builds its resource key from the item text, so a
                    // value such as "xiaomi" would be looked up as "xiaomiTemplate" and fall back
                    // to "brandTemplate" if that key is absent.
                    StrDialogModelSelect = ConnectManager.GetInstance().GetCurrentInfo().Manufacture.ToLower();
                    IsDialogShowSuccessText = true;
                }
                else
                {
                    // Without a manufacturer the value "brand" is used and the success text is
                    // hidden.
                    StrDialogModelSelect = "brand";
                    IsDialogShowSuccessText = false;
                }
            }

        }


        #endregion

        #region Model_Option_Click

        private string strDialogModelSelect = string.Empty;



        /// <summary>
        /// Model Selected Item
        /// </summary>
        public string StrDialogModelSelect
        {
            get { return strDialogModelSelect; }
            set 
            { 
                strDialogModelSelect = value;
                OnNotifyPropertyChanged("StrDialogModelSelect");
            }
        }

        /// <summary>
        /// Model ChangeOption
        /// </summary>
        public RelayCommand DialogModelChangeCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand. The parameter p must not
                // be null, since ToString is called on it. Its text becomes the new selection, and
                // all three text flags are turned on.
                return new RelayCommand((p) =>
                {
                    string selectedItem = p.ToString();
                    IsDialogShowModelText = true;
                    IsDialogShowSuccessText = true;

                    if (selectedItem == "more")
                    {
                        IsDialogShowSelectedText = true;
                    }
                    else
                    {
                        IsDialogShowSelectedText = true;
                    }
                    StrDialogModelSelect = p.ToString();

                });
            }
        }

        /// <summary>
        /// Model IsShowText
        /// </summary>
        private bool isDialogShowModelText = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property names are passed as string literals, so they must match the property names
        /// exactly for bindings to update.
        /// </summary>
        protected void OnNotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// More Option or Model|Brand Option Right
        /// </summary>
        public bool IsDialogShowModelText
        {
            get { return this.isDialogShowModelText; }
            set
            {
                this.isDialogShowModelText = value;
                OnNotifyPropertyChanged("IsDialogShowModelText");
            }
        }


        /// <summary>
        /// Model IsCanUse
        /// </summary>
        private bool isDialogShowSuccessText = false;

        /// <summary>
        /// Model IsShowCanUse
        /// </summary>
        public bool IsDialogShowSuccessText
        {
            get { return this.isDialogShowSuccessText; }
            set
            {
                this.isDialogShowSuccessText = value;
                OnNotifyPropertyChanged("IsDialogShowSuccessText");
            }
        }

        /// <summary>
        /// Model IsShowSelected
        /// </summary>
        private bool isDialogShowSelectedText = false;


        /// <summary>
        /// More Option or Model|Brand Option Left
        /// </summary>
        public bool IsDialogShowSelectedText
        {
            get { return this.isDialogShowSelectedText; }
            set
            {
                this.isDialogShowSelectedText = value;
                OnNotifyPropertyChanged("IsDialogShowSelectedText");
            }
        }
        #endregion


        /// <summary>
        /// Held only while the MTP guide is open, so that closing this dialog can close it too; it
        /// is reset to null once ShowDialog returns.
        /// </summary>
        MtpDialog _mtpDialog = null;

       

        #region 显示MTP对话框（打开MTP和小米MTP引导）
        private void btn_MtpShow(object sender, RoutedEventArgs e)
        {
            if (_mtpDialog == null)
            {
                _mtpDialog = new MtpDialog();
            }
            _mtpDialog.Owner = Application.Current.MainWindow;
            _mtpDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _mtpDialog.ShowDialog();
            _mtpDialog = null;

        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public DebugGuideDialog()
        {
            // Defaults are set before InitializeComponent: the "more" state shows the model and
            // success text and hides the selected text.
            StrDialogModelSelect = "more";
            IsDialogShowModelText = true;
            IsDialogShowSuccessText = true;
            // dialog default no show selected text            
            if (StrDialogModelSelect == "more")
            {
                IsDialogShowSelectedText = false;
            }
            else
            {
                IsDialogShowSelectedText = true;
            }    


            InitializeComponent();
            OnLanguageChanged(LanguageHelper.CurrentLanguageName);
            // Bindings resolve against this dialog, so the properties above act as its view model.
            DataContext = this;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void ModernWindow_Closing(object sender, CancelEventArgs e)
        {
            // An open MTP guide is closed first; then the base confirmation runs and may cancel
            // this close.
            if (_mtpDialog != null)
            {
                _mtpDialog.Close();
                _mtpDialog = null;
            }
            ModernWindowClosing(sender, e);
        }

        private void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {

        }



    }
}
