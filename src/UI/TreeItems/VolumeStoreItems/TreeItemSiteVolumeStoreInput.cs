/*
 * Parent tree entry for a site volume bin. It adds four dialog entries and gives each normal font
 * weight and a themed brush. When SiteVolumeBin changes, the base handler copies the bin to each
 * child and hides the branch when the bin is null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TreeItems.VolumeStoreItems {
	internal class TreeItemSiteVolumeStoreInput : TreeItemVolumeStoreBase, ITreeItemParent {

		public TreeItemSiteVolumeStoreInput() {
			Header = Application.Current.TryFindResource("nodeBinInput") as string;
		}

		protected override void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args) {
			if (SiteVolumeBin != null) RefreshItemsVisibility();
			base.SiteVolumeBinPropertyChanged(args);
		}		

		public void RefreshItemsVisibility() {
			object _ = SiteVolumeBin;
		}
		
		/// <summary>
		/// The bin reaches the children only on a later change of SiteVolumeBin, so a bin set
		/// before this call does not reach them until it changes again.
		/// </summary>
		public void CreateChildTreeItems() {

			// The site bin data, movement definitions, vehicle volumes and pedestrian entries.
			Items.Add(new TreeItemSiteBinDataDialog());
			Items.Add(new TreeItemVehicleMovementDefinitionDialog());
			Items.Add(new TreeItemVehicleVolumesDialog());
			Items.Add(new TreeItemPedestrianMovementsDialog());

			int position = 0;
			Control item;
			// The as cast gives null for a child that is not a TreeItemBase. Every entry added
			// above derives from TreeItemVolumeStoreBase, so each one is styled.
			while (position < Items.Count) {
				item = Items[position] as TreeItemBase;
				item.FontWeight = FontWeights.Normal;
				item.Foreground = TryFindResource("ItemTitleColorBrush") as Brush;
				position++;
			}

		}		
	}
}
