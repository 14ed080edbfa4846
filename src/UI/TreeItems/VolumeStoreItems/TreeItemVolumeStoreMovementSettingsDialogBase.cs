/*
 * Tree entries for the vehicle movement definition and vehicle volume dialogs of a site volume
 * bin. Each takes its header from an application resource and loads an SVG icon. Each CreateDialog
 * call makes a new dialog with ShowProcessButton off. TreeItemSiteVolumeStoreInput adds them in
 * this order: movement definitions, then volumes.
 */
using System.Windows;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;

namespace AlroVex.SI.UI.TreeItems.VolumeStoreItems {
	/// <summary>
	/// Tree entry for vehicle movement definitions of a site volume bin, a child of
	/// TreeItemSiteVolumeStoreInput.
	/// </summary>
	internal class TreeItemVehicleMovementDefinitionDialog : TreeItemVolumeStoreBase, ITreeItemDialogBase {

		public TreeItemVehicleMovementDefinitionDialog() {
			Header = Application.Current.TryFindResource("dialogTitleVolumeStoreVehicleMovement") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Vehicle Movement Settings 19.svg");
		}

		public MasterSIProjectDBBasedDialog CreateDialog() {
			return new SiteVolumeBinVehicleMovementDefinitionsDialog() { ShowProcessButton = false };
		}
	}

	/// <summary>
	/// Tree entry for the vehicle volumes of a site volume bin, collapsed along with its siblings
	/// when the parent's SiteVolumeBin is cleared.
	/// </summary>
	internal class TreeItemVehicleVolumesDialog: TreeItemVolumeStoreBase, ITreeItemDialogBase {

		public TreeItemVehicleVolumesDialog() {
			Header = Application.Current.TryFindResource("dialogTitleVolumeStoreVolumes") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Volumes 19.svg");
		}

		public MasterSIProjectDBBasedDialog CreateDialog() {
			// As with the other entries, the process button stays hidden when the dialog is opened
			// from the tree.
			return new SiteVolumeBinVolumesDialog() { ShowProcessButton = false };
		}
	}
}
