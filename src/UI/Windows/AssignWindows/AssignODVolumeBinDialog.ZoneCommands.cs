/*
 * Handles the delete, clone, move-up and move-down commands for the zones of the currently
 * selected zone group. Each Executed handler walks listbox_Zones.SelectedItems and changes
 * SelectedZoneGroup.Zones. Delete and clone also keep ValidatedIDBox.ZoneIDsCollection in step
 * with the zone IDs. Afterwards each handler rebuilds SortedZones ordered by Position, calls
 * UpdateTripMatrixZoneMCs and sets DialogEdited. The CanExecute handlers shown enable a command
 * only when zones are selected and a zone group is selected, and move-up additionally refuses any
 * selection containing a zone at position 0.
 */
using System;
using System.Collections.Generic;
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
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region Zone commands

        /// <summary>
        /// Delete Zone
        /// </summary>        
        private void commandDeleteZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (listbox_Zones.SelectedItems.Count > 0)
            {
                if (SelectedZoneGroup != null)
                {
                    if (listbox_Zones.SelectedItems != null)
                    {
                        // Copying the selection into its own list first means the removal loop
                        // does not enumerate SelectedItems while zones are leaving the group.
                        List<AssignZone> selectedZones = new List<AssignZone>();
                        foreach (var obj in listbox_Zones.SelectedItems)
                        {
                            // Selected items that are not AssignZone instances are ignored.
                            if (obj is AssignZone zoneToDelete)
                            {
                                selectedZones.Add(zoneToDelete);
                            }
                        }

                        foreach (var zoneToDelete in selectedZones)
                        {
                            SelectedZoneGroup.Zones.Remove(zoneToDelete);
                            // Removing the ID as well lets the ID box stop treating the deleted
                            // zone's ID as taken.
                            ValidatedIDBox.ZoneIDsCollection.Remove(zoneToDelete.ID);                            
                        }

                        // The count notifications are raised once, after every removal is done,
                        // rather than once per zone.
                        SelectedZoneGroup.NotifyZonesCountUpdated(); 
                        SelectedZoneGroup.NotifyVolumeSetsCountUpdated();

                        // sort...
                        SortedZones = SelectedZoneGroup.Zones.OrderBy(s => s.Position);

                        this.UpdateTripMatrixZoneMCs(sender);

                        this.DialogEdited = true;
                    }
                }                                
            }
        }

        /// <summary>
        /// Enables delete only when at least one item is selected and a zone group is selected;
        /// otherwise CanExecute is set to false.
        /// </summary>
        private void commandDeleteZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (listbox_Zones.SelectedItems.Count > 0)
            {
                if (SelectedZoneGroup != null)
                {
                    if (listbox_Zones.SelectedItems != null)
                        e.CanExecute = true;
                    return;
                }                
            }
            e.CanExecute = false;
        }  

        /// <summary>
        /// Clone Zone
        /// </summary>        
        private void commandCloneZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Select original zone(s)
            foreach (object selectedZone in listbox_Zones.SelectedItems)
            {
                if (selectedZone is AssignZone zone)
                {
                    // The clone gets the index of the group's current last zone, or 0 for an empty
                    // group. Because clones are added inside the loop, each one sees the growing
                    // count: with 3 zones and two selected, the first clone gets position 2 and
                    // the second gets position 3.
                    int position = SelectedZoneGroup.Zones.Count > 0 ? SelectedZoneGroup.Zones.Count() - 1 : 0;
                    string cloneName = string.Format(SIResourceManager.GetStringResource("stringCloneOfTemplate"), zone.Name);
                    string newID;

                    // Suffix options 0 and 1 derive a unique ID from the source zone's ID, checked
                    // against all IDs in the group. Any other option leaves the ID empty, and that
                    // value is still added to ZoneIDsCollection below.
                    int suffixOption = UserSettingsManager.UserOptions.ID_suffix_option;
                    if (suffixOption == 0 || suffixOption == 1)
                    {
                        newID = Project.GetNewUniqueName(zone.ID, SelectedZoneGroup.Zones.Select(z => z.ID));
                    }
                    else
                    {
                        newID = "";
                    }
                    // The clone name is first built from the "clone of" resource template and then
                    // made unique against the names already in the group, including earlier clones
                    // from this loop.
                    cloneName = Project.GetNewUniqueName(cloneName, SelectedZoneGroup.Zones.Select(s => s.Name).ToArray());

                    // cloneZone only builds the object; adding it to the group and registering its
                    // ID happen in the next two lines.
                    AssignZone clonedZone = cloneZone(zone, cloneName, position, newID);
                    SelectedZoneGroup.Zones.Add(clonedZone);
                    ValidatedIDBox.ZoneIDsCollection.Add(newID);
                }                                  
            }

            // sort...
            SortedZones = SelectedZoneGroup.Zones.OrderBy(s => s.Position);
            SelectedZoneGroup.NotifyZonesCountUpdated();

            this.UpdateTripMatrixZoneMCs(sender);

            this.DialogEdited = true;
        }

        /// <summary>
        /// Builds a new zone with the given name, position and ID, and copies Title, VolumeBin, the
        /// two desire-line flags and Type from the source. Any other AssignZone members keep the
        /// defaults set by its constructor.
        /// </summary>
        public AssignZone cloneZone(AssignZone zone, string name, int position, string IDString)
        {
            // zone cloning
            AssignZone clonedZone = new AssignZone()
            {
                Name = name,
                Position = position,
                ID = IDString,
                Title = zone.Title,
                VolumeBin = zone.VolumeBin,
                CanAttractDesireLines = zone.CanAttractDesireLines,
                CanGenerateDesireLines = zone.CanGenerateDesireLines,
                Type = zone.Type
            };

            return clonedZone;
        }

        /// <summary>
        /// Uses the same enabling rule as delete: a non-empty selection and a selected zone group.
        /// </summary>
        private void commandCloneZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (listbox_Zones.SelectedItems.Count > 0)
            {
                if (SelectedZoneGroup != null)
                {
                    if (listbox_Zones.SelectedItems != null)
                        e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }     

        private void commandMoveUpZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {            
            // Select original zone(s)
            foreach (object selectedZone in listbox_Zones.SelectedItems)
            {
                if (selectedZone is AssignZone zone)
                {
                    // Zones are moved one at a time in selection order. This handler passes 1 as
                    // MoveZone's first argument, and the move-down handler passes 2.
                    this.MoveZone(1, zone);
                }                
            }
            
            // sort...
            this.SortedZones = SelectedZoneGroup.Zones.OrderBy(s => s.Position);

            this.UpdateTripMatrixZoneMCs(sender);

            this.DialogEdited = true;            
        }

        /// <summary>
        /// Moving up is refused for the whole selection if any selected zone already sits at
        /// position 0.
        /// </summary>
        private void commandMoveUpZone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (listbox_Zones.SelectedItems.Count > 0)
            {
                if (SelectedZoneGroup != null)
                {
                    if (listbox_Zones.SelectedItems != null)
                    {
                        // Check if the selection includes a zone with position 0 -> then it can´t be moved up
                        foreach (var obj in listbox_Zones.SelectedItems)
                        {
                            if (obj is AssignZone zone)
                            {
                                if (zone.Position == 0)
                                {
                                    e.CanExecute = false;
                                    return;
                                }
                            }
                        }
                        // If not, we can move it
                        e.CanExecute = true;
                    }                        
                    return;
                }
            }
            e.CanExecute = false;
        }

        private void commandMoveDownZone_Executed(object sender, ExecutedRoutedEventArgs e)
        {            
            // Select original zone(s)
            foreach (object selectedZone in listbox_Zones.SelectedItems)
            {
                if (selectedZone is AssignZone zone)
                {
                    // Unlike move-up, no CanExecute handler with a bottom-position check appears
                    // next to this handler.
                    this.MoveZone(2, zone);
                }                
            }
           
            // sort...
            this.SortedZones = SelectedZoneGroup.Zones.OrderBy(s => s.Position);

            // Called after SortedZones is rebuilt, as in the other handlers, so the trip matrix
            // update runs on the new order.
            this.UpdateTripMatrixZoneMCs(sender);

            this.DialogEdited = true;
        }

        #endregion              
    }
}
