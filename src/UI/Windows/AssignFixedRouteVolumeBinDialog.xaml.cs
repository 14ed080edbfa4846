using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using Wpf = System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// New dialog box for data editing
	/// </summary>
	public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
	{
		#region Window data and initialisation

		/// <summary>
		/// True while the shown movement class checkboxes are being set from code rather than by
		/// the user.
		/// </summary>
		private bool isCheckboxShownMCSetProgrammatically;

		private DataView dataGridDataView;

		/// <summary>
		/// Self-reference set in InitializeComponent.
		/// </summary>
		internal AssignFixedRouteVolumeBinDialog dialog;
		internal CommandBinding commandNewFixedRouteDataset;
		internal CommandBinding commandDeleteFixedRouteDataset;
		internal CommandBinding commandCloneFixedRouteDataset;
		internal CommandBinding commandNewFixedRoute;
		internal CommandBinding commandDeleteFixedRoute;
		internal CommandBinding commandCloneFixedRoute;
		internal CommandBinding commandImportFixedRoutesFromNetwork;
		internal CommandBinding commandMoveFixedRouteUp;
		internal CommandBinding commandMoveFixedRouteDown;
		internal Wpf.Button quickInputButton;
		internal Wpf.GroupBox groupboxFixedRoutes;
		internal Wpf.Button buttonNewTable;
		internal Wpf.Button buttonCloneTable;
		internal Wpf.Button buttonDeleteTable;
		internal Wpf.ComboBox comboboxFixedRoutes;
		internal Wpf.GroupBox groupboxFixedRouteVolumeDatasetEditor;
		internal ValidatedNumericBox txtbox_PeakFlowFactor;
		internal ValidatedNumericBox txtbox_UnitTimeForVolumes;
		internal Wpf.Expander expanderIncludeMCs;
		internal Wpf.Grid gridFixedRoutes;
		internal Wpf.Button buttonNewRoute;
		internal Wpf.Button buttonCloneRoute;
		internal Wpf.Button buttonDeleteRoute;
		internal Wpf.Button buttonMoveUpRoute;
		internal Wpf.Button buttonMoveDownRoute;
		internal CustomDataGrid2 dataGridFixedRoutes;

		/// <summary>
		/// Constructor for window item including data grid
		/// </summary>
		public AssignFixedRouteVolumeBinDialog()
		{
			// Set before InitializeComponent so checkbox events raised while the layout is being
			// built can be told apart from user clicks.
			isCheckboxShownMCSetProgrammatically = true;

			// Initialise component
			InitializeComponent();
		}

		/// <summary>
		/// Override of main call back function
		/// </summary>
		/// <param name="args">Arguments sent to call back function</param>
		protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (dataGridDataView != null)
			{
				// Detach row handlers from the old view before the project changes, so the
				// previous table's events never reach this dialog once it shows another project.
				ClearRouteDataItemsHandlers(dataGridDataView);
			}

			// The network list is reset on every project change, including a change to null, so no
			// networks from the previous project stay bound.
			NetworksInProject = null;

			if (Project is null)
			{
				return;
			}
		}

		/// <summary>
		/// A new fixed path selected via user interface action
		/// </summary>
		private void SelectedFixedRouteChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// A new fixed path table selected via user interface action
		/// </summary>
		private void SelectedFixedRouteDatasetChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Update fixed route data grid after a change in the dataset
		/// </summary>
		private void UpdateFixedRouteDataset()
		{
			// Clear contents of previous dataset
			if (dataGridFixedRoutes != null)
			{
				// The table is cleared before ItemsSource is detached; with no source bound, the
				// grid is left as it is and a new table is loaded further down.
				if (dataGridFixedRoutes.ItemsSource != null)
				{
					((DataView)dataGridFixedRoutes.ItemsSource).Table.Clear();
					dataGridFixedRoutes.ItemsSource = null;
				}
			}

			// Create observable collection
			FixedRouteDatasetIncludedMovementClasses = new ObservableCollection<bool>();

			// Update to reflect include movement classes
			UpdateIncludedMovementClasses();

			// Load table for dataset into interface
			UpdateFixedRouteTable(null);
		}

		#endregion


		#region Dependency properties

		/// <summary>
		/// Registered without metadata, so a change to this property runs no callback.
		/// </summary>
		public static readonly DependencyProperty NetworksInProjectProperty = DependencyProperty.Register(nameof(NetworksInProject), typeof(ObservableCollection<Network>), typeof(AssignFixedRouteVolumeBinDialog));

		/// <summary>
		/// DependencyProperty functional declaration
		/// </summary>
		public ObservableCollection<Network> NetworksInProject
		{
			get => (ObservableCollection<Network>)GetValue(NetworksInProjectProperty);
			set => SetValue(NetworksInProjectProperty, value);
		}

		/// <summary>
		/// DependencyProperty functional declaration
		/// </summary>
		public ObservableCollection<bool> FixedRouteDatasetIncludedMovementClasses
		{
			get => (ObservableCollection<bool>)GetValue(FixedRouteDatasetIncludedMovementClassesProperty);
			set => SetValue(FixedRouteDatasetIncludedMovementClassesProperty, value);
		}

		/// <summary>
		/// DependencyProperty event declaration for a change in the included movement classes
		/// </summary>
		/// <param name="e">Event arguments</param>
		private void FixedRouteDatasetIncludedMovementClassesChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Update included movement classes
		/// </summary>
		private void UpdateIncludedMovementClasses()
		{
			// Precondition: FixedRouteDatasetIncludedMovementClasses must be non-null;
			// UpdateFixedRouteDataset assigns it just before this call.
			FixedRouteDatasetIncludedMovementClasses.Clear();
		}

		#endregion


		#region Quick input window

		/// <summary>
		/// Window opened event handler
		/// </summary>
		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Quick input always starts switched off when the window opens.
			IsQuickInputEnabled = false;

			// The ID collection is static and shared, so each load resets it: it is created on
			// first use and emptied afterwards, so IDs from an earlier dialog never count as
			// taken.
			if (ValidatedIDBox.FixedPathsIDsCollection is null)
			{
				ValidatedIDBox.FixedPathsIDsCollection = [];
			}
			else
			{
				ValidatedIDBox.FixedPathsIDsCollection.Clear();
			}
		}

		/// <summary>
		/// Event handler to toggle quick input on user-action
		/// </summary>
		private void QuickInputButton_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Select quick input button and change displayed picture to indicate selection
		/// </summary>
		private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// When quick input loses the focus, undo any state changes
		/// </summary>
		private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// When focus changes (either entering or leaving the control), change quick input focus accordingly
		/// </summary>
		protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.PreviousFocusedControlPropertyChanged(args);

			// Errors from refreshing the quick input button are swallowed so a focus change never
			// fails the base focus handling that has already run.
			try
			{
				refreshQuickInputButton();
			}
			catch { }
		}

		/// <summary>
		/// Update focus to quick input 
		/// </summary>
		private void refreshQuickInputButton()
		{
		}

		#endregion


		#region Menu item click handlers

		/// <summary>
		/// Displays an Infographic file with the explanation for this window
		/// </summary>
		private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
		{
		}


		/// <summary>
		/// Show which displays are relevant to this window in a popup window
		/// </summary>
		private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Shows a message that this window has no display
		/// </summary>
		private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
		{
		}

		private void checkboxSelectAllRoutes_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Remake route column visibility after interface change
		/// </summary>
		private void RefreshRouteSelection()
		{
		}

		/// <summary>
		/// Action on a change in the movement class combobox
		/// </summary>
		private void comboboxMovementClass_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// A movement class change reloads the whole dataset view: the grid is cleared and the
			// included movement classes are rebuilt.
			UpdateFixedRouteDataset();
		}

		/// <summary>
		/// Update display of routes, update route slide panel
		/// </summary>
		private void UpdateRoutesAndSlidePanelDisplay()
		{
			// Route columns are refreshed before the slide panel, which shows information for the
			// selected route.
			UpdateRoutesDisplayed();
			UpdateFixedRouteSlidePanel();
		}

		/// <summary>
		/// Update information shown in the slide panel based on the selected fixed route
		/// </summary>
		private void UpdateFixedRouteSlidePanel()
		{
		}

		/// <summary>
		/// Update display of the route data grid columns based on user selection
		/// </summary>
		private void UpdateRoutesDisplayed()
		{
		}

		#endregion


		#region Commands

		private void commandCreateNewFixedRouteDataset_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Action code 1 means create; 2 means clone.
			CreateOrCloneFixedRouteDataset(1);
			// The display refresh runs after the dataset is created so the route columns and slide
			// panel reflect the new dataset.
			UpdateRoutesAndSlidePanelDisplay();
		}

		private void commandCreateNewFixedRouteDataset_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Dataset creation is never enabled here, so the New button stays disabled whatever
			// the dataset state.
			e.CanExecute = false;
		}
		private void commandDeleteFixedRouteDataset_Executed(object sender, ExecutedRoutedEventArgs e)
		{
		}

		private void commandDeleteFixedRouteDataset_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Dataset deletion is never enabled here.
			e.CanExecute = false;
		}

		private void commandCloneFixedRouteDataset_Executed(object sender, ExecutedRoutedEventArgs e)
		{
		}

		private void commandCloneFixedRouteDataset_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Dataset cloning is never enabled here.
			e.CanExecute = false;
		}

		/// <summary>
		/// Create or clone a fixed route dataset
		/// </summary>
		/// <param name="action">1 = create, 2 = clone</param>
		private void CreateOrCloneFixedRouteDataset(int action)
		{
		}

		/// <summary>
		/// Save changes
		/// </summary>
		private void SaveChanges()
		{
		}

		protected override void DoAcceptChanges()
		{
			// Reading DialogEdited and discarding the result keeps any getter side effect; the
			// base accept runs before SaveChanges, so saving sees the state left by the base
			// class.
			_ = DialogEdited;
			base.DoAcceptChanges();
			SaveChanges();
		}

		private void checkboxMC1Included_Checked(object sender, RoutedEventArgs e)
		{
		}

		#endregion


		#region Layout

		/// <summary>
		/// Build the window layout, command bindings and event wiring
		/// </summary>
		private void InitializeComponent()
		{
			dialog = this;
			Loaded += dialog_Loaded;

			// Command bindings
			commandNewFixedRouteDataset = new CommandBinding(NewFixedRouteDatasetCommand, commandCreateNewFixedRouteDataset_Executed, commandCreateNewFixedRouteDataset_CanExecute);
			commandDeleteFixedRouteDataset = new CommandBinding(DeleteFixedRouteDatasetCommand, commandDeleteFixedRouteDataset_Executed, commandDeleteFixedRouteDataset_CanExecute);
			commandCloneFixedRouteDataset = new CommandBinding(CloneFixedRouteDatasetCommand, commandCloneFixedRouteDataset_Executed, commandCloneFixedRouteDataset_CanExecute);
			commandNewFixedRoute = new CommandBinding(NewFixedRouteCommand);
			commandDeleteFixedRoute = new CommandBinding(DeleteFixedRouteCommand);
			commandCloneFixedRoute = new CommandBinding(CloneFixedRouteCommand);
			commandImportFixedRoutesFromNetwork = new CommandBinding(ImportFixedRoutesFromNetworkCommand);
			commandMoveFixedRouteUp = new CommandBinding(MoveFixedRouteUpCommand);
			commandMoveFixedRouteDown = new CommandBinding(MoveFixedRouteDownCommand);

			CommandBindings.Add(commandNewFixedRouteDataset);
			CommandBindings.Add(commandDeleteFixedRouteDataset);
			CommandBindings.Add(commandCloneFixedRouteDataset);
			CommandBindings.Add(commandNewFixedRoute);
			CommandBindings.Add(commandDeleteFixedRoute);
			CommandBindings.Add(commandCloneFixedRoute);
			CommandBindings.Add(commandImportFixedRoutesFromNetwork);
			CommandBindings.Add(commandMoveFixedRouteUp);
			CommandBindings.Add(commandMoveFixedRouteDown);

			// Quick input
			quickInputButton = new Wpf.Button { Content = "Quick Input", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4) };
			quickInputButton.Click += QuickInputButton_Click;
			quickInputButton.GotFocus += QuickInputButton_GotFocus;
			quickInputButton.LostFocus += QuickInputButton_LostFocus;

			// Fixed route datasets
			buttonNewTable = new Wpf.Button { Content = "New", Command = NewFixedRouteDatasetCommand, Margin = new Thickness(2) };
			buttonCloneTable = new Wpf.Button { Content = "Clone", Command = CloneFixedRouteDatasetCommand, Margin = new Thickness(2) };
			buttonDeleteTable = new Wpf.Button { Content = "Delete", Command = DeleteFixedRouteDatasetCommand, Margin = new Thickness(2) };
			comboboxFixedRoutes = new Wpf.ComboBox { MinWidth = 150, Margin = new Thickness(2) };

			var datasetPanel = new Wpf.StackPanel { Orientation = Wpf.Orientation.Horizontal };
			datasetPanel.Children.Add(comboboxFixedRoutes);
			datasetPanel.Children.Add(buttonNewTable);
			datasetPanel.Children.Add(buttonCloneTable);
			datasetPanel.Children.Add(buttonDeleteTable);

			groupboxFixedRoutes = new Wpf.GroupBox { Header = "Fixed Route Volume Datasets", Content = datasetPanel, Margin = new Thickness(4) };

			// Dataset editor
			txtbox_PeakFlowFactor = new ValidatedNumericBox { MinWidth = 80, Margin = new Thickness(2) };
			txtbox_UnitTimeForVolumes = new ValidatedNumericBox { MinWidth = 80, Margin = new Thickness(2) };

			var factorsPanel = new Wpf.StackPanel { Orientation = Wpf.Orientation.Horizontal };
			factorsPanel.Children.Add(new Wpf.Label { Content = "Peak Flow Factor" });
			factorsPanel.Children.Add(txtbox_PeakFlowFactor);
			factorsPanel.Children.Add(new Wpf.Label { Content = "Unit Time for Volumes" });
			factorsPanel.Children.Add(txtbox_UnitTimeForVolumes);

			expanderIncludeMCs = new Wpf.Expander { Header = "Included Movement Classes", Margin = new Thickness(2) };

			// Fixed routes
			buttonNewRoute = new Wpf.Button { Content = "New", Command = NewFixedRouteCommand, Margin = new Thickness(2) };
			buttonCloneRoute = new Wpf.Button { Content = "Clone", Command = CloneFixedRouteCommand, Margin = new Thickness(2) };
			buttonDeleteRoute = new Wpf.Button { Content = "Delete", Command = DeleteFixedRouteCommand, Margin = new Thickness(2) };
			buttonMoveUpRoute = new Wpf.Button { Content = "Move Up", Command = MoveFixedRouteUpCommand, Margin = new Thickness(2) };
			buttonMoveDownRoute = new Wpf.Button { Content = "Move Down", Command = MoveFixedRouteDownCommand, Margin = new Thickness(2) };

			var routeButtonsPanel = new Wpf.StackPanel { Orientation = Wpf.Orientation.Horizontal };
			routeButtonsPanel.Children.Add(buttonNewRoute);
			routeButtonsPanel.Children.Add(buttonCloneRoute);
			routeButtonsPanel.Children.Add(buttonDeleteRoute);
			routeButtonsPanel.Children.Add(buttonMoveUpRoute);
			routeButtonsPanel.Children.Add(buttonMoveDownRoute);

			dataGridFixedRoutes = new CustomDataGrid2 { Margin = new Thickness(2) };

			gridFixedRoutes = new Wpf.Grid();
			gridFixedRoutes.RowDefinitions.Add(new Wpf.RowDefinition { Height = GridLength.Auto });
			gridFixedRoutes.RowDefinitions.Add(new Wpf.RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			Wpf.Grid.SetRow(routeButtonsPanel, 0);
			Wpf.Grid.SetRow(dataGridFixedRoutes, 1);
			gridFixedRoutes.Children.Add(routeButtonsPanel);
			gridFixedRoutes.Children.Add(dataGridFixedRoutes);

			var editorPanel = new Wpf.DockPanel();
			Wpf.DockPanel.SetDock(factorsPanel, Wpf.Dock.Top);
			Wpf.DockPanel.SetDock(expanderIncludeMCs, Wpf.Dock.Top);
			editorPanel.Children.Add(factorsPanel);
			editorPanel.Children.Add(expanderIncludeMCs);
			editorPanel.Children.Add(gridFixedRoutes);

			groupboxFixedRouteVolumeDatasetEditor = new Wpf.GroupBox { Header = "Fixed Route Volume Dataset", Content = editorPanel, Margin = new Thickness(4) };

			// Window content
			var root = new Wpf.DockPanel();
			Wpf.DockPanel.SetDock(quickInputButton, Wpf.Dock.Top);
			Wpf.DockPanel.SetDock(groupboxFixedRoutes, Wpf.Dock.Top);
			root.Children.Add(quickInputButton);
			root.Children.Add(groupboxFixedRoutes);
			root.Children.Add(groupboxFixedRouteVolumeDatasetEditor);

			Content = root;
		}

		#endregion
	}
}
