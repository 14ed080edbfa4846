/*
 * Sets up the dialog's class-wide WPF plumbing and two helpers for building and adding phases. The
 * static constructor creates routed commands for common control groups, sequences, measures and
 * phases. It also registers the dialog's dependency properties, several of which route value
 * changes to instance handlers. The phase helpers read the currently selected sequence and append
 * to the Phases collection, so that property must be set before they are called.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using System.Collections;
using AlroVex.SI.Utilities;
using Microsoft.Win32;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Mapping;

namespace AlroVex.SI.UI.Windows.NetworkWindows;
/// <summary>Dialog for network common control phasing and timing</summary>
public partial class CommonControlPhasingTimingDialog
{
    /// <summary>Initialises the Phases dialog</summary>
    static CommonControlPhasingTimingDialog()
    {
        //Create commands to manage CCGs
        NewCCG = new RoutedCommand("NewCCG", typeof(CommonControlPhasingTimingDialog));
        // A RoutedCommand holds only a name and owner type and carries no execution logic, so
        // these static instances are shared by every open dialog and act only through command
        // bindings.
        DeleteCCG = new RoutedCommand("DeleteCCG", typeof(CommonControlPhasingTimingDialog));
        MoveCCGUp = new RoutedCommand("MoveCCGUp", typeof(CommonControlPhasingTimingDialog));
        MoveCCGDown = new RoutedCommand("MoveCCGDown", typeof(CommonControlPhasingTimingDialog));

        //Commands to manage sequences
        NewSequenceCommand = new RoutedCommand("NewSequence", typeof(CommonControlPhasingTimingDialog));
        CloneSequenceCommand = new RoutedCommand("CloneSequence", typeof(CommonControlPhasingTimingDialog));
        DeleteSequenceCommand = new RoutedCommand("DeleteSequence", typeof(CommonControlPhasingTimingDialog));
        MoveSequenceUpCommand = new RoutedCommand("MoveSequenceUp", typeof(CommonControlPhasingTimingDialog));
        MoveSequenceDownCommand = new RoutedCommand("MoveSequenceDown", typeof(CommonControlPhasingTimingDialog));
        ResetDefaultMeasure = new RoutedCommand("ResetDefaultMeasure", typeof(CommonControlPhasingTimingDialog));
        MoveMeasureUp = new RoutedCommand("MoveMeasureUp", typeof(CommonControlPhasingTimingDialog));
        MoveMeasureDown = new RoutedCommand("MoveMeasureDown", typeof(CommonControlPhasingTimingDialog));

        //Commands to manage phases
        NewPhaseCommand = new RoutedCommand("NewPhase", typeof(CommonControlPhasingTimingDialog));
        NewPhaseLeftCommand = new RoutedCommand("NewPhaseLeft", typeof(CommonControlPhasingTimingDialog));
        NewPhaseRightCommand = new RoutedCommand("NewPhaseRight", typeof(CommonControlPhasingTimingDialog));
        ClonePhaseCommand = new RoutedCommand("ClonePhase", typeof(CommonControlPhasingTimingDialog));
        ClonePhaseLeftCommand = new RoutedCommand("ClonePhaseLeft", typeof(CommonControlPhasingTimingDialog));
        ClonePhaseRightCommand = new RoutedCommand("ClonePhaseRight", typeof(CommonControlPhasingTimingDialog));
        DeletePhaseCommand = new RoutedCommand("DeletePhase", typeof(CommonControlPhasingTimingDialog));
        MovePhaseLeftCommand = new RoutedCommand("MovePhaseLeft", typeof(CommonControlPhasingTimingDialog));
        MovePhaseRightCommand = new RoutedCommand("MovePhaseRight", typeof(CommonControlPhasingTimingDialog));

        //Register dependency properties
        SelectedControlGroupProperty = DependencyProperty.Register("SelectedControlGroup", typeof(NetworkCCG),
            typeof(CommonControlPhasingTimingDialog),
            new PropertyMetadata((s, e) => ((CommonControlPhasingTimingDialog)s).SelectedControlGroupChanged(e)));

        // This registration has no metadata, so the property starts as null and has no change
        // callback; the same holds for the other registrations without PropertyMetadata.
        IncludedMCClassesProperty = DependencyProperty.Register("IncludedMCClasses", typeof(IEnumerable<int>),
            typeof(CommonControlPhasingTimingDialog));

        CurrentControlGroupSitesProperty = DependencyProperty.Register("CurrentControlGroupSites",
            typeof(IEnumerable<NetworkSite>), typeof(CommonControlPhasingTimingDialog));

        SequencesProperty = DependencyProperty.Register("Sequences", typeof(IList<SingleControllerSequence>),
            typeof(CommonControlPhasingTimingDialog));

        SortedSequencesProperty = DependencyProperty.Register("SortedSequences",
            typeof(IEnumerable<SingleControllerSequence>), typeof(CommonControlPhasingTimingDialog));

        // The static callback casts the sender back to the dialog so that each instance handles
        // its own selection change; WPF calls it only when the new value differs from the old one.
        SelectedSequenceProperty = DependencyProperty.Register("SelectedSequence", typeof(SingleControllerSequence),
            typeof(CommonControlPhasingTimingDialog),
            new PropertyMetadata((s, e) => { ((CommonControlPhasingTimingDialog)s).SelectedSequenceChanged(e); }));

        // The default collection is created once, here, and is shared as the default value by
        // every dialog instance that never assigns its own Phases collection.
        PhasesProperty = DependencyProperty.Register("Phases", typeof(ObservableCollection<SingleControllerPhase>),
            typeof(CommonControlPhasingTimingDialog),
            new PropertyMetadata(new ObservableCollection<SingleControllerPhase>()));

        ObservablePerfMeasuresProperty = DependencyProperty.Register("ObservablePerfMeasures",
            typeof(ObservableCollection<int>), typeof(CommonControlPhasingTimingDialog));

        SelectedPhaseProperty = DependencyProperty.Register("SelectedPhase", typeof(SingleControllerPhase),
            typeof(CommonControlPhasingTimingDialog),
            new PropertyMetadata((s, e) => ((CommonControlPhasingTimingDialog)s).SelectedPhaseChanged(e)));

        // The metadata supplies only a callback, so MCClass defaults to 0, and setting it to 0
        // again raises no MCClassChanged call.
        MCClassProperty = DependencyProperty.Register("MCClass", typeof(int),
            typeof(CommonControlPhasingTimingDialog),
            new PropertyMetadata((s, e) => ((CommonControlPhasingTimingDialog)s).MCClassChanged(e)));

        // With no metadata this flag defaults to false.
        IsSelectionPedProperty = DependencyProperty.Register("IsSelectionPed", typeof(bool),
            typeof(CommonControlPhasingTimingDialog));

        AdvancedSelectionProperty = DependencyProperty.Register("AdvancedSelection", typeof(object),
            typeof(CommonControlPhasingTimingDialog),
            new PropertyMetadata((s, e) => ((CommonControlPhasingTimingDialog)s).AdvancedSelectionChanged(e)));
    }

    /// <summary>
    /// Builds one phase by taking the phase at the same index from every site sequence of
    /// SelectedSequence, so SelectedSequence must be non-null; the phaseToCopy argument is not read
    /// here.
    /// </summary>
    private SingleControllerPhase CreatePhase(Phase phaseToCopy, int phaseNumber)
    {
        // For phaseNumber 2 and three site sequences, the third phase of each is taken and keyed
        // by its own site. ElementAt throws if any sequence has fewer phases, and ToDictionary
        // throws if two phases resolve to the same site.
        return new SingleControllerPhase(this, SelectedSequence.SiteSequences.Values
            .Select(sq => sq.Phases.ElementAt(phaseNumber))
            .ToDictionary(p => p.Sequence.Site));
    }

    private void AddPhase(SingleControllerPhase phase)
    {
        // Phases is an ObservableCollection, so adding raises CollectionChanged and bound views
        // show the new phase at the end.
        Phases.Add(phase);
    }
}
