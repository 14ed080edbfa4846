/*
 * Handles the selection and in-place editing in the phasing and timing dialog: a select-all toggle
 * for sequences, edit mode for phase names, and a phase list whose multiple selections are kept as
 * one unbroken run. Selection changes in the phase list settle SelectedPhase and then call
 * SelectedPhaseChanged_Editor, while the advanced list calls SelectedPhaseChanged_Advanced. That
 * method pushes the chosen phase into the per-site editors in siteGrid and siteAdvancedGrid.
 * SelectedPhase and DialogEdited are the state these handlers share.
 */
using GUIResources = AlroVex.GUIResources;
using Controls = AlroVex.GUIResources.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
  /// <summary>
  /// Editor for common control phasing and timings dialog.
  /// </summary>
  public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
  {
    #region Selections

    /// <summary>
    /// Selects or deselects all sequences, in response to "All" being clicked
    /// </summary>
    private void checkboxSelectAllSeq_Click(object sender, RoutedEventArgs e)
    {
      // A partial selection forces the box to checked, so a click then selects every sequence. For
      // example, with 2 of 5 selected, all 5 become selected whatever state the click left the box
      // in.
      int selected = Sequences.Count(s => s.Is_selected);

      if (selected > 0 && selected < Sequences.Count())
        checkboxSelectAllSeq.IsChecked = true;

      if (checkboxSelectAllSeq.IsChecked == true)
        foreach (var sequence in Sequences)
          sequence.Is_selected = true;
      else
        foreach (var sequence in Sequences)
          sequence.Is_selected = false;

      RefreshSeqSelection();

      // Any use of the toggle marks the dialog as edited, even if no sequence changed.
      if (!DialogEdited)
        DialogEdited = true;
    }

    #endregion

    #region Editing

    /// <summary>
    /// A double-click puts the phase text block into edit mode, and marking the event handled stops
    /// it from going further.
    /// </summary>
    private void Phases_DoubleClick(object sender, MouseButtonEventArgs e)
    {
      (sender as GUIResources.Controls.EditableTextBlock).IsSelected = true;
      (sender as GUIResources.Controls.EditableTextBlock).IsEditable = true;
      (sender as GUIResources.Controls.EditableTextBlock).Editing = true;

      e.Handled = true;
    }

    /// <summary>
    /// A single left press takes the text block back out of edit mode.
    /// </summary>
    private void Phases_LeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      (sender as GUIResources.Controls.EditableTextBlock).IsSelected = false;
      (sender as GUIResources.Controls.EditableTextBlock).IsEditable = false;
      (sender as GUIResources.Controls.EditableTextBlock).Editing = false;
    }

    private void listbox_Phases_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var selections = listbox_Phases.SelectedItems;
      // The focused container gives the index of the item just clicked, and -1 means no focused
      // item was found.
      var selectedItem = System.Windows.Input.FocusManager.GetFocusedElement(listbox_Phases) as ListBoxItem;
      int index = -1;

      if (selectedItem != null) // selectedItem = focused item
        index = listbox_Phases.ItemContainerGenerator.IndexFromContainer(selectedItem);

      #region This secures that a legal phase has been selected, so that Advanced settings
      // can always follow any selection made.

      if (e.AddedItems != null && e.AddedItems.Count > 0 && index >= 0)
        SelectedPhase = listbox_Phases.Items[index] as SingleControllerPhase;
      else if (e.RemovedItems != null && e.RemovedItems.Count > 0 && SelectedPhase != null)
      {
        // If the current SelectedPhase was deselected, the last item still selected takes its
        // place. If nothing is left selected, SelectedPhase keeps its old value.
        foreach (var removed in e.RemovedItems)
          if ((SingleControllerPhase)removed == SelectedPhase && selections.Count > 0)
            SelectedPhase = (SingleControllerPhase)selections[selections.Count - 1];
      }

      #endregion

      #region Update multiple selections

      if (listbox_Phases.SelectedItems.Count > 1)
      {
        // The handler is detached while items are added so that adding them does not call it
        // again.
        listbox_Phases.SelectionChanged -= listbox_Phases_SelectionChanged;

        // Position values are used directly as indexes into Items.
        int minPosition = System.Linq.Enumerable.Min(System.Linq.Enumerable.Cast<SingleControllerPhase>(listbox_Phases.SelectedItems), p => p.Position);
        int maxPosition = System.Linq.Enumerable.Max(System.Linq.Enumerable.Cast<SingleControllerPhase>(listbox_Phases.SelectedItems), p => p.Position);

        // This fills gaps in the selection. For example, with positions 2 and 5 selected, 5 - 2 =
        // 3 is not equal to 1, so items 3 and 4 are added. Item 5 is already selected, so the loop
        // stops before it.
        if (maxPosition - minPosition != selections.Count - 1)
          for (int position = minPosition; position < maxPosition; position++)
            if (!selections.Contains(listbox_Phases.Items[position]))
              listbox_Phases.SelectedItems.Add((SingleControllerPhase)listbox_Phases.Items[position]);

        listbox_Phases.SelectionChanged += listbox_Phases_SelectionChanged;
      }

      #endregion

      #region This secures that Advanced settings get synchronized when not any phase has been selected to start with.

      // This gives the editors a phase when the first selection did not come through the focused
      // item.
      if (SelectedPhase == null && listbox_Phases.SelectedItems.Count > 0)
        SelectedPhase = listbox_Phases.SelectedItems[0] as SingleControllerPhase;

      #endregion

      SelectedPhaseChanged_Editor();

      e.Handled = true;
    }

    private void listbox_PhasesAdv_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      SelectedPhaseChanged_Advanced();

      e.Handled = true;
    }

    private void listbox_Phases_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // After the data context changes, the phase that was selected before is selected again.
      if (SelectedPhase != null)
        listbox_Phases.SelectedItems.Add(SelectedPhase);
    }

    private void SelectedPhaseChanged_Advanced()
    {
      if (SelectedPhase == null)
      {
        // With no phase selected, the advanced selection is cleared and the site editors are left
        // as they are.
        AdvancedSelection = null;
        return;
      }

      // Synchronizes Single-site to Multisites
      foreach (var editor in siteGrid.Children.OfType<Controls.PhaseEditor>())
        if (SelectedPhase.SitePhases.ContainsKey(editor.Site))
        { editor.CurrentPhase = SelectedPhase.SitePhases[editor.Site];
          // Editors whose site has no entry in SitePhases keep the phase they showed before.
          editor.Refresh(); }

      // Synchronizes Multisites to Single-site
      foreach (var editor in siteAdvancedGrid.Children.OfType<Controls.PhaseAdvancedEditor>())
        if (SelectedPhase.SitePhases.ContainsKey(editor.Site))
        { editor.CurrentPhase = SelectedPhase.SitePhases[editor.Site];
          editor.Refresh(); }

      siteGrid.Refresh();
      siteAdvancedGrid.Refresh();
    }

    #endregion
  }
}
