/*
 * Keeps the site's layout highlighting, the movement IDs slide panel and two advanced-tab check
 * boxes in step with the phase movement selected on the advanced tab. UpdateAdvancedTabState uses
 * the selection's type to decide whether the phase transition and undetected options are enabled.
 * It then calls UpdateAdvancedLayoutHighlighting, which writes highlighted lanes, the pedestrian
 * stage and the volume-input movement class into shared Site state. The phase-change handlers
 * re-sync the advanced selection or the phase list to the sequence's current phase and then
 * refresh their view. The other handlers show or hide tip panels and mark the dialog as edited
 * when a progression input combo box changes.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SiteModel = AlroVex.SI.Data.Site;


namespace AlroVex.SI.UI.Windows
{
    public partial class PhasingTimingDialog : Controls.MasterSiteBasedDialog
    {
        /// <summary>
        /// The layout presentation the dialog shows; the movement IDs slide panel follows the
        /// advanced-tab selection in the modes listed in UpdateAdvancedLayoutHighlighting.
        /// </summary>
        internal EditLayoutPresentationMode PresentationMode { get; set; }

        /// <summary>
        /// Tests the advanced selection against three types in turn and returns from the first
        /// branch that handles it; a selection no branch handles ends in
        /// ClearAdvancedLayoutHighlighting.
        /// </summary>
        private void UpdateAdvancedLayoutHighlighting()
        {
            if (phaseAdvanced.Selection is SI.Data.Phasemovement_vehicle phasemovement_v)
            {
                Movement_vehicle_od movementVehOD = phasemovement_v.MovementVehOD;
                Movement_vehicle_od_mc movementVehOD_MC = phasemovement_v.MovementVehOD_MC;

                // A vehicle phase movement with no origin-destination movement skips this block
                // and falls through to the later type checks.
                if (movementVehOD != null)
                {
                    // An existing movement is shown by highlighting its lanes; a missing one has
                    // no lanes to highlight, so the lane highlight is cleared and the slide panel
                    // is pointed at the movement instead.
                    if (movementVehOD.Exists)
                    {
                        // Highlight lane
                        Site.CurrentLegItems_ForHighlight =
                            movementVehOD
                            .OriginLeg
                            .ApproachLanes
                            .Where(l =>
                            {
                                // Keeps only the origin leg's approach lanes that lead to a
                                // destination of this movement; if none match, the highlight
                                // becomes an empty array rather than null.
                                return l.HasDestinationInMovement(movementVehOD);
                            })
                            .Select(l => l.Leg_item)
                            .ToArray();
                        // Without a class-level movement, the volume input is set to cover all
                        // movement classes.
                        Site.CurrentMC_forVolInput = movementVehOD_MC == null ?
                            Movement_class.All :
                            movementVehOD_MC.Movement_class;
                    }
                    else
                    {
                        Site.CurrentLegItems_ForHighlight = null;

                        // The slide panel follows the selection only in the listed presentation
                        // modes; for any other value it keeps its previous selection.
                        switch (PresentationMode)
                        {
                            case EditLayoutPresentationMode.VOLUMES:
                            case EditLayoutPresentationMode.PROGRESSION:
                            case EditLayoutPresentationMode.DSATTING:
                                movementIDsSlidePanel.SelectedMovement = movementVehOD;
                                break;
                        }
                    }
                    // Returning here stops the aggregate and pedestrian checks and the final clear
                    // from overwriting the values just set.
                    return;
                }
            }

            // Same handling as the vehicle branch, except the movement class is taken directly
            // from the aggregate.
            if (phaseAdvanced.Selection is AggregatePhaseMovement_Vehicle aggr_phasemovement_v)
            {
                Movement_vehicle_od movementVehOD = aggr_phasemovement_v.MovementVehOD;

                if (movementVehOD != null)
                {
                    if (movementVehOD.Exists)
                    {
                        // Highlight lane
                        Site.CurrentLegItems_ForHighlight =
                            movementVehOD
                            .OriginLeg
                            .ApproachLanes
                            .Where(l =>
                            {
                                return l.HasDestinationInMovement(movementVehOD);
                            })
                            .Select(l => l.Leg_item)
                            .ToArray();
                        Site.CurrentMC_forVolInput = aggr_phasemovement_v.Movement_class;
                    }
                    else
                    {
                        Site.CurrentLegItems_ForHighlight = null;

                        switch (PresentationMode)
                        {
                            case EditLayoutPresentationMode.VOLUMES:
                            case EditLayoutPresentationMode.PROGRESSION:
                            case EditLayoutPresentationMode.DSATTING:
                                movementIDsSlidePanel.SelectedMovement = movementVehOD;
                                break;
                        }
                    }
                    return;
                }
            }

            // The movement class is reset to All and the stage is highlighted before the existence
            // check, so a missing pedestrian movement has its stage highlight and slide panel
            // selection cleared again below.
            if (phaseAdvanced.Selection is SI.Data.Phasemovement_ped phasemovement_p)
            {
                Movement_ped movementIDsPed = phasemovement_p.MovementPed;

                // Highlight movement ped
                Site.CurrentMC_forVolInput = Movement_class.All;
                Site.CurrentPedStage_ForHighlight = movementIDsPed;

                if (movementIDsPed.Exists)
                {
                    switch (PresentationMode)
                    {
                        case EditLayoutPresentationMode.VOLUMES:
                        case EditLayoutPresentationMode.PROGRESSION:
                        case EditLayoutPresentationMode.DSATTING:
                            movementIDsSlidePanel.SelectedMovement = movementIDsPed;
                            break;
                    }
                }
                else
                {
                    Site.CurrentPedStage_ForHighlight = null;
                    movementIDsSlidePanel.SelectedMovement = null;
                }

                return;
            }

            // Otherwise:
            ClearAdvancedLayoutHighlighting();
        }

        /// <summary>
        /// Clears only the lane highlight and the slide panel; the pedestrian stage highlight and
        /// the volume-input movement class keep their last values.
        /// </summary>
        private void ClearAdvancedLayoutHighlighting()
        {
            Site.CurrentLegItems_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        /// <summary>
        /// With no site, sequence or current phase, the selection is left alone, but the advanced
        /// view is still refreshed.
        /// </summary>
        private void SelectedPhaseChanged_Advanced()
        {
            Phase phase = Site?.SelectedSequenceForEditing?.CurrentPhase;
            if (phase != null)
            {
                // An empty selection gets a default movement; otherwise the existing selection is
                // passed to UpdateAdvancedMovementSelection.
                if (phaseAdvanced.Selection == null)
                {
                    SetAdvancedDefaultMovementSelection();
                }
                else
                {
                    UpdateAdvancedMovementSelection();
                }
            }
            phaseAdvanced.ForceRefresh();
        }

        private void SelectedPhaseChanged_Editor()
        {
            Phase phase = Site?.SelectedSequenceForEditing?.CurrentPhase;
            if (phase != null)
            {
                // Clearing first leaves the current phase as the list's only selected item.
                listbox_Phases.SelectedItems.Clear();
                listbox_Phases.SelectedItems.Add(phase);
            }
            phaseEditor.ForceRefresh();
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a vehicle movement with an existing
        /// class-level movement is enabled before any later test runs.
        /// </summary>
        private void UpdateAdvancedTabState()
        {
            bool advOptionsEnabled = false;

            // Should we enable advanced features?
            var m_v = phaseAdvanced.Selection as Phasemovement_vehicle;

            // The null-conditional and ?? false make a missing class-level movement count as not
            // enabling.
            if (m_v is Phasemovement_vehicle ? m_v.MovementVehOD_MC?.Exists ?? false : false)
            {
                // Movement_vehicle_od_mc - enable
                advOptionsEnabled = true;
            }
            else if (phaseAdvanced.Selection is AggregatePhaseMovement_Vehicle avag_v ? avag_v.MCExists : false)
            {
                // AggregatePhaseMovement_Vehicle - enable
                advOptionsEnabled = true;
            }
            else if (phaseAdvanced.Selection is AggregatePhaseMovement_Vehicle)
            {
                // AggregatePhaseMovement_Vehicle but no permitted movement classes - disable
                advOptionsEnabled = false;
            }
            else if (phaseAdvanced.Selection == null)
            {
                // Null Phasemovement_vehicle - disable
                advOptionsEnabled = false;
            }
            else if (phaseAdvanced.Selection is Phasemovement_ped phasemovement_p)
            {
                // Phasemovement_ped - disable if no ped movement exists
                advOptionsEnabled = phasemovement_p.IsMovementPedExisting;
            }
            else
            {
                // Otherwise - enable
                advOptionsEnabled = true;
            }

            // Both options share one flag; highlighting is updated afterwards for every selection,
            // including the disabled cases.
            cbPhaseTransition.IsEnabled = advOptionsEnabled;
            cbUndetected.IsEnabled = advOptionsEnabled;

            // Highlighting
            UpdateAdvancedLayoutHighlighting();
        }






        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the panel's layout space, so the surrounding
            // controls do not shift when tips are toggled.
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same show and hide pairing for the second tips panel.
            dialogtips1_bd.Visibility = Visibility.Hidden;
        }








        /// <summary>
        /// Keeps track of when something is modified in the current dialog.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DialogEdited == false)
            {
                // Only a change from one item to another counts as an edit; a first selection adds
                // an item without removing one and leaves DialogEdited false. Once set, the flag
                // is not cleared here.
                if (e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
                {
                    DialogEdited = true;
                }
            }
            // Focus moves on only while the combo box has keyboard focus; choosing index 1 then
            // advances focus to the next control in tab order.
            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 1)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }

    /// <summary>
    /// Layout presentation modes of the phasing and timing dialog.
    /// </summary>
    public enum EditLayoutPresentationMode
    {
        VOLUMES,
        PROGRESSION,
        DSATTING
    }
}
