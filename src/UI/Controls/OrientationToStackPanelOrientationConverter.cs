/*
 * Picks a StackPanel Orientation for an enumSILegOrientations value. East, EW_D, West and NW_D map
 * to Horizontal. North, NE_D, NS_D, South, SE_D, SW_D and User map to Vertical. Inverse swaps
 * Horizontal and Vertical for every named value. A value the switch does not name falls through to
 * Horizontal, and Inverse does not change that.
 */
using System;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToStackPanelOrientationConverter : System.Windows.Data.IValueConverter
  {
    private bool _Inverse;

    internal bool Inverse { get => _Inverse; set => _Inverse = value; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // This is an unboxing cast, so a null or a value of another type throws here.
      enumSILegOrientations orientation = (enumSILegOrientations)value;

      switch (orientation)
      {
        case enumSILegOrientations.East:
          // This case lays out along the horizontal axis, and Inverse turns it Vertical. EW_D and
          // West follow the same rule.
          return Inverse ? System.Windows.Controls.Orientation.Vertical : System.Windows.Controls.Orientation.Horizontal;

        case enumSILegOrientations.EW_D:
          return Inverse ? System.Windows.Controls.Orientation.Vertical : System.Windows.Controls.Orientation.Horizontal;

        case enumSILegOrientations.North:
          // Vertical unless Inverse is set. NE_D, NS_D, South, SE_D and SW_D below use the same
          // rule.
          return Inverse ? System.Windows.Controls.Orientation.Horizontal : System.Windows.Controls.Orientation.Vertical;

        case enumSILegOrientations.NE_D:
          return Inverse ? System.Windows.Controls.Orientation.Horizontal : System.Windows.Controls.Orientation.Vertical;

        case enumSILegOrientations.NS_D:
          return Inverse ? System.Windows.Controls.Orientation.Horizontal : System.Windows.Controls.Orientation.Vertical;

        case enumSILegOrientations.NW_D:
          // NW_D is grouped with East and West rather than with the other N- and S- values, so it
          // is Horizontal unless Inverse is set.
          if (Inverse)
            return System.Windows.Controls.Orientation.Vertical;
          else
            return System.Windows.Controls.Orientation.Horizontal;

        case enumSILegOrientations.South:
          if (Inverse)
            return System.Windows.Controls.Orientation.Horizontal;
          else
            return System.Windows.Controls.Orientation.Vertical;

        case enumSILegOrientations.SE_D:
          if (Inverse)
            return System.Windows.Controls.Orientation.Horizontal;
          else
            return System.Windows.Controls.Orientation.Vertical;

        case enumSILegOrientations.SW_D:
          if (Inverse)
            return System.Windows.Controls.Orientation.Horizontal;
          else
            return System.Windows.Controls.Orientation.Vertical;

        case enumSILegOrientations.West:
          return Inverse ? System.Windows.Controls.Orientation.Vertical : System.Windows.Controls.Orientation.Horizontal;

        case enumSILegOrientations.User:
          // User is treated like the vertical values.
          return Inverse ? System.Windows.Controls.Orientation.Horizontal : System.Windows.Controls.Orientation.Vertical;
      }

      // Reached only for values the switch does not name. Inverse is not applied here, so the
      // result is Horizontal either way.
      return System.Windows.Controls.Orientation.Horizontal;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
