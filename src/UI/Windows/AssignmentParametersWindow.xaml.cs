/*
 * Edits an assignment scheme's parameters and the per-route volume factors for chosen MC classes.
 * When the scheme changes, it builds a checkable list of MC classes that are in both the network
 * and the volume bin, and each tick rebuilds the rows shown in the trip factor grid. Before
 * changes are accepted, explicit factors are grouped by origin, destination and class, and
 * acceptance is refused unless each group sums to 100. Several input handlers block interaction
 * while HasInputError returns true. A reset button copies defaults from a fresh
 * AssignSchemeParameter into the current scheme.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.AssignWindows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
namespace AlroVex.SI.UI.Windows;

public partial class AssignmentParametersWindow : MasterAssignBasedDialog
{
	/// <summary>
	/// Pairs an MC class number with a tick state for the class picker, and raises change events so
	/// the window can react when IsSelected flips.
	/// </summary>
	public class MCWithSelection : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _MCClass;

		private bool _IsSelected;

		/// <summary>
		/// Every PropertyChanging event carries this one shared instance with an empty property
		/// name, so handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs;

		public int MCClass
		{
			get
			{
				return _MCClass;
			}
			set
			{
				SendPropertyChanging();
				_MCClass = value;
				SendPropertyChanged("MCClass");
			}
		}

		public bool IsSelected
		{
			get
			{
				return _IsSelected;
			}
			set
			{
				SendPropertyChanging();
				_IsSelected = value;
				SendPropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// The setters run here, but no handler is attached yet, so creating an item never triggers
		/// a grid rebuild.
		/// </summary>
		public MCWithSelection(int mcClass, bool isSelected)
		{
			MCClass = mcClass;
			IsSelected = isSelected;
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			this.PropertyChanging?.Invoke(this, emptyChangingEventArgs);
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		static MCWithSelection()
		{
			emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		}
	}

	private AlphanumericComparer _currentSortComparer = null;

	public static DependencyProperty AssignRouteMCsProperty = DependencyProperty.Register("AssignRouteMCs", typeof(ObservableCollection<Route_mc>), typeof(AssignmentParametersWindow), null);

	/// <summary>
	/// Defaults to 1 and is read by cvsRouteMCs_Filter to choose which class's rows pass.
	/// </summary>
	public static DependencyProperty SelectedMCProperty = DependencyProperty.Register("SelectedMC", typeof(int), typeof(AssignmentParametersWindow), new PropertyMetadata(1));

	public static DependencyProperty SelectedMCsProperty = DependencyProperty.Register("SelectedMCs", typeof(ObservableCollection<MCWithSelection>), typeof(AssignmentParametersWindow), null);

	internal ObservableCollection<Route_mc> AssignRouteMCs
	{
		get
		{
			return (ObservableCollection<Route_mc>)GetValue(AssignRouteMCsProperty);
		}
		set
		{
			SetValue(AssignRouteMCsProperty, value);
		}
	}

	internal int SelectedMC
	{
		get
		{
			return (int)GetValue(SelectedMCProperty);
		}
		set
		{
			SetValue(SelectedMCProperty, value);
		}
	}

	internal ObservableCollection<MCWithSelection> SelectedMCs
	{
		get
		{
			return (ObservableCollection<MCWithSelection>)GetValue(SelectedMCsProperty);
		}
		set
		{
			SetValue(SelectedMCsProperty, value);
		}
	}

	protected override void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
	{
		base.SelectedAssignSchemePropertyChanged(args);
		if (AssignScheme != null)
		{
			SelectedMCs = new ObservableCollection<MCWithSelection>();
			// A network class is kept only if a volume bin entry with IsIncluded true has the same
			// class; e.g. network classes 1, 2, 3 with volume entries 1 (included) and 3
			// (excluded) keep only class 1.
			IEnumerable<Network_mc> includedMCs = from mc in AssignScheme.Network.IncludedNetworkMCs
				where AssignScheme.VolumeBin.IncludedVolumeMCs.Where((AssignVolumeMC vmc) => vmc.IsIncluded).Select((AssignVolumeMC vmc) => vmc.MCClass)
					.Contains(mc.MC_class)
				select mc;
			foreach (Network_mc networkMC in includedMCs)
			{
				// Every class starts unticked, which GenerateFixedTripFactorSource treats as
				// showing rows for all listed classes.
				MCWithSelection newMCWithSelection = new MCWithSelection(networkMC.MC_class, isSelected: false);
				SelectedMCs.Add(newMCWithSelection);
				// Subscribing after the item is built and added means only later user ticks cause
				// a rebuild.
				newMCWithSelection.PropertyChanged += NewMCWithSelection_PropertyChanged;
			}
			cmbAssignRouteMCs.ItemsSource = SelectedMCs;
			cmbAssignRouteMCs.Refresh();
		}
		else
		{
			// GenerateFixedTripFactorSource returns early when AssignScheme is null, so this null
			// list is not enumerated there.
			SelectedMCs = null;
		}
	}

	/// <summary>
	/// Only IsSelected changes rebuild the grid; changes to MCClass are ignored.
	/// </summary>
	private void NewMCWithSelection_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "IsSelected")
		{
			GenerateFixedTripFactorSource();
		}
	}

	public AssignmentParametersWindow()
	{
		InitializeComponent();
	}

	protected override bool DoValidateChanges()
	{
		// Collects every route movement-class row that uses an explicit volume factor, on routes
		// with both an origin and a destination zone, and groups them by origin, destination and
		// class. Any group whose factors do not sum to exactly 100 blocks acceptance. Each factor
		// is converted to decimal before summing, so 33.3 + 33.3 + 33.4 adds to exactly 100.
		var source = (from r in AssignScheme.Network.Routes
				where r.OriginSchemeZone != null && r.DestinationSchemeZone != null
				select r).SelectMany((Route rs) => rs.Route_mcs).Where((Route_mc rs) => rs.UseAssignRouteVolumeFactor)
			.GroupBy(r => new { r.Route.OriginSchemeZone, r.Route.DestinationSchemeZone, r.MC_class })
			.Select(g => new
			{
				key = g.Key,
				sum = g.Sum(r => (decimal)r.AssignRouteVolumeFactor)
			})
			.Where(s => s.sum != 100m);
		if (source.Any())
		{
			// Only the first failing group is reported, so the user corrects one origin,
			// destination and class combination per attempt.
			var first = source.FirstOrDefault();
			MCClassAndSitesToNameConverter mCClassAndSitesToNameConverter = new MCClassAndSitesToNameConverter();
			// The converter gets the network together with the class number so that the message
			// shows a readable class name instead of the number.
			object[] value = new object[2] { AssignScheme.Network, first.key.MC_class };
			ShowErrorMessage("Total volume proportions do not add to 100% for " + (string)mCClassAndSitesToNameConverter.Convert(value, typeof(string), false, CultureInfo.CurrentCulture) + " going from " + first.key.OriginSchemeZone.Zone.Name + " to " + first.key.DestinationSchemeZone.Zone.Name + ".");
			return false;
		}
		return true;
	}

	protected override void DoAcceptChanges()
	{
		_ = DialogEdited;
		base.DoAcceptChanges();
	}

	protected override void DoRejectChanges()
	{
		base.DoRejectChanges();
	}

	/// <summary>
	/// The rootGrid template part must exist with at least two columns, or the column indexers
	/// throw. Numeric boxes are refreshed before the grid rows are built for the first time.
	/// </summary>
	private void dialog_Loaded(object sender, RoutedEventArgs e)
	{
		Grid grid = (Grid)base.Template.FindName("rootGrid", this);
		grid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
		grid.ColumnDefinitions[1].Width = new GridLength(5.0);
		groupboxAssignmentParametersConvergenceAdvancedTesting.Visibility = Visibility.Collapsed;
		refreshNumericBoxes();
		GenerateFixedTripFactorSource();
	}

	/// <summary>
	/// Items that are not Route_mc always pass. A Route_mc passes only when its class equals
	/// SelectedMC; with the default of 1, a class 2 row is hidden.
	/// </summary>
	private void cvsRouteMCs_Filter(object sender, FilterEventArgs e)
	{
		bool accepted = true;
		if (!(e.Item is Route_mc rs))
		{
			e.Accepted = accepted;
		}
		else
		{
			if (rs.MC_class == SelectedMC)
			{
				e.Accepted = accepted;
				return;
			}
			accepted = false;
			e.Accepted = accepted;
		}
	}

	/// <summary>
	/// Replaces AssignRouteMCs with the current-version route rows of routes that have both an
	/// origin and a destination zone. The rows are limited to the ticked classes, or to every
	/// listed class when none is ticked, and sorted by origin zone ID, destination zone ID, then
	/// class. With classes 1, 2, 3 listed and only 2 ticked, only class 2 rows appear; with none
	/// ticked, rows for 1, 2 and 3 appear.
	/// </summary>
	private void GenerateFixedTripFactorSource()
	{
		if (AssignScheme == null || AssignScheme.Network == null)
		{
			return;
		}
		if (SelectedMCs.Where((MCWithSelection mc) => mc.IsSelected).Any())
		{
			AssignRouteMCs = new ObservableCollection<Route_mc>(from rmc in (from r in AssignScheme.Network.Routes
						where r.OriginSchemeZone != null && r.DestinationSchemeZone != null
						select r).SelectMany((Route rs) => rs.CurrentVersionRouteMCs)
					.Where(delegate(Route_mc rmc)
					{
						// A row also needs SIProjectDB.IsCurrentVersionMC to accept its class;
						// otherwise it is dropped even if that class is ticked.
						if (SIProjectDB.IsCurrentVersionMC(rmc.MC_class))
						{
							return SelectedMCs.Where((MCWithSelection mc) => mc.IsSelected).Select((MCWithSelection mc) => mc.MCClass).Contains(rmc.MC_class);
						}
						return false;
					})
				orderby rmc.Route.OriginSchemeZone.Zone.ID, rmc.Route.DestinationSchemeZone.Zone.ID, rmc.MC_class
				select rmc);
		}
		else
		{
			AssignRouteMCs = new ObservableCollection<Route_mc>(from rmc in (from r in AssignScheme.Network.Routes
						where r.OriginSchemeZone != null && r.DestinationSchemeZone != null
						select r).SelectMany((Route rs) => rs.CurrentVersionRouteMCs)
					.Where(delegate(Route_mc rmc)
					{
						if (SIProjectDB.IsCurrentVersionMC(rmc.MC_class))
						{
							return SelectedMCs.Select((MCWithSelection mc) => mc.MCClass).Contains(rmc.MC_class);
						}
						return false;
					})
				orderby rmc.Route.OriginSchemeZone.Zone.ID, rmc.Route.DestinationSchemeZone.Zone.ID, rmc.MC_class
				select rmc);
		}
		(CollectionViewSource.GetDefaultView(TripFactorGrid.ItemsSource) as ListCollectionView).CustomSort = _currentSortComparer;
	}

	/// <summary>
	/// Makes every ValidatedNumericBox in the loading grid refresh its text, and does the same in
	/// the two named grids when FindName locates them.
	/// </summary>
	private void refreshNumericBoxes()
	{
		foreach (ValidatedNumericBox item in gridAssignmentParametersLoading.FindChildren<ValidatedNumericBox>())
		{
			item.RefreshValueText();
		}
		// FindName returns null when no element has that name, and in that case the grid is
		// skipped.
		if (FindName("gridAssignmentParametersRefinements2") is Grid grid)
		{
			foreach (ValidatedNumericBox item2 in grid.FindChildren<ValidatedNumericBox>())
			{
				item2.RefreshValueText();
			}
		}
		if (!(FindName("gridAssignmentParametersLoading2") is Grid grid2))
		{
			return;
		}
		foreach (ValidatedNumericBox item3 in grid2.FindChildren<ValidatedNumericBox>())
		{
			item3.RefreshValueText();
		}
	}

	/// <summary>
	/// F2 runs the window-wide error check and ignores the result.
	/// </summary>
	private void dialog_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.F2)
		{
			HasInputError(this);
		}
	}

	private void comboboxAssignmentMethod_DropDownOpened(object sender, EventArgs e)
	{
		ComboBox comboBox = sender as ComboBox;
		// Closing the drop-down at once keeps the method from changing while an input error is
		// pending.
		if (HasInputError(this))
		{
			comboBox.IsDropDownOpen = false;
		}
	}

	private void radioButtonAssignmentMethod_Checked(object sender, RoutedEventArgs e)
	{
		refreshNumericBoxes();
	}

	private void radioButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		// Marking the preview event handled stops the radio button from getting the click, so its
		// checked state stays the same.
		if (HasInputError(this))
		{
			e.Handled = true;
		}
	}

	private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		GenerateFixedTripFactorSource();
	}

	private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// SelectionChanged bubbles up from ComboBoxes and DataGrids inside the tabs, and this
		// check rebuilds the rows only when a TabControl raised the event.
		if (e.Source is TabControl)
		{
			GenerateFixedTripFactorSource();
		}
	}

	private void ShowErrorMessage(string msg)
	{
		// The caption comes from a resource lookup and is null if the key is missing. The main
		// window owns the box.
		MessageBox.Show(Application.Current.MainWindow, msg, Application.Current.TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Hand);
	}

	private void TripFactorGrid_KeyDown(object sender, KeyEventArgs e)
	{
		DataGrid dataGrid = sender as DataGrid;
		// Space and Tab keep their normal grid behaviour. Other keys on a selected row that is not
		// being edited start an edit in the volume factor box.
		if (dataGrid == null || e.Key == Key.Space || e.Key == Key.Tab)
		{
			return;
		}
		DataGridRow row = dataGrid.GetRow(dataGrid.SelectedIndex);
		if (row == null || row.IsEditing)
		{
			return;
		}
		ValidatedNumericBox validatedNumericBox = row.FindChild<ValidatedNumericBox>("txtBoxVolumeFactor", 20);
		if (validatedNumericBox == null || validatedNumericBox.IsKeyboardFocused)
		{
			return;
		}
		dataGrid.BeginEdit();
		validatedNumericBox.Focus();
		// Focusing the box and selecting its text lets the typing that follows replace the old
		// value.
		validatedNumericBox.SelectAll();
	}

	private void Button_ResetToDefaults_Convergence_Click(object sender, RoutedEventArgs e)
	{
		ResetToDefaultsAssignParametersDialog settingsWindow = new ResetToDefaultsAssignParametersDialog();
		settingsWindow.Owner = this;
		// The resource key is built from the method's integer value; a method with value 2 looks
		// up "dialogtextAssignParamMethod_2".
		settingsWindow.CurrentMethod = base.TryFindResource(string.Format("dialogtextAssignParamMethod_{0}", (int)AssignScheme.SchemeParameter.AssignmentMethod)) as string;
		settingsWindow.ShowDialog();
		// A cancelled or closed dialog leaves every parameter unchanged.
		if (settingsWindow.DialogResult != true)
		{
			return;
		}
		// A new AssignSchemeParameter supplies the default values copied below.
		AssignSchemeParameter defaultSettings = new AssignSchemeParameter();
		// When all methods are chosen, every convergence setting is reset. Otherwise only the
		// settings of the current method are reset, and a method not listed in the switch resets
		// nothing.
		if (settingsWindow.radioAllAssignmentMethods.IsChecked == true)
		{
			AssignScheme.SchemeParameter.IncrementalNumberIncrements = defaultSettings.IncrementalNumberIncrements;
			AssignScheme.SchemeParameter.UEMaxNumberIterations = defaultSettings.UEMaxNumberIterations;
			AssignScheme.SchemeParameter.UEGapTolerance = defaultSettings.UEGapTolerance;
			AssignScheme.SchemeParameter.SUEMaxNumberIterations = defaultSettings.SUEMaxNumberIterations;
			AssignScheme.SchemeParameter.SUEMaxNewRoutesPerIterations = defaultSettings.SUEMaxNewRoutesPerIterations;
			AssignScheme.SchemeParameter.SUEPerceptionFactor = defaultSettings.SUEPerceptionFactor;
			AssignScheme.SchemeParameter.SUEGapTolerance = defaultSettings.SUEGapTolerance;
		}
		else
		{
			switch (AssignScheme.SchemeParameter.AssignmentMethod)
			{
			case enumSIAssignParamMethod.Incremental:
				AssignScheme.SchemeParameter.IncrementalNumberIncrements = defaultSettings.IncrementalNumberIncrements;
				break;
			case enumSIAssignParamMethod.UserEquilibrium:
				AssignScheme.SchemeParameter.UEMaxNumberIterations = defaultSettings.UEMaxNumberIterations;
				AssignScheme.SchemeParameter.UEGapTolerance = defaultSettings.UEGapTolerance;
				break;
			case enumSIAssignParamMethod.StochasticUserEquilibrium:
				AssignScheme.SchemeParameter.SUEMaxNumberIterations = defaultSettings.SUEMaxNumberIterations;
				AssignScheme.SchemeParameter.SUEMaxNewRoutesPerIterations = defaultSettings.SUEMaxNewRoutesPerIterations;
				AssignScheme.SchemeParameter.SUEPerceptionFactor = defaultSettings.SUEPerceptionFactor;
				AssignScheme.SchemeParameter.SUEGapTolerance = defaultSettings.SUEGapTolerance;
				break;
			}
		}
		// The minimum-demand reset depends only on its own checkbox, whichever method choice was
		// made above.
		if (settingsWindow.checkboxMinimumVehicles.IsChecked == true)
		{
			AssignScheme.SchemeParameter.IsMinimumSiteMovementDemandApplied = defaultSettings.IsMinimumSiteMovementDemandApplied;
			AssignScheme.SchemeParameter.MinimumSiteMovementDemand = defaultSettings.MinimumSiteMovementDemand;
		}
	}
}
