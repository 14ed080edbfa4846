/*
 * Converts the dialog's data-layer leg items into layout leg items for the preview, and applies
 * the dialog's edits when they are accepted. GetLayoutLegItem picks a layout factory call from the
 * leg item's type and, for lanes, from its lane configuration; islands get their widths adjusted
 * first. DoAcceptChanges runs only when the dialog was edited. It first rejects a rotation that
 * would change which legs exist on a site used in a network or in a non-NoODM scenario, then saves
 * the name, modifies the geometry, resets the selector rotation and refreshes the
 * demand-sensitivity result target before calling the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;

using Newtonsoft.Json.Linq;

using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics.Layout.Test.Mock;
using Leg_item = AlroVex.SI.Graphics.Layout.Test.Mock.Leg_item;
using Lane_approach = AlroVex.SI.Graphics.Layout.Test.Mock.Lane_approach;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for IntersectionDialog.xaml
    /// </summary>

    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Returns null for leg item types other than approach, exit or island, and throws
        /// ArgumentException when an approach or exit lane has a configuration not matched below.
        /// </summary>
        private Graphics.Layout.Test.Mock.Leg_item GetLayoutLegItem(AlroVex.SI.Data.Leg_item legItem)
        {
            int rotation = selectorIntersection.Rotation;
            while (rotation < 0)
                rotation += 8;

            switch (legItem.Type)
            {
                case enumSILegItemTypes.FullLengthApproach:
                    AlroVex.SI.Data.Lane_approach laneApproach = legItem.Lane.LaneApproach;
                    // Only movements whose AnyMCExists is true contribute a destination, so a
                    // movement with none yields no destination in the array.
                    var laneApproach2 = new Lane_approach(laneApproach.IsLeftSlip, laneApproach.IsRightSlip, laneApproach.IsSharedSlipLane, (enumSILaneControlTypes)laneApproach.Slip_control_type, laneApproach.Lane_approach_movements.Where(lam => lam.AnyMCExists).Select(lam => lam.Destination).ToArray());

                    switch (legItem.Lane.LaneConfiguration)
                    {
                        case enumSILaneConfigurations.SingleSegment:
                            return Leg_item.FullLengthApproachLane(legItem.Lane.Laneno, (enumSILaneTypes)legItem.Lane.Type, (enumSILaneControlTypes)legItem.Lane.Control_type, legItem.Lane.Width, laneApproach2);

                        // Both two-segment configurations use the short-lane factory; the boolean
                        // argument is true only for TwoSegmentContinuous, and a new Lane_approach
                        // is built with the same arguments as laneApproach2.
                        case enumSILaneConfigurations.TwoSegment:
                        case enumSILaneConfigurations.TwoSegmentContinuous:
                            return Leg_item.ShortApproachLane(legItem.Lane.Laneno, (enumSILaneTypes)legItem.Lane.Type, (enumSILaneControlTypes)legItem.Lane.Control_type, legItem.Lane.Width, legItem.Lane.LaneConfiguration == enumSILaneConfigurations.TwoSegmentContinuous, legItem.Lane.Segment1.Overflow_merge_lane_num_1, new Lane_approach(laneApproach.IsLeftSlip, laneApproach.IsRightSlip, laneApproach.IsSharedSlipLane, (enumSILaneControlTypes)laneApproach.Slip_control_type, laneApproach.Lane_approach_movements.Where(lam => lam.AnyMCExists).Select(lam => lam.Destination).ToArray()));

                        // The Slip configuration uses the two-segment factory and passes the
                        // overflow merge lane numbers of both segments.
                        case enumSILaneConfigurations.Slip:
                            return Leg_item.TwoSegmentApproachLane(legItem.Lane.Laneno, (enumSILaneTypes)legItem.Lane.Type, (enumSILaneControlTypes)legItem.Lane.Control_type, legItem.Lane.Width, legItem.Lane.Segment1.Overflow_merge_lane_num_1, legItem.Lane.Segment2.Overflow_merge_lane_num_1, laneApproach2);
                    }
                    throw new ArgumentException("Invalid Lane.LaneConfiguration value");

                case enumSILegItemTypes.FullLengthExit:
                    switch(legItem.Lane.LaneConfiguration)
                    {
                        case enumSILaneConfigurations.SingleSegment:
                            return Leg_item.FullLengthExitLane(legItem.Lane.Laneno, legItem.Lane.Width);

                        case enumSILaneConfigurations.TwoSegment:
                        case enumSILaneConfigurations.TwoSegmentContinuous:
                            return Leg_item.ShortExitLane(legItem.Lane.Laneno, legItem.Lane.Width, legItem.Lane.LaneConfiguration == enumSILaneConfigurations.TwoSegmentContinuous, legItem.Lane.Segment1.Overflow_merge_lane_num_1);

                        case enumSILaneConfigurations.Slip:
                            return Leg_item.TwoSegmentExitLane(legItem.Lane.Laneno, legItem.Lane.Width, legItem.Lane.Segment1.Overflow_merge_lane_num_1, legItem.Lane.Segment2.Overflow_merge_lane_num_1);
                    }
                    throw new ArgumentException("Invalid Lane.LaneConfiguration value");

                case enumSILegItemTypes.Island:
                    if (legItem.Island.Is_rou_splitter)
                    {
                        // Short splitters get width 0, a back width strictly between 0 and 0.5 is
                        // raised to 0.5, and other values stay: 0.3 gives 0.5, 0 gives 0, 1.2
                        // gives 1.2.
                        float num = legItem.Island.Is_short ? 0 :
                            (legItem.Island.Width_back > 0 && legItem.Island.Width_back < 0.5f) ? 0.5f : legItem.Island.Width_back;
                        return Leg_item.SplitterIsland(num, fillStyle: enumSIFillStyles.Solid);
                    }

                    // The front width gets the same 0.5 minimum; the back width repeats the front
                    // rule for freeway islands, otherwise it is 0 for short islands or the
                    // adjusted Width_back.
                    return Leg_item.StripIsland(
                        length: legItem.Island.Length,
                        widthFront: (legItem.Island.Width <= 0 || legItem.Island.Width >= 0.5f) ? legItem.Island.Width : 0.5f,
                        widthBack: legItem.Island.Is_for_freeway ?
                            legItem.Island.Width <= 0 || legItem.Island.Width >= 0.5f ?
                                legItem.Island.Width : 0.5f :
                            legItem.Island.Is_short ? 0 :
                                legItem.Island.Width_back <= 0 || legItem.Island.Width_back >= 0.5f ?
                                legItem.Island.Width_back : 0.5f,
                        dashedStyle: legItem.Island.Is_pedstage_separator,
                        color: null,
                        fillStyle: enumSIFillStyles.Solid);
            }

            return null;
        }

        /// <summary>
        /// Name, geometry and result target change only when DialogEdited is true; the base accept
        /// runs in every case.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            if (DialogEdited)
            {
                //Ensure the rotation does not add or delete legs of a site used in a network or a linked scenario...
                if (Site.IsUsedInNetwork || (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.NoODM))
                {
                    var sortedLegs = SiteInternal.SortedLegs.ToList();
                    // Rotation steps become degrees: 3 gives 135, 10 gives 2 times 45 = 90, and
                    // because C# keeps the sign of the remainder, -1 gives -45.
                    int rotationAngle = selectorIntersection.Rotation % 8 * 45;
                    var remappedOrientations = new List<enumSILegOrientations>();

                    foreach (var leg in Site.Legs.ToArray())
                    {
                        var orientation = AlroVex.SI.Data.Site.LegRemap(leg.Orientation, rotationAngle);
                        remappedOrientations.Add(orientation);

                        // Each leg of Site is rotated and must not land on an orientation whose
                        // sorted leg has LegGeometry 0. The network message takes priority over
                        // the scenario message, and the throw leaves the name and geometry
                        // untouched because they are written later.
                        if (sortedLegs.Any(l => l.Orientation == orientation && l.LegGeometry == 0))
                        {
                            if (Site.IsUsedInNetwork)
                                throw new Exception(SIResourceManager.GetStringResource("msgboxtextAddOrDeleteLegInNetworkWarning"));

                            if (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.NoODM)
                                throw new Exception(SIResourceManager.GetStringResource("msgboxtextAddOrDeleteLegInLinkedScenarioWarning"));
                        }
                    }

                    // This is the reverse check: any sorted leg with nonzero geometry that no
                    // rotated leg reaches also aborts. Together the two checks keep the set of
                    // occupied orientations unchanged.
                    if (sortedLegs.Where(l => l.LegGeometry != 0).Select(l => l.Orientation).Except(remappedOrientations).Any())
                    {
                        if (Site.IsUsedInNetwork)
                            throw new Exception(SIResourceManager.GetStringResource("msgboxtextAddOrDeleteLegInNetworkWarning"));

                        if (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.NoODM)
                            throw new Exception(SIResourceManager.GetStringResource("msgboxtextAddOrDeleteLegInLinkedScenarioWarning"));
                    }
                }

                //Save the new rotation of the legs...

                Site.Name = textboxSiteName.Text;
                ModifySiteGeometry();
                // The selector goes back to zero after ModifySiteGeometry, so a later accept
                // starts from an unrotated selector.
                selectorIntersection.Rotation = 0;

                //ensure helper props are update...
                var resultTarget = Site.ResultTarget_DemandSensitivity;

                if (resultTarget != null)
                {
                    var originLegs = Site.SortedLegs_HasODMovsAsOrigin;

                    // A stored origin that no longer matches any leg with OD movements as origin
                    // falls back to the first such leg; when there are no such legs it is left as
                    // is.
                    if (originLegs.Any() && !originLegs.Any(l => (int)l.Orientation == resultTarget.Vehmov_origin))
                        resultTarget.Vehmov_origin = (int)originLegs.FirstOrDefault().Orientation;

                    bool hasRunningPedsOnLeg = Site.HasRunningPedsOnLeg;
                    bool hasRunningPedDiagonal = Site.HasRunningPedDiagonal;

                    // The option becomes 1 when only on-leg running pedestrians exist and 2 when
                    // only diagonal ones exist; when both or neither exist it is not changed.
                    if (hasRunningPedsOnLeg && !hasRunningPedDiagonal)
                        resultTarget.Pedmov_option = 1;
                    else if (!hasRunningPedsOnLeg && hasRunningPedDiagonal)
                        resultTarget.Pedmov_option = 2;
                }
            }

            base.DoAcceptChanges();
        }
    }
}
