/*
 * Extends a flow document viewer with context-menu handling, print-margin measurement, wheel zoom
 * and scroll, report-table tracking and a replacement zoom slider. Popup open/close items are
 * inserted into the viewer's own context menu, and the opening handler places menus at the mouse
 * pointer. Wheel input is fully handled when the template's content host exists: Ctrl changes
 * Zoom, otherwise the content scrolls within its extent. A mouse press records the nearest
 * enclosing report table in selectedTable. Template application swaps the zoom bar's content for a
 * ZoomSlider that is two-way bound to Zoom.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using Forms = System.Windows.Forms;
using System.Windows.Controls.Primitives;
using System.Data;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Printing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Data;
using AlroVex.GUIResources.Classes;

namespace AlroVex.SI.UI.Controls
{
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        public void AddPopupContextMenuItems(int menuIndex)
        {
            MenuItem subItem = new MenuItem();
            Image img = new Image();

            // Every insert uses the same index, so later items push earlier ones down; at index 4
            // the final order is Open, Close, Separator. With -1 the items are built but nothing
            // is inserted.
            if (menuIndex != -1)
            {
                ContextMenu.Items.Insert(menuIndex, new Separator());
            }

            subItem = new MenuItem();
            subItem.Header = TryFindResource("stringCloseAllPopups") as string;
            subItem.Command = ClosePopupsCommand;
            img = new Image();
            img.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Close Popups 16.svg");
            img.Style = TryFindResource("styleMenuItemImage_16px") as Style;
            subItem.Icon = img;
            if (menuIndex != -1)
            {
                ContextMenu.Items.Insert(menuIndex, subItem);
            }

            subItem = new MenuItem();
            subItem.Header = TryFindResource("stringOpenAllPopups") as string;
            subItem.Command = OpenPopupsCommand;
            img = new Image();
            img.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Open Popups 16.svg");
            img.Style = TryFindResource("styleMenuItemImage_16px") as Style;
            subItem.Icon = img;
            if (menuIndex != -1)
            {
                ContextMenu.Items.Insert(menuIndex, subItem);
            }
        }

        /// <summary>
        /// Walks up logical parents from the event source to the first element that owns a context
        /// menu, then shows that menu at the mouse pointer with no offset.
        /// </summary>
        private void FlowDocumentScrollViewerEnhanced_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var fe = e.Source as FrameworkElement;

            if (fe != null)
            {
                FrameworkElement target = fe;
                ContextMenu foundMenu = fe.ContextMenu;

                // If the source has its own menu the loop is skipped and target stays the source;
                // if no ancestor has one, target ends as null.
                while (foundMenu == null && target != null)
                {
                    //Next FrameworkElement parent
                    target = target.Parent as FrameworkElement;
                    foundMenu = target?.ContextMenu;
                }

                if (foundMenu != null)
                {
                    foundMenu.Placement = PlacementMode.MousePoint;
                    foundMenu.HorizontalOffset = 0;
                    foundMenu.VerticalOffset = 0;

                    // A placement target that is already set is kept, so a menu reused across
                    // elements keeps the target it first received.
                    if (foundMenu.PlacementTarget == null)
                    {
                        foundMenu.PlacementTarget = target;
                    }
                }
            }

            // Fallback for the viewer's own menu when nothing has placed it yet.
            if (ContextMenu != null && ContextMenu.PlacementTarget == null)
            {
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.HorizontalOffset = 0;
                ContextMenu.VerticalOffset = 0;
                ContextMenu.PlacementTarget = this;
            }
        }

        /// <summary>
        /// Measures the document's text from the top of the first character to the bottom of the
        /// last, and stores that height as the reserved print margin height.
        /// </summary>
        internal void CalculatePrintPageReservedMargin()
        {
            SetBitmappableUIContainerBitmapState(true, new Size(1, 1), true, false);

            var firstCharRectange = Document.ContentStart.GetCharacterRect(LogicalDirection.Forward);
            var lastCharRectange = Document.ContentEnd.GetCharacterRect(LogicalDirection.Forward);
            // Example: first Top 10 and last Bottom 130 give 120.
            double largestTextHeight = lastCharRectange.Bottom - firstCharRectange.Top;

            // Only a finite height under 600 is kept; otherwise the previous margin stays
            // unchanged. The width is carried over either way.
            if (!double.IsNaN(largestTextHeight) && !double.IsInfinity(largestTextHeight) && largestTextHeight < 600)
            {
                PrintPageReservedMargin = new Size(PrintPageReservedMargin.Width, largestTextHeight);
            }

            // Reverts the state set at the start, so the two calls must stay paired around the
            // measurement.
            SetBitmappableUIContainerBitmapState(false, new Size(0, 0), true, false);
        }

        #region SI Print Margin

        /// <summary>
        /// Reaches the viewer's non-public RenderScope through reflection and calls a non-public
        /// instance method on it by name. No arguments are passed, so the named method must take
        /// none. If there is no render scope yet, nothing happens.
        /// </summary>
        public void RenderScopeInvoke(string methodName)
        {
            var renderScopeProperty = typeof(FlowDocumentScrollViewer).GetProperty("RenderScope", BindingFlags.NonPublic | BindingFlags.Instance);

            object renderScope = renderScopeProperty.GetValue(this, null);

            if (renderScope == null)
            {
                return;
            }
            renderScope.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod
                                                     | BindingFlags.Instance
                                                     | BindingFlags.NonPublic,
                               null, renderScope, null);
        }

        #endregion SI Print Margin

        /// <summary>
        /// Overrides ScrollViewer default mouse wheel scrolling of the flow document.
        /// Allows control of the zoom by Ctrl + Mouse Wheel.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                var mscrollViewer = GetTemplateChild("PART_ContentHost") as ScrollViewer;
                if (mscrollViewer != null)
                {
                    // Ctrl plus wheel moves Zoom by one ZoomIncrement per notch direction, clamped
                    // to MinZoom and MaxZoom. The wheel delta's size is ignored.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        if (e.Delta < 0)
                        {
                            if (CanDecreaseZoom == true)
                                SetCurrentValue(ZoomProperty, Math.Max(Zoom - ZoomIncrement, MinZoom));
                        }
                        else if (e.Delta > 0)
                        {
                            if (CanIncreaseZoom == true)
                                SetCurrentValue(ZoomProperty, Math.Min(Zoom + ZoomIncrement, MaxZoom));
                        }
                    }
                    else
                    {
                        // A system value below 1 falls back to 3 lines.
                        int numOfLines = Forms.SystemInformation.MouseWheelScrollLines;
                        if (numOfLines < 1)
                            numOfLines = 3;

                        // The arithmetic is integer before the subtraction: delta 120 with 3 lines
                        // gives 120*3/6 = 60, so the view moves up 60 units; -120 moves it down
                        // 60.
                        double offset = mscrollViewer.VerticalOffset - ((e.Delta * numOfLines) / 6);

                        // The offset is clamped to the range 0 to ExtentHeight.
                        if (offset < 0)
                        {
                            mscrollViewer.ScrollToVerticalOffset(0);
                        }
                        else if (offset > mscrollViewer.ExtentHeight)
                        {
                            mscrollViewer.ScrollToVerticalOffset(mscrollViewer.ExtentHeight);
                        }
                        else
                        {
                            mscrollViewer.ScrollToVerticalOffset(offset);
                        }
                    }
                    // Once the content host is found, the event is always consumed, so the base
                    // wheel handling runs only when no content host is present.
                    e.Handled = true;
                }
            }

            if (!e.Handled)
                base.OnPreviewMouseWheel(e);
        }

        /// <summary>
        /// Walks up from the clicked element to the first Table styled with either report table
        /// style. If none is found, src reaches null and selectedTable is cleared.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            //Capture the MouseDown to remember the selected report table
            var src = e.Source as DependencyObject;
            var table = src as Table;

            while (src != null && (table == null || table.Style == null
                || (!table.Style.Equals(TryFindResource("outputReportStyleTable"))
                && !table.Style.Equals(TryFindResource("outputReportStyleTable2")))))
            {
                src = ExtensionMethods.GetParent(src);
                table = src as Table;
            }

            // The press is only observed, never handled, so selection and commands still work.
            selectedTable = src as Table;

            //Let the mouse down command go on
            base.OnPreviewMouseDown(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            zoombarBorder = GetTemplateChild(zoombarBorderTemplateName) as Border;

            // Hides the template's repeat buttons and slider in the zoom bar. The new slider then
            // replaces the bar's child entirely.
            foreach (var b in zoombarBorder.FindChildren<RepeatButton>(10, 0))
            {
                b.Visibility = Visibility.Collapsed;
            }

            // These limits are set before the slider range is derived from them, giving a slider
            // from 0.1 to 5.
            MinZoom = 10;
            MaxZoom = 500;

            zoombarBorder.FindChildren<Slider>(10, 0).FirstOrDefault().Visibility = Visibility.Collapsed;

            ZoomSlider _zoomSlider = new ZoomSlider();
            _zoomSlider.Style = TryFindResource("StyleSISlider") as Style;
            _zoomSlider.Orientation = Orientation.Horizontal;
            _zoomSlider.VerticalAlignment = VerticalAlignment.Bottom;
            _zoomSlider.HorizontalAlignment = HorizontalAlignment.Right;
            _zoomSlider.Width = 200;
            _zoomSlider.Minimum = MinZoom / 100;
            _zoomSlider.Maximum = MaxZoom / 100;
            // A step of 0.1 in slider units equals 10 percent of Zoom.
            _zoomSlider.SmallChange =
                _zoomSlider.LargeChange = 0.1;
            _zoomSlider.Margin = new Thickness(0, 0, 0, 0);
            var myz = new Binding("Zoom");
            myz.Source = this;
            myz.Mode = BindingMode.TwoWay;
            // The converter maps Zoom 100 to slider value 1.0 and converts back the other way, so
            // dragging the slider sets Zoom.
            myz.Converter = DivideBy100Converter;
            myz.NotifyOnSourceUpdated = true;
            myz.NotifyOnTargetUpdated = true;

            _zoomSlider.SetBinding(RangeBase.ValueProperty, myz);

            _zoomSlider.Visibility = Visibility.Visible;
            zoombarBorder.Child = _zoomSlider;
        }
    }
}
