using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using MessageBox = System.Windows.MessageBox;
using UserSettings = AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for UserReportTabItem.xaml
    /// </summary>
    public partial class UserReportTabItem : UI.Controls.ProjectBasedTabItem
    {
        /// <summary>
        /// Removes all existing tables from a ROM report except for the first and last ones
        /// This avoids duplication of tables because tables are already generated for an ROM report
        /// to allow head-to-head comparison of the Existing and Proposed designs
        /// </summary>
        private void RemoveAllTables()
        {
            while (true)
            {
                // The first and last blocks are kept; the array snapshot is needed because
                // removing while enumerating Blocks would invalidate the enumeration. With one
                // block, First and Last are the same and nothing is removed.
                var blocksToRemove = document.Blocks.Where(i => i != document.Blocks.FirstBlock && i != document.Blocks.LastBlock).ToArray();
                for (var i = 0; i < blocksToRemove.Length; i++)
                {
                    var block = blocksToRemove[i];
                    document.Blocks.Remove(block);
                }
                return;
            }
        }

        private void DisposeInnerObjects()
        {
            foreach (var obj in _objectToDisposeList)
            {
                try
                {
                    if (obj is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                    else
                    {
                        // Objects without IDisposable are still disposed if they expose a public
                        // Dispose method, found by reflection.
                        var methodInfo = obj.GetType().GetMethod("Dispose");
                        methodInfo?.Invoke(obj, new object[] { });
                    }
                }
                catch
                {
                    // do nothing in this case
                }
            }
            // Clearing after the loop means every object gets one attempt, even if some throw.
            _objectToDisposeList.Clear();
        }

        private void addCCGOmittedNote(Section s)
        {
            var p = new Paragraph();
            p.Style = FindResource("styleNote") as Style;
            var r = new Run(TryFindResource("ccgNote") as string);
            p.Inlines.Add(r);
            s.Blocks.Add(p);
            // NaN restores automatic line height for the section.
            s.LineHeight = Double.NaN;

        }

        private void AddPageBreak()
        {
            var s = new Section();
            s.Margin = new Thickness(0);
            s.Padding = new Thickness(0);
            // The tiny line height with BlockLineHeight keeps the empty section from adding
            // visible space; only BreakPageBefore matters.
            s.LineHeight = 0.01;
            s.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            s.BreakPageBefore = true;
            // Inserted before the last block, so the break falls ahead of whatever block currently
            // ends the document; an empty document makes LastBlock null.
            document.Blocks.InsertBefore(document.Blocks.LastBlock, s);
        }


   
    }
}
