/*
 * Registers two boolean attached properties on tab-related elements, both defaulting to false.
 * Each has the static Get/Set accessor pair that XAML uses, by naming convention, to read and
 * write attached values. The class only stores these flags; other code or markup must set them for
 * styles or triggers to react.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Extension;

internal static class TabItemExtension
{
    /// <summary>
    /// The registered name must match the Get/Set method names after their prefixes, or XAML cannot
    /// resolve the attached property.
    /// </summary>
    public static readonly DependencyProperty NextTabIsMouseOverProperty =
          DependencyProperty.RegisterAttached("NextTabIsMouseOver",
                                              typeof(bool),
                                              typeof(TabItemExtension),
                                              new PropertyMetadata(false)
                                              );

    public static readonly DependencyProperty NextTabIsSelectedProperty =
          DependencyProperty.RegisterAttached("NextTabIsSelected",
                                              typeof(bool),
                                              typeof(TabItemExtension),
                                              new PropertyMetadata(false)
                                              );

    public static bool GetNextTabIsMouseOver(DependencyObject obj)
    {
        // An object that never had the value set returns the metadata default, false, so the
        // unboxing cast always receives a bool.
        return (bool)obj.GetValue(NextTabIsMouseOverProperty);
    }

    public static void SetNextTabIsMouseOver(DependencyObject obj, bool value)
    {
        // This stores a local value, which takes precedence over values that style setters supply.
        obj.SetValue(NextTabIsMouseOverProperty, value);
    }

    public static bool GetNextTabIsSelected(DependencyObject obj)
    {
        return (bool)obj.GetValue(NextTabIsSelectedProperty);
    }

    public static void SetNextTabIsSelected(DependencyObject obj, bool value)
    {
        obj.SetValue(NextTabIsSelectedProperty, value);
    }
}
