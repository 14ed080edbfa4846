/*
 * Gives the intersection dialog its category suggestions, its tip panel toggles, its leg geometry
 * buttons and a lookup from property names to numeric data item keys. As the user types in the
 * category text box, KeyUp gathers prefix matches from the site's category list and the stored
 * user categories. It binds them, sorted, to a list box inside a popup, and picking one writes it
 * to the site's category. The combo box variant draws only on the site list and opens its own
 * drop-down instead. The leg buttons set the selected leg's geometry and then run the shared
 * geometry-changed handler.
 */
using System.Linq;

namespace AlroVex.SI.UI.Windows {
    
    
    /// <summary>
    /// IntersectionDialog
    /// </summary>
    public partial class IntersectionDialog : AlroVex.SI.UI.Controls.MasterSiteBasedDialog, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// GetNumericDataItem
        /// </summary>
        private string GetNumericDataItem(string propertyName) {
            // Plain string switch, so matching is exact and case-sensitive. The two named
            // adjustment and factor properties return the same empty string as any unlisted name,
            // so a caller cannot tell them apart by the result.
            switch (propertyName) {
                case "Driver_population_adjustment":
                    return "";
                case "Area_type_factor":
                    return "";
                case "Approach_distance":
                    return "numericdataitem_approach_travel_distance_veh";
                case "Exit_distance":
                    return "numericdataitem_exit_travel_distance_veh";
                case "Extra_bunching":
                    return "numericdataitem_extra_bunching";
                case "Median_width":
                    return "numericdataitem_median_width";
                default:
                    return "";
            }
        }
        
        /// <summary>
        /// togglebuttontips_Checked
        /// </summary>
        private void togglebuttontips_Checked(object sender, System.Windows.RoutedEventArgs e) {
            // Each toggle button drives one tip border; the first pair works on dialogtips_bd and
            // the second pair on dialogtips1_bd.
            this.dialogtips_bd.Visibility = System.Windows.Visibility.Visible;
        }
        
        /// <summary>
        /// togglebuttontips_Unchecked
        /// </summary>
        private void togglebuttontips_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            // Hidden, not Collapsed, so the border keeps its layout space and the controls around
            // it do not move when the tips are turned off.
            this.dialogtips_bd.Visibility = System.Windows.Visibility.Hidden;
        }
        
        /// <summary>
        /// togglebuttontips1_Checked
        /// </summary>
        private void togglebuttontips1_Checked(object sender, System.Windows.RoutedEventArgs e) {
            this.dialogtips1_bd.Visibility = System.Windows.Visibility.Visible;
        }
        
        /// <summary>
        /// togglebuttontips1_Unchecked
        /// </summary>
        private void togglebuttontips1_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            this.dialogtips1_bd.Visibility = System.Windows.Visibility.Hidden;
        }
        
        /// <summary>
        /// textboxSiteName_TextChanged
        /// </summary>
        private void textboxSiteName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            // A new name is an edit: OK and Apply copy the box to the site's name.
            DialogEdited = true;
        }
        
        /// <summary>
        /// selectorIntersection_MouseRightButtonUp
        /// </summary>
        private void selectorIntersection_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        }
        
        /// <summary>
        /// SelectorLeg_NoLeg_Clicked
        /// </summary>
        private void SelectorLeg_NoLeg_Clicked(object sender, System.Windows.RoutedEventArgs e) {
            // The handlers below share one pattern: they act only when the selected item is a Leg,
            // so a click with nothing selected, or with a non-Leg item, changes nothing; a geometry
            // set marks the dialog edited, so OK writes it, and redraws the layout.
            AlroVex.SI.Data.Leg l = (this.selectorIntersection.SelectedItem as AlroVex.SI.Data.Leg);
            if ((l != null)) {
                l.LegGeometry = (int)AlroVex.SI.Resources.enumEditLegGeometry.EditNoLeg;
                this.selectorIntersection_IntersectionGeometryChanged(sender, e);
            }
        }
        
        /// <summary>
        /// SelectorLeg_OneWayApproach_Clicked
        /// </summary>
        private void SelectorLeg_OneWayApproach_Clicked(object sender, System.Windows.RoutedEventArgs e) {
            AlroVex.SI.Data.Leg l = (this.selectorIntersection.SelectedItem as AlroVex.SI.Data.Leg);
            if ((l != null)) {
                l.LegGeometry = (int)AlroVex.SI.Resources.enumEditLegGeometry.EditOneWayApproachLeg;
                this.selectorIntersection_IntersectionGeometryChanged(sender, e);
            }
        }
        
        /// <summary>
        /// SelectorLeg_OneWayExit_Clicked
        /// </summary>
        private void SelectorLeg_OneWayExit_Clicked(object sender, System.Windows.RoutedEventArgs e) {
            AlroVex.SI.Data.Leg l = (this.selectorIntersection.SelectedItem as AlroVex.SI.Data.Leg);
            if ((l != null)) {
                l.LegGeometry = (int)AlroVex.SI.Resources.enumEditLegGeometry.EditOneWayExitLeg;
                this.selectorIntersection_IntersectionGeometryChanged(sender, e);
            }
        }
        
        /// <summary>
        /// SelectorLeg_TwoWayLeg_Clicked
        /// </summary>
        private void SelectorLeg_TwoWayLeg_Clicked(object sender, System.Windows.RoutedEventArgs e) {
            AlroVex.SI.Data.Leg l = (this.selectorIntersection.SelectedItem as AlroVex.SI.Data.Leg);
            if ((l != null)) {
                l.LegGeometry = (int)AlroVex.SI.Resources.enumEditLegGeometry.EditTwoWayLeg;
                this.selectorIntersection_IntersectionGeometryChanged(sender, e);
            }
        }
        
        /// <summary>
        /// lbSuggestion_SelectionChanged
        /// </summary>
        private void lbSuggestion_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // KeyUp sets ItemsSource to null when nothing matches, and this handler also fires on
            // that change, so a missing source is ignored.
            if ((this.lbSuggestion.ItemsSource != null)) {
                // KeyUp resets SelectedIndex to -1 after each rebind, which raises this event with
                // no item; only a real pick gets past this check.
                if ((this.lbSuggestion.SelectedIndex != -1)) {
                    // Items are plain strings from KeyUp, so ToString yields the category name
                    // itself.
                    this.Site.Category = this.lbSuggestion.SelectedItem.ToString();
                    this.popupSuggestion.IsOpen = false;
                    // Only ever sets the flag to true; selecting a suggestion never clears an edit
                    // made earlier.
                    if ( ! this.DialogEdited) {
                        this.DialogEdited = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// txtBoxCategory_KeyUp
        /// </summary>
        private void txtBoxCategory_KeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            // Every key release rebuilds the list from scratch, so suggestions always reflect the
            // full current text.
            string SearchFilter = this.txtBoxCategory.Text;
            System.Collections.Generic.List<string> SuggestionList = new System.Collections.Generic.List<string>();
            SuggestionList.Clear();
            // Returns only when both sources are empty; if either has entries the loops run, and a
            // blank box still yields no suggestions.
            if ( ! this.SiteCategoryList.Any() && ! AlroVex.SI.UI.Classes.UserSettingsManager.SortedCategories.Any()) {
                return;
            }
            foreach (string cat in this.SiteCategoryList) {
                // With empty or whitespace-only text every category is skipped, so the list stays
                // empty and the else branch below closes the popup.
                if (string.IsNullOrEmpty(this.txtBoxCategory.Text)) {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(this.txtBoxCategory.Text)) {
                    continue;
                }
                // Case-insensitive prefix match made by upper-casing both sides. For example,
                // typing "re" gives "RE", which matches both "Residential" and "RURAL ROAD" is not
                // matched, but "RETAIL" is.
                if (cat.ToUpper().StartsWith(SearchFilter.ToUpper())) {
                    SuggestionList.Add(cat);
                }
            }
            // Stored user categories are matched on their Name in the same way and added to the
            // same list. A name found in both sources is added twice.
            foreach (AlroVex.SI.UI.UserSettings.Category cat in AlroVex.SI.UI.Classes.UserSettingsManager.SortedCategories) {
                if (string.IsNullOrEmpty(this.txtBoxCategory.Text)) {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(this.txtBoxCategory.Text)) {
                    continue;
                }
                if (cat.Name.ToUpper().StartsWith(SearchFilter.ToUpper())) {
                    SuggestionList.Add(cat.Name);
                }
            }
            if (SuggestionList.Count > 0) {
                // The ordering is deferred, so the list box enumerates the sorted names when it
                // reads the source. The sort uses the default string comparer.
                this.lbSuggestion.ItemsSource = SuggestionList.OrderBy((i) => {
                    return i;
                });
                // Clears any leftover selection so the selection handler does not write a category
                // just because the list was rebound.
                this.lbSuggestion.SelectedIndex = -1;
                this.popupSuggestion.IsOpen = true;
            } else {
                // Clearing the source closes the popup with no stale suggestions left in it.
                this.lbSuggestion.ItemsSource = null;
                this.popupSuggestion.IsOpen = false;
            }
        }
        
        /// <summary>
        /// txtBoxCategory_LostFocus
        /// </summary>
        private void txtBoxCategory_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            // The popup closes whenever the box loses focus, and the base dialog's quick-input
            // focus handling still runs after it.
            this.popupSuggestion.IsOpen = false;
            base.QuickInputTarget_LostFocus(sender, e);
        }
        
        /// <summary>
        /// comboboxCategory_KeyUp
        /// </summary>
        private void comboboxCategory_KeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            // Combo box counterpart of the text box search. It draws only on SiteCategoryList and
            // binds matches straight to the combo's own items.
            string SearchFilter = this.comboboxCategory.Text;
            System.Collections.Generic.List<string> SuggestionList = new System.Collections.Generic.List<string>();
            SuggestionList.Clear();
            // Unlike the text box search, this one returns as soon as the site list is empty;
            // stored user categories are not consulted here.
            if ( ! this.SiteCategoryList.Any()) {
                return;
            }
            foreach (string cat in this.SiteCategoryList) {
                if (string.IsNullOrEmpty(this.comboboxCategory.Text)) {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(this.comboboxCategory.Text)) {
                    continue;
                }
                // Ordinal, case-sensitive prefix test with no upper-casing, so "re" does not match
                // "Residential" here, although the text box search would.
                if (cat.StartsWith(SearchFilter)) {
                    SuggestionList.Add(cat);
                }
            }
            if (SuggestionList.Count > 0) {
                // The sorted matches replace the combo's items, so its drop-down lists only the
                // current matches.
                this.comboboxCategory.ItemsSource = SuggestionList.OrderBy((i) => {
                    return i;
                });
            } else {
                this.comboboxCategory.ItemsSource = null;
            }
            // Opens the drop-down only when the rebound items are non-empty, so a key press with
            // no matches also closes it.
            if ((this.comboboxCategory.Items.Count > 0)) {
                this.comboboxCategory.IsDropDownOpen = true;
            } else {
                this.comboboxCategory.IsDropDownOpen = false;
            }
        }
    }
}
