/*
 * Lets the user edit the demand scenarios of one assign scheme: create, delete, clone and reorder
 * them, either through routed commands or by drag and drop in the list. When a scheme is selected,
 * and after an accept that leaves the dialog open, the code snapshots the scheme's scenarios and
 * each scenario's pairs of volume set definition and volume set. If DialogEdited is set,
 * DoRejectChanges rebuilds the scheme from that snapshot. The create and clone handlers flag only
 * the new scenario for Analyse, and delete flags only the new selection.
 * ValidatedIDBox.AssignScenarioIDsCollection is filled from the scenario IDs on load and kept in
 * step on create, clone and delete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.Windows {
    public partial class AssignSchemeDemandDialog : MasterAssignBasedDialog, IDropTarget {
        /// <summary>
        /// Scenarios of the scheme in the order they had when the snapshot was taken;
        /// DoRejectChanges restores from this list.
        /// </summary>
        private List<AssignSchemeDemandScenario> _initialAssignScenarioList;
        /// <summary>
        /// For each snapshotted scenario, its definitions paired with the volume set each pointed
        /// to at snapshot time. DoRejectChanges indexes this for every entry of the list above, so
        /// the two caches must be filled together.
        /// </summary>
        private Dictionary<AssignSchemeDemandScenario, List<(AssignSchemeVolumeSet, AssignVolumeSet)>>
            _initialAssignScenarioVolumes;

        /// <summary>
        /// Both caches are created before InitializeComponent, so they exist before any callback
        /// raised while the XAML loads.
        /// </summary>
        public AssignSchemeDemandDialog() {
            _initialAssignScenarioList = new List<AssignSchemeDemandScenario>();
            _initialAssignScenarioVolumes =
                new Dictionary<AssignSchemeDemandScenario, List<(AssignSchemeVolumeSet, AssignVolumeSet)>>();

            InitializeComponent();
        }

        #region Header and title

        /// <summary>
        /// Gives a title of the form "&lt;resource text&gt;: [ID] Name". With no scheme or network
        /// the null-conditionals leave the ID and the name empty, giving "&lt;resource text&gt;: []
        /// ".
        /// </summary>
        private string GetDialogTitle() {
            string headerText = TryFindResource("dialogTitleDemand") as string;
            var networkID = AssignScheme?.Network?.NetworkID;
            var networkName = AssignScheme?.Network?.Name;
            return $"{headerText}: [{networkID}] {networkName}";
        }

        #endregion Header and title

        #region Master list support

        // Selected Scenario

        public AssignSchemeDemandScenario SelectedAssignSchemeDemandScenario {
            get => (AssignSchemeDemandScenario)GetValue(SelectedAssignSchemeDemandScenarioProperty);
            set => SetValue(SelectedAssignSchemeDemandScenarioProperty, value);
        }

        /// <summary>
        /// The change callback casts the sender to this dialog and forwards the event arguments to
        /// its SelectedAssignSchemeDemandScenarioChanged method.
        /// </summary>
        public static DependencyProperty SelectedAssignSchemeDemandScenarioProperty =
            DependencyProperty.Register(nameof(SelectedAssignSchemeDemandScenario), typeof(AssignSchemeDemandScenario),
                typeof(AssignSchemeDemandDialog), new PropertyMetadata((s, e) =>
                    ((AssignSchemeDemandDialog)s).SelectedAssignSchemeDemandScenarioChanged(e)));

        #endregion Master list support

        #region Management of assign Scenarios and volumes on cancel (ESC etc.)

        /// <summary>
        /// Iterates over ToList copies of the collections. Dictionary.Add throws on a scenario that
        /// is already a key, so ClearCachedDataForCancel must run first, as both callers do.
        /// Storing volumeSet.VolumeSet next to each definition lets a later reassignment of a
        /// definition's volume set be undone.
        /// </summary>
        private void InitiateCachedDataForCancel() {
            foreach (var scenario in AssignScheme.SchemeDemandScenarios.ToList()) {
                _initialAssignScenarioList.Add(scenario);
                _initialAssignScenarioVolumes.Add(scenario, new List<(AssignSchemeVolumeSet, AssignVolumeSet)>());
                foreach (var volumeSet in scenario.SchemeVolumeSets.ToList()) {
                    _initialAssignScenarioVolumes[scenario].Add((volumeSet, volumeSet.VolumeSet));
                }
            }
        }

        /// <summary>
        /// Empties both caches, or creates them if they are null. The inner pair lists are cleared
        /// before the dictionary itself.
        /// </summary>
        private void ClearCachedDataForCancel() {
            if (_initialAssignScenarioList is not null) {
                _initialAssignScenarioList.Clear();
            } else {
                _initialAssignScenarioList = new();
            }

            if (_initialAssignScenarioVolumes is not null) {
                foreach (var demandLists in _initialAssignScenarioVolumes.Values) {
                    demandLists.Clear();
                }

                _initialAssignScenarioVolumes.Clear();
            } else {
                _initialAssignScenarioVolumes = new();
            }
        }

        #endregion Management of assign Scenarios and volumes on cancel (ESC etc.)

        #region Master list drag and drop support

        /// <summary>
        /// Accepts every drag as a move with an insert adorner; the data type is not checked here,
        /// so Drop relies on its casts.
        /// </summary>
        public void DragOver(IDropInfo dropInfo) {
            dropInfo.Effects = DragDropEffects.Move;
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
        }

        /// <summary>
        /// Dropped data must be a scenario and the target an ObservableCollection of scenarios,
        /// otherwise the casts throw InvalidCastException.
        /// </summary>
        public void Drop(IDropInfo dropInfo) {
            var source = (AssignSchemeDemandScenario)dropInfo.Data;
            var target = (ObservableCollection<AssignSchemeDemandScenario>)dropInfo.TargetCollection;
            int newPosition = dropInfo.InsertIndex;

            // A negative or too-large insert index is clamped to the end of the collection.
            if (newPosition < 0 || newPosition > target.Count) newPosition = target.Count;
            int oldPosition = target.IndexOf(source);
            // An item not yet in the collection is inserted. Otherwise it is moved, except when
            // the insert index equals its current index or is one past it, since both mean the
            // same slot. Move removes the item first, so a later target shifts down by one.
            // Example: in [A,B,C,D], dropping B at insert index 3 calls Move(1,2) and gives
            // [A,C,B,D].
            if (oldPosition == -1) {
                target.Insert(newPosition, source);
            } else if (oldPosition != newPosition && oldPosition + 1 != newPosition) {
                target.Move(oldPosition, newPosition > oldPosition ? newPosition - 1 : newPosition);
            }

            // Renumbering runs even when the drop changed nothing, and it marks the dialog edited.
            UpdatePositions(target);
        }

        /// <summary>
        /// Sets each Position to its index, 0 to Count-1. The move up and move down CanExecute
        /// checks and the reselection after a delete depend on this numbering.
        /// </summary>
        private void UpdatePositions(ObservableCollection<AssignSchemeDemandScenario> collection) {
            for (var i = 0; i < collection.Count; i++) {
                collection[i].Position = i;
            }

            AssignScheme.NotifyAssignSchemeDemandScenariosChanged();
            DialogEdited = true;
        }

        #endregion Master list drag and drop support

        #region Monitor and override window changes

        /// <summary>
        /// Blocks closing while the scheme has no scenarios, before base validation runs. The
        /// message appears in a warning box.
        /// </summary>
        protected override bool DoValidateChanges() {
            if (AssignScheme.SortedSchemeDemandScenarios.Count() < 1) {
                showErrorMessage("There must be at least one Assign Scenario for an Assign Network");
                return false;
            }

            // call base
            if (!base.DoValidateChanges()) return false; // must have passed base validation

            return true;
        }

        /// <summary>Override of window changes.</summary>
        protected override void DoAcceptChanges() {
            // call base
            base.DoAcceptChanges();

            // If DialogResult is not true after an accept, the dialog stays open, so the snapshot
            // is taken again. A later cancel then returns to this accepted state, not to an
            // earlier one.
            if (AssignScheme is not null && !DialogResult.GetValueOrDefault()) {
                ClearCachedDataForCancel();
                InitiateCachedDataForCancel();
            }
        }

        /// <summary>Override of window changes.</summary>
        protected override void DoRejectChanges() {
            // Throws whenever ProjectContext is null, even when nothing was edited.
            if (ProjectContext is null) throw new InvalidOperationException();
            // Restores only after an edit. Every current scenario is detached from the scheme and
            // the scheme's list is cleared. Each cached scenario then gets AssignScheme set back
            // to this scheme, in the cached order.
            if (DialogEdited) {
                // Clear out list
                foreach (var scheme in AssignScheme.SchemeDemandScenarios) {
                    scheme.AssignScheme = null;
                }

                AssignScheme.SchemeDemandScenarios.Clear();
                AssignScheme.SchemeDemandScenarios.TrimExcess();

                // Restore original list
                foreach (var scheme in _initialAssignScenarioList) {
                    scheme.AssignScheme = AssignScheme;
                    // Definitions now on the scenario are detached and the list is cleared. The
                    // cached definitions are then linked back through DemandScenario, with their
                    // original VolumeSet. Definitions added during editing stay detached.
                    foreach (var defn in scheme.SchemeVolumeSets) {
                        defn.DemandScenario = null;
                    }

                    scheme.SchemeVolumeSets.Clear();
                    scheme.SchemeVolumeSets.TrimExcess();
                    // The indexer throws KeyNotFoundException for a scenario with no entry.
                    // InitiateCachedDataForCancel adds a list entry and a key for each scenario
                    // together.
                    foreach ((var defn, var volumeset) in _initialAssignScenarioVolumes[scheme]) {
                        defn.DemandScenario = scheme;
                        defn.VolumeSet = volumeset;
                    }
                }
            }

            // The base rejection runs after the scheme has been restored.
            base.DoRejectChanges();
        }

        #endregion Monitor and override window changes

        #region Window switching support for selected item

        /// <summary>
        /// Clears the selected scenario when the scheme goes from non-null to null. Any non-null
        /// new scheme gets a fresh snapshot, so a cancel reverts to the state it had when selected.
        /// The base handler runs last.
        /// </summary>
        protected override void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) {
            var oldDefn = args.OldValue as AssignScheme;
            var newDefn = args.NewValue as AssignScheme;
            if (oldDefn is not null && newDefn is null) {
                ClearReferences();
            }

            if (newDefn is not null) {
                ClearCachedDataForCancel();
                InitiateCachedDataForCancel();
            }

            // call base
            base.SelectedAssignSchemePropertyChanged(args);
        }

        private void ClearReferences() {
            SelectedAssignSchemeDemandScenario = null;
        }

        private void SelectedAssignSchemeDemandScenarioChanged(DependencyPropertyChangedEventArgs e) {
        }

        #endregion Window switching support for selected item

        #region Command implementation

        /// <summary>
        /// Adds a scenario with the default volume type, an incremented ID and the first sorted
        /// volume set. Only the new scenario is then flagged for Analyse, and it is selected, its
        /// ID is registered with the ID box, and the dialog is marked edited.
        /// </summary>
        private void commandCreateNewAssignScenario_Executed(object sender, ExecutedRoutedEventArgs e) {
            var newScheme = AssignScheme.AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes.Default,
                enumSIIDSuffixOptions.Increment,
                AssignScheme.VolumeBin.SortedVolumeSets.FirstOrDefault());

            // Ensure analyse is not left as false for all
            foreach (var assignScheme in AssignScheme.SortedSchemeDemandScenarios) {
                if (assignScheme == newScheme) {
                    assignScheme.Analyse = true;
                } else {
                    assignScheme.Analyse = false;
                }
            }

            AssignScheme.NotifySelectedSchemeDemandScenarioChanged();
            SelectedAssignSchemeDemandScenario = newScheme;
            ValidatedIDBox.AssignScenarioIDsCollection.Add(newScheme.ID);
            DialogEdited = true;
        }

        /// <summary>
        /// Enabled only when a scheme exists, it has a VolumeBin, and that bin holds at least one
        /// volume set.
        /// </summary>
        private void commandCreateNewAssignScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            switch (AssignScheme) {
                case null:
                    e.CanExecute = false;
                    break;
                default: {
                    switch (AssignScheme.VolumeBin) {
                        case null:
                            e.CanExecute = false;
                            break;
                        default: {
                            switch (AssignScheme.VolumeBin.VolumeSets.Count) {
                                case 0:
                                    e.CanExecute = false;
                                    break;
                                default:
                                    e.CanExecute = true;
                                    break;
                            }

                            break;
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Deletes the scheme's own SelectedSchemeDemandScenario, not the dialog property. The new
        /// selection is the scenario whose Position equals the deleted one's minus one, floored at
        /// 0. Example: deleting position 3 looks for position 2. If no scenario has that Position
        /// the selection becomes null, and no scenario stays flagged for Analyse.
        /// </summary>
        private void commandDeleteAssignScenario_Executed(object sender, ExecutedRoutedEventArgs e) {
            var schemeToDelete = AssignScheme.SelectedSchemeDemandScenario;
            var newSelectedPosition =
                Math.Max(0, schemeToDelete.Position - 1);
            var deletedAssignScenarios = new List<AssignSchemeDemandScenario>() { schemeToDelete };
            AssignScheme.DeleteSchemeDemandScenarios(deletedAssignScenarios);

            foreach (var scheme in deletedAssignScenarios) {
                ValidatedIDBox.AssignScenarioIDsCollection.Remove(scheme.ID);
            }

            SelectedAssignSchemeDemandScenario
                = AssignScheme.SortedSchemeDemandScenarios.FirstOrDefault(m => m.Position == newSelectedPosition);
            foreach (var scheme in AssignScheme.SortedSchemeDemandScenarios) {
                scheme.Analyse = (scheme == SelectedAssignSchemeDemandScenario);
            }

            AssignScheme.NotifySelectedSchemeDemandScenarioChanged();
            DialogEdited = true;
        }

        /// <summary>
        /// Requires more than one scenario, so a delete can never leave the zero scenarios that
        /// DoValidateChanges rejects.
        /// </summary>
        private void commandDeleteAssignScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = AssignScheme != null
                           && AssignScheme.VolumeBin != null
                           && AssignScheme.SortedSchemeDemandScenarios != null
                           && AssignScheme.SortedSchemeDemandScenarios.Count() > 1;
        }

        /// <summary>
        /// With no selection, the handler only marks the dialog edited and returns. Values of
        /// ID_suffix_option other than 0 and 1 leave clonedScheme as the fresh instance created
        /// above.
        /// </summary>
        private void commandCloneAssignScenario_Executed(object sender, ExecutedRoutedEventArgs e) {
            var schemeToClone = SelectedAssignSchemeDemandScenario;
            var clonedScheme = new AssignSchemeDemandScenario();

            if (schemeToClone is null) {
                DialogEdited = true;
                return;
            }

            // Option 0 clones without an ID suffix and option 1 increments the ID. Both use the
            // default naming suffix, place the clone at the end and pass the user's ID separator.
            switch (UserOptions.ID_suffix_option) {
                case 0: {
                    clonedScheme = AssignScheme.CloneAssignSchemeDemandScenario(schemeToClone,
                        enumSINamingSuffixOptions.Default, enumSIIDSuffixOptions.None,
                        enumSINewItemPlacementOptions.End, UserOptions.ID_separator_option);
                    break;
                }
                case 1: {
                    clonedScheme = AssignScheme.CloneAssignSchemeDemandScenario(schemeToClone,
                        enumSINamingSuffixOptions.Default, enumSIIDSuffixOptions.Increment,
                        enumSINewItemPlacementOptions.End, UserOptions.ID_separator_option);
                    break;
                }
            }

            // Ensure analyse is not left as false for all
            foreach (var assignScheme in AssignScheme.SortedSchemeDemandScenarios) {
                if (assignScheme == clonedScheme) {
                    assignScheme.Analyse = true;
                } else {
                    assignScheme.Analyse = false;
                }
            }

            AssignScheme.NotifySelectedSchemeDemandScenarioChanged();
            ValidatedIDBox.AssignScenarioIDsCollection.Add(clonedScheme.ID);
            // Selects whatever the scheme's SelectedSchemeDemandScenario is after the clone call.
            SelectedAssignSchemeDemandScenario = AssignScheme.SelectedSchemeDemandScenario;
            DialogEdited = true;
        }

        /// <summary>
        /// Enabled only when the scheme, its VolumeBin, the sorted scenario list and a selected
        /// scenario all exist and the list is not empty.
        /// </summary>
        private void commandCloneAssignScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (AssignScheme is null) {
                e.CanExecute = false;
            } else {
                if (AssignScheme.VolumeBin is null) {
                    e.CanExecute = false;
                } else {
                    if (AssignScheme.SortedSchemeDemandScenarios is null) {
                        e.CanExecute = false;
                    } else {
                        if (SelectedAssignSchemeDemandScenario is null) {
                            e.CanExecute = false;
                        } else {
                            if (AssignScheme.SortedSchemeDemandScenarios.Count() == 0) {
                                e.CanExecute = false;
                            } else {
                                e.CanExecute = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selection one place up through the scheme. CanExecute keeps this from running
        /// at Position 0.
        /// </summary>
        private void commandMoveUpAssignScenario_Executed(object sender, ExecutedRoutedEventArgs e) {
            AssignScheme.MoveSchemeDemandScenario(SelectedAssignSchemeDemandScenario, true);
            DialogEdited = true;
        }

        /// <summary>
        /// Disabled when nothing is selected or the selection is already at Position 0.
        /// </summary>
        private void commandMoveUpAssignScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (AssignScheme is null) {
                e.CanExecute = false;
            } else {
                if (AssignScheme.VolumeBin is null) {
                    e.CanExecute = false;
                } else {
                    if (AssignScheme.SortedSchemeDemandScenarios is null) {
                        e.CanExecute = false;
                    } else {
                        if (AssignScheme.SortedSchemeDemandScenarios.Count() == 0) {
                            e.CanExecute = false;
                        } else {
                            if (SelectedAssignSchemeDemandScenario is null) {
                                e.CanExecute = false;
                            } else {
                                if (SelectedAssignSchemeDemandScenario.Position == 0) {
                                    e.CanExecute = false;
                                } else {
                                    e.CanExecute = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void commandMoveDownAssignScenario_Executed(object sender, ExecutedRoutedEventArgs e) {
            AssignScheme.MoveSchemeDemandScenario(SelectedAssignSchemeDemandScenario, false);
            DialogEdited = true;
        }

        /// <summary>
        /// Disabled at the last Position, Count - 1. This relies on Position matching the list
        /// index, as UpdatePositions keeps it.
        /// </summary>
        private void commandMoveDownAssignScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (AssignScheme is null) {
                e.CanExecute = false;
            } else {
                if (AssignScheme.VolumeBin is null) {
                    e.CanExecute = false;
                } else {
                    if (AssignScheme.SortedSchemeDemandScenarios is null) {
                        e.CanExecute = false;
                    } else {
                        if (AssignScheme.SortedSchemeDemandScenarios.Count() == 0) {
                            e.CanExecute = false;
                        } else {
                            if (SelectedAssignSchemeDemandScenario is null) {
                                e.CanExecute = false;
                            } else {
                                if (SelectedAssignSchemeDemandScenario.Position
                                    == AssignScheme.SortedSchemeDemandScenarios.Count() - 1) {
                                    e.CanExecute = false;
                                } else {
                                    e.CanExecute = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion Command implementation

        #region Window switching support for new item

        /// <summary>
        /// Win32 index of the window style and the style bit for the minimize button.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x20000;

        /// <summary>
        /// On Loaded the window handle exists, so the style is read, the minimize bit is masked
        /// out, and the style is written back. The template must hold a "rootGrid" with at least
        /// two columns, or the cast, the lookup or the indexing fails. AssignScheme is dereferenced
        /// without a null check.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e) {
            // Now adjust style of window
            // hide minimize button.
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE,
                GetWindowLong(hwnd, GWL_STYLE) & ~WS_MINIMIZEBOX);
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);

            IsQuickInputEnabled = false;

            // The ID collection is reached through the type name. It is reset here and then
            // refilled from the current scenarios, so it holds exactly this scheme's IDs.
            if (ValidatedIDBox.AssignScenarioIDsCollection == null) {
                ValidatedIDBox.AssignScenarioIDsCollection = new();
            } else {
                ValidatedIDBox.AssignScenarioIDsCollection.Clear();
            }

            ValidatedIDBox.ClearPreviousText();

            if (AssignScheme.SortedSchemeDemandScenarios == null) {
                return;
            } else {
                if (AssignScheme.SortedSchemeDemandScenarios.Count() == 0) {
                    return;
                } else {
                    // Mirrors the scheme's selected scenario into the dialog. This is skipped when
                    // the list is null or empty.
                    SelectedAssignSchemeDemandScenario = AssignScheme.SelectedSchemeDemandScenario;
                    foreach (AssignSchemeDemandScenario scheme in AssignScheme.SortedSchemeDemandScenarios) {
                        ValidatedIDBox.AssignScenarioIDsCollection.Add(scheme.ID);
                    }
                }
            }
        }

        // Required to allow removal of minimize box
        [DllImport("User32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        /// <summary>
        /// SetWindowLong and GetWindowLong are the two User32 imports used by dialog_Loaded for the
        /// style read-modify-write.
        /// </summary>
        [DllImport("User32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        #endregion Window switching support for new item

        #region Error message

        /// <summary>
        /// Shows a fixed-caption warning box with an OK button; the result is discarded.
        /// </summary>
        private void showErrorMessage(string msg) {
            _ = MessageBox.Show(msg, "Scheme Demand Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        #endregion Error message

        /// <summary>
        /// Shows an OK/Cancel warning with a resource caption and returns true only for OK. A
        /// missing resource gives a null caption.
        /// </summary>
        private bool showWarningMessage(string msg) {
            return MessageBox.Show(msg, TryFindResource("msgboxtextAssignODTripMatrixWarningCaption") as string
                , MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
        }

        #region Dependency properties

        /// <summary>
        /// Uses the default metadata, so the value is false until it is set.
        /// </summary>
        public bool DisplayBlueText {
            get => (bool)GetValue(DisplayBlueTextProperty);
            set => SetValue(DisplayBlueTextProperty, value);
        }

        public static DependencyProperty DisplayBlueTextProperty =
            DependencyProperty.Register("DisplayBlueText", typeof(bool),
                typeof(AssignSchemeDemandDialog), new PropertyMetadata());

        /// <summary>
        /// Uses the default metadata, so the value is null until it is set.
        /// </summary>
        public string ErrorInfoText {
            get => (string)GetValue(ErrorInfoTextProperty);
            set => SetValue(ErrorInfoTextProperty, value);
        }

        public static DependencyProperty ErrorInfoTextProperty =
            DependencyProperty.Register("ErrorInfoText", typeof(string),
                typeof(AssignSchemeDemandDialog), new PropertyMetadata());

        #endregion Dependency properties

        /// <summary>
        /// Scrolls the selected scenario into view. Nothing happens when the sender is not a
        /// DataGrid or nothing is selected.
        /// </summary>
        private void scenarioDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var dataGrid = sender as DataGrid;
            if (dataGrid is null) return;
            switch (SelectedAssignSchemeDemandScenario) {
                case null:
                    return;
                default:
                    dataGrid.ScrollIntoView(SelectedAssignSchemeDemandScenario);
                    break;
            }
        }

        #region DataGrid values

        /// <summary>
        /// Each command has its display text first and its name second, and is owned by this dialog
        /// type. The handlers above follow the matching _Executed and _CanExecute naming.
        /// </summary>
        public static readonly RoutedUICommand NewAssignScenarioCommand =
            new RoutedUICommand("Create New Assign Scenario",
                "NewAssignScenario", typeof(AssignSchemeDemandDialog));

        public static readonly RoutedUICommand DeleteAssignScenarioCommand =
            new RoutedUICommand("Delete Assign Scenario",
                "DeleteAssignScenario", typeof(AssignSchemeDemandDialog));

        public static readonly RoutedUICommand CloneAssignScenarioCommand =
            new RoutedUICommand("Clone Assign Scenario",
                "CloneAssignScenario", typeof(AssignSchemeDemandDialog));

        public static readonly RoutedUICommand MoveUpAssignScenarioCommand =
            new RoutedUICommand("Move Up Assign Scenario",
                "MoveUpAssignScenario", typeof(AssignSchemeDemandDialog));

        public static readonly RoutedUICommand MoveDownAssignScenarioCommand =
            new RoutedUICommand("Move Down Assign Scenario",
                "MoveDownAssignScenario", typeof(AssignSchemeDemandDialog));

        #endregion DataGrid values
    }
}
