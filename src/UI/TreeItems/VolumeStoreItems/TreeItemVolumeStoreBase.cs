/*
 * Base for volume-store tree entries. It has two dependency properties, each holding one kind of
 * bin. When either property changes, the entry copies the new value to its volume-store children
 * and sets its own visibility from it. Each child then runs its own callback, so a bin set on a
 * parent flows down through the whole branch.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TreeItems.VolumeStoreItems {
	public class TreeItemVolumeStoreBase : TreeItemBase {

		/// <summary>
		/// The default is null, so the callback fires only when a bin is later set or cleared, not
		/// when the entry is created.
		/// </summary>
		public static readonly DependencyProperty AssignVolumeBinProperty = DependencyProperty.Register("AssignVolumeBin", typeof(AssignVolumeBin), typeof(TreeItemVolumeStoreBase), new UIPropertyMetadata(null, AssignVolumeBinPropertyChanged));
		public AssignVolumeBin AssignVolumeBin {
			get { return GetValue(AssignVolumeBinProperty) as AssignVolumeBin; }
			set { SetValue(AssignVolumeBinProperty, value); }
		}
		/// <summary>
		/// Static callback needed by the dependency property system; it forwards to the virtual
		/// instance method so that subclasses can hook in.
		/// </summary>
		static void AssignVolumeBinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			(obj as TreeItemVolumeStoreBase).AssignVolumeBinPropertyChanged(args);
		}
		protected virtual void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args) {
			// A bound ItemsSource takes priority; otherwise the locally added Items are used.
			IEnumerable items = ItemsSource ?? this.Items;
			if (items != null) {
				// OfType skips children that are not volume-store entries.
				foreach (var item in items.OfType<TreeItemVolumeStoreBase>()) item.AssignVolumeBin = AssignVolumeBin;
			}
			// Visibility follows whichever of the two bin properties changed last. For example,
			// clearing AssignVolumeBin collapses the entry even when SiteVolumeBin is still set.
			Visibility = AssignVolumeBin == null ? Visibility.Collapsed : Visibility.Visible;

		}

		public static readonly DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(TreeItemVolumeStoreBase), new UIPropertyMetadata(null, SiteVolumeBinPropertyChanged));
		public SiteVolumeBin SiteVolumeBin {
			get { return GetValue(SiteVolumeBinProperty) as SiteVolumeBin; }
			set { SetValue(SiteVolumeBinProperty, value); }
		}
		static void SiteVolumeBinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			(obj as TreeItemVolumeStoreBase).SiteVolumeBinPropertyChanged(args);
		}
		protected virtual void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args) {
			IEnumerable items = ItemsSource ?? this.Items;
			if (items != null) {
				foreach (var item in items.OfType<TreeItemVolumeStoreBase>()) item.SiteVolumeBin = SiteVolumeBin;
			}
			Visibility = SiteVolumeBin == null ? Visibility.Collapsed : Visibility.Visible;
		}

		
	}
}
