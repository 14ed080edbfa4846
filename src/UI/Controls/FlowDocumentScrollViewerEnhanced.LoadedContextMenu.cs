/*
 * Builds the viewer's right-click menu when it loads and shares that menu with the diagrams
 * embedded in its document. The default menu is replaced by fresh copies of its routed-command
 * items, with Copy placed after Select All. The copy is then extended according to the enclosing
 * tab's type and the DataContext, using input-dialog, graph, variable-run, table-selection, popup
 * and PDF export helpers. Afterwards each top-level command item is targeted at this viewer, and
 * site and network diagrams in top-level sections are given this menu when they lack one. The
 * rebuild runs only while the menu holds two items or fewer, so later Loaded events mainly
 * re-target commands and re-attach diagrams.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.TabItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Class for creating the flow document scrollviewer in the app.
    /// </summary>
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        private void FlowDocumentScrollViewerEnhanced_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event, before any menu work and whether or not the menu is
            // rebuilt.
            CalculatePrintPageReservedMargin();

            // The menu is created on every load but is assigned only when the rebuild below runs;
            // PlacementTarget ties its position to this viewer.
            TitledContextMenu contextMenu = new() { PlacementTarget = this };

            // The context menu is only rebuilt while it still holds the default items
            if (ContextMenu.Items.Count <= 2)
            {
                // These hold the new copies, not the originals, so the reorder and the later
                // IndexOf lookups find items that really sit in the new menu; each stays null when
                // the default menu has no matching command.
                MenuItem copyAllMenuItem = null;
                MenuItem selectAllMenuItem = null;

                // Separators and items without a command are dropped here, so the rebuilt menu
                // holds only command items until the branches below add more.
                List<MenuItem> menuItems = ContextMenu.Items.OfType<MenuItem>().Where(i => i.Command != null).ToList();

                foreach (MenuItem item in menuItems)
                {
                    MenuItem itemCopy = new();
                    // Every copy gets an image with the shared 16px style, but only Copy and
                    // Select All receive a picture; other commands keep an empty icon.
                    Image imageCopy = new() { Style = TryFindResource("styleMenuItemImage_16px") as Style };

                    RoutedUICommand routedMenuItem = item.Command as RoutedUICommand;

                    // Commands that are not RoutedUICommand are left out of the new menu entirely,
                    // because the switch needs the command's Name.
                    if (routedMenuItem == null)
                    {
                        continue;
                    }

                    // The match is on the routed command's Name rather than its header text, so
                    // the result does not depend on the display language.
                    switch (routedMenuItem.Name)
                    {
                        case "Copy":
                            imageCopy.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Copy 16.svg");
                            copyAllMenuItem = itemCopy;
                            break;
                        case "SelectAll":
                            imageCopy.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Select All 16.svg");
                            selectAllMenuItem = itemCopy;
                            break;
                    }

                    // Header and command are shared with the original item, so the copy shows the
                    // same text and runs the same command.
                    itemCopy.Header = item.Header;
                    itemCopy.Command = item.Command;
                    itemCopy.Icon = imageCopy;

                    contextMenu.Items.Add(itemCopy);
                }

                // From here on ContextMenu means the new menu, and the next Loaded event checks
                // this menu's item count.
                ContextMenu = contextMenu;

                // Move the copy item below the select all item
                if (copyAllMenuItem != null && selectAllMenuItem != null)
                {
                    // Example: the copies [Copy, SelectAll] become [SelectAll] after the removal,
                    // IndexOf gives 0, and the insert at 1 yields [SelectAll, Copy]; the same
                    // steps also work when Copy already follows Select All.
                    ContextMenu.Items.Remove(copyAllMenuItem);
                    int ctxMenuSelectIdx = ContextMenu.Items.IndexOf(selectAllMenuItem);
                    ContextMenu.Items.Insert(ctxMenuSelectIdx + 1, copyAllMenuItem);
                }

                // Find the tab, which will play a key role in the following if-else statements
                TabItemBase tabItem = this.FindAncestor<TabItemBase>();

                // With no enclosing tab, the menu keeps only the rebuilt items; because the count
                // stays at two or fewer, the rebuild repeats on the next load.
                if (tabItem != null)
                {
                    // Network and site-level tab items
                    if (DataContext is Network || DataContext is NetworkSite || DataContext is Route)
                    {
                        // The network comes from the DataContext itself or from the site or route
                        // it belongs to. It decides whether the route and network branches run,
                        // and it is the network passed for a network tab.
                        Network network = null;
                        if (DataContext is Network)
                        {
                            network = DataContext as Network;
                        }
                        else if (DataContext is NetworkSite)
                        {
                            network = (DataContext as NetworkSite).Network;
                        }
                        else if (DataContext is Route)
                        {
                            network = (DataContext as Route).Network;
                        }

                        NetworkSite networkSite = null;
                        // A site tab that has a NetworkSite takes precedence; if its NetworkSite
                        // is null, control falls through to the route and network checks.
                        NetworkSiteOutputBasedTabItem networkSiteTab = tabItem as NetworkSiteOutputBasedTabItem;
                        if (networkSiteTab != null)
                        {
                            networkSite = networkSiteTab.NetworkSite;
                        }

                        NetworkBasedTabItem networkBasedTab = tabItem as NetworkBasedTabItem;
                        RouteBasedTabItem routeBasedTab = tabItem as RouteBasedTabItem;

                        // Add menu items for changing inputs
                        if (networkSite != null)
                        {
                            AddInputDialogsContextMenuItems(networkSite);
                        }
                        else if (network != null)
                        {
                            // A route tab with a Route comes before a network tab. If neither tab
                            // type matches, or its object is null, no input items are added.
                            if (routeBasedTab != null && routeBasedTab.Route != null)
                            {
                                AddInputDialogsContextMenuItems(routeBasedTab.Route);
                            }
                            else if (networkBasedTab != null && networkBasedTab.Network != null)
                            {
                                // The network from the DataContext is passed here, not
                                // networkBasedTab.Network; the tab's value is only checked for
                                // null.
                                AddInputDialogsSubContextMenuItems(network, null);
                            }
                        }
                    }
                    // Site-level tab items
                    else if (DataContext is Site)
                    {
                        Site site = DataContext as Site;
                        SiteBasedTabItem siteBasedTab = tabItem as SiteBasedTabItem;

                        // Both conditions must hold, so a Site DataContext inside any other tab
                        // type adds nothing at this point.
                        if (site != null && siteBasedTab != null)
                        {
                            AddInputDialogsContextMenuItems(site);
                        }
                    }
                    // Project-level tab items
                    else if (DataContext is Project)
                    {
                        Project project = DataContext as Project;
                        ProjectBasedTabItem projectBasedTab = tabItem as ProjectBasedTabItem;

                        if (project != null && projectBasedTab != null)
                        {
                            // This makes the menu grow past two items, so the PDF fallback at the
                            // end of this branch never fires for project tabs that reach this
                            // insertion.
                            MenuItem selectTableMenuItem = new();
                            Image selectTableImage = new();
                            selectTableImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Select Output Table 16.svg");
                            selectTableImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                            selectTableMenuItem.Icon = selectTableImage;
                            selectTableMenuItem.Header = TryFindResource("stringSelectTable") as string;
                            selectTableMenuItem.Command = SelectTableCommand;

                            // When no Select All copy exists, the lookup finds nothing, gives -1,
                            // and the table item is skipped.
                            int selectAllIdx = ContextMenu.Items.IndexOf(selectAllMenuItem);
                            if (selectAllIdx != -1)
                            {
                                ContextMenu.Items.Insert(selectAllIdx + 1, selectTableMenuItem);
                            }

                            StandardReportTabItem standardReportTabItem = projectBasedTab as StandardReportTabItem;

                            if (standardReportTabItem != null)
                            {
                                int reportID = standardReportTabItem.ReportID;

                                // Each numbered case chooses which input-dialog items to add and
                                // which extra group follows them; the default case instead chooses
                                // by StandardReportOption.
                                switch (reportID)
                                {
                                    case 118:
                                        // The checks run in order, so option 1 wins even for a CCG
                                        // report; if none matches, only the graph items are added.
                                        if (standardReportTabItem.StandardReportOption == 1)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.Site);
                                        }
                                        else if (standardReportTabItem.isCCGReport && standardReportTabItem.NetworkSite != null)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.NetworkSite.Network, standardReportTabItem.NetworkSite.NetworkCCG);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 5)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.NetworkSite);
                                        }
                                        AddGraphsContextMenuItems();
                                        break;

                                    case 122:
                                    case 126:
                                        // The same choice of input items as the case above,
                                        // followed by the variable-run items instead of graphs.
                                        if (standardReportTabItem.StandardReportOption == 1)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.Site);
                                        }
                                        else if (standardReportTabItem.isCCGReport && standardReportTabItem.NetworkSite != null)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.NetworkSite.Network, standardReportTabItem.NetworkSite.NetworkCCG);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 5)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.NetworkSite);
                                        }
                                        AddVariableRunContextMenuItems();
                                        break;

                                    case 210:
                                        AddInputDialogsSubContextMenuItems(standardReportTabItem.Network, null);
                                        AddGraphsContextMenuItems();
                                        break;

                                    case 211:
                                        AddInputDialogsSubContextMenuItems(standardReportTabItem.Network, null);
                                        AddVariableRunContextMenuItems();
                                        break;

                                    case 405:
                                    case 406:
                                        // Export menu
                                        MenuItem menuItem = new();
                                        // The PDF export item and a separator go to the very top,
                                        // which pushes every earlier item down by two.
                                        menuItem.Header = TryFindResource("command_application_output_pdf_text") as string;
                                        menuItem.Command = AlroVex.SI.UI.Ribbon.ApplicationMenu.OutputToPDFCommand;
                                        Image menuImage = new();
                                        menuImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
                                        menuImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                                        menuItem.Icon = menuImage;
                                        ContextMenu.Items.Insert(0, menuItem);
                                        ContextMenu.Items.Insert(1, new Separator());

                                        // The report ID itself is passed on, so this one helper
                                        // serves both IDs.
                                        AddODPerformanceContextMenuItems(reportID);
                                        break;

                                    default:
                                        // Unlike the numbered cases, the CCG check comes first
                                        // here. Example: isCCGReport true, NetworkSite null,
                                        // option 5 fails the CCG check, fails option 1, and is
                                        // barred from option 5 by the CCG flag, so no input items
                                        // are added.
                                        if (standardReportTabItem.isCCGReport && standardReportTabItem.NetworkSite != null)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.NetworkSite.Network, standardReportTabItem.NetworkSite.NetworkCCG);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 1)
                                        {
                                            // Options 1, 3 and 5 use the single-level input helper
                                            // with a site, route or network site; options 2, 4 and
                                            // 7 use the sub-menu helper with the report's network.
                                            AddInputDialogsContextMenuItems(standardReportTabItem.Site);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 5 && !standardReportTabItem.isCCGReport)
                                        {
                                            AddInputDialogsContextMenuItems(standardReportTabItem.NetworkSite);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 2)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.Network, null);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 3)
                                        {
                                            AddInputDialogsContextMenuItems(standardReportTabItem.Route);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 4)
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.Network, null);
                                        }
                                        else if (standardReportTabItem.StandardReportOption == 7) // 7 = custom
                                        {
                                            AddInputDialogsSubContextMenuItems(standardReportTabItem.Network, null);
                                        }
                                        break;
                                }

                                if (standardReportTabItem.HasPopups)
                                {
                                    // The index is taken after the switch, so it reflects items
                                    // inserted above Select All. Example: [SelectAll, SelectTable,
                                    // Copy] becomes [PDF, Separator, SelectAll, SelectTable, Copy]
                                    // for ID 405, giving index 2.
                                    AddPopupContextMenuItems(ContextMenu.Items.IndexOf(selectAllMenuItem));
                                }
                            }
                            else
                            {
                                // Ad-hoc report tab item
                                UserReportTabItem userReportTabItem = projectBasedTab as UserReportTabItem;

                                if (userReportTabItem != null)
                                {
                                    MenuItem menuItem = new();
                                    menuItem.Header = TryFindResource("command_application_output_pdf_text") as string;
                                    menuItem.Command = AlroVex.SI.UI.Ribbon.ApplicationMenu.OutputToPDFCommand;
                                    // Only this PDF item carries a command parameter, so the
                                    // export command gets "-1" from ad-hoc reports and null from
                                    // the other PDF items.
                                    menuItem.CommandParameter = "-1";
                                    Image menuImage = new();
                                    menuImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
                                    menuImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                                    menuItem.Icon = menuImage;
                                    ContextMenu.Items.Insert(0, menuItem);
                                    ContextMenu.Items.Insert(1, new Separator());
                                    // This separator sits at the very end and divides the command
                                    // items from the report-type note added below it.
                                    ContextMenu.Items.Add(new Separator());

                                    // Report type shown as a note at the bottom of the menu
                                    MenuItem reportTypeMenuItem = new();
                                    Image helpImage = new();
                                    helpImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Help/HELP_Help 16.svg");
                                    helpImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                                    reportTypeMenuItem.Icon = helpImage;

                                    // The option picks the note's text: 3 gives the route text, 2
                                    // and 4 give the network text, and any other value falls back
                                    // to the site text.
                                    int reportType = userReportTabItem.UserReportOption;

                                    switch (reportType)
                                    {
                                        // Route
                                        case 3:
                                            reportTypeMenuItem.Header = TryFindResource("nodeRouteUserReport") as string;
                                            break;
                                        // Network
                                        case 2:
                                        case 4:
                                            reportTypeMenuItem.Header = TryFindResource("nodeNetworkUserReport") as string;
                                            break;
                                        // Site
                                        default:
                                            reportTypeMenuItem.Header = TryFindResource("nodeSiteUserReport") as string;
                                            break;
                                    }

                                    // The note uses the note brush and ignores hit testing, so it
                                    // cannot be hovered or clicked. Having no command, it is also
                                    // skipped by the CommandTarget loop below.
                                    reportTypeMenuItem.Foreground = TryFindResource("brushTextBlockNote") as Brush;
                                    reportTypeMenuItem.IsHitTestVisible = false;
                                    ContextMenu.Items.Add(reportTypeMenuItem);
                                }
                                else if (projectBasedTab is ProjectSummaryTabItem)
                                {
                                    MenuItem menuItem = new();
                                    menuItem.Header = TryFindResource("command_application_output_pdf_text") as string;
                                    menuItem.Command = AlroVex.SI.UI.Ribbon.ApplicationMenu.OutputToPDFCommand;
                                    Image menuImage = new();
                                    menuImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
                                    menuImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                                    menuItem.Icon = menuImage;
                                    ContextMenu.Items.Insert(0, menuItem);
                                    ContextMenu.Items.Insert(1, new Separator());

                                    AddVariableRunContextMenuItems();
                                }
                            }
                        }
                    }
                    else if (tabItem is NetworkCCGBasedTabItem)
                    {
                        // Reached only when the DataContext is none of the types checked above,
                        // because the branches are tested on the DataContext first.
                        NetworkCCGBasedTabItem networkCCGBasedTab = tabItem as NetworkCCGBasedTabItem;

                        if (networkCCGBasedTab != null && networkCCGBasedTab.NetworkCCG != null && networkCCGBasedTab.NetworkCCG.Network != null)
                        {
                            AddInputDialogsSubContextMenuItems(networkCCGBasedTab.NetworkCCG.Network, null);
                        }
                    }
                    else
                    {
                        // Any other tab gets only the table selector after Select All, under the
                        // same -1 rule as the project branch.
                        MenuItem selectTableMenuItem = new();
                        Image selectTableImage = new();
                        selectTableImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Select Output Table 16.svg");
                        selectTableImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                        selectTableMenuItem.Icon = selectTableImage;
                        selectTableMenuItem.Header = TryFindResource("stringSelectTable") as string;
                        selectTableMenuItem.Command = SelectTableCommand;

                        int selectAllIdx = ContextMenu.Items.IndexOf(selectAllMenuItem);
                        if (selectAllIdx != -1)
                        {
                            ContextMenu.Items.Insert(selectAllIdx + 1, selectTableMenuItem);
                        }
                    }

                    // Add menu item to export PDF when only the default items are present
                    if (ContextMenu.Items.Count == 2)
                    {
                        MenuItem outputMenuItem = new();
                        outputMenuItem.Header = TryFindResource("command_application_output_pdf_text") as string;
                        outputMenuItem.Command = AlroVex.SI.UI.Ribbon.ApplicationMenu.OutputToPDFCommand;
                        Image outputMenuImage = new();
                        outputMenuImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
                        outputMenuImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                        outputMenuItem.Icon = outputMenuImage;
                        ContextMenu.Items.Insert(0, outputMenuItem);
                        ContextMenu.Items.Insert(1, new Separator());
                    }
                }
            }

            // Commands are targeted at this viewer
            foreach (MenuItem menuItem in ContextMenu.Items.OfType<MenuItem>())
            {
                if (menuItem.Command != null)
                {
                    // Routed commands start from this viewer, even when the same menu instance is
                    // opened from a diagram below, so Copy and Select All act on this document.
                    menuItem.CommandTarget = this;
                }
            }

            // Set the context menus of the diagrams held in the document's sections
            foreach (Block blk in Document.Blocks)
            {
                Section secTable = blk as Section;
                if (secTable == null)
                {
                    continue;
                }

                foreach (Block secBlk in secTable.Blocks)
                {
                    if (secBlk is Paragraph)
                    {
                        foreach (Inline i in (secBlk as Paragraph).Inlines)
                        {
                            // Diagrams are reached only through the chain inline container,
                            // Border, Viewbox, SiteLayout; any other shape at any step is skipped.
                            BitmappableInlineUIContainer inlineContainer = i as BitmappableInlineUIContainer;
                            if (inlineContainer == null)
                            {
                                continue;
                            }

                            // Border.Child is a Viewbox holding the SiteLayout
                            Border border = inlineContainer.Child as Border;
                            if (border == null)
                            {
                                continue;
                            }

                            Viewbox viewbox = border.Child as Viewbox;
                            if (viewbox == null)
                            {
                                continue;
                            }

                            SiteLayout siteLayout = viewbox.Child as SiteLayout;
                            if (siteLayout == null)
                            {
                                continue;
                            }

                            if (siteLayout.ContextMenu == null || siteLayout.ContextMenu.Items.IsEmpty)
                            {
                                // The layout gets the same menu instance as the viewer, not a
                                // copy, so changes to one show in both.
                                siteLayout.ContextMenu = ContextMenu;
                            }
                            // The placement is set even when the layout kept its own menu, so that
                            // menu also opens at the mouse.
                            siteLayout.ContextMenu.Placement = PlacementMode.MousePoint;
                        }
                    }
                    else if (secBlk is BlockUIContainer || secBlk is IBitmappableUIContainer)
                    {
                        // Blocks that only implement IBitmappableUIContainer without being a
                        // BlockUIContainer pass the outer test but are skipped here.
                        BlockUIContainer container = secBlk as BlockUIContainer;
                        if (container == null)
                        {
                            continue;
                        }

                        NetworkLayout networkLayout = container.Child as NetworkLayout;
                        if (networkLayout != null)
                        {
                            // Containers holding a NetworkLayout are left untouched; only a
                            // NetworkDisplay child gets its menus updated.
                            continue;
                        }

                        NetworkDisplay networkDisplay = container.Child as NetworkDisplay;
                        if (networkDisplay == null)
                        {
                            continue;
                        }

                        // A display without a menu, or with an empty one, is handed the viewer's
                        // menu; otherwise its own menu is passed back to UpdateContextMenus.
                        if (networkDisplay.ContextMenu == null || networkDisplay.ContextMenu.Items.IsEmpty)
                        {
                            networkDisplay.UpdateContextMenus(ContextMenu);
                        }
                        else
                        {
                            networkDisplay.UpdateContextMenus(networkDisplay.ContextMenu);
                        }
                    }
                }
            }

            // Requests a fresh render of the zoom bar's content at the end of loading; this is
            // skipped while the border or its child is not set.
            if (zoombarBorder != null && zoombarBorder.Child != null)
            {
                zoombarBorder.Child.InvalidateVisual();
            }
        }
    }
}
