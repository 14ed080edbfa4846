/*
 * Answers a yes/no question for an enumSILegOrientations value, with the answer flipped by the
 * Invert dependency property. East and EW_D return Invert itself. North through West, and any
 * unlisted value, return its opposite. User is always false. Because the class is a
 * DependencyObject, Invert can be bound or set like any other dependency property.
 */
using System;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToReverseConverter : System.Windows.DependencyObject, System.Windows.Data.IValueConverter
  {
    /// <summary>
    /// Registered without metadata, so Invert starts at the bool default of false and the cast in
    /// the getter never sees null.
    /// </summary>
    public static System.Windows.DependencyProperty InvertProperty = System.Windows.DependencyProperty.Register("Invert", typeof(bool), typeof(OrientationToReverseConverter));

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      enumSILegOrientations orientation = (enumSILegOrientations)value;

      switch (orientation)
      {
        case enumSILegOrientations.East:
          // East and EW_D return Invert, so by default they answer false, the opposite of the
          // other compass values.
          return Invert ? true : false;
        case enumSILegOrientations.EW_D:
          return Invert ? true : false;
        case enumSILegOrientations.North:
          return !Invert;
        case enumSILegOrientations.NE_D:
          return !Invert;
        case enumSILegOrientations.NS_D:
          return !Invert;
        case enumSILegOrientations.NW_D:
          return !Invert;
        case enumSILegOrientations.South:
          return !Invert;
        case enumSILegOrientations.SE_D:
          return !Invert;
        case enumSILegOrientations.SW_D:
          return !Invert;
        case enumSILegOrientations.West:
          return !Invert;
        case enumSILegOrientations.User:
          // User ignores Invert entirely.
          return false;
        

        default:
          // Unnamed values are treated like North through West.
          return !Invert;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    public bool Invert
    {
      get
      {
        // Invert is read at each Convert call, so a new bound value applies to the next
        // conversion.
        return (bool)GetValue(InvertProperty);
      }
      set
      {
        SetValue(InvertProperty, value);
      }
    }
  }
}
