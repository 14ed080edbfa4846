/*
 * Lets the mouse wheel step the advanced tab's selected movement forwards or backwards through the
 * current phase's movements, wrapping at either end. Three GetNextOD overloads handle pedestrian
 * movements, single-class vehicle movements and aggregate vehicle movements, each cycling through
 * its own filtered, ordered list. On load, the dialog fills both movement-class lists with All
 * first, picks a default sequence and the first phase, and enables phase drag-and-drop. When
 * multi-sequence editing is switched off, only the first selected sequence stays selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using AlroVex.SI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows;

public partial class PhasingTimingDialog : MasterSiteBasedDialog
{
    private void dialog_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {

        // Stepping happens only while focus is inside the advanced tab and the pointer is not over
        // the movement IDs panel, so wheeling over that panel is left to it.
        if (tabitemAdvanced.IsKeyboardFocusWithin &&
            !movementIDsSlidePanel.IsMouseOver)
        {
            // A positive Delta steps forwards; zero or a negative Delta steps backwards.
            StepAdvancedSelection(e.Delta > 0);
            UpdateAdvancedTabState();
        }
    }
    private void StepAdvancedSelection(bool forwards)
    {
        // A null selection falls to the default branch, and the cast passes null through. No list
        // item matches null, so GetNextOD returns the first item when stepping forwards and the
        // last when stepping backwards.
        switch (phaseAdvanced.Selection)
        {
            case Phasemovement_ped pedestrianPhaseMovement:
                phaseAdvanced.Selection = GetNextOD(pedestrianPhaseMovement, forwards);
                break;
            default:
            {
                // With All as the current movement class, the selection is an aggregate movement;
                // otherwise it is a per-class vehicle movement.
                if (Site.CurrentMC_forSequence == Movement_class.All)
                {
                    phaseAdvanced.Selection = GetNextOD((AggregatePhaseMovement_Vehicle)phaseAdvanced.Selection, forwards);
                }
                else
                {
                    phaseAdvanced.Selection = GetNextOD((Phasemovement_vehicle)phaseAdvanced.Selection, forwards);
                }
                break;
            }
        }

        UpdateAdvancedLayoutHighlighting();
    }

    internal Phasemovement_vehicle GetNextOD(Phasemovement_vehicle currentMovement, bool forwards)
    {
        IEnumerable<Phasemovement_vehicle> cm;

        // Keeps movements whose origin-destination is possible and exists and whose per-class
        // origin-destination exists. A null MovementVehOD_MC counts as missing.
        cm = Site.SelectedSequenceForEditing.CurrentPhase.SortedAllExistingPhasemovementVehicles_CurrentMC.Where(m =>
        {
            if (!m.IsMovODPossibleAndExisting)
            {
                return false;
            }

            return m.MovementVehOD_MC?.Exists ?? false;
        });

        if (forwards)
        {
            // For [A,B,C], forwards from B gives C, and forwards from C finds nothing and wraps to
            // A. Backwards from A leaves TakeWhile empty and wraps to C. An unmatched current
            // gives First forwards and the last item backwards. An empty list makes First or Last
            // throw InvalidOperationException.
            var nextOD = cm.SkipWhile(m => m != currentMovement).Skip(1).FirstOrDefault();

            if (nextOD is not null)
            {
                return nextOD;
            }

            return cm.First();
        }

        var previousOD = cm.TakeWhile(m => m != currentMovement).LastOrDefault();

        if (previousOD is not null)
        {
            return previousOD;
        }

        return cm.Last();
    }

    internal AggregatePhaseMovement_Vehicle GetNextOD(AggregatePhaseMovement_Vehicle currentMovement, bool forwards)
    {
        // Orders by origin, then by destination sort key, so the stepping order follows that
        // layout.
        var cm = AggregatePhase.CurrentVersionPhaseMovementVehicles.Where(m => m.MovementVehOD.IsPossibleAndExisting).OrderBy(m => m.Movement_vehicle_origin).ThenBy(m => m.MovementVehOD.LocalDestinationForSorting);

        if (forwards)
        {
            var nextOD = cm.SkipWhile(m => m != currentMovement).Skip(1).FirstOrDefault();

            if (nextOD is not null)
            {
                return nextOD;
            }

            return cm.First();
        }

        var previousOD = cm.TakeWhile(m => m != currentMovement).LastOrDefault();

        if (previousOD is not null)
        {
            return previousOD;
        }

        return cm.Last();
    }

    internal Phasemovement_ped GetNextOD(Phasemovement_ped currentMovement, bool forwards)
    {
        var cm = Site.SelectedSequenceForEditing.CurrentPhase.SortedExistingPhaseMovementPeds_ForDialog;

        if (forwards)
        {
            var nextOD = cm.SkipWhile(m => m != currentMovement).Skip(1).FirstOrDefault();

            if (nextOD is not null)
            {
                return nextOD;
            }

            return cm.First();
        }

        var previousOD = cm.TakeWhile(m => m != currentMovement).LastOrDefault();

        if (previousOD is not null)
        {
            return previousOD;
        }

        return cm.Last();
    }
    public bool IsMultiSequenceAllowed => true;

    private void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        tabitemSequenceEditor.Focus();

        // Both list boxes share one list with All inserted at index 0.
        var mcList = Site.IncludedMovementClasses.Cast<object>().ToList();

        mcList.Insert(0, Movement_class.All);

        listboxMC.ItemsSource = mcList;

        listboxMCAdv.ItemsSource = mcList;

        // A sequence chosen before loading is kept.
        if (listbox_Sequence.SelectedItem == null)
        {
            listbox_Sequence.SelectedItem = Site.SelectedSequenceForEditing;
        }

        if (!IsMultiSequenceAllowed)
        {
            DisallowMultisequence();
        }

        // Assumes the phase list has at least one item.
        listbox_Phases.SelectedItems.Add(listbox_Phases.Items[0]);

        DragDropHelper.SetIsDragSource(listbox_Phases, true);
        DragDropHelper.SetIsDropTarget(listbox_Phases, true);

        DragDropHelper.SetDragDropTemplate(listbox_Phases, (System.Windows.DataTemplate)FindResource("datatemplatePhases"));

        RefreshSeqSelection();
    }

    private void SelectedVehicleMovement_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
        var element = (System.Windows.FrameworkElement)sender;
        var currentMovement = (IPhaseMovement_Vehicle)phaseAdvanced.Selection;
        var movement = element.Tag as IPhaseMovement_Vehicle;

        // Reselecting the current movement, or a Tag that is not a vehicle movement, changes
        // nothing.
        if (movement != null && currentMovement != movement)
        {
            phaseAdvanced.Selection = movement;
            UpdateAdvancedTabState();
        }

        // Marks the Checked event handled on every path, so it stops routing further.
        e.Handled = true;
    }

    private void DisallowMultisequence()
    {
        // In SortedSequences order, the first selected sequence is kept and every later one is
        // deselected. If no sequence is selected, only the flag below changes.
        foreach (var sequence in Site.SortedSequences.Where(s => s.Is_selected).Skip(1))
        {
            sequence.Is_selected = false;
        }

        var selectedSequence = Site.SortedSequences.FirstOrDefault(s => s.Is_selected);

        if (selectedSequence != null)
        {
            selectedSequence.Is_selected_for_editing = true;
        }

        Site.Is_multi_sequence_enabled = false;
    }
}
