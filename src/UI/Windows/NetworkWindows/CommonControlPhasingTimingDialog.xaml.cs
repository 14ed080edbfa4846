/*
 * Hosts a WPF dialog for editing the sequences and phases of a network's common control groups
 * (CCGs). The constructor creates the bound sequence and performance-measure collections and
 * subscribes to their changes. Whenever Network changes, NetworkPropertyChanged does one of two
 * things. For a null network it empties the tracking caches and detaches those handlers. Otherwise
 * it refills the caches, checks every CCG, selects the current one and remembers its reference
 * phase. When the window loads, it enables drag and drop on the phase list and refreshes the
 * sequence selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using AlroVex.SI.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics.Contracts;
using System.ComponentModel;
using AlroVex.SI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.CCG;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, INotifyPropertyChanged
    {

        #region Fields

        private NetworkCCG          _previousCCG;
        private string              _previousCCGID = "";
        private bool               _isOKtoRUN = true;

        #region Fields for undo/redo redux:

        /// <summary>
        /// The next six collections hold the sequence and phase bookkeeping that
        /// clearCachedDataForCancel empties; they are keyed by the site or sequence the entries
        /// belong to.
        /// </summary>
        private List<Sequence> _addedSequenceList = new List<Sequence>();
        private Dictionary<Site, List<Sequence>> _removedSequenceLists = new Dictionary<Site, List<Sequence>>();
        /// <summary>
        /// Each site maps to CCG/sequence pairs, so every recorded sequence stays tied to the
        /// control group it came from.
        /// </summary>
        private Dictionary<Site, List<(NetworkCCG, Sequence)>> _initialSequenceLists = new Dictionary<Site, List<(NetworkCCG, Sequence)>>();

        private Dictionary<Sequence, List<Phase>> _addedPhaseLists = new Dictionary<Sequence, List<Phase>>();
        private Dictionary<Sequence, List<Phase>> _removedPhaseLists = new Dictionary<Sequence, List<Phase>>();
        private Dictionary<Sequence, List<Phase>> _initialPhaseLists = new Dictionary<Sequence, List<Phase>>();


        #endregion

        /// <summary>
        /// Set only in NetworkPropertyChanged, to the first phase that is a reference phase and not
        /// variable, or to null if no phase qualifies.
        /// </summary>
        private SingleControllerPhase PreviousReferencePhase;

        #endregion //Fields

        #region Commands

        public static RoutedCommand NewCCG = new RoutedCommand();
        public static RoutedCommand DeleteCCG = new RoutedCommand();
        public static RoutedCommand MoveCCGUp = new RoutedCommand();
        public static RoutedCommand MoveCCGDown = new RoutedCommand();

        public static RoutedCommand NewSequenceCommand = new RoutedCommand();
        public static RoutedCommand CloneSequenceCommand = new RoutedCommand();
        public static RoutedCommand DeleteSequenceCommand = new RoutedCommand();
        public static RoutedCommand MoveSequenceUpCommand = new RoutedCommand();
        public static RoutedCommand MoveSequenceDownCommand = new RoutedCommand();

        public static RoutedCommand ResetDefaultMeasure = new RoutedCommand();
        public static RoutedCommand MoveMeasureUp = new RoutedCommand();
        public static RoutedCommand MoveMeasureDown = new RoutedCommand();

        public static RoutedCommand NewPhaseCommand = new RoutedCommand();
        public static RoutedCommand NewPhaseLeftCommand = new RoutedCommand();
        public static RoutedCommand NewPhaseRightCommand = new RoutedCommand();
        public static RoutedCommand ClonePhaseCommand = new RoutedCommand();
        public static RoutedCommand ClonePhaseLeftCommand = new RoutedCommand();
        public static RoutedCommand ClonePhaseRightCommand = new RoutedCommand();
        public static RoutedCommand DeletePhaseCommand = new RoutedCommand();
        public static RoutedCommand MovePhaseLeftCommand = new RoutedCommand();
        public static RoutedCommand MovePhaseRightCommand = new RoutedCommand();

        #endregion //Commands

        #region Dependency properties

        public static DependencyProperty SelectedControlGroupProperty;
        public static DependencyProperty IncludedMCClassesProperty;
        public static DependencyProperty CurrentControlGroupSitesProperty;
        public static DependencyProperty SequencesProperty;
        public static DependencyProperty SortedSequencesProperty;
        public static DependencyProperty SelectedSequenceProperty;
        public static DependencyProperty PhasesProperty;
        public static DependencyProperty ObservablePerfMeasuresProperty;
        public static DependencyProperty SelectedPhaseProperty;
        public static DependencyProperty MCClassProperty;
        public static DependencyProperty IsSelectionPedProperty;
        public static DependencyProperty AdvancedSelectionProperty;

        #endregion //Dependency properties

        #region Constructor

        public CommonControlPhasingTimingDialog()
        {

            InitializeComponent();

            // Bindings --------------------------------------------
            Sequences = new ObservableCollection<SingleControllerSequence>();
            // This handler is detached again in NetworkPropertyChanged when Network becomes null.
            Sequences.CollectionChanged += Sequences_CollectionChanged;

            ObservablePerfMeasures = new ObservableCollection<int>();
            ObservablePerfMeasures.CollectionChanged += ObservablePerfMeasures_CollectionChanged;

            WindowState = WindowState.Normal;

        }


        #endregion // Constructor

        #region Window events

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {

            // The phase list box acts as both drag source and drop target, so phases are dragged
            // within that one list using the datatemplatePhases template.
            DragDropHelper.SetIsDragSource(listbox_Phases, true);
            DragDropHelper.SetIsDropTarget(listbox_Phases, true);
            DragDropHelper.SetDragDropTemplate(listbox_Phases, (DataTemplate)FindResource("datatemplatePhases"));

            // The sequence selection is refreshed only after the window has loaded.
            RefreshSeqSelection();

        }



        #endregion //Window events

        private void slideControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, so Network already holds the new value when the checks
            // below read it.
            base.NetworkPropertyChanged(args);

            // A null network ends editing: the cached data is discarded and both collection
            // handlers that the constructor attached are removed.
            if (Network == null)
            {
                clearCachedDataForCancel();

                if (ObservablePerfMeasures != null)
                {
                    ObservablePerfMeasures.CollectionChanged -= ObservablePerfMeasures_CollectionChanged;
                }

                if (Sequences != null)
                {
                    Sequences.CollectionChanged -= Sequences_CollectionChanged;
                }

                return;
            }

            // The caches are rebuilt before any CCG is checked or selected below.
            initiateCachedDataForCancel();

            foreach (var ccg in Network.SortedNetworkCCGs)
            {
                // Each CCG checks all of its site sequences and phases, with false as the
                // argument.
                ccg.CheckAllSiteSequenceAndPhase(false);
            }

            int ccgCount = Network.SortedNetworkCCGs.Count();
            // Only 1 to 6 CCGs lead to a selection. For example, 0 or 7 CCGs return here and leave
            // SelectedControlGroup and PreviousReferencePhase unchanged.
            if (ccgCount == 0 || ccgCount > 6)
            {
                return;
            }

            SelectedControlGroup = Network.CurrentNetworkCCG;

            // The reference phase is looked up only when the selected group has a sequence chosen
            // for editing and Phases is not empty.
            if (SelectedControlGroup.SelectedSequenceForEditing != null && Phases.Any())
            {
                // A variable phase is skipped even if it is flagged as a reference phase. With
                // phases [variable ref, fixed, fixed ref], the result is the third phase.
                PreviousReferencePhase = Phases.FirstOrDefault(p => p.Is_variable ? false : p.IsReferencePhase);
            }
        }

        #region Fields & lists used for tracking sequences

        private void clearCachedDataForCancel()
        {
            // Each inner list is emptied before its dictionary is cleared, so any other code still
            // holding a reference to one of those list objects also sees it empty.
            _addedSequenceList.Clear();

            foreach (var list in _removedSequenceLists.Values) { list.Clear(); }
            _removedSequenceLists.Clear();

            foreach (var list in _addedPhaseLists.Values) { list.Clear(); }
            _addedPhaseLists.Clear();

            foreach (var list in _initialSequenceLists.Values) { list.Clear(); }
            _initialSequenceLists.Clear();

            foreach (var list in _initialPhaseLists.Values) { list.Clear(); }
            _initialPhaseLists.Clear();

            foreach (var list in _removedPhaseLists.Values) { list.Clear(); }
            _removedPhaseLists.Clear();


        }





        #endregion //Fields & lists used for tracking sequences

    }
}
