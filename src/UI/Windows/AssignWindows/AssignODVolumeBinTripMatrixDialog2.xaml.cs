/*
 * Manages the OD volume sets of an AssignVolumeBin through four relay commands: new, clone, new
 * calculated and delete. Each command's can-execute check looks at the bin's set count, the
 * current selection or whether a scheme still uses the set. When a new bin is assigned, the dialog
 * copies the bin's current sets into a list and asks every command to re-check whether it can run.
 * Commands that change the sets call NotifyVolumeSetsUpdated on the bin, usually move
 * SelectedODVolume, and set DialogEdited_Minor.
 */
using CommunityToolkit.Mvvm.Input;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// A dialog allowing the definition associated with AssignVolumeSets, ie TripMatrices, Route Choice Proportions and Growth Rates by time period.
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        /// <summary>
        /// The sets that are in the volume bin at the outset.
        /// </summary>
        private List<AssignVolumeSet> _initialAssignVolumeSets;

        private DataView dataViewTripMatrix1;
        private DataView dataViewTripMatrix2;
        private DataView dataViewAssignRoute1;
        private DataView dataViewAssignRoute2;

        private bool _BatchOperationInProgress = false;
        HashSet<int> _changedRows = new HashSet<int>();
        HashSet<int> _changedCols = new HashSet<int>();
        HashSet<int> _changedRowGroups = new HashSet<int>();

        // We could put all the data associated with a zone category in one list.
        List<DataItemZones> zoneDataItemList;
        List<DataItemZone> zoneDataItemGenerationList;
        List<DataItemZone> zoneDataItemAttractionList;
        List<DataItemZone> zoneDataItemTotal;

        List<DataItemZones> zoneRouteDataItemList;
        List<DataItemZone> zoneRouteDataItemGenerationList;
        List<DataItemZone> zoneRouteDataItemAttractionList;
        List<DataItemZone> zoneRouteDataItemTotal;

        private ObservableCollection<ComboBoxItem> tripMatrixMovementClasses;
        private ObservableCollection<ComboBoxItem> tripFactorsMovementClasses;

        private RelayCommand _newODVolumeCommand;
        private RelayCommand _cloneODVolumeCommand;
        private RelayCommand _newCalculatedODVolumeCommand;
        private RelayCommand _deleteODVolumeCommand;

        private DataGridColumn _initialColumn;
        private DataGridColumn _lastColumn;

        private double _oldVolume = 0;
        private float _oldGrowthRate = 0;

        bool _groupEdit;

        /// <summary>
        /// Win32 functions from user32.dll that read and write a long value of a window, such as
        /// its style, at a given index.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// The list and the commands are created before InitializeComponent. A bin assigned while
        /// the XAML loads then finds a list to clear, and bindings find commands that are not null.
        /// </summary>
        public AssignODVolumeBinTripMatrixDialog2()
             : base()
        {
            _initialAssignVolumeSets = new List<AssignVolumeSet>();

            InitialiseCommands();
            this.InitializeComponent();

            WindowState = WindowState.Normal;
        }

        private void InitialiseCommands()
        {
            NewODVolumeCommand = new RelayCommand(
                execute: NewODVolumeExecuted,
                canExecute: NewODVolumeCanExecute
            );

            CloneODVolumeCommand = new RelayCommand(
                execute: CloneODVolumeExecuted,
                canExecute: CloneODVolumeCanExecute
            );

            NewCalculatedODVolumeCommand = new RelayCommand(
                execute: NewCalculatedODVolumeExecuted,
                canExecute: NewCalculatedODVolumeCanExecute
            );

            DeleteODVolumeCommand = new RelayCommand(
                execute: DeleteODVolumeExecuted,
                canExecute: DeleteODVolumeCanExecute
            );
        }

        /// <summary>
        /// Takes a copy of the bin's sets as they are now. Clearing first means a second bin
        /// replaces the copied list rather than adding to it.
        /// </summary>
        private void InitialiseInitialLists()
        {
            _initialAssignVolumeSets.Clear();

            foreach (AssignVolumeSet avset in AssignVolumeBin.VolumeSets.ToList())
            {
                _initialAssignVolumeSets.Add(avset);
            }
        }

        /// <summary>
        /// The copy is retaken only when the new value is a bin; a null value leaves the old copy
        /// in place. The commands are re-notified in both cases, because every can-execute check
        /// reads AssignVolumeBin.
        /// </summary>
        protected override void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue is AssignVolumeBin)
            {
                InitialiseInitialLists();
            }

            NotifyCanExecuteChangedForODVolumeCommands();
        }

        private void NotifyCanExecuteChangedForODVolumeCommands()
        {
            NewODVolumeCommand.NotifyCanExecuteChanged();
            CloneODVolumeCommand.NotifyCanExecuteChanged();
            NewCalculatedODVolumeCommand.NotifyCanExecuteChanged();
            DeleteODVolumeCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Caps the bin at 50 sets: with 49 sets the command is enabled, and with 50 it is
        /// disabled.
        /// </summary>
        private bool NewODVolumeCanExecute()
        {
            return
                this.AssignVolumeBin != null &&
                this.AssignVolumeBin.VolumeSetsCount < 50;
        }
        private void NewODVolumeExecuted()
        {
            // The user's ID suffix setting is stored as a number and cast to the enum to choose
            // how the new ID is formed.
            AssignVolumeSet avset = this.AssignVolumeBin.AddNewVolumeSetWithIDOption((enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);
            this.AssignVolumeBin.NotifyVolumeSetsUpdated();
            this.SelectedODVolume = avset;
            // Registers the new ID in the collection that ValidatedIDBox keeps for OD volumes;
            // DeleteODVolumeExecuted removes it again.
            ValidatedIDBox.AssignODVolumesCollection.Add(avset.ID);
            this.DialogEdited_Minor = true;
        }

        /// <summary>
        /// Cloning needs at least one set to copy from, and stays under the same limit of 50.
        /// </summary>
        private bool CloneODVolumeCanExecute()
        {
            return
                this.AssignVolumeBin != null &&
                this.AssignVolumeBin.VolumeSetsCount > 0 &&
                this.AssignVolumeBin.VolumeSetsCount < 50;
        }
        private void CloneODVolumeExecuted()
        {
            // With no set selected, nothing is cloned, but the dialog is still marked as edited.
            if (this.SelectedODVolume != null)
            {
                // The copy is named with a "Copy of" prefix and placed at the end of the list. Its
                // ID is built from that name with a dot separator.
                AssignVolumeSet avset = this.AssignVolumeBin.CloneVolumeSet(
                    SelectedODVolume,
                    enumSINamingSuffixOptions.Copy_of_,
                    enumSIIDSuffixOptions.From_Name_Copy_of__2,
                    enumSINewItemPlacementOptions.At_end_of_list,
                    enumSIIDSeparatorOptions.Dot_);
                this.AssignVolumeBin.NotifyVolumeSetsUpdated();
                this.SelectedODVolume = avset;
            }
            this.DialogEdited_Minor = true;
        }

        private bool NewCalculatedODVolumeCanExecute()
        {
            return
                this.AssignVolumeBin != null &&
                this.AssignVolumeBin.VolumeSetsCount > 0 &&
                this.AssignVolumeBin.VolumeSetsCount < 50;
        }
        /// <summary>
        /// Requires at least one set and fewer than 50, the same rule as cloning.
        /// </summary>
        private void NewCalculatedODVolumeExecuted()
        {
            if (this.AssignVolumeBin != null)
            {
                NewCalculatedAssignVolumeSetDialog dialog = new NewCalculatedAssignVolumeSetDialog(this.AssignVolumeBin);
                dialog.Owner = this;
                // While the modal child dialog is open, this window is dimmed to 30% opacity and
                // blurred; both are restored afterwards whatever the result.
                this.Opacity = 0.3;
                this.Effect = new BlurEffect();
                bool? dialogResult = dialog.ShowDialog();
                // A null result, from a dialog closed without a result, counts as false, so
                // nothing is refreshed.
                if (dialogResult.GetValueOrDefault())
                {
                    DialogEdited_Minor = true;
                    this.AssignVolumeBin.NotifyVolumeSetsUpdated();

                    // A calculated set affects every table, so the trip matrix, trip factors,
                    // route and growth-rate views are all rebuilt.
                    UpdateTripMatrix(null);
                    UpdateTripFactors(null);
                    UpdateAssignRouteTable(null);
                    UpdateAssignGrowthRateTable();
                }

                this.Opacity = 1.0;
                this.Effect = null;
            }
        }

        private bool DeleteODVolumeCanExecute()
        {
            return IsCurrentODVolumeUnlinked();
        }

        /// <summary>
        /// Returns true only when a bin exists, it has sets and a set is selected, and no scheme
        /// uses that set. If the bin has no linked schemes, the set counts as free at once.
        /// Otherwise every scheme demand scenario in every network of the project is searched. For
        /// example, if one scenario's FirstSchemeVolumeSet.VolumeSet is the selected set, the
        /// result is false and Delete is disabled.
        /// </summary>
        private bool IsCurrentODVolumeUnlinked()
        {
            if (this.AssignVolumeBin == null)
            {
                return false;
            }
            else if (!this.AssignVolumeBin.VolumeSets.Any())
            {
                return false;
            }
            else if (SelectedODVolume == null)
            {
                return false;
            }
            else if (!this.AssignVolumeBin.LinkedAssignSchemes.Any())
            {
                return true;
            }
            else
            {
                // The conditional expression simply negates Any(): a matching scenario gives
                // false.
                return
                (
                    from a in this.AssignVolumeBin.VolumeBinFolder.Project.AllNetworks.SelectMany(n => n.AssignSchemeFolders)
                    .SelectMany(n => n.AssignSchemes)
                    .SelectMany(a => a.SchemeDemandScenarios)
                    where a.FirstSchemeVolumeSet.VolumeSet == SelectedODVolume
                    select a
                ).Any() ? false : true;
            }
        }

        /// <summary>
        /// The ID is removed from the validator's collection before the set is deleted. The
        /// selection then moves to the last set in the sorted collection, or to null if none are
        /// left.
        /// </summary>
        private void DeleteODVolumeExecuted()
        {
            if (SelectedODVolume != null)
            {
                ValidatedIDBox.AssignODVolumesCollection.Remove(SelectedODVolume.ID);
                AssignVolumeBin.DeleteVolumeSetTemp(SelectedODVolume);
                AssignVolumeBin.NotifyVolumeSetsUpdated();
                SelectedODVolume = this.AssignVolumeBin.SortedVolumeSetsCollection.LastOrDefault();
                DialogEdited_Minor = true;
            }
        }

        /// <summary>
        /// Builds "label: [ID] Name" from the resource string and the bin's ID and Name. For
        /// example, label "Store", ID "B1" and name "Peak" give "Store: [B1] Peak". A missing
        /// resource or bin leaves empty text in its place, because null is concatenated as an empty
        /// string.
        /// </summary>
        private string GetDialogTitle()
        {
            string ODVolumeID = (this.AssignVolumeBin != null) ? this.AssignVolumeBin.ID : null;

            //--  To support possible multi-language - TRANSLATION READY.
            string dialogTitleLabel = (this.TryFindResource("dialogTitleZonesStore") as string);
            string projectName = (this.AssignVolumeBin != null) ? this.AssignVolumeBin.Name : null;

            return dialogTitleLabel + ": [" + ODVolumeID + "] " + projectName;
        }
    }
}
