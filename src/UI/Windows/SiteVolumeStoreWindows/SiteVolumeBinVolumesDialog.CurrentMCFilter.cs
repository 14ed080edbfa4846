/*
 * Gives the bin volumes dialog a test for whether a vehicle movement record matches the movement
 * class held in SiteInternal.CurrentMC.
 */
using System.Windows;
using Serilog;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using AlroVex.SI.Data;
using System.Windows.Controls.Ribbon;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    /// <summary>
    /// Interaction logic for SiteVolumeBinVolumesDialog.xaml
    /// </summary>
    public partial class SiteVolumeBinVolumesDialog : MasterVolumeStoreBasedDialog
    {
#pragma warning disable IDE0060 // Remove unused parameter

        #region Subroutines

        /// <summary>
        /// Yields true only when the record's Movement_class equals SiteInternal.CurrentMC, so it
        /// can serve as a filter over movement records.
        /// </summary>
        private bool Fromlan_approach_movement2(
            Movement_vehicle_od_mc movODMC)
        {
            // Only the movement class is compared; no other field of the record affects the
            // result.
            return movODMC.Movement_class ==
                    SiteInternal.CurrentMC;
        }

        #endregion Subroutines

#pragma warning restore IDE0060 // Remove unused parameter
    }
}
