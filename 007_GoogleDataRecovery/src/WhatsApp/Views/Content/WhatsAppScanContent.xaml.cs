/*
 * Scan-progress panel that copies three bound values onto named child controls. ProgressValue
 * becomes the progress bar value and a percent label, RemainTime becomes a time text, and Stopping
 * toggles the stop button and the notice text. Clicking stop disables the button and runs the
 * bound StopCommand. Notice texts come from the enclosing BaseView's string lookup, which is found
 * on load, and they are refreshed on language changes while the control is loaded.
 */
using AppService;
using AppService.Component;
using AppService.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.Common;
using TS.UI;
using TS.UI.Presentations;
using UltData_Android.Themes.Controls;
using WhatsApp.Helper;
using WhatsApp.ViewModels;

namespace WhatsApp.Views.Content
{
	/// <summary>
	/// Interaction logic for WhatsAppScanContent.xaml
	/// </summary>
	public partial class WhatsAppScanContent : UserControl
	{
        /// <summary>
        /// Set on load; until then GetLanguageString returns the key itself.
        /// </summary>
        BaseView _baseView;

		#region Constructors

		public WhatsAppScanContent()
		{
			this.InitializeComponent();
		}

		#endregion // Constructors

        #region Properties

        /// <summary>
        /// The change callback, not a binding, pushes the value into PART_PB and Progress_txt.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register(
                "ProgressValue",
                typeof(double),
                typeof(WhatsAppScanContent),
                new PropertyMetadata((double)0, OnProgressValuePropertyChanged));

        public static readonly DependencyProperty RemainTimeProperty =
            DependencyProperty.Register("RemainTime",
                                typeof(TimeSpan),
                                typeof(WhatsAppScanContent),
                                new PropertyMetadata(new TimeSpan(), OnRemainTimePropertyChanged));

        public static readonly DependencyProperty StopCommandProperty =
            DependencyProperty.Register("StopCommand",
                                        typeof(ICommand),
                                        typeof(WhatsAppScanContent), new PropertyMetadata(null));
        /// <summary>
        /// WPF does not raise the change callback for the default false, so this callback first
        /// runs when Stopping changes; the language handler also sets the same notice text.
        /// </summary>
        public static readonly DependencyProperty StoppingProperty =
            DependencyProperty.Register("Stopping",
                                        typeof(bool),
                                        typeof(WhatsAppScanContent),
                                        new PropertyMetadata(false, OnStoppingPropertyChanged));

		public bool Stopping
		{
			get { return (bool)GetValue(StoppingProperty); }
			set { SetValue(StoppingProperty, value); }
		}

        public ICommand StopCommand
        {
            get { return (ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }

		public double ProgressValue
		{
			get { return (double)GetValue(ProgressValueProperty); }
			set { SetValue(ProgressValueProperty, value); }
		}

		public static void OnStoppingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			WhatsAppScanContent control = obj as WhatsAppScanContent;
			if (control != null)
			{
				bool value = (bool)args.NewValue;
				if (value == true)
				{
					control.btn_stop.IsEnabled = false;   // Disable stop button when is stoping process
                    control.tb_notify.Text = control.GetLanguageString("whatsapp_stoping_waiting");
				}
				else
				{
					control.btn_stop.IsEnabled = true;
                    control.tb_notify.Text = control.GetLanguageString("scaning_data_show_loading");
				}
			}
		}

		public static void OnProgressValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
            // Any conversion or UI failure is swallowed, and the previous values stay shown.
            try
            {
                WhatsAppScanContent control = obj as WhatsAppScanContent;
                if (control != null)
                {
                    // The label reads back PART_PB.Value rather than the new value, then rounds it
                    // to two decimals, e.g. 37.456 is shown as 37.46%.
                    control.PART_PB.Value = Convert.ToDouble(args.NewValue);
                    control.Progress_txt.Text = Math.Round(control.PART_PB.Value, 2).ToString() + "%";
                }
            }
            catch (Exception)
            {

            }
            
		}

		public TimeSpan RemainTime
		{
			get { return (TimeSpan)GetValue(RemainTimeProperty); }
			set { SetValue(RemainTimeProperty, value); }
		}

		public static void OnRemainTimePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			WhatsAppScanContent control = obj as WhatsAppScanContent;
			if (control != null)
			{
				TimeSpan timeInfo = (TimeSpan)args.NewValue;
                control.tb_remainTime.Text = timeInfo.ToString("T");
			}
		}

        #endregion // Properties

        private void Btn_stop_Click(object sender, RoutedEventArgs e)
        {
            // Disabled at once so repeated clicks cannot run the command twice; it is enabled
            // again when Stopping changes to false.
            btn_stop.IsEnabled = false;
            StopCommand?.Execute(this);
        }

        /// <summary>
        /// Falls back to the key when no BaseView ancestor was found, so some text is still shown.
        /// </summary>
        public string GetLanguageString(string key)
        {
            var str = key;
            if (_baseView != null)
                str = _baseView.GetRDString(key);

            return str;
        }

        private AppService.Component.ILanguageService _languageSer = null;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The parent lookup runs on each load, because the visual tree is only in place once
            // the control is loaded.
            _baseView = VisualTreeHelperEx.GetParentObject<BaseView>(this);
            _languageSer = IoC.Get<AppService.Component.ILanguageService>();
            if (_languageSer != null)
            {
                // Subscribes on each load and unsubscribes in the unloaded handler; the two must
                // stay paired, or the service keeps calling this control.
                _languageSer.LanguageChangedEvent += LanguageChangedEventHandler;
            }
        }

        public void LanguageChangedEventHandler(object sender, LanguageChangedEventArgs args)
        {
            if (Stopping == true)
            {
                tb_notify.Text = GetLanguageString("whatsapp_stoping_waiting");
            }
            else
            {
                tb_notify.Text = GetLanguageString("scaning_data_show_loading");
            }
        }

        private void UserControl_unLoaded(object sender, RoutedEventArgs e)
        {
            if (_languageSer != null)
            {
                _languageSer.LanguageChangedEvent -= LanguageChangedEventHandler;
            }
        }
    }
}
