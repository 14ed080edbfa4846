/*
 * Maps an enumSILegOrientations value to a rotation in degrees: 90 for North, NS_D and NW_D, -90
 * for South, SE_D and SW_D, 180 for West, and 0 otherwise. When Inverse is set, the sign is
 * flipped.
 */
using System;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToAngleConverter : System.Windows.Data.IValueConverter
  {
    private bool _Inverse;
    internal bool Inverse { get => _Inverse; set => _Inverse = value; }


    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // This is an unboxing cast, so a null or a value of another type throws here instead of
      // falling back to 0.
      enumSILegOrientations orientation = (enumSILegOrientations)value;

      // Stays 0 for East, EW_D, NE_D, User and any value the switch does not name.
      double Angle = 0;
      switch (orientation)
      {
        case enumSILegOrientations.East: break;
        case enumSILegOrientations.EW_D: break;
        case enumSILegOrientations.North:
          Angle = 90;
          break;
        case enumSILegOrientations.NE_D:
          break;
        case enumSILegOrientations.NS_D:
          Angle = 90;
          break;
        case enumSILegOrientations.NW_D:
          Angle = 90;
          break;
        case enumSILegOrientations.South:
          Angle = -90;
          break;
        case enumSILegOrientations.SE_D:
          Angle = -90;
          break;
        case enumSILegOrientations.SW_D:
          Angle = -90;
          break;
        case enumSILegOrientations.West:
          Angle = 180;
          break;
        case enumSILegOrientations.User:
          break;
      }

      // For example, South gives -90, or 90 when Inverse is set. West gives 180 or -180, which are
      // the same half turn.
      return Inverse ?-Angle:Angle ;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
