using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : UI.Controls.MasterNetworkBasedDialog
    {
        /// <summary>
        /// Keeps both phase lists and every per-site editor showing the newly selected phase; a
        /// null phase only clears the advanced selection and leaves the editors as they are.
        /// </summary>
        private void SelectedPhaseChanged(DependencyPropertyChangedEventArgs e)
        {
            if (SelectedPhase == null)
            {
                AdvancedSelection = null;
                return;
            }

            // Seeds the lists only when they hold nothing, so an existing selection is not
            // overwritten from here.
            if (listbox_PhasesAdv.SelectedItem == null)
            {
                listbox_PhasesAdv.SelectedItem = SelectedPhase;
            }
            if (listbox_Phases.SelectedItems.Count == 0)
            {
                listbox_Phases.SelectedItems.Add(SelectedPhase);
            }

            // Outside the sequence editor tab the phase list holds exactly one selection, so any
            // earlier multi-selection is replaced by the current phase.
            if (!tabitemSequenceEditor.IsSelected)
            {
                listbox_Phases.SelectedItems.Clear();
                listbox_Phases.SelectedItems.Add(SelectedPhase);
            }

            foreach (var pe in siteGrid.Children.OfType<PhaseEditor>())
            {
                // Skip if no phase at certain site e.g. for NetworkSequence=PhaseDescription
                if (SelectedPhase.SitePhases.ContainsKey(pe.Site) == false)
                {
                    continue;
                }

                // Each editor gets the phase data for its own site; sites absent from the phase
                // keep their previous phase.
                pe.CurrentPhase = SelectedPhase.SitePhases[pe.Site];
            }

            foreach (PhaseAdvancedEditor pae in siteAdvancedGrid.Children.OfType<PhaseAdvancedEditor>())
            {
                // Skip if no phase at certain site e.g. for NetworkSequence=PhaseDescription
                if (SelectedPhase.SitePhases.ContainsKey(pae.Site) == false)
                {
                    continue;
                }

                pae.CurrentPhase = SelectedPhase.SitePhases[pae.Site];
            }
        }

        public int MCClass
        {
            get => (int)GetValue(MCClassProperty);
            set => SetValue(MCClassProperty, value);
        }

        /// <summary>
        /// With no phase selected, the class is applied to every editor without the per-site check.
        /// </summary>
        private void MCClassChanged(DependencyPropertyChangedEventArgs e)
        {
            // Set the margins of all PhaseEditor objects
            foreach (var pe in siteGrid.Children.OfType<PhaseEditor>())
            {
                // Skip if no phase at this site
                if (SelectedPhase != null && SelectedPhase.SitePhases.ContainsKey(pe.Site) == false)
                {
                    continue;
                }

                pe.Margin = new Thickness(0);
                pe.MCClass = MCClass;
            }

            // Set the margins of all PhaseAdvancedEditor objects
            foreach (var pae in siteAdvancedGrid.Children.OfType<PhaseAdvancedEditor>())
            {
                // Skip if no phase at this site
                if (SelectedPhase != null && SelectedPhase.SitePhases.ContainsKey(pae.Site) == false)
                {
                    continue;
                }

                pae.Margin = new Thickness(0);
                pae.MCClass = MCClass;
            }

            // Set the margins of the PhaseEditor containers after rendering
            siteGrid.Children.Cast<PhaseEditor>().ToList().ForEach(pe =>
            {
                pe.Margin = new Thickness(0);
            });

            // Set the margins of the PhaseEditor containers after rendering
            siteAdvancedGrid.Children.Cast<PhaseAdvancedEditor>().ToList().ForEach(pae =>
            {
                pae.Margin = new Thickness(0);
            });

            // Align editor containers
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                SetEditorMargins();
            }));

            // Align editor containers
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                SetAdvancedEditorMargins();
            }));
        }

        public bool IsSelectionPed
        {
            get => (bool)GetValue(IsSelectionPedProperty);
            set => SetValue(IsSelectionPedProperty, value);
        }

        public object AdvancedSelection 
        { 
            get => GetValue(AdvancedSelectionProperty); 
            set => SetValue(AdvancedSelectionProperty, value); 
        }

        public bool IsMultiSequenceAllowed
        {
            get => true;
        }

        /// <summary>
        /// Leaves only the first selected sequence in SortedSequences order selected and makes it
        /// current; with none selected, SelectedSequence stays as it was but the multi flag is
        /// still cleared.
        /// </summary>
        private void DisallowMultisequence()
        {
            // Clear the multi flag
            //--------------------------------------------------
            var seq = SortedSequences.FirstOrDefault(s => s.Is_selected);
            foreach (var multiseq in SortedSequences.Where(s => s.Is_selected).Skip(1))
            {
                multiseq.Is_selected = false;
            }

            if (seq != null)
            {
                SelectedSequence = seq;
            }
            // Assumes a control group is selected; a null SelectedControlGroup throws here.
            SelectedControlGroup.Is_multi_sequence_enabled = false;
        }
        
        private void AdvancedSelectionChanged(DependencyPropertyChangedEventArgs e)
        {
            // Highlighting is refreshed before the null check so a cleared selection also clears
            // it.
            UpdateAdvancedLayoutHighlighting();

            if (AdvancedSelection == null)
            {
                IsSelectionPed = false;
                return;
            }

            // Set the IsSelectionPed property
            IsSelectionPed = AdvancedSelection.GetType() == typeof(SI.Data.Phasemovement_ped);
        }


        /// <summary>
        /// Site is nulled before the children are removed so the old editors drop their site links
        /// and the data can be bound to new editors; rows and columns are cleared so the next
        /// layout starts from an empty grid.
        /// </summary>
        private void RemovePhaseEditors()
        {
            // Remove the site references from the PES objects so data can be rebound to new PES objects
            foreach (var pe in siteGrid.Children.OfType<PhaseEditor>())
            {
                pe.Site = null;
            }
            siteGrid.Children.Clear();
            siteGrid.RowDefinitions.Clear();
            siteGrid.ColumnDefinitions.Clear();

                            foreach (var pae in siteAdvancedGrid.Children.OfType<PhaseAdvancedEditor>())
                {
                    pae.Site = null;
                }
                siteAdvancedGrid.Children.Clear();
                siteAdvancedGrid.RowDefinitions.Clear();
                siteAdvancedGrid.ColumnDefinitions.Clear();
        }
    }
}
