/*
 * Builds the output-parameter section of the viewer's context menu, and switches embedded
 * bitmappable containers between live content and bitmap form. The menu items bind two-way to user
 * settings objects, so toggling an item writes straight into those settings without a handler; the
 * select-all item only relabels itself when it changes. Both bitmap methods walk document
 * positions forward with TextPointer and act on each position whose parent implements
 * IBitmappableUIContainer. SetBitmappableUIContainerBitmapState keeps the page widths in fields
 * between a sizing call with state true and a later call with state false, which restores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Imaging;


using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using FormControls = System.Windows.Forms;
using Graphics = System.Drawing.Graphics;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;
using Style = System.Windows.Style;
using Image = System.Windows.Controls.Image;

namespace AlroVex.SI.UI.Controls {
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer {

        /// <summary>
        /// Appends to the existing ContextMenu rather than replacing it, so calling it twice adds
        /// the whole section twice; reportID matters only to the skip filters below.
        /// </summary>
        private void AddODPerformanceContextMenuItems(int reportID) {

            Separator assignODsPerformanceSeparator = new();
            _ = ContextMenu.Items.Add(assignODsPerformanceSeparator);

            MenuItem assignODsPerformanceTitle = new() { Header = "OUTPUT PARAMETERS", FontWeight = FontWeights.Bold };
            Image CheckMark = new();
            // The title is only a label: turning off hit testing keeps it from being clicked or
            // highlighted while it still draws in bold.
            assignODsPerformanceTitle.IsHitTestVisible = false;
            _ = ContextMenu.Items.Add(assignODsPerformanceTitle);

            MenuItem AllAssignODsPerformanceMenuItem = new() { FontWeight = FontWeights.Bold };
            AllAssignODsPerformanceMenuItem.IsCheckable = true;
            // StaysOpenOnClick lets several items be toggled without the menu closing after each
            // click.
            AllAssignODsPerformanceMenuItem.StaysOpenOnClick = true;

            // The two-way binding writes the check state back into AllAssignODsPerformanceVisible
            // on the user options object. Changes made there elsewhere reach the check mark only
            // if that object raises change notification.
            Binding AllAssignODsPerformanceCheckedBinding = new("AllAssignODsPerformanceVisible") {

                Source = Classes.UserSettingsManager.UserOptions,
                Mode = BindingMode.TwoWay,
                NotifyOnSourceUpdated = true,
                NotifyOnTargetUpdated = true
            };

            _ = AllAssignODsPerformanceMenuItem.SetBinding(MenuItem.IsCheckedProperty, AllAssignODsPerformanceCheckedBinding);

            // The header is set here from the initial bound value because the Checked and
            // Unchecked handlers are attached only below. Without this step the item would start
            // with no header until its first toggle.
            if (AllAssignODsPerformanceMenuItem.IsChecked) {
                AllAssignODsPerformanceMenuItem.Header = "Deselect All";
            }
            else {
                AllAssignODsPerformanceMenuItem.Header = "Select All";
            }

            AllAssignODsPerformanceMenuItem.Checked += menuItem_CheckedChange;
            AllAssignODsPerformanceMenuItem.Unchecked += menuItem_CheckedChange;

            _ = ContextMenu.Items.Add(AllAssignODsPerformanceMenuItem);

            // Options appear in Position order, not list order, and each one's Visible flag is
            // bound to its own menu item.
            foreach (AlroVex.SI.UI.UserSettings.Options_AssignODsPerformance table in Classes.UserSettingsManager.Options_AssignODsPerformance.OrderBy(table => table.Position)) {

                // For report 406 the options with id 5 and ids 13 through 19 are left out of the
                // menu; their settings are not touched.
                if (reportID == 406 && (table.ODPerformance_id == 5 || (table.ODPerformance_id >= 13 && table.ODPerformance_id <= 19))) {
                    continue;
                }

                // For report 405 only ids 5 and 18 are left out; any other reportID shows every
                // option.
                if (reportID == 405 && (table.ODPerformance_id == 5 || table.ODPerformance_id == 18)) {
                    continue;
                }

                // The header text comes from a resource keyed by option id, for example
                // ODPerformance_name_7. TryFindResource gives null when no such resource exists,
                // and the as cast gives null for a non-string resource, so either case leaves the
                // item without a header.
                MenuItem assignODPerformanceMenuItem = new() { Header = TryFindResource("ODPerformance_name_" + table.ODPerformance_id) as string, IsCheckable = true, StaysOpenOnClick = true };

                Binding binding = new("Visible") {

                    Source = table,
                    Mode = BindingMode.TwoWay,
                    NotifyOnSourceUpdated = true,
                    NotifyOnTargetUpdated = true
                };

                _ = assignODPerformanceMenuItem.SetBinding(MenuItem.IsCheckedProperty, binding);

                _ = ContextMenu.Items.Add(assignODPerformanceMenuItem);
            }

        }

        /// <summary>
        /// Keeps the select-all label in step with its check state. It changes only the text and
        /// does not alter the individual option items.
        /// </summary>
        private void menuItem_CheckedChange(object sender, RoutedEventArgs e) {

            MenuItem menuItem = sender as MenuItem;

            if (menuItem is null) {
                return;
            }

            if (menuItem.IsChecked) {
                menuItem.Header = "Deselect All";
                return;
            }

            menuItem.Header = "Select All";

        }

        /// <summary>
        /// Collects, in document order, the bitmap of each container reached by a position in the
        /// range. Each container is switched to bitmap mode only long enough to read
        /// ContentBitmap.Source, then returned to its previous mode, so its displayed mode ends as
        /// it began. An empty range returns an empty list.
        /// </summary>
        public List<BitmapSource> GetBitmappableUIContainersBitmapData(TextRange range) {

            List<BitmapSource> bitmaps = [];
            TextPointer textPointer = range.Start;

            while (true) {

                // The walk stops at the first position at or past range.End, so a position exactly
                // at End is not inspected.
                if (textPointer.CompareTo(range.End) >= 0) {
                    break;
                }

                if (textPointer.Parent is IBitmappableUIContainer) {

                    IBitmappableUIContainer bitmappableUIContainer = (IBitmappableUIContainer)textPointer.Parent;

                    // The prior mode is saved so it can be put back once the bitmap has been read.
                    bool State = bitmappableUIContainer.IsContentAsBitmap;
                    bitmappableUIContainer.IsContentAsBitmap = true;

                    // The walk reaches one container at several positions as it passes through and
                    // around it, so the Contains check stops its bitmap from being added once per
                    // position.
                    if (!bitmaps.Contains((BitmapSource)bitmappableUIContainer.ContentBitmap.Source)) {
                        bitmaps.Add((BitmapSource)bitmappableUIContainer.ContentBitmap.Source);
                    }

                    bitmappableUIContainer.IsContentAsBitmap = State;

                }

                // GetNextContextPosition jumps to the next boundary (an element edge, a text run
                // or an embedded object) rather than one character, which keeps the walk short.
                textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward);

            }

            return bitmaps;

        }

        /// <summary>
        /// Sets every container's mode to state across the whole document, ignoring any selection.
        /// When targetSize is given, each container's copy size is recalculated first, for either
        /// state value. The mode for that recalculation is chosen by temp, then expandToTarget,
        /// then a default cap.
        /// </summary>
        public void SetBitmappableUIContainerBitmapState(
            bool state,
            Size? targetSize = null,
            bool temp = false,
            bool expandToTarget = false) {

            if (state) {

                if (targetSize != null) {

                    // Remember the current page widths and let the document size itself freely

                    if (!double.IsNaN(Document.PageWidth)) {
                        // A NaN width or a zero minimum is not saved, which leaves any earlier
                        // remembered value in place for the restore.
                        oldPageWidth = Document.PageWidth;
                    }

                    if (Document.MinPageWidth != 0) {
                        oldMinPageWidth = Document.MinPageWidth;
                    }

                    // A NaN page width with a zero minimum lets the document lay out at its
                    // natural width while the containers are resized.
                    Document.PageWidth = double.NaN;
                    Document.MinPageWidth = 0;

                }

            }
            else {

                // Restore the remembered page widths

                if (double.IsNaN(Document.PageWidth) && oldPageWidth > 0) {
                    // The old width is restored only while the page width is still unset, so a
                    // width assigned in between is kept. Restoring happens on every state-false
                    // call, with or without targetSize.
                    Document.PageWidth = oldPageWidth;
                }

                if (Document.MinPageWidth == 0 && oldMinPageWidth != 0) {
                    Document.MinPageWidth = oldMinPageWidth;
                }

            }

            TextPointer textPointer = Document.ContentStart;

            while (true) {

                if (textPointer.CompareTo(Document.ContentEnd) >= 0) {
                    break;
                }

                if (textPointer.Parent is IBitmappableUIContainer) {

                    IBitmappableUIContainer bitmappableUIContainer = (IBitmappableUIContainer)textPointer.Parent;

                    if (targetSize != null) {

                        if (temp) {

                            // Temp mode resizes only containers taller than 100 and copies the
                            // target size exactly, without keeping the aspect ratio.
                            if (bitmappableUIContainer.ContentVisual.ActualHeight > 100) {
                                bitmappableUIContainer.TempCopyWidth = targetSize.Value.Width;
                                bitmappableUIContainer.TempCopyHeight = targetSize.Value.Height;
                            }

                        }
                        else if (expandToTarget) {

                            // Expand to target size preserving aspect ratio

                            double width = 0;
                            double height = 0;

                            if (bitmappableUIContainer.PreferredCopyMaxWidth > 0 && bitmappableUIContainer.PreferredCopyMaxHeight > 0) {
                                // Preferred copy max width and height specified...
                                width = Math.Min(bitmappableUIContainer.PreferredCopyMaxWidth, targetSize.Value.Width);
                                // When both maximums are set, each side is clamped to the target
                                // on its own, which can change the aspect ratio. For example, max
                                // 800x300 with target 600x600 gives 600x300.
                                height = Math.Min(bitmappableUIContainer.PreferredCopyMaxHeight, targetSize.Value.Height);
                            }
                            else if (bitmappableUIContainer.PreferredCopySourceWidth > 0 && bitmappableUIContainer.PreferredCopySourceHeight > 0) {

                                // Preferred copy source width and heights specified...

                                if (bitmappableUIContainer.PreferredCopySourceWidth / targetSize.Value.Width > bitmappableUIContainer.PreferredCopySourceHeight / targetSize.Value.Height) {
                                    // Expand to width
                                    width = targetSize.Value.Width;
                                    // The side with the larger source-to-target ratio fills the
                                    // target. For source 200x100 and target 600x600, the ratio
                                    // 0.33 beats 0.17, so width becomes 600 and height 600 /
                                    // (200/100) = 300.
                                    height = width / (bitmappableUIContainer.PreferredCopySourceWidth / bitmappableUIContainer.PreferredCopySourceHeight);
                                }
                                else {
                                    // Expand to height
                                    height = targetSize.Value.Height;
                                    // For source 100x300 with target 600x600, height becomes 600
                                    // and width 600 / (300/100) = 200.
                                    width = height / (bitmappableUIContainer.PreferredCopySourceHeight / bitmappableUIContainer.PreferredCopySourceWidth);
                                }

                            }
                            else {
                                // No preferred copy source width or height specified...
                                width = targetSize.Value.Width;
                                height = targetSize.Value.Height;
                            }

                            // Expand mode writes only PreferredCopyWidth and Height and leaves the
                            // maximums as they were.
                            bitmappableUIContainer.PreferredCopyWidth = width;
                            bitmappableUIContainer.PreferredCopyHeight = height;

                        }
                        else {

                            // Cap at target preserving aspect ratio

                            if (bitmappableUIContainer.PreferredCopyMaxWidth > 0 && bitmappableUIContainer.PreferredCopyMaxHeight > 0) {

                                // Preferred copy max width and height specified...

                                bitmappableUIContainer.PreferredCopyMaxWidth = Math.Min(bitmappableUIContainer.PreferredCopyMaxWidth, targetSize.Value.Width);
                                // Cap mode writes the clamped values back into the maximums. Once
                                // it runs with a positive target both maximums are set, so any
                                // later sizing call in expand or cap mode takes this first branch
                                // instead of the source-size branches.
                                bitmappableUIContainer.PreferredCopyMaxHeight = Math.Min(bitmappableUIContainer.PreferredCopyMaxHeight, targetSize.Value.Height);

                            }
                            else if (bitmappableUIContainer.PreferredCopySourceWidth > 0 && bitmappableUIContainer.PreferredCopySourceHeight > 0) {

                                // Preferred copy source width and heights specified...

                                if (bitmappableUIContainer.PreferredCopySourceWidth > targetSize.Value.Width || bitmappableUIContainer.PreferredCopySourceHeight > targetSize.Value.Height) {

                                    // Scaling applies only when the source exceeds the target on
                                    // some side. For source 1200x600 with target 600x600, the
                                    // width ratio 2 beats 1, so the maximum becomes 600 wide by
                                    // 600 / 2 = 300 high.
                                    if (bitmappableUIContainer.PreferredCopySourceWidth / targetSize.Value.Width > bitmappableUIContainer.PreferredCopySourceHeight / targetSize.Value.Height) {
                                        // Fit to width
                                        bitmappableUIContainer.PreferredCopyMaxWidth = targetSize.Value.Width;
                                        bitmappableUIContainer.PreferredCopyMaxHeight = targetSize.Value.Width / (bitmappableUIContainer.PreferredCopySourceWidth / bitmappableUIContainer.PreferredCopySourceHeight);
                                    }
                                    else {
                                        // Fit to height
                                        bitmappableUIContainer.PreferredCopyMaxWidth = targetSize.Value.Height / (bitmappableUIContainer.PreferredCopySourceHeight / bitmappableUIContainer.PreferredCopySourceWidth);
                                        bitmappableUIContainer.PreferredCopyMaxHeight = targetSize.Value.Height;
                                    }

                                }
                                else {
                                    // Source already fits within the target...
                                    bitmappableUIContainer.PreferredCopyMaxWidth = bitmappableUIContainer.PreferredCopySourceWidth;
                                    // A source of 400x300 inside a 600x600 target keeps 400x300,
                                    // so cap mode never enlarges.
                                    bitmappableUIContainer.PreferredCopyMaxHeight = bitmappableUIContainer.PreferredCopySourceHeight;
                                }

                            }
                            else {
                                // No preferred copy source width or height specified...
                                bitmappableUIContainer.PreferredCopyMaxWidth = targetSize.Value.Width;
                                // With no size hints at all, the target itself becomes the
                                // maximum.
                                bitmappableUIContainer.PreferredCopyMaxHeight = targetSize.Value.Height;
                            }

                        }

                    }

                    // The mode is set after the size properties, so the new sizes are already in
                    // place when the container switches.
                    bitmappableUIContainer.IsContentAsBitmap = state;

                }

                textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward);

            }

        }
        
    }

}
