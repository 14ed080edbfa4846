/*
 * Handles the tabs and the bulk actions of the duplicate-ID dialog, all over the shared
 * idCollection. On load, or when a tab is picked, the grid gets a view of that collection that is
 * grouped by Folder and filtered to the kind of item the selected tab shows. The view sits beside
 * a note that tells when input-incompatible items are left out. RenumberAll and ApplySuffixToAll
 * rewrite every entry's NewID and then run CheckDuplicates.
 */
using System.Linq;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows;

public partial class ChangeDuplicateIDsDialog
{
	/// <summary>
	/// When no grid is passed in, the method looks one up under the name idGrid, and it does
	/// nothing if none is found.
	/// </summary>
	private void RefreshSelectedTabItemContent(System.Windows.Controls.DataGrid? selectedDataGrid = null)
	{
		if (selectedDataGrid is null) selectedDataGrid = tabControl.FindChild<System.Windows.Controls.DataGrid>("idGrid");
		if (selectedDataGrid is null) return;

		// The view is built on each call, so the tab's filter and note are always worked out again
		// from the current selection.
		var filter = new System.Windows.Data.ListCollectionView(idCollection);
		filter.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Folder"));

		var tab = tabControl.SelectedItem as System.Windows.Controls.TabItem;

		var note = tabControl.FindChild<System.Windows.Controls.TextBlock>("textBlockNote");

		// On the route tab the note always shows the route info. An extra line about excluded
		// routes is added when any network, not any route, is input-incompatible.
		if (tab == tabItemRouteGrid)
		{
			filter.Filter = IsRoute;
			if (note is not null)
			{
				var text = new System.Text.StringBuilder();
				text.Append(TryFindResource("dialogtextChangeDuplicateIDsRouteInfo") as string);

				if (idProject.AllNetworks.Any(n => !n.IsInputDataCompatible))
				{
					text.AppendLine();
					text.Append(TryFindResource("dialogtextInputIncompatibleNetworkRoutesExcluded_table") as string);
				}

				note.Text = text.ToString();
				note.Visibility = System.Windows.Visibility.Visible;
			}
		}
		else if (tab == tabItemNetworkGrid)
		{
			filter.Filter = IsNetwork;

			// The other tabs show the note only when at least one item of their own kind is
			// incompatible. Otherwise they clear and collapse it, so no text stays behind from the
			// last tab.
			if (idProject.AllNetworks.Any(n => !n.IsInputDataCompatible))
			{
				if (note is not null)
				{
					note.Text = TryFindResource("dialogtextInputIncompatibleNetworksExcluded_table") as string;
					note.Visibility = System.Windows.Visibility.Visible;
				}
			}
			else
			{
				if (note is not null)
				{
					note.Text = null;
					note.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
		}
		else if (tab == tabItemSiteGrid)
		{
			filter.Filter = IsSite;

			if (idProject.AllSites.Any(s => !s.IsInputDataCompatible))
			{
				if (note is not null)
				{
					note.Text = TryFindResource("dialogtextInputIncompatibleSitesExcluded_table") as string;
					note.Visibility = System.Windows.Visibility.Visible;
				}
			}
			else
			{
				if (note is not null)
				{
					note.Text = null;
					note.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
		}
		else if (tab == tabItemSiteBinGrid)
		{
			filter.Filter = IsSiteBin;

			if (idProject.AllSiteVolumeBins.Any(b => !b.IsInputDataCompatible))
			{
				if (note is not null)
				{
					note.Text = TryFindResource("dialogtextInputIncompatibleVolumeBinsExcluded_table") as string;
					note.Visibility = System.Windows.Visibility.Visible;
				}
			}
			else
			{
				if (note is not null)
				{
					note.Text = null;
					note.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
		}
		else if (tab == tabItemAssignBinGrid)
		{
			filter.Filter = IsAssignBin;

			if (idProject.AllAssignVolumeBins.Any(b => !b.IsInputDataCompatible))
			{
				if (note is not null)
				{
					// Assign bins use the same volume-bin resource text as the site-bin tab.
					note.Text = TryFindResource("dialogtextInputIncompatibleVolumeBinsExcluded_table") as string;
					note.Visibility = System.Windows.Visibility.Visible;
				}
			}
			else
			{
				if (note is not null)
				{
					note.Text = null;
					note.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
		}
		else
		{
			// An unknown tab gets no filter, so the whole collection is shown.
			filter.Filter = null;
			if (note is not null)
			{
				note.Text = null;
				note.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		if (selectedDataGrid.ItemsSource != filter) selectedDataGrid.ItemsSource = filter;

		selectedDataGrid?.Refresh();

		RefreshGrids();
	}

	/// <summary>
	/// An enabled selected tab is filled at once and its grid takes focus. Otherwise the first
	/// enabled tab is selected, or null if there is none.
	/// </summary>
	private void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
	{
		switch (tabControl.SelectedItem as System.Windows.Controls.TabItem)
		{
			case { IsEnabled: true }:
				var dataGrid = tabControl.FindChild<System.Windows.Controls.DataGrid>("idGrid");
				RefreshSelectedTabItemContent(dataGrid);
				dataGrid.Focus();

				break;
			default:
				tabControl.SelectedItem = tabControl.Items
					.OfType<System.Windows.Controls.TabItem>()
					.FirstOrDefault(t => t.IsEnabled);
				break;
		}
	}

	/// <summary>
	/// Numbers the new IDs from 1 in IDType order, keeping the input order within a type. Example:
	/// routes A and B on network N1, then C on N2, get 1, 2, 1.
	/// </summary>
	private void RenumberAll()
	{
		var idGenerator = 1;

		object? source = null;

		// With no collection there is nothing to renumber, but CheckDuplicates still runs.
		if (idCollection is null)
		{
			CheckDuplicates();
			return;
		}

		foreach (var id in idCollection.OrderBy(i => i.IDType))
		{
			// The counter starts again when the source's runtime type changes from the item
			// before. Since this only compares neighbours, the restarts depend on the sort order.
			if (source is null || source.GetType() != id.Source.GetType())
			{
				idGenerator = 1;
			}
			if (id.Source is AlroVex.SI.Data.Route && source is AlroVex.SI.Data.Route && ((AlroVex.SI.Data.Route)id.Source).Network != ((AlroVex.SI.Data.Route)source).Network)
			{
				idGenerator = 1;
			}
			var z = id.Source as AlroVex.SI.Data.AssignZone;
			var y = source as AlroVex.SI.Data.AssignZone;
			if (z is not null && y is not null && z.VolumeBin != y.VolumeBin)
			{
				idGenerator = 1;
			}

			id.NewID = idGenerator.ToString();
			idGenerator++;
			source = id.Source;
		}

		CheckDuplicates();
	}

	private void ApplySuffixToAll()
	{
		// The suffix style flag is true when ID_suffix_option is 0. The result is keyed by each
		// entry's Source.
		var newIds = GenerateClonedUniqueIDs(AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.ID_suffix_option == 0, AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.ID_separator_option);

		foreach (var id in idCollection)
		{
			// Entries that have no generated ID keep their current NewID.
			if (!newIds.ContainsKey(id.Source)) continue;
			id.NewID = newIds[id.Source];
		}
		CheckDuplicates();
	}

}
