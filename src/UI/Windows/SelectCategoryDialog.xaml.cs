/*
 * A WPF dialog that lets the user pick one category from the sorted list supplied by
 * UserSettingsManager. The list box can be preselected by category name through the second
 * constructor. OK closes the dialog with DialogResult true only when an item is selected;
 * otherwise it shows an error box and stays open.
 */
using System.Linq;  

  


namespace AlroVex.SI.UI.Windows {

    public partial class SelectCategoryDialog {

        #region Constructors



        /// <summary>
        /// The class constructor.
        /// </summary>
        public SelectCategoryDialog() {
            InitializeComponent();
        }


        /// <summary>
        /// Creates the dialog with the given category preselected, or the first category if it is not found.
        /// </summary>
        /// <param name="currentCat">The current category.</param>
        public SelectCategoryDialog(string currentCat) {
            InitializeComponent();
            // Matches by exact, case-sensitive name, and the first match in sorted order wins if
            // names repeat.
            var selected = CategorySource.FirstOrDefault(c => c.Name == currentCat);
            // With no match it falls back to the first category; with an empty list both lookups
            // give null and nothing is selected.
            listBoxCategories.SelectedItem = selected ?? CategorySource.FirstOrDefault();

        }


        #endregion





        #region Public properties

      
        /// <summary>
        /// Evaluated on every get, so each constructor lookup reads SortedCategories again.
        /// </summary>
        public System.Collections.Generic.IEnumerable<AlroVex.SI.UI.UserSettings.Category> CategorySource => UI.Classes.UserSettingsManager.SortedCategories;




        #endregion





        #region Windows event handlers

        /// <summary>
        /// Ok handler.
        /// </summary>
        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {

            try {

                // An empty selection throws so that it reaches the same catch and message box as
                // any other failure.
                if (listBoxCategories.SelectedItems.Count != 0) {

                    DialogResult = true;

                    Close();

                } else {

                    throw new System.Exception(TryFindResource("dialogtextSelectCategoryNoCategorySelected") as string);

                }
            } catch (System.Exception ex) {

                ShowErrorMessage(ex.Message);

            }
        }





        /// <summary>
        /// Cancel handler.
        /// </summary>
        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {

            // DialogResult is left unset, so ShowDialog returns false.
            Close();
        }





        /// <summary>
        /// Help handler.
        /// </summary>
        private void commandHelp_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {

            // not implemented
        }

        #endregion





        #region Helper methods

        /// <summary>
        /// The owner is this dialog so the box stays above it.
        /// </summary>
        private void ShowErrorMessage(string msg) => 

          System.Windows.MessageBox.Show(

            this, // Owner window

            msg,

            TryFindResource("msgboxtextErrorCaption") as string,

            System.Windows.MessageBoxButton.OK,

            System.Windows.MessageBoxImage.Error

          );




        #endregion



    }
}
