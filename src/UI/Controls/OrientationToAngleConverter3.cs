/*
 * Gives each enumSILegOrientations value a rotation in 45-degree steps and returns it with its
 * sign flipped. East, EW_D, West, User and any value the switch does not name all give 0. Convert
 * does not read Inverse.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToAngleConverter3 : IValueConverter
  {
    private bool _Inverse;

    internal bool Inverse { get => _Inverse; set => _Inverse = value; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      enumSILegOrientations orientation = (enumSILegOrientations)value;

      // Holds the angle before negation. The value returned is its opposite.
      double Angle = 0;
      switch (orientation)
      {
        case enumSILegOrientations.East:
          break;
        case enumSILegOrientations.EW_D:
          break;
        case enumSILegOrientations.North:
          Angle = -45;
          break;
        case enumSILegOrientations.NE_D:
          Angle = -90;
          break;
        case enumSILegOrientations.NS_D:
          // NS_D is returned as -225, which as a rotation equals 135 degrees.
          Angle = 225;
          break;
        case enumSILegOrientations.NW_D:
          Angle = 180;
          break;
        case enumSILegOrientations.South:
          Angle = 135;
          break;
        case enumSILegOrientations.SE_D:
          Angle = 90;
          break;
        case enumSILegOrientations.SW_D:
          Angle = 45;
          break;
        case enumSILegOrientations.West:
          break;
        case enumSILegOrientations.User:
          break;
      }

      // For example, NE_D stores -90 and returns 90, and South stores 135 and returns -135.
      return -Angle;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
