/*
 * Extends GroupBox with a boolean IsChecked dependency property, false by default, that binds
 * two-way and updates its source on each change; its look comes from a type-keyed default style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls;

public class CheckedGroupBox : GroupBox
{
    // is checked ?
    public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked",
                                                                                              typeof(bool),
                                                                                              typeof(CheckedGroupBox),
                                                                                              new FrameworkPropertyMetadata {DefaultValue = false, BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

    // constructor
    static CheckedGroupBox() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckedGroupBox), new FrameworkPropertyMetadata(typeof(CheckedGroupBox)));

    // is checked ?
    public bool IsChecked
    {
        // WPF bindings and styles set the value without this setter, so logic placed here would
        // not run.
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }
}
