/*
 * Drives the wizard page where the user either picks an existing volume bin or sets up a new one,
 * with the working values held on the shared wizard view model. The bin list is built from the
 * project's folders, filtered by the selected network's DriveOnLeft and Units, and wrapped in a
 * collection view grouped by folder. Toggling IsNewAssignVolumeBin queues
 * UpdateSelectedOrNewVolumeBin on the UI dispatcher. That call either seeds a new bin's name, ID
 * and zone count through InitialiseAssignVolumeBinFolders, or resets those fields and rebuilds the
 * list. It then revalidates input and refreshes the Next and Back commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard
{
    internal partial class AddAssignSetupVolumeBinPageVM(
        AddAssignWizardViewModel addAssignWizardViewModel,
        string title,
        int index)
        : BaseAssignWizardPageViewModel(addAssignWizardViewModel, title, index)
    {
        #region Observable Properties

        /// <summary>
        /// Assigning this runs OnAssignVolumeBinListItemsChanged, which rebuilds VolumeBinListView,
        /// so the view always follows the current source.
        /// </summary>
        [ObservableProperty]
        private IEnumerable<AssignVolumeBin> _AssignVolumeBinListItems;

        /// <summary>
        /// Backing field for the hand-written VolumeBinListView property below, which raises its
        /// own change notification.
        /// </summary>
        private ICollectionView _volumeBinListView;

        [ObservableProperty]
        private IEnumerable<AssignVolumeBinFolder> _AssignVolumeBinFolders;

        [ObservableProperty]
        private bool _IsNewAssignVolumeBin;

        public ICollectionView VolumeBinListView
        {
            get => _volumeBinListView;
            set
            {
                // Reference comparison, so reassigning the same view raises no notification.
                if (_volumeBinListView == value) { return; }

                _volumeBinListView = value;
                OnPropertyChanged(nameof(VolumeBinListView));
            }
        }
        #endregion Observable Properties

        #region Callback methods
        partial void OnAssignVolumeBinListItemsChanged(IEnumerable<AssignVolumeBin> value)
        {
            if (value is not null)
            {
                // Items are grouped by the "VolumeBinFolder" property so bins show under folder
                // headers; the string has to match that property name on AssignVolumeBin.
                var items = new CollectionViewSource { Source = value };
                items.GroupDescriptions.Add
                    (new PropertyGroupDescription("VolumeBinFolder"));
                VolumeBinListView = items.View;
            }
            else
            {
                VolumeBinListView = null;
            }
        }

        partial void OnIsNewAssignVolumeBinChanged(bool value)
        {
            UpdateSelectedOrNewVolumeBin(value);
        }

        public void UpdateSelectedOrNewVolumeBin(bool value = false)
        {
            // The work is posted at Background priority, so it runs after the caller returns and
            // after pending binding work; wizard state is not updated when this method returns.
            Application.Current.Dispatcher
                         .BeginInvoke(DispatcherPriority.Background, new Action(delegate ()
            {
                if (IsCurrentPage &&
                    WizardViewModel.NewVolumeBin is null &&
                    AssignVolumeBinListItems is not null)
                {
                    // An empty ID clears the selection; an ID not found among the listed bins
                    // makes the page generate fresh new-bin values.
                    if (WizardViewModel.ID == "")
                    {
                        WizardViewModel.SelectedVolumeBin = null;
                    }
                    else if (!AssignVolumeBinListItems.
                                Select(a => a.ID).Contains(WizardViewModel.ID))
                    {
                        InitialiseAssignVolumeBinFolders();
                    }
                }
                if (IsCurrentPage)
                {
                    if (value == true)
                    {
                        // The zone count is saved because InitialiseAssignVolumeBinFolders resets
                        // it to 2 when there is no NewVolumeBin; it is then restored, with 2
                        // mapped to 12 (2 becomes 12, 5 stays 5).
                        var zones = WizardViewModel.NumberZones;
                        InitialiseAssignVolumeBinFolders();
                        if (WizardViewModel.NewVolumeBin is null) { WizardViewModel.NumberZones = zones == 2 ? 12 : zones; }
                    }
                    else
                    {
                        // Leaving new-bin mode resets the new-bin fields to their defaults and
                        // rebuilds the list of existing bins.
                        WizardViewModel.NewVolumeBin = null;
                        WizardViewModel.NumberZones = 2;
                        WizardViewModel.ID = "";
                        WizardViewModel.Name = "";
                        RefreshAssignVolumeBinListItems();
                    }
                }
                // This runs even when the page is not current; after the reset above, the empty
                // Name makes it generate a fresh default name and ID.
                if (value is false && WizardViewModel.Name == "")
                {
                    InitialiseAssignVolumeBinFolders();
                }
                // Validation and CanExecute refresh come after all state changes so the navigation
                // buttons reflect them.
                WizardViewModel.OnValidateInputTriggered();
                WizardViewModel.MoveNextCommand.NotifyCanExecuteChanged();
                WizardViewModel.MoveBackCommand.NotifyCanExecuteChanged();
                if (IsCurrentPage){ WizardViewModel.OnChangeAssignVolumeBinTriggered(); }
            }));
        }
        #endregion Callback methods

        /// <summary>
        /// Create Assign VolumeBin lists
        /// </summary>
        public void RefreshAssignVolumeBinListItems()
        {
            if (WizardViewModel.SelectedClonedNetwork is not null)
            {
                // Bins from all folders are flattened, null entries skipped, and the result
                // ordered by Position; the query is lazy and is re-evaluated on each enumeration.
                AssignVolumeBinListItems = WizardViewModel.ProjectContext.AssignVolumeBinFolders
                    .SelectMany(v => v.VolumeBins)
                    .Where(v => v is not null && v.DriveOnLeft == WizardViewModel.SelectedClonedNetwork.DriveOnLeft && v.Units == WizardViewModel.SelectedClonedNetwork.Units)
                    .OrderBy(s => s.Position);
            }
            else
            {
                AssignVolumeBinListItems = null;
            }
        }

        public bool CheckAssignVolumeBinListItems()
        {
            // With no network selected there is nothing to match, so false is returned.
            if (WizardViewModel.SelectedClonedNetwork is null) { return false; }

            // Uses the same filter as RefreshAssignVolumeBinListItems but only reports whether any
            // bin matches, without building the list.
            return WizardViewModel.ProjectContext.AssignVolumeBinFolders
                .SelectMany(v => v.VolumeBins)
                .Any(v => v is not null &&
                          v.DriveOnLeft == WizardViewModel.SelectedClonedNetwork.DriveOnLeft &&
                          v.Units == WizardViewModel.SelectedClonedNetwork.Units);
        }

        public void InitialiseAssignVolumeBinFolders()
        {
            // Old data without Assign Volume Bin Folder data 
            if (!WizardViewModel.ProjectContext.HasAssignVolumeBinFolders)
            {
                // Creates a folder when the project has none, so FirstOrDefault below can find
                // one.
                WizardViewModel.ProjectContext.AddNewAssignVolumeBinFolder(null);
            }
            AssignVolumeBinFolders = WizardViewModel.ProjectContext.AssignVolumeBinFolders;
            WizardViewModel.NewAssignVolumeBinFolder = AssignVolumeBinFolders.FirstOrDefault();

            if (WizardViewModel.NewVolumeBin is null)
            {
                var volumeBinNamePrefix = SIResourceManager.GetStringResource("stringNewVolumeBinAssignNamePrefix");
                WizardViewModel.NumberZones = 2;

                // Get the number for the next available NewVolBin name.
                IEnumerable<string> getExistingVolBinNames
                    (AssignVolumeBinFolder bf) =>
                    bf.VolumeBins.Where(n => n != null && n.Name.StartsWith
                           (volumeBinNamePrefix, StringComparison.OrdinalIgnoreCase))
                           .Select(n => n.Name.Substring(volumeBinNamePrefix.Length));

                var existingNewVolBinNames =
                          WizardViewModel.ProjectContext.AssignVolumeBinFolders
                                .SelectMany(getExistingVolBinNames);

                // The counter ends at the highest numeric suffix after the prefix: suffixes "1",
                // "3" and "x" give 3, so the name becomes prefix plus 4. Non-numeric suffixes are
                // ignored, and with no matches the name ends in 1. Prefix matching ignores case.
                int counter = 0;
                foreach (var name in existingNewVolBinNames)
                {
                    if (int.TryParse(name, out int n) && n > counter) { counter = n; }
                }
                var newVBName = volumeBinNamePrefix + ++counter;

                // The ID comes from Project.GetNewUniqueName with an empty base name and every
                // existing bin ID.
                WizardViewModel.ID = Project.GetNewUniqueName("", 
                    WizardViewModel.ProjectContext.AssignVolumeBinFolders.SelectMany
                        (bf => bf.VolumeBins.Select(b => b.ID)));

                WizardViewModel.Name = newVBName;
            }
            else
            {
                // When a new bin already exists, its values are copied back into the wizard,
                // including its own folder in place of the first folder.
                WizardViewModel.NumberZones = WizardViewModel.NewVolumeBin.ZonesCount;
                WizardViewModel.ID = WizardViewModel.NewVolumeBin.ID;
                WizardViewModel.Name = WizardViewModel.NewVolumeBin.Name;
                WizardViewModel.NewAssignVolumeBinFolder = WizardViewModel.NewVolumeBin.VolumeBinFolder;
            }
        }

        #region IDisposable

        /// <summary>
        /// Clean up
        /// </summary>
        public override void Dispose()
        {
            // Setting the list to null also nulls the view through the change callback.
            AssignVolumeBinListItems = null;
            VolumeBinListView = null;
            AssignVolumeBinFolders = null;
            base.Dispose();
        }
        #endregion IDisposable
    }
}
