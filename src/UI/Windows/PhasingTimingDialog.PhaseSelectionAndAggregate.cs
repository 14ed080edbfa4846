using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using Phase = AlroVex.SI.Data.Phase;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    ///     Phasing and Timing details for a site
    /// </summary>
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        /// <summary>
        ///     The user selects a new phase in the Basic tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listbox_Phases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get the selected phase
            Sequence sequence;
            if (Site != null)
                sequence = Site.SelectedSequenceForEditing;
            else
                sequence = null;

            // This runs before the focus check so there is a current phase even when no list item
            // has keyboard focus, for example after a programmatic selection.
            IList phaseItems = listbox_Phases.SelectedItems;
            if (phaseItems.Count > 0)
                sequence.CurrentPhase = phaseItems[0] as Phase;

            var listBoxItem = FocusManager.GetFocusedElement(listbox_Phases) as ListBoxItem;
            int itemIndex   = -1;
            if (listBoxItem != null) itemIndex = listbox_Phases.ItemContainerGenerator.IndexFromContainer(listBoxItem);

            // The focused phase becomes the current phase when phases are added
            if (e.AddedItems != null && e.AddedItems.Count > 0 && itemIndex >= 0)
            {
                // The focused item wins over SelectedItems[0], because SelectedItems keeps the
                // order in which items were picked, not the order in which they are shown.
                sequence.CurrentPhase = listbox_Phases.Items[itemIndex] as Phase;
            }
            else if (e.RemovedItems != null && e.RemovedItems.Count > 0 && sequence != null && sequence.CurrentPhase != null)
            {
                // A removed current phase is replaced by the last selected phase
                foreach (Phase removed in e.RemovedItems)
                {
                    // Only a removal that takes away the current phase moves it; the replacement
                    // is the most recently selected phase still in the list.
                    if (removed == sequence.CurrentPhase && phaseItems.Count > 0)
                        sequence.CurrentPhase = (Phase) phaseItems[phaseItems.Count - 1];
                }
            }

            // With two or more phases selected, the selection is widened to a contiguous run so
            // that every phase between the lowest and highest Position is included.
            if (listbox_Phases.SelectedItems.Count > 1)
            {
                // Ignore the SelectionChanged events to prevent recursion while selecting the range
                listbox_Phases.SelectionChanged -= listbox_Phases_SelectionChanged;

                // Selection order in SelectedItems need not follow list order, so the bounds come
                // from Phase.Position rather than from the first and last entries.
                int from = listbox_Phases.SelectedItems.Cast<Phase>().Min(p => p.Position);
                int to   = listbox_Phases.SelectedItems.Cast<Phase>().Max(p => p.Position);

                // Select matching items
                if (to - from != phaseItems.Count - 1)
                    for (int i = from; i < to; i++)
                        if (phaseItems.Contains(listbox_Phases.Items[i]) == false)
                            listbox_Phases.SelectedItems.Add(listbox_Phases.Items[i] as Phase);

                // Resume listening for SelectionChanged events
                listbox_Phases.SelectionChanged += listbox_Phases_SelectionChanged;
            }

            Phase currentPhase = null;
            if (sequence != null) currentPhase = sequence.CurrentPhase;

            // The aggregate is rebuilt only when the movement class list shows All and the phase
            // belongs to a sequence; otherwise the existing AggregatePhase is kept as it is.
            if (currentPhase != null && currentPhase.Sequence != null && listboxMC.SelectedItem == Movement_class.All)
                // Set the aggregate phase data
                SetAggregatePhaseData(currentPhase);

            // The editor is refreshed every time, even when the current phase has not changed,
            // since the selected range may have grown.
            phaseEditor.ForceRefresh();
            e.Handled = true;
        }

        /// <summary>
        ///     The user selects a new phase in the Advanced tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listbox_PhasesAdv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get the selected phase
            Sequence sequence;
            if (Site != null)
                sequence = Site.SelectedSequenceForEditing;
            else
                sequence = null;

            // The phase being currently selected is used when switching between sequences
            Phase phase = null;
            // The current phase is read from the sequence rather than from the event arguments, so
            // switching sequences shows that sequence's own current phase.
            if (sequence != null) phase = sequence.CurrentPhase;

            if (phase != null && phase.Sequence != null && listboxMC.SelectedItem == Movement_class.All)
                // Set the aggregate phase data
                SetAggregatePhaseData(phase);

            SelectedPhaseChanged_Advanced();
            e.Handled = true;
        }

        /// <summary>
        ///     Forces events to fire when a new data context comes in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listbox_Phases_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Sequence sequence;
            if (Site != null)
                // Get the current sequence
                sequence = Site.SelectedSequenceForEditing;
            else
                sequence = null;

            // Select the current phase
            if (sequence != null) listbox_Phases.SelectedItems.Add(sequence.CurrentPhase);
        }

        /// <summary>
        ///     Sets the aggregate phase data
        /// </summary>
        /// <param name="phase"></param>
        private void SetAggregatePhaseData(Phase phase)
        {
            // Get rid of the current aggregate phase
            if (AggregatePhase != null)
                try
                {
                    // Handlers on the previous aggregate are detached first so that it stops
                    // reacting to phase changes once it is replaced. Any failure here is swallowed
                    // so that a new aggregate is still built.
                    AggregatePhase.RemoveEventHandlers();
                }
                catch
                {
                }

            // Create a new aggregate phase
            AggregatePhase = new AggregatePhase(phase);
            // The editor draws it again after a single class had it draw the phase (ClearAggregatePhaseData)
            phaseEditor.SetBinding(SiteDisplay.SelectionProperty, new Binding("AggregatePhase") { Source = this });
        }

        /// <summary>
        ///     Clears the Editor
        /// </summary>
        private void ClearAggregatePhaseData()
        {
            phaseEditor.SetBinding(SiteDisplay.SelectionProperty, new Binding("CurrentPhase"));
        }

        /// <summary>
        ///     Ensures the updating of the dialog when the tab changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from child selectors such as the list boxes, so only
            // events raised by a TabControl itself are handled here.
            if (e.Source is TabControl)
            {
                // Quick input is switched off on every tab change, and every branch below leaves
                // the slide panel in editing mode.
                IsQuickInputEnabled = false;
                if (tabitemSequences.IsSelected)
                {
                    ClearAdvancedLayoutHighlighting();
                    phaseSequenceSlidePanel.IsEditing = true;
                }
                else if (tabitemAdvanced.IsSelected)
                {
                    SelectedPhaseChanged_Advanced();
                    UpdateAdvancedLayoutHighlighting();
                    phaseSequenceSlidePanel.IsEditing = true;
                }
                else
                {
                    if (tabitemSequenceEditor.IsSelected)
                    {
                        SelectedPhaseChanged_Editor();
                        phaseSequenceSlidePanel.IsEditing = true;
                    }
                    else
                    {
                        ClearAdvancedLayoutHighlighting();
                        phaseSequenceSlidePanel.IsEditing = true;
                    }
                }
            }
        }

        #region Advanced

        /// <summary>
        ///     Selects the movement of the clicked arrow in the Advanced tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void phaseAdvancedArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Arrow        arrow             = (Arrow) sender;
            Phasemovement_vehicle          phaseMovement    = arrow.Tag as Phasemovement_vehicle;
            AggregatePhaseMovement_Vehicle aggregatePhaseMv = arrow.Tag as AggregatePhaseMovement_Vehicle;

            // The tag holds either an aggregate movement or a single vehicle movement. An
            // aggregate is always selectable, while a single movement is selected only when its
            // MovementVehOD_MC exists.
            if (aggregatePhaseMv != null)
                phaseAdvanced.Selection = aggregatePhaseMv;
            else
            {
                bool? exists = phaseMovement?.MovementVehOD_MC?.Exists;
                if (exists != null && exists.Value)
                    phaseAdvanced.Selection = phaseMovement;
            }

            UpdateAdvancedTabState();
        }

        /// <summary>
        ///     Selects the diagonal pedestrian movement of the toggled button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonPhaseAdvancedDiagonalPed_Changed(object sender, RoutedEventArgs e)
        {
            ToggleButton pedBox = (ToggleButton) sender;
            Phasemovement_ped selection = pedBox.Tag as Phasemovement_ped;

            if (selection != null && selection.IsMovementPedExisting)
                phaseAdvanced.Selection = selection;
            // The check state is reset to match the actual selection, so a button whose pedestrian
            // movement does not exist is unchecked straight after it is toggled.
            pedBox.IsChecked = phaseAdvanced.Selection == selection;
            UpdateAdvancedTabState();
        }

        #endregion
    }
}
