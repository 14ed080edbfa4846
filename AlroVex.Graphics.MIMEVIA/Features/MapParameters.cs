using System.Collections.Generic;
using System.Windows.Media;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// How the map's ways are drawn: road widths in metres and colours by highway type.
    /// </summary>
    public static class MapParameters
    {
        internal static Dictionary<string, double> RoadWidths { get; } = new Dictionary<string, double>();

        internal static Dictionary<string, Brush> RoadBrushes { get; } = new Dictionary<string, Brush>();

        internal static double DefaultRoadWidth { get; private set; }

        internal static Brush DefaultRoadBrush { get; private set; }

        internal static Brush BuildingBrush { get; private set; }

        internal static Brush AreaBrush { get; private set; }

        internal static Brush LandBrush { get; private set; }

        static MapParameters()
        {
            SetToDefaults();
        }

        public static void SetToDefaults()
        {
            RoadWidths.Clear();
            RoadBrushes.Clear();
            foreach (string type in new[] { "motorway", "trunk" })
            {
                RoadWidths[type] = 14;
                RoadWidths[type + "_link"] = 8;
                RoadBrushes[type] = RoadBrushes[type + "_link"] = new SolidColorBrush(Color.FromRgb(233, 144, 160));
            }
            foreach (string type in new[] { "primary", "secondary", "tertiary" })
            {
                RoadWidths[type] = 10;
                RoadWidths[type + "_link"] = 7;
                RoadBrushes[type] = RoadBrushes[type + "_link"] = new SolidColorBrush(Color.FromRgb(253, 215, 161));
            }
            DefaultRoadWidth = 6;
            DefaultRoadBrush = Brushes.White;
            BuildingBrush = new SolidColorBrush(Color.FromRgb(217, 208, 201));
            AreaBrush = new SolidColorBrush(Color.FromRgb(205, 235, 176));
            LandBrush = new SolidColorBrush(Color.FromRgb(242, 239, 233));
        }
    }
}
