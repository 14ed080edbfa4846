/*
 * Handlers in this part of the roundabout dialog keep the site layout slide panel in step with
 * edits, react to the HCM 2015 capacity model choice, and open the display menu under the view
 * button of the selected tab. Menu items hide, show or toggle the slide panel, and they fit the
 * layout to view whenever they show it. Clicking a leg in the layout makes it the site's current
 * and highlighted leg, then focuses that leg's box in the circulating lanes list. That leg handler
 * is detached from the panel when the dialog unloads.
 */
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    using Data;
    using AlroVex.SI.Graphics.Layout.Site;
    using Button = System.Windows.Controls.Button;
    using ValidatedNumericBox = Controls.ValidatedNumericBox;

    public partial class RoundaboutsDialog : Controls.MasterSiteBasedDialog
    {
        /// <summary>
        /// Adding or deleting a metering item marks the dialog as edited. When a site is loaded, it
        /// also redraws both layout views.
        /// </summary>
        private void selectorroundaboutmetering_SelectableItemsAddDelete(object sender, RoutedEventArgs e)
        {
            DialogEdited = true;
            if (Site != null)
            {
                simpleLayout.Refresh();
                siteLayoutSlidePanel.Refresh();
            }
        }

        private void Radio_Button_USHCM2015_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // PreviewMouseDown fires before Checked, so a user click clears this flag before the
            // Checked handler below reads it.
            outsideModified = false;
        }

        private void Radio_Button_USHCM2015_Checked(object sender, RoutedEventArgs e)
        {
            // Nothing changes until the dialog has been edited. After that, gap acceptance
            // parameters are reset only while outsideModified is still false.
            if (DialogEdited)
            {
                Update_Capacity_Model();

                if (outsideModified == false)
                {
                    Site.ModelSetting.ChangeGapAccCapacityModelParameters();
                }
            }
        }

        private void Hcm_Delay_Formula_Click(object sender, RoutedEventArgs e)
        {
            // Geometric delay exclusion simply mirrors the HCM delay formula flag: applying the
            // formula excludes geometric delay, and clearing the formula includes it again.
            if (Site.SiteModelParameter.Is_hcm_delay_formula_applied)
            {
                Site.SiteModelParameter.Is_geometric_delay_excluded = true;
            }
            else
            {
                Site.SiteModelParameter.Is_geometric_delay_excluded = false;
            }
        }

        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {
            // The base handling runs first, and then the slide panel is redrawn for any data
            // property change, provided a site exists.
            base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);

            if (Site != null)
            {
                siteLayoutSlidePanel.Refresh();
            }
        }
        
        private void layout_LegItemClicked(object sender, LegItemClickedEventArgs e)
        {
        }
        
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// The menu is anchored to the view button of the selected tab, checked in the order
        /// Options, Data, HCM2010, HCM2015, FHWA2000. If none of those tabs is selected, it falls
        /// back to ButtonViewDisplays5, and then the menu opens.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = tabitemOptions.IsSelected ? ButtonViewDisplays :
                                                             tabitemData.IsSelected
                                                                 ? ButtonViewDisplays1
                                                                 : tabitemHCM2010.IsSelected
                                                                     ? ButtonViewDisplays2
                                                                     : tabitemHCM2015.IsSelected
                                                                         ? ButtonViewDisplays3
                                                                         : tabitemFHWA2000.IsSelected
                                                                             ? ButtonViewDisplays4
                                                                             : ButtonViewDisplays5;

            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // This acts as a toggle: a visible panel is hidden, and a hidden one is shown and
            // scaled to fit.
            if (IsSlidePanelVisible)
            {
                siteLayoutSlidePanel.IsSelected = false;
            }
            else
            {
                siteLayoutSlidePanel.IsSelected = true;
                siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
            }
        }

        private void dialog_Unloaded(object sender, RoutedEventArgs e)
        {
            if (siteLayoutSlidePanel != null)
            {
                // Unsubscribing here stops the panel from calling back into this dialog after it
                // unloads.
                siteLayoutSlidePanel.LegItemClicked -= RefreshListBoxSelectionAndLayoutLegSelection;
            }
        }

        private void RefreshListBoxSelectionAndLayoutLegSelection(object sender, LegItemClickedEventArgs e)
        {
            Site.CurrentLeg = e.LegItem.Leg;
            Site.CurrentLeg_ForHighlight = e.LegItem.Leg;

            if (listboxCircLanes != null)
            {
                List<ValidatedNumericBox> numericBoxes = listboxCircLanes.FindChildren<ValidatedNumericBox>(10, 0);
                if (numericBoxes != null)
                {
                    // Each box's DataContext is cast to Leg_roundabout, and the first box whose
                    // Leg matches the clicked leg takes focus. If no box matches, focus is left
                    // unchanged.
                    ValidatedNumericBox legBox = numericBoxes.FirstOrDefault(s => ((Leg_roundabout)s.DataContext).Leg == Site.CurrentLeg);
                    if (legBox != null)
                    {
                        legBox.Focus();
                    }
                }
            }
        }
    }
}
