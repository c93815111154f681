/*
 * Shows one backup stage as a name, description, image and status-driven spinner. Setting Status
 * runs StatusPropertyChangedCallback, which first resets the name's brush. For Execute it then
 * starts the ProgressStatus rotation and colours the name green; for Successed it stops the
 * rotation and colours the name dark grey. Other states change nothing further. The rotation
 * storyboard is built on Loaded or lazily by BeginRotate, and starting and stopping it are queued
 * through DispatcherHelper.CheckBeginInvokeOnUI. The control is its own DataContext so its XAML
 * binds to these properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using BackupWhatsApp = WhatsApp.Models.BackupWhatsApp;
using WhatsApp.Helper;
using System.ComponentModel;


namespace WhatsApp.Controls
{
	/// <summary>
	/// ProgressIndicationControl.xaml 的交互逻辑
	/// </summary>
	public partial class ProgressIndicationControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Null until InitRotate runs; StopRotate does nothing while it is null, and BeginRotate
		/// builds it first.
		/// </summary>
		private Storyboard storyboard;
        /// <summary>
        /// The name text's brush as captured on Loaded; SetDefaultBrush acts only once this is set.
        /// </summary>
        private Brush _defaultBrush;
		public static readonly DependencyProperty ImageDataProperty = DependencyProperty.Register(
			"ImageData",
			typeof(System.Windows.Media.Imaging.BitmapImage),
			typeof(ProgressIndicationControl)
			);

		/// <summary>
		/// Its change callback, not the CLR setter, drives the spinner and colours, so bindings
		/// that set the value directly still update the visuals.
		/// </summary>
		public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
			"Status",
			typeof(BackupWhatsApp.BackupingStageStatus),
			typeof(ProgressIndicationControl),
            new PropertyMetadata(StatusPropertyChangedCallback)
			);

		public static readonly DependencyProperty ProgressNameProperty = DependencyProperty.Register(
			"ProgressName",
			typeof(string),
			typeof(ProgressIndicationControl)
			);

		public static readonly DependencyProperty ProgressDescriptionProperty = DependencyProperty.Register(
			"ProgressDescription",
			typeof(string),
			typeof(ProgressIndicationControl)
			);



		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public ProgressIndicationControl()
		{
			InitializeComponent();
			this.DataContext = this;
		}

		public System.Windows.Media.Imaging.BitmapImage ImageData
		{
			get { return (System.Windows.Media.Imaging.BitmapImage)GetValue(ImageDataProperty); }
			set { SetValue(ImageDataProperty, value); }
		}

		public BackupWhatsApp.BackupingStageStatus Status
		{
			get { return (BackupWhatsApp.BackupingStageStatus)GetValue(StatusProperty); }
			set
			{
				SetValue(StatusProperty, value);
				OnPropertyChanged("Status");
			}
		}

		public string ProgressName
		{
			get { return (string)GetValue(ProgressNameProperty); }
			set { SetValue(ProgressNameProperty, value); }
		}

		public string ProgressDescription
		{
			get { return (string)GetValue(ProgressDescriptionProperty); }
			set { SetValue(ProgressDescriptionProperty, value); }
		}



		private void InitRotate()
		{
			storyboard = new Storyboard();
			DoubleAnimation db = new DoubleAnimation();
			RotateTransform rt = new RotateTransform();
			// A fresh RotateTransform gives the animation a real Angle to target through
			// RenderTransform.Angle.
			ProgressStatus.RenderTransform = rt;

			storyboard.RepeatBehavior = RepeatBehavior.Forever;
			// With 2 s per turn below, a SpeedRatio of 2 makes one full turn per second, repeating
			// until stopped.
			storyboard.SpeedRatio = 2;

			db.From = 0;
			db.To = 360;
			db.Duration = new Duration(new TimeSpan(0, 0, 2));//旋转一周需要的时间

			Storyboard.SetTarget(db, ProgressStatus);
			Storyboard.SetTargetProperty(db, new PropertyPath("RenderTransform.Angle"));
			storyboard.Children.Add(db);
		}

		public void BeginRotate()
		{
			if (storyboard == null)
			{
				InitRotate();
			}
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				// Passing true makes the storyboard controllable, which Stop(ProgressStatus) needs
				// in order to halt it later.
				storyboard.Begin(ProgressStatus, true);
			});
		}

		public void StopRotate()
		{
			if (storyboard == null)
			{
				return;
			}

			DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				storyboard.Stop(ProgressStatus);
			});
		}

        public void SetDefaultBrush()
        {
            if (_defaultBrush != null)
            {
                // Resets to the control's own Foreground, so a Status other than Execute or
                // Successed leaves the name in that brush.
                tb_ProgressName.Foreground = this.Foreground;
            }
        }
 

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			InitRotate();
            _defaultBrush = tb_ProgressName.Foreground;

		}

		private void UserControl_UnLoaded(object sender, RoutedEventArgs e)
		{
		}


		public static void StatusPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var progressControl = d as ProgressIndicationControl;
            progressControl.SetDefaultBrush();

			var status = (BackupWhatsApp.BackupingStageStatus)e.NewValue;
			
			if (status == BackupWhatsApp.BackupingStageStatus.Execute)
			{
				progressControl.BeginRotate();
                System.Windows.Media.Color green = System.Windows.Media.Color.FromRgb(48, 191, 120);
                progressControl.tb_ProgressName.Foreground = new System.Windows.Media.SolidColorBrush(green);
			}
			else if (status == BackupWhatsApp.BackupingStageStatus.Successed)
			{
				progressControl.StopRotate();
				System.Windows.Media.Color black = System.Windows.Media.Color.FromRgb(51, 51, 51);
				progressControl.tb_ProgressName.Foreground = new System.Windows.Media.SolidColorBrush(black);
			}
		}
	}
}
