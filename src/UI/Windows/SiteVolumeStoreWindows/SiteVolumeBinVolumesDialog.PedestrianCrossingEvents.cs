/*
 * Handles the pedestrian-crossing events of the bin volumes dialog and maps site movements to
 * volume-bin movements. The crossing toggle first calls UpdateInternalSite, then chooses
 * SiteVolumeBin.CurrentLegForPed, which the leg selector and the volume tables read. The leg
 * selector copies its leg to SiteInternal.CurrentLeg by grid position, and the menu item opens or
 * closes the slide panels.
 */
#nullable disable

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
	public partial class SiteVolumeBinVolumesDialog : MasterVolumeStoreBasedDialog
	{
		/// <summary>
		/// Matches site movements to volume movements by their EditRow/EditCol grid position (and a
		/// class record by its class), not by reference. Any target that is not a
		/// Movement_vehicle_od_mc is handled as a Movement_vehicle_od.
		/// </summary>
		private IEnumerable GetVolumeODMCsFromSiteODMC(object targetObject)
		{
			var movODMC = targetObject as Movement_vehicle_od_mc;
			var movOD = targetObject as Movement_vehicle_od;

			if (movODMC == null)
			{
				// A plain movement matches the records of every class at its row and column.
				return SiteVolumeBin.SortedExistingMovVehODs.SelectMany(vod => vod.ExistingMovVehODMCs).Where(volumeODMC => volumeODMC.EditRow == movOD.EditRow && volumeODMC.EditCol == movOD.EditCol);
			}
			else
			{
				// A class record also has to match on class, so at most the records of that one
				// class are returned.
				return SiteVolumeBin.SortedExistingMovVehODs.SelectMany(vod => vod.ExistingMovVehODMCs).Where(volumeODMC => volumeODMC.EditRow == movODMC.EditRow && volumeODMC.EditCol == movODMC.EditCol && volumeODMC.MCClass == movODMC.MC_class);
			}
		}

		private SiteVolumeMovVehOD GetVolumeODFromSiteOD(object targetObject)
		{
			var movOD = targetObject as Movement_vehicle_od;
			// Returns null when no volume OD has the same row and column.
			return SiteVolumeBin.SortedExistingMovVehODs.FirstOrDefault(volumeOD => volumeOD.EditRow == movOD.EditRow && volumeOD.EditCol == movOD.EditCol);
		}

		private void toggleButton_Checked(object sender, RoutedEventArgs e)
		{
			// This runs before the sender check, so the site update and the change notice happen
			// even when the sender is not a ToggleButton.
			UpdateInternalSite();
			SiteVolumeBin.NotifySortedLegsWithExistingPedsChanged();

			var targetButton = sender as ToggleButton;

			if (targetButton == null)
			{
				return;
			}

			if (SiteVolumeBin.CurrentLegForPed is SiteVolumeLeg)
			{
				var diagonalCrossing = (SiteVolumeBin.CurrentLegForPed as SiteVolumeLeg).MovementPedFullCrossing;

				// The current leg moves to the diagonal crossing only when the button is checked
				// and the leg has no full crossing. Otherwise the leg stays current.
				if (diagonalCrossing?.Exists != true)
				{
					if (!targetButton.IsChecked.Value)
					{
						return;
					}

					SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.MovementPedDiagonalCrossing;
				}

				return;
			}

			if (!(SiteVolumeBin.CurrentLegForPed is SiteVolumeMovPed))
			{
				return;
			}

			// An existing pedestrian movement stays current. A missing one is replaced below.
			if ((SiteVolumeBin.CurrentLegForPed as SiteVolumeMovPed)?.Exists == true)
			{
				return;
			}

			bool buttonChecked = false;

			// Falls back to the first leg in sorted order whose full crossing exists.
			foreach (var legForPed in SiteVolumeBin.SortedLegsForPedWithDiagonalCrossing)
			{
				var diagonalCrossingLeg = legForPed as SiteVolumeLeg;

				if (diagonalCrossingLeg == null)
				{
					continue;
				}

				if (diagonalCrossingLeg.MovementPedFullCrossing?.Exists == true)
				{
					buttonChecked = true;
					SiteVolumeBin.CurrentLegForPed = diagonalCrossingLeg;
					break;
				}
			}

			if (buttonChecked)
			{
				return;
			}

			// If no leg has a full crossing, nothing stays current and the selector is refreshed.
			SiteVolumeBin.CurrentLegForPed = null;
			selectorLeg.ForceRefreh();
		}

		private void MainCrossing_Click(object sender, RoutedEventArgs e)
		{
			selectorLeg3.ForceRefreh();
			VolumeInputDataTable.Refresh();
			volumesSlidePanel.RefreshVolumeDisplayTable();
		}

		private void selectorLeg3_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (SiteVolumeBin == null)
			{
				return;
			}

			if (SiteVolumeBin.CurrentLegForPed is SiteVolumeLeg)
			{
				var siteVolumeLeg = SiteVolumeBin.CurrentLegForPed as SiteVolumeLeg;

				if (SiteInternal == null)
				{
					return;
				}

				// If no internal leg matches the row and column, the current leg is kept.
				SiteInternal.CurrentLeg = SiteInternal.SortedExistingLegs.FirstOrDefault(leg => leg.EditRow == siteVolumeLeg.EditRow && leg.EditCol == siteVolumeLeg.EditCol) != null ? SiteInternal.SortedExistingLegs.FirstOrDefault(leg => leg.EditRow == siteVolumeLeg.EditRow && leg.EditCol == siteVolumeLeg.EditCol) : SiteInternal.CurrentLeg;
			}
		}

		private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
		{
			// The menu item works as a toggle: it hides both panels if one is showing, and
			// otherwise opens the volumes panel scaled to fit.
			if (IsSlidePanelVisible)
			{
				movementsSlidePanel.IsSelected = false;
				volumesSlidePanel.IsSelected = false;
				return;
			}

			volumesSlidePanel.IsSelected = true;
			volumesSlidePanel.zoomAndPanControl.ScaleToFit();
		}
	}
}
