/*
 * Lets the user pick which sites, networks, routes or network sites of a project go into a project
 * summary, and returns the picked items through the Selected* properties. Setting Project runs
 * OnProjectPropertyChanged. That method rebuilds the four item collections from the project,
 * keeping only items whose output matches the current model's driving side and units, and writes
 * notes on what was left out. Each per-row checkbox handler supports shift-click range ticking and
 * keeps its select-all box in step, while select-all handlers set a whole list at once; every
 * handler marks IsDialogDataChanged. The OK command validates against the saved user settings,
 * fills the selection for the chosen summary type, and submits pending changes through the owning
 * MainWindow before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.Windows
{
	public partial class ProjectSummaryDialog
	 : GeneralPurposeModelDialog
	{
		#region ================= Dependency Properties and Fields ================= //

		/// <summary>
		/// Every change of Project, including the first assignment, runs OnProjectPropertyChanged,
		/// which replaces the four collections below; a null value leaves them as they were.
		/// </summary>
		public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(Project), typeof(ProjectSummaryDialog), new UIPropertyMetadata(null, (s, e) => ((ProjectSummaryDialog)s).OnProjectPropertyChanged(e)));
		public static readonly DependencyProperty ProjectSummaryOptionProperty = DependencyProperty.Register("ProjectSummaryOption", typeof(int), typeof(ProjectSummaryDialog), new UIPropertyMetadata(0));

		/// <summary>
		/// These three flags default to true, but the OK handler reads the saved user settings
		/// rather than these values when checking that some output is chosen.
		/// </summary>
		public static readonly DependencyProperty IncludeHourlyValuesProperty = DependencyProperty.Register("IncludeHourlyValues", typeof(bool), typeof(ProjectSummaryDialog), new UIPropertyMetadata(true));
		public static readonly DependencyProperty IncludeAnnualValuesProperty = DependencyProperty.Register("IncludeAnnualValues", typeof(bool), typeof(ProjectSummaryDialog), new UIPropertyMetadata(true));
		public static readonly DependencyProperty IncludeAnnualCategoryTotalsProperty = DependencyProperty.Register("IncludeAnnualCategoryTotals", typeof(bool), typeof(ProjectSummaryDialog), new UIPropertyMetadata(true));


		/// <summary>
		/// Each list stays null until a non-null Project is set; the click, refresh and OK handlers
		/// enumerate them without a null check, so Project must be set before the user can
		/// interact.
		/// </summary>
		public static readonly DependencyProperty SitesProperty = DependencyProperty.Register("Sites", typeof(ObservableCollection<Site>), typeof(ProjectSummaryDialog), new UIPropertyMetadata(null));
		public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Networks", typeof(ObservableCollection<Network>), typeof(ProjectSummaryDialog), new UIPropertyMetadata(null));
		public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes", typeof(ObservableCollection<Route>), typeof(ProjectSummaryDialog), new UIPropertyMetadata(null));
		public static readonly DependencyProperty NetworkSitesProperty = DependencyProperty.Register("NetworkSites", typeof(ObservableCollection<NetworkSite>), typeof(ProjectSummaryDialog), new UIPropertyMetadata(null));

		/// <summary>
		/// Set to true by every checkbox handler and never reset here; when it is true at OK, the
		/// changes are submitted through the owner window.
		/// </summary>
		public static readonly DependencyProperty IsDialogDataChangedProperty = DependencyProperty.Register("IsDialogDataChanged", typeof(bool), typeof(ProjectSummaryDialog), new UIPropertyMetadata(false));

		/// <summary>
		/// Backing stores for the Selected* properties; the OK handler fills only the one matching
		/// the chosen summary type, with a list copy of the items flagged
		/// IsIncludedInProjectSummary.
		/// </summary>
		private IEnumerable<Site> _selectedSites;
		private IEnumerable<Network> _selectedNetworks;
		private IEnumerable<Route> _selectedRoutes;
		private IEnumerable<NetworkSite> _selectedNetworkSites;

		/// <summary>
		/// Anchor of the last clicked row in each list, used as one end of a shift-click range; it
		/// moves on every click, whether the row ended ticked or not.
		/// </summary>
		Site PreviousSite;
		Network PreviousNetwork;
		Route PreviousRoute;
		NetworkSite PreviousNetworkSite;

		#endregion


		#region ==================== Constructors ==================== //

		public ProjectSummaryDialog()
		{
			InitializeComponent();
		}

		#endregion


		#region ====================== Properties ====================== //


		public Project Project
		{
			get { return (Project)GetValue(ProjectProperty); }
			set { SetValue(ProjectProperty, value); }
		}

		public int ProjectSummaryOption
		{
			get { return (int)GetValue(ProjectSummaryOptionProperty); }
			set { SetValue(ProjectSummaryOptionProperty, value); }
		}


		public bool IncludeHourlyValues
		{
			get { return (bool)GetValue(IncludeHourlyValuesProperty); }
			set { SetValue(IncludeHourlyValuesProperty, value); }
		}

		public bool IncludeAnnualValues
		{
			get { return (bool)GetValue(IncludeAnnualValuesProperty); }
			set { SetValue(IncludeAnnualValuesProperty, value); }
		}

		public bool IncludeAnnualCategoryTotals
		{
			get { return (bool)GetValue(IncludeAnnualCategoryTotalsProperty); }
			set { SetValue(IncludeAnnualCategoryTotalsProperty, value); }
		}


		public ObservableCollection<Site> Sites
		{
			get { return (ObservableCollection<Site>)GetValue(SitesProperty); }
			set { SetValue(SitesProperty, value); }
		}
		public ObservableCollection<Network> Networks
		{
			get { return (ObservableCollection<Network>)GetValue(NetworksProperty); }
			set { SetValue(NetworksProperty, value); }
		}
		public ObservableCollection<Route> Routes
		{
			get { return (ObservableCollection<Route>)GetValue(RoutesProperty); }
			set { SetValue(RoutesProperty, value); }
		}
		public ObservableCollection<NetworkSite> NetworkSites
		{
			get { return (ObservableCollection<NetworkSite>)GetValue(NetworkSitesProperty); }
			set { SetValue(NetworkSitesProperty, value); }
		}


		public bool IsDialogDataChanged
		{
			get { return (bool)GetValue(IsDialogDataChangedProperty); }
			set { SetValue(IsDialogDataChangedProperty, value); }
		}


		/// <summary>
		/// Read by the caller after the dialog closes with a true result; the other three keep
		/// whatever they held before.
		/// </summary>
		public IEnumerable<Site> SelectedSites { get => _selectedSites; set => _selectedSites = value; }
		public IEnumerable<Network> SelectedNetworks { get => _selectedNetworks; set => _selectedNetworks = value; }
		public IEnumerable<Route> SelectedRoutes { get => _selectedRoutes; set => _selectedRoutes = value; }
		public IEnumerable<NetworkSite> SelectedNetworkSites { get => _selectedNetworkSites; set => _selectedNetworkSites = value; }

		#endregion


		#region ================ Event-handling helpers ================ //

		/// <summary>
		/// Validates the choices and, for the summary type chosen in the saved settings, copies the
		/// ticked items into the matching Selected* property before setting the dialog result and
		/// closing.
		/// </summary>
		private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (Project != null)
			{
				// Keeps the dialog open when neither hourly nor annual output is enabled in the
				// saved project summary options, so the user can change them first.
				if (!UserSettingsManager.Options_ProjectSummary.Include_Hourly_Values
						&& !UserSettingsManager.Options_ProjectSummary.Include_Annual_Values)
				{
					ShowErrorMessage(TryFindResource("project_summary_dialogtext_no_output_selected") as string);
					return;
				}

				// The saved input type chooses which of the four lists becomes the selection; a
				// value matching no case sets no result and goes straight on to the submit and
				// Close below.
				var projectSummaryOption = (enumSIProjectSummaryOptions)UserSettingsManager.Options_ProjectSummary.Summary_Input_Type;

				switch (projectSummaryOption)
				{
					case enumSIProjectSummaryOptions.Sites_Summary:
						// Three outcomes follow. If some items are ticked, the result is true. If
						// items exist but none is ticked, a warning shows and the early return
						// keeps the dialog open and skips the submit. If the list is empty, the
						// result is false. The other three cases repeat this pattern.
						SelectedSites = Sites.Where(i => i.IsIncludedInProjectSummary).ToList();

						if (SelectedSites.Any()) DialogResult = true;
						else if (Sites.Any()) { ShowErrorMessage((TryFindResource("project_summary_dialogtext_sites_no_selected") as string)); return; }
						else DialogResult = false; // data error !!!

						break;

					case enumSIProjectSummaryOptions.Networks_Summary:
						SelectedNetworks = Networks.Where(i => i.IsIncludedInProjectSummary).ToList();

						if (SelectedNetworks.Any()) DialogResult = true;
						else if (Networks.Any()) { ShowErrorMessage((TryFindResource("project_summary_dialogtext_networks_no_selected") as string)); return; }
						else DialogResult = false; // data error !!!

						break;

					case enumSIProjectSummaryOptions.Routes_Summary:
						SelectedRoutes = Routes.Where(r => r.IsIncludedInProjectSummary).ToList();

						if (SelectedRoutes.Any()) DialogResult = true;
						else if (Routes.Any()) { ShowErrorMessage((TryFindResource("project_summary_dialogtext_routes_no_selected") as string)); return; }
						else DialogResult = false; // data error !!!

						break;

					case enumSIProjectSummaryOptions.Network_Sites_Summary:
						SelectedNetworkSites = NetworkSites.Where(s => s.IsIncludedInProjectSummary).ToList();

						if (SelectedNetworkSites.Any()) DialogResult = true;
						else if (NetworkSites.Any()) { ShowErrorMessage((TryFindResource("project_summary_dialogtext_nwSites_no_selected") as string)); return; }
						else DialogResult = false; // data error !!!

						break;
				}
			}
			else
			{
				// Even with no project the method falls through to submit any pending changes and
				// close.
				ShowErrorMessage("No Project!!!");
				DialogResult = false;
			}

			// The cast needs Owner to be a MainWindow. Pending tick changes are submitted even
			// when the result is false.
			if (IsDialogDataChanged)
				((MainWindow)Owner).SubmitDataChanges(null);

			Close();
		}

		/// <summary>
		/// Cancel closes with false and submits nothing, although the items already hold any
		/// IsIncludedInProjectSummary values changed in this session.
		/// </summary>
		private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		/// <summary>
		/// Error notices are owned by the application's main window and show the warning icon with
		/// an OK button only.
		/// </summary>
		private void ShowErrorMessage(string msg)
		{
			System.Windows.MessageBox.Show(Application.Current.MainWindow, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
		}
		/// <summary>
		/// Unlike ShowErrorMessage, this box is owned by the dialog itself and returns the user's
		/// OK or Cancel choice.
		/// </summary>
		MessageBoxResult ShowWarningMessage(string msg)
		{
			return MessageBox.Show(this, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
		}


		/// <summary>
		/// Handles a tick on one site row; the row's bound Site has already taken the new value,
		/// and a Shift click extends it back to the previous anchor.
		/// </summary>
		void checkboxSite_Click(object sender, RoutedEventArgs e)
		{
			var checkBox = sender as CheckBox;

			if (checkBox == null) return; // data error !!!

			var currentSite = checkBox.DataContext as Site;

			// The range fill runs only when both the clicked row and the anchor row are ticked and
			// a Shift key is held; the unbraced inner if is the body of this one.
			if (currentSite.IsIncludedInProjectSummary && PreviousSite != null && PreviousSite.IsIncludedInProjectSummary)
			if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift))
			{
				List<Site> sites = Sites.ToList();

				// Positions are found by reference in a snapshot of Sites.
				var index1 = sites.FindIndex(i => i == PreviousSite);
				var index2 = sites.FindIndex(i => i == currentSite);

				// GetRange starts at the lower index and takes the difference as its count, so the
				// higher end is left out. Anchor 2 and click 5 give GetRange(2, 3), rows 2 to 4;
				// row 5 is the clicked row, already set by its own click. Anchor 5 and click 2
				// also give rows 2 to 4, and row 5 is the anchor, already ticked.
				foreach (Site site in sites.GetRange(Math.Min(index1, index2), Math.Abs(index2 - index1)))
					site.IsIncludedInProjectSummary = currentSite.IsIncludedInProjectSummary;
			}

			// Runs after every click, so the select-all box clears as soon as one row is unticked
			// and sets again once all rows are ticked.
			RefreshCheckboxSelectAllSites();

			IsDialogDataChanged = true;

			// The clicked row becomes the start of the next shift-click range.
			PreviousSite = currentSite;
		}

		#endregion


		/// <summary>
		/// Same anchor and range logic as checkboxSite_Click, applied to Networks with its own
		/// anchor.
		/// </summary>
		void checkboxNetwork_Click(object sender, RoutedEventArgs e)
		{
			var checkBox = sender as CheckBox;

			if (checkBox == null) return; // data error !!!

			var currentNetwork = checkBox.DataContext as Network;

			if (currentNetwork.IsIncludedInProjectSummary && PreviousNetwork != null && PreviousNetwork.IsIncludedInProjectSummary)
			if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift))
			{
				List<Network> networks = Networks.ToList();

				var index1 = networks.FindIndex(i => i == PreviousNetwork);
				var index2 = networks.FindIndex(i => i == currentNetwork);

				foreach (Network network in networks.GetRange(Math.Min(index1, index2), Math.Abs(index2 - index1)))
					network.IsIncludedInProjectSummary = currentNetwork.IsIncludedInProjectSummary;
			}

			RefreshCheckboxSelectAllNetworks();

			IsDialogDataChanged = true;

			PreviousNetwork = currentNetwork;
		}

		/// <summary>
		/// Same anchor and range logic as checkboxSite_Click, applied to Routes with its own
		/// anchor.
		/// </summary>
		void checkboxRoute_Click(object sender, RoutedEventArgs e)
		{
			var checkBox = sender as CheckBox;

			if (checkBox == null) return; // data error !!!

			var currentRoute = checkBox.DataContext as Route;

			if (currentRoute.IsIncludedInProjectSummary && PreviousRoute != null && PreviousRoute.IsIncludedInProjectSummary)
			if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift))
			{
				List<Route> routes = Routes.ToList();

				var index1 = routes.FindIndex(i => i == PreviousRoute);
				var index2 = routes.FindIndex(i => i == currentRoute);

				foreach (Route route in routes.GetRange(Math.Min(index1, index2), Math.Abs(index2 - index1)))
					route.IsIncludedInProjectSummary = currentRoute.IsIncludedInProjectSummary;
			}

			RefreshCheckboxSelectAllRoutes();

			IsDialogDataChanged = true;

			PreviousRoute = currentRoute;
		}

		/// <summary>
		/// Same anchor and range logic as checkboxSite_Click, applied to NetworkSites with its own
		/// anchor.
		/// </summary>
		void checkboxNetworkSite_Click(object sender, RoutedEventArgs e)
		{
			var checkBox = sender as CheckBox;

			if (checkBox == null) return; // data error !!!

			var currentNetworkSite = checkBox.DataContext as NetworkSite;

			if (currentNetworkSite.IsIncludedInProjectSummary && PreviousNetworkSite != null && PreviousNetworkSite.IsIncludedInProjectSummary)
			if (Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift))
			{
				List<NetworkSite> networkSites = NetworkSites.ToList();

				var index1 = networkSites.FindIndex(i => i == PreviousNetworkSite);
				var index2 = networkSites.FindIndex(i => i == currentNetworkSite);

				foreach (NetworkSite networkSite in networkSites.GetRange(Math.Min(index1, index2), Math.Abs(index2 - index1)))
					networkSite.IsIncludedInProjectSummary = currentNetworkSite.IsIncludedInProjectSummary;
			}

			RefreshCheckboxSelectAllNetworkSites();

			IsDialogDataChanged = true;

			PreviousNetworkSite = currentNetworkSite;
		}


		/// <summary>
		/// Ticks the select-all box only when every site is included. All returns true on an empty
		/// list, so an empty list shows it ticked.
		/// </summary>
		private void RefreshCheckboxSelectAllSites()
		{
			if (Sites.All(i => i.IsIncludedInProjectSummary))
			{
				checkboxSelectAllSites.IsChecked = true;
				return;
			}
			checkboxSelectAllSites.IsChecked = false;
		}
		/// <summary>
		/// Same rule for networks, including the ticked state on an empty list.
		/// </summary>
		private void RefreshCheckboxSelectAllNetworks()
		{
			if (Networks.All(i => i.IsIncludedInProjectSummary))
			{
				checkboxSelectAllNetworks.IsChecked = true;
				return;
			}
			checkboxSelectAllNetworks.IsChecked = false;
		}
		/// <summary>
		/// Same rule for routes, including the ticked state on an empty list.
		/// </summary>
		private void RefreshCheckboxSelectAllRoutes()
		{
			if (Routes.All(i => i.IsIncludedInProjectSummary))
			{
				checkboxSelectAllRoutes.IsChecked = true;
				return;
			}
			checkboxSelectAllRoutes.IsChecked = false;
		}
		/// <summary>
		/// Same rule for network sites, including the ticked state on an empty list.
		/// </summary>
		private void RefreshCheckboxSelectAllNetworkSites()
		{
			if (NetworkSites.All(i => i.IsIncludedInProjectSummary))
			{
				checkboxSelectAllNetworkSites.IsChecked = true;
				return;
			}
			checkboxSelectAllNetworkSites.IsChecked = false;
		}


		/// <summary>
		/// A null (indeterminate) state clears every site, as does false; only true ticks them all.
		/// The select-all box itself is not refreshed here, and the shift-click anchor is left
		/// unchanged.
		/// </summary>
		private void checkboxSelectAllSites_Click(object sender, RoutedEventArgs e)
		{
			var includeProject = checkboxSelectAllSites.IsChecked;

			if (includeProject == null)
			foreach (Site site in Sites) site.IsIncludedInProjectSummary = false;
			else
			if (includeProject == true)
			foreach (Site site in Sites) site.IsIncludedInProjectSummary = true;

			else
			foreach (Site site in Sites) site.IsIncludedInProjectSummary = false;

			IsDialogDataChanged = true;
		}

		/// <summary>
		/// Same three-state handling as checkboxSelectAllSites_Click, applied to Networks.
		/// </summary>
		private void checkboxSelectAllNetworks_Click(object sender, RoutedEventArgs e)
		{
			var includeNetwork = checkboxSelectAllNetworks.IsChecked;

			if (includeNetwork == null)
			foreach (Network network in Networks) network.IsIncludedInProjectSummary = false;
			else
			if (includeNetwork == true)
			foreach (Network network in Networks) network.IsIncludedInProjectSummary = true;

			else
			foreach (Network network in Networks) network.IsIncludedInProjectSummary = false;

			IsDialogDataChanged = true;
		}

		/// <summary>
		/// Same three-state handling as checkboxSelectAllSites_Click, applied to Routes.
		/// </summary>
		private void checkboxSelectAllRoutes_Click(object sender, RoutedEventArgs e)
		{
			var includeRoute = checkboxSelectAllRoutes.IsChecked;

			if (includeRoute == null)
			foreach (Route route in Routes) route.IsIncludedInProjectSummary = false;
			else
			if (includeRoute == true)
			foreach (Route route in Routes) route.IsIncludedInProjectSummary = true;

			else
			foreach (Route route in Routes) route.IsIncludedInProjectSummary = false;

			IsDialogDataChanged = true;
		}

		/// <summary>
		/// Same three-state handling as checkboxSelectAllSites_Click, applied to NetworkSites.
		/// </summary>
		private void checkboxSelectAllNetworkSites_Click(object sender, RoutedEventArgs e)
		{
			var includeNetworkSite = checkboxSelectAllNetworkSites.IsChecked;

			if (includeNetworkSite == null)
			foreach (NetworkSite networkSite in NetworkSites) networkSite.IsIncludedInProjectSummary = false;
			else
			if (includeNetworkSite == true)
			foreach (NetworkSite networkSite in NetworkSites) networkSite.IsIncludedInProjectSummary = true;

			else
			foreach (NetworkSite networkSite in NetworkSites) networkSite.IsIncludedInProjectSummary = false;

			IsDialogDataChanged = true;
		}


		#region ================ Project property changed ================ //

		/// <summary>
		/// Rebuilds the four lists from the new project and fills the four text blocks with notes
		/// on why items are missing. The lists are grouped by upper-cased display category.
		/// </summary>
		private void OnProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Project == null) return;

			// New collections replace the old ones, so nothing from an earlier project carries
			// over into the lists.
			Sites    = new ObservableCollection<Site>();
			Networks = new ObservableCollection<Network>();
			Routes   = new ObservableCollection<Route>();
			NetworkSites = new ObservableCollection<NetworkSite>();

			// The driving side and units of the model named in the user options decide which sites
			// and networks are compatible.
			var model = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature);

			var drivingOnLeft = model.ModelSite.Driveonleft;
			var units         = model.ModelSite.Units;

			if (Project.HasSites)
			{
				// Text for description of this Site list
				StringBuilder str0 = new StringBuilder();

				// A site is listed only if it has an output set, compatible output data, and the
				// same driving side and units as the model. The query is deferred, so each
				// enumeration below runs it again.
				var compatibleSites = Project.SortedSites.Where(s => s.HasOutputset
																		&& s.IsOutputDataCompatible
																			&& s.Driveonleft == drivingOnLeft
																				&& s.Units == units);

				// Categories are compared upper-cased and kept in order of first appearance, and
				// SortedSites order holds inside each group. For example, sites in categories a,
				// B, A give the groups A then B, with both A sites listed first.
				List<string> siteCategoriesForDisplay = compatibleSites.Select(i => i.Category_ForDisplay.ToUpper()).Distinct().ToList();

				foreach (var category in siteCategoriesForDisplay)
					foreach (Site item in compatibleSites.Where(i => i.Category_ForDisplay.ToUpper().Equals(category)))
						Sites.Add(item);

				RefreshCheckboxSelectAllSites();

				// unprocessed sites
				if (Project.AllSites.Any(s => s.HasOutputset == false))
					str0.Append(TryFindResource("project_summary_dialogtext_sites_not_processed_not_appear") as string);

				// sites set up for other driving side or units
				if (Project.AllSites.Any(s => s.Driveonleft != drivingOnLeft || s.Units != units))
				{
					// Each later note is put on a new line only when an earlier note exists, so
					// the text never starts with a blank line.
					if (str0.Length > 0) str0.AppendLine();
					str0.Append(TryFindResource("project_summary_dialogtext_sites_not_compatible_softsetup_not_appear") as string);
				}

				// incompatible site data
				if (Project.AllSites.Any(s => !s.IsOutputDataCompatible))
				{
					if (str0.Length > 0) str0.AppendLine();
					str0.Append(TryFindResource("dialogtextOutputIncompatibleSitesExcluded_table") as string);
				}

				// The notes are checked against AllSites, so a note appears whenever any site in
				// the project is left out for that reason.
				textBlockSiteList.Text = str0.ToString();
			}
			else
			{
				// A project without sites gets only the not-any message, and Sites stays empty.
				textBlockSiteList.Text = TryFindResource("project_summary_dialogtext_sites_not_any_in_project") as string;
			}

			if (Project.HasNetworks)
			{
				// Networks need compatible data, output, and a matching driving side and units,
				// and must also pass ai.IsWithinSiteLimit on their site count and
				// ai.IsAssignFeatureAvailable on their type.
				var allLicNetworkCategories = Project.SortedNetworks.Where(
											n => n.IsOutputDataCompatible
													&& n.HasNetworkOutput
														&& n.DriveOnLeft == drivingOnLeft
															&& n.Units == units
																&& ai.IsWithinSiteLimit(n.NetworkSites.Count, false)
																	&& ai.IsAssignFeatureAvailable(n.NetworkType));

				// Network groups follow the same upper-cased, first-appearance category order as
				// the site groups above.
				List<string> networkCategoriesForDisplay = allLicNetworkCategories.Select(i => i.Category_ForDisplay.ToUpper()).Distinct().ToList();

				foreach (var category in networkCategoriesForDisplay)
					foreach (Network item in allLicNetworkCategories.Where(i => i.Category_ForDisplay.ToUpper().Equals(category)))
						Networks.Add(item);

				RefreshCheckboxSelectAllNetworks();

				// Routes are gathered only if some network in the whole project has one. They are
				// drawn only from the listed networks, in network category order, and only routes
				// with output are kept.
				if (Project.AllNetworks.Any(n => n.HasRoute))
				{
					foreach (var category in networkCategoriesForDisplay)
						foreach (Route route in allLicNetworkCategories
													.Where(i => i.Category_ForDisplay.ToUpper().Equals(category))
													.SelectMany(i => i.SortedRoutes.Where(r => r.HasRouteOutput)))
							Routes.Add(route);

					RefreshCheckboxSelectAllRoutes();
				}

				// Network sites are pooled from every listed network. Their category order comes
				// from their sites sorted by Position, and inside a category they keep
				// network-then-site order.
				var allNetworkSites = allLicNetworkCategories.SelectMany(i => i.SortedNetworkSites).ToList();

				var uniqueSiteList = allNetworkSites.Select(i => i.Site).OrderBy(i => i.Position).Select(i => i.Category_ForDisplay.ToUpper()).Distinct().ToList();

				foreach (var category in uniqueSiteList)
					foreach (NetworkSite item in allNetworkSites.Where(i => i.Site.Category_ForDisplay.ToUpper().Equals(category)))
						NetworkSites.Add(item);

				RefreshCheckboxSelectAllNetworkSites();

				// Text for description of the Network, Route and NetworkSite lists
				StringBuilder str0 = new StringBuilder(); // network list
				// One builder per text block, so the same exclusion reason can be worded for each
				// list.
				StringBuilder str1 = new StringBuilder(); // route list
				StringBuilder str2 = new StringBuilder(); // networksite list

				// unprocessed networks
				if (Project.AllNetworks.Any(i => !i.HasNetworkOutput))
				{
					// Each exclusion reason adds a note to all three texts, because a network left
					// out also hides its routes and network sites.
					str0.Append(TryFindResource("project_summary_dialogtext_networks_not_processed_not_appear") as string);
					str1.Append(TryFindResource("project_summary_dialogtext_routes_not_processed_not_appear") as string);
					str2.Append(TryFindResource("project_summary_dialogtext_nwSites_not_processed_not_appear") as string);
				}

				// networks restricted by the licence
				if (Project.AllNetworks.Any(i => !ai.IsWithinSiteLimit(i.NetworkSites.Count, false)))
				{
					if (str0.Length > 0) str0.AppendLine();
					str0.Append(TryFindResource("project_summary_dialogtext_networks_lic_restricted_not_appear") as string);

					if (str1.Length > 0) str1.AppendLine();
					str1.Append(TryFindResource("project_summary_dialogtext_routes_lic_restricted_not_appear") as string);

					if (str2.Length > 0) str2.AppendLine();
					str2.Append(TryFindResource("project_summary_dialogtext_nwSites_lic_restricted_not_appear") as string);
				}

				// networks set up for other driving side or units
				if (Project.AllNetworks.Any(i => i.DriveOnLeft != drivingOnLeft || i.Units != units))
				{
					if (str0.Length > 0) str0.AppendLine();
					str0.Append(TryFindResource("project_summary_dialogtext_networks_not_compatible_softsetup_not_appear") as string);

					if (str1.Length > 0) str1.AppendLine();
					str1.Append(TryFindResource("project_summary_dialogtext_routes_not_compatible_softsetup_not_appear") as string);

					if (str2.Length > 0) str2.AppendLine();
					str2.Append(TryFindResource("project_summary_dialogtext_nwSites_not_compatible_softsetup_not_appear") as string);
				}

				// incompatible network data
				if (Project.AllNetworks.Any(n => !n.IsOutputDataCompatible))
				{
					if (str0.Length > 0) str0.AppendLine();
					str0.Append(TryFindResource("dialogtextOutputIncompatibleNetworksExcluded_table") as string);

					if (str1.Length > 0) str1.AppendLine();
					str1.Append(TryFindResource("dialogtextOutputIncompatibleNetworkRoutesExcluded_table") as string);

					if (str2.Length > 0) str2.AppendLine();
					str2.Append(TryFindResource("dialogtextOutputIncompatibleNetworkSitesExcluded_table") as string);
				}

				// The network and network site texts always get the collected notes, which may be
				// empty when nothing is excluded.
				textBlockNetworkList.Text = str0.ToString();

				// Without any route in the project, the route notes are replaced by a single
				// not-any message.
				if (Project.AllNetworks.Any(i => i.HasRoute))
					textBlockRouteList.Text = str1.ToString();
				else
					textBlockRouteList.Text = TryFindResource("project_summary_dialogtext_routes_not_any_in_project") as string;

				textBlockNetworkSiteList.Text = str2.ToString();
			}
			else
			{
				textBlockNetworkList.Text = TryFindResource("project_summary_dialogtext_networks_not_any_in_project") as string;
				textBlockRouteList.Text = TryFindResource("project_summary_dialogtext_routes_not_any_in_project") as string;
				// The network site text reuses the networks' not-any message.
				textBlockNetworkSiteList.Text = textBlockNetworkList.Text;
			}
		}

		#endregion




	}
}
