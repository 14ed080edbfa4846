/*
 * Defines units for vehicle counts, the factors and fields applied to vehicle and pedestrian
 * volumes, and the approach and exit flow directions; Description attributes attach short labels.
 */
using AlroVex.SI.Data;
using System.ComponentModel;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public enum VehicleUnits
    {
        veh,
        pcu,
        none
    }

    public enum VolumeFactor
    {
        [Description("PFF")]
        PeakFlowFactor,
        [Description("Flw")]
        FlowScale,
        [Description("Grth")]
        GrowthRate,
        [Description("Occ")]
        Occupancy,
    }

    /// <summary>
    /// Volume comes first here, so shared members such as PeakFlowFactor are one higher than in
    /// VolumeFactor (1 against 0).
    /// </summary>
    public enum PedestrianVolumeField
    {
        [Description("Vol")]
        Volume,
        [Description("PFF")]
        PeakFlowFactor,
        [Description("Flw")]
        FlowScale,
        [Description("Grth")]
        GrowthRate,
    }

    public enum FlowDirections
    {
        App,
        Exit
    }
}
