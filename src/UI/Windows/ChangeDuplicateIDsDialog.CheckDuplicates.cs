/*
 * Flags each ID entry as a duplicate when another entry of the same source kind has the same new
 * ID, ignoring case. It then colours the matching dialog tabs and sets the duplicates indicator.
 * One pass over idCollection writes IsDuplicate on every entry whose source is one of the checked
 * kinds, and the tab colouring and DuplicatesExist then read those flags, so the flagging step
 * must run first. Entries of any other kind keep whatever flag they already had.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#pragma warning disable CS4014
namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// <para>This is the <see cref="ChangeDuplicateIDsDialog"/> class. This provides the interface 
    /// to change duplicate IDs.
    /// </para>
    /// </summary>
    public partial class ChangeDuplicateIDsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// <para>Check for duplicate source data IDs.
        /// </para>
        /// </summary>
        private void CheckDuplicates()
        {
            // A null collection skips the flagging here and the early return below, so the tabs
            // and the indicator keep their current state.
            if (idCollection != null)
            {
                foreach (IDInfo item in idCollection)
                {
                    // Duplicates are counted only within one source kind, so a Site and a Route
                    // that share a new ID are not flagged.
                    if (item.Source is Site)
                    {
                        // The filter always keeps the entry itself, and every kept entry has the
                        // same upper-cased ID, so it forms at most one group. A count above one
                        // means another entry shares the ID. For example, with Site IDs "A1", "a1"
                        // and "B2", both "A1" and "a1" form a group of two and are flagged, while
                        // "B2" forms a group of one and is cleared.
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is Site) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                    else if (item.Source is Route)
                    {
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is Route) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                    else if (item.Source is Network)
                    {
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is Network) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                    else if (item.Source is SiteVolumeBin)
                    {
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is SiteVolumeBin) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                    else if (item.Source is AssignVolumeBin)
                    {
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is AssignVolumeBin) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                    else if (item.Source is AssignZone zone)
                    {
                        // The same query as for Site, applied only to AssignZone entries.
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is AssignZone) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                    else if (item.Source is AssignScheme)
                    {
                        // AssignScheme entries are flagged the same way, but no tab is coloured
                        // for them below.
                        item.IsDuplicate = idCollection
                            .Where(p => (p.Source is AssignScheme) && (p.NewID.ToUpper() == item.NewID.ToUpper()))
                            .GroupBy(p => p.NewID.ToUpper())
                            .Where(g => g.Count() > 1)
                            .Count() > 0;
                    }
                }
            }

            // This return comes after the flagging, so the tab and indicator updates below never
            // see a null collection.
            if (idCollection == null)
                return;

            // The Site tab turns red if any flagged entry has a Site source, and turns black
            // otherwise. This also resets a tab that was red before a duplicate was resolved.
            tabItemSiteGrid.Foreground = idCollection
                .Any((id) =>
                {
                    return (id.IsDuplicate)
                        ? (id.Source is Site ? true : false)
                        : false;
                }
                ) ? Brushes.Red : Brushes.Black;

            tabItemRouteGrid.Foreground = idCollection
                .Any((id) =>
                {
                    return (id.IsDuplicate)
                        ? (id.Source is Route ? true : false)
                        : false;
                }
                ) ? Brushes.Red : Brushes.Black;

            tabItemNetworkGrid.Foreground = idCollection
                .Any((id) =>
                {
                    return (id.IsDuplicate)
                        ? (id.Source is Network ? true : false)
                        : false;
                }
                ) ? Brushes.Red : Brushes.Black;

            tabItemSiteBinGrid.Foreground = idCollection
                .Any((id) =>
                {
                    return (id.IsDuplicate)
                        ? (id.Source is SiteVolumeBin ? true : false)
                        : false;
                }
                ) ? Brushes.Red : Brushes.Black;

            tabItemAssignBinGrid.Foreground = idCollection
                .Any((id) =>
                {
                    return (id.IsDuplicate)
                        ? (id.Source is AssignVolumeBin ? true : false)
                        : false;
                }
                ) ? Brushes.Red : Brushes.Black;

            // The same rule as above, applied to the AssignZone tab.
            tabItemAssignZoneGrid.Foreground = idCollection
                .Any((id) =>
                {
                    return (id.IsDuplicate)
                        ? (id.Source is AssignZone ? true : false)
                        : false;
                }
                ) ? Brushes.Red : Brushes.Black;

            // This check reads the flags of all entries regardless of kind, so an entry of any
            // kind can make the indicator show.
            bool duplicatesExist = idCollection.Any(i => i.IsDuplicate);

            // With Hidden, the indicator keeps its layout space when it is not shown, whereas
            // Collapsed would remove it from the layout.
            DuplicatesExist = (duplicatesExist) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
#pragma warning restore CS4014
