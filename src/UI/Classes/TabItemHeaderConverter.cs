using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Build a tab title from three strings, shortening the last one when it is long
    /// </summary>
    public class TabItemHeaderConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert the bindings to a tab title
        /// </summary>
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            // Any null or non-string entry, including an unset binding, leaves the target
            // unchanged rather than showing a partial title.
            if( values.Any( v => !( v is string ) ) )
                return Binding.DoNothing;

            // The bound order is ied, site type, site name, while the title shows site type first.
            var siteType = ( string )values[ 1 ];
            var siteName = ( string )values[ 2 ];
            var ied = ( string )values[ 0 ];

            // Keeps the first 5 and last 9 characters around an ellipsis, so a 20-character label
            // becomes 5 + 1 + 9 = 15 characters.
            if( ied.Length > 15 )
                ied = ied.Substring( 0, 5 ) + "…" + ied.Substring( ied.Length - 9 );

            return $"{siteType} {siteName} {ied}";
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
            => throw new NotSupportedException();
    }
}
