/*
 * Gives a text rotation for an enumSILegOrientations value, negated on return. North, NS_D, South
 * and SE_D come out as 90 and West as -180. EW_D, NW_D and SW_D come out as -180 only when Inverse
 * is set. East, NE_D, User and any unlisted value give 0.
 */
using System;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToTextAngleConverter : System.Windows.Data.IValueConverter
  {
    private bool _Inverse;

    internal bool Inverse { get => _Inverse; set => _Inverse = value; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      enumSILegOrientations orientation = (enumSILegOrientations)value;

      // Holds the angle before negation. It stays 0 when no case assigns it.
      double Angle = 0;
      switch (orientation)
      {
        case enumSILegOrientations.East:
          break;
        case enumSILegOrientations.EW_D:
          // EW_D, NW_D and SW_D are the only values that read Inverse. With it set, each gets the
          // same half turn as West.
          if(Inverse)
            Angle = 180;
          break;
        case enumSILegOrientations.North:
          Angle = -90;
          break;
        case enumSILegOrientations.NE_D:
          break;
        case enumSILegOrientations.NS_D:
          Angle = -90;
          break;
        case enumSILegOrientations.NW_D:
          if(Inverse)
            Angle = 180;
          break;
        case enumSILegOrientations.South:
          Angle = -90;
          break;
        case enumSILegOrientations.SE_D:
          Angle = -90;
          break;
        case enumSILegOrientations.SW_D:
          if (Inverse)
            Angle = 180;
          break;
        case enumSILegOrientations.West:
          Angle = 180;
          break;
        case enumSILegOrientations.User:
          break;

      }

      // For example, North stores -90 and returns 90, while West stores 180 and returns -180.
      return -Angle;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

   
  }
}
