using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows {

    /// <summary>Editor dialog for controller-specific data (e.g. Phasing, Timing, Controller capabilities).</summary>
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog {

        /// <summary>
        /// Moves the advanced phase editors to the correct position, ensuring that the advanced editor layout and the photo become aligned
        /// </summary>
        private void SetAdvancedEditorMargins() {
            // Positions can only be measured while the advanced tab is shown; on any other tab the
            // editors have no valid screen position.
            if (!tabitemAdvanced.IsSelected) {
                return;
            }

            // OfType skips children that are not advanced editors, unlike the Cast used in the tab
            // handler.
            var advancedEditors = siteAdvancedGrid.Children.OfType<PhaseAdvancedEditor>();
            foreach (var rowGroup in advancedEditors.GroupBy(ed => Grid.GetRow(ed))) {
                double maxHeight = 0;
                try {
                    foreach (var e in rowGroup) {
                        var source = PresentationSource.FromVisual(e);
                        // PointToScreen needs the element to be connected to a presentation
                        // source; while the tab is not rendered it throws, and the catch below
                        // abandons the whole alignment pass.
                        var point = siteAdvancedGrid.PointFromScreen(e.phaseAdvanced.centreImage.PointToScreen(new Point(100, 100)));
                        maxHeight = Math.Max(maxHeight, point.Y);
                    }
                }
                catch {
                    // One failed measurement stops all later rows and columns too, not just this
                    // group.
                    return;
                }
                // A zero maximum means nothing in this row could be placed (e.g. the editors are
                // not laid out yet), so the row is left as it is.
                if (maxHeight == 0) {
                    continue;
                }
                foreach (var c in rowGroup) {
                    var p = siteAdvancedGrid.PointFromScreen(c.phaseAdvanced.centreImage.PointToScreen(new Point(100, 100)));
                    c.Margin = new Thickness(c.Margin.Left, c.Margin.Top + maxHeight - p.Y, c.Margin.Right, c.Margin.Bottom);
                }
            }

            //now line up columns
            foreach (var columnGroup in advancedEditors.GroupBy(ed => Grid.GetColumn(ed))) {
                double maxWidth = 0;
                try {
                    foreach (var e in columnGroup) {
                        var point = siteAdvancedGrid.PointFromScreen(e.phaseAdvanced.centreImage.PointToScreen(new Point(100, 100)));
                        maxWidth = Math.Max(maxWidth, point.X);
                    }
                }
                catch {
                    return;
                }
                if (maxWidth == 0) {
                    continue;
                }
                foreach (var c in columnGroup) {
                    // Column 0 is the reference column, so only editors to its right are
                    // candidates for shifting.
                    if (Grid.GetColumn(c) > 0) {
                        var p = siteAdvancedGrid.PointFromScreen(c.phaseAdvanced.centreImage.PointToScreen(new Point(100, 100)));
                        c.Margin = new Thickness(c.Margin.Left + maxWidth - p.X, c.Margin.Top, c.Margin.Right, c.Margin.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the selected sub-dialog has changed, cascade events to the appropriate sub-dialogs for other tabs
        /// </summary>
        private void dialogTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            //if selected main tab change then change sequence and advanced control editors to 'Edit' mode (not 'Read' (highlighting) mode)
            //and refresh advanced editor margins
            if (e.OriginalSource != dialogTabControl) {
                return;
            }

            // Reset every editor to zero margin before re-measuring, so offsets from an earlier
            // alignment do not add to the new measurement. Cast throws if the grid holds any child
            // of another type.
            siteGrid.Children.Cast<PhaseEditor>().ToList().ForEach(pe => pe.Margin = new Thickness(0));
            siteAdvancedGrid.Children.Cast<PhaseAdvancedEditor>().ToList().ForEach(pae => pae.Margin = new Thickness(0));

            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => SetEditorMargins()));
            // Queued at Loaded priority so it runs after the margin resets above have gone through
            // layout; measuring now would read positions from the old margins.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => SetAdvancedEditorMargins()));

            if (!tabitemAdvanced.IsSelected) {
                ccgphaseSequenceSlidePanel.IsEditing = true;
                ClearAdvancedLayoutHighlighting();
            }
            else if (tabitemSequenceEditor.IsSelected) {
                ccgphaseSequenceSlidePanel.IsEditing = true;
                ClearAdvancedLayoutHighlighting();
            }
            else {
                // Every branch turns editing on; the branches differ only in whether the movement
                // ID panel is highlighted.
                ccgphaseSequenceSlidePanel.IsEditing = true;
                UpdateAdvancedLayoutHighlighting();
            }
        }


        /// <summary>
        /// In Advanced tab, select the currently selected data from the phasing tab and display it on the movement ID panel.
        /// Object of edit, rather than object of view, is selected.
        /// </summary>
        private void UpdateAdvancedLayoutHighlighting() {
            // The panel or the selection may still be null, for example before the dialog finishes
            // loading; in that case nothing is highlighted.
            if (ccgmovementIDsSlidePanel != null && AdvancedSelection != null) {
                if (AdvancedSelection is AggregatePhaseMovement_Vehicle) {
                    try {
                        // Errors while reading the movement are swallowed, so a failed lookup
                        // leaves the previous highlight in place.
                        ccgmovementIDsSlidePanel.SelectedMovement = (AdvancedSelection as AlroVex.SI.UI.Classes.AggregatePhaseMovement_Vehicle).MovementVehOD;
                    }
                    catch { }
                }
                else if (AdvancedSelection is Phasemovement_ped) {
                    try {
                        ccgmovementIDsSlidePanel.SelectedMovement = (AdvancedSelection as Phasemovement_ped).MovementPed;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Clear all highlighting from the movement ID selector, used when edit panels show on the advanced tab
        /// </summary>
        private void ClearAdvancedLayoutHighlighting() {
            // Setting null clears the selection rather than choosing a movement.
            ccgmovementIDsSlidePanel.SelectedMovement = null;
        }

        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e) {
            ccgmovementIDsSlidePanel.IsSelected = false;
            ccgLayoutSlidePanel.IsSelected = false;
            ccgphaseSequenceSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// Event handler: show the drop-down context menu when the view displays button is left-clicked
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event data (not used)</param>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e) {
            (sender as Button).ContextMenu.PlacementTarget = tabitemCCG.IsSelected ? ButtonViewDisplays :
                                                             tabitemSequences.IsSelected ? ButtonViewDisplays1 :
                                                             tabitemSequenceEditor.IsSelected ? ButtonViewDisplays2 :
                                                             tabitemPhaseSequenceData.IsSelected ? ButtonViewDisplays3 :
                                                             tabitemTimingOptions.IsSelected ? ButtonViewDisplays4 :
                                                             ButtonViewDisplays5;

            (sender as Button).ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Event handler: a context menu item was selected to display the associated panel
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event data (not used)</param>
        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e) {
            ccgmovementIDsSlidePanel.IsSelected = true;
            // Rescale after opening so the whole panel content fits the newly shown view.
            ccgmovementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        /// <summary>
        /// Event handler: a context menu item was selected to display the associated panel
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event data (not used)</param>
        private void MenuItemLayout_Click(object sender, RoutedEventArgs e) {
            ccgLayoutSlidePanel.IsSelected = true;
            ccgLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        /// <summary>
        /// Event handler: a context menu item was selected to display the associated panel
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event data (not used)</param>
        private void MenuItemPhaseSeq_Click(object sender, RoutedEventArgs e) {
            ccgphaseSequenceSlidePanel.IsSelected = true;
        }

        /// <summary>
        /// Change the value of the G50 sequences 'select all' checkbox for when one is altered elsewhere
        /// </summary>
        private void RefreshSeqSelection() {
            // Three states for the checkbox: all selected gives checked, none gives unchecked, a
            // mix gives indeterminate (null). With an empty Sequences list, All is true, so the
            // box shows checked.
            if (Sequences.All(s => s.Is_selected)) {
                checkboxSelectAllSeq.IsChecked = true;
            }
            else if (Sequences.All(s => !s.Is_selected)) {
                checkboxSelectAllSeq.IsChecked = false;
            }
            else {
                checkboxSelectAllSeq.IsChecked = null;
            }
        }

        /// <summary>
        /// Cascading events when the analysis checkbox is toggled by the user
        /// </summary>
        private void AnalyseCheckbox_Click(object sender, RoutedEventArgs e) {
            // Mark the dialog as changed first, then bring the 'select all' box in line with the
            // new individual selections.
            DialogEdited = true;
            RefreshSeqSelection();
        }
    }
}
