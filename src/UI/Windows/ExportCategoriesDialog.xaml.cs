using Microsoft.Win32;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ExportCategoriesDialog.xaml
    /// </summary>

    public partial class ExportCategoriesDialog : GeneralPurposeModelDialog
    {
        private List<Category>? _categoryList;

        /// <summary>
        /// The list is built once on first read and reused, so later changes to the saved
        /// categories do not show while this dialog is open.
        /// </summary>
        public List<Category>? CategorySource => _categoryList ??= UserSettingsManager.SortedCategories.ToList();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCategoriesDialog"/> class.
        /// </summary>
        public ExportCategoriesDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Handles the Executed event of the commandOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFileDialog dlg;
            bool? result;
            string filename;
            CategoriesSerializationContainer userCategories;
            int newPosition;

            try
            {
                // Throwing with the resource text sends an empty selection to the shared error box
                // in the catch.
                if (listboxCategory.SelectedItems.Count == 0)
                {
                    throw new Exception(TryFindResource("dialogtextExportCategories_NoCategorySelected") as string);
                }

                // Configure save file dialog box
                dlg = new SaveFileDialog
                {
                    // Configure the options of the dialog
                    OverwritePrompt = true,
                    Filter = TryFindResource("stringExportUserCategoryFileDialogFilter") as string,
                    Title = TryFindResource("dialogTitleExportCategories") as System.String
                };

                // Show save file dialog box
                result = dlg.ShowDialog();

                // Process save file dialog box results
                if (!result.GetValueOrDefault())
                {
                    // No file was selected
                    DialogResult = false;
                    // Cancelling the file picker closes this dialog too, with a false result, as
                    // no file was written.
                    return;
                }

                // Save document
                filename = dlg.FileName;

                // Set the extension
                if (!Path.GetExtension(filename).Equals(TryFindResource("stringUserCategoryFileExtension") as System.String, StringComparison.OrdinalIgnoreCase))
                {
                    // Append the extension if it is missing
                    filename += TryFindResource("stringUserCategoryFileExtension") as System.String;
                }

                // The wait cursor is cleared again in finally, so a failed write cannot leave it
                // stuck.
                Mouse.OverrideCursor = Cursors.Wait;

                userCategories = new CategoriesSerializationContainer();
                newPosition = 0;

                // Sorting by the old position keeps the saved order, while exported positions
                // restart at 0 with no gaps; picking old positions 2, 5 and 9 writes 0, 1 and 2.
                foreach (Category? category in listboxCategory.SelectedItems.OfType<Category>().OrderBy(o => o.Position))
                {
                    // Only the name and new position are carried into the copy, so the saved
                    // categories themselves are never renumbered.
                    Category newCategory = new()
                    {
                        Name = category?.Name,
                        Position = newPosition++
                    };

                    userCategories.Categories.Add(newCategory);
                }

                // Both version strings go into the file with the categories, so a reader can check
                // compatibility before loading.
                userCategories.VersionString = UserSettingsManager.USER_CATEGORY_VERSION_STRING;
                userCategories.MinViableVersion = UserSettingsManager.USER_CATEGORY_MIN_VIABLE_VERSION_STRING;

                // File.Create replaces an existing file, which the save dialog has already asked
                // about through OverwritePrompt.
                using (FileStream fs = File.Create(filename))
                using (Utf8JsonWriter writer = new(fs))
                {
                    JsonSerializer.Serialize(writer, userCategories, JsonHelper.JsonSerializerOptions);
                }

                Mouse.OverrideCursor = null;

                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any failure, including an empty selection or a write error, is shown here and
                // leaves the dialog open for another try.
                ShowErrorMessage(ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Handles the Executed event of the commandCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ShowErrorMessage(string msg)
        {
            System.Windows.MessageBox.Show(this,
                msg,
                TryFindResource("msgboxtextErrorCaption") as System.String,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }
}
