/*
 * Marks each entry in an ID list as a duplicate when another entry of the same source type has the
 * same old ID, ignoring case. It also refreshes the selected tab's content when the tab control's
 * own selection changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ChangeDuplicateIDsDialog.xaml.
    /// </summary>
    public partial class ChangeDuplicateIDsDialog : Controls.GeneralPurposeModelDialog
    {
        /// <summary>
        /// Each entry is compared only against entries of its own source type. Two Site entries
        /// "a1" and "A1" both become true, while a Network "A1" does not count toward them. Entries
        /// whose source is none of the seven types keep their current WasDuplicate value.
        /// </summary>
        private void SetWasDuplicate(ObservableCollection<IDInfo> idInfo)
        {
            foreach (var item in idInfo)
            {
                // The filter already fixes the upper-cased key, so it yields at most one group.
                // That group includes the item itself, so the result is true only when two or more
                // entries match. The first matching type check decides which branch runs.
                if (item.Source is Site)
                    item.WasDuplicate = (from p in idInfo where (p.Source is Site && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
                else if (item.Source is Network)
                    item.WasDuplicate = (from p in idInfo where (p.Source is Network && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
                else if (item.Source is Route)
                    item.WasDuplicate = (from p in idInfo where (p.Source is Route && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
                else if (item.Source is AssignVolumeBin)
                    item.WasDuplicate = (from p in idInfo where (p.Source is AssignVolumeBin && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
                else if (item.Source is SiteVolumeBin)
                    item.WasDuplicate = (from p in idInfo where (p.Source is SiteVolumeBin && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
                else if (item.Source is AssignZone)
                    item.WasDuplicate = (from p in idInfo where (p.Source is AssignZone && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
                else if (item.Source is AssignScheme)
                    item.WasDuplicate = (from p in idInfo where (p.Source is AssignScheme && p.OldID.ToUpper() == item.OldID.ToUpper()) select p).GroupBy(p => p.OldID.ToUpper()).Where(g => g.Count() > 1).Count() > 0;
            }
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A SelectedIndex of -1 means no tab is selected, so there is nothing to refresh.
            if (tabControl.SelectedIndex == -1)
                return;

            // Sometimes Selection gets passed down to child elements, and e.OriginalSource isn't a tabControl.  
            if (!(e.OriginalSource is TabControl))
                return;

            RefreshSelectedTabItemContent(null);
        }
    }
}
