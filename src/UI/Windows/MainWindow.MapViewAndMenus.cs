/*
 * Manages the main window's map-view area and cleans up the ribbon context menu. The map row and
 * main-content row of a grid move between collapsed, normal and maximised layouts, driven by
 * expander, pop-out, restore and splitter-drag events. Every path reads or writes the pixel or
 * star heights kept in UserSettingsManager.UserWorkspace, so the last normal split can be restored
 * later. MaximiseMimeviaMaps and NormaliseMimeviaMaps are the shared endpoints: the first zeroes
 * the main-content row, and the second puts back the saved main-content height.
 */
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.UI.ProjectPanes;
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlroVex.SI.UI.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Exposes tree views owned by the project panes, so callers can reach them through the
        /// window without holding the panes.
        /// </summary>
        public TreeViewMultiSelection TreeViewAssignVolumeBins => volumeStoreProjectPane.TreeViewAssignVolumeBinList;
        public TreeViewMultiSelection TreeViewSiteVolumeBins => volumeStoreProjectPane.TreeViewSiteVolumeBinList;

        public TreeViewMultiSelection TreeViewNetworks => networkProjectPane.treeviewNetworkList;
        public TreeViewMultiSelection TreeViewNetworkSites => networkProjectPane.treeNetworkSites;

        public TreeViewMultiSelection TreeViewSites => siteProjectPane.treeviewSiteList;

        private void RibbonMenu_Opened(object sender, RoutedEventArgs e)
        {
            // When the Quick Access Bar is moved from below to above the ribbon, it is retained in the ribbon context
            // menu. This jiggery-pokery removes the unneeded commands - though commands such as Cut and Copy (which
            // will apply to the Quick Access) Bar will still be active, even after the Quick Access Bar commands are
            // removed.
            if (sender is RibbonContextMenu ribbonMenu && ribbonMenu is not null)
            {
                // The index is adjusted by hand after removals, so items that shift into a freed
                // slot are still examined.
                for (int i = 0; i < ribbonMenu.Items.Count; i++)
                {
                    bool sep = false;
                    // Items that are not ribbon menu items with a RoutedUICommand yield a null
                    // command and are skipped.
                    var itm = ribbonMenu.Items[i] as RibbonMenuItem;
                    var cmd = (itm as MenuItem)?.Command as RoutedUICommand;
                    if (cmd is null)
                        continue;
                    if (cmd.Name.Contains("AddToQuickAccessToolBar"))
                    {
                        ribbonMenu.Items.RemoveAt(i);
                        sep = true;
                    }
                    else if (cmd.Name.Contains("RemoveFromQuickAccessToolBar"))
                    {
                        ribbonMenu.Items.RemoveAt(i);
                        sep = true;
                    }
                    else if (cmd.Name.Contains("ShowQuickAccessToolBarAboveRibbon"))
                    {
                        ribbonMenu.Items.RemoveAt(i);
                        sep = true;
                    }
                    else if (cmd.Name.Contains("ShowQuickAccessToolBarBelowRibbon"))
                    {
                        ribbonMenu.Items.RemoveAt(i);
                        sep = true;
                    }
                    // After a Quick Access item is removed, a separator that moved into the same
                    // slot is removed as well. Decrementing i makes the next pass re-check that
                    // slot. For example, removing item 2 and then a separator leaves i at 1, and
                    // the loop's increment returns it to 2.
                    if (sep)
                    {
                        if (i < ribbonMenu.Items.Count)
                        {
                            if (ribbonMenu.Items[i] is Separator)
                            {
                                ribbonMenu.Items.RemoveAt(i);
                            }

                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static callback in the shape WPF uses for dependency property changes; it casts the
        /// owner to MainWindow and forwards the event to the instance overload.
        /// </summary>
        private static void IsMapViewMaximisedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((MainWindow)d).IsMapViewMaximisedChanged(e);
        private void IsMapViewMaximisedChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isMax = (bool)e.NewValue;
            if (isMax)
                MaximiseMimeviaMaps();
            else
                NormaliseMimeviaMaps();
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            CollapseMapView();
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            ExpandMapView();
        }

        /// <summary>
        /// The popped-out map no longer needs space in this window, so its row collapses. The
        /// restored flag is cleared until MapView_Restored runs.
        /// </summary>
        private void MapView_PoppedOut(object sender, RoutedEventArgs e)
        {
            CollapseMapView();
            IsMapViewRestored = false;
        }

        private void MapView_Restored(object sender, RoutedEventArgs e)
        {
            // The row is re-expanded only when the saved workspace state says the map was expanded
            // before the pop-out.
            if (UserSettingsManager.UserWorkspace.MapView_IsExpanded)
                ExpandMapView();
            IsMapViewRestored = true;
        }

        private void CollapseMapView()
        {
            // Heights are saved only from a normal layout, so a maximised, Auto-sized or
            // squeezed-to-minimum state never replaces the remembered split.
            if (!IsMapViewMaximised
             && rowMapView.Height != new GridLength(0, GridUnitType.Auto)
             && rowMainContent.Height != new GridLength(0, GridUnitType.Auto)
             && rowMapView.ActualHeight > rowMapView.MinHeight)
            {
                UserSettingsManager.UserWorkspace.MapView_GridSize = rowMapView.Height;
                UserSettingsManager.UserWorkspace.DisplayPane_GridSize = rowMainContent.Height;
            }

            if (IsMapViewMaximised)
                NormaliseMimeviaMaps();

            // An Auto row shrinks to the size of its content, which hides the map body.
            rowMapView.Height = new GridLength(1, GridUnitType.Auto);
        }

        private void ExpandMapView()
        {
            // Saved sizes that are Auto mean no normal split has been recorded yet, and the
            // current heights are then left alone.
            if (UserSettingsManager.UserWorkspace.MapView_GridSize != new GridLength(0, GridUnitType.Auto)
            && UserSettingsManager.UserWorkspace.DisplayPane_GridSize != new GridLength(0, GridUnitType.Auto))
            {
                rowMainContent.Height = UserSettingsManager.UserWorkspace.DisplayPane_GridSize;
                rowMapView.Height = UserSettingsManager.UserWorkspace.MapView_GridSize;
            }
        }

        private void PopoutMapView_Click(object sender, RoutedEventArgs e)
        {
            // The control to pop out comes from the button's Tag. Any other sender, or a Tag that
            // is not a Control, does nothing.
            if (!(sender is Button btn) || !(btn.Tag is Control control))
                return;

            PopoutControlBehaviour.PopoutControl(control);
        }

        private void mapView_PreviewSite(object sender, RoutedEventArgs e)
        {
            // Previewed and added as from the map window, with the site this map makes.
            MimeviaMapsWindow.mapView_PreviewSite(sender, e);
        }

        private void Expander_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is Expander ex && ex is not null)
            {
                // The saved heights are applied first, and the expander's initial state then
                // decides whether they stay or the map row collapses.
                rowMainContent.Height = UserSettingsManager.UserWorkspace.DisplayPane_GridSize;
                rowMapView.Height = UserSettingsManager.UserWorkspace.MapView_GridSize;

                if (ex.IsExpanded)
                    ExpandMapView();
                else
                    CollapseMapView();
            }
        }

        private void mapSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Dragging the main content down to its minimum, or onto a zero-star row, counts as a
            // request to maximise the map.
            if (rowMainContent.ActualHeight <= rowMainContent.MinHeight
             || rowMainContent.Height == new GridLength(0, GridUnitType.Star))
            {
                MaximiseMimeviaMaps();
            }
            else if (UserSettingsManager.UserWorkspace.MapView_IsExpanded)
            {
                // While expanded, a map row that stays above its minimum height becomes the new
                // remembered split. A map row dragged down to its minimum only marks the map as
                // collapsed.
                if (rowMapView.ActualHeight > rowMapView.MinHeight)
                {
                    UserSettingsManager.UserWorkspace.MapView_GridSize = rowMapView.Height;
                    UserSettingsManager.UserWorkspace.DisplayPane_GridSize = rowMainContent.Height;
                    NormaliseMimeviaMaps();
                }
                else
                {
                    UserSettingsManager.UserWorkspace.MapView_IsExpanded = false;
                }
            }
            else
            {
                // This branch handles a collapsed map that the splitter dragged open.
                GridLength tmp = rowMapView.Height;

                // A pixel height is turned into star proportions so the split scales with the
                // window. With a 300 px map and 600 px of content, the sum is 900, which gives
                // 0.333* for the map and 0.667* for the content.
                if (tmp.IsAbsolute)
                {
                    var size = rowMapView.Height.Value;
                    var sumSize = size + rowMainContent.ActualHeight;
                    var sizeFor = size / sumSize;
                    var sizeProb = rowMainContent.ActualHeight / sumSize;

                    rowMapView.Height = new GridLength(sizeFor, GridUnitType.Star);
                    rowMainContent.Height = new GridLength(sizeProb, GridUnitType.Star);
                }

                UserSettingsManager.UserWorkspace.MapView_GridSize = rowMapView.Height;
                UserSettingsManager.UserWorkspace.DisplayPane_GridSize = rowMainContent.Height;
                UserSettingsManager.UserWorkspace.MapView_IsExpanded = true;
                NormaliseMimeviaMaps();
            }
        }

        private void MaximiseMimeviaMaps()
        {
            // Maximising also marks the map as expanded. The saved split is left untouched so that
            // NormaliseMimeviaMaps can bring it back.
            UserSettingsManager.UserWorkspace.MapView_IsExpanded = true;

            // Hide main content and expand map only
            rowMainContent.Height = new GridLength(0, GridUnitType.Star);

            // The property is written only when its value changes.
            if (!IsMapViewMaximised)
                IsMapViewMaximised = true;
        }

        private void NormaliseMimeviaMaps()
        {
            // Only the main-content row is restored here, and the map row keeps whatever height it
            // currently has.
            rowMainContent.Height = UserSettingsManager.UserWorkspace.DisplayPane_GridSize;

            if (IsMapViewMaximised)
                IsMapViewMaximised = false;
        }
    }
}
