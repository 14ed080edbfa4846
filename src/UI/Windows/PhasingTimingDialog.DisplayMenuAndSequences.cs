/*
 * Event handlers for the phasing and timing dialog. They copy running movements from the current
 * movement class to the other classes in the current phase, reset a cycle-time option when the
 * analysis method changes, and stop a variable phase from becoming the reference phase. They also
 * show or hide the display slide panels from a context menu, keep the tri-state select-all
 * checkbox in step with each sequence's selection, and switch phase name blocks in and out of
 * editing. Shared state includes Site, DialogEdited and PreviousReferencePhase.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
{
    public partial class PhasingTimingDialog : MasterSiteBasedDialog, IComponentConnector, IStyleConnector
    {
        private void QuickInputButton1_Click(object sender, RoutedEventArgs e)
        {
            QuickInputDialog dialog = new QuickInputDialog
            {
                Site = Site,
                TargetSetting = 13, // current version, CPHVs only
                ParaName_ForDisplay = "Phase Editor - Current Phase",
                Message = "Apply the same set of running movements of the current Movement Class in the current Phase to",
                Owner = this
            };

            // The dialog is modal, so TargetMCOption is read only after the user has closed it.
            dialog.ShowDialog();

            // Only for the current MC:

            if (dialog.TargetMCOption != enumSIQuickInputTargetMCOptions.AllMCs)
            {
                // Any option other than AllMCs leaves the other movement classes untouched here.
                return;
            }

            // For all CPHVs MCs:

            foreach (Phasemovement_vehicle phase_mov_veh in Site.SelectedSequenceForEditing.CurrentPhase.CurrentVersionPhaseMovementVehicles.Where(o => o.MC_class != Site.CurrentMC_forSequence.MC_class))
            {
                // The source is the same movement's entry for the current movement class in the
                // same phase; each other class is set to its Running value. If the phase has no
                // such entry, nothing changes.
                Phasemovement_vehicle tmpMatchingMC = Site.SelectedSequenceForEditing.CurrentPhase.CurrentVersionPhaseMovementVehicles.FirstOrDefault(p => p.MC_class == Site.CurrentMC_forSequence.MC_class && p.Movement_vehicle_origin == phase_mov_veh.Movement_vehicle_origin && p.Movement_vehicle_destination == phase_mov_veh.Movement_vehicle_destination);
                if (tmpMatchingMC == null)
                {
                    continue;
                }
                if (tmpMatchingMC.Running)
                {
                    phase_mov_veh.Running = true;
                }
                else
                {
                    phase_mov_veh.Running = false;
                }
            }
        }

        private void comboboxSignalAnalysisMethod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Site == null)
                return;
            // The reset happens only once the dialog has been edited. With FixedTime and option 4
            // it sets option 0; with any other method or option nothing changes.
            if (Site.Signal_analysis_method == enumSISignalAnalysisMethods.FixedTime && DialogEdited && Site.SelectedSequenceForEditing.Cycle_time_option == 4)
                Site.SelectedSequenceForEditing.Cycle_time_option = 0;
        }

        private void radioButtonRefPhase_Checked(object sender, RoutedEventArgs e)
        {
            // Only reacts while keyboard focus is inside the phase sequence data tab, so checks
            // raised while focus is elsewhere are ignored.
            if (!tabitemPhaseSequenceData.IsKeyboardFocusWithin || !(sender is System.Windows.Controls.RadioButton))
            {
                return;
            }

            if (!((sender as System.Windows.Controls.RadioButton).DataContext is Phase))
            {
                return;
            }

            Phase phase = (sender as System.Windows.Controls.RadioButton).DataContext as Phase;

            // A variable phase is refused as reference. The remembered reference is restored only
            // if it belongs to the same sequence; otherwise the first non-variable phase in sort
            // order is used. If every phase is variable, the sequence is left with no reference
            // phase.
            if (phase.Is_variable && phase.IsReferencePhase)
            {
                showErrorMessage("The Reference Phase cannot be a Variable Phase");
                phase.IsReferencePhase = false;

                if (PreviousReferencePhase != null && PreviousReferencePhase.Sequence == phase.Sequence)
                {
                    PreviousReferencePhase.IsReferencePhase = true;
                    return;
                }

                Phase p = phase.Sequence.SortedPhases.FirstOrDefault(o => o.Is_variable == false);
                if (p == null)
                {
                    return;
                }
                p.IsReferencePhase = true;
                return;
            }

            // Remembers the editing sequence's current non-variable reference phase, so a later
            // rejected check can fall back to it.
            PreviousReferencePhase = Site.SelectedSequenceForEditing.Phases.FirstOrDefault(p => p.IsReferencePhase && p.Is_variable == false);
        }

        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            // Deselects all three panels, which clears every display.
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected = false;
            phaseSequenceSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// Anchors the menu to the selected tab's own button. ButtonViewDisplays4 is the fallback
        /// when none of the first four tabs is selected.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).ContextMenu.PlacementTarget = tabitemSequences.IsSelected ? ButtonViewDisplays :
                                                                                     tabitemSequenceEditor.IsSelected ? ButtonViewDisplays1 :
                                                                                     tabitemPhaseSequenceData.IsSelected ? ButtonViewDisplays2 :
                                                                                     tabitemTimingOptions.IsSelected ? ButtonViewDisplays3 : ButtonViewDisplays4;
            (sender as System.Windows.Controls.Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;
            // Fits the whole drawing into the panel each time it is opened.
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemPhaseSeq_Click(object sender, RoutedEventArgs e)
        {
            phaseSequenceSlidePanel.IsSelected = true;
        }

        private void RefreshSeqSelection()
        {
            // Tri-state rule: all selected gives true, none selected gives false, a mix gives
            // null. An empty list gives true, because All is true for no elements.
            if (Site.SortedSequences.All(s => s.Is_selected))
            {
                checkboxSelectAllSeq.IsChecked = true;
            }
            else if (Site.SortedSequences.All(s => s.Is_selected == false))
            {
                checkboxSelectAllSeq.IsChecked = false;
            }
            else
            {
                checkboxSelectAllSeq.IsChecked = null;
            }
        }

        private void AnalyseCheckbox_Click(object sender, RoutedEventArgs e)
        {
            DialogEdited = true;
            // Runs after the sequence's own checkbox has changed, so the select-all box reflects
            // the new state.
            RefreshSeqSelection();
        }

        private void checkboxSelectAllSeq_Click(object sender, RoutedEventArgs e)
        {
            int selectedCount = Site.SiteSequences.Count(s => s.Is_selected);

            // A partial selection always becomes select-all, whatever state the click left the box
            // in. For example, with 2 of 5 selected, all 5 end up selected.
            if (selectedCount > 0 && selectedCount < Site.SiteSequences.Count())
            {
                // Some but not all selected, so select all
                checkboxSelectAllSeq.IsChecked = true;
            }

            if (checkboxSelectAllSeq.IsChecked ?? false)
            {
                foreach (Sequence sequence in Site.SortedSequences)
                {
                    sequence.Is_selected = true;
                }
            }
            else
            {
                foreach (Sequence sequence in Site.SortedSequences)
                {
                    sequence.Is_selected = false;
                }
            }

            // Re-derives the box state from the sequences, which also replaces any null left by
            // the click.
            RefreshSeqSelection();

            // Marks the dialog as changed after a bulk selection, as a single checkbox click does.
            if (!DialogEdited)
            {
                DialogEdited = true;
            }
        }

        private void Phases_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (sender as EditableTextBlock).IsSelected = true;
            (sender as EditableTextBlock).IsEditable = true;
            (sender as EditableTextBlock).Editing = true;
            // Marks the event handled so it does not route further to parent elements.
            e.Handled = true;
        }

        /// <summary>
        /// A plain left press ends editing and deselects the block.
        /// </summary>
        private void Phases_LeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (sender as EditableTextBlock).IsSelected = false;
            (sender as EditableTextBlock).IsEditable = false;
            (sender as EditableTextBlock).Editing = false;
        }

    }
}
