/*
 * Turns an enumSILegOrientations value into a rotation of either 0 or -180 degrees. EW_D, NW_D and
 * West always get the half turn. South, SE_D and SW_D get it only when Inverse is set. Every other
 * value gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToAngleConverter2 : IValueConverter
  {
    private bool _Inverse;
    internal bool Inverse { get => _Inverse; set => _Inverse = value; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      enumSILegOrientations orientation = (enumSILegOrientations)value;

      // Remains 0 for North, NE_D, NS_D and User. East has no case, so it also gives 0, as does
      // any unlisted value.
      double Angle = 0;
      switch (orientation)
      {
        case enumSILegOrientations.EW_D:
          Angle = 180;
          break;
        case enumSILegOrientations.North:
          break;
        case enumSILegOrientations.NE_D:
          break;
        case enumSILegOrientations.NS_D:
          break;
        case enumSILegOrientations.NW_D:
          Angle = 180;
          break;
        case enumSILegOrientations.South:
          // Only the three southern values read Inverse, so it changes nothing for the rest.
          if (Inverse)
            Angle= 180;
          break;
        case enumSILegOrientations.SE_D:
          if (Inverse)
            Angle = 180;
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

      // The sign is negated on every path, so a stored 180 comes back as -180, the same half turn.
      return -Angle;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
