// Stand-in for the zone drawing of the layout renderer: a labelled box.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.Graphics.Layout.Zone
{
    using AlroVex.SI.Data;

    public class ZoneLayout : Border
    {
        public ZoneLayout(AssignSchemeZone zone)
        {
            Zone = zone;
            BorderBrush = Brushes.SteelBlue;
            BorderThickness = new Thickness(1.0);
            Background = Brushes.White;
            Padding = new Thickness(4.0);
            Child = new TextBlock { Text = zone.Zone?.Name };
        }

        public AssignSchemeZone Zone { get; }
    }
}
