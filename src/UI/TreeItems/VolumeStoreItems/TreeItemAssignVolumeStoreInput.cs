/*
 * Parent tree entry for an assign volume bin. CreateChildTreeItems adds the bin data and OD
 * volumes entries and styles each with normal weight and a themed brush. When AssignVolumeBin
 * changes, the base handler pushes the bin to these children and collapses the whole branch if it
 * is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TreeItems.VolumeStoreItems {
	class TreeItemAssignVolumeStoreInput : TreeItemVolumeStoreBase, ITreeItemParent {

		public TreeItemAssignVolumeStoreInput() {
			Header = Application.Current.TryFindResource("nodeBinInput") as string;
		}

		protected override void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args) {
			if (AssignVolumeBin != null) RefreshItemsVisibility();
			base.AssignVolumeBinPropertyChanged(args);
		}

		public void RefreshItemsVisibility() { 
			object _ = AssignVolumeBin;
		}

		/// <summary>
		/// Children get the bin only when AssignVolumeBin changes, so children added after the bin
		/// is already set stay without it until the next change.
		/// </summary>
		public void CreateChildTreeItems() {

			Items.Add(new TreeItemBinDataDialog());
			Items.Add(new TreeItemODVolumesDialog());

			int position = 0;
			Control item;
			// Styling runs after both Add calls so that it covers every child added here.
			while (position < Items.Count) {
				item = Items[position] as TreeItemBase;
				item.FontWeight = FontWeights.Normal;
				item.Foreground = TryFindResource("ItemTitleColorBrush") as Brush;
				position++;
			}

		}	
	}
}
