using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for the PhasingTimingDialog.
    /// </summary>
    public partial class PhasingTimingDialog
    {
        #region Command Bindings

        /// <summary>
        /// Determines whether the selected phases can be shifted backwards in the control sequence.  Phases at the beginning of the sequence cannot be moved.
        /// </summary>
        /// <param name="sender">Column button that was clicked.</param>
        /// <param name="e">The CanExecute Arguments.</param>
        private void MovePhaseLeftCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Position 0 is the start of the sequence, so one selected phase at position 0 blocks
            // the whole move; with no selection Min would throw, and the Count check prevents
            // that.
            e.CanExecute = Site != null && listbox_Phases.SelectedItems.Count > 0 &&
                           listbox_Phases.SelectedItems.Cast<Phase>()
                           .Min(p => p.Position) > 0;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Updates the sequence editor with the data for the selected movement class and aggregate phase data.
        /// </summary>
        /// <param name="sender">Movement class listbox.</param>
        /// <param name="e">Event occurred.</param>
        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSequenceEditorMC();
        }

        #region Private Methods

        /// <summary>
        /// Updates the sequence editor with the data for the selected movement class and aggregate phase data.
        /// </summary>
        private void UpdateSequenceEditorMC()
        {
            if (Site == null ||
                Site.SelectedSequenceForEditing == null)
            {
                return;
            }
            //Update phase editor
            (TryFindResource("PhaseEditorLegTemplateSelector") as PhaseEditorLegTemplateSelector).MC = Site.CurrentMC_forSequence;
            // Selector resources are shared, so MC must be set on each one before its editor
            // refreshes, or the refresh templates legs with the previous movement class.
            phaseEditor.ForceRefresh();
            //Update advanced tab editor
            (TryFindResource("PhaseEditorAdvancedLegTemplateSelector") as PhaseEditorLegTemplateSelector).MC = Site.CurrentMC_forSequence;
            phaseAdvanced.ForceRefresh();
            if (listboxMC.SelectedItem == Movement_class.All)
            {
                // Aggregate data is only kept for 'All'; for any other class it is cleared so
                // later lookups do not use stale aggregate movements.
                SetAggregatePhaseData(Site.SelectedSequenceForEditing.CurrentPhase);
            }
            else
            {
                ClearAggregatePhaseData();
            }
            // Runs after the editors refresh, so the advanced selection is remapped against the
            // new movement class.
            UpdateAdvancedMovementSelection();
        }

        /// <summary>
        /// Updates the movement selection in the advanced phase movements controls
        /// </summary>
        private void UpdateAdvancedMovementSelection()
        {
            if (Site == null)
            {
                return;
            }
            if (Site.SelectedSequenceForEditing == null)
            {
                return;
            }
            var phase = Site.SelectedSequenceForEditing.CurrentPhase;
            if (phaseAdvanced.Selection is IPhaseMovement_Vehicle)
            {
                var phaseMovement = (IPhaseMovement_Vehicle)phaseAdvanced.Selection;
                var origin = phaseMovement.Movement_vehicle_origin;
                var destination = phaseMovement.Movement_vehicle_destination;
                var mc = listboxMCAdv.SelectedItem as Movement_class;
                if (mc == null)
                {
                    return;
                }
                if (mc == Movement_class.All)
                {
                    // For 'All' the selection is taken from the aggregate phase rather than the
                    // current phase, matched by the same origin and destination. SingleOrDefault
                    // yields null when nothing matches and throws if two aggregate movements share
                    // that origin and destination.
                    phaseAdvanced.Selection = AggregatePhase.CurrentVersionPhaseMovementVehicles
                        .SingleOrDefault(apmv => apmv.Movement_vehicle_origin == origin &&
                                                 apmv.Movement_vehicle_destination == destination);
                }
                else
                {
                    // Matching is by origin, destination and class, because the previous selection
                    // belongs to another class or to the aggregate and is never the same object.
                    var newMovement = phase.CurrentVersionPhaseMovementVehicles
                        .SingleOrDefault(pmv => pmv.Movement_vehicle_origin == origin &&
                                                     pmv.Movement_vehicle_destination == destination &&
                                                     pmv.MC_class == mc.MC_class);
                    // A vehicle movement that exists in the phase but not in the chosen movement
                    // class is treated as missing, so the selection falls back to the default
                    // rather than pointing at a movement the class does not carry.
                    if (newMovement != null && newMovement.MovementVehOD_MC?.Exists == true)
                    {
                        phaseAdvanced.Selection = newMovement;
                    }
                    else
                    {
                        //Does not exist in the mc, select the default movement instead
                        SetAdvancedDefaultMovementSelection();
                    }
                }
                UpdateAdvancedTabState();
            }
            else if (phaseAdvanced.Selection is Phasemovement_ped)
            {
                var phaseMovement = (Phasemovement_ped)phaseAdvanced.Selection;
                var newMovement = phase.CurrentVersionPhaseMovementPeds
                    .SingleOrDefault(pmv => pmv.Movement_ped_origin == phaseMovement.Movement_ped_origin &&
                                                 pmv.Movement_ped_destination == phaseMovement.Movement_ped_destination &&
                                                 pmv.Movement_ped_type == phaseMovement.Movement_ped_type && pmv.Movement_ped_stage_no == phaseMovement.Movement_ped_stage_no);
                if (newMovement != null && newMovement.IsMovementPedExisting)
                {
                    phaseAdvanced.Selection = newMovement;
                }
                else
                {
                    //Does not exist in the mc, select the default movement instead
                    SetAdvancedDefaultMovementSelection();
                }
                UpdateAdvancedTabState();
            }
        }

        /// <summary>
        /// Sets the default movement for the phase advanced opertion.  For movement class 'All', the default vehilce movment will be selected.  For
        /// other movement classes the first vehicle movement of that class in the current phase will be selected.  
        /// </summary>
        private void SetAdvancedDefaultMovementSelection()
        {
            if (Site?.SelectedSequenceForEditing == null)
            {
                return;
            }
            // The cast throws if the selected item is not a Movement_class, while a null selection
            // passes through and takes neither branch.
            var selectedMC = (Movement_class)listboxMCAdv.SelectedItem;
            if (listboxMCAdv.SelectedItem == Movement_class.All)
            {
                // The aggregate is rebuilt before choosing from it, since it may have been cleared
                // when another class was selected.
                SetAggregatePhaseData(Site.SelectedSequenceForEditing.CurrentPhase);
                phaseAdvanced.Selection = AggregatePhase.CurrentVersionPhaseMovementVehicles
                    .FirstOrDefault(apmv => apmv.Exists);
            }
            else if (listboxMCAdv.SelectedItem != null)
            {
                // Movements are sorted by LocalDestinationForSorting so the default is stable; a
                // movement with no class data counts as existing.
                phaseAdvanced.Selection = Site.SelectedSequenceForEditing.CurrentPhase.CurrentVersionPhaseMovementVehicles
                    .OrderBy(pmv => pmv.LocalDestinationForSorting)
                    .FirstOrDefault(pmv => pmv.MC_class == selectedMC.MC_class && (pmv.MovementVehOD_MC == null || pmv.MovementVehOD_MC.Exists == true));
            }
            // Highlighting runs even when the selection came out null, so the layout always
            // matches the selection.
            UpdateAdvancedLayoutHighlighting();
        }

        #endregion

        #endregion
    }
}
