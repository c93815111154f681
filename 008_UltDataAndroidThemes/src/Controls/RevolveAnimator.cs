/*
 * Attached properties that let markup spin any FrameworkElement with an endlessly repeating
 * rotation once IsOpen becomes true. IsOpenChanged starts the animation at once if the element is
 * loaded; otherwise it waits for the Loaded event. StartAnimator reads the other attached values
 * from the same element, installs a fresh RotateTransform and runs a Storyboard on its Angle.
 * Setting IsOpen to false, or the element unloading, removes the transform and with it the visible
 * rotation.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace UltData_Android.Themes.Controls {
    public class RevolveAnimator {
        /// <summary>
        /// From, To and By are nullable, and each is copied as is onto the DoubleAnimation, so a
        /// null value leaves that part of the animation unset.
        /// </summary>
        public static readonly DependencyProperty FromProperty = DependencyProperty.RegisterAttached("From", typeof(double?), typeof(RevolveAnimator), new PropertyMetadata(null));
        public static readonly DependencyProperty ToProperty = DependencyProperty.RegisterAttached("To", typeof(double?), typeof(RevolveAnimator), new PropertyMetadata(null));
        public static readonly DependencyProperty ByProperty = DependencyProperty.RegisterAttached("By", typeof(double?), typeof(RevolveAnimator), new PropertyMetadata(null));
        public static readonly DependencyProperty DurationProperty = DependencyProperty.RegisterAttached("Duration", typeof(Duration), typeof(RevolveAnimator), new PropertyMetadata(new Duration()));

        /// <summary>
        /// X and Y become RenderTransformOrigin, which is relative to the element's size, so the
        /// defaults of 0.5 and 0.5 rotate it about its centre.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.RegisterAttached("X", typeof(double), typeof(RevolveAnimator), new PropertyMetadata(0.5));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.RegisterAttached("Y", typeof(double), typeof(RevolveAnimator), new PropertyMetadata(0.5));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.RegisterAttached("IsOpen", typeof(bool), typeof(RevolveAnimator), new PropertyMetadata(false, IsOpenChanged));

        public static double? GetFrom(DependencyObject dp) {
            return (double?)dp.GetValue(FromProperty);
        }

        public static void SetFrom(DependencyObject dp, double? value) {
            dp.SetValue(FromProperty, value);
        }

        public static double? GetTo(DependencyObject dp) {
            return (double?)dp.GetValue(ToProperty);
        }

        public static void SetTo(DependencyObject dp, double? value) {
            dp.SetValue(ToProperty, value);
        }

        public static double? GetBy(DependencyObject dp) {
            return (double?)dp.GetValue(ByProperty);
        }

        public static void SetBy(DependencyObject dp, double? value) {
            dp.SetValue(ByProperty, value);
        }

        public static Duration GetDuration(DependencyObject dp) {
            return (Duration)dp.GetValue(DurationProperty);
        }

        public static void SetDuration(DependencyObject dp, Duration value) {
            dp.SetValue(DurationProperty, value);
        }

        public static double GetX(DependencyObject dp) {
            return (double)dp.GetValue(XProperty);
        }

        public static void SetX(DependencyObject dp, double value) {
            dp.SetValue(XProperty, value);
        }

        public static double GetY(DependencyObject dp) {
            return (double)dp.GetValue(YProperty);
        }

        public static void SetY(DependencyObject dp, double value) {
            dp.SetValue(YProperty, value);
        }

        public static bool GetIsOpen(DependencyObject dp) {
            return (bool)dp.GetValue(IsOpenProperty);
        }

        public static void SetIsOpen(DependencyObject dp, bool value) {
            dp.SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Runs on every change of IsOpen, so the Loaded and Unloaded handlers are attached only
        /// while it is true.
        /// </summary>
        private static void IsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            FrameworkElement w = (FrameworkElement)d;
            if (w == null)
                return;
            if ((bool)e.NewValue == true) {
                // When the element is already loaded, no Loaded or Unloaded handlers are attached
                // here, so a later unload or reload does not clear or restart the rotation.
                if (w.IsLoaded) {
                    StartAnimator(w);
                }
                else {
                    // Deferred start: StartAnimator needs a loaded element, and each later Loaded
                    // event starts a new animation on a new transform.
                    w.Loaded += new RoutedEventHandler(element_Loaded);
                    w.Unloaded += new RoutedEventHandler(element_Unloaded);
                }
            }
            else {
                // Removing a handler that was never added is a no-op, so this is harmless when the
                // animation was started directly.
                w.Loaded -= new RoutedEventHandler(element_Loaded);
                w.Unloaded -= new RoutedEventHandler(element_Unloaded);
                // Detaching the RotateTransform drops the rotation the storyboard was driving.
                w.RenderTransform = null;
            }
        }

        /// <summary>
        /// Clears the transform on unload; the Loaded handler stays attached, so reloading restarts
        /// the spin.
        /// </summary>
        private static void element_Unloaded(object sender, RoutedEventArgs e) {
            var w = sender as FrameworkElement;
            if (w != null)
                w.RenderTransform = null;
        }

        private static void element_Loaded(object sender, RoutedEventArgs e) {
            var w = sender as FrameworkElement;
            if (w != null)
                StartAnimator(w);
        }

        private static void StartAnimator(FrameworkElement element) {
            // A new RotateTransform is needed because the storyboard's property path reaches
            // RenderTransform.Angle, which only exists on a rotation.
            element.RenderTransform = new RotateTransform();
            element.RenderTransformOrigin = new Point(GetX(element), GetY(element));
            DoubleAnimation animator = new DoubleAnimation();
            animator.From = GetFrom(element);
            animator.To = GetTo(element);
            animator.By = GetBy(element);
            animator.Duration = GetDuration(element);
            Storyboard storyboard = new Storyboard();
            Storyboard.SetTarget(animator, element);
            // The path is resolved against the element, so it animates whatever RotateTransform
            // was assigned just above.
            Storyboard.SetTargetProperty(animator, new PropertyPath("RenderTransform.Angle"));
            // Forever makes the From/To/By cycle repeat until the transform is removed.
            animator.RepeatBehavior = RepeatBehavior.Forever;
            storyboard.Children.Add(animator);
            storyboard.Begin();
        }
    }
}
