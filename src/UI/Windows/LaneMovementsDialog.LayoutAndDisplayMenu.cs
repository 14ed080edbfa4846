/*
 * Handles the lane movements dialog's layout and display menu. It re-runs the lane highlight after
 * data property updates, widens the dialog to screen width, makes a clicked lane on the layout the
 * site's current lane, and steps the lane selection with the mouse wheel. It also opens the
 * display menu and shows or hides the site layout slide panel.
 */
namespace AlroVex.SI.UI.Windows
{
    // Packages
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    // MIMEVIA Intersection packages
    using AlroVex.SI.Data;
    using AlroVex.SI.Graphics.Layout.Site;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Extension;

    public partial class LaneMovementsDialog : MasterSiteBasedDialog
    {
        #region Methods

        #region Generic event handlers for data property and ExpandedContent updates

        /// <summary>
        /// Maps a property name to a numeric data item key; any name other than the blockage
        /// calibration factor gives an empty string.
        /// </summary>
        private string GetNumericDataItem(string propertyName)
        {
            switch (propertyName)
            {
                case "Lane_blockage_calib_factor":
                    return @"numericdataitem_lane_mov_blockage_calib_factor";

                default:
                    return "";
            }
        }

        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {
            // The base update runs first, and the highlight is refreshed only once a site is
            // loaded.
            base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);
            if (Site!=null) RefreshLaneMovementsForHighlight();
        }

        #endregion

        #region Layout functions

        private void layoutExpand_Clicked(object sender, RoutedEventArgs e)
        {
            // This is the default size for an 'expanded' dialog
            var screen = GetDialogScreen();
            var bounds = screen.Bounds;
            Left = bounds.Left;
            // Shifts the dialog up only when its bottom edge would fall below the working area,
            // keeping its height unchanged.
            if (Top + Height > screen.WorkingArea.Bottom) Top = screen.WorkingArea.Bottom - Height;
            // The width never goes below 1300; a 1280-wide working area still gives 1300.
            var width = Math.Max(screen.WorkingArea.Width, (double)1300);
            Width = width;
            MinWidth = 1300;
            RefreshLaneMovementsForHighlight();
            this.ResizeMode = ResizeMode.CanResize;
            this.HideMinimizeAndMaximizeButtons();
            // Passes the current leg through the data update path, which refreshes the highlight
            // again; Site must be set here.
            DataPropertyUpdated("Leg", Site!.CurrentLeg, "CurrentLegItem");
        }

        private void Layout_ContextMenuOpening(object? sender, ContextMenuEventArgs e)
        {
            return;
        }

        private void Layout_LegItemClicked(object? sender, LegItemClickedEventArgs e)
        {
            switch (e.LegItem)
            {
                // Only lane items are acted on, and only when a site is loaded; other leg items
                // are ignored.
                case Leg_item item when Site != null && item.IsLane:
                    // The leg is made current before its item, so the item is set on the leg it
                    // belongs to.
                    Site.CurrentLeg = e.LegItem.Leg;
                    Site.CurrentLeg.CurrentLegItem = item;
                    return;

                default:
                    return;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler for mouse wheel events in the lane selector of the lane movements dialog
        /// </summary>
        private void selectorLane_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!HasInputError(this))
            {
                // A positive delta (wheel turned away from the user) passes true; a zero delta
                // changes nothing, and no change is made while the dialog has an input error.
                if (e.Delta != 0) ChangeLaneSelection(e.Delta > 0);
            }
        }

        // Event handler for "Layout" menu items
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = false;
        }

        // Event handler for "ViewDisplays" button
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // The menu is anchored to whichever view-displays button belongs to the selected tab.
            button!.ContextMenu!.PlacementTarget = tabitemFlowProportions.IsSelected ? ButtonViewDisplays : ButtonViewDisplays1;
            button.ContextMenu.IsOpen = true;
        }

        // Event handler for "Layout" menu items
        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        // Event handler for "ViewDisplays" toggle buttons
        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the panel, fitting the layout to the view whenever it is shown.
            if (!IsSlidePanelVisible)
            {
                siteLayoutSlidePanel.IsSelected = true;
                siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
            }
            else
                siteLayoutSlidePanel.IsSelected = false;
        }

        #endregion

        #endregion
    }
}
