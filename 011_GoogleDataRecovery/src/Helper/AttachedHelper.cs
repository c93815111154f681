/*
 * Declares a set of WPF attached properties owned by AttachedHelper, so that styles and templates
 * can carry extra per-element values such as corner radii, state brushes, icons, sizes, flags and
 * strings on any element. Each value is a static DependencyProperty registered with
 * RegisterAttached, and each has a static Get/Set pair that only casts the result of GetValue or
 * passes the value to SetValue. XAML finds a property through that pair and the matching field
 * named with a Property suffix. Every registration uses AffectsRender and Inherits, and none
 * registers a change callback, coercion or validation, so any value of the declared type is stored
 * as given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GoogleDataRecovery.Helper
{
    /// <summary>
    /// All members are static and the class itself is only the owner type passed to every
    /// RegisterAttached call. The registrations run as static field initializers, which finish
    /// before any getter or setter reads its field, so the fields coming after the methods does not
    /// matter.
    /// </summary>
    public class AttachedHelper
    {
        /// <summary>
        /// The attribute only limits where designers offer this property, to FrameworkElement and
        /// its subclasses; at run time the accessors still accept any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            // With nothing set on the element or an ancestor, this returns the registered default,
            // a CornerRadius of 0 on all four corners, so the unboxing cast never meets null.
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        /// <summary>
        /// A null obj throws NullReferenceException because the call goes straight to obj; the same
        /// holds for every accessor in the class. GetValue and SetValue also must run on the thread
        /// that owns obj.
        /// </summary>
        public static void SetCornerRadius(DependencyObject obj, CornerRadius value)
        {
            // A local value set here wins over any inherited one on this element and becomes what
            // its descendants inherit; setting the default value is still a local value, and only
            // ClearValue on the element brings inheritance back.
            obj.SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// CornerRadius2 is a separate registration with the same type, default and options as
        /// CornerRadius, so the two can hold different values on one element and each is inherited
        /// on its own.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static CornerRadius GetCornerRadius2(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadius2Property);
        }

        public static void SetCornerRadius2(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(CornerRadius2Property, value);
        }

        /// <summary>
        /// Brush properties default to null, so this returns null when no element from here up the
        /// tree has set one, and whatever reads it must cope with having no brush.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetOverBrush(DependencyObject obj)
        {
            // Example: SetOverBrush(panel, Brushes.Red) with a child button that has no local
            // value makes GetOverBrush(button) return that same red brush; a later
            // SetOverBrush(button, Brushes.Blue) changes only the button and its own descendants.
            return (Brush)obj.GetValue(OverBrushProperty);
        }

        public static void SetOverBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(OverBrushProperty, value);
        }

        /// <summary>
        /// PressBrush follows the same rules as OverBrush: null default, inherited, and independent
        /// of any brush the element's own properties hold.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetPressBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PressBrushProperty);
        }

        public static void SetPressBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(PressBrushProperty, value);
        }

        /// <summary>
        /// DisableBrush is only a stored value; setting it does not depend on, or change, whether
        /// the element is enabled.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetDisableBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisableBrushProperty);
        }

        public static void SetDisableBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisableBrushProperty, value);
        }

        /// <summary>
        /// The Fore brushes are registered apart from the background ones, so an element can
        /// inherit a foreground state brush from one ancestor and a background state brush from
        /// another.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetForeOverBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForeOverBrushProperty);
        }

        public static void SetForeOverBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForeOverBrushProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetForePressBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForePressBrushProperty);
        }

        public static void SetForePressBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForePressBrushProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetForeDisableBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ForeDisableBrushProperty);
        }

        public static void SetForeDisableBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(ForeDisableBrushProperty, value);
        }

        /// <summary>
        /// The icon properties are typed object, so the property system accepts any value here,
        /// including null, which is also the default; whatever reads it decides how to present it.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static object GetDisableIcon(DependencyObject obj)
        {
            // The (object) cast changes nothing; the result is whatever was set or inherited, or
            // null.
            return (object)obj.GetValue(DisableIconProperty);
        }

        public static void SetDisableIcon(DependencyObject obj, object value)
        {
            obj.SetValue(DisableIconProperty, value);
        }

        /// <summary>
        /// ThirdIcon has the same object type, null default and options as the other icon
        /// properties.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static object GetThirdIcon(DependencyObject obj)
        {
            return (object)obj.GetValue(ThirdIconProperty);
        }

        public static void SetThirdIcon(DependencyObject obj, object value)
        {
            obj.SetValue(ThirdIconProperty, value);
        }

        /// <summary>
        /// PressIcon is stored apart from the icon properties, so setting one leaves the others
        /// unchanged.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static object GetPressIcon(DependencyObject obj)
        {
            return (object)obj.GetValue(PressIconProperty);
        }

        public static void SetPressIcon(DependencyObject obj, object value)
        {
            obj.SetValue(PressIconProperty, value);
        }

        /// <summary>
        /// Unset, this returns Orientation.Horizontal, the default given at registration.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Orientation GetOrientation(DependencyObject obj)
        {
            return (Orientation)obj.GetValue(OrientationProperty);
        }

        public static void SetOrientation(DependencyObject obj, Orientation value)
        {
            obj.SetValue(OrientationProperty, value);
        }

        /// <summary>
        /// This Text is a separate DependencyProperty from TextBlock.Text or any control's own
        /// Text, so setting it changes nothing by itself until something reads AttachedHelper.Text;
        /// unset it returns null.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static string GetText(DependencyObject obj)
        {
            return (string)obj.GetValue(TextProperty);
        }

        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        /// <summary>
        /// Likewise this Padding is not Control.Padding; unset it returns a Thickness of 0 on all
        /// sides and setting it does not move content unless something reads it.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Thickness GetPadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(PaddingProperty);
        }

        public static void SetPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// Thickness has the same type and zero default as Padding but is a different property, so
        /// the two never share a value.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Thickness GetThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ThicknessProperty);
        }

        public static void SetThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ThicknessProperty, value);
        }

        /// <summary>
        /// Unset, this returns 0; the setter's int parameter means only whole numbers reach
        /// SetValue through this path.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static int GetIntValue(DependencyObject obj)
        {
            return (int)obj.GetValue(IntValueProperty);
        }

        public static void SetIntValue(DependencyObject obj, int value)
        {
            obj.SetValue(IntValueProperty, value);
        }

        /// <summary>
        /// No validation callback is registered, so NaN, infinities and negative numbers are all
        /// stored as given; unset returns 0.0.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetDoubleValue(DependencyObject obj)
        {
            return (double)obj.GetValue(DoubleValueProperty);
        }

        public static void SetDoubleValue(DependencyObject obj, double value)
        {
            obj.SetValue(DoubleValueProperty, value);
        }

        /// <summary>
        /// StrokeThickness defaults to 0.0 and, like DoubleValue, accepts any double including
        /// negative values.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetStrokeThickness(DependencyObject obj)
        {
            return (double)obj.GetValue(StrokeThicknessProperty);
        }

        public static void SetStrokeThickness(DependencyObject obj, double value)
        {
            obj.SetValue(StrokeThicknessProperty, value);
        }

        /// <summary>
        /// Unset, this returns false, the default of bool.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static bool GetBoolValue(DependencyObject obj)
        {
            return (bool)obj.GetValue(BoolValueProperty);
        }

        public static void SetBoolValue(DependencyObject obj, bool value)
        {
            obj.SetValue(BoolValueProperty, value);
        }

        /// <summary>
        /// This Visibility is separate from UIElement.Visibility: setting Collapsed here does not
        /// hide the element itself, and unset it returns Visible.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Visibility GetVisibility(DependencyObject obj)
        {
            return (Visibility)obj.GetValue(VisibilityProperty);
        }

        public static void SetVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(VisibilityProperty, value);
        }

        /// <summary>
        /// The default is 0, not the NaN that FrameworkElement.Width uses for automatic size, so
        /// anything binding a Width to this gets 0 until a value is set.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetIconWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(IconWidthProperty);
        }

        public static void SetIconWidth(DependencyObject obj, double value)
        {
            obj.SetValue(IconWidthProperty, value);
        }

        /// <summary>
        /// IconHeight has the same rule as IconWidth: a 0 default rather than automatic size.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetIconHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(IconHeightProperty);
        }

        public static void SetIconHeight(DependencyObject obj, double value)
        {
            obj.SetValue(IconHeightProperty, value);
        }

        /// <summary>
        /// Icon2 is object-typed with a null default, like the other icon properties.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static object GetIcon2(DependencyObject obj)
        {
            return (object)obj.GetValue(Icon2Property);
        }

        public static void SetIcon2(DependencyObject obj, object value)
        {
            obj.SetValue(Icon2Property, value);
        }

        /// <summary>
        /// PressIcon2 is stored apart from Icon2 and PressIcon, so each of the three can be set or
        /// inherited alone.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static object GetPressIcon2(DependencyObject obj)
        {
            return (object)obj.GetValue(PressIcon2Property);
        }

        public static void SetPressIcon2(DependencyObject obj, object value)
        {
            obj.SetValue(PressIcon2Property, value);
        }

        /// <summary>
        /// IconBrush defaults to null and, like the other brushes, is inherited as the same Brush
        /// instance by every descendant without a local value.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(IconBrushProperty);
        }

        public static void SetIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(IconBrushProperty, value);
        }

        /// <summary>
        /// Unset, this returns PlacementMode.Absolute, the registered default, whatever placement
        /// default any popup-like control has for its own property.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static System.Windows.Controls.Primitives.PlacementMode GetPlacement(DependencyObject obj)
        {
            return (System.Windows.Controls.Primitives.PlacementMode)obj.GetValue(PlacementProperty);
        }

        public static void SetPlacement(DependencyObject obj, System.Windows.Controls.Primitives.PlacementMode value)
        {
            obj.SetValue(PlacementProperty, value);
        }

        /// <summary>
        /// The default is 0.0, unlike UIElement.Opacity's 1.0, so binding an element's Opacity to
        /// this without setting it makes that element fully transparent. Values outside 0 to 1 are
        /// stored as given.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(OpacityProperty);
        }

        public static void SetOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(OpacityProperty, value);
        }

        /// <summary>
        /// CountTotal is typed double, so whole counts come back as double and need converting for
        /// integer use; unset returns 0.0.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static double GetCountTotal(DependencyObject obj)
        {
            return (double)obj.GetValue(CountTotalProperty);
        }

        public static void SetCountTotal(DependencyObject obj, double value)
        {
            obj.SetValue(CountTotalProperty, value);
        }

        /// <summary>
        /// The nullable type allows three stored states, true, false and null; the default is null,
        /// and the cast to bool? handles a boxed null without throwing.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static bool? GetCheckBoxState(DependencyObject obj)
        {
            return (bool?)obj.GetValue(CheckBoxStateProperty);
        }

        public static void SetCheckBoxState(DependencyObject obj, bool? value)
        {
            obj.SetValue(CheckBoxStateProperty, value);
        }

        /// <summary>
        /// Unset, this returns null rather than an empty string, so callers that compare or format
        /// it must handle null.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static string GetControlName(DependencyObject obj)
        {
            return (string)obj.GetValue(ControlNameProperty);
        }

        public static void SetControlName(DependencyObject obj, string value)
        {
            obj.SetValue(ControlNameProperty, value);
        }


        /// <summary>
        /// ContentTemplateView is a plain string property with a null default; it holds the text
        /// only and resolves nothing itself.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static string GetContentTemplateView(DependencyObject obj)
        {
            return (string)obj.GetValue(ContentTemplateViewProperty);
        }

        public static void SetContentTemplateView(DependencyObject obj, string value)
        {
            obj.SetValue(ContentTemplateViewProperty, value);
        }

        /// <summary>
        /// The name plus owner type must be unique: registering "CornerRadius" twice on
        /// AttachedHelper would throw when the type initializes. The default must also match the
        /// registered type exactly, which is why each registration passes a value of that type.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
          DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(AttachedHelper),
            new FrameworkPropertyMetadata(new CornerRadius(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Because Inherits is set on every registration, a value set high in the tree, such as on
        /// a window, reaches each descendant without a local value, and AffectsRender makes each
        /// change invalidate rendering.
        /// </summary>
        public static readonly DependencyProperty CornerRadius2Property =
          DependencyProperty.RegisterAttached("CornerRadius2", typeof(CornerRadius), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(new CornerRadius(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        //设置鼠标悬浮时，背景/前景颜色
        public static readonly DependencyProperty OverBrushProperty =
          DependencyProperty.RegisterAttached("OverBrush", typeof(Brush), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置鼠标按压时，背景/前景颜色
        public static readonly DependencyProperty PressBrushProperty =
          DependencyProperty.RegisterAttached("PressBrush", typeof(Brush), typeof(AttachedHelper),
           new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 设置按钮禁用时，背景/前景颜色
        public static readonly DependencyProperty DisableBrushProperty =
          DependencyProperty.RegisterAttached("DisableBrush", typeof(Brush), typeof(AttachedHelper),
         new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 鼠标悬浮时，按钮前景颜色
        public static readonly DependencyProperty ForeOverBrushProperty =
          DependencyProperty.RegisterAttached("ForeOverBrush", typeof(Brush), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //按钮按压时，前景颜色
        public static readonly DependencyProperty ForePressBrushProperty =
          DependencyProperty.RegisterAttached("ForePressBrush", typeof(Brush), typeof(AttachedHelper),
         new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //按钮禁用时，按钮前景颜色
        public static readonly DependencyProperty ForeDisableBrushProperty =
          DependencyProperty.RegisterAttached("ForeDisableBrush", typeof(Brush), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //按钮禁用时图标
        public static readonly DependencyProperty DisableIconProperty =
          DependencyProperty.RegisterAttached("DisableIcon", typeof(object), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// An inherited object value is one shared instance: every descendant that reads ThirdIcon
        /// without a local value gets the same reference the ancestor set.
        /// </summary>
        public static readonly DependencyProperty ThirdIconProperty =
          DependencyProperty.RegisterAttached("ThirdIcon", typeof(object), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 按钮按压时图标
        public static readonly DependencyProperty PressIconProperty =
          DependencyProperty.RegisterAttached("PressIcon", typeof(object), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 设置排列方向
        public static readonly DependencyProperty OrientationProperty =
          DependencyProperty.RegisterAttached("Orientation", typeof(Orientation), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 设置按钮文字
        public static readonly DependencyProperty TextProperty =
          DependencyProperty.RegisterAttached("Text", typeof(string), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 设置控件间距
        public static readonly DependencyProperty PaddingProperty =
          DependencyProperty.RegisterAttached("Padding", typeof(Thickness), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(Thickness), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置控件间距
        public static readonly DependencyProperty ThicknessProperty =
          DependencyProperty.RegisterAttached("Thickness", typeof(Thickness), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(Thickness), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //控件大小int值
        public static readonly DependencyProperty IntValueProperty =
          DependencyProperty.RegisterAttached("IntValue", typeof(int), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(int), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //控件大小double值
        public static readonly DependencyProperty DoubleValueProperty =
          DependencyProperty.RegisterAttached("DoubleValue", typeof(double), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 边框大小
        public static readonly DependencyProperty StrokeThicknessProperty =
          DependencyProperty.RegisterAttached("StrokeThickness", typeof(double), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 控件状态(是否可用，是否选中)
        public static readonly DependencyProperty BoolValueProperty =
          DependencyProperty.RegisterAttached("BoolValue", typeof(bool), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 设置Visibility
        public static readonly DependencyProperty VisibilityProperty =
          DependencyProperty.RegisterAttached("Visibility", typeof(Visibility), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 图标宽度
        public static readonly DependencyProperty IconWidthProperty =
          DependencyProperty.RegisterAttached("IconWidth", typeof(double), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 图标高度
        public static readonly DependencyProperty IconHeightProperty =
          DependencyProperty.RegisterAttached("IconHeight", typeof(double), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置Icon2
        public static readonly DependencyProperty Icon2Property =
          DependencyProperty.RegisterAttached("Icon2", typeof(object), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        // 设置按压时Icon2
        public static readonly DependencyProperty PressIcon2Property =
          DependencyProperty.RegisterAttached("PressIcon2", typeof(object), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置图标前景
        public static readonly DependencyProperty IconBrushProperty =
          DependencyProperty.RegisterAttached("IconBrush", typeof(Brush), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置Placement
        public static readonly DependencyProperty PlacementProperty =
          DependencyProperty.RegisterAttached("Placement", typeof(System.Windows.Controls.Primitives.PlacementMode), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(System.Windows.Controls.Primitives.PlacementMode.Absolute, FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置透明度
        public static readonly DependencyProperty OpacityProperty =
          DependencyProperty.RegisterAttached("Opacity", typeof(double), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置每页数量
        public static readonly DependencyProperty CountTotalProperty =
          DependencyProperty.RegisterAttached("CountTotal", typeof(double), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //绑定全选checkbox状态
        public static readonly DependencyProperty CheckBoxStateProperty =
          DependencyProperty.RegisterAttached("CheckBoxState", typeof(bool?), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置控件名称
        public static readonly DependencyProperty ControlNameProperty =
          DependencyProperty.RegisterAttached("ControlName", typeof(string), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));

        //设置资源内容
        public static readonly DependencyProperty ContentTemplateViewProperty =
          DependencyProperty.RegisterAttached("ContentTemplateView", typeof(string), typeof(AttachedHelper),
          new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender
          | FrameworkPropertyMetadataOptions.Inherits));
    }
}
