/*
 * Lets the user manage the OD selection presets of an assign volume bin, edit the selected preset
 * through selectorControl, and open a set of preset reports. Setting SelectedNetwork drives almost
 * everything else: its handler fills AssignVolumeBin, VolumeSet and ODSelection, snapshots the
 * bin's selections, and builds the movement-class lists for the report panes. Each dependency
 * property change handler pushes its value into selectorControl and refreshes it only when the
 * value actually changed. The snapshot in _initialODSelections and _initialZoneODs is what
 * DoRejectChanges restores, and DoAcceptChanges retakes it after accepting. The command handlers
 * below, and OpenReports, assume SelectedNetwork has been set, because they all use
 * AssignVolumeBin.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    ///     Interaction logic for AssignODVolumeBinODSelectionDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinODSelectionDialog : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Selections that belonged to the bin when InitialiseODSelectionBackup last ran;
        /// DoRejectChanges reattaches each of them to the bin.
        /// </summary>
        private List<AssignZoneODSelection> _initialODSelections;

        /// <summary>
        /// Each snapshot selection mapped to a copy of its item list at snapshot time; keyed by the
        /// same objects held in _initialODSelections, so DoRejectChanges can look every one of them
        /// up.
        /// </summary>
        private Dictionary<AssignZoneODSelection, List<AssignZoneODSelectionItem>> _initialZoneODs;

        /// <summary>
        /// Created once in the static constructor; Rename also gets an F2 gesture added in the
        /// instance constructor.
        /// </summary>
        public static RoutedCommand ODSelectionRenameCommand;
        public static RoutedCommand ODSelectionAddCommand;
        public static RoutedCommand ODSelectionCloneCommand;
        public static RoutedCommand ODSelectionDeleteCommand;
        public static RoutedCommand ODSelectionMoveUpCommand;
        public static RoutedCommand ODSelectionMoveDownCommand;

        private static RelayCommand _openReportsCommand;

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Registers the routed commands and dependency properties; every change callback casts the
        /// sender back to this dialog and forwards to an instance handler, so the change logic
        /// lives in the ...Changed methods.
        /// </summary>
        static AssignODVolumeBinODSelectionDialog()
        {
            ODSelectionRenameCommand = new RoutedCommand("ODSelectionRename", typeof(AssignODVolumeBinODSelectionDialog));
            ODSelectionAddCommand = new RoutedCommand("ODSelectionAdd", typeof(AssignODVolumeBinODSelectionDialog));
            ODSelectionCloneCommand = new RoutedCommand("ODSelectionClone", typeof(AssignODVolumeBinODSelectionDialog));
            ODSelectionDeleteCommand = new RoutedCommand("ODSelectDelete", typeof(AssignODVolumeBinODSelectionDialog));
            ODSelectionMoveUpCommand = new RoutedCommand("ODSelectionMoveUp", typeof(AssignODVolumeBinODSelectionDialog));
            ODSelectionMoveDownCommand = new RoutedCommand("ODSelectionMoveDown", typeof(AssignODVolumeBinODSelectionDialog));
            MovementDisplayMCSourceProperty = DependencyProperty.Register("MovementDisplayMCSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(null));
            TripPerformanceMCSourceProperty = DependencyProperty.Register("TripPerformanceMCSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(null));
            TripDisplayMCSourceProperty = DependencyProperty.Register("TripDisplayMCSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(null));
            FixedTripMCSourceProperty = DependencyProperty.Register("FixedTripMCSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(null));
            ShowReportsProperty = DependencyProperty.Register("ShowReports", typeof(bool), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(null));
            ReportsToShowProperty = DependencyProperty.Register("ReportsToShow", typeof(Dictionary<string, bool>), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(null));
            // IsReportPaneOpen and IsShowingAllODsPreset both only toggle
            // selectorControl.IsEnabled, disabling it while the flag is true.
            IsReportPaneOpenProperty = DependencyProperty.Register("IsReportPaneOpen", typeof(bool), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(false, (s, e) => ((AssignODVolumeBinODSelectionDialog)s).IsReportPaneOpenChanged(e)));
            IsShowingAllODsPresetProperty = DependencyProperty.Register("IsShowingAllODsPreset", typeof(bool), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata(false, (s, e) => ((AssignODVolumeBinODSelectionDialog)s).IsShowingAllODsPresetChanged(e)));
            // SelectedNetwork is the property whose handler populates the bin, volume set, current
            // selection and movement-class sources.
            SelectedNetworkProperty = DependencyProperty.Register("SelectedNetwork", typeof(Network), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata((s, e) => ((AssignODVolumeBinODSelectionDialog)s).SelectedNetworkChanged(e)));
            VolumeSetProperty = DependencyProperty.Register("VolumeSet", typeof(AssignVolumeSet), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata((s, e) => ((AssignODVolumeBinODSelectionDialog)s).VolumeSetPropertyChanged(e)));
            ODSelectionProperty = DependencyProperty.Register("ODSelection", typeof(AssignZoneODSelection), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata((s, e) => ((AssignODVolumeBinODSelectionDialog)s).ODSelectionPropertyChanged(e)));
            SelectedMovementClassProperty = DependencyProperty.Register("SelectedMovementClass", typeof(AssignVolumeMC), typeof(AssignODVolumeBinODSelectionDialog), new PropertyMetadata((s, e) => ((AssignODVolumeBinODSelectionDialog)s).SelectedMovementClassChanged(e)));
        }

        /// <summary>
        /// The backup collections are created before InitializeComponent so that
        /// InitialiseODSelectionBackup, reached through SelectedNetworkChanged, never finds them
        /// null.
        /// </summary>
        public AssignODVolumeBinODSelectionDialog()
        {
            _initialODSelections = new List<AssignZoneODSelection>();
            _initialZoneODs = new Dictionary<AssignZoneODSelection, List<AssignZoneODSelectionItem>>();

            InitializeComponent();
            WindowState = WindowState.Normal;
            ReportsToShow = new Dictionary<string, bool>();
            // OpenReportsCommand is static, so each newly constructed dialog replaces it and the
            // command then calls OpenReports on the most recently constructed instance.
            OpenReportsCommand = new RelayCommand(OpenReports);
            ODSelectionRenameCommand.InputGestures.Add(new KeyGesture(Key.F2));
        }

        /// <summary>
        /// Read-only pass-throughs to UserSettingsManager; PresetReportsSource is the list that
        /// LoadReportSettings and OpenReports search by ReportID.
        /// </summary>
        public IEnumerable<Options_MovementDisplay> MovementDisplaySource
        {
            get => UserSettingsManager.SortedOptions_MovementDisplays_visible;
        }

        public IEnumerable<Options_AssignODPresetReports> PresetReportsSource
        {
            get => UserSettingsManager.Options_AssignODPresetReports;
        }

        public IEnumerable<Options_AssignODTripDisplay> TripDisplaySource
        {
            get => UserSettingsManager.Options_AssignODTripDisplay;
        }

        /// <summary>
        /// Syncs the report toggle buttons from settings, then, if the selector is already loaded,
        /// makes the first FullZoneLayoutControl found its current zone control and shows the
        /// generation; ODSelectionPropertyChanged repeats the same layout step.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            LoadReportSettings();

            if (selectorControl.IsLoaded)
            {
                selectorControl.Layout.CurrentZoneControl = selectorControl.Layout.FindChildren<FullZoneLayoutControl>(5, 0).FirstOrDefault();
                selectorControl.Layout.ShowGeneration();
            }
        }

        #region Commands

        public static RelayCommand OpenReportsCommand
        {
            get => _openReportsCommand;
            set => _openReportsCommand = value;
        }

        /// <summary>
        /// Each toggle takes IsSelected from the preset with the matching ReportID; when no such
        /// preset exists the null-conditional plus ?? leaves the button unchecked. OpenReports
        /// copies the states back in the other direction.
        /// </summary>
        private void LoadReportSettings()
        {
            tripDiagnosticButton.IsChecked = PresetReportsSource.FirstOrDefault(r => r.ReportID == 415)?.IsSelected ?? false;
            tripDisplayButton.IsChecked = PresetReportsSource.FirstOrDefault(r => r.ReportID == 411)?.IsSelected ?? false;
            tripPerformanceButton.IsChecked = PresetReportsSource.FirstOrDefault(r => r.ReportID == 406)?.IsSelected ?? false;
            tripFixedButton.IsChecked = PresetReportsSource.FirstOrDefault(r => r.ReportID == 412)?.IsSelected ?? false;
            movReportButton.IsChecked = PresetReportsSource.FirstOrDefault(r => r.ReportID == 409)?.IsSelected ?? false;
        }

        /// <summary>
        /// Marks only the current selection (or the bin's all-zone selection) as selected, writes
        /// the toggle states into the preset reports, flags routes for the fixed report when
        /// needed, then accepts changes and closes the dialog.
        /// </summary>
        private void OpenReports()
        {
            // Clears the flag on every selection first, so exactly one selection, parent, is
            // selected when the reports run.
            foreach (AssignZoneODSelection od in AssignVolumeBin.SortedODSelectionsWithAllZones)
                od.IsSelected = false;

            // With no current selection the bin's all-zone selection stands in as the report
            // parent.
            AssignZoneODSelection parent = ODSelection ?? SelectedNetwork.AssignScheme.VolumeBin.AllZoneODSelection;
            parent.IsSelected = true;

            Options_AssignODPresetReports reportDiagnostic = PresetReportsSource.FirstOrDefault(r => r.ReportID == 415);
            Options_AssignODPresetReports reportDemandBlock = PresetReportsSource.FirstOrDefault(r => r.ReportID == 411);
            Options_AssignODPresetReports reportFixedSpeed = PresetReportsSource.FirstOrDefault(r => r.ReportID == 412);
            Options_AssignODPresetReports reportPerformance = PresetReportsSource.FirstOrDefault(r => r.ReportID == 406);
            Options_AssignODPresetReports reportMovement = PresetReportsSource.FirstOrDefault(r => r.ReportID == 409);

            if (reportDiagnostic != null)
                reportDiagnostic.IsSelected = tripDiagnosticButton.IsChecked ?? false;
            if (reportDemandBlock != null)
                reportDemandBlock.IsSelected = tripDisplayButton.IsChecked ?? false;
            // tripFixedButton is enabled only when SelectedNetworkChanged found a valid assign
            // route; while it is disabled the stored IsSelected of report 412 is left untouched.
            if (tripFixedButton.IsEnabled && reportFixedSpeed != null)
            {
                reportFixedSpeed.IsSelected = tripFixedButton.IsChecked ?? false;
            }
            if (reportPerformance != null)
                reportPerformance.IsSelected = tripPerformanceButton.IsChecked ?? false;
            if (reportMovement != null)
                reportMovement.IsSelected = movReportButton.IsChecked ?? false;

            // Route flags are rewritten only when report 412 ends up selected. An empty parent
            // item list includes every valid route; otherwise a route is included only if some
            // item has the same origin and destination zones. Example: parent holds one item A→B;
            // route A→B is included, route B→A is excluded.
            if (tripFixedButton.IsEnabled && (reportFixedSpeed?.IsSelected ?? false))
            {
                foreach (Route route in SelectedNetwork.SortedRoutes.Where(r => r.IsValidAssignRoute))
                    route.IsIncludedInAssignReports = parent.AssignZoneODSelectionItems.Count == 0 || parent.AssignZoneODSelectionItems.Any(od => od.OriginZone == route.OriginSchemeZone.Zone && od.DestinationZone == route.DestinationSchemeZone.Zone);
            }

            // ShowReports is set before DoAcceptChanges and Close, so it is already true once the
            // window has closed.
            ShowReports = true;
            DoAcceptChanges();
            Close();
        }

        #endregion

        #region Dependancy Properties

        public static readonly DependencyProperty MovementDisplayMCSourceProperty;

        /// <summary>
        /// Builds the four movement-class lists for the report panes. The first three keep report
        /// rows whose class is in both the bin's included classes and the network's included
        /// classes, plus class 0. Example: bin {1,2,3}, network {2,3,4} gives {2,3,0}, so rows for
        /// classes 0, 2 and 3 are kept and rows for 1 and 4 are dropped. Rows stay sorted by
        /// MC_class.
        /// </summary>
        private void CreateMovementClassSources()
        {
            List<int> includedDisplayMovementClasses = AssignVolumeBin.IncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();
            List<int> includedNetworkMovementClasses = SelectedNetwork.IncludedMCClasses.Distinct().ToList();
            List<int> intersect = includedDisplayMovementClasses.Intersect(includedNetworkMovementClasses).ToList();
            // Class 0 is added after the intersection, so rows with class 0 are kept whatever the
            // two sets contain.
            intersect.Add(0);

            var filteredMCs = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 409)
                .OrderBy(mc => mc.MC_class)
                .Where(mc => intersect.Contains(mc.MC_class));

            MovementDisplayMCSource = new ObservableCollection<Options_StandardReportMC>(filteredMCs);

            var filteredMCsN = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 406)
                .OrderBy(mc => mc.MC_class)
                .Where(mc => intersect.Contains(mc.MC_class));

            TripPerformanceMCSource = new ObservableCollection<Options_StandardReportMC>(filteredMCsN);

            var filteredMCsT = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 411)
                .OrderBy(mc => mc.MC_class)
                .Where(mc => intersect.Contains(mc.MC_class));

            TripDisplayMCSource = new ObservableCollection<Options_StandardReportMC>(filteredMCsT);

            // The fixed-trip list filters by the network's classes alone, without the bin
            // intersection and without the forced class 0, so class 0 appears only if the network
            // includes it.
            var filteredMCsF = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 412)
                .OrderBy(mc => mc.MC_class)
                .Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class));

            FixedTripMCSource = new ObservableCollection<Options_StandardReportMC>(filteredMCsF);
        }

        public ObservableCollection<Options_StandardReportMC> MovementDisplayMCSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementDisplayMCSourceProperty);
            set => SetValue(MovementDisplayMCSourceProperty, value);
        }

        public static readonly DependencyProperty TripPerformanceMCSourceProperty;

        public ObservableCollection<Options_StandardReportMC> TripPerformanceMCSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(TripPerformanceMCSourceProperty);
            set => SetValue(TripPerformanceMCSourceProperty, value);
        }

        public static readonly DependencyProperty TripDisplayMCSourceProperty;

        public ObservableCollection<Options_StandardReportMC> TripDisplayMCSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(TripDisplayMCSourceProperty);
            set => SetValue(TripDisplayMCSourceProperty, value);
        }

        public static readonly DependencyProperty FixedTripMCSourceProperty;

        public ObservableCollection<Options_StandardReportMC> FixedTripMCSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(FixedTripMCSourceProperty);
            set => SetValue(FixedTripMCSourceProperty, value);
        }


        public static DependencyProperty ShowReportsProperty;

        public bool ShowReports
        {
            get => (bool)GetValue(ShowReportsProperty);
            set => SetValue(ShowReportsProperty, value);
        }

        public static DependencyProperty ReportsToShowProperty;

        public Dictionary<string, bool> ReportsToShow
        {
            get => (Dictionary<string, bool>)GetValue(ReportsToShowProperty);
            set => SetValue(ReportsToShowProperty, value);
        }

        public static DependencyProperty IsReportPaneOpenProperty;

        public bool IsReportPaneOpen
        {
            get => (bool)GetValue(IsReportPaneOpenProperty);
            set => SetValue(IsReportPaneOpenProperty, value);
        }

        /// <summary>
        /// While the report pane is open the selector is disabled; OnApplyTemplate binds the OK,
        /// Apply and Cancel buttons to the inverse of the same flag.
        /// </summary>
        private void IsReportPaneOpenChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.selectorControl.IsEnabled = false;
            }
            else
            {
                this.selectorControl.IsEnabled = true;
            }
        }

        public static DependencyProperty IsShowingAllODsPresetProperty;

        public bool IsShowingAllODsPreset
        {
            get => (bool)GetValue(IsShowingAllODsPresetProperty);
            set => SetValue(IsShowingAllODsPresetProperty, value);
        }

        private void IsShowingAllODsPresetChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.selectorControl.IsEnabled = false;
                return;
            }

            this.selectorControl.IsEnabled = true;
        }

        public static DependencyProperty SelectedNetworkProperty;

        public Network SelectedNetwork
        {
            get => (Network)GetValue(SelectedNetworkProperty);
            set => SetValue(SelectedNetworkProperty, value);
        }

        /// <summary>
        /// A null network is ignored and leaves the dialog's state as it was. Otherwise the steps
        /// run in order: set the bin and volume set, select the first selection, snapshot for
        /// rejection, hand the network to the selector, refresh, select the first list row if none
        /// is selected, build the movement-class lists, and enable the fixed report only when a
        /// valid assign route exists.
        /// </summary>
        private void SelectedNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            AssignVolumeBin = SelectedNetwork.AssignScheme.VolumeBin;
            // Takes the VolumeSet of the first scheme volume set of the selected demand scenario;
            // VolumeSetPropertyChanged then pushes its trip matrix into the selector.
            VolumeSet = SelectedNetwork.AssignScheme.SelectedSchemeDemandScenario.SchemeVolumeSets.FirstOrDefault().VolumeSet;

            // Setting ODSelection here runs ODSelectionPropertyChanged at once, which hands the
            // selection to the selector.
            ODSelection = AssignVolumeBin?.SortedODSelectionsWithAllZones?.FirstOrDefault();
            InitialiseODSelectionBackup();

            if (selectorControl.Network != SelectedNetwork)
                selectorControl.Network = SelectedNetwork;

            RefreshSelector();
            // The default view is refreshed so the preset list reflects the selections of the new
            // bin.
            CollectionViewSource.GetDefaultView(lstViewODPresets.Items).Refresh();

            if (lstViewODPresets.SelectedItem == null && lstViewODPresets.Items.Count > 0)
                lstViewODPresets.SelectedItem = lstViewODPresets.Items[0];

            CreateMovementClassSources();

            tripFixedButton.IsEnabled = SelectedNetwork.Routes.Any(r => r.IsValidAssignRoute);
        }

        /// <summary>
        /// Clears and retakes the snapshot used by DoRejectChanges. Both lists are copied with
        /// ToList, so later adds or removes on the bin do not alter the snapshot. The snapshot
        /// holds references rather than copies, so it records which items belong to which
        /// selection.
        /// </summary>
        private void InitialiseODSelectionBackup()
        {
            _initialODSelections.Clear();
            _initialZoneODs.Clear();

            // The all-zone selection is created when missing, before copying, so it is part of the
            // snapshot.
            if (AssignVolumeBin.AllZoneODSelection == null)
            {
                AssignVolumeBin.CreateDefaultAllODsSelection();
            }

            foreach (AssignZoneODSelection od in AssignVolumeBin.ODSelections.ToList())
            {
                _initialODSelections.Add(od);
                _initialZoneODs[od] = new List<AssignZoneODSelectionItem>();

                foreach (AssignZoneODSelectionItem zone in od.AssignZoneODSelectionItems.ToList())
                {
                    _initialZoneODs[od].Add(zone);
                }
            }
        }

        public static readonly DependencyProperty VolumeSetProperty;

        public AssignVolumeSet VolumeSet
        {
            get => (AssignVolumeSet)GetValue(VolumeSetProperty);
            set => SetValue(VolumeSetProperty, value);
        }

        /// <summary>
        /// Pushes the trip matrix and refreshes only when the new set is non-null and its matrix
        /// differs from the selector's; a null volume set leaves the selector's matrix unchanged.
        /// </summary>
        private void VolumeSetPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && selectorControl.TripMatrix != VolumeSet.TripMatrix)
            {
                selectorControl.TripMatrix = VolumeSet.TripMatrix;
                RefreshSelector();
            }
        }

        public static readonly DependencyProperty ODSelectionProperty;

        public AssignZoneODSelection ODSelection
        {
            get => (AssignZoneODSelection)GetValue(ODSelectionProperty);
            set => SetValue(ODSelectionProperty, value);
        }

        /// <summary>
        /// A null selection clears and disables the selector. Otherwise the selector is enabled,
        /// and it returns early when the selector already holds this selection, which avoids a
        /// redundant refresh.
        /// </summary>
        private void ODSelectionPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                selectorControl.ODSelection = null;
                selectorControl.IsEnabled = false;
                RefreshSelector();
                return;
            }

            selectorControl.IsEnabled = true;
            if (selectorControl.ODSelection == ODSelection)
                return;

            selectorControl.ODSelection = ODSelection;
            RefreshSelector();

            // The layout's current zone control is reset only when the selector's DisplayMode is
            // at its default value.
            if (selectorControl.DisplayMode != default)
                return;

            if (selectorControl.Layout != null)
            {
                selectorControl.Layout.CurrentZoneControl = selectorControl.Layout.FindChildren<FullZoneLayoutControl>(5, 0)?.FirstOrDefault();
                selectorControl.Layout.ShowGeneration();
            }
        }

        public static readonly DependencyProperty SelectedMovementClassProperty;

        public AssignVolumeMC SelectedMovementClass
        {
            get => (AssignVolumeMC)GetValue(SelectedMovementClassProperty);
            set => SetValue(SelectedMovementClassProperty, value);
        }

        /// <summary>
        /// A null movement class maps to class 0; the selector is refreshed only when the class
        /// number changes.
        /// </summary>
        private void SelectedMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            int movementClass = SelectedMovementClass == null ? 0 : SelectedMovementClass.MCClass;
            if (selectorControl.MovementClass == movementClass)
                return;

            selectorControl.MovementClass = movementClass;
            RefreshSelector();
        }

        #endregion

        /// <summary>
        /// Every property handler funnels its refresh through here.
        /// </summary>
        private void RefreshSelector()
        {
            selectorControl.RefreshDisplays();
        }

        /// <summary>
        /// Fixed caption with an OK button only; showWarningMessage below returns true only when
        /// the user clicks OK, and its caption comes from a resource that is null if the key is not
        /// found.
        /// </summary>
        private void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, "Zone Group Store Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private bool showWarningMessage(string msg)
        {
            return MessageBox.Show(msg, TryFindResource("msgboxtextAssignODVolumesDataWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Template buttons are looked up by name, and any that are missing are skipped. Each one
        /// present is bound to IsReportPaneOpen on the element named "dialog" through an inverter,
        /// so an open report pane disables all three buttons.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Button buttonCancel = Template.FindName("buttonCancel", this) as Button;
            Button buttonApply = Template.FindName("buttonApply", this) as Button;
            Button buttonOk = Template.FindName("buttonOk", this) as Button;

            if (buttonApply != null)
            {
                buttonApply.SetBinding(IsEnabledProperty, new Binding("IsReportPaneOpen")
                {
                    ElementName = "dialog",
                    Converter = new BooleanInverterConverter()
                });
            }
            if (buttonOk != null)
            {
                buttonOk.SetBinding(IsEnabledProperty, new Binding("IsReportPaneOpen")
                {
                    ElementName = "dialog",
                    Converter = new BooleanInverterConverter()
                });
            }
            if (buttonCancel != null)
            {
                buttonCancel.SetBinding(IsEnabledProperty, new Binding("IsReportPaneOpen") { ElementName = "dialog", Converter = new BooleanInverterConverter() });
            }
        }

        /// <summary>
        /// Appends the bin ID, bin name and network name to the title once both exist; names longer
        /// than 50 characters are cut with Remove(50). Example: a 60-character bin name keeps only
        /// its first 50 characters.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            if (SelectedNetwork != null && AssignVolumeBin != null)
                Title += " - Bin: [" + AssignVolumeBin.ID + "] " + (AssignVolumeBin.Name.Length > 50 ? AssignVolumeBin.Name.Remove(50) : AssignVolumeBin.Name) + " (Network: " + (SelectedNetwork.Name.Length > 50 ? SelectedNetwork.Name.Remove(50) : SelectedNetwork.Name) + ")";
        }

        /// <summary>
        /// The edited flag is moved into DialogEdited_Minor and cleared before the base accept. The
        /// snapshot is retaken afterwards, so a later reject returns to this accepted state, not to
        /// the state when the dialog opened.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            DialogEdited_Minor = DialogEdited;
            DialogEdited = false;
            base.DoAcceptChanges();
            InitialiseODSelectionBackup();
        }

        /// <summary>
        /// Detaches every current selection from the bin and empties its list, then reattaches each
        /// snapshot selection and gives its snapshot items back to it. Nothing is added to
        /// ODSelections directly here; restoration goes through the assignments to od.VolumeBin and
        /// to each item's AssignZoneODSelection.
        /// </summary>
        protected override void DoRejectChanges()
        {
            foreach (AssignZoneODSelection od in AssignVolumeBin.ODSelections)
            {
                od.AssignZoneODSelectionItems.Clear();
                od.VolumeBin = null;
                foreach (AssignZoneODSelectionItem z in od.AssignZoneODSelectionItems)
                    z.AssignZoneODSelection = null;
            }

            AssignVolumeBin.ODSelections.Clear();
            AssignVolumeBin.ODSelections.TrimExcess();

            foreach (AssignZoneODSelection od in _initialODSelections)
            {
                od.VolumeBin = AssignVolumeBin;
                foreach (AssignZoneODSelectionItem z in _initialZoneODs[od])
                {
                    z.AssignZoneODSelection = null;
                    z.AssignZoneODSelection = od;
                }
            }

            base.DoRejectChanges();
        }


        #region Event Handlers

        #region CVS

        /// <summary>
        /// Only AssignVolumeMC items with IsIncluded pass the filter; items of any other type are
        /// rejected.
        /// </summary>
        private void cvsMC_Filter(object sender, FilterEventArgs e)
        {
            if (e.Item is AssignVolumeMC vm && vm.IsIncluded)
                e.Accepted = true;
            else
                e.Accepted = false;
        }

        #endregion

        #region ODSelection ListView Item

        /// <summary>
        /// Selects the text block and, when it allows editing, starts inline editing; Handled stops
        /// the routed event from bubbling further.
        /// </summary>
        private void ODSelection_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is EditableTextBlock textBlock)
            {
                textBlock.IsSelected = true;

                if (textBlock.AllowEditing)
                {
                    textBlock.IsEditable = true;
                    textBlock.Editing = true;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// A single left click leaves edit mode and clears the selected state of the text block.
        /// </summary>
        private void ODSelection_LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as EditableTextBlock).IsSelected = false;
            (sender as EditableTextBlock).IsEditable = false;
            (sender as EditableTextBlock).Editing = false;
        }

        #endregion
        #region ODSelection ListView Commands
        /// <summary>
        /// Rename is enabled when the list has a selection not in row 0, or when the command
        /// parameter is a selection other than the default all-zones one. Row 0 is therefore never
        /// renamable through the list's selection alone.
        /// </summary>
        private void commandODSelectionItemRename_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (lstViewODPresets.SelectedItem is AssignZoneODSelection && lstViewODPresets.SelectedIndex != 0) || (e.Parameter is AssignZoneODSelection odt && !odt.IsDefaultAllZonesOD);
        }

        /// <summary>
        /// A valid parameter becomes the list selection first, so keyboard (F2) and parameterised
        /// calls both end up renaming the selected row. The EditableTextBlock is then found inside
        /// that row's container, and editing starts only if the block allows it.
        /// </summary>
        private void commandODSelectionItemRename_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AssignZoneODSelection selectedODSelection = e.Parameter as AssignZoneODSelection;

            if (selectedODSelection != null && !selectedODSelection.IsDefaultAllZonesOD)
                lstViewODPresets.SelectedItem = selectedODSelection;

            AssignZoneODSelection currentODSelection = lstViewODPresets.SelectedItem as AssignZoneODSelection;
            if (currentODSelection == null)
                return;

            EditableTextBlock textBlock = lstViewODPresets
                .ItemContainerGenerator
                .ContainerFromItem(currentODSelection)
                .FindChildren<EditableTextBlock>(10, 0)
                .FirstOrDefault();

            if (textBlock == null || !textBlock.AllowEditing)
                return;

            textBlock.Focus();
            textBlock.IsEditable = true;
            textBlock.Editing = true;
            textBlock.IsEditable = false;
        }

        private void commandODSelectionItemAdd_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The new preset gets a name built from the resource prefix that is unique among the bin's
        /// names. Its position is one past the current highest, or 0 when the bin has none.
        /// Example: positions 0, 1 and 2 give 3. It then becomes the current selection, and the
        /// dialog is marked edited.
        /// </summary>
        private void commandODSelectionItemAdd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string name = Project.GetNewUniqueName(SIResourceManager.GetStringResource("stringNewODPresetNamePrefix"), AssignVolumeBin.ODSelections.Select(od => od.Name));

            AssignZoneODSelection newOD = new AssignZoneODSelection()
            {
                Name = name,
                Position = AssignVolumeBin.ODSelections.IsNullOrEmpty() ? 0 : AssignVolumeBin.ODSelections.Max(od => od.Position) + 1
            };

            AssignVolumeBin.AddODSelection([newOD]);
            ODSelection = newOD;

            var view = CollectionViewSource.GetDefaultView(lstViewODPresets.Items);
            view.Refresh();

            DialogEdited = true;
        }

        private void commandODSelectionItemClone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ODSelection != null)
                e.CanExecute = true;
        }
        /// <summary>
        /// Clones the current selection. When the source is the bin's all-zone selection, the clone
        /// is also passed to SelectAllODs. The clone gets a unique name derived from the source's
        /// name and the next free position, and it is typed UserDefined, then added and selected.
        /// </summary>
        private void commandODSelectionItemClone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ODSelection == null)
                return;

            AssignZoneODSelection newOD = ODSelection.Clone();

            if (AssignVolumeBin != null && ODSelection == AssignVolumeBin.AllZoneODSelection)
            {
                AssignVolumeBin.SelectAllODs(newOD);
            }

            string name = Project.GetNewUniqueName(ODSelection.Name, AssignVolumeBin.ODSelections.Select(od => od.Name));
            newOD.Name = name;
            newOD.Position = AssignVolumeBin.ODSelections.IsNullOrEmpty() ? 0 : AssignVolumeBin.ODSelections.Max(od => od.Position) + 1;
            newOD.ODSelectionType = (int)enumSIAssignZoneODSelectionType.UserDefined;

            AssignVolumeBin.AddODSelection([newOD]);
            ODSelection = newOD;

            var view = CollectionViewSource.GetDefaultView(lstViewODPresets.Items);
            view.Refresh();

            DialogEdited = true;
        }
        /// <summary>
        /// Deleting is disabled when there is no bin or selection list, or when SelectedIndex is 0
        /// or less, which covers both no selection (-1) and the first row (0).
        /// </summary>
        private void commandODSelectionItemDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            switch (AssignVolumeBin != null && AssignVolumeBin.ODSelections != null)
            {
                case true when lstViewODPresets.SelectedIndex <= 0:
                case false:
                    e.CanExecute = false;
                    return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// After deleting, the replacement is chosen in this order: a selection now holding the
        /// deleted one's Position, otherwise one at Position - 1, otherwise the first one in the
        /// bin. Example: deleting position 2 picks whichever selection now has position 2, or else
        /// position 1.
        /// </summary>
        private void commandODSelectionItemDelete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var presetToDelete = lstViewODPresets.SelectedItem as AssignZoneODSelection;

            if (presetToDelete != null)
            {
                AssignVolumeBin.DeleteODSelections([presetToDelete]);

                AssignZoneODSelection nextPreset = AssignVolumeBin.ODSelections.FirstOrDefault(od => od.Position == presetToDelete.Position);

                if (nextPreset != null)
                {
                    ODSelection = nextPreset;
                }
                else
                {
                    AssignZoneODSelection lastPreset = AssignVolumeBin.ODSelections.FirstOrDefault(od => od.Position == presetToDelete.Position - 1);

                    if (lastPreset != null)
                        ODSelection = lastPreset;
                    else
                        ODSelection = AssignVolumeBin.ODSelections.FirstOrDefault();
                }
            }

            CollectionViewSource.GetDefaultView(lstViewODPresets.Items).Refresh();
            lstViewODPresets.Refresh();
            DialogEdited = true;
        }

        /// <summary>
        /// With nothing selected, CanExecute keeps its default of false. Position must be above 1,
        /// so position 1 cannot move into slot 0 and position 0 never moves.
        /// </summary>
        private void commandODSelectionItemMoveUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            AssignZoneODSelection selectedODSelection = lstViewODPresets.SelectedItem as AssignZoneODSelection;
            if (selectedODSelection == null)
                return;

            e.CanExecute = selectedODSelection.Position > 1;
        }

        /// <summary>
        /// With nothing selected the handler returns before DialogEdited is set, so the dialog is
        /// not marked edited.
        /// </summary>
        private void commandODSelectionItemMoveUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (lstViewODPresets.SelectedItem as AssignZoneODSelection)
            {
                case null:
                    return;
                default:
                    AssignVolumeBin.MoveODSelectionUp(lstViewODPresets.SelectedItem as AssignZoneODSelection);
                    break;
            }

            DialogEdited = true;
        }

        /// <summary>
        /// Compares Position with the row count, so positions are expected to match row indices.
        /// Example with 4 rows: positions 1 and 2 can move down, position 3 is last, and position 0
        /// is excluded.
        /// </summary>
        private void commandODSelectionItemMoveDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            AssignZoneODSelection selectedODSelection = lstViewODPresets.SelectedItem as AssignZoneODSelection;
            if (selectedODSelection == null)
                return;

            e.CanExecute = selectedODSelection.Position < lstViewODPresets.Items.Count - 1 && selectedODSelection.Position != 0;
        }
        /// <summary>
        /// The default branch is listed first, but the null case still matches first, so a missing
        /// selection returns without marking the dialog edited.
        /// </summary>
        private void commandODSelectionItemMoveDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (lstViewODPresets.SelectedItem as AssignZoneODSelection)
            {
                default:
                    AssignVolumeBin.MoveODSelectionDown(lstViewODPresets.SelectedItem as AssignZoneODSelection);
                    break;
                case null:
                    return;
            }

            DialogEdited = true;
        }
        #endregion
        #endregion
    }
}
