/*
 * Edits how each approach lane's flow splits across exit lanes, by movement class. The wait cursor
 * set on construction is cleared once a site arrives. The site handler then resets each leg's
 * current item, selects all classes and refreshes highlighting. Validation walks each included
 * class and each pair of legs that has a possible vehicle origin-destination, and sums every
 * approach lane's shares into the destination leg. It stops at the first total that is not 100. F2
 * and Shift+F2 step through lanes across legs, and class or leg changes refresh highlighting.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for LaneMovementsDialog.xaml
    /// </summary>
    public partial class LaneMovementsDialog : UI.Controls.MasterSiteBasedDialog
    {
        public LaneMovementsDialog()
            : base() // the master site dialog's initialisation (MasterDialog, MasterSIProjectDBBasedDialog constructors)
        {

            // The wait cursor stays until SitePropertyChanged resets it to null.
            Mouse.OverrideCursor = Cursors.Wait;

            InitializeComponent();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (Site != null)
            {
                // The inner loop clears CurrentLegItem once per item, so a leg with a null or
                // empty item list keeps its current item.
                foreach (Leg sourceLeg in Site.Legs)
                    foreach (Leg_item sourceLegItem in sourceLeg.Leg_items?? [])
                        sourceLeg.CurrentLegItem = null;

                Site.CurrentMC = Movement_class.All;
                RefreshLaneMovementsForHighlight();
            }

            // The cursor is reset even when Site is null, so the wait cursor never outlives site
            // assignment.
            Mouse.OverrideCursor = null;

            base.SitePropertyChanged( args );
        }

        protected override Boolean DoValidateChanges()      // Note: should always use explict validation - this catches any remaining issues not already trapped
        {
            // Binding errors stop validation before any share totals are checked.
            if (HasInputError(this))
                return false;

            bool OK = true;

            foreach (Movement_class mc in Site.IncludedMovementClasses)
                foreach (Leg destLeg in Site.SortedLegs)
                    foreach (Leg sourceLeg in Site.SortedLegs)
                    {
                        // Leg pairs with no possible vehicle origin-destination need no shares, so
                        // their lanes are skipped.
                        if (!Site.SortedPossibleMovement_vehicle_ods.Any(vod => vod.OriginLeg == sourceLeg && vod.DestinationLeg == destLeg))
                        {
                            continue;
                        }
                        foreach (Lane sourceLane in sourceLeg.SortedApproachLanes)
                        {
                            // Only the first approach movement to destLeg counts. Lanes with none,
                            // or whose current-version classes lack mc, are not checked.
                            Lane_approach_movement laneApproachMovement = sourceLane.LaneApproach.Lane_approach_movements.FirstOrDefault(lam => lam.DestinationLeg == destLeg);

                            if (laneApproachMovement == null)
                                continue;

                            if (!laneApproachMovement.CurrentVersionLaneApproachMovementMCs.Any(lammc => lammc.Movement_class == mc))
                                continue;

                            decimal flowProportion = 0;

                            // Adds the shares of every movement from this lane into any lane of
                            // destLeg. A movement without an entry for mc adds nothing. For
                            // example, 60 + 40 gives 100 and passes, while 60 + 30 gives 90 and
                            // fails.
                            foreach (var laneMovement in sourceLane.Lane_movements_as_SourceLane.Where(lm => lm.DestinationLane.Leg == destLeg))
                            {
                                Lane_movement_mc laneMovementMC = laneMovement.CurrentVersionLaneMovementMCs.FirstOrDefault(lmmc => lmmc.Movement_class == mc);

                                if (laneMovementMC == null)
                                    continue;

                                flowProportion += (decimal)laneMovementMC.Flow_proportion;
                            }

                            // Shares are summed as decimals, so entries such as 33.3 + 33.3 + 33.4
                            // reach 100; thirds such as 33.33333 are let through by a small
                            // tolerance for each lane, exit and class.
                            if (Math.Abs(flowProportion - 100) < 0.0001m)
                                continue;

                            OK = false;

                            // The warning names the class, both legs in upper case and the lane
                            // number, so the user can find the faulty entries.
                            string msg = string.Format(TryFindResource("dialogtextInputFlowProportionErrorText") as string, mc.Display_id_ForDisplay, sourceLeg.OrientationName.ToUpper(), sourceLane.Laneno_ForDisplay, destLeg.OrientationName.ToUpper());
                            MessageBox.Show(msg, string.Format(Application.Current.TryFindResource("dialogtextInputFlowProportionError") as string), MessageBoxButton.OK, MessageBoxImage.Warning);

                            // Returning at the first bad total shows one warning at a time, so OK
                            // is only ever true when returned.
                            return false;
                        }
                    }

            return OK;
        }

        private void showErrorMessage( string msg )
        {
            MessageBox.Show( msg, TryFindResource( "msgboxtextLaneConfigErrorCaption" ) as String, MessageBoxButton.OK, MessageBoxImage.Warning );
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if ( e.Key == Key.F2)
            {
                // Only Shift alone steps back; Ctrl+Shift+F2 or plain F2 steps forward.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    ChangeLaneSelection(false);
                else
                    ChangeLaneSelection(true);
            }
        }

        private void ChangeLaneSelection(bool forward)
        {
            Leg_item legItem = selectorLane.SelectedItem as Leg_item;

            // Stepping back from position 0 wraps to the last item of the previous leg. Stepping
            // forward from the last position moves to the first item of the next leg. With three
            // items, position 2 plus forward moves to the next leg.
            if (legItem.Position == 0 && !forward)
            {
                selectorLeg.MoveToPrevious();
                selectorLane.MoveToLast();
            }
            else if (legItem.Position == legItem.Leg.SortedLegItems.Count() - 1 && forward)
            {
                selectorLeg.MoveToNext();
                selectorLane.MoveToFirst();
            }
            else
            {
                if (forward)
                    selectorLane.MoveToNext();
                else
                    selectorLane.MoveToPrevious();
            }
        }

        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Site == null)
                return;

            // With all classes selected, the lane selector shows every discipline so flow
            // proportions can be entered.
            if (Site.CurrentMC == Movement_class.All)
                selectorLane.IsShowingCurrentMCDisciplineOnly = false;  // Populate selector for flow proportions 
            else
                selectorLane.IsShowingCurrentMCDisciplineOnly = true;

            if (Site.CurrentLeg != null)
            {
                // Each approach lane on the current leg is notified, so its discipline display
                // follows the new class.
                foreach (Lane laneApproach in Site.CurrentLeg.SortedApproachLanes)
                    laneApproach.LaneApproach.NotifyLaneDisciplineChanged();
            }

            RefreshLaneMovementsForHighlight();
            RefreshGrid(gridFlowProportion);
        }

        private void selectorLeg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Leg currentLeg = null;

            if (Site != null)
            {
                currentLeg = Site.CurrentLeg;
                if (currentLeg != null)
                {
                    // A non-lane item is swapped for a lane, so highlighting always has a lane to
                    // work from.
                    if (currentLeg.CurrentLegItem.Lane == null)
                    {
                        currentLeg.ChangeCurrentLegItemToLane();
                    }
                }
            }
            else
                return;

            RefreshLaneMovementsForHighlight();
        }
    }
}
