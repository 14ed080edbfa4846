/*
 * Defines a content control whose status code, status text and progress percentage are dependency
 * properties, so a style template can bind to them and show them.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls;

internal class StatusBarContent : ContentControl
{
    public static readonly DependencyProperty StatusProperty;
    public static readonly DependencyProperty StatusTextProperty;
    public static readonly DependencyProperty ProgressPercentageProperty;

    static StatusBarContent()
    {
        // The defaults are 0, an empty string and 0, so a new control shows no text and no
        // progress.
        StatusProperty = DependencyProperty.Register("Status",
            typeof(int), typeof(StatusBarContent),
            new UIPropertyMetadata(0));
        StatusTextProperty = DependencyProperty.Register("StatusText",
            typeof(string), typeof(StatusBarContent),
            new UIPropertyMetadata(string.Empty));
        ProgressPercentageProperty = DependencyProperty.Register("ProgressPercentage",
            typeof(double), typeof(StatusBarContent),
            new UIPropertyMetadata((double)0));
        // Without this override the control would take ContentControl's style instead of its own
        // template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusBarContent),
            new FrameworkPropertyMetadata(typeof(StatusBarContent)));
    }

    public int Status
    {
        get => (int)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public string StatusText
    {
        get => (string)GetValue(StatusTextProperty);
        set => SetValue(StatusTextProperty, value);
    }

    /// <summary>
    /// No range is enforced; any double is stored as given.
    /// </summary>
    public double ProgressPercentage
    {
        get => (double)GetValue(ProgressPercentageProperty);
        set => SetValue(ProgressPercentageProperty, value);
    }
}
