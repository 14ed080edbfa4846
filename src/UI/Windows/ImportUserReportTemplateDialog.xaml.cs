/*
 * Loads report templates from a file, lists them, and imports the chosen ones into the shared
 * template store. Assigning FileName starts the load: FileNamePropertyChanged picks a reader by
 * file extension, rejects files that need a newer version, and fills UserReportTemplateCollection.
 * The OK command adds each selected template to UserReportTemplateManager.Instance.DataContainer,
 * saves, and closes the dialog with DialogResult true. Errors at either stage are reported in a
 * message box and the dialog stays open.
 */
using Serilog;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Windows
{
    public partial class ImportUserReportTemplateDialog : GeneralPurposeModelDialog
    {

        /// <summary>
        /// The change callback makes setting FileName the trigger for loading; WPF calls it only
        /// when the value actually changes, so assigning the same path again does not reload.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register       
            (
                "FileName",
                typeof(string),
                typeof(ImportUserReportTemplateDialog),
                new UIPropertyMetadata((o, a) => ((ImportUserReportTemplateDialog)o).FileNamePropertyChanged(a))
            );

        public static readonly DependencyProperty UserReportTemplateCollectionProperty =
            DependencyProperty.Register
            (
                "UserReportTemplateCollection",
                typeof(ObservableCollection<UserReportTemplate>),
                typeof(ImportUserReportTemplateDialog),
                new UIPropertyMetadata(null)
            );
        
        public ImportUserReportTemplateDialog()
        {
            InitializeComponent();
        }

        public string FileName
        {
            get => (string)GetValue(FileNameProperty);
            set => SetValue(FileNameProperty, value);
        }

        public ObservableCollection<UserReportTemplate> UserReportTemplateCollection
        {
            get => (ObservableCollection<UserReportTemplate>)GetValue(UserReportTemplateCollectionProperty);
            set => SetValue(UserReportTemplateCollectionProperty, value);
        }

        private void FileNamePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            try
            {
                UserReportTemplateDataContainer importedInstance = null;

                string fileExtension = System.IO.Path.GetExtension(FileName);

                // The case-insensitive match lets either extension be written in any case. A file
                // matching neither resource string raises the wrong-name error before any reading
                // happens.
                if (fileExtension.Equals(TryFindResource("stringUserReportTemplateFileExtension") as string, StringComparison.OrdinalIgnoreCase))
                {
                    importedInstance = UserReportTemplateManager.ReadDataFromXFile(FileName);
                }
                else if (fileExtension.Equals(TryFindResource("stringUserReportTemplate9FileExtension") as string, StringComparison.OrdinalIgnoreCase))
                {
                    importedInstance = UserReportTemplateManager.ReadDataFromFile(FileName);
                }
                else
                {
                    throw new Exception(TryFindResource("msgboxtextUserReportTemplateDataFile_importwrongname") as string);
                }

                // A file is rejected when it declares a minimum version above this program's
                // version, for example MinViableVersion "2.1" against "2.0" gives CompareTo 1,
                // while "2.0" or "1.5" pass. A malformed version string makes the Version
                // constructor throw, which is also caught and shown.
                if (importedInstance != null
                    && importedInstance.MinViableVersion != null
                    && new Version(importedInstance.MinViableVersion).CompareTo(new Version(UserReportTemplateManager.USER_REPORT_VERSION_STRING)) > 0)
                {
                    throw new Exception(string.Format(TryFindResource("msgboxtextUserReportTemplateDataFile_incompatible") as string, importedInstance.MinViableVersion));
                }
                else
                {
                    // Union merges the three lists in site, network, route order and drops items
                    // that are equal under the default comparer.
                    this.UserReportTemplateCollection = new ObservableCollection<UserReportTemplate>
                    (
                        importedInstance.SiteUserReportTemplates.Union(importedInstance.NetworkUserReportTemplates).Union(importedInstance.RouteUserReportTemplates)
                    );

                    if (!this.UserReportTemplateCollection.Any())
                    {
                        throw new Exception(TryFindResource("msgboxtextUserReportTemplateDataFile_importempty") as string);
                    }
                    else
                    {
                        // Preselecting the first entry means OK works at once without the user
                        // picking anything.
                        this.listBoxUserReportTemplates.SelectedIndex = 0;
                        this.listBoxUserReportTemplates.Focus();
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e.Message);
            }
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.listBoxUserReportTemplates.SelectedItems.Count > 0)
                {
                    var userReportTemplateManager = UserReportTemplateManager.Instance.DataContainer;

                    // The wait cursor is always reset in the finally block, including when adding
                    // or saving throws.
                    Mouse.OverrideCursor = Cursors.Wait;
                    using (var enumerator = this.listBoxUserReportTemplates.SelectedItems.OfType<UserReportTemplate>().GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var userReportTemplate = enumerator.Current;

                            // Each template is added with the user's naming suffix setting, cast
                            // from its stored value to the enum.
                            userReportTemplateManager.AddExternalUserReportTemplate
                            (
                                userReportTemplate, 
                                (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option
                            );
                        }
                    }

                    // Saving runs once, after every selected template has been added, and only
                    // then is DialogResult set, which closes the dialog.
                    UserReportTemplateManager.SaveInstanceDataToFile(null);

                    this.DialogResult = true;
                }
                else
                {
                    // With nothing selected this error is shown and the dialog remains open for
                    // another try.
                    throw new Exception(TryFindResource("dialogtextImportUserReportTemplate_NoTemplateSelected") as string);
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult to false closes the dialog without importing or saving
            // anything.
            this.DialogResult = false;
        }

        private void ShowErrorMessage(string msg)
        {
            // The message box is owned by this dialog, so it stays in front of it; the caption
            // text comes from resources.
            MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
