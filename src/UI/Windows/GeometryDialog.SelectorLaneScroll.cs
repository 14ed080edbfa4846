/*
 * Handles events for GeometryDialog's selector lane and site layout panel. Scrolling the lane
 * marks all four overflow arrows as shifted, but only while its horizontal scroll bar counts as
 * visible. Checking multiple lane use guarantees a lane number, and a menu item toggles the slide
 * panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
    {
    public partial class GeometryDialog : MasterSiteBasedDialog
        {
        private void SelectorLane_ScrollChanged(object sender, ScrollChangedEventArgs e)
            {
            // The converter is called directly on the ScrollViewer sender, not through a binding,
            // and its result decides whether the arrows are touched at all.
            ScrollViewerHorizontalVisibilityComputedFromListBoxAncestor xVisibilityConverter = new ScrollViewerHorizontalVisibilityComputedFromListBoxAncestor();
            if (!(bool)xVisibilityConverter.Convert(sender, typeof(bool), null, System.Globalization.CultureInfo.CurrentCulture))
                {
                return;
                }

            // An arrow already marked shifted is cleared first, so the next assignment is a change
            // from false to true rather than a repeated true.
            if (selectorOverflowArrow.HorizontalScrollBarShifted)
                {
                selectorOverflowArrow.HorizontalScrollBarShifted = !selectorOverflowArrow.HorizontalScrollBarShifted;
                }

            selectorOverflowArrow.HorizontalScrollBarShifted = true;

            if (selectorOverflowArrow2.HorizontalScrollBarShifted)
                {
                selectorOverflowArrow2.HorizontalScrollBarShifted = !selectorOverflowArrow2.HorizontalScrollBarShifted;
                }

            selectorOverflowArrow2.HorizontalScrollBarShifted = true;

            if (selectorOverflowArrow3.HorizontalScrollBarShifted)
                {
                selectorOverflowArrow3.HorizontalScrollBarShifted = !selectorOverflowArrow3.HorizontalScrollBarShifted;
                }

            selectorOverflowArrow3.HorizontalScrollBarShifted = true;

            if (selectorOverflowArrow4.HorizontalScrollBarShifted)
                {
                selectorOverflowArrow4.HorizontalScrollBarShifted = !selectorOverflowArrow4.HorizontalScrollBarShifted;
                }

            selectorOverflowArrow4.HorizontalScrollBarShifted = true;
            }

        private void checkBoxMultipleLaneUse_Checked(object sender, RoutedEventArgs e)
            {
            // -1 means no selection, so the first entry becomes the default lane number; an
            // existing choice is kept.
            if (comboBoxMultipleLaneNo.SelectedIndex == -1)
                {
                comboBoxMultipleLaneNo.SelectedIndex = 0;
                }
            }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
            {
            // A visible panel is closed; otherwise it opens and its layout is scaled to fit the
            // view.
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
        }
    }
