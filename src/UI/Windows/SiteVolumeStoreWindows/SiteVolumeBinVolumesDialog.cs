/*
 * Part of a dialog that edits a site's volume data through a volume bin. On load, it refreshes the
 * internal site and shows a message if any leg has a movement without MC data. It then clears
 * leftover focus, turns off F2 quick input and subscribes to change events on the bin, each
 * movement OD and each of their mode-class entries. Those handlers copy values one way: bin
 * settings go into the internal site, and the site's movement volumes and factors go into the
 * bin's matching entries. RemoveEventHandlers takes the bin and site explicitly so it can
 * unsubscribe from objects other than the current ones.
 */
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    public partial class SiteVolumeBinVolumesDialog : Controls.MasterVolumeStoreBasedDialog
    {
        private void buttonCopyVolumeData_Click(object sender, RoutedEventArgs e)
        {
            // Show dialog that allows copying a volume bin
            var dlg = new CopyVolumeDataDialog
            {
                Owner = this,
                Site = SiteInternal,
                SiteVolumeBin = SiteVolumeBin,
            };

            // ShowDialog blocks until the copy dialog closes, so DialogResult is read afterwards;
            // only true counts as a completed copy, while false or null changes nothing.
            dlg.ShowDialog();

            if (dlg.DialogResult == true)
            {
                // Every existing movement on every leg is notified, so views bound to any movement
                // pick up the copied values.
                foreach (SI.Data.Leg leg in SiteInternal.SortedLegs)
                    foreach (SI.Data.Movement_vehicle_od movVehOD in leg.SortedExistingMovVehODs)
                        movVehOD.NotifyVolumeDialogDataChanged();

                DialogEdited = true;
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateInternalSite();

            // Check no movements
            foreach (SI.Data.Leg leg in SiteInternal.SortedLegs)
            {
                // Any leg with at least one movement lacking MC data triggers the message; several
                // such legs just set the same text again.
                if (leg.SortedExistingMovVehODs.Where(o => !o.HasMovMC).Any())
                {
                    (FindName("runNoMovMessage") as System.Windows.Documents.Run).Text = TryFindResource(string.Format("dialogtextInputVolErrorNoMovs")) as string;
                }
            }

            // Remove focus from screen element after use of F2 and disable F2
            ResetFocusAfterUsingF2();
            // Clearing the table's focus scope and then keyboard focus drops the element focused
            // by F2 before focus moves to the leg selector.
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(VolumeInputDataTable), null);
            System.Windows.Input.Keyboard.ClearFocus();
            IsQuickInputEnabled = false;

            if (selectorLeg != null)
                selectorLeg.Focus();

            // Subscribing runs last, after UpdateInternalSite, and each call adds one more
            // subscription per event.
            InitialiseEventHandlers();
        }

        private void InitialiseEventHandlers()
        {
            SiteVolumeBin.VolumeMethodChangedEvent += SiteVolumeBin_VolumeMethodChanged;
            SiteVolumeBin.UnitTimeChangedEvent += SiteVolumeBin_UnitTimeChanged;
            SiteVolumeBin.PeakFlowPeriodChangedEvent += SiteVolumeBin_PeakFlowPeriodChanged;

            foreach (SI.Data.Movement_vehicle_od vehOD in SiteInternal.SortedExistingMovVehODs)
            {
                foreach (SI.Data.Movement_vehicle_od_mc vehODMC in vehOD.ExistingMovVehODMCs)
                {
                    vehODMC.eventVolumeFactorsUpdated += VehODMC_VolumeFactorsChanged;
                    vehODMC.eventVolumeUpdated += VehODMC_VolumesChanged;
                }

                vehOD.eventVolumeUpdated += VehOD_TotalVolumeChanged;
            }
        }

        /// <summary>
        /// Must receive the same bin and site that were subscribed, since the movements are walked
        /// from oldSite rather than the current site.
        /// </summary>
        private void RemoveEventHandlers(SI.Data.SiteVolumeBin oldBin, SI.Data.Site oldSite)
        {
            oldBin.VolumeMethodChangedEvent -= SiteVolumeBin_VolumeMethodChanged;
            oldBin.UnitTimeChangedEvent -= SiteVolumeBin_UnitTimeChanged;
            oldBin.PeakFlowPeriodChangedEvent -= SiteVolumeBin_PeakFlowPeriodChanged;

            foreach (SI.Data.Movement_vehicle_od vehOD in oldSite.SortedExistingMovVehODs)
            {
                foreach (SI.Data.Movement_vehicle_od_mc vehODMC in vehOD.ExistingMovVehODMCs)
                {
                    vehODMC.eventVolumeFactorsUpdated -= VehODMC_VolumeFactorsChanged;
                    vehODMC.eventVolumeUpdated -= VehODMC_VolumesChanged;
                }

                vehOD.eventVolumeUpdated -= VehOD_TotalVolumeChanged;
            }
        }

        private void SiteVolumeBin_PeakFlowPeriodChanged(object sender, System.EventArgs e)
        {
            // The value is read from the bin that raised the event, not from the SiteVolumeBin
            // property.
            SiteInternal.Peakflowperiod = (sender as SI.Data.SiteVolumeBin).PeakFlowPeriod;
        }

        private void SiteVolumeBin_UnitTimeChanged(object sender, System.EventArgs e)
        {
            SiteInternal.Unittimeforvolumes = (sender as SI.Data.SiteVolumeBin).UnitTimeForVolumes;
        }

        public void SiteVolumeBin_VolumeMethodChanged(object sender, System.EventArgs e)
        {
            SiteInternal.Volume_data_method = (sender as SI.Data.SiteVolumeBin).VolumeDataMethod;
        }

        public void VehODMC_VolumeFactorsChanged(object sender, System.EventArgs e)
        {
            SI.Data.Movement_vehicle_od_mc movODMC = sender as SI.Data.Movement_vehicle_od_mc;
            // A bin entry matches on origin and destination; the first match takes all four
            // factors for the sender's MC class and the method returns. With no match, nothing is
            // copied.
            foreach (SI.Data.SiteVolumeMovVehOD siteMovODMC in SiteVolumeBin.VolumeMovVehODs)
                if (siteMovODMC.Origin == movODMC.MovVehOD.Origin
                    && siteMovODMC.Destination == movODMC.MovVehOD.Destination)
                {
                    SI.Data.SiteVolumeMovVehODMC siteODModeMC = siteMovODMC.ExistingMovVehODMCs
                        .Where(o => o.MCClass == movODMC.MC_class).FirstOrDefault();
                    siteODModeMC.PeakFlowFactor = movODMC.Peak_flow_factor;
                    siteODModeMC.FlowScale = movODMC.Flow_scale;
                    siteODModeMC.GrowthRate = movODMC.Growth_rate;
                    siteODModeMC.Occupancy = movODMC.Occupancy;
                    return;
                }
        }

        public void VehODMC_VolumesChanged(object sender, System.EventArgs e)
        {
            SI.Data.Movement_vehicle_od_mc movODMC = sender as SI.Data.Movement_vehicle_od_mc;
            foreach (SI.Data.SiteVolumeMovVehOD siteMovODMC in SiteVolumeBin.VolumeMovVehODs)
                if (siteMovODMC.Origin == movODMC.MovVehOD.Origin
                    && siteMovODMC.Destination == movODMC.MovVehOD.Destination)
                {
                    // Only the volume of the entry with the sender's MC class is replaced; other
                    // classes keep their values.
                    siteMovODMC.ExistingMovVehODMCs
                        .Where(o => o.MCClass == movODMC.MC_class).FirstOrDefault().Volume = movODMC.Volume;
                    // Stops at the first matching origin-destination pair, as the return does in
                    // the other handlers.
                    break;
                }
        }

        public void VehOD_TotalVolumeChanged(object sender, System.EventArgs e)
        {
            SI.Data.Movement_vehicle_od movVehOD = sender as SI.Data.Movement_vehicle_od;
            foreach (SI.Data.SiteVolumeMovVehOD siteMovVehOD in SiteVolumeBin.VolumeMovVehODs)
                if (siteMovVehOD.Origin == movVehOD.Origin
                    && siteMovVehOD.Destination == movVehOD.Destination)
                {
                    // Only the OD total is copied here; per-class volumes come through
                    // VehODMC_VolumesChanged.
                    siteMovVehOD.Total_volume = movVehOD.Total_volume;
                    return;
                }
        }

        /// <summary>
        /// Only sets the edited flag; no total is recalculated in this method.
        /// </summary>
        private void UpdateVolumeDisplayTotal()
        {
            DialogEdited = true;
        }
    }
}
