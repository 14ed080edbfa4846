using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using Serilog;
using EVMEVIK;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow
    {
		/// <summary>
		/// Returns true only when the outer try block runs to its end; error statuses from the file
		/// manager and exceptions from the save itself are reported and return false.
		/// </summary>
		private async Task<bool> ProjectSaveAsync(string filename)
		{
			bool isSaveOK = false;

			SIProjectDB projectContext = null;
			string previousProjectName = null,
				currentProjectName = null,
				projectTempFilePath = null;
			ProgressWindow saveProgressWindow = null;

			// If the resource is missing, the extension is null and the OrdinalIgnoreCase
			// comparison below throws before the progress window is shown.
			string projectFileExtension = TryFindResource("stringProjectFileExtension") as string;
			projectContext = ProjectContext;

			// The case-insensitive comparison keeps "x.EXT" from becoming "x.EXT.ext" when the
			// resource holds ".ext".
			if (!Path.GetExtension(filename).Equals(projectFileExtension, StringComparison.OrdinalIgnoreCase))
			{
				filename += projectFileExtension;
			}

			previousProjectName = Project.Name;
			currentProjectName = Path.GetFileNameWithoutExtension(filename);

			// Nothing in this method sets it, so the temp-file cleanup in the finally block never
			// runs.
			projectTempFilePath = null; //Required in the "finally" part after saving

			saveProgressWindow = new()
			{
				Title = System.Windows.Application.Current.TryFindResource("dialogtextProgressTitle_SavingProjectFile") as string,
				progressBar = { IsIndeterminate = true },
				Text = System.Windows.Application.Current.TryFindResource("dialogtextProgressText_SavingProjectFile") as string,
				HideCloseButton = true,
				Owner = this
			};
			saveProgressWindow.Show();

			try
			{
				ApplicationStatus = (int)enumApplicationStatus.Busy;

				//Log the action, and update the status bar
				ApplicationStatusText = string.Format(System.Windows.Application.Current.TryFindResource("stringSaveAsProjectTemplate") as string, filename);

				foreach (Site site in Project.AllSites)
				{
					site.IsNewCreated = false;

					if (site.IsModified)
					{
						//Project was modified, needs to update modification date and modification user. 
						//(Geometry, Demand Flows, Intergreens, and Sources)
						site.UpdateModifiedInfo();
						site.IsModified = false;
					}
				}

				foreach (Network network in Project.AllNetworks)
				{
					network.IsNewCreated = false;

					if (network.IsModified)
					{
						//Project was modified, needs to update modification date and modification user
						//(Info and Missing Infratructure)
						network.UpdateModifiedInfo();
						network.IsModified = false;
					}

					foreach (AssignScheme assignScheme in network.AssignSchemeFolders.SelectMany(f => f.AssignSchemes))
					{
						if (assignScheme.IsModified)
						{
							//Project was modified, needs to update modification date and modification user
							//(Analysis assumptions)
							assignScheme.UpdateModifiedInfo();
							assignScheme.IsModified = false;
						}
					}
				}

				if (previousProjectName != currentProjectName)
				{
					//The file has been renamed, use the new name for the project
					Project.Name = currentProjectName;
				}

				Project.UpdateModifiedInfo();
				Project.IsNewCreated = false;
				bool isFileSaved = false;

				try
				{
					//Save the project file
					SaveResult saveResult = null;
					// The file is written off the UI thread so the progress window keeps
					// repainting. Exceptions are logged inside the task, which leaves saveResult
					// null; a null result counts as a failed save.
					await Task.Run(() =>
					{
						try
						{
							// projectContext is a local copy of the property, so the background
							// thread never reads ProjectContext itself.
							saveResult = ProjectFileManager.SaveProjectFile(projectContext, filename);
						}
						catch (Exception ex)
						{
							Log.Error(ex, "Error occurred while saving project file.");
						}
					});

					if (saveResult != null && saveResult.Status == SaveStatus.Error)
					{
						//Project file save error
						Log.Error("Error occurred while saving project file: {Message}", saveResult.Message);
						MessageBox.Show(TryFindResource("stringSavingProjectFailed") as string, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
					}
					else if (saveResult != null && saveResult.Status == SaveStatus.ReadOnlyError)
					{
						//Project file save conflict
						Log.Warning("Project file save conflict: {Message}", saveResult.Message);
						MessageBox.Show(TryFindResource("stringSavingProjectFailed") as string, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
					}
					else if (saveResult != null)
					{
						isFileSaved = true;
						Log.Information("Project file saved successfully: {Filename}", filename);
					}
					else
					{
						MessageBox.Show(TryFindResource("stringSavingProjectFailed") as string, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
				catch (Exception ex)
				{
					Log.Error(ex, "Error occurred while saving project file.");
					showErrorMessage(string.Format(TryFindResource("stringFormatProjectFileReadonlyMsg") as string, filename));
				}

				if (!isFileSaved)
				{
					if (previousProjectName != currentProjectName)
					{
						Project.Name = previousProjectName;
					}
					return false;
				}

				try
				{
					// The full path is compared as entered, so changing only the case of the path
					// counts as a new file name.
					if (ProjectFileName != filename)
					{
						//The file has been saved under a new filename, so the ProjectFileFullPath property has changed: 
						//this is needed for the creation of reduced test files, because there we need the full path 
						//to the previous file
						ProjectFileName = filename;
						Project.OriginalProjectFileFullPath = filename;
					}

					//Update the Recent Menu
					UserSettingsManager.AddFileToMRUList(filename);
				}
				catch
				{
				}

				// The context is cleared only after the file has been written, so the window no longer
				// shows unsaved changes.
				projectContext.IsModified = false;

				if (_isNewProject)
				{
					//New, not previously saved project
					_isNewProject = false;
				}

				try
				{
					Project.DebugFolderPath = Path.GetDirectoryName(filename);

					//Update the main window's title bar
					RefreshWindowTitle();
				}
				catch
				{
				}

				isSaveOK = true;
			}
			catch (Exception ex)
			{
				isSaveOK = false;
				try
				{
					// Setting the window to null stops the finally block from closing it a second
					// time.
					saveProgressWindow.Close();
					saveProgressWindow = null;
				}
				catch
				{
				}

				AggregateException aggregateException = ex as AggregateException;
				showErrorMessage(aggregateException == null ? ex.Message : SIApp.GetAggregateExceptionMessage(aggregateException));

				// Only the name is rolled back. The modified flags cleared on sites, networks and
				// schemes stay cleared.
				if (previousProjectName != currentProjectName)
				{
					//Reset the title
					Project.Name = previousProjectName;
					// The project is marked dirty again so the rename that was undone is still
					// offered for saving.
					projectContext.IsModified = true;
				}
			}
			finally
			{
				try
				{
					saveProgressWindow?.Close();
				}
				catch
				{
				}

				if(!string.IsNullOrEmpty(projectTempFilePath)) TempFilesManager.DeleteTransitoryTempFile(projectTempFilePath);
				// This runs on every path, success or failure, and returns the status set at the
				// start of the save.
				ApplicationStatus = (int)enumApplicationStatus.Ready;
			}

			return isSaveOK;
		}

		private async void ProjectNewAsync()
		{
			//Check whether the current project needs to be saved
			bool isSaveOk = await ProjectSavePrompt();
			// False means the user declined or saving failed; the current project stays open and
			// the site ribbon tab is selected again.
			if (!isSaveOk)
			{
				//The user does not want to save it, or something went wrong, make sure the tree panel is still properly set up
				ribbonTabSite.IsSelected = true;
				return;
			}

			ProjectNew();
		}
    }
}
