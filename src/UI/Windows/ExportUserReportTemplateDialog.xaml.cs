/*
 * Lets the user pick user report templates from a list and write the picked ones to a file of
 * their choosing. On load, templates are read from the shared template path, first with
 * ReadDataFromXFile and, if that gives null, with ReadDataFromFile, and their three groups are
 * merged into UserReportTemplateCollection. On OK, the selected items are regrouped by type,
 * renumbered, and saved with UserReportTemplateManager.SaveDataToFile. The dialog stays open only
 * when an error is shown.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace AlroVex.SI.UI.Windows
{
    public partial class ExportUserReportTemplateDialog : GeneralPurposeModelDialog
    {
        public ExportUserReportTemplateDialog() =>
            InitializeComponent();


        /// <summary>
        /// Filled in dialog_Loaded; until then it holds null, the registered default.
        /// </summary>
        public ObservableCollection<UserReportTemplate> UserReportTemplateCollection
        {
            get { return (ObservableCollection<UserReportTemplate>)GetValue(UserReportTemplateCollectionProperty); }
            set { SetValue(UserReportTemplateCollectionProperty, value); }
        }
        public static readonly DependencyProperty UserReportTemplateCollectionProperty =
            DependencyProperty.Register("UserReportTemplateCollection", typeof(ObservableCollection<UserReportTemplate>), typeof(ExportUserReportTemplateDialog), new UIPropertyMetadata(null));


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Query all existing x-file templates.
            UserReportTemplateDataContainer userReportTemplates =
                UserReportTemplateManager.ReadDataFromXFile(UserReportTemplateManager.UserReportTemplateFilePath);

            // Only a null from the x-file reader triggers the second read; a non-null but empty
            // container is used as it is. The merged list holds site templates first, then
            // network, then route, and Union drops any item its equality check sees as a repeat.
            if (userReportTemplates == null)
            {
                // Query all existing user report templates.
                // If no templates existed, an empty container is returned.
                userReportTemplates =
                    UserReportTemplateManager.ReadDataFromFile(UserReportTemplateManager.UserReportTemplateFilePath);
            }

            // Copy all existing user report templates and save them in a UserReportTemplateCollection object.
            UserReportTemplateCollection =
                new ObservableCollection<UserReportTemplate>
                (
                    userReportTemplates.SiteUserReportTemplates.Union(
                    userReportTemplates.NetworkUserReportTemplates).Union(
                    userReportTemplates.RouteUserReportTemplates)
            );

            // Select first user report template.
            if (UserReportTemplateCollection.Any())
            {
                // With the first item selected, OK can act at once; with an empty list nothing is
                // selected and OK reports an error.
                listBoxUserReportTemplates.SelectedIndex = 0;
            }

            listBoxUserReportTemplates.Focus();
        }


        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Validation check - in case there is a bug.
                if (listBoxUserReportTemplates.SelectedItems.Count == 0)
                {
                    // Raised as an exception so the catch below shows the message in an error box;
                    // DialogResult is never set on this path, so the dialog stays open.
                    throw new Exception(TryFindResource("dialogtextImportUserReportTemplate_NoTemplateSelected") as string);
                }

                // Instantiate a UserReportTemplateDataContainer object so as to store the selected user report templates.
                var userReportTemplates = new UserReportTemplateDataContainer();

                // Initialize counters.
                var siteUserReportTemplateCount = 0;
                var networkUserReportTemplateCount = 0;
                var routeUserReportTemplateCount = 0;

                // Instantiate an enumerator of the selected user report templates.
                using (var enumerator = listBoxUserReportTemplates.SelectedItems.OfType<UserReportTemplate>().GetEnumerator())
                {
                    // Loop through each selected templates and add it to an appropriate UserReportTemplateCollection collection.
                    while (enumerator.MoveNext())
                    {
                        UserReportTemplate userReportTemplate = enumerator.Current;
                        var typeOfTemplate = userReportTemplate.TemplateType;
                        // Each type has its own counter, so Position counts from zero within its
                        // group in selection order: a selection of site, route, site gives
                        // positions 0, 0 and 1. A type matching no case is left out of the file.
                        // The Position is written onto the selected objects themselves, the same
                        // ones shown in the list.
                        switch ((enumSIUserReportTemplateTypes)typeOfTemplate)
                        {
                            case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                                userReportTemplates.SiteUserReportTemplates.Add(userReportTemplate);
                                userReportTemplate.Position = siteUserReportTemplateCount++;
                                break;
                            case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                                userReportTemplates.NetworkUserReportTemplates.Add(userReportTemplate);
                                userReportTemplate.Position = networkUserReportTemplateCount++;
                                break;
                            case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                                userReportTemplates.RouteUserReportTemplates.Add(userReportTemplate);
                                userReportTemplate.Position = routeUserReportTemplateCount++;
                                break;
                        }
                    }
                }

                // Prepare a Save dialog.
                var dlgSave = new SaveFileDialog();
                dlgSave.OverwritePrompt = true;
                dlgSave.Filter = TryFindResource("stringExportUserReportTemplateFileDialogFilter") as string;
                dlgSave.Title = TryFindResource("dialogTitleExportUserReportTemplate") as string;

                // A cancelled Save dialog closes this dialog too, with a false result, as no file
                // was written.
                bool saved = dlgSave.ShowDialog() == true;
                if (saved)
                {
                    string exportPathFileName = dlgSave.FileName;

                    // Append file extension if not typed in user.
                    if (Path.GetExtension(exportPathFileName).Equals(
                        TryFindResource("stringUserReportTemplateFileExtension") as string, StringComparison.OrdinalIgnoreCase) == false)
                    {
                        // A name whose extension already equals the resource value, in any letter
                        // case, is kept; any other name, even one with another extension, gets the
                        // resource extension added, so report.old becomes report.old followed by
                        // that extension.
                        exportPathFileName +=
                            TryFindResource("stringUserReportTemplateFileExtension") as string;
                    }

                    // If SaveDataToFile throws, the reset below is skipped and the finally block
                    // restores the cursor instead.
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Save report templates into the file.
                    UserReportTemplateManager.SaveDataToFile(
                        userReportTemplates,
                        exportPathFileName);

                    Mouse.OverrideCursor = null;
                }

                // Setting DialogResult closes the modal dialog: true after a save, false after a
                // cancelled file choice.
                DialogResult = saved;
            }
            catch (Exception exception)
            {
                // A failure from the selection check, the file dialog or the save is reported
                // here, and the dialog stays open for another try.
                ShowErrorMessage(exception.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Closes without writing anything, reporting false to the caller.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) =>
            DialogResult = false;


        /// <summary>
        /// Owned by this dialog so the box stays in front of it.
        /// </summary>
        private void ShowErrorMessage(string msg) =>
            System.Windows.MessageBox.Show(this, msg, (TryFindResource("msgboxtextErrorCaption") as string), MessageBoxButton.OK, MessageBoxImage.Error);
    }
}
