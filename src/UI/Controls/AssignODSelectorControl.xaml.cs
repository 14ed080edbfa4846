/*
 * Partial WPF user control for picking origin–destination zone pairs, shown as a network layout, a
 * matrix grid or a table, chosen by DisplayMode. InitialiseZoneSelectionWrappers wraps each zone
 * of AssignVolumeBin twice, once for origins and once for destinations. Each wrapper copies its
 * IsSelected state into OriginZoneFilter or DestZoneFilter. The handler in
 * ZoneFilterPropertyChanged keeps a CollectionChanged subscription on whichever filter collection
 * is current. Changes to DisplayMode and ShowZeroVolumes refresh the view that is showing, so it
 * reflects the current selections and filters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Serilog;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Interaction logic for AssignODSelectorControl.xaml
	/// </summary>
	public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged for the given property name, and does nothing when no handler is
		/// attached.
		/// </summary>
		internal void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Windows shell comparison that orders runs of digits by numeric value, so "Zone2" sorts
		/// before "Zone10". It returns a negative, zero or positive int, like other comparers.
		/// </summary>
		[DllImport("shlwapi.dll", EntryPoint = "StrCmpLogicalW", CharSet = CharSet.Unicode)]
		public static extern int StrCmpLogicalW(string x, string y);

		private NetworkLayoutODSelector _layout;
		private ZoomAndPan.ZoomAndPanControl _zoomAndPan;

		/// <summary>
		/// The first argument is the text shown for the command and the second is its name. The
		/// owner type ties both commands to this control's command bindings.
		/// </summary>
		public static readonly RoutedUICommand SelectIntrazonalODPairsCommand = new RoutedUICommand("Select [intrazonal] OD Pairs", "SelectIntrazonal ODPairs", typeof(AssignODSelectorControl));
		public static readonly RoutedUICommand DeselectIntrazonalODPairsCommand = new RoutedUICommand("Deselect [intrazonal] OD Pairs", "DeselectIntrazonal ODPairs", typeof(AssignODSelectorControl));

		public static readonly DependencyProperty OriginZoneSelectionItemsProperty;
		/// <summary>
		/// Holds one selection wrapper per zone, and InitialiseZoneSelectionWrappers rebuilds it.
		/// Toggling an item's IsSelected adds the zone to OriginZoneFilter or removes it.
		/// </summary>
		public ObservableCollection<ZoneSelectionItem> OriginZoneSelectionItems
		{
			get { return (ObservableCollection<ZoneSelectionItem>)GetValue(OriginZoneSelectionItemsProperty); }
			set { SetValue(OriginZoneSelectionItemsProperty, value); }
		}

		public static readonly DependencyProperty DestZoneSelectionItemsProperty;
		public ObservableCollection<ZoneSelectionItem> DestZoneSelectionItems
		{
			get { return (ObservableCollection<ZoneSelectionItem>)GetValue(DestZoneSelectionItemsProperty); }
			set { SetValue(DestZoneSelectionItemsProperty, value); }
		}

		/// <summary>
		/// Caches items visible in the T&OD zone filter summary.
		/// </summary>
		private List<ZoneSelectionItem> _destZoneSummaryVisibleItems;
		/// <summary>
		/// Built on first read from DestZoneSelectionItems, which must already be set. It takes the
		/// selected items in collection order, capped at the summary's MaxItemsInSummary; for
		/// example, 10 selected items with a cap of 3 give the first three. While the field is
		/// non-null, later reads return the same list.
		/// </summary>
		public List<ZoneSelectionItem> DestZoneSummaryVisibleItems
		{
			get
			{
				if (_destZoneSummaryVisibleItems == null)
					_destZoneSummaryVisibleItems = DestZoneSelectionItems.Where(zs => zs.IsSelected).Take(cmbtripFilterDest.MaxItemsInSummary).ToList();
				return _destZoneSummaryVisibleItems;
			}
		}


		private List<ZoneSelectionItem> _originZoneSummaryVisibleItems;
		/// <summary>
		/// Works like DestZoneSummaryVisibleItems, but reads the origin items and is capped by the
		/// origin filter's MaxItemsInSummary.
		/// </summary>
		public List<ZoneSelectionItem> OriginZoneSummaryVisibleItems
		{
			get
			{
				if (_originZoneSummaryVisibleItems == null)
					_originZoneSummaryVisibleItems = OriginZoneSelectionItems.Where(zs => zs.IsSelected).Take(cmbtripFilterOrigin.MaxItemsInSummary).ToList();
				return _originZoneSummaryVisibleItems;
			}
		}

		public static readonly DependencyProperty OriginZoneSummaryVisibleItemsProperty =
			DependencyProperty.Register("OriginZoneSummaryVisibleItemsProperty", typeof(ObservableCollection<ZoneSelectionItem>), typeof(AssignODSelectorControl), new FrameworkPropertyMetadata());

		public static readonly DependencyProperty DestZoneSummaryVisibleItemsProperty =
			DependencyProperty.Register("DestZoneSummaryVisibleItemsProperty", typeof(ObservableCollection<ZoneSelectionItem>), typeof(AssignODSelectorControl), new FrameworkPropertyMetadata());

		/// <summary>
		/// Sets up the data structures used by the zone selectors.
		/// </summary>
		private void InitialiseZoneSelectionWrappers()
		{
			// With no bin or no zones, the method returns and the existing selection collections
			// are left unchanged.
			if (AssignVolumeBin == null) return;
			var oZones = AssignVolumeBin.Zones;
			if (oZones == null) return;

			// Both collections wrap the same zone objects, but each wrapper is hooked to its own
			// filter collection, so origin and destination selections stay independent.
			OriginZoneSelectionItems = new ObservableCollection<ZoneSelectionItem>(from z in AssignVolumeBin.Zones select CreateAndHookZoneSelectionItem(z, OriginZoneFilter));
			DestZoneSelectionItems = new ObservableCollection<ZoneSelectionItem>(from z in AssignVolumeBin.Zones select CreateAndHookZoneSelectionItem(z, DestZoneFilter));
		}

		private ZoneSelectionItem CreateAndHookZoneSelectionItem(AssignZone zone, ObservableCollection<AssignZone> filterCollection)
		{
			var wrapper = new ZoneSelectionItem(zone);
			// Keeps filterCollection in step with the wrapper. The Contains check stops a zone
			// being added twice when IsSelected is raised again as true. Removing a zone that is
			// not in the collection leaves it unchanged.
			wrapper.PropertyChanged += (s, e) =>
			{
				// Changes to any property other than IsSelected leave the filter alone.
				if (e.PropertyName != nameof(ZoneSelectionItem.IsSelected))
					return;
				if (wrapper.IsSelected)
				{
					if (!filterCollection.Contains(zone))
						filterCollection.Add(zone);
				}
				else
				{
					filterCollection.Remove(zone);
				}
			};
			return wrapper;
		}

		public static DependencyProperty ODMatrixProperty;

		/// <summary>
		/// No default value is given in the metadata, so the property starts as false.
		/// </summary>
		public static DependencyProperty ReadOnlyShowEntireNetworkProperty =
			 DependencyProperty.Register("ReadOnlyShowEntireNetwork", typeof(bool), typeof(AssignODSelectorControl), new FrameworkPropertyMetadata());

		public static readonly DependencyProperty SearchResultsProperty;

		public static DependencyProperty ODSelectionProperty;
		public static DependencyProperty TripMatrixProperty;
		public static DependencyProperty NetworkProperty;
		public static DependencyProperty AssignVolumeBinProperty;

		/// <summary>
		/// Indicates whether the control is displaying a layout, grid or table
		/// </summary>
		public enumSIODSelectorDisplayMode DisplayMode
		{
			get { return (enumSIODSelectorDisplayMode)GetValue(DisplayModeProperty); }
			set { SetValue(DisplayModeProperty, value); }
		}

		/// <summary>
		/// The default is Layout. The static callback forwards each change to the instance's
		/// DisplayModePropertyChanged.
		/// </summary>
		public static DependencyProperty DisplayModeProperty =
			DependencyProperty.Register("DisplayMode", typeof(enumSIODSelectorDisplayMode), typeof(AssignODSelectorControl), new FrameworkPropertyMetadata(enumSIODSelectorDisplayMode.Layout, (s, e) => ((AssignODSelectorControl)s).DisplayModePropertyChanged(e)));

		private void DisplayModePropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// The type pattern skips values that are not of the enum type.
			if (!(e.NewValue is enumSIODSelectorDisplayMode mode))
				return;

			switch (mode)
			{
				// The layout view refreshes its own selections, generation display and OD overlay.
				// The matrix and table views instead call UpdateSelections and then refresh their
				// grid. Enum values not listed here cause no refresh.
				case enumSIODSelectorDisplayMode.Layout:
					Layout.UpdateSelections();
					Layout.ShowGeneration();
					Layout.RefreshODSelectionOverlay();
					break;

				case enumSIODSelectorDisplayMode.Matrix:
					UpdateSelections();
					dataODMatrix.Refresh();
					break;

				case enumSIODSelectorDisplayMode.Table:
					UpdateSelections();
					dataODTable.Refresh();
					break;
			}
		}

		public static DependencyProperty ODListProperty;

		public ObservableCollection<DataItemZoneOD> ODList
		{
			get { return (ObservableCollection<DataItemZoneOD>)GetValue(ODListProperty); }
			set { SetValue(ODListProperty, value); }
		}

		public bool ControlEdited
		{
			get { return (bool)GetValue(ControlEditedProperty); }
			set { SetValue(ControlEditedProperty, value); }
		}

		public static DependencyProperty MovementClassProperty;

		public static DependencyProperty ControlEditedProperty;

		public static DependencyProperty ShowZeroVolumesProperty;

		/// <summary>
		/// Passes the new flag to the layout, then refreshes the default views of the table and the
		/// matrix when each has an ItemsSource, so their filtering is applied again.
		/// </summary>
		private void ShowZeroVolumesPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			Layout.ShowZeroVolumes = (bool)e.NewValue;

			if (dataODTable.ItemsSource != null)
				(CollectionViewSource.GetDefaultView(dataODTable.ItemsSource) as ListCollectionView).Refresh();

			if (dataODMatrix.ItemsSource != null)
				(CollectionViewSource.GetDefaultView(dataODMatrix.ItemsSource) as ListCollectionView).Refresh();
		}

		public bool ShowZeroVolumes
		{
			get { return (bool)GetValue(ShowZeroVolumesProperty); }
			set { SetValue(ShowZeroVolumesProperty, value); }
		}

		public static DependencyProperty OriginZoneFilterProperty;


		public static DependencyProperty DestZoneFilterProperty;


		/// <summary>
		/// Moves the ZoneFilterCollectionChanged subscription from the replaced collection to the
		/// new one. After a replacement, only the current filter collection drives updates, and the
		/// old collection no longer calls back into this control.
		/// </summary>
		private void ZoneFilterPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			var oldCol = e.OldValue as ObservableCollection<AssignZone>;
			if (oldCol != null)
				oldCol.CollectionChanged -= new NotifyCollectionChangedEventHandler(ZoneFilterCollectionChanged);

			var newCol = e.NewValue as ObservableCollection<AssignZone>;
			if (newCol != null)
				newCol.CollectionChanged += new NotifyCollectionChangedEventHandler(ZoneFilterCollectionChanged);
		}
	}
}
