/*
 * Routes dependency-property reads and writes through the object's dispatcher when called off the
 * application thread, and forwards property changes to one public callback.
 */
using System.Windows;

namespace AlroVex.SI.UI.Windows.Testing;

public abstract class Range : DependencyObject
{
    public PropertyChangedCallback ValuesChanged;

    /// <summary>
    /// Returns null, and SetValue does nothing, when no WPF application is running.
    /// </summary>
    public object GetValue(DependencyProperty dp) =>
        Application.Current is null
            ? null
            : Application.Current.CheckAccess()
                ? base.GetValue(dp)
                : Dispatcher.Invoke(() => base.GetValue(dp));

    public void SetValue(DependencyProperty dp, object value)
    {
        if (Application.Current is null)
            return;
        else if (Application.Current.CheckAccess())
            base.SetValue(dp, value);
        else
            Dispatcher.Invoke(() => base.SetValue(dp, value));
    }

    /// <summary>
    /// Subclasses raise this from their property-changed handlers; it does nothing while no
    /// callback is assigned.
    /// </summary>
    protected void OnValuesChanged(DependencyPropertyChangedEventArgs e) => ValuesChanged?.Invoke(this, e);
}
