/*
 * Handles selection changes in the coordination combo boxes for signal sites and CCGs, keeping one
 * coordinated site or CCG marked as the network's reference. Options 0 and 2 count as not
 * coordinated; any other option counts as coordinated. Each coordination handler refreshes the
 * dialog message and the timing specification summary after adjusting the reference. The route
 * commands move the selected route's offset priority and set DialogEdited.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkTimingDialog.xaml
    /// </summary>
    public partial class NetworkTimingDialog : MasterNetworkBasedDialog
    {
        private void Coordinated_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // DialogEdited is set only when a selection replaces an earlier one. Until then every
            // handler returns early, so no reference is changed.
            if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0 && !DialogEdited) { DialogEdited = true; }
            if (!DialogEdited) { return; }
            if (Network == null) { return; }

            ComboBox cb = sender as ComboBox;
            int coordination = 0;
            // A change with no added item carries no new coordination option, so it is ignored.
            if (e.AddedItems.Count == 0) { return; }
            var value = e.AddedItems[0] as ComboBoxItem;
            // A missing or non-numeric Tag leaves coordination at 0, which is handled as not
            // coordinated. For example, Tag "1" gives 1 and takes the else branch below.
            if (value != null) { int.TryParse(value.Tag as string, out coordination); }

            if (coordination == 0 || coordination == 2)
            {
                //Site or CCG is no longer coordinated, so it cannot stay the reference
                if (cb.DataContext is NetworkCCG nwCCG)
                {
                    if (nwCCG.IsReference)
                    {
                        // The network call is made while the item still has IsReference true,
                        // before the flag is cleared on the next line.
                        Network.ChangeReferenceSiteOrCCG(nwCCG);
                        nwCCG.IsReference = false;
                    }
                }
                else if (cb.DataContext is NetworkSite networkSite && networkSite.IsReference)
                {
                    // Sites get the same treatment as CCGs: the network is told first, then the
                    // site's own flag is cleared.
                    Network.ChangeReferenceSiteOrCCG(networkSite);
                    networkSite.IsReference = false;
                }
            }
            else if (!Network.NetworkCCGs.Any(c => c.IsReference && c.CoordinatedOption != 0 && c.CoordinatedOption != 2)
                && !Network.SortedSignalNetworkSites_NotInCCG.Any(s => s.IsReference && s.CoordinatedOption != 0 && s.CoordinatedOption != 2))
            {
                //No coordinated reference yet, so make the first coordinated CCG or site the reference
                var referenceNetworkCCG = Network.SortedValidNetworkCCGs.FirstOrDefault(o => o.CoordinatedOption != 0 && o.CoordinatedOption != 2);
                // The search for an existing reference covers NetworkCCGs, but the new reference
                // is picked from SortedValidNetworkCCGs.
                if (referenceNetworkCCG != null)
                {
                    referenceNetworkCCG.IsReference = true;
                }
                else
                {
                    // Fallback when no coordinated CCG exists: the first coordinated site outside
                    // a CCG. If neither exists, no reference is set.
                    var networkSiteToChange = Network.SortedSignalNetworkSites_NotInCCG.FirstOrDefault(o => o.CoordinatedOption != 0 && o.CoordinatedOption != 2);
                    if (networkSiteToChange != null)
                    {
                        networkSiteToChange.IsReference = true;
                    }
                }
            }

            // Both refreshes run whichever branch was taken, including when nothing was changed.
            RefreshTheNetworkTimingDataDialogMessage();
            RefreshNetworkTimingSpecificationSummary();
        }

        private void CCGCoordinated_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0 && !DialogEdited) { DialogEdited = true; }
            if (!DialogEdited) { return; }
            if (Network == null) { return; }

            ComboBox comboBox = sender as ComboBox;
            // The cast assumes the combo box is bound to a NetworkCCG. Any other DataContext makes
            // ccg null, and reading IsReference below then fails.
            var ccg = comboBox.DataContext as NetworkCCG;
            int coordination = 0;
            if (e.AddedItems.Count == 0) { return; }
            var value = e.AddedItems[0] as ComboBoxItem;
            if (value != null) { int.TryParse(value.Tag as string, out coordination); }

            // The reference flag is cleared only when a replacement is found. If no other
            // coordinated CCG or site exists, this CCG stays the reference even though it is now
            // uncoordinated.
            if (ccg.IsReference && (coordination == 0 || coordination == 2))
            {
                //Move the reference to another coordinated CCG, otherwise to a coordinated site
                NetworkCCG AlternativeNetworkCCG = ccg.Network.SortedNetworkCCGs.FirstOrDefault(c => c != ccg && c.CoordinatedOption != 0 && c.CoordinatedOption != 2);
                if (AlternativeNetworkCCG != null)
                {
                    ccg.IsReference = false;
                    AlternativeNetworkCCG.IsReference = true;
                }
                else
                {
                    NetworkSite AlternativeCoordinationSite = ccg.Network.SortedSignalNetworkSites_NotInCCG.FirstOrDefault(ns => ns.CoordinatedOption != 0 && ns.CoordinatedOption != 2);
                    if (AlternativeCoordinationSite != null)
                    {
                        ccg.IsReference = false;
                        AlternativeCoordinationSite.IsReference = true;
                    }
                }
            }
            else if (!ccg.IsReference && coordination != 0 && coordination != 2)
            {
                //Make CCG Reference if there is no coordinated reference yet
                if (!Network.NetworkCCGs.Any(c => c.IsReference && c.CoordinatedOption != 0 && c.CoordinatedOption != 2)
                    && !Network.SortedSignalNetworkSites_NotInCCG.Any(s => s.IsReference && s.CoordinatedOption != 0 && s.CoordinatedOption != 2))
                {
                    // This CCG becomes the reference only when no coordinated CCG or site already
                    // holds that role. This keeps a single coordinated reference.
                    ccg.IsReference = true;
                }
            }

            RefreshTheNetworkTimingDataDialogMessage();
            RefreshNetworkTimingSpecificationSummary();
        }

        private void offsetMethodCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change of offset method only marks the dialog edited; nothing is recalculated
            // here.
            if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
            {
                if (!DialogEdited) { DialogEdited = true; }
            }
        }

        private void MoveRouteDownExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var route = listboxRoutesForOffsets.SelectedItem as Route;
            // false requests a move down the priority order; MoveRouteUpExecuted passes true.
            Network.MoveRouteSignalOffsetPriority(route,false);

           // The same route is selected again, so the moved item stays selected for the next move.
           listboxRoutesForOffsets.SelectedItem = route;
            DialogEdited = true;
        }

        private void MoveRouteDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is left at its default of false when there is no network or no Route is
            // selected.
            if (Network is null)
            {
                return;
            }
            if (!(listboxRoutesForOffsets.SelectedItem is Route))
            {
                return;
            }
            // Only the last item is blocked from moving down. With 5 routes, index 4 gives 4 < 4,
            // which is false.
            e.CanExecute = (listboxRoutesForOffsets.SelectedIndex < listboxRoutesForOffsets.Items.Count-1);
        }

        private void MoveRouteUpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var route = listboxRoutesForOffsets.SelectedItem as Route;
            // There is no bounds check here. Moving the first route up is left to
            // MoveRouteSignalOffsetPriority.
            Network.MoveRouteSignalOffsetPriority(route, true);

            listboxRoutesForOffsets.SelectedItem = route;
            DialogEdited = true;
        }
    }

}
