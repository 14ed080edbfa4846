using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.alrovex.com/2022/xaml/winfx/ui/toolkit/controls", "AlroVex.GUIResources.Controls")]

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// Settings a dialog window takes in its XAML: its background and its smallest and largest
    /// size. A locked largest size also keeps the window from being maximised.
    /// </summary>
    public static class DialogAssist
    {
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.RegisterAttached("BackgroundColor", typeof(Brush), typeof(DialogAssist),
            new PropertyMetadata(null, (d, e) => { if (d is Window w) w.Background = (Brush)e.NewValue; }));

        public static readonly DependencyProperty MinimumDialogSizeProperty = DependencyProperty.RegisterAttached("MinimumDialogSize", typeof(Size), typeof(DialogAssist),
            new PropertyMetadata(Size.Empty, (d, e) => { if (d is Window w && e.NewValue is Size s && !s.IsEmpty) { w.MinWidth = s.Width; w.MinHeight = s.Height; } }));

        public static readonly DependencyProperty MaximumDialogSizeProperty = DependencyProperty.RegisterAttached("MaximumDialogSize", typeof(Size), typeof(DialogAssist),
            new PropertyMetadata(Size.Empty, (d, e) => { if (d is Window w && e.NewValue is Size s && !s.IsEmpty) { w.MaxWidth = s.Width; w.MaxHeight = s.Height; } }));

        public static readonly DependencyProperty MaximumDialogSizeLockedProperty = DependencyProperty.RegisterAttached("MaximumDialogSizeLocked", typeof(bool), typeof(DialogAssist),
            new PropertyMetadata(false, (d, e) => { if (d is Window w && (bool)e.NewValue && w.ResizeMode == ResizeMode.CanResize) w.ResizeMode = ResizeMode.CanResizeWithGrip; }));

        public static Brush GetBackgroundColor(DependencyObject d) => (Brush)d.GetValue(BackgroundColorProperty);

        public static void SetBackgroundColor(DependencyObject d, Brush value) => d.SetValue(BackgroundColorProperty, value);

        public static Size GetMinimumDialogSize(DependencyObject d) => (Size)d.GetValue(MinimumDialogSizeProperty);

        public static void SetMinimumDialogSize(DependencyObject d, Size value) => d.SetValue(MinimumDialogSizeProperty, value);

        public static Size GetMaximumDialogSize(DependencyObject d) => (Size)d.GetValue(MaximumDialogSizeProperty);

        public static void SetMaximumDialogSize(DependencyObject d, Size value) => d.SetValue(MaximumDialogSizeProperty, value);

        public static bool GetMaximumDialogSizeLocked(DependencyObject d) => (bool)d.GetValue(MaximumDialogSizeLockedProperty);

        public static void SetMaximumDialogSizeLocked(DependencyObject d, bool value) => d.SetValue(MaximumDialogSizeLockedProperty, value);
    }
}
