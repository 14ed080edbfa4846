/*
 * Partial NetworkDisplay overrides that decide whether a movement display has the data it needs
 * and what movement arrows show. RequiredInfoMissing applies one of three checks, chosen by
 * IsAssignOutput, then IsAssignDisplay, then a plain network. Popups depend on the vehicle
 * arrow-text property. Every movement text override returns an empty string, and arrow brushes
 * come from each output's NoColorCode. DisplayMC adds a multi-class text block only for certain
 * display ids or input data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Data = AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls {
  public partial class NetworkDisplay : SimpleDisplay, IDisposable {
    protected override Boolean RequiredInfoMissing() {
      // Because && binds tighter than ||, the incomplete-output test counts as missing only when
      // the display id is not 30 and _IsInputData is false. For example, a scheme without network
      // output and display id 30 is not reported missing.
      if (IsAssignOutput)
        return MovementDisplayInfo == null || AssignScheme == null ||
               !(AssignScheme.HasNetworkOutput && !AssignScheme.Network.NetworkSites.Any(ns => AssignScheme.GetNetworkSiteOutputset(ns) == null)) &&
               MovementDisplayInfo.Movementdisplay_id != 30 && !_IsInputData;
      // Unlike the other branches, this one has no display-id or input-data exemption, and it also
      // requires a non-empty Routes collection.
      if (IsAssignDisplay) return MovementDisplayInfo == null || AssignScheme == null || !AssignScheme.HasNetworkOutput ||
                                  AssignScheme.Network.NetworkSites.Any(ns => AssignScheme.GetNetworkSiteOutputset(ns) == null) ||
                                  Routes == null || !Routes.Any();
      // Same pattern as the assign-output branch, but it checks the Network's own NetworkOutput
      // and each site's SiteOutputset.
      return MovementDisplayInfo == null || Network == null ||
             !(Network.NetworkOutput != null && !Network.NetworkSites.Any(ns => ns.SiteOutputset == null)) &&
             MovementDisplayInfo.Movementdisplay_id != 30 && !_IsInputData;
    }

    /// <summary>
    /// Exact, case-sensitive string comparisons. A null MovementDisplayInfo throws here rather than
    /// returning false.
    /// </summary>
    public override Boolean PopupsEnabled() => MovementDisplayInfo.Property_arrowtext_vehicle == "Lane_change" || MovementDisplayInfo.Property_arrowtext_vehicle == "Net_inflow" ||
                                               MovementDisplayInfo.Property_arrowtext_vehicle == "Network_flows" ||MovementDisplayInfo.Property_arrowtext_vehicle == "Approach_lane_flows" ||
                                               MovementDisplayInfo.Property_arrowtext_vehicle == "Utilisation";
    public override Boolean HighlightsEnabled() => true; 

    public Boolean isMovementDisplay {
      get { return _isMovementDisplay; }
      set { _isMovementDisplay = value; }
    }

    /// <summary>
    /// Returns 1, 2 or 3. A non-input display always gets 1. For MCClass 0, the result is 2 only
    /// when the id is not 30, the leg has no existing OD movements and outputMovOD is null.
    /// </summary>
    protected virtual int AreLegByMCMovementsAvailable(Object movementMCOutput, SI.Data.Output_leg outputLeg, SI.Data.Output_movement_vehicle_od outputMovOD) {
      if (!_IsInputData) return 1;
      if (MCClass == 0) {
        if (MovementDisplayInfo.Movementdisplay_id == 30) return 1;
        if (outputLeg != null && outputLeg.Leg.SortedExistingMovVehODs.Count() != 0) return 1;
        return outputMovOD != null ? 1 : 2;
      }
      SI.Data.Output_leg_mc ol = movementMCOutput as SI.Data.Output_leg_mc;
      SI.Data.Output_movement_vehicle_od_mc om = movementMCOutput as SI.Data.Output_movement_vehicle_od_mc;
      // A non-leg object gets 1 when it is an OD multi-class output and 3 otherwise.
      if (ol == null) return om != null ? 1 : 3;
      // Returns 3 when no multi-class OD in the leg's outputset has both its origin and
      // destination legs modelled.
      IEnumerable<SI.Data.Output_movement_vehicle_od_mc> omoms = ol.Output_leg.Outputset.Output_movement_vehicle_ods_exists.SelectMany(o => o.ExistingOutputMovVehODMCs).Where(mc => mc.OutputMovement.Movement.OriginLeg.Modelled && mc.OutputMovement.Movement.DestinationLeg.Modelled);
      return omoms == null || omoms.Count() == 0 ? 3 : 1;
    }

    public override String GetInputMovementODMCTextValue(SI.Data.Movement_vehicle_od_mc movementODMCInput) => "";

    public override String GetMovementTextValue(SI.Data.Output_movement_vehicle_od movementOutput) => "";
    public override String GetMovementODMCTextValue(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) => "";

    public override System.Windows.Media.Brush GetMovementArrowColour(SI.Data.Output_movement_vehicle_od movementOutput) => movementOutput.NoColorCode;
    public override System.Windows.Media.Brush GetMovementODMCArrowColour(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.NoColorCode;

    public override String GetPopupTitle() => "Movement Flows";

    /// <summary>
    /// With no network, driving on the left is assumed.
    /// </summary>
    public override Boolean DriveOnLeft => Network == null || Network.DriveOnLeft;

    public override String GetPedMovementTextValue(SI.Data.Output_movement_ped pedMovementOutput) => "";
    public override System.Windows.Media.Brush GetPedMovementArrowColour(SI.Data.Output_movement_ped pedMovementOutput) => pedMovementOutput.NoColorCode;

    public override void DisplayMC(FlowDocument doc) {
      if (MovementDisplayInfo.Movementdisplay_id != 34 && MovementDisplayInfo.Movementdisplay_id != 33 &&
          MovementDisplayInfo.Movementdisplay_id != 31 && MovementDisplayInfo.Movementdisplay_id != 29 && !_IsInputData) return;
      // Block 2 is used when a single Route or a Routes collection is set; otherwise block 1 is
      // used.
      if (Route != null || Routes != null) AddMCTextBlock(2, doc); else AddMCTextBlock(1, doc);
    }
  }
}
