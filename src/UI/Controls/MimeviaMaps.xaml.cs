/*
 * Code-behind for a WPF map panel that exposes its state to XAML through dependency properties and
 * a bubbling PreviewSite routed event, and exposes its actions through static RelayCommand
 * properties. The constructor builds every command from this instance's handlers and, where given,
 * can-execute predicates. It then creates the selection collections and the view, loads the markup
 * and runs the remaining setup. Coordinate dialogs are tracked in one static dictionary keyed by
 * site, so lookups and CloseOpenWindows reach every panel. Sites picked in SelectedSites can be
 * shown or hidden on the map together once each of them has a defined coordinate.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Newtonsoft.Json;
using OsmSharp;
using OsmSharp.Streams;
using OsmSharp.Tags;
using Serilog;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.UI.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Sample.Controls;
using PointF = System.Windows.Point;

namespace AlroVex.SI.UI.Controls
{
	public partial class MimeviaMaps : UserControl
	{
		/// <summary>
		/// Static, so every MimeviaMaps instance shares one set of open coordinate dialogs, keyed
		/// by site, and CloseOpenWindows closes the dialogs of all panels. One dialog per site at
		/// most, since the key is the Site.
		/// </summary>
		private static readonly Dictionary<Site, SetCoordinatesDialog> _openDialogs = [];

		#region Routed Events

		/// <summary>
		/// Registered with the Bubble strategy, so a raised PreviewSite travels from this control
		/// up through its ancestors, and any of them can handle it with a RoutedEventHandler.
		/// </summary>
		public static readonly RoutedEvent PreviewSiteEvent = EventManager.RegisterRoutedEvent("PreviewSite", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MimeviaMaps));

		#endregion Routed Events

		#region Dependency Properties

		// Title
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register
			(
				nameof(Title),
				typeof(string),
				typeof(MimeviaMaps)
			);

		// MimeviaMapView
		public static readonly DependencyProperty MimeviaMapViewProperty = DependencyProperty.Register
			(
				nameof(MimeviaMapView),
				typeof(AlroVex.SI.Mapping.MimeviaMapView),
				typeof(MimeviaMaps));

		// Project
		public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register
			(
				nameof(Project),
				typeof(Project),
				typeof(MimeviaMaps),
				new FrameworkPropertyMetadata(ProjectPropertyChanged)
			);

		// HasIncompatibleSites
		public static readonly DependencyProperty HasIncompatibleSitesProperty = DependencyProperty.Register
			(
				nameof(HasIncompatibleSites),
				typeof(bool),
				typeof(MimeviaMaps)
			);

		// HasIncompatibleNetworks
		public static readonly DependencyProperty HasIncompatibleNetworksProperty = DependencyProperty.Register
			(
				nameof(HasIncompatibleNetworks),
				typeof(bool),
				typeof(MimeviaMaps)
			);

		// Is map layers elements open?
		public static readonly DependencyProperty IsMapLayersOpenProperty = DependencyProperty.Register
			(
				nameof(IsMapLayersOpen),
				typeof(bool),
				typeof(MimeviaMaps)
			);

		// SelectedSites
		public static readonly DependencyProperty SelectedSitesProperty = DependencyProperty.Register
			(
				"SelectedSites",
				typeof(ObservableCollection<object>),
				typeof(MimeviaMaps)
			);

		// SelectedNetworks
		public static readonly DependencyProperty SelectedNetworksProperty = DependencyProperty.Register
			(
				"SelectedNetworks",
				typeof(ObservableCollection<object>),
				typeof(MimeviaMaps)
			);

		// SearchResults
		public static readonly DependencyProperty SearchResultsProperty = DependencyProperty.Register
			(
				"SearchResults",
				typeof(System.Collections.IEnumerable),
				typeof(MimeviaMaps)
			);

		#endregion Dependency Properties

		#region Routed Commands

		/// <summary>
		/// Each command is a static property over a static field, so the application holds one of
		/// each. The constructor assigns all of them, so creating another MimeviaMaps replaces
		/// them, and their handlers then run against the newest instance.
		/// </summary>
		private static RelayCommand _loadMapFileCommand;
		public static RelayCommand LoadMapFileCommand
		{
			get { return _loadMapFileCommand; }
			set { _loadMapFileCommand = value; }
		}

		private static RelayCommand _closeMapFileCommand;
		public static RelayCommand CloseMapFileCommand
		{
			get { return _closeMapFileCommand; }
			set { _closeMapFileCommand = value; }
		}

		private static RelayCommand<Site> _setCoordinatesCommand;
		public static RelayCommand<Site> SetCoordinatesCommand
		{
			get { return _setCoordinatesCommand; }
			set { _setCoordinatesCommand = value; }
		}

		private static RelayCommand _copyLocationCommand;
		public static RelayCommand CopyLocationCommand
		{
			get { return _copyLocationCommand; }
			set { _copyLocationCommand = value; }
		}

		private static RelayCommand<Site> _panToSiteCommand;
		public static RelayCommand<Site> PanToSiteCommand
		{
			get { return _panToSiteCommand; }
			set { _panToSiteCommand = value; }
		}

		private static RelayCommand<Site> _zoomToSiteCommand;
		public static RelayCommand<Site> ZoomToSiteCommand
		{
			get { return _zoomToSiteCommand; }
			set { _zoomToSiteCommand = value; }
		}

		private static RelayCommand<Network> _panToNetworkCommand;
		public static RelayCommand<Network> PanToNetworkCommand
		{
			get { return _panToNetworkCommand; }
			set { _panToNetworkCommand = value; }
		}

		private static RelayCommand<Network> _zoomToNetworkCommand;
		public static RelayCommand<Network> ZoomToNetworkCommand
		{
			get { return _zoomToNetworkCommand; }
			set { _zoomToNetworkCommand = value; }
		}

		private static RelayCommand<bool> _resetViewCommand;
		public static RelayCommand<bool> ResetViewCommand
		{
			get { return _resetViewCommand; }
			set { _resetViewCommand = value; }
		}

		#region Show/Hide sites or network

		private static RelayCommand _showHideSitesCommand;
		public static RelayCommand ShowHideSitesCommand
		{
			get { return _showHideSitesCommand; }
			set { _showHideSitesCommand = value; }
		}
		private static RelayCommand _showHideNetworkCommand;
		public static RelayCommand ShowHideNetworkCommand
		{
			get { return _showHideNetworkCommand; }
			set { _showHideNetworkCommand = value; }
		}

		#endregion Show/Hide sites or network

		#region Map File Selection
		public static readonly DependencyProperty FilenameProperty = DependencyProperty.Register
		(
			"Filename",
			typeof(string),
			typeof(MimeviaMaps)
		);

		private string _mapFilePath;
		private string _mapFileName;
		private bool _isMapFileSelected;

		public static readonly DependencyProperty AutoDetectProperty = DependencyProperty.Register
		(
			"AutoDetect",
			typeof(bool),
			typeof(MimeviaMaps)
		);

		#endregion Map File Selection

		#region Network Visualisation and Loading

		private List<NetworkNode> SelectedNodes;

		#endregion Network Visualisation and Loading

		#endregion Routed Commands

		#region Map Related Handling


		// UI and Map Properties
		public static readonly DependencyProperty MapProperty = DependencyProperty.Register(
		"Map",
		typeof(Map),
		typeof(MimeviaMaps),
		new PropertyMetadata(null));

		private MapZoom zoom;
		private Pan pan;
		private RectangleSelectionGesture rectZoom;
		private AutoScroll autoScroll;
		/// <summary>
		/// Per-instance sets that start empty for each control; being HashSets, they hold each node
		/// or link at most once.
		/// </summary>
		private HashSet<Node> traversedNodes = new();
		private HashSet<Mapping.NetworkGraph.NetworkLink> followedRoundabouts = new();
		private SIMap _currentMap;

		#region Map Loading

		/// <summary>
		/// These flags register no metadata, so each starts at the bool default of false: a new
		/// control reports no map loaded, no load in progress and no failure.
		/// </summary>
		public static readonly DependencyProperty IsMapLoadedProperty = DependencyProperty.Register
			(
				nameof(IsMapLoaded),
				typeof(bool),
				typeof(MimeviaMaps)
			);
		public static readonly DependencyProperty IsMapLoadingProperty = DependencyProperty.Register
			(
				nameof(IsMapLoading),
				typeof(bool),
				typeof(MimeviaMaps)
			);

		public static readonly DependencyProperty LoadFailedProperty = DependencyProperty.Register(
			nameof(LoadFailed),
			typeof(bool),
			typeof(MimeviaMaps)
		);
		private NetworkMap visibleNetwork;
		private NetworkMap wholeNetwork;
		private readonly ContextMenu _mapContextMenu;
		#endregion Map Loading

		#region Move to Location

		/// <summary>
		/// Built by the field initialiser, so the menu item already exists before the constructor
		/// body runs.
		/// </summary>
		private MenuItem _locationMenuItem = new();
		private Coordinate _locationCoordinate;

		#endregion Move to Location




		#endregion Map Related Handling

		#region Loading Osm file and Graph Creation

		/// <summary>
		/// Per-instance collections that start empty whenever a control is created; the two
		/// HashSets keep each ID string at most once, while the list may repeat entries.
		/// </summary>
		private HashSet<string> usedNodeIDs = new();
		private List<NetworkNode> slipNodes = new();
		private HashSet<string> usedLinkIDs = new();



		#endregion Loading Osm file and Graph Creation

		/// <summary>
		/// Commands and selection collections are set before InitializeComponent so they already
		/// hold values when the markup loads. Static properties raise no change notification, so a
		/// command assigned after a binding had read it would not reach that binding.
		/// </summary>
		public MimeviaMaps()
		{
			LoadMapFileCommand = new RelayCommand(LoadMapFile);
			CloseMapFileCommand = new RelayCommand(CloseMapFile);
			SetCoordinatesCommand = new RelayCommand<Site>(SetCoordinates, SetCoordinatesCanExecute);
			CopyLocationCommand = new RelayCommand(CopyLocation);
			PanToSiteCommand = new RelayCommand<Site>(PanToSite, SiteCommandsCanExecute);
			ZoomToSiteCommand = new RelayCommand<Site>(ZoomToSite, SiteCommandsCanExecute);
			PanToNetworkCommand = new RelayCommand<Network>(PanToNetwork, NetworkCommandsCanExecute);
			ZoomToNetworkCommand = new RelayCommand<Network>(ZoomToNetwork, NetworkCommandsCanExecute);
			ResetViewCommand = new RelayCommand<bool>(ResetView);
			ShowHideSitesCommand = new RelayCommand(ShowHideSites, ShowHideSitesCanExecute);
			ShowHideNetworkCommand = new RelayCommand(ShowHideNetwork, ShowHideNetworkCanExecute);

			// Set per instance rather than as a metadata default, because a default collection
			// given in DependencyProperty metadata would be one object shared by every
			// MimeviaMaps.
			SelectedSites = new ObservableCollection<object>();
			SelectedNetworks = new ObservableCollection<object>();

			// Each map control has its own view (its canvas and layers), which Initialise sets up.
			MimeviaMapView = new AlroVex.SI.Mapping.MimeviaMapView();

			InitializeComponent();

			canvasContextMenu = InitializeRightClickContextMenu();
			Initialise();
		}

		/// <summary>
		/// Reads the shared static dictionary, so it is true whenever the site has an entry,
		/// whichever panel added it.
		/// </summary>
		public bool IsSiteInOpenDialog(Site site)
		{
			return _openDialogs.ContainsKey(site);
		}

		public SetCoordinatesDialog GetOpenDialog(Site site)
		{
			// A null result means no dialog is registered for the site, so callers must check for
			// it before using the dialog.
			if (!_openDialogs.ContainsKey(site))
			{
				return null;
			}

			return _openDialogs[site];
		}

		public void CloseOpenWindows()
		{
			// Loops over a copy of the values. If closing a dialog removes its entry from the
			// dictionary, enumerating the live Values collection would throw
			// InvalidOperationException.
			foreach (var dialog in _openDialogs.Values.ToList())
			{
				dialog.Close();
			}
		}

		private bool ShowHideSitesCanExecute()
		{
			// SelectedSites holds objects, so OfType keeps only Site items and drops any nulls and
			// items of other types.
			var list = SelectedSites.OfType<Site>().ToList();
			// With no Site in the selection there is nothing to toggle, so the command is
			// disabled.
			if (!list.Any())
			{
				return false;
			}

			// A single site without a defined map coordinate disables the command for the whole
			// selection. For example, three selected sites with one undefined gives false.
			if (list.Exists(s => !s.MapCoordinate.IsDefined))
			{
				return false;
			}

			return true;
		}

		private void ShowHideSites()
		{
			var list = SelectedSites.OfType<Site>().ToList();
			// Showing wins when the sites are mixed. With two sites, one shown and one hidden,
			// show is true and both become shown. Only when every site is already shown does show
			// become false and all of them are hidden.
			var show = list.Exists(s => !s.IsSelectedInMapView);
			// All sites get the same value, so after one call the selection is uniform, and
			// repeated calls alternate between showing and hiding every selected site.
			foreach (var site in list)
			{
				site.IsSelectedInMapView = show;
			}
		}

	}
}
