using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
	/// <summary>
	/// Interaction logic for AssignODVolumeBinDialog.xaml
	/// </summary>
	public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
	{

		#region Command Properties

		// Commands

		#endregion Command Properties

		#region Private data

		// Zone Data Item (Total)
		List<DataItemZones> zoneDataItemList;

		// Zone Data Item (All zones)
		List<DataItemZone> zoneDataItemGenerationList;
		List<DataItemZone> zoneDataItemAttractionList;
		List<DataItemZone> zoneDataItemTotal;

		//Matrix DataView
		DataView dataView1;
		DataView dataView2;

		#endregion

		#region Native methods

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		internal static extern int GetWindowLong(IntPtr hwnd, int index);

		#endregion

		#region Dependency Properties

		// Movement Class collection sorted by zone

		public static DependencyProperty SortedZoneMCsProperty;

		/// <summary>
		/// Movement classes of the trip matrix, sorted by zone.
		/// </summary>
		public ObservableCollection<AssignTripMatrixZoneMC> SortedZoneMCs
		{
			get => (ObservableCollection<AssignTripMatrixZoneMC>)GetValue(SortedZoneMCsProperty);
			set => SetValue(SortedZoneMCsProperty, value);
		}

		public static DependencyProperty SortedZonesProperty;

		/// <summary>
		/// Zones of the selected zone group in Position order; null when no group is selected.
		/// </summary>
		public IEnumerable<AssignZone> SortedZones
		{
			get => (IEnumerable<AssignZone>)GetValue(SortedZonesProperty);
			set => SetValue(SortedZonesProperty, value);
		}

		// Current zone group
		public static DependencyProperty SelectedZoneGroupProperty;

		public AssignVolumeBin SelectedZoneGroup
		{
			get => (AssignVolumeBin)GetValue(SelectedZoneGroupProperty);
			set => SetValue(SelectedZoneGroupProperty, value);
		}

		// Selected trip matrix
		public static DependencyProperty SelectedTripMatrixProperty;

		public AssignTripMatrix SelectedTripMatrix
		{
			get => (AssignTripMatrix)GetValue(SelectedTripMatrixProperty);
			set => SetValue(SelectedTripMatrixProperty, value);
		}

		// Collection of all trip matrices
		public static readonly DependencyProperty TripMatricesProperty;

		public ObservableCollection<AssignTripMatrix> TripMatrices
		{
			get => (ObservableCollection<AssignTripMatrix>)GetValue(TripMatricesProperty);
			set => SetValue(TripMatricesProperty, value);
		}

		// Height of matrix: As the number of zones, times the height of a cell, plus the height of
		// the legend bar and the control for the search columns
		public static readonly DependencyProperty MatrixHeightProperty;

		public double MatrixHeight
		{
			get => (double)GetValue(MatrixHeightProperty);
			set => SetValue(MatrixHeightProperty, value);
		}

		// Width of matrix: As the number of zones, times the width of a cell, plus the width of the
		// legend bar and the minimum required width for the matrix (needed to display row header
		// and legend bar data properly)
		public static readonly DependencyProperty MatrixWidthProperty;

		public double MatrixWidth
		{
			get => (double)GetValue(MatrixWidthProperty);
			set => SetValue(MatrixWidthProperty, value);
		}

		//Square matrix size
		public static readonly DependencyProperty SquareMatrixSizeProperty;

		public int SquareMatrixSize
		{
			get => (int)GetValue(SquareMatrixSizeProperty);
			set => SetValue(SquareMatrixSizeProperty, value);
		}

		// Height of the column: As the number of zones, times the height of a cell, plus the height of
		// the legend bar and the control for the search columns
		public static readonly DependencyProperty ColumnMatrixHeightProperty;

		public double ColumnMatrixHeight
		{
			get => (double)GetValue(ColumnMatrixHeightProperty);
			set => SetValue(ColumnMatrixHeightProperty, value);
		}

		// Width of the column: As the number of zones, times the width of a cell, plus the width of the
		// legend bar and the minimum required width for the matrix (needed to display row header
		// and legend bar data properly)
		public static readonly DependencyProperty ColumnMatrixWidthProperty;

		public double ColumnMatrixWidth
		{
			get => (double)GetValue(ColumnMatrixWidthProperty);
			set => SetValue(ColumnMatrixWidthProperty, value);
		}

		//Column matrix size
		public static readonly DependencyProperty ColumnMatrixSizeProperty;

		public int ColumnMatrixSize
		{
			get => (int)GetValue(ColumnMatrixSizeProperty);
			set => SetValue(ColumnMatrixSizeProperty, value);
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The window always starts in the normal state, whatever the XAML sets.
		/// </summary>
		public AssignODVolumeBinDialog()
		{
			InitializeComponent();
			WindowState = WindowState.Normal;
		}

		#endregion

		#region Project property change handlers

		// Respond to changes in the value of the Project property
		protected override void ProjectPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
		{

			// Retrieve both the old and new values
			Project oldProject = args.OldValue as Project;
			Project newProject = args.NewValue as Project;

			// If the old value was not null and the new value is null, clear all old event
			// handlers and set fields to null
			if (oldProject != null && newProject == null)
			{

				// If there has already been some initialization of the data views, clear all old
				// event handlers
				if (this.dataView1 != null)
				{

					// Clear existing zone data item handlers
					ClearZoneDataItemsHandlers(dataView1);

				}

				// If there has already been some initialization of the data views, clear all old
				// event handlers
				if (this.dataView2 != null)
				{

					// Clear existing zone data item handlers
					ClearZoneDataItemsHandlers(dataView2);

				}

				// The zone and trip matrix properties are cleared only after the data view
				// handlers are removed, so nothing is left bound to the closed project.
				SortedZoneMCs = null;
				SortedZones = null;
				SelectedTripMatrix = null;
				SelectedZoneGroup = null;

				// Clear the ObservableCollection used as ItemsSource.

				TripMatrices = null;
			}

			// Call the base class method
			base.ProjectPropertyChanged(args);
		}


		#endregion Project property change handlers


		#region Event handlers

		// When the dialog has loaded
		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Remove the minimize button from the dialog window
			IntPtr Handle = new WindowInteropHelper(this).Handle;
			// Index -16 selects the window style; the window handle exists only once the window is
			// shown, so the minimize button is removed at load rather than in the constructor.
			int style = GetWindowLong(Handle, -16);
			// Only the minimize bit is cleared; every other style bit read back from the window is
			// written back unchanged.
			style &= ~0x20000; // 0x20000 = WS_MINIMIZEBOX
			SetWindowLong(Handle, -16, style);

			// Quick input stays off for this dialog.
			IsQuickInputEnabled = false;

			// The zone and trip matrix ID lists are static on ValidatedIDBox and shared, so each
			// load reuses the existing list and empties it, keeping out IDs left over from an
			// earlier dialog.
			if (ValidatedIDBox.ZoneIDsCollection == null) ValidatedIDBox.ZoneIDsCollection = [];
			else ValidatedIDBox.ZoneIDsCollection.Clear();

			if (ValidatedIDBox.TripMatrixIDsCollection == null) ValidatedIDBox.TripMatrixIDsCollection = [];
			else ValidatedIDBox.TripMatrixIDsCollection.Clear();

			// Typed zone IDs are checked against the zones of the current zone group; with no
			// group selected the list stays empty.
			if(SortedZones != null) 
			{
				if(SortedZones.Count() != 0)
				{
					foreach (AssignZone a in SortedZones)
					{
						ValidatedIDBox.ZoneIDsCollection.Add(a.ID);
					}
				}				
			}

		}

		// When the user has (potentially) changed the number of iterations, update the iterations
		// text.
		private void numericBoxMaxStopIterations_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Both boxes are checked because this handler can fire during InitializeComponent,
			// before either named control is assigned.
			if (numericBoxPercentageStoppingCondition != null && numericBoxMaxStopIterations != null)
			{
				numericBoxMaxStopIterations.RefreshValueText();
				numericBoxPercentageStoppingCondition.RefreshValueText();
			}
		}

		#endregion

		#region Property Change Handlers


		//Respond to the change in selected zone group
		private void SelectedZoneGroupChanged(DependencyPropertyChangedEventArgs e)
		{
			if (SelectedZoneGroup == null)
			{
				SortedZones = null;
			}
			else
			{
				// SortedZones holds a deferred query, so it is evaluated each time it is read and
				// reflects the group's zones and positions at that moment.
				SortedZones = SelectedZoneGroup.Zones.OrderBy(z => z.Position);
			}

		}

		// When the selected trip matrix has changed, select it in the trip matrix combo box
		private void SelectedTripMatrixChanged(DependencyPropertyChangedEventArgs e)
		{
			// The combo box selection follows the property in one direction only; this method
			// never writes back to SelectedTripMatrix.
			comboboxTripMatrix.SelectedItem = SelectedTripMatrix;
			return;
		}

		#endregion

		#region Events


		// When clicked, select or deselect all zones.
		private void toggleButtonSelectZones_Click(object sender, RoutedEventArgs e)
		{
			// Determine the count of currently selected zones
			switch (listbox_Zones.SelectedItems.Count)
			{

				// If no zones are selected, select all
				case 0:

					// Select all zones
					listbox_Zones.SelectAll();
					break;

				// If not all zones are selected, select all
				default:
					// Any partial selection is treated like an empty one: the button selects all,
					// and only a full selection is cleared.
					if (listbox_Zones.Items.Count != listbox_Zones.SelectedItems.Count)

						listbox_Zones.SelectAll();

					// Otherwise, deselect all zones
					else listbox_Zones.UnselectAll();
					break;

			}
		}
		#endregion
	}

}
