/*
 * Names the dialogs for a site and its project, from intersection, approaches and lanes through
 * volumes, movements, priorities, phasing and timing to costs, properties, options and model
 * settings.
 */
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI
{
    #region ENUMERATIONS

    /// <summary>
    /// Being internal, the list is visible only inside its assembly; values run from 0 in
    /// declaration order.
    /// </summary>
    internal enum enumDialogs
    {
        dlgIntersection,
        dlgApproachesAndLanes,
        dlgRoundabout,
        dlgRoundaboutFHWA,
        dlgRoundaboutNCHRP527,
        dlgRoundaboutMetering,
        dlgVehicleDefsPathData,
        dlgVehicleVolumes,
        dlgVehicleMovements,
        dlgPedestrianMovements,
        dlgPriorities,
        dlgGapAcceptanceData,
        dlgPhasing,
        dlgSequenceData,
        dlgVehicleMovementTiming,
        dlgPedMovementTiming,
        dlgSensitityDesignLife,
        dlgCostParameters,
        dlgSiteProperties,
        dlgProjectProperties,
        dlgUserOptions,
        dlgAdvancedModelSettings,
        dlgModelDefaults
    }

    #endregion
}
