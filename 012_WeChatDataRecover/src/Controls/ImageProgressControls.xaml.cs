/*
 * A WPF user control that shows an image, a name, a description and a tri-state Status, and spins
 * the ImageStatus element while Status is false. Changing Status calls a static callback that
 * first resets the name text's brush, then either starts the rotation and paints the name green,
 * or stops it and paints the name dark gray. The rotation storyboard and its RotateTransform are
 * built once, on Loaded or on the first BeginRotate, and shared by the start and stop methods.
 * Both are queued through AppService.Core.Execute.UIThreadBeginInvoke.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WeChatDataRecover.Controls
{
    public partial class ImageProgressControls : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public static readonly DependencyProperty ImageDataProperty =
            DependencyProperty.Register("ImageData", typeof(BitmapImage), typeof(ImageProgressControls));

        public BitmapImage ImageData
        {
            get { return (BitmapImage)GetValue(ImageDataProperty); }
            set { SetValue(ImageDataProperty, value); }
        }

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(bool?), typeof(ImageProgressControls), new PropertyMetadata(StatusPropertyChangedCallback));

        public bool? Status
        {
            get { return (bool?)GetValue(StatusProperty); }
            // Bindings and SetValue calls write the dependency property directly, so
            // PropertyChanged fires only when code assigns through this CLR setter, while the
            // static callback runs on every value change.
            set 
            {
                SetValue(StatusProperty, value);
                OnPropertyChanged("Status");
            }
        }

        static private void StatusPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ImageProgressControls).SetDefaultBrush();
            // A nullable comparison with false is true only for false, so both null and true take
            // the else branch: null stops the spin and shows the gray text just as true does.
            if (((bool?)e.NewValue) == false)
            {
                //如果是加载中，则开动画
                (d as ImageProgressControls).BeginRotate();

                (d as ImageProgressControls).tb_ProgressName.Foreground = (Brush)new SolidColorBrush(Color.FromRgb(48,191,120));
            }
            else
            {
                //结束动画
                (d as ImageProgressControls).StopRotate();

                (d as ImageProgressControls).tb_ProgressName.Foreground = (Brush)new SolidColorBrush(Color.FromRgb(51,51,51));
            }
        }

        public static readonly DependencyProperty ProgressNameProperty =
            DependencyProperty.Register("ProgressName", typeof(string), typeof(ImageProgressControls));

        public string ProgressName
        {
            get { return (string)GetValue(ProgressNameProperty); }
            set { SetValue(ProgressNameProperty, value); }
        }

        public static readonly DependencyProperty ProgressDescriptionProperty =
            DependencyProperty.Register("ProgressDescription", typeof(string), typeof(ImageProgressControls));

        public string ProgressDescription
        {
            get { return (string)GetValue(ProgressDescriptionProperty); }
            set { SetValue(ProgressDescriptionProperty, value); }
        }

        public ImageProgressControls()
        {
            this.InitializeComponent();
            // Bindings with no explicit source then resolve against this control's own dependency
            // properties.
            this.DataContext = this;

        }

        Storyboard storyboard;
        /// <summary>
        /// 添加旋转动画
        /// </summary>
        private void InitRotate()
        {
            storyboard = new Storyboard();
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            RotateTransform rotateTransform = new RotateTransform();
            // This replaces any existing transform on ImageStatus, so the property path below
            // always finds a RotateTransform with an Angle.
            ImageStatus.RenderTransform = rotateTransform;
            storyboard.RepeatBehavior = RepeatBehavior.Forever;
            // With a 2 second 0 to 360 duration and a speed ratio of 2, the image makes one full
            // turn per second.
            storyboard.SpeedRatio = 2;
            doubleAnimation.From = 0;
            doubleAnimation.To = 360;
            doubleAnimation.Duration = new Duration(new TimeSpan(0, 0, 2));
            Storyboard.SetTarget(doubleAnimation, ImageStatus);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("RenderTransform.Angle"));
            storyboard.Children.Add(doubleAnimation);
        }

        public void BeginRotate()
        {
            if (storyboard == null)
            {
                InitRotate();
            }
            AppService.Core.Execute.UIThreadBeginInvoke(() =>
            {
                // Passing true makes the storyboard controllable for ImageStatus, which the Stop
                // call in StopRotate needs in order to halt it.
                storyboard.Begin(ImageStatus, true);
            });

        }

        public void StopRotate()
        {
            AppService.Core.Execute.UIThreadBeginInvoke(() =>
            {
                // If the storyboard was never built, the null-conditional makes this do nothing.
                storyboard?.Stop(ImageStatus);
            });
        }

        public void SetDefaultBrush()
        {
            // Until Loaded has captured a brush, this leaves the text color unchanged.
            if (_defaultBrush != null)
            {
                tb_ProgressName.Foreground = this.Foreground;
            }
        }
        /// <summary>
        /// Holds the name text's foreground as it was at Loaded; it stays null before then.
        /// </summary>
        Brush _defaultBrush;
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The storyboard and transform are built once, here or by an earlier BeginRotate.
            if (storyboard == null)
            {
                InitRotate();
            }
            // Captured after any Status callback that ran before loading, so it may already be one
            // of the status colors.
            _defaultBrush = tb_ProgressName.Foreground;
        }

        private void UserControl_UnLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
