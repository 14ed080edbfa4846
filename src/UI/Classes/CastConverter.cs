using System;
using System.Globalization;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Pass a value through only when it has the same type as the converter parameter
    /// </summary>
    public class CastConverter : IValueConverter
    {
        /// <summary>
        /// Returns the value unchanged only when its runtime type equals the parameter's exact
        /// type; a derived type does not match. A null parameter throws once a value is present.
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value == null )
                return null;

            if( value.GetType() != parameter.GetType() )
                return null;

            return value;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Mirrors Convert, so a value of another type goes back to the source as null.
            if( value == null )
                return null;

            if( value.GetType() != parameter.GetType() )
                return null;

            return value;
        }
    }
}
