/*
 * Shows the suggested category names from user settings as a list and accepts OK only when at
 * least one is selected. The constructor wraps each suggested name in a Category and puts the list
 * into the CategoriesToImport dependency property before the XAML is loaded. The OK handler checks
 * the list box selection. It either closes the dialog with DialogResult true or shows a localized
 * error in a message box and leaves the dialog open.
 */
namespace AlroVex.SI.UI.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.UserSettings;
    using AlroVex.SI.UI.Controls;

    /// <summary>Add suggested categories dialog.</summary>
    public partial class AddSuggestedCategoriesDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Built once in the constructor, one Category per suggested name, in settings order; the
        /// same list instance is assigned to CategoriesToImport.
        /// </summary>
        private List<Category> CategoriesResource;

        public AddSuggestedCategoriesDialog()
        {
            CategoriesResource = new List<Category>();
            foreach (string item in UserSettingsManager.SuggestedCategories)
            {
                Category CatInstance = new Category { Name = item };
                CategoriesResource.Add(CatInstance);
            }
            // Assigned before InitializeComponent, so the value is already set when the XAML
            // elements are created.
            CategoriesToImport = CategoriesResource;
            InitializeComponent();
        }

        public IEnumerable<Category> CategoriesToImport
        {
            get { return (IEnumerable<Category>)GetValue(CategoriesToImportProperty); }
            set { SetValue(CategoriesToImportProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CategoriesToImport. This enables
        // animation, styling, binding, etc...
        public static readonly DependencyProperty CategoriesToImportProperty = DependencyProperty.Register
        (
            "CategoriesToImport",
             typeof(IEnumerable<Category>),
            typeof(ImportFromProjectDialog),
            new UIPropertyMetadata(null)
        );

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With no selection, the resource text is thrown, caught below and shown, and the
                // dialog stays open; one or more selected items close it with DialogResult true.
                switch (listBoxCategories.SelectedItems.Count)
                {
                    case 0:
                        throw new Exception(TryFindResource("dialogtextAddSuggestedNoCategorySelected") as string);
                    default:
                        DialogResult = true;
                        Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
                return;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void commandHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void ShowErrorMessage(string msg)
        {
            // The dialog is passed as owner, so the message box appears over it; caption and text
            // both come from resource lookups.
            MessageBox.Show
            (
                this,
                msg,
                TryFindResource("msgboxtextErrorCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Error
            );
        }
    }
}
