/*
 * Lets the user pick networks from another project file and hands them to a background importer.
 * Setting ProjectFilename copies that file to a transitory temp file and opens the copy as a
 * project database. The list then shows only input-data-compatible networks, and a flag records
 * whether any incompatible ones exist. OK closes the dialog, asks for confirmation in some cases,
 * then starts the import with the chosen folder option. Cancel restores the saved import option.
 * After cancel, or once an import completes, ProjectFilename is reset to null, which disposes the
 * database and deletes the temp copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
	/// <summary>
	/// Interaction logic for ImportNetworkFromProjectDialog.xaml
	/// </summary>
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class ImportNetworkFromProjectDialog : GeneralPurposeModelDialog
	{
        #region Private fields

        /// <summary>
        /// Database opened over the temp copy, not the user's file; disposed whenever
        /// ProjectFilename changes while it is set.
        /// </summary>
        private SIProjectDB _context;
        private NetworkImporter _networkImporter;
        /// <summary>
        /// Path of the temp copy that _context reads; deleted together with the context.
        /// </summary>
        private string _tempFileName;
        /// <summary>
        /// Import option as it stood when the dialog was built, written back by
        /// commandCancel_Executed.
        /// </summary>
        private int _oldImport_option;

        #endregion

        #region Public properties and dependency properties

        public string ProjectFilename
		{
			get => (string)GetValue(ProjectFilenameProperty);
			set => SetValue(ProjectFilenameProperty, value);
		}

		public bool IsImportNetworkTemplate
		{
			get => (bool)GetValue(IsImportNetworkTemplateProperty);
			set => SetValue(IsImportNetworkTemplateProperty, value);
		}

		public IEnumerable<Network> NetworksToImport
		{
			get => (IEnumerable<Network>)GetValue(NetworksToImportProperty);
			set => SetValue(NetworksToImportProperty, value);
		}

		public string CurrentNetworkFolder
		{
			get => (string)GetValue(CurrentNetworkFolderProperty);
			set => SetValue(CurrentNetworkFolderProperty, value);
		}

		public string CurrentSiteFolder
		{
			get => (string)GetValue(CurrentSiteFolderProperty);
			set => SetValue(CurrentSiteFolderProperty, value);
		}

		public bool HasIncompatibleNetworks
		{
			get => (bool)GetValue(HasIncompatibleNetworksProperty);
			set => SetValue(HasIncompatibleNetworksProperty, value);
		}

		public static readonly DependencyProperty ProjectFilenameProperty = DependencyProperty.Register(
			"ProjectFilename", typeof(string), typeof(ImportNetworkFromProjectDialog), new UIPropertyMetadata(null, ProjectFilenameChanged));

		public static readonly DependencyProperty IsImportNetworkTemplateProperty = DependencyProperty.Register(
			"IsImportNetworkTemplate", typeof(bool), typeof(ImportNetworkFromProjectDialog), new UIPropertyMetadata(false, IsImportNetworkTemplateChanged));

		public static readonly DependencyProperty NetworksToImportProperty = DependencyProperty.Register(
			"NetworksToImport", typeof(IEnumerable<Network>), typeof(ImportNetworkFromProjectDialog), new UIPropertyMetadata(null));

		public static readonly DependencyProperty CurrentNetworkFolderProperty = DependencyProperty.Register(
			"CurrentNetworkFolder", typeof(string), typeof(ImportNetworkFromProjectDialog), new UIPropertyMetadata(null));

		public static readonly DependencyProperty CurrentSiteFolderProperty = DependencyProperty.Register(
			"CurrentSiteFolder", typeof(string), typeof(ImportNetworkFromProjectDialog), new UIPropertyMetadata(null));

		public static readonly DependencyProperty HasIncompatibleNetworksProperty = DependencyProperty.Register(
			"HasIncompatibleNetworks", typeof(bool), typeof(ImportNetworkFromProjectDialog));

		private static void ProjectFilenameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			(obj as ImportNetworkFromProjectDialog)?.ProjectFilenameChanged(args);
		}

		private static void IsImportNetworkTemplateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			(obj as ImportNetworkFromProjectDialog)?.IsImportNetworkTemplateChanged(args);
		}

		#endregion

		#region Constructors

		public ImportNetworkFromProjectDialog()
		{
			InitializeComponent();

			_oldImport_option = UserSettingsManager.UserOptions.Import_network_option;

			_networkImporter = new NetworkImporter();
			// Clearing ProjectFilename after a background import finishes runs the change handler,
			// which releases the database and the temp file.
			_networkImporter.AddOnNetworkImportedCompleted(delegate
			{
				ProjectFilename = null;
			});
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Called when ProjectFilename dependency property has a new value
		/// </summary>
		/// <param name="args">Event arguments</param>
		private void ProjectFilenameChanged(DependencyPropertyChangedEventArgs args)
		{
			// Cleared first so the list never keeps networks from the previous database, even when
			// the new file fails to open.
			NetworksToImport = null;
			if (_context != null)
			{
				_context.Dispose();
				TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
			}

			if (ProjectFilename != null)
			{
				_tempFileName = TempFilesManager.AllocateTransitoryTempFile();
				try
				{
					// Works on a copy so the source project is never opened directly; the
					// read-only flag is cleared so a read-only source still yields a copy that can
					// be opened.
					File.Copy(ProjectFilename, _tempFileName, true);
					FileInfo fileInfo = new(_tempFileName);
					if (fileInfo.IsReadOnly)
						fileInfo.IsReadOnly = false;
					_context = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
				}
				catch (Exception ex)
				{
					// On failure the temp file is removed and NetworksToImport stays null, so the
					// list is empty.
					TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
					ShowErrorMessage(ex.Message);
					return;
				}

				// Deferred query re-evaluated on each enumeration; incompatible networks are
				// hidden from the list, but HasIncompatibleNetworks still reports them by scanning
				// AllNetworks.
				NetworksToImport = _context.CurrentProject.SortedNetworks.Where(n => n.IsInputDataCompatible);
				HasIncompatibleNetworks = _context.CurrentProject.AllNetworks.Any(n => !n.IsInputDataCompatible);

				if (NetworksToImport.Any())
				{
                    // Preselects the first network so OK works without an explicit choice.
                    listBoxNetworks.SelectedIndex = 0;
				}
				listBoxNetworks.Focus();
			}
		}

		private void IsImportNetworkTemplateChanged(DependencyPropertyChangedEventArgs args)
		{
			// TryFindResource yields null for a missing key, which leaves the title null.
			Title =	IsImportNetworkTemplate
                    ? TryFindResource("dialogTitleImportNetworkTemplateFromProject") as string
                    : TryFindResource("dialogTitleImportNetworkFromProject") as string;
		}

		/// <summary>
		/// Called when commandOk is executed
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">Not used</param>
		private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Throwing here routes the localized message through the catch block and leaves
				// the dialog open.
				if (listBoxNetworks.SelectedItems.Count == 0)
					throw new Exception(TryFindResource("dialogtextNetworkImportNoNetworkSelected") as string);

				// Selection is copied to a list before Close so it no longer depends on the list
				// box.
				List<Network> networksToImport = listBoxNetworks.SelectedItems.OfType<Network>().ToList();

				Close();

				// Warns when any selected network's scenario volume type is not Custom; answering
				// anything but Yes returns after the dialog is already closed, so nothing is
				// imported.
				bool displayWarning = networksToImport.Any(n => n.SelectedNetworkScenario.VolumeType != enumSINetworkScenarioVolumeTypes.Custom);
				if (displayWarning && 
				    MessageBox.Show(this, 
					    TryFindResource("msgboxtextImportNetworkWarningScenarioOtherThanLocal") as string, 
					    TryFindResource("msgboxtextImportNetworkWarningCaption") as string,
					    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
				{
					return;
				}

				// Falls back to CurrentFolder when neither radio button is checked; for example,
				// only radioNewFolders checked gives NewFolders.
				enumImportOptions options = radioCurrentFolder.IsChecked == true
					? enumImportOptions.CurrentFolder
					: radioNewFolders.IsChecked == true ? enumImportOptions.NewFolders : enumImportOptions.CurrentFolder;
                ((MainWindow)Application.Current.MainWindow).ApplicationStatus = (int)enumApplicationStatus.Importing;
				// The main window is marked as Importing before the background import starts; the
				// networks and the option travel as one tuple.
				_networkImporter.ImportNetworksInBackground((networksToImport, options));
			}
			catch (Exception ex)
			{
				ShowErrorMessage(ex.Message);
			}

		}

		/// <summary>
		/// Called when commandCancel is executed
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">Not used</param>
		private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Restores the option captured at construction, then clears ProjectFilename after
			// closing so the opened database and temp file are released.
			UserSettingsManager.UserOptions.Import_network_option = _oldImport_option;
			Close();
			ProjectFilename = null;
		}

		/// <summary>
		/// Called when commandHelp is executed
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">Not used</param>
		private void commandHelp_Executed(object sender, ExecutedRoutedEventArgs e)
		{
		}

        /// <summary>
        /// Modal error box owned by this dialog, with a localized caption.
        /// </summary>
        private void ShowErrorMessage(string msg)
		{
			MessageBox.Show(
                this, 
                msg, 
                TryFindResource("msgboxtextErrorCaption") as string, 
                MessageBoxButton.OK, 
                MessageBoxImage.Error);
		}

		#endregion
	}
}
