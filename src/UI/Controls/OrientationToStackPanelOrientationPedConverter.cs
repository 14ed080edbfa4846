/*
 * Chooses a StackPanel Orientation for an enumPedOrientations value. LeftToRight and RightToLeft
 * map to Horizontal, while TopToBottom and BottomToTop map to Vertical. Inverse swaps the two.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
  internal class OrientationToStackPanelOrientationPedConverter : System.Windows.Data.IValueConverter
  {
    private bool _Inverse;

    internal bool Inverse { get => _Inverse; set => _Inverse = value; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The cast throws for a null or a value of another type.
      enumPedOrientations orientation = (enumPedOrientations)value;

      switch (orientation)
      {
          case enumPedOrientations.LeftToRight:
          return Inverse ? Orientation.Vertical : Orientation.Horizontal;

          case enumPedOrientations.RightToLeft:
          return Inverse ? Orientation.Vertical : Orientation.Horizontal;
          
          case enumPedOrientations.TopToBottom:
          return Inverse ? Orientation.Horizontal : Orientation.Vertical;
          
          case enumPedOrientations.BottomToTop:
          return Inverse ? Orientation.Horizontal : Orientation.Vertical;

        // Any other value gives Horizontal, whether or not Inverse is set.
        default:
          return Orientation.Horizontal;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
