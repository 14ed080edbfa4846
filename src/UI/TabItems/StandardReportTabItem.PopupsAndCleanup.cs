using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Reflection;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Tab page for the standard report
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Save and show state of popups
        /// </summary>
        private void HandleDisplayPopups(bool bSaving)
        {
            // Review all the report items
            foreach (Block element in this.document.Blocks)
            {
                // Only sections are searched, and only their direct child blocks; displays nested
                // deeper are not visited.
                if (element is Section)
                    foreach (Block subElement in (element as Section).Blocks)
                    {
                        // Items that have content as a simple display
                        if (subElement is BitmappableBlockUIContainer)
                        {
                            // ContentVisual may hold something other than a SimpleDisplay, in
                            // which case the item is skipped.
                            FrameworkElement visual = (subElement as BitmappableBlockUIContainer).ContentVisual;
                            SimpleDisplay display = visual as SimpleDisplay;

                            // Button to display popups
                            if (display != null)
                            {
                                // Store popup state when saving
                                if (bSaving)
                                {
                                    // Saving appends one entry per SimpleDisplay to both
                                    // sPopupStates and _firstRun, in document order; the two lists
                                    // stay index-aligned.
                                    var popupState = display.CapturePopupState();

                                    if (sPopupStates == null)
                                        sPopupStates = new List<List<SimpleDisplayLinkPopupInfo>>();

                                    sPopupStates.Add(popupState);
                                    _firstRun.Add(display.FirstRun);
                                }
                                else
                                {
                                    // Nothing was saved, or every saved entry is already used:
                                    // restoring stops here and later displays keep their current
                                    // popups.
                                    if (sPopupStates == null || sPopupStates.Count == 0)
                                        return;

                                    // Restore state to the report
                                    var state = sPopupStates.First();
                                    display.RestorePopups(state);

                                    // Entries are consumed in document order, so restoring relies
                                    // on the saved list matching the same sequence of
                                    // SimpleDisplay items as when it was captured.
                                    sPopupStates.RemoveAt(0);

                                    // _firstRun is taken in step with sPopupStates, so both lists
                                    // must have been filled by the same save pass.
                                    display.FirstRun = _firstRun.First();
                                    _firstRun.RemoveAt(0);

                                    // Clean state in popup window
                                    if (sPopupStates.Count == 0)
                                    {
                                        // Once the last saved state is consumed the list is reset
                                        // to null, so the next save starts a fresh list.
                                        sPopupStates = null;
                                        display.SetOpenPopupsButtonState();
                                    }
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Dispose pertinent objects
        /// </summary>
        private void DisposeInnerObjects()
        {
            // Review all terminal objects
            foreach (var obj in _objectToDisposeList)
            {
                // Any failure while disposing one object is swallowed so the rest of the list is
                // still disposed.
                try
                {
                    if (obj is IDisposable)
                        (obj as IDisposable).Dispose();
                    else
                    {
                        // For objects without IDisposable, a public method named Dispose is looked
                        // up by reflection and called with no arguments.
                        var dispose = obj.GetType().GetMethod("Dispose");

                        if (dispose != null)
                            dispose.Invoke(obj, new object[] { });
                    }
                }
                catch { }
            }

            // The list is emptied so a second call does not dispose the same objects again.
            _objectToDisposeList.Clear();
        }

        /// <summary>
        /// Removes all tables
        /// </summary>
        private void RemoveAllTables()
        {
            // Review all blocks embedded in the report
            foreach (Block block in document.Blocks.Where(i => i != document.Blocks.FirstBlock && i != document.Blocks.LastBlock).ToArray())
                document.Blocks.Remove(block);
        }

        /// <summary>
        /// Add a page break
        /// </summary>
        private void AddPageBreak()
        {
            #region Add empty space

            Section section = new Section();

            section.Margin = new Thickness(left: 0, right: 0, top: 0, bottom: 0);
            section.Padding = new Thickness(left: 0, right: 0, top: 0, bottom: 0);

            // A near-zero line height with BlockLineHeight keeps the empty section from taking
            // visible space, so it acts only as a page break.
            section.LineHeight = 0.01;
            section.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            // The page break is carried by this empty section rather than by the content that
            // follows it.
            section.BreakPageBefore = true;

            // Inserting before the last block keeps the trailing block at the end of the document;
            // this requires the document to already contain at least one block.
            document.Blocks.InsertBefore(document.Blocks.LastBlock, section);

            #endregion Add empty space
        }

        /// <summary>
        /// Indicates if any of its elements display has a popup
        /// </summary>
        public bool HasPopups
        {
            get
            {
                foreach (Block element in this.document.Blocks)
                    if (element is Section)
                        foreach (Block subElement in (element as Section).Blocks)
                            // Layout contained in an user control
                            if (subElement is BitmappableBlockUIContainer)
                            {
                                // Only the first container found decides the result; later items
                                // are never checked.
                                FrameworkElement display = (subElement as BitmappableBlockUIContainer).ContentVisual;

                                // Items that have content as a single display
                                if (display is SimpleDisplay)
                                    return (display as SimpleDisplay).BtnOpenPopups != null;

                                // Items that have content as multiple displays
                                if (display is NetworkLayout)
                                    return (display as NetworkLayout).BtnTogglePopups != null;
                            }

                // False when no section holds a SimpleDisplay or NetworkLayout container.
                return false;
            }
        }

        /// <summary>
        /// Indicates if any of its elements display can open popups
        /// </summary>
        public bool CanOpenPopups
        {
            get
            {
                foreach (Block element in this.document.Blocks)
                    if (element is Section)
                        foreach (Block subElement in (element as Section).Blocks)
                            if (subElement is BitmappableBlockUIContainer)
                            {
                                // As in HasPopups, the first SimpleDisplay or NetworkLayout found
                                // alone decides the answer.
                                FrameworkElement display = (subElement as BitmappableBlockUIContainer).ContentVisual;

                                // Item that have content as a single display
                                if (display is SimpleDisplay)
                                    return (display as SimpleDisplay).BtnOpenPopups != null && (bool)((display as SimpleDisplay).BtnOpenPopups.Tag);

                                // Item that have content as multiple displays
                                if (display is NetworkLayout)
                                    return (display as NetworkLayout).BtnTogglePopups != null && (bool)((display as NetworkLayout).BtnTogglePopups.Tag);
                            }

                return false;
            }
        }
    }
}
