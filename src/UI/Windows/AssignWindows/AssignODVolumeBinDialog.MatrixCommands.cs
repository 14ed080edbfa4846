/*
 * Runs the zone and trip-matrix commands of the dialog's matrix view. The can-execute checks look
 * at the selected zone group and the zone list selection. Creating a matrix builds an
 * AssignTripMatrix with a zero-volume entry for every origin–destination zone pair and movement
 * class of the group, plus per-zone entries with default scales and growth rates. The create and
 * delete handlers then notify the group that its volume-set count changed, refresh the trip-factor
 * grid through UpdateTripFactors and mark the dialog as edited.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GongSolutions.Wpf.DragDrop;
using CommunityToolkit.Mvvm.Input;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Collections.Generic;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region Command handlers

        /// <summary>
        /// Moving down is disabled when nothing is selected, when no group is selected, or when any
        /// selected zone already holds the last position (SortedZones.Count() - 1); with 4 sorted
        /// zones, a selected zone at Position 3 blocks the command.
        /// </summary>
        private void commandMoveDownZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (listbox_Zones.SelectedItems == null)
            {
                e.CanExecute = false;
                return;
            }

            if (listbox_Zones.SelectedItems.Count == 0)
            {
                e.CanExecute = false;
                return;
            }

            if (SelectedZoneGroup == null)
            {
                e.CanExecute = false;
                return;
            }

            // A multi-selection is blocked if even one member is last; items that are not
            // AssignZone are skipped.
            foreach (var item in listbox_Zones.SelectedItems)
            {
                if (item is AssignZone zone)
                {
                    if (zone.Position == SortedZones.Count() - 1)
                    {
                        e.CanExecute = false;
                        return;
                    }
                }
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Swaps positions with a neighbour: direction 1 targets Position - 1 (up) and direction 2
        /// targets Position + 1 (down), and any other value keeps the target at 0. Moving a zone at
        /// 2 down gives it 3, and the zone formerly at 3 takes 2.
        /// </summary>
        private void MoveZone(int direction, AssignZone selectedZone)
        {
            int targetPosition = 0; // default value

            switch (direction)
            {
                case 1:
                    targetPosition = selectedZone.Position - 1; // moving up
                    break;
                case 2:
                    targetPosition = selectedZone.Position + 1; // moving down
                    break;
            }

            var _zone = SelectedZoneGroup.Zones.FirstOrDefault(pim => pim.Position == targetPosition);
            // The old position is read before it is overwritten, so it can be handed to the
            // neighbour.
            var zoneIndex = selectedZone.Position;

            selectedZone.Position = targetPosition;
            _zone.Position = zoneIndex;
        }

        private void commandCreateNewMatrix_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string newMatrixName = SIResourceManager.GetStringResource("stringNewODVolumeNamePrefix");
            string idk = SIResourceManager.GetStringResource("stringNewTripMatrixIDPrefix");

            var matrixIDlist=new List<string>();

            // The counter becomes the highest integer parsed from the list, and text that fails to
            // parse counts as 0. The name suffix is that value plus one, so entries "3", "7" and
            // "x" give prefix + 8, and an empty list gives prefix + 1.
            int count = 0;
            foreach (string idx in matrixIDlist)
            {
                int.TryParse(idx, out int parsed);
                if (parsed > count)
                    count = parsed;
            }
            string id = newMatrixName + ++count;

            var id_option = UserSettingsManager.UserOptions.ID_suffix_option;
            var id_option2 = UserSettingsManager.UserOptions.ID_separator_option;
            

            AssignTripMatrix tm = new AssignTripMatrix() { };

            // Ordering by Position makes the pairs follow the order of the zone list.
            var Zones = SelectedZoneGroup.Zones.OrderBy(z=>z.Position).ToList();

            // The outer loop walks destinations and the inner loop walks origins, so n zones give
            // n*n pairs, each zone paired with itself included; 3 zones give 9 pairs.
            for (int i = 0; i < Zones.Count; i++)
            {   
                for (int j = 0; j < Zones.Count; j++)
                {
                    AssignTripMatrixZoneOD zoneOD = new AssignTripMatrixZoneOD()
                        { OriginZone = Zones[j], DestinationZone = Zones[i] };

                    zoneOD.TripMatrix = tm;

                    // Movement classes come in ascending order, and each gets a zero-volume entry
                    // for the current pair.
                    var movementClasses = SelectedZoneGroup.VolumeMCs.Select(m => m.MCClass).Order();

                    foreach (int movementClass in movementClasses)
                    {
                        AssignTripMatrixZoneODMC odmc = new AssignTripMatrixZoneODMC()
                        {
                            MCClass = movementClass,
                            Volume = 0f,
                            MatrixZoneOD = zoneOD
                        };
                    }
                }
            }

            // Each zone gets one entry per movement class, with both flow scales set to 100 and
            // both growth rates set to 2.
            foreach (var zone in Zones)
            {
                AssignTripMatrixZone tmZone = new AssignTripMatrixZone() { Zone = zone };
                tmZone.TripMatrix = tm;

                var movementClasses = SelectedZoneGroup.VolumeMCs.Select(m => m.MCClass).Order();

                foreach(int movementClass in movementClasses)
                {
                    AssignTripMatrixZoneMC odmc = new AssignTripMatrixZoneMC()
                    {
                        MCClass = movementClass,
                        AttractionFlowScale = 100f,
                        AttractionGrowthRate = 2f,
                        GenerationFlowScale = 100f,
                        GenerationGrowthRate = 2f,
                        MatrixZone = tmZone
                    };
                }
            }
            // The new matrix is selected before the group is notified and the trip-factor grid is
            // rebuilt.
            SelectedTripMatrix = tm;

            SelectedZoneGroup.NotifyVolumeSetsCountUpdated();

            UpdateTripFactors(sender);

            DialogEdited = true;
        }

        /// <summary>
        /// Creation needs a selected group with a non-null Zones collection holding at least two
        /// zones.
        /// </summary>
        private void commandCreateNewMatrix_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (SelectedZoneGroup == null)
            {
                e.CanExecute = false;
                return;
            }
            else
            {
                if (SelectedZoneGroup.Zones == null)
                {
                    e.CanExecute = false;
                    return;
                }
                else
                {
                    if (SelectedZoneGroup.Zones.Count > 1)
                        e.CanExecute = true;
                    else
                        e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Repeats the notify-and-refresh sequence of creation and also calls UpdateTripMatrix.
        /// </summary>
        private void commandDeleteMatrix_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
            SelectedZoneGroup.NotifyVolumeSetsCountUpdated();

            UpdateTripFactors(sender);
            UpdateTripMatrix(sender);

            DialogEdited = true;
        }

        /// <summary>
        /// CanExecute is always false, so the delete command stays disabled.
        /// </summary>
        private void commandDeleteMatrix_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            
            e.CanExecute = false;  
        }

        private void commandImportMatrix_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void commandImportMatrix_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The import command likewise stays disabled.
            e.CanExecute = false;
        }

        #endregion


        #region UI controller

        
        /// <summary>
        /// The grid is rebuilt only when a group with more than one zone is selected, both
        /// trip-matrix combo boxes have a selection and the movement-class combo box exists;
        /// otherwise the method returns without changes.
        /// </summary>
        private void UpdateTripFactors(object sender = null)
        {
            if (SelectedZoneGroup == null) return;
            if (comboboxTripMatrix2.SelectedItem == null) return;
            if (SelectedZoneGroup.Zones.Count <= 1) return;
            if (comboboxMovementClasses2 == null) return;
            if (comboboxTripMatrix.SelectedItem == null) return;

            InitialiseGridTripFactors();
        }

        #endregion

    }
}
