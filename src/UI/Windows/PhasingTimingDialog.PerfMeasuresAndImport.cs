/*
 * Keeps the site's numbered performance-measure priorities in step with an observable list, and
 * handles sequence import, sequence selection, phase tracking and slide panels for the phasing and
 * timing dialog. MovePerfMeasure shifts an entry, and the resulting Move change makes the
 * collection-changed handler write the whole list back onto the site by reflection. Importing
 * sequences and unchecking multi-sequence mode both keep one selected sequence when multi-sequence
 * is off.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PhasingTimingDialog.xaml
    /// </summary>
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        #region Constructor and properties

        private void ObservablePerfMeasures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Replace and Move write back; adds, removes and resets leave the site properties
            // untouched.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    {
                        // List entries map to 1-based property names: with three entries, element
                        // 0 goes to Variable_seq_perf_measure_1 and element 2 to
                        // Variable_seq_perf_measure_3. A missing property throws after the earlier
                        // ones were already set.
                        var properties = Site.GetType().GetProperties();
                        for (var i = 1; i <= ObservablePerfMeasures.Count; i++)
                        {
                            var property = properties.FirstOrDefault(p => p.Name == "Variable_seq_perf_measure_" + i);
                            if (property == null)
                            {
                                throw new Exception(string.Format("Unable to save performance measure priority. Property: {0}, not found", "Variable_seq_perf_measure_" + i));
                            }

                            property.SetValue(Site, ObservablePerfMeasures.ElementAt(i - 1), null);
                        }
                    }
                    break;
            }
        }

        #endregion Constructor and properties

        #region Private methods

        /// <summary>
        /// Up moves toward index 0: index 2 goes to 1 going up, or 3 going down. There is no bounds
        /// check, so callers must keep the target index inside the list.
        /// </summary>
        private void MovePerfMeasure(int selectedIndex, bool up = true)
        {
            var perfMeasureIndexPosition = up ? -1 : 1;

            var newPerfMeasureIndex = selectedIndex + perfMeasureIndexPosition;

            ObservablePerfMeasures.Move(selectedIndex, newPerfMeasureIndex);
        }

        #endregion Private methods

        #region Event handlers

        private void buttonImportSequence_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new CopySequenceDataDialog();
            dlg.Owner = this;
            dlg.Site = Site;
            dlg.ShowDialog();

            // A cancelled dialog changes nothing; a confirmed one marks the dialog edited even
            // when nothing was imported.
            if (dlg.DialogResult != true)
            {
                return;
            }

            SetValue(MasterDialog.DialogEditedProperty, true);

            if (dlg.ImportedSequences.Any() == false)
            {
                return;
            }

            _addedSequenceList.AddRange(dlg.ImportedSequences);
            // The last imported sequence becomes the one being edited.
            Site.SelectedSequenceForEditing = dlg.ImportedSequences.Last();

            // In single-sequence mode, every other selection is cleared first so that only the
            // edited sequence stays selected.
            if (Site.Is_multi_sequence_enabled == false)
            {
                foreach (var seq in Site.SiteSequences.Where(s => s.Is_selected))
                {
                    seq.Is_selected = false;
                }

                Site.SelectedSequenceForEditing.Is_selected = true;
            }

            RefreshSeqSelection();
        }

        private void checkboxUseMultiSeq_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Site == null)
            {
                return;
            }

            // Nothing changes while multi-sequence is still enabled.
            if (Site.Is_multi_sequence_enabled == true)
            {
                return;
            }

            foreach (var seq in Site.SiteSequences.Where(s => s.Is_selected))
            {
                seq.Is_selected = false;
            }
            Site.SelectedSequenceForEditing.Is_selected = true;
        }

        private void listbox_Phases_PreviewDrop(object sender, DragEventArgs e)
        {
            // Makes WPF re-query command availability before the drop is handled.
            CommandManager.InvalidateRequerySuggested();
            base.OnPreviewDrop(e);
        }

        public void markPhaseAsNewlyAdded(Phase phase)
        {
            // Phases whose sequence has no tracking list are not recorded, but the dialog is still
            // marked edited.
            if (_addedPhaseLists.Keys.Contains(phase.Sequence))
            {
                _addedPhaseLists[phase.Sequence].Add(phase);
            }

            DialogEdited = true;
        }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // While a slide panel is visible, this menu item closes all three panels; otherwise it
            // opens the phase sequence panel and fits its zoom.
            if (IsSlidePanelVisible)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                phaseSequenceSlidePanel.IsSelected = false;
                return;
            }

            phaseSequenceSlidePanel.IsSelected = true;
            phaseSequenceSlidePanel.zoomAndPanControl.ScaleToFit();
        }
        private void textPhase_KeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion Event handlers
    }
}
