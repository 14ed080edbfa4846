/*
 * Leaf tree entries that each open one volume-store editing dialog. Every entry takes its header
 * text from an application resource and loads an SVG icon. Each CreateDialog call returns a new
 * dialog with ShowProcessButton turned off. The bin data and OD volumes entries are children of
 * the assign input parent, and the site bin data and pedestrian entries are children of the site
 * input parent. As TreeItemVolumeStoreBase subclasses, they take the bin pushed down from that
 * parent and are collapsed when it is cleared.
 */
using System.Windows;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;

namespace AlroVex.SI.UI.TreeItems.VolumeStoreItems {
	/// <summary>
	/// Tree entry for the bin data of an assign volume bin.
	/// </summary>
	internal class TreeItemBinDataDialog : TreeItemVolumeStoreBase, ITreeItemDialogBase {

		public TreeItemBinDataDialog() {
			Header = Application.Current.TryFindResource("dialogTitleVolumeStoreAssignBinData") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Bin Data 19.svg");
		}

		public MasterSIProjectDBBasedDialog CreateDialog() {
			// Dialogs opened from the tree hide their process button.
			return new AssignBinDataDialog() { ShowProcessButton = false };
		}
	}

	/// <summary>
	/// Tree entry for the OD volumes of an assign volume bin; it opens
	/// AssignODVolumeBinTripMatrixDialog2.
	/// </summary>
	internal class TreeItemODVolumesDialog : TreeItemVolumeStoreBase, ITreeItemDialogBase {

		public TreeItemODVolumesDialog() {
			Header = Application.Current.TryFindResource("dialogTitleVolumeStoreODVolumes") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_OD Volumes 19.svg");
		}

		public MasterSIProjectDBBasedDialog CreateDialog() {
			return new AssignODVolumeBinTripMatrixDialog2() { ShowProcessButton = false };
		}
	}

	/// <summary>
	/// Tree entry for pedestrian movements of a site volume bin, a child of
	/// TreeItemSiteVolumeStoreInput.
	/// </summary>
	internal class TreeItemPedestrianMovementsDialog : TreeItemVolumeStoreBase, ITreeItemDialogBase {

		public TreeItemPedestrianMovementsDialog() {
			Header = Application.Current.TryFindResource("dialogTitleVolumeStorePedestrianMovement") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Pedestrian Volumes 19.svg");
		}

		/// <summary>
		/// A new dialog is built on each call, so separate openings share no dialog instance.
		/// </summary>
		public MasterSIProjectDBBasedDialog CreateDialog() {
			return new SiteVolumeBinPedestrianMovementsDialog() { ShowProcessButton = false };
		}
	}

	/// <summary>
	/// It uses the same icon as TreeItemBinDataDialog but its own header resource, and it opens the
	/// site bin data dialog.
	/// </summary>
	internal class TreeItemSiteBinDataDialog : TreeItemVolumeStoreBase, ITreeItemDialogBase {

		public TreeItemSiteBinDataDialog() {
			Header = Application.Current.TryFindResource("dialogTitleVolumeStoreSiteBinData") as string;
			LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Bin Data 19.svg");
		}

		public MasterSIProjectDBBasedDialog CreateDialog() {
			return new SiteVolumeBinDataDialog() { ShowProcessButton = false };
		}
	}
}
