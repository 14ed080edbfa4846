/*
 * Lists three modes for the site volume slide panel: vehicle volumes, volume factors and
 * pedestrian volumes.
 */
namespace AlroVex.SI.UI.Windows.SlidePanels.Site
{
    public enum SiteVolumeSlidePanelMode
    {
        VehicleVolumes,
        VehicleVolumeFactors,
        PedestrianVolumes
    }
}
