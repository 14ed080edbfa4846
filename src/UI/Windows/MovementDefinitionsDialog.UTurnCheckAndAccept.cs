/*
 * Checks u-turn movements against the islands on each leg of the site and applies the dialog's
 * accepted edits to the site. CheckIfUTurnThroughIsland looks at each u-turn for an adjacent
 * approach/exit lane pair not split by an island, and warns on the first u-turn without one.
 * DoAcceptChanges deletes routes queued in _routesToDelete and works out which movement data
 * changed. It then resets only the site data those changes affect before running the base dialog's
 * accept step.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MovementDefinitionsDialog.xaml
    /// </summary>
    public partial class MovementDefinitionsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Returns false at the first u-turn with no island-free lane pair, after focusing the
        /// movement definitions tab and showing a warning with the leg's orientation name;
        /// otherwise returns true.
        /// </summary>
        private bool CheckIfUTurnThroughIsland()
        {
            foreach (Leg leg in this.Site.SortedLegs)
            {
                if (!leg.SortedExistingMovVehODs.Any())
                {
                    continue;
                }

                //Case of u-turn before an island
                if (leg.Is_uturn_before_intersection)
                {
                    // Legs flagged this way are exempt from the island check.
                    continue;
                }

                foreach (Movement_vehicle_od movVehOD in leg.SortedExistingMovVehODs)
                {
                    //Not a u-turn
                    if (movVehOD.Origin != movVehOD.Destination)
                    {
                        continue;
                    }

                    Leg_item previousLegItem = null;
                    bool islandFreePair = false;
                    // The scan depends only on the leg's items, so every u-turn on the same leg
                    // gets the same outcome.
                    foreach (Leg_item legItem in leg.SortedLegItems)
                    {
                        if (previousLegItem == null)
                        {
                            previousLegItem = legItem;
                            continue;
                        }

                        // An approach lane directly followed by an exit lane, with no island
                        // between them, lets the u-turn cross without an island, so this u-turn
                        // passes.
                        if ((previousLegItem.ApproachLane != null) &&
                            (legItem.ExitLane != null))
                        {
                            islandFreePair = true;
                            break;
                        }

                        if ((previousLegItem.ExitLane != null) &&
                            (legItem.ApproachLane != null))
                        {
                            islandFreePair = true;
                            break;
                        }

                        // An item without an island becomes the new partner. A connected island
                        // clears previousLegItem, so lanes across it never pair. An unconnected
                        // island leaves the partner unchanged, so approach, island, exit still
                        // passes.
                        if (legItem.Island == null)
                        {
                            previousLegItem = legItem;
                        }
                        else if (legItem.Island.ConnectedIsland != null)
                        {
                            previousLegItem = null;
                        }
                    }

                    if (islandFreePair)
                    {
                        continue;
                    }

                    tabitemMovementDefs.Focus();

                    System.Windows.MessageBox.Show(string.Format(Application.Current
                        .TryFindResource("dialogtextMovementDefinitionsUTurnThroughIsland") as string, leg.OrientationName), 
                                    string.Format(Application.Current.TryFindResource("dialogtextMovementDefinitionsUTurnThroughIsland") as string, this.Site.Name),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Site data is changed only when the dialog was edited and has a site; the base accept
        /// step and the refresh check always run.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            if (DialogEdited && (this.Site != null))
            {
                //...remove data tabs for deleted routes
                foreach (Route route in _routesToDelete)
                {
                    (Application.Current.MainWindow as MainWindow).TabItemsManager.RemoveRouteTabItems(route);
                }

                // Each network gets only its own queued routes, and networks with none are
                // skipped.
                foreach (Network network in Site.Project.SortedNetworks)
                {
                    IEnumerable<Route> networkRoutesToDelete = _routesToDelete.Where(x => x.Network == network);
                    if (networkRoutesToDelete.Any())
                    {
                        network.DeleteRoutes(networkRoutesToDelete, true, true);
                    }
                }

                //Apply modifications for changed data and calculate
                //==================================================================
                HashSet<EffectedOD> movVehODsChanged = EffectedODFactory.CreateEffectedODHashSet();

                // Both checks receive movVehODsChanged and may add ODs to it; whatever the set
                // holds drives the lane flow proportion reset further down.
                CheckMovClassIncludedChange(movVehODsChanged,
                                            out var movClassesIncludedChanged,
                                            out var movClassesExcludedChanged);
                var movBeforeIntersectionChange = CheckMovExistChange(movVehODsChanged);
                var movUTurnBeforeIntersectionChange = CheckUTurnBeforeIntersectionChange();

                // A change to the u-turn flag alone leaves this data in place and only resets
                // control data below.
                if ((movClassesIncludedChanged) 
                    || (movClassesExcludedChanged) 
                    || (movBeforeIntersectionChange))
                {
                    Site.ResetMovVehODMC();   //Restore the complete set of data in Mov VehOD MC... if movements have changed
                }

                if ((movClassesIncludedChanged) 
                    || (movClassesExcludedChanged) 
                    || (movBeforeIntersectionChange)
                    || (movUTurnBeforeIntersectionChange))
                {
                    this.Site.ResetMovControlData();
                }

                // Because && short-circuits, CheckPriorityRelatedDataChanged is called only when
                // excluded classes changed.
                if (_movControls != null)
                {
                    //Check PCE or veh/pax factors have changed, and update results if needed
                    var pceChanged = movClassesExcludedChanged && Site.CheckPriorityRelatedDataChanged(_movControls);

                    if ((pceChanged) 
                        || (movBeforeIntersectionChange)
                        || (movUTurnBeforeIntersectionChange))
                    {
                        this.Site.ResetVehPriorityData(false);
                    }
                }

                if (movVehODsChanged.Any())
                {
                    Site.ResetLaneMovementFlowProportions(movVehODsChanged, null); //Added to reset the lane group calcs after changing to include/exclude
                }

                IEnumerable<Leg> legsWithODMovsAsOriginForCalcs = Site.SortedLegs_HasODMovsAsOrigin;
                var resultTarget = Site.ResultTarget_DemandSensitivity;
                // Keeps the demand sensitivity origin valid. Suppose legs with OD movements as
                // origin have orientations 1 and 5 and the origin is 3: the origin becomes 1, the
                // first such leg. If no leg has such movements, the origin is left unchanged.
                if ((resultTarget != null)
                    && legsWithODMovsAsOriginForCalcs.Any()
                    && !legsWithODMovsAsOriginForCalcs.Any(leg => (int)leg.Orientation == resultTarget.Vehmov_origin))
                {
                    resultTarget.Vehmov_origin = (int)legsWithODMovsAsOriginForCalcs.FirstOrDefault().Orientation;
                }
            }

            base.DoAcceptChanges();

            // DialogResult is a nullable bool, so both false and null lead to the refresh.
            if ((this.Site != null) && (DialogResult != true))
            {
                RefreshOldDialogData();
            }
        }
    }    
}
