/*
 * Reports whether the report document currently shows a popup and fills in the licence category
 * title. CanClosePopups scans the document's sections and lets the first SimpleDisplay or
 * NetworkLayout it finds decide the result.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.TabItems
{
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        public bool CanClosePopups
        {
            get
            {
                // Only blocks nested directly inside a Section are inspected, and top-level blocks
                // of any other kind are skipped.
                foreach (Block block in document.Blocks)
                {
                    if (block is Section)
                    {
                        foreach (Block child in ((Section)block).Blocks)
                        {
                            switch (child)
                            {
                                case BitmappableBlockUIContainer block2:
                                {
                                    FrameworkElement visual = block2.ContentVisual;
                                    
                                    // This returns at once, so later containers are never checked,
                                    // even when this display has no popups.
                                    if (visual is SimpleDisplay simpleDisplay)
                                        return simpleDisplay.Children.OfType<CanvasInfoPopup>().Count() > 0;

                                    if (visual is NetworkLayout networkLayout)
                                        return networkLayout.Children.OfType<IPopUpGenerator>().Any(popup => popup.HasPopUp());

                                    // Visuals of other types fall through, and scanning continues.
                                    break;
                                }
                            }
                        }
                    }
                }

                // An empty document, or one with no matching visual, yields false.
                return false;
            }
        }

        public override void updateLicenceCategoryTitle()
        {
            // The element is looked up by name, so a missing or non-TextBlock element is passed on
            // as null.
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as TextBlock);
        }
    }
}
