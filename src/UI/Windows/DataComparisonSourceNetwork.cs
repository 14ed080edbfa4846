/*
 * Pairs a Network with a display name as WPF dependency properties, so both can be set from XAML
 * or data binding.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows 
{
    public class DataComparisonSourceNetwork : DependencyObject
    {
        /// <summary>
        /// Both properties default to null until assigned.
        /// </summary>
        public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register(
            "Network", typeof(Network), typeof(DataComparisonSourceNetwork), new UIPropertyMetadata(null));
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(
            "Name", typeof(string), typeof(DataComparisonSourceNetwork), new UIPropertyMetadata(null));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings and XAML set the value
        /// through the property system directly, so logic added here would not run for them.
        /// </summary>
        public Network Network
        {
            get
            {
                return (Network)GetValue(NetworkProperty);
            }
            set
            {
                SetValue(NetworkProperty, value);
            }
        }

        public string Name
        {
            get
            {
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }
    }
}
