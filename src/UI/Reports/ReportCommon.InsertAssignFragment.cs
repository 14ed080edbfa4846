/*
 * Adds one assign-scheme report fragment to a WPF flow document, chosen by its numeric fragment
 * ID. Each branch builds a fragment object, sets its properties from the scheme, the arguments and
 * UserSettingsManager, and then passes it with the document to CopyAllSectionsToReport. For user
 * reports, a heading from AddNetworkReportFragmentName is usually inserted before the document's
 * last block first. Some branches add the fragment or its NetworkLayout to the caller's dispose
 * list. IDs in the 407, 408, 409, 411 and 412 families are resolved in the default branch, where
 * the last two digits pick a display-options entry.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments;
using AlroVex.SI.UI.ReportFragments.AssignReportFragments;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Common functions to be used when creating reports, functions that are used multiple times 
    /// </summary>
    internal static partial class ReportCommon
    {

        /// <summary>
        /// Inserting Assign network report fragments 
        /// </summary>
        public static void InsertAssignFragment(int fragmentID, AssignScheme assignScheme, ref FlowDocument document,
             ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false,
            AssignZoneODSelection ODSelection = null, AssignSchemeZone origin = null, AssignSchemeZone destination = null, IEnumerable<int> mcClasses = null,
            enumSITripMatrixDialogTypes tripMatrixType = enumSITripMatrixDialogTypes.Default, int ReportOption = 0, UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // Every branch ends in a return, so at most one fragment family is handled per call.
            // When isUserReport is true and a heading is added, Blocks.InsertBefore needs
            // LastBlock as an existing sibling, so the document must already hold at least one
            // block. An ID that matches no case and no prefix in the default branch leaves the
            // document and the dispose list unchanged.
            switch (fragmentID)
            {
                case 40101:
                    {
                        // The summary fragment gets no scheme, heading or dispose entry. It is
                        // only constructed and copied.
                        AssignSummaryFlowDoc fragmentOne = new AssignSummaryFlowDoc();
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40201:
                    {
                        AssignNetworkLayoutFlowDoc fragmentOne = new AssignNetworkLayoutFlowDoc();
                        // The heading goes in before the fragment's content is copied, so it is
                        // already in the document when CopyAllSectionsToReport runs.
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Assign Network Layout", new Paragraph()));
                        fragmentOne.AssignScheme = assignScheme;
                        // The layout object is handed to the caller's dispose list. The fragment
                        // itself is not added.
                        _objectToDisposeList.Add(fragmentOne.NetworkLayout);
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40202:
                    {
                        // This branch adds nothing to the dispose list. Case 40302 and case 40402
                        // build the same fragment in the same way, but only after their visibility
                        // checks.
                        AssignNetworkLayoutSitesAndZonesFlowDoc fragmentOne = new AssignNetworkLayoutSitesAndZonesFlowDoc();
                        Paragraph layoutSitesAndZones = new Paragraph();
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Zones In Assign Network", layoutSitesAndZones));

                        fragmentOne.AssignScheme = assignScheme;
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40301:
                    {
                        // The using block disposes the fragment when the return inside it runs,
                        // while its NetworkLayout stays in the caller's list.
                        using (AssignDesireLinesFlowDoc fragmentFflowDoc = new AssignDesireLinesFlowDoc())
                        {
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Desire Lines Display", new Paragraph()));

                            // Only these two ReportOption values set the volume type. With the
                            // default ReportOption of 0, or any other value, the property keeps
                            // whatever the fragment started with.
                            if (ReportOption == 40301)
                                fragmentFflowDoc.AssignVolumeType = enumAssignVolumeTypes.Assign;
                            else if (ReportOption == 40302)
                                fragmentFflowDoc.AssignVolumeType = enumAssignVolumeTypes.Fixed;

                            fragmentFflowDoc.MCClass = mClass;
                            fragmentFflowDoc.AssignScheme = assignScheme;
                            // The layout is added before the copy, so it is in the caller's list
                            // even if CopyAllSectionsToReport throws.
                            _objectToDisposeList.Add(fragmentFflowDoc.NetworkLayout);
                            CopyAllSectionsToReport(fragmentFflowDoc, ref document);
                            return;
                        }
                    }

                case 40302:
                    {
                        // This checks whether the Desire Lines fragment (40301) of standard report
                        // 403 has its summary turned on. If the report setting, the fragment
                        // setting or the flag is missing, summaryVisible is null.
                        StandardReportSetting reportSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 403);
                        bool? summaryVisible = reportSetting?.StandardReportFragmentSettings.FirstOrDefault(f => f.ReportFragmentID == 40301)?.SummaryVisible;
                        // GetValueOrDefault turns null into false. For example, with no saved
                        // setting and isUserReport false, the test is !(false || false), so the
                        // method returns without adding anything. User reports always continue.
                        if (!(summaryVisible.GetValueOrDefault() || isUserReport))
                            return;

                        // The zones fragment is added only when the check above passes, so a
                        // standard report shows it alongside desire lines only when their summary
                        // is enabled.
                        AssignNetworkLayoutSitesAndZonesFlowDoc fragmentOne = new AssignNetworkLayoutSitesAndZonesFlowDoc();
                        Paragraph layoutSitesAndZones = new Paragraph();
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Zones In Assign Network", layoutSitesAndZones));

                        fragmentOne.AssignScheme = assignScheme;
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40401:
                    {
                        // This mirrors case 40301 for G/A trips, with volume type chosen by
                        // ReportOption 40401 or 40402.
                        using (AssignGATripsFlowDoc fragmentOne = new AssignGATripsFlowDoc())
                        {
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("G/A Trip Display", new Paragraph()));

                            if (ReportOption == 40401)
                                fragmentOne.AssignVolumeType = enumAssignVolumeTypes.Assign;
                            else if (ReportOption == 40402)
                                fragmentOne.AssignVolumeType = enumAssignVolumeTypes.Fixed;

                            fragmentOne.MCClass = mClass;
                            fragmentOne.AssignScheme = assignScheme;
                            _objectToDisposeList.Add(fragmentOne.NetworkLayout);
                            CopyAllSectionsToReport(fragmentOne, ref document);
                            return;
                        }
                    }

                case 40402:
                    {
                        // Same gate as case 40302, but it reads report 404 and fragment 40401.
                        // Missing settings again count as hidden for standard reports.
                        StandardReportSetting reportSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 404);
                        bool? summaryVisible = reportSetting?.StandardReportFragmentSettings.FirstOrDefault(f => f.ReportFragmentID == 40401)?.SummaryVisible;
                        if (!(summaryVisible.GetValueOrDefault() || isUserReport))
                            return;

                        AssignNetworkLayoutSitesAndZonesFlowDoc fragmentOne = new AssignNetworkLayoutSitesAndZonesFlowDoc();
                        Paragraph layoutSitesAndZones = new Paragraph();
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Zones In Assign Network", layoutSitesAndZones));

                        fragmentOne.AssignScheme = assignScheme;
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40501:
                    {
                        AssignTripSummaryFlowDoc fragmentOne = new AssignTripSummaryFlowDoc();
                        // For user reports the ODSelection argument is ignored, and the scheme's
                        // all-zone selection is used instead. So assignScheme.VolumeBin must be
                        // non-null there. For standard reports, the passed selection, possibly
                        // null, is used.
                        fragmentOne.AssignZoneODSelection = isUserReport ? assignScheme.VolumeBin.AllZoneODSelection : ODSelection;
                        fragmentOne.AssignScheme = assignScheme;
                        // Here the fragment itself, not a layout, is kept for later disposal.
                        _objectToDisposeList.Add(fragmentOne);
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40601:
                    {
                        AssignTripODMCPerformanceFlowDoc fragmentOne = new AssignTripODMCPerformanceFlowDoc();
                        // This uses the same selection rule as the trip summary: all zones for
                        // user reports, the caller's ODSelection otherwise.
                        fragmentOne.AssignZoneODSelection = isUserReport ? assignScheme.VolumeBin.AllZoneODSelection : ODSelection;
                        fragmentOne.AssignScheme = assignScheme;
                        _objectToDisposeList.Add(fragmentOne);
                        CopyAllSectionsToReport(fragmentOne, ref document);
                        return;
                    }

                case 40602:
                    {
                        // One route-performance fragment is emitted per qualifying movement class.
                        // mcClasses, origin and destination must be non-null here, since they are
                        // enumerated and dereferenced without checks.
                        foreach (int mc in mcClasses)
                        {
                            // This finds the output OD pair whose origin and destination match the
                            // two zones' movement zone IDs. If no pair matches, oneOD is null and
                            // this class is skipped.
                            OutputAssignOD oneOD = assignScheme.OutputAssignScheme.OutputAssignODs.FirstOrDefault(od => od.OriginId == origin.MovementZoneId && od.DestinationId == destination.MovementZoneId);
                            // Class 0 qualifies whenever the OD pair exists. Any other class
                            // qualifies only if some route has a positive total at that class
                            // index. For example, with mcClasses {0, 2}, class 2 is skipped when
                            // every route's VMCTotalAllRoutes[2] is 0.
                            if (oneOD != null && (mc == 0 || oneOD.OutputAssignODRoutes.Any(od => od.VMCTotalAllRoutes[mc] > 0)))
                            {
                                AssignTripODMCRoutesPerformanceFlowDoc fragmentOne = new AssignTripODMCRoutesPerformanceFlowDoc();
                                Paragraph servLabelsFragmentName = new Paragraph();
                                // Each qualifying class gets its own heading, so a user report
                                // with two classes shows the title twice.
                                if (isUserReport)
                                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Assign Trip Performance For Routes", servLabelsFragmentName));

                                // Unlike cases 40501 and 40601, this always uses the caller's
                                // ODSelection, even for user reports.
                                fragmentOne.AssignZoneODSelection = ODSelection;
                                fragmentOne.MCClass = mc;
                                fragmentOne.AssignScheme = assignScheme;
                                _objectToDisposeList.Add(fragmentOne);
                                CopyAllSectionsToReport(fragmentOne, ref document);
                            }
                        }
                        return;
                    }

                case 41001:
                    {
                        using (AssignInputFixedPathsFlowDoc inputFixedRoutesFragment = new AssignInputFixedPathsFlowDoc())
                        {
                            // The heading paragraph is only created when a heading is needed.
                            if (isUserReport)
                            {
                                Paragraph servLabelsFragmentName = new Paragraph();
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Fixed Routes ", servLabelsFragmentName));
                            }

                            inputFixedRoutesFragment.MCClass = mClass;
                            inputFixedRoutesFragment.AssignScheme = assignScheme;
                            // This follows the same ownership pattern as the layout fragments
                            // above: the fragment is disposed by using, and its layout goes to the
                            // caller's list.
                            _objectToDisposeList.Add(inputFixedRoutesFragment.NetworkLayout);
                            CopyAllSectionsToReport(inputFixedRoutesFragment, ref document);
                            return;
                        }
                    }

                case 41301:
                    {
                        using (AssignTripMatrixFlowDoc fragmentOne = new AssignTripMatrixFlowDoc())
                        {
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Trip Matrix", new Paragraph()));
                            // The columns come from the mcClasses argument, and the assign and
                            // fixed volume switches come from the trip matrix options in
                            // UserSettingsManager.
                            fragmentOne.MCClassesForColumnMatrix = mcClasses;
                            fragmentOne.ShowAssignTrips = UserSettingsManager.Options_TripMatrix.Include_Assign_Volumes;
                            fragmentOne.ShowFixedTrips = UserSettingsManager.Options_TripMatrix.Include_Fixed_Volumes;
                            fragmentOne.TripMatrixType = tripMatrixType;
                            fragmentOne.AssignScheme = assignScheme;
                            // The document's minimum page width only grows. For example, a
                            // fragment needing 900 with a document at 800 gives 900, while a
                            // document already at 1000 stays 1000. It is set before the copy, so
                            // the wider page applies when the matrix content is added.
                            document.MinPageWidth = Math.Max(fragmentOne.MinPageWidth, document.MinPageWidth);
                            CopyAllSectionsToReport(fragmentOne, ref document);
                            _objectToDisposeList.Add(fragmentOne);
                            return;
                        }
                    }

                case 41501:
                    {
                        // Here the heading is inserted before the fragment is constructed. The
                        // fragment is then disposed at the end of the using block, and nothing is
                        // added to the dispose list.
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Diagnostics", new Paragraph()));
                        using (AssignDiagnosticsFlowDoc fragmentOne = new AssignDiagnosticsFlowDoc())
                        {
                            fragmentOne.AssignScheme = assignScheme;
                            CopyAllSectionsToReport(fragmentOne, ref document);
                        }
                        return;
                    }

                default:
                    {
                        // Fragment families are recognised by the leading digits of the ID's
                        // decimal text, checked in the order 409, 407, 408, 411, 412. The first
                        // match returns.
                        if (fragmentID.ToString().StartsWith("409"))
                        {
                            // The last two digits select the movement display. For example, 40905
                            // gives 5, which is looked up as MovementDisplay_id 5.
                            int fragmentMovDisplayID = fragmentID % 100;
                            // FirstOrDefault takes the first entry if several share the ID. A
                            // missing entry ends the method before any heading is written.
                            Options_MovementDisplay movementDisplayOptions = UserSettingsManager.Options_MovementDisplays.FirstOrDefault(d => d.MovementDisplay_id == fragmentMovDisplayID);
                            if (movementDisplayOptions == null)
                                return;

                            // The heading uses the display's user-defined name rather than a fixed
                            // title.
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName(movementDisplayOptions.Name, new Paragraph()));

                            AssignMovementDisplayFlowDoc fragmentOne = new AssignMovementDisplayFlowDoc();
                            // The same fragment class serves both movement displays (true here)
                            // and approach displays (false in the 407 branch).
                            fragmentOne.IsMovementDisplay = true;
                            fragmentOne.MovementDisplayInfo = movementDisplayOptions.ResMovDisplay;
                            fragmentOne.MCClass = mClass;
                            fragmentOne.Network = assignScheme.Network;
                            fragmentOne.AssignScheme = assignScheme;
                            // The fragment is copied first and added to the dispose list
                            // afterwards, so an exception in the copy leaves it out of the list.
                            fragmentOne.AssignZoneODSelection = isUserReport ? assignScheme.VolumeBin.AllZoneODSelection : ODSelection;
                            CopyAllSectionsToReport(fragmentOne, ref document);
                            _objectToDisposeList.Add(fragmentOne);
                            return;
                        }

                        if (fragmentID.ToString().StartsWith("407"))
                        {
                            // SingleOrDefault throws InvalidOperationException if two approach
                            // displays share the ID, unlike the FirstOrDefault lookup for movement
                            // displays.
                            Options_ApproachDisplay approachDisplayOptions = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(d => d.ApproachDisplay_id == fragmentID % 100);
                            if (approachDisplayOptions == null)
                                return;

                            Paragraph approachDisplayFragmentName = new Paragraph();
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName(approachDisplayOptions.Name, approachDisplayFragmentName));

                            AssignMovementDisplayFlowDoc fragmentOne = new AssignMovementDisplayFlowDoc();
                            // The approach display sets no MCClass, so the mClass argument has no
                            // effect on this branch.
                            fragmentOne.IsMovementDisplay = false;
                            fragmentOne.MovementDisplayInfo = approachDisplayOptions.ResMovDisplay;
                            fragmentOne.Network = assignScheme.Network;
                            fragmentOne.AssignScheme = assignScheme;
                            fragmentOne.AssignZoneODSelection = isUserReport ? assignScheme.VolumeBin.AllZoneODSelection : ODSelection;
                            CopyAllSectionsToReport(fragmentOne, ref document);
                            _objectToDisposeList.Add(fragmentOne);
                            return;
                        }

                        if (fragmentID.ToString().StartsWith("408"))
                        {
                            // This uses the same last-two-digit lookup as above, with lane display
                            // options. Duplicate IDs throw, and a missing one returns quietly.
                            Options_LaneDisplay laneDisplayOptions = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(d => d.LaneDisplay_id == fragmentID % 100);
                            if (laneDisplayOptions == null)
                                return;

                            Paragraph laneDisplayFragmentName = new Paragraph();
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName(laneDisplayOptions.Name, laneDisplayFragmentName));

                            AssignNetworkLaneDisplayFlowDoc fragmentOne = new AssignNetworkLaneDisplayFlowDoc();
                            fragmentOne.MovementDisplayInfo = laneDisplayOptions.ResMovDisplay;
                            fragmentOne.Network = assignScheme.Network;
                            fragmentOne.AssignScheme = assignScheme;
                            fragmentOne.AssignZoneODSelection = isUserReport ? assignScheme.VolumeBin.AllZoneODSelection : ODSelection;
                            // Both the layout and the fragment are put in the dispose list before
                            // the copy.
                            _objectToDisposeList.Add(fragmentOne.NetworkLayout);
                            _objectToDisposeList.Add(fragmentOne);
                            CopyAllSectionsToReport(fragmentOne, ref document);
                            return;
                        }

                        if (fragmentID.ToString().StartsWith("411"))
                        {
                            // The last two digits of a 411xx ID pick the OD trip display options.
                            // A missing entry ends the method quietly, as for the displays above.
                            Options_AssignODTripDisplay displayOptions = UserSettingsManager.Options_AssignODTripDisplay.SingleOrDefault(d => d.ODPerformance_id == fragmentID % 100);
                            if (displayOptions == null)
                                return;
                            // Because the lookup matched on fragmentID % 100, this equals those
                            // two digits. For example, 41103 gives a trip performance ID of 3.
                            int tripPerformanceID = displayOptions.ODPerformance_id;
                            using (AssignODPathsFlowDoc odPathsFragment = new AssignODPathsFlowDoc())
                            {
                                Paragraph routeDisplayFragmentName = new Paragraph();
                                // The heading combines a fixed prefix with the selected display's
                                // name.
                                if (isUserReport)
                                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Trip Route Display - " + displayOptions.Name, routeDisplayFragmentName));

                                odPathsFragment.MCClass = mClass;
                                odPathsFragment.TripPerformanceID = tripPerformanceID;
                                odPathsFragment.Network = assignScheme.Network;
                                odPathsFragment.AssignScheme = assignScheme;
                                odPathsFragment.AssignZoneODSelection = isUserReport ? assignScheme.VolumeBin.AllZoneODSelection : ODSelection;
                                // Only the layout is kept. The paths fragment is disposed when the
                                // using block exits.
                                _objectToDisposeList.Add(odPathsFragment.NetworkLayout);
                                CopyAllSectionsToReport(odPathsFragment, ref document);
                                return;
                            }
                        }

                        if (fragmentID.ToString().StartsWith("412"))
                        {
                            // Fixed route displays share the OD trip display options with the 411
                            // family, so 41103 and 41203 resolve to the same entry.
                            Options_AssignODTripDisplay displayOptions = UserSettingsManager.Options_AssignODTripDisplay.SingleOrDefault(d => d.ODPerformance_id == fragmentID % 100);
                            if (displayOptions == null)
                                return;
                            int tripPerformanceID = displayOptions.ODPerformance_id;
                            using (AssignFixedRouteFlowsFlowDoc fragmentOne = new AssignFixedRouteFlowsFlowDoc())
                            {
                                if (isUserReport)
                                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName("Fixed Route Display - " + displayOptions.Name, new Paragraph()));
                                fragmentOne.MCClass = mClass;
                                // Only routes flagged for assign reports are passed, in the
                                // network's sorted order. ToList fixes the set at this moment
                                // instead of leaving a deferred query on the fragment.
                                fragmentOne.AssignSchemeODFixedRoutes = assignScheme.Network.SortedRoutes.Where(r => r.IsIncludedInAssignReports).ToList();
                                fragmentOne.TripPerformanceID = tripPerformanceID;
                                fragmentOne.Network = assignScheme.Network;
                                fragmentOne.AssignScheme = assignScheme;
                                CopyAllSectionsToReport(fragmentOne, ref document);
                                // This fragment is both added to the dispose list and disposed by
                                // the using block on return.
                                _objectToDisposeList.Add(fragmentOne);
                                return;
                            }
                        }

                        // This is reached for IDs in no known family, or for whichever of the five
                        // prefixes the checks above did not match.
                        return;
                    }
            }
        }
    }
}
