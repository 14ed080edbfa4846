/*
 * Commits the route configuration dialog's site list to its Route when the dialog is accepted, and
 * clears the dialog's site copies when it is rejected. On accept, only the site-count check can
 * stop the save. After that, RouteNwSites are matched by Position: entries are removed, kept or
 * added to mirror the dialog. Zone and movement-class checks then feed one combined warning box,
 * signal offset flags and coordinated outputs are updated, and name and ID are copied. The base
 * accept runs next, then the UI refresh and reprocessing or clearing of network output. Two signal
 * offset validations run last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignRouteConfigurationWindow.xaml
    /// </summary>
    public partial class AssignRouteConfigurationWindow : MasterRouteBasedDialog
    {
        protected override void DoAcceptChanges()
        {
            // Zero or one entries fails here, before any Route change, so the Route keeps its
            // previous site list.
            if (RouteSites.Count <= 1)
            {
                MessageBox.Show("A Route must include at least two movements belonging to two separate Sites.", "Route Configuration Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                _isSubmitChangeOK = false;
                return;
            }

            // Remove route nw sites whose RouteConfigurationListItem has been deleted
            List<RouteNwSite> deletedRNSs = Route.RouteNwSites.Where(rns => !RouteSites.Any(rcli => rcli.Position == rns.Position)).ToList();
            // Removal runs before the snapshot below so that deleted entries cannot be matched
            // against dialog positions.
            Route.RemoveRouteNwSites(deletedRNSs);

            // Capture the newly saved route nw sites to re-assign them to the Route object.
            // (We'll lose them if we don't capture them before submitting changes).
            var savedRouteNwSites = Route.RouteNwSites.ToList();

            // Update the RouteNwSites with any edits and additions
            using (var iter = RouteSites.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var dialogCopy = iter.Current;
                    // Dialog entries pair with saved sites by Position alone; SingleOrDefault
                    // throws if two saved sites share a Position.
                    var routeNwSite = savedRouteNwSites.SingleOrDefault(x => x.Position == dialogCopy.Position);
                    if (routeNwSite != null)
                    {
                        // This writes back the same Position it matched on, so a matched site
                        // keeps its existing NetworkSite and orientations.
                        routeNwSite.Position = dialogCopy.Position;
                    }
                    else
                    {
                        // Any position with no saved site becomes a new RouteNwSite, with the
                        // dialog's integer orientations cast to enumSILegOrientations.
                        Route.AddRouteNwSite(new RouteNwSite()
                        {
                            NetworkSite = dialogCopy.NetworkSite,
                            Origin = (enumSILegOrientations)dialogCopy.Origin,
                            Destination = (enumSILegOrientations)dialogCopy.Destination,
                            Position = dialogCopy.Position
                        });
                    }
                }
            }

            var bError = false;
            var bWarn = false;
            var bWarn2 = false;

            // A missing origin or destination zone only adds a line to the warning below and also
            // skips the volume check; it does not cancel the save.
            if (ZoneOrigin == null || ZoneDestination == null)
            {
                bError = true;
            }

            var mcsInException = Route.MCClasses_ExistInAllPath.ToList();
            var mcsInIncluded = Route.IncludedMCClasses.ToList();

            // Differing counts mean some included classes are not present in every path. For
            // example, included {1,2,3} against {1,3} leaves mcsInspect = {2}.
            if (mcsInIncluded.Count != mcsInException.Count)
            {
                //select the included movement classes that do not exist in all paths.
                var mcsInCommon = mcsInIncluded.Intersect(mcsInException).ToList();
                var mcsInspect = new List<int>();
                foreach (var mc in mcsInIncluded)
                {
                    if (!mcsInCommon.Contains(mc)) mcsInspect.Add(mc);
                }

                if (!bError && AssignScheme != null && AssignScheme.SelectedSchemeDemandScenario != null)
                {
                    // The active set is the first sorted volume set of the selected demand
                    // scenario; First throws if that scenario has none.
                    var activeVolumeSet = AssignScheme.VolumeBin.VolumeSets.FirstOrDefault(f => f == AssignScheme.SelectedSchemeDemandScenario.SortedSchemeVolumeSets.First().VolumeSet);
                    if (activeVolumeSet != null)
                    {
                        var tripMatrixZoneOD = activeVolumeSet.TripMatrix.MatrixZoneODs;

                        if (ZoneOrigin != null && ZoneDestination != null)
                        {
                            //select only the movements with non-zero volume.
                            var selectedMCs = tripMatrixZoneOD.Where(a => (a.OriginZone == ZoneOrigin && a.DestinationZone == ZoneDestination)).SelectMany(m => m.SortedMatrixZoneODMCs).Where(a => mcsInspect.Contains(a.MCClass)).Where(a => (a.RouteVolume != 0));

                            // The warning is raised only when an inspected class carries non-zero
                            // route volume for this exact origin-destination zone pair.
                            if (selectedMCs.Any())
                            {
                                bWarn = true;
                            }
                        }
                    }
                }
            }

            if (!Route.Network.IsAllRouteNetworkSitesIncludedMCCLassesHaveConsistentBaseClasses(Route))
            {
                bWarn2 = true;
            }

            // Handle any warnings...
            if (bError || bWarn || bWarn2)
            {
                // Each message text comes from a resource lookup; if a key is not found, the cast
                // yields null and only the newline is appended.
                String msg = "The following issues have been detected: \n";
                String errorZoneRepeated = TryFindResource("dialogtextRouteConfiguration_ZonesErrorMessage") as String;
                String warnMCsInconsistent = TryFindResource("dialogtextRouteConfiguration_MCsInconsistentMessage") as String;
                String warnInconsistentBaseMC = TryFindResource("dialogtextRouteConfiguration_BaseMCInconsistentMessage") as String;

                if (bError)
                {
                    msg += errorZoneRepeated + "\n";
                }

                if (bWarn)
                {
                    msg += warnMCsInconsistent + "\n";
                }

                if (bWarn2)
                {
                    msg += warnInconsistentBaseMC;
                }
                // A single box lists every detected issue, and processing continues after it is
                // dismissed.
                MessageBox.Show(msg, "Assign Fixed Route Configuration Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            var checkBaseMCConsistency = false;
            Route.CheckSignalOffsetCalMCClass(ref checkBaseMCConsistency);

            Route.CheckIsValidForSignalOffsetCalc();

            // When this route is set to Calculate and no route in the network is included in the
            // offset calculation, this route is included, so the network has at least one.
            if (Route.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.Calculate && !Route.Network.SortedSignalOffsetRoutes.Any(r => r.IsIncludedInSignalOffsetCal))
            {
                Route.IsIncludedInSignalOffsetCal = true;
            }

            Route.CalculateCoordinatedMovOutputData();

            Route.Name = RouteName;
            Route.RouteID = RouteID;

            DialogEdited = true;

            // The base accept runs before the site-list notification and the sites listbox
            // refresh, so both follow the committed state.
            base.DoAcceptChanges();
            Route.NotifySiteListChanged();
            MainWindow.ApplicationRefreshListboxSitesCommand.Execute(null, System.Windows.Application.Current.MainWindow);

            if (Route.Network.HasNetworkOutput)
            {
                // With offset option 0 and this route included, network output is removed rather
                // than recomputed. Otherwise only this route is reprocessed, through the
                // multi-route path if it is in the multi-route summary.
                if (Route.Network.SignalOffsetOption == 0 && Route.IsIncludedInSignalOffsetCal)
                {
                    Route.Network.RemoveOutput(true, true);
                }
                else if (Route.IsIncludedInMultiRoutesSummary)
                {
                    ((MainWindow)System.Windows.Application.Current.MainWindow).ProcessingEngine.ProcessNetworkByRoutes((MainWindow)System.Windows.Application.Current.MainWindow, Route.Network, new Route[] { Route }, Route.Network.AssignScheme);
                }
                else
                {
                    ((MainWindow)System.Windows.Application.Current.MainWindow).ProcessingEngine.ProcessRoute((MainWindow)System.Windows.Application.Current.MainWindow, Route, Route.Network.AssignScheme);
                }
            }

            if (!Route.Network.ValidateSignalOffsetPrimaryRouteRefSite())
            {
                MessageBox.Show(TryFindResource("msgboxtextModifyRouteNoReferenceSite") as String, TryFindResource("msgboxtextNetworkTimingWarningCaption") as String, MessageBoxButton.OK, MessageBoxImage.Warning);
                // Returning here skips the priority-order check, so at most one of these two
                // warnings is shown.
                return;
            }

            if (!Route.Network.ValidateSignalOffsetRoutePriorityOrder())
            {
                MessageBox.Show(TryFindResource("msgboxtextModifyRouteRoutePriorityOrder") as String, TryFindResource("msgboxtextNetworkTimingWarningCaption") as String, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        protected override void DoRejectChanges()
        {
            using (var iter = RouteSites.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    // Each dialog copy has its NetworkSite cleared before the base reject runs.
                    iter.Current.NetworkSite = null;
                }
            }

            DialogEdited = true;

            base.DoRejectChanges();
        }
    }
}
