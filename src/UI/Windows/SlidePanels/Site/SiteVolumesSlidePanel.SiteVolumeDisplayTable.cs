namespace AlroVex.SI.UI.Windows.SlidePanels.Site
{
  public partial class SiteVolumesSlidePanel
  {
    /// <summary>
    /// The volume table of the panel.
    /// </summary>
    public static class SiteVolumeDisplayTable
    {
      /// <summary>
      /// One pedestrian row of a volume bin's table: its columns are named as the bound properties
      /// that the volumes dialog maps to numeric data items.
      /// </summary>
      public class SiteVolumeBinVolumesRowTableView
      {
        public float Volume { get; set; }
        public float Peak_flow_factor { get; set; }
        public float Crossing_distance { get; set; }
        public float Walking_speed { get; set; }
        public float Conflict_zone_length { get; set; }
        public float Saturation_flow { get; set; }
        public float Flow_scale { get; set; }
        public float Queue_space { get; set; }
        public float Exit_distance { get; set; }
        public float Approach_distance { get; set; }
        public float Opposing_ped_factor { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public float Growth_rate { get; set; }
      }
    }
  }
}
