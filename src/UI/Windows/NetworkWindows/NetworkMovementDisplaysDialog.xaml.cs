/*
 * A WPF dialog for choosing which network output displays, movement displays and movement classes
 * are selected, working directly on objects held by UserSettingsManager. On load it saves the
 * current settings to a temporary file as a snapshot. Closing with anything but a true
 * DialogResult reloads that snapshot if edits were made. Apply keeps the edits and re-snapshots,
 * and OK first checks that each of the three lists has a selection. Each list has a tri-state
 * "select all" checkbox, which is recomputed from its items and also sets every item when clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Linq;
using AlroVex.SI.UI.UserSettings;
using System.Collections.ObjectModel;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
	/// <summary>
	/// Interaction logic for NetworkMovementDisplaysDialog.xaml
	/// </summary>
	public partial class NetworkMovementDisplaysDialog : GeneralPurposeModelDialog
    {
		/// <summary>
		/// True while there are edits not yet accepted; it enables Apply and decides whether
		/// closing reloads the snapshot.
		/// </summary>
		public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkMovementDisplaysDialog));

		/// <summary>
		/// Setting a non-null value rebuilds MovementClassSource through the change callback.
		/// </summary>
		public static readonly DependencyProperty NetworksProperty =
           DependencyProperty.Register(
              "Networks", // name of property to create/get
              typeof(IEnumerable<Network>), // type of this property
              typeof(NetworkMovementDisplaysDialog), // type of the class we're creating this property for
              new UIPropertyMetadata(null,
                 (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
                 {
					 (s as NetworkMovementDisplaysDialog).NetworksPropertyChanged(e);
                 }));

		public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkMovementDisplaysDialog));

		/// <summary>
		/// Filled on the first read of NetworkDisplaySource, so every later read, including
		/// validation and select-all, uses the same list instance.
		/// </summary>
		List<Options_StandardReport> _NetworkDisplaySource;
		
		/// <summary>
		/// Path of the settings snapshot written on load and after each Apply, read by
		/// RejectChanges and deleted when the dialog closes.
		/// </summary>
		string _tempXMLFilePath;

		public bool DialogEdited
		{
			get { return (bool)GetValue(DialogEditedProperty); }
			set { SetValue(DialogEditedProperty, value); }
		}

		public IEnumerable<Network> Networks
		{
			get { return (IEnumerable<Network>)GetValue(NetworksProperty); }
			set { SetValue(NetworksProperty, value); }
		}

		public ObservableCollection<Options_StandardReportMC> MovementClassSource
		{
			get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
			set { SetValue(MovementClassSourceProperty, value); }
		}

		public IEnumerable<Options_MovementDisplay> MovementDisplaySource
		{
			get
			{
				// Not cached, so each read asks UserSettingsManager for the sequence again.
				return UserSettingsManager.SortedOptions_MovementDisplays_visible;
			}
		}

		public List<Options_StandardReport> NetworkDisplaySource
		{
			get
			{
				if(_NetworkDisplaySource == null)
				{
					_NetworkDisplaySource = UserSettingsManager.SortedNetworkMovementDisplayTypeOptions.ToList();
				}
						

				return _NetworkDisplaySource;
			}
		}

		public NetworkMovementDisplaysDialog()
		{
			InitializeComponent();
		}

		void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if(Networks != null)
			{
				CreateMCSource();
			}
		}

		void CreateMCSource()
		{
			// Merges the classes of all networks without duplicates, e.g. networks with {3,1} and
			// {1,2} give 1,2,3.
			var includedNetworkMovementClasses = Networks.SelectMany(s => s.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);
			
			// Keeps only entries with ReportID 213 whose MC_class occurs in at least one network;
			// the query runs when the collection below is built.
			var filteredMCClasses = UserSettingsManager.Options_StandardReportMCs
				.Where(mc => mc.ReportID == 213)
				.Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class));

			MovementClassSource = new ObservableCollection<Options_StandardReportMC>(filteredMCClasses);
		}

		private void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			// The snapshot must be taken before any edit so that a later cancel can restore the
			// state as it was on opening.
			_tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

			UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

			RefreshCheckboxSelectAllNetworkDisplay();

			RefreshMovementDisplaySelection();

			RefreshMovementClassesSelection();

			// The dialog starts unedited after the select-all boxes are set from the loaded state.
			DialogEdited = false;
		}

		private void dialog_Closed(object sender, EventArgs e)
		{
			// A null DialogResult, as when the window is closed without OK or Cancel, is handled
			// like Cancel.
			if( ! (DialogResult == true))
			{
				RejectChanges();
			}
			else
			{
				AcceptChanges();
			}

			// Runs after RejectChanges, which may still need to read the snapshot.
			TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
		}

		private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// On failure DialogResult stays unset, so the dialog remains open for correction.
			if(ValidateChanges() == false)
			{
				// Couldn't validate
				return;
			}

			DialogResult = true;
		}

		private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			AcceptChanges();

			// Re-snapshotting makes a later Cancel roll back only to the applied state, not to the
			// state on opening.
			UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
		}

		private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DialogEdited;
		}

		/// <summary>
		/// The edited values already sit in the settings objects, so accepting only flags the
		/// settings as modified and notifies listeners.
		/// </summary>
		void AcceptChanges()
		{
			if(DialogEdited)
			{
				UserSettingsManager.UserSetting.IsModified = true;

				UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
			}

			DialogEdited = false;
		}

		/// <summary>
		/// Without edits the in-memory settings still match the snapshot, so no reload is needed.
		/// </summary>
		void RejectChanges()
		{
			if(DialogEdited)
			{
				UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
			}

			DialogEdited = false;
		}

		/// <summary>
		/// Any binding that writes a value back to its source marks the dialog as edited.
		/// </summary>
		private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
		{
			DialogEdited = true;
		}

		/// <summary>
		/// Returns false at the first list with nothing selected. An empty list also fails, because
		/// All is true on an empty sequence.
		/// </summary>
		bool ValidateChanges()
		{
			// Test that there is selected modified classes

			if(MovementClassSource.All(mc => mc.IsSelected == false))
			{
				// No items selected
				MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

				return false;
			}

			// Test that there is selected network output display type

			if(NetworkDisplaySource.All(n => n.IsSelected == false))
			{
				// No items selected
				MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

				return false;
			}

			// Test that there is at least one selected option for movement display type

			if(MovementDisplaySource.All(md => md.IsSelected_Network == false))
			{
				// No items selected
				MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Maps the box state seen in the Click handler to a final one: null (mixed) becomes false,
		/// false becomes true, and true is left as is.
		/// </summary>
		void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
		{
			switch(selectAllChkbox.IsChecked)
			{
				case null:
					selectAllChkbox.IsChecked = false;
					break;
				case false:
					selectAllChkbox.IsChecked = true;
					break;
			}
		}

		void RefreshCheckboxSelectAllNetworkDisplay()
		{
			// E.g. 3 of 3 selected gives true, 0 of 3 gives false, and 1 of 3 gives null (mixed);
			// an empty list shows as checked.
			if(NetworkDisplaySource.All(o => o.IsSelected))
			{
				checkboxSelectAllNetworkDisplay.IsChecked = true;
			}
			else if(NetworkDisplaySource.All(o => o.IsSelected == false))
			{
				checkboxSelectAllNetworkDisplay.IsChecked = false;
			}
			else
			{
				checkboxSelectAllNetworkDisplay.IsChecked = null;
			}
		}

		private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
		{
			RefreshCheckboxSelectAllNetworkDisplay();
		}

		private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
		{
			var checkbox = checkboxSelectAllNetworkDisplay;

			ChangeSelectAllCheckBoxIsChecked(checkbox);

			// A null state can't remain here, because the preceding call turns it into false.
			var target = checkbox.IsChecked == true;

			foreach(var s in NetworkDisplaySource)
			{
				s.IsSelected = target;
			}

			// The items are set in code rather than through a binding, so SourceUpdated doesn't
			// fire and the edit flag is set by hand.
			DialogEdited = true;
		}

		void RefreshMovementDisplaySelection()
		{
			// Uses the network-specific flag IsSelected_Network, the same one validation checks,
			// not a general selection flag.
			if(MovementDisplaySource.All(o => o.IsSelected_Network))
			{
				this.checkboxSelectAllMovementDisplays.IsChecked = true;
			}
			else if(MovementDisplaySource.All(o => o.IsSelected_Network == false))
			{
				this.checkboxSelectAllMovementDisplays.IsChecked = false;
			}
			else
			{
				this.checkboxSelectAllMovementDisplays.IsChecked = null;
			}
		}

		private void MovementDisplayCheckbox_Click(object sender, RoutedEventArgs e)
		{
			RefreshMovementDisplaySelection();
		}

		private void checkboxSelectAllMovementDisplays_Click(object sender, RoutedEventArgs e)
		{
			var checkbox = checkboxSelectAllMovementDisplays;

			ChangeSelectAllCheckBoxIsChecked(checkbox);

			var target = checkbox.IsChecked == true;

			foreach(var s in MovementDisplaySource)
			{
				s.IsSelected_Network = target;
			}

			// As with the network displays, setting items directly bypasses SourceUpdated.
			DialogEdited = true;
		}

		void RefreshMovementClassesSelection()
		{			
			// MovementClassSource is null until Networks has been set to a non-null value, so
			// Networks must be assigned before the dialog loads.
			if(MovementClassSource.All(o => o.IsSelected))
			{
				checkboxSelectAllMovementClasses.IsChecked = true;
			}
			else if(MovementClassSource.All(o => o.IsSelected == false))
			{
				checkboxSelectAllMovementClasses.IsChecked = false;
			}
			else
			{
				checkboxSelectAllMovementClasses.IsChecked = null;
			}
		}

		private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
		{
			RefreshMovementClassesSelection();
		}

		private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
		{
			var checkbox = checkboxSelectAllMovementClasses;

			ChangeSelectAllCheckBoxIsChecked(checkbox);

			var target = checkbox.IsChecked == true;

			foreach (var s in MovementClassSource)
			{
				s.IsSelected = target;
			}

			// Marks the dialog edited so that Apply becomes available and a cancel reloads the
			// snapshot.
			DialogEdited = true;
		}
	}
}
