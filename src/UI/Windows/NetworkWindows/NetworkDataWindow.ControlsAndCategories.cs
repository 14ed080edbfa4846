/*
 * Event handlers for the network data dialog: showing and hiding the tips panel, marking the
 * dialog as edited when selections change, and managing the network's category. Text typed into
 * txtBoxCategory is matched by prefix against NetworkCategoryList and the user's saved categories,
 * and the matches fill a suggestion popup whose selection is written into Network.Category. A
 * routed command saves the typed text as a new user category through UserSettingsManager. The peak
 * flow period label and note are rebuilt whenever the bound value is pushed to its source,
 * flagging sites whose period differs from the network's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkDataWindow : MasterNetworkBasedDialog
    {
        #region Controls event handlers
        #region Dialog tips
        /// <summary>
        /// Show tips region
        /// </summary>
        private void togglebuttontips1_Checked ( object sender, RoutedEventArgs e )
        {
            dialogtips1_bd.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hide tips region
        /// </summary>
        private void togglebuttontips1_Unchecked ( object sender, RoutedEventArgs e )
        {
            // Hidden keeps the border's layout space, unlike Collapsed, so the surrounding layout
            // does not shift when tips are toggled.
            dialogtips1_bd.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Combo boxes and lists
        private void cboLOSMethod_SelectionChanged ( object sender, SelectionChangedEventArgs e )
        {
            // A selection with nothing removed, such as the first one made, does not count as an
            // edit; only a change away from an earlier item sets DialogEdited.
            if ( e.RemovedItems.Count > 0 && !DialogEdited )
                DialogEdited = true;
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only while the combo box holds keyboard focus, picking the item at index 1 moves
            // focus on to the next control.
            if ((sender as System.Windows.Controls.ComboBox).IsKeyboardFocusWithin && (sender as System.Windows.Controls.ComboBox).SelectedIndex == 1)
            {
                (sender as System.Windows.Controls.ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        #endregion

        #region Dialog
        /// <summary>
        /// Initialise dialog
        /// </summary>
        private void dialog_Loaded( object sender, RoutedEventArgs e )
        {
            // Assumes the control template defines a Grid named rootGrid with at least two
            // columns; if it does not, FindName returns null or the indexing fails and this
            // throws.
            Grid rootGrid = (Grid)Template.FindName( "rootGrid", this );
            // The first column takes all remaining width and the second is fixed at 5 pixels.
            rootGrid.ColumnDefinitions[0].Width = new GridLength( 1, GridUnitType.Star );
            rootGrid.ColumnDefinitions[1].Width = new GridLength( 5, GridUnitType.Pixel );

            // Plato Dispersion Check Box -> Dispersion is not applied to output maps nor to a single run. Always collapsed.
            chkApplyPlatoonDispersion.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region UserSettingsManager
        private void btnSelectCategory_Click ( object sender, RoutedEventArgs e )
        {
            SelectCategoryDialog SelectCategory = new SelectCategoryDialog();
            
            //set dialog owner
            SelectCategory.Owner = this;

            // ShowDialog returns a nullable bool, so a cancel or close (false or null) leaves the
            // category unchanged.
            bool? result = SelectCategory.ShowDialog();

            if ( result == true )
            {
                // The pattern match also skips the update when no category is selected.
                if ( SelectCategory.listBoxCategories.SelectedItem is Category category )
                {
                    //set category
                    Network.Category = category.Name;
                    if ( !DialogEdited )
                        DialogEdited = true;
                }
            }

        }

        #endregion
        #endregion

        private void lbSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting ItemsSource to null or SelectedIndex to -1 in txtBoxCategory_KeyUp also
            // raises this handler; the guard ignores those resets so only a real pick writes the
            // category and closes the popup.
            if (lbSuggestion.ItemsSource != null && lbSuggestion.SelectedIndex != -1)
            {
                Network.Category = lbSuggestion.SelectedItem.ToString();
                popupSuggestion.IsOpen = false;
                if (!DialogEdited)
                    DialogEdited = true;
            }
        }

        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a Movement_class binds the efficiency parameters to the network itself,
            // while a Network_mc binds them to that entry; any other item leaves the DataContext
            // as it was.
            if ((listboxMC.SelectedItem as Movement_class) is Movement_class)
            {
                efficiencyParametersGroupBox.DataContext = Network;
            }
            else if ((listboxMC.SelectedItem as Network_mc) is Network_mc)
            {
                efficiencyParametersGroupBox.DataContext = listboxMC.SelectedItem as Network_mc;
            }
        }

        private void txtBoxCategory_KeyUp(object sender, KeyEventArgs e)
        {
            string text = txtBoxCategory.Text;

            List<string> Category = new List<string>();
            Category.Clear();

            // When both sources are empty nothing below runs, so the popup keeps whatever state
            // the previous key left.
            if (NetworkCategoryList.Any() || UserSettingsManager.SortedCategories.Any())
            {
                foreach (var s in NetworkCategoryList)
                {
                    // Blank or whitespace text adds no matches, which closes the popup; otherwise
                    // matching is a case-insensitive prefix test, so "ru" matches "Rural". A name
                    // present in both sources is listed twice.
                    if (!string.IsNullOrEmpty(txtBoxCategory.Text) && !string.IsNullOrWhiteSpace(txtBoxCategory.Text))
                        if (s.ToUpper().StartsWith(text.ToUpper()))
                            Category.Add(s);
                }

                foreach (Category c in UserSettingsManager.SortedCategories)
                {
                    if (!string.IsNullOrEmpty(txtBoxCategory.Text) && !string.IsNullOrWhiteSpace(txtBoxCategory.Text))
                        if (c.Name.ToUpper().StartsWith(text.ToUpper()))
                            Category.Add(c.Name);
                }

                if (Category.Count > 0)
                {
                    // Resetting SelectedIndex means no item starts selected, so
                    // lbSuggestion_SelectionChanged does not write a category until the user picks
                    // one.
                    lbSuggestion.ItemsSource = Category.OrderBy(i => i);
                    lbSuggestion.SelectedIndex = -1;
                    popupSuggestion.IsOpen = true;
                }
                else
                {
                    lbSuggestion.ItemsSource = null;
                    popupSuggestion.IsOpen = false;
                }
            }
        }

        private void commandAddCategory_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The check against saved names is case-sensitive, so "rural" can be added beside
            // "Rural"; the button is dimmed to 0.4 opacity whenever the command is disabled.
            if (txtBoxCategory.Text != "" && !UserSettingsManager.SortedCategories.Select(s => s.Name).Contains(txtBoxCategory.Text))
            {
                e.CanExecute = true;
                btnAddCategory.Opacity = 1.0;
            }
            else
            {
                e.CanExecute = false;
                btnAddCategory.Opacity = 0.4;
            }
        }

        private void commandAddCategory_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Obtain user categories
            List<Category> Categories = new List<Category>( UserSettingsManager.SortedCategories );

            // Add a user category
            Category userCategory = new Category( )
            {
                Name = txtBoxCategory.Text,
                Position = Categories.Count
            };

            // The saved categories are copied into a new list before appending; Position equals
            // the previous count, so with three saved categories the new one gets Position 3 and
            // goes last.
            Categories.Add( userCategory );

            // Update user cateogory
            UserSettingsManager.UpdateCategories( Categories );
        }



        /// <summary>
        /// Clears and rebuilds both text blocks each time, so repeated calls never stack extra
        /// asterisks; the red marker and the extra note are added only when some site with a
        /// non-null Site has a peak flow period different from the network's.
        /// </summary>
        private void RefreshDialogTextAndNote()
        {
            if (Network != null)
            {
                textBlockPeakFlowPeriod.Inlines.Clear();
                textBlockNoteNetworkOrerrideSiteData.Inlines.Clear();

                textBlockPeakFlowPeriod.Inlines.Add(new Run(TryFindResource("numericdataitem_peak_flow_period") as string));
                textBlockNoteNetworkOrerrideSiteData.Inlines.Add(new Run(TryFindResource("dialogtextNetworkDataNetworkParametersThatOverrideSiteDataNote") as string));

                if (Network.NetworkSites.Where(ns => ns.Site != null).Any(ns => ns.Site.Peakflowperiod != Network.Peakflowperiod))
                {
                    textBlockPeakFlowPeriod.Inlines.Add(new Run("*") { Foreground = System.Windows.Media.Brushes.Red });

                    textBlockNoteNetworkOrerrideSiteData.Inlines.Add(new LineBreak());
                    textBlockNoteNetworkOrerrideSiteData.Inlines.Add(new Run("*") { Foreground = System.Windows.Media.Brushes.Red });
                    textBlockNoteNetworkOrerrideSiteData.Inlines.Add(new Run(" "));
                    textBlockNoteNetworkOrerrideSiteData.Inlines.Add(new Run(TryFindResource("dialogtextNetworkDataPeakFlowPeriodDifferenceNote") as string));
                }
            }
        }

        /// <summary>
        /// Re-evaluates the mismatch marker after an edited peak flow period is written back to the
        /// source.
        /// </summary>
        private void validateNumericBoxPeakFlowPeriod_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            RefreshDialogTextAndNote();
        }
    }
}
