/*
 * A dialog that chooses which movement classes a report covers for a set of sites, working on the
 * shared user settings. Assigning Sites builds MovementClassSource, and the checkboxes edit those
 * entries through bindings, each edit setting DialogEdited. On load, all user settings are saved
 * to a temporary file. Apply commits the edits and takes a new snapshot. Closing with a true
 * result commits; otherwise edits are undone by reloading the snapshot, and the temporary file is
 * then deleted.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Windows
{
	/// <summary>
	/// Interaction logic for SiteMovementSummaryDialog.xaml
	/// </summary>
	public partial class SiteMovementSummaryDialog
	{
		/****************************************************
			PUBLIC PROPERTIES - DECLARATION AND DEFAULT VALUE
		*****************************************************/
		#region -------------- Declaration of public properties
		public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register(
			"DialogEdited", typeof(bool), typeof(SiteMovementSummaryDialog));

		/// <summary>
		/// The change callback ignores a null value; any other value rebuilds MovementClassSource.
		/// </summary>
		public static readonly DependencyProperty SitesProperty = DependencyProperty.Register(
			"Sites", typeof(IEnumerable<Site>), typeof(SiteMovementSummaryDialog), new UIPropertyMetadata(null,
			(s, e) => ((SiteMovementSummaryDialog) s).SitesPropertyChanged(e)) );

		public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register(
			"MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(SiteMovementSummaryDialog));
		#endregion
		#region -------------- Definition of public properties (setters and getters)
		public bool DialogEdited
		{
			get { return (bool)GetValue(DialogEditedProperty); }
			set { SetValue(DialogEditedProperty, value); }
		}

		public IEnumerable<Site> Sites
		{
			get { return (IEnumerable<Site>)GetValue(SitesProperty); }
			set { SetValue(SitesProperty, value); }
		}

		public ObservableCollection<Options_StandardReportMC> MovementClassSource
		{
			get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
			set { SetValue(MovementClassSourceProperty, value); }
		}
		#endregion

		string _tempXMLFilePath;

		/********************************* CONSTRUCTORS ***********************************/
		#region -------------- Constructors
		public SiteMovementSummaryDialog()
		{
			InitializeComponent();
		}
		#endregion


		/* INSTANCE METHODS
        ***************************************************************/
		#region -------------- MovementClasses
		void CreateMCSource()
		{
			// Gives the distinct class numbers in ascending order; for example, sites with classes
			// {2,0} and {0,5} give 0,2,5. The query is deferred, so it runs again for each
			// Contains check below.
			IEnumerable<int> includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i) ;

			// Only settings entries with ReportID 103 whose class number occurs in the sites are
			// offered.
			IEnumerable<Options_StandardReportMC> MovementClassDisplaySource = UserSettingsManager.Options_StandardReportMCs
				.Where(mc => mc.ReportID == 103)
				.Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));

			MovementClassSource = new ObservableCollection<Options_StandardReportMC>(MovementClassDisplaySource);
			// Class 0 starts selected, and the select-all handler never changes it.
			MovementClassSource.FirstOrDefault(m => m.MC_class == 0).IsSelected = true;
		}
		#endregion

		#region -------------- Site-related methods
		void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			switch (e.NewValue)
			{
				case null:
					return;

				default:
					CreateMCSource();
					break;
			}
		}
		#endregion

		#region -------------- Initialisation
		/// <summary>
		/// MovementClassSource is assigned only through Sites, so Sites must be set before the
		/// dialog loads.
		/// </summary>
		void dialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Obtain a temporary file path, and save data to the temp file
			_tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
			// This snapshot is what RejectChanges reloads to undo edits made in the dialog.
			UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

			RefreshMovementClassesSelection();

			// Setting up the select-all box is not counted as an edit, so Apply starts disabled.
			DialogEdited = false;
		}
		#endregion

		#region -------------- Handling dialog closing, OK, CANCEL and APPLY commands
		void dialog_Closed(object sender, System.EventArgs e)
		{
			// A window closed without a result has a null DialogResult, which counts as false.
			if (DialogResult.GetValueOrDefault()) AcceptChanges(); else RejectChanges(); // Always reject changes when cancel

			// Delete temp file
			TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
		}

		void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			while (!ValidateChanges()) return;
			DialogResult = true;
		}

		void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			DialogResult = false;
		}

		void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			AcceptChanges();
			// The snapshot is refreshed, so a later cancel only rolls back to the applied state.
			UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
		}

		void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DialogEdited;
		}

		void AcceptChanges()
		{
			// Do only if changes were made
			if (DialogEdited)
			{
				UserSettingsManager.UserSetting.IsModified = true;
				// Listeners are told the movement-class options changed only when there were
				// edits.
				UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
			}

			DialogEdited = false;
		}

		void RejectChanges()
		{
			// Without edits the settings still match the snapshot, so no reload is needed.
			if (DialogEdited) UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

			DialogEdited = false;
		}

		void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
		{
			// Any binding that writes back to its source marks the dialog as edited.
			DialogEdited = true;
		}
		#endregion

		#region -------------- Manual validations to update the item's visual state
		/// <summary>
		/// Checks the validity of the values entered in the dialog.
		/// </summary>
		bool ValidateChanges()
		{
			//  Validation for movement classes
			while (MovementClassSource.All(mc => !mc.IsSelected))
			{
				// Text and caption come from resources, so they can be localised.
				MessageBox.Show((TryFindResource("dialogOutputNoSelectionErrorText") as string), (TryFindResource("dialogOutputNoSelectionErrorCaption") as string), MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}

			return true;
		}
		#endregion

		#region -------------- Select all / movement classes
		/// <summary>
		/// Maps null to false and false to true; true is left unchanged.
		/// </summary>
		void ChangeSelectAllCheckBoxIsChecked(System.Windows.Controls.CheckBox selectAllChkbox)
		{
			if (selectAllChkbox.IsChecked == null) selectAllChkbox.IsChecked = false;
			else if (selectAllChkbox.IsChecked == false) selectAllChkbox.IsChecked = true;
		}

		void RefreshMovementClassesSelection()
		{
			// An empty source also passes All, so the box shows checked.
			while (MovementClassSource.All(o => o.IsSelected))
			{
				checkboxSelectAllMovementClasses.IsChecked = true;
				return;
			}

			while (MovementClassSource.All(o => !o.IsSelected))
			{
				checkboxSelectAllMovementClasses.IsChecked = false;
				return;
			}

			// Some classes are selected and some are not, so the box shows the mixed state.
			checkboxSelectAllMovementClasses.IsChecked = null;
		}

		void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
		{
			RefreshMovementClassesSelection();
		}

		void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Controls.CheckBox selectAllChkbox = checkboxSelectAllMovementClasses;

			// The click has already toggled the three-state box; a null state (from checked) is turned to
			// cleared and a cleared state (from mixed) to checked, before it is copied to the items.
			ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

			bool isChecked = selectAllChkbox.IsChecked.GetValueOrDefault();

			foreach (Options_StandardReportMC movementClass in MovementClassSource)
				if (movementClass.MC_class != 0) movementClass.IsSelected = isChecked;

			// The items are changed directly rather than through bindings, so the edit flag is set
			// here.
			DialogEdited = true;
		}
		#endregion
	}
}
