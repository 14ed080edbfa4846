using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Site
{
    /// <summary>
    /// The drawing options of the layouts, shared by every layout through Instance and filled
    /// from the user's settings.
    /// </summary>
    public class LayoutOptions
    {
        public static LayoutOptions Instance { get; } = new LayoutOptions();

        public enumSICirculatingLaneStyle CirculatingLaneLines { get; set; }
        public enumSICirculatingArrowStyle CirculatingLaneArrows { get; set; }
        public Color IslandAndOtherColour { get; set; }
        public Color ZoneFillColour { get; set; }
        public Color ZoneConnectorColour { get; set; }
        public Color CentreIslandColour { get; set; }
        public Color SplitterIslandColour { get; set; }
        public enumSIPedestrianCrossingLineStyle PedestrianSignalisedLineStyle { get; set; }
        public Color PedestrianSignalisedLineColour { get; set; }
        public enumSIPedestrianCrossingFillStyle PedestrianSignalisedFillStyle { get; set; }
        public Color PedestrianSignalisedFillColour { get; set; }
        public Color PedestrianSignalisedZebraColour { get; set; }
        public enumSIPedestrianCrossingLineStyle PedestrianSignLineStyle { get; set; }
        public Color PedestrianSignLineColour { get; set; }
        public enumSIPedestrianCrossingFillStyle PedestrianSignFillStyle { get; set; }
        public Color PedestrianSignFillColour { get; set; }
        public Color PedestrianSignZebraColour { get; set; }
        public bool Show_central_island_diameter { get; set; }
        public bool Show_lane_lengths { get; set; }
        public bool Show_road_names { get; set; }
        public bool Show_site_id { get; set; }
        public bool Show_north_arrow { get; set; }
        public bool Use_break_lines { get; set; }
        public bool Draw_elliptical_rou_as_circular { get; set; }

        /// <summary>
        /// A copy to change for one drawing without touching the shared options.
        /// </summary>
        public LayoutOptions Clone()
        {
            return (LayoutOptions)MemberwiseClone();
        }
    }
}
