/*
 * Event handlers for the volume bin assignment dialog: resetting trip volumes, switching trip
 * matrices and movement classes, refreshing the generation and attraction checkboxes, and creating
 * a new zone. The reset path shows a modal dialog and reads which movement classes 1 to 12 are
 * ticked. It then clears those classes, or all volumes, in both trip matrix grids and in the zone
 * OD data. The new-zone command adds an AssignZone to SelectedZoneGroup, registers its ID for
 * uniqueness checks, raises the group's count notifications and sets DialogEdited. The handlers
 * share SelectedZoneGroup, SelectedTripMatrix and SortedZones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Volumes are cleared only when the reset dialog closes with DialogResult true, so
        /// cancelling changes nothing.
        /// </summary>
        private void Button_ResetToDefaults_Click(object sender, RoutedEventArgs e)
        {
            List<int> mcNumbersSelected;

            /// Open reset defaults dialog
            ResetToDefaultsAssignDialog dialog = new ResetToDefaultsAssignDialog();
            // Owner is set before ShowDialog so the modal reset dialog belongs to this window.
            dialog.Owner = this;
            dialog.ShowDialog();

            /// Reset selected movement classes to defaults
            if (dialog.DialogResult == true)
            {
                // Each ticked checkbox adds its class number, so ticking MC2 and MC9 gives [2, 9];
                // with none ticked the list stays empty and the per-class loop below does nothing.
                mcNumbersSelected = new List<int>();

                /// Find out which movement classes are selected
                if (dialog.checkboxMC1.IsChecked == true) mcNumbersSelected.Add(1);
                if (dialog.checkboxMC2.IsChecked == true) mcNumbersSelected.Add(2);
                if (dialog.checkboxMC3.IsChecked == true) mcNumbersSelected.Add(3);
                if (dialog.checkboxMC4.IsChecked == true) mcNumbersSelected.Add(4);
                if (dialog.checkboxMC5.IsChecked == true) mcNumbersSelected.Add(5);
                if (dialog.checkboxMC6.IsChecked == true) mcNumbersSelected.Add(6);
                if (dialog.checkboxMC7.IsChecked == true) mcNumbersSelected.Add(7);
                if (dialog.checkboxMC8.IsChecked == true) mcNumbersSelected.Add(8);
                if (dialog.checkboxMC9.IsChecked == true) mcNumbersSelected.Add(9);
                if (dialog.checkboxMC10.IsChecked == true) mcNumbersSelected.Add(10);
                if (dialog.checkboxMC11.IsChecked == true) mcNumbersSelected.Add(11);
                if (dialog.checkboxMC12.IsChecked == true) mcNumbersSelected.Add(12);

                /// Clear volumes
                if (dialog.radioSelectedMCs.IsChecked == true)
                {
                    /// Reset selected MCs
                    if (dataGridTripMatrix != null && dataGridTripMatrix.ItemsSource != null)
                        ClearZoneDataItemsVolumes(dataGridTripMatrix.ItemsSource as DataView, mcNumbersSelected, false);
                    // The two grids are handled independently, and a grid that is null or has no
                    // ItemsSource is skipped.
                    if (dataGridTripMatrix2 != null && dataGridTripMatrix2.ItemsSource != null)
                        ClearZoneDataItemsVolumes(dataGridTripMatrix2.ItemsSource as DataView, mcNumbersSelected, false);

                    /// Reset trip matrix volumes of the selected MCs
                    foreach (int MCNumber in mcNumbersSelected)
                    {
                        // Zone OD volumes are cleared one class at a time, so the list [2, 9]
                        // gives ClearZoneODMCVolumes(2) then ClearZoneODMCVolumes(9).
                        ClearZoneODMCVolumes(MCNumber);
                    }
                }
                else
                {
                    /// Reset all the volumes (i.e. reset the entire trip matrix to empty)
                    if (dataGridTripMatrix != null && dataGridTripMatrix.ItemsSource != null)
                        ClearZoneDataItemsVolumes(dataGridTripMatrix.ItemsSource as DataView, null, true);
                    // In the reset-everything branch the grids get a null class list with the flag
                    // true, and the OD volumes get 0 instead of a class number.
                    if (dataGridTripMatrix2 != null && dataGridTripMatrix2.ItemsSource != null)
                        ClearZoneDataItemsVolumes(dataGridTripMatrix2.ItemsSource as DataView, null, true);

                    /// Reset trip matrix
                    ClearZoneODMCVolumes(0);
                }
            }

        }

        private void comboboxTripMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the selected item is not an AssignTripMatrix, the cast sets SelectedTripMatrix to
            // null before the update runs.
            SelectedTripMatrix = comboboxTripMatrix.SelectedItem as AssignTripMatrix;
            UpdateTripMatrix(sender);
        }

        private void comboboxTripMatrix2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the first combobox, a change here also refreshes the trip factors.
            SelectedTripMatrix = comboboxTripMatrix2.SelectedItem as AssignTripMatrix;
            UpdateTripMatrix(sender);
            UpdateTripFactors(sender);
        }

        private void comboboxMovementClasses2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A movement class change refreshes only the trip factors and leaves the selected trip
            // matrix as it is.
            UpdateTripFactors(sender);
        }

        private void IncludeXbox_Click(object sender, RoutedEventArgs e)
        {
        }

        private void GenerationChkbox_Click(object sender, RoutedEventArgs e)
        {
            UpdateGenerationChkBox();
        }

        private void AttractionChkbox_Click(object sender, RoutedEventArgs e)
        {
            UpdateAttractionChkBox();
        }

        private void GenerationAndAttractionChkbox_Checked(object sender, RoutedEventArgs e)
        {
            UpdateGenerationAndAttractionChkBox();
        }

        private void Listbox_TripFactors_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A new zone gets the name prefix plus one more than the largest number found, together
        /// with default residential settings. It is appended to the selected zone group.
        /// </summary>
        private void commandCreateNewZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            String idPrefix = SIResourceManager.GetStringResource("stringNewZoneIDPrefix");
            String namePrefix = SIResourceManager.GetStringResource("stringNewZoneNamePrefix");

            List<String> usedIDs = new List<string>();
            List<String> usedNames = new List<String>();

            String newName;
            String newID;

            int numberPart;

            int largestNumberPart = 0;

            if (SelectedZoneGroup != null && SelectedZoneGroup.Zones.Count() > 0)
            {
                /// Collect all IDs already being used,
                /// splitting out the correct part of the string for comparison
                /// and finding the max value as we go along
                usedIDs = SelectedZoneGroup.Zones.Where(s => s.ID.StartsWith(idPrefix)).
                    Select(s => s.ID.Substring(idPrefix.Length, s.ID.Length - idPrefix.Length)).ToList();
                largestNumberPart = 0;
                foreach (String aStringNumber in usedIDs)
                {
                    numberPart = 0;
                    // A suffix that is not an integer fails TryParse and counts as 0, so the
                    // suffixes 1, 7 and x give a largest value of 7.
                    int.TryParse(aStringNumber, out numberPart);
                    if (numberPart > largestNumberPart)
                    {
                        largestNumberPart = numberPart;
                    }
                }

                /// Collect all names already being used
                usedNames = SelectedZoneGroup.Zones.Where(s => s.ID.StartsWith(namePrefix)).
                    Select(s => s.ID.Substring(namePrefix.Length, s.ID.Length - namePrefix.Length)).ToList();
                // The count restarts from 0 here and scans IDs that begin with the name prefix, so
                // only this second scan decides the name number. If no ID has that prefix, the
                // name is the prefix plus 1.
                largestNumberPart = 0;
                foreach (String aStringNumber in usedNames)
                {
                    numberPart = 0;
                    int.TryParse(aStringNumber, out numberPart);
                    if (numberPart > largestNumberPart)
                    {
                        largestNumberPart = numberPart;
                    }
                }
            }

            /// Construct unique numbered names and IDs
            newName = namePrefix + (largestNumberPart + 1);
            // newID stays empty unless the suffix width option is 0 or 1. In that case
            // GetNewUniqueName is given an empty base and the existing zone IDs.
            newID = "";

            int BID_suffix_minimum_width = UserSettingsManager.UserOptions.ID_suffix_option;

            if (BID_suffix_minimum_width == 0 || BID_suffix_minimum_width == 1)
            {
                newID = Project.GetNewUniqueName("", SelectedZoneGroup.Zones.Select(z => z.ID));
            }

            /// Create the new zone and add it to the zone group
            AssignZone newZone = new AssignZone
            {
                CanAttractDesireLines = true,
                CanGenerateDesireLines = true,
                Name = newName,
                ID = newID,
                Type = "Residential",
                Title = "Residential area",
                VolumeBin = SelectedZoneGroup,
                Position = SelectedZoneGroup.Zones.Count()
            };

            // Position was taken from the zone count before this Add, so a group with 5 zones
            // gives the new zone Position 5, and it sorts last in SortedZones.
            SelectedZoneGroup.Zones.Add(newZone);
            SortedZones = SelectedZoneGroup.Zones.OrderBy(s => s.Position);

            /// Store IDs in a StringCollection to support validation of unique IDs
            AlroVex.SI.UI.Controls.ValidatedIDBox.ZoneIDsCollection.Add(newZone.ID);

            // The notifications follow the Add so that anything bound to the counts sees the new
            // zone before the trip matrix zones are refreshed.
            SelectedZoneGroup.NotifyZonesCountUpdated();
            SelectedZoneGroup.NotifyVolumeSetsCountUpdated();
            UpdateTripMatrixZoneMCs(sender);

            // Marks the dialog as changed once the new zone is in place.
            DialogEdited = true;
        }

        /// <summary>
        /// The command is disabled while no zone group is selected, because the Executed handler
        /// reads SelectedZoneGroup.Zones and adds to it without checking for null.
        /// </summary>
        private void commandCreateNewZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (SelectedZoneGroup != null)
            {
                e.CanExecute = true;
            }
            else
                e.CanExecute = false;
        }
    }
}
