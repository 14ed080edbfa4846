/*
 * Keeps the dialog's sequence and phase lists in step with the selected common control group.
 * UpdateSelectedCCG rebuilds Sequences by grouping the i-th sorted sequence of every site in the
 * group into one SingleControllerSequence, picks a selected sequence, and fills the movement class
 * and performance measure lists. SelectedSequenceChanged rebuilds Phases the same way, grouping
 * the i-th phase of every site's copy of the selected sequence. Both methods clear SelectedPhase
 * before touching the lists they rebuild.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Interaction logic for CommonControlPhasingTimingDialog.xaml
/// </summary>
public partial class CommonControlPhasingTimingDialog
{
    public IEnumerable<NetworkSite> CurrentControlGroupSites
    {
        get => (IEnumerable<NetworkSite>) GetValue(CurrentControlGroupSitesProperty);
        set => SetValue(CurrentControlGroupSitesProperty, value);
    }

    public ObservableCollection<SingleControllerSequence> Sequences
    {
        get => (ObservableCollection<SingleControllerSequence>) GetValue(SequencesProperty);
        set => SetValue(SequencesProperty, value);
    }

    public IEnumerable<SingleControllerSequence> SortedSequences
    {
        get => (IEnumerable<SingleControllerSequence>) GetValue(SortedSequencesProperty);
        set => SetValue(SortedSequencesProperty, value);
    }

    public SingleControllerSequence? SelectedSequence
    {
        get => (SingleControllerSequence) GetValue(SelectedSequenceProperty);
        set => SetValue(SelectedSequenceProperty, value);
    }

    /// <summary>
    /// Clears the phase state first so no phase from the previous sequence survives. A null
    /// selection only removes the phase editors.
    /// </summary>
    private void SelectedSequenceChanged(DependencyPropertyChangedEventArgs e)
    {
        SelectedPhase = null;
        Phases.Clear();

        if (SelectedSequence == null)
        {
            RemovePhaseEditors();
            return;
        }

        // The first site's copy sets the phase count. Every other site's copy must have at least
        // as many phases, or ElementAt throws.
        var site = SelectedSequence.SiteSequences.Values.First();

        // Unmarks every other sequence so that only the newly selected one has
        // Is_selected_for_editing set.
        foreach (var s in Sequences.Where(s => s.Is_selected_for_editing).ToList())
            s.Is_selected_for_editing = false;

        SelectedSequence.Is_selected_for_editing = true;

        // For a site with three phases this builds three SingleControllerPhase objects. Each is
        // keyed by site and holds that site's phase at the same index. ToDictionary throws if two
        // entries share a Site.
        Phases = new ObservableCollection<SingleControllerPhase>(site.SortedPhases.Select((tp, i) => 
            new SingleControllerPhase(this, SelectedSequence.SiteSequences.Values.Select(seq => seq.SortedPhases.ElementAt(i)).ToDictionary(p => p.Sequence.Site))));

        // First throws when the sequence has no phases.
        SelectedPhase = Phases.First();

        Layout();

    }

    /// <summary>
    /// Selections are reset before Sequences is cleared. With no network, Sequences is left as it
    /// was.
    /// </summary>
    private void UpdateSelectedCCG()
    {
        SelectedPhase = null;
        SelectedSequence = null;

        if (Network == null)
            return;

        Sequences.Clear();

        if (SelectedControlGroup == null)
            return;
        
        CurrentControlGroupSites = SelectedControlGroup.SortedNetworkSites.ToArray();

        // Sites whose movement control data has not been initiated get it reset before their
        // sequences are read.
        foreach (var site in CurrentControlGroupSites.Select(ns => ns.Site).Where(s => !s.IsMovControlDataInitiated))
            site.ResetMovControlData();

        // The first site's sequences give the names and count. Two sites each with sequences A and
        // B yield two entries, each keyed by both sites.
        var sequences = CurrentControlGroupSites.First().SortedSequences.ToArray();

        for (var i = 0; i < sequences.Length; i++)
            Sequences.Add(new SingleControllerSequence(this, sequences[i].Name,
                CurrentControlGroupSites.Select(ns => ns.SortedSequences.ElementAt(i)).ToDictionary(s => s.Site)));

        RefreshSeqSelection();

        // With no stored sequence, the first sorted one is taken. In single-sequence mode, if the
        // stored sequence is unselected but another is selected, that one wins. Otherwise it is
        // the entry holding the stored sequence, or null.
        if (SelectedControlGroup.SelectedSequenceForEditing == null)
            SelectedSequence = SortedSequences.FirstOrDefault();
        else if (!SelectedControlGroup.Is_multi_sequence_enabled
                 && SelectedControlGroup.SelectedSequenceForEditing is { Is_selected: false }
                 && Sequences.Any(s => s.Is_selected))
            SelectedSequence = Sequences.FirstOrDefault(s => s.Is_selected);
        else
            SelectedSequence = Sequences.FirstOrDefault(s => s.SiteSequences.Values.Contains(SelectedControlGroup.SelectedSequenceForEditing));

        // Pairs each distinct class number with its resource name, ordered by number. A missing
        // "mc_name_" resource gives a null name. The query is lazy and is run again by each list
        // box.
        var mcClassNames = CurrentControlGroupSites
            .SelectMany(ns => ns.Site.IncludedMovementClassesWithAllMC)
            .Select(mc => mc.MC_class)
            .Distinct()
            .OrderBy(c => c)
            .Select(c => new Tuple<string, int>(Application.Current.TryFindResource("mc_name_" + c) as string, c));

        // The same distinct classes, without names or ordering.
        IncludedMCClasses = CurrentControlGroupSites.SelectMany(ns => ns.Site.IncludedMovementClassesWithAllMC).Select(mc => mc.MC_class).Distinct();

        listboxMC.ItemsSource = mcClassNames;
        listboxMCAdv.ItemsSource = mcClassNames;

        // Select first movement class by default
        listboxMC.SelectedIndex = 0;
        listboxMCAdv.SelectedIndex = 0;
        
        // Set up performance measures
        ObservablePerfMeasures.Clear();
        // The five measures always appear in this fixed order, and index 0 selects the first.
        ObservablePerfMeasures.Add(SelectedControlGroup.Variable_seq_perf_measure_1);
        ObservablePerfMeasures.Add(SelectedControlGroup.Variable_seq_perf_measure_2);
        ObservablePerfMeasures.Add(SelectedControlGroup.Variable_seq_perf_measure_3);
        ObservablePerfMeasures.Add(SelectedControlGroup.Variable_seq_perf_measure_4);
        ObservablePerfMeasures.Add(SelectedControlGroup.Variable_seq_perf_measure_5);
        listbox_Measure.SelectedIndex = 0;

        // RefreshSeqSelection runs in both branches, after DisallowMultisequence when multiple
        // sequences are not allowed.
        if (IsMultiSequenceAllowed)
            RefreshSeqSelection();
        else
        {
            DisallowMultisequence();
            RefreshSeqSelection();
        }
    }

    public ObservableCollection<SingleControllerPhase> Phases
    {
        get => (ObservableCollection<SingleControllerPhase>) GetValue(PhasesProperty);
        set => SetValue(PhasesProperty, value);
    }

    public ObservableCollection<int> ObservablePerfMeasures
    {
        get => (ObservableCollection<int>) GetValue(ObservablePerfMeasuresProperty);
        set => SetValue(ObservablePerfMeasuresProperty, value);
    }

    public SingleControllerPhase? SelectedPhase
    {
        get => (SingleControllerPhase) GetValue(SelectedPhaseProperty);
        set => SetValue(SelectedPhaseProperty, value);
    }
}
