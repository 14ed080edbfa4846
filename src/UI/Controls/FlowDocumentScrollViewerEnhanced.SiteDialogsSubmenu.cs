/*
 * Adds site-specific entries to this viewer's existing context menu for a given site, and does
 * nothing when the site is null. Four site-level commands and a separator go in at the top, ahead
 * of whatever the menu already holds. A separator and a bold parent item with a submenu of
 * input-dialog entries go at the bottom. Every submenu entry uses the same command,
 * MainWindow.SiteInputDialogsCommand, and tells dialogs apart by a (dialog kind, site) tuple
 * parameter; some entries appear only when the site's flags allow. The menu's title is also set
 * through a cast to TitledContextMenu, so the menu must be of that type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        /// <summary>
        /// Each call only inserts and appends, never removes, so calling it twice on the same menu
        /// adds a second full set of entries. ContextMenu, site.Name and site.SiteFolder.Name must
        /// be non-null, or the property accesses below throw.
        /// </summary>
        private void AddInputDialogsSubContextMenuItems(Site site)
        {
            // Position for the next top-of-menu insert; it goes up by one after each Insert so the
            // top entries keep their written order. After the four commands and the separator it
            // is 5, leaving the menu's earlier items below them.
            int insertIndex = 0;

            // With a null site the menu is left exactly as it was and the method just returns.
            if (site != null)
            {
                // Opens the menu to the right of its placement target instead of at the default
                // position.
                ContextMenu.Placement = PlacementMode.Right;
                // A context menu is shown in its own popup tree and does not inherit DataContext
                // from the viewer. Copying it makes bindings inside the menu resolve against the
                // viewer's data.
                ContextMenu.DataContext = DataContext;
                insertIndex = 0;

                //MenuItem
                MenuItem menuItem;
                // The title set below shortens long names to a head, "..." and the last five
                // characters. A 40-character site name becomes 22 + 3 + 5 = 30 characters, and a
                // 30-character folder name becomes 17 + 3 + 5 = 25. Names at or under 30 and 25
                // characters pass through unchanged. The cast throws InvalidCastException if
                // ContextMenu is not a TitledContextMenu.
                Image image;

                ((TitledContextMenu)ContextMenu).Title = string.Format("Site: {0}\nID: {1}, Folder: {2}",
                    site.Name.Length > 30 ? site.Name.Substring(0, 22) + "..." + site.Name.Substring(site.Name.Length - 5) : site.Name,
                    site.Intersectionid,
                    site.SiteFolder.Name.Length > 25 ? site.SiteFolder.Name.Substring(0, 17) + "..." + site.SiteFolder.Name.Substring(site.SiteFolder.Name.Length - 5) : site.SiteFolder.Name);

                // Site layout entry; the site itself is passed as the command parameter so the
                // command acts on this site and not on a current selection.
                menuItem = new MenuItem();
                // TryFindResource returns null for a missing key instead of throwing, so a missing
                // string leaves the header empty and a missing style leaves the icon unstyled.
                menuItem.Header = TryFindResource("menuitem_site_layout_text") as string;
                menuItem.Command = SiteSetupRibbonTab.SiteLayoutSpecialCommand;
                menuItem.CommandParameter = site;
                image = new Image();
                // A new Image is created for every entry because a WPF element can have only one
                // visual parent and cannot be shared as the Icon of several menu items. The SVG is
                // loaded through a pack URI from the GUIResources assembly.
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Site Layout 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                menuItem.Icon = image;
                // Insert at the running index puts this entry first and pushes later inserts below
                // it.
                ContextMenu.Items.Insert(insertIndex++, menuItem);

                menuItem = new MenuItem();
                menuItem.Header = TryFindResource("menuitem_site_mov_ids_text") as string;
                // Same pattern as above, bound to the movement IDs command with the site as
                // parameter.
                menuItem.Command = SiteSetupRibbonTab.SiteMovementIDsCommand;
                menuItem.CommandParameter = site;
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_MovementIDs 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                menuItem.Icon = image;
                ContextMenu.Items.Insert(insertIndex++, menuItem);

                menuItem = new MenuItem();
                menuItem.Header = TryFindResource("menuitem_site_phase_sequence_text") as string;
                // Phase sequence entry, again with the site as parameter.
                menuItem.Command = SiteSetupRibbonTab.SitePhaseSequenceCommand;
                menuItem.CommandParameter = site;
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Phase Sequence 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                menuItem.Icon = image;
                ContextMenu.Items.Insert(insertIndex++, menuItem);

                // The PDF entry sets no CommandParameter, so its command gets null instead of the
                // site; its header comes from a command resource key, not a menu item key.
                menuItem = new MenuItem();
                menuItem.Header = TryFindResource("command_application_output_pdf_text") as string;
                menuItem.Command = ApplicationMenu.OutputToPDFCommand;
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                menuItem.Icon = image;
                ContextMenu.Items.Insert(insertIndex++, menuItem);

                // Inserted at index 4, this separator closes the top group and divides it from the
                // menu's earlier items.
                ContextMenu.Items.Insert(insertIndex++, new Separator());

                // Add appends at the end, so this separator sits between the earlier items and the
                // submenu added last.
                ContextMenu.Items.Add(new Separator());

                // First create a 'root' with a header that looks to the user like a sub-menu - the 'Site Input' header
                var recentSiteMenuHeaderForTopLevel = new MenuItem();
                // Bold header for the submenu; its children reset FontWeight to Normal so they do
                // not show the bold weight inherited from this parent item.
                recentSiteMenuHeaderForTopLevel.Header = TryFindResource("nodeSiteInput") as string;
                recentSiteMenuHeaderForTopLevel.FontWeight = FontWeights.Bold;
                // Keeps the header responsive to the mouse so hovering or clicking it opens the
                // child entries.
                recentSiteMenuHeaderForTopLevel.IsHitTestVisible = true;

                // Add the input dialogs to the new sub-menu
                MenuItem newMenuItemForRecentSite;

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleIntersection") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // The parameter is a value tuple of the dialog kind and the site. The shared
                // command's handler must read both parts: the first picks the dialog and the
                // second names the site it edits.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.IntersectionDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Intersection 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                // Child entries go into the header's own Items, not the context menu, so they
                // appear only in the submenu.
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleMovementDefinitions") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Movement definitions dialog, with the same tuple pattern and a different dialog
                // kind.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.MovementDefinitionsDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Movement Definitions 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleGeometry") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Geometry dialog entry; the icon file is the lane geometry SVG.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.GeometryDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Geometry 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleLaneMovements") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Lane movements dialog; this ends the always-present first group of four.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.LaneMovementsDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Movements 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                // Shown only for roundabout sites, placed at the end of the first group.
                if (site.IsRoundabout)
                {
                    newMenuItemForRecentSite = new MenuItem();
                    newMenuItemForRecentSite.Header = TryFindResource("dialogTitleRoundaboutData") as string;
                    newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                    newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.RoundaboutsDialog, site);
                    image = new Image();
                    image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Roundabout 16.svg");
                    image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                    newMenuItemForRecentSite.Icon = image;
                    newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                    recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);
                }

                // Shown only when pedestrian data is enabled for the site, still inside the first
                // group.
                if (site.IsPedDataEnabled)
                {
                    newMenuItemForRecentSite = new MenuItem();
                    newMenuItemForRecentSite.Header = TryFindResource("dialogTitlePedestrianMovements") as string;
                    newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                    newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, site);
                    image = new Image();
                    image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Pedestrians 16.svg");
                    image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                    newMenuItemForRecentSite.Icon = image;
                    newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                    recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);
                }

                // Divides the layout dialogs from the demand and data dialogs. Separators are
                // added even if no optional entry before them was added.
                recentSiteMenuHeaderForTopLevel.Items.Add(new Separator());

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleVolumes") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Volumes dialog; always present and first in the second group.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.VolumesDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Volumes 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleSiteScenarios") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Site scenarios dialog, also always present.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.SiteScenariosDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                // Shown only when priority data is enabled; it sits between scenarios and vehicle
                // movements.
                if (site.IsPriorityDataEnabled)
                {
                    newMenuItemForRecentSite = new MenuItem();
                    newMenuItemForRecentSite.Header = TryFindResource("dialogTitlePriorities") as string;
                    newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                    newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.PrioritiesDialog, site);
                    image = new Image();
                    image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Priorities 16.svg");
                    image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                    newMenuItemForRecentSite.Icon = image;
                    newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                    recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);
                }

                // Shown only when gap acceptance data is enabled.
                if (site.IsGapAcceptanceDataEnabled)
                {
                    newMenuItemForRecentSite = new MenuItem();
                    newMenuItemForRecentSite.Header = TryFindResource("dialogTitleGapAcceptanceData") as string;
                    newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                    newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.GapAcceptanceDialog, site);
                    image = new Image();
                    image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Gap Acceptance 16.svg");
                    image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                    newMenuItemForRecentSite.Icon = image;
                    newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                    recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);
                }

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleVehicleMovements") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Vehicle movement data dialog, always present.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.VehicleMovementDataDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Vehicle Movement Data 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                // Shown only for signalised sites, last in the second group. With no flags set the
                // submenu holds 4 + 1 + 3 + 1 + 2 = 11 items; with all five flags it holds 6 + 1 +
                // 6 + 1 + 2 = 16.
                if (site.IsSignals)
                {
                    newMenuItemForRecentSite = new MenuItem();
                    newMenuItemForRecentSite.Header = TryFindResource("dialogTitlePhasingTiming") as string;
                    newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                    newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.PhasingTimingDialog, site);
                    image = new Image();
                    image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Phasing & Timing 16.svg");
                    image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                    newMenuItemForRecentSite.Icon = image;
                    newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                    recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);
                }

                // Divides the data dialogs from the analysis and settings group.
                recentSiteMenuHeaderForTopLevel.Items.Add(new Separator());

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Demand and sensitivity analysis dialog; always present.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.DemandAndSensitivityAnalysisDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Demand & Sensitivity 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                newMenuItemForRecentSite = new MenuItem();
                newMenuItemForRecentSite.Header = TryFindResource("dialogTitleSiteModelSettings") as string;
                newMenuItemForRecentSite.Command = MainWindow.SiteInputDialogsCommand;
                // Labelled from the site model settings resource but opening the
                // AdvancedModelSettingsDialog kind; header key and dialog kind do not share a name
                // here.
                newMenuItemForRecentSite.CommandParameter = (enumInputDialogs.AdvancedModelSettingsDialog, site);
                image = new Image();
                image.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Parameter Settings 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                newMenuItemForRecentSite.Icon = image;
                newMenuItemForRecentSite.FontWeight = FontWeights.Normal;
                recentSiteMenuHeaderForTopLevel.Items.Add(newMenuItemForRecentSite);

                // Add the root header for the new sub-menu to the main context menu
                ContextMenu.Items.Add(recentSiteMenuHeaderForTopLevel);
            }

            // Both the null and non-null paths end here with no result; all effects are changes to
            // the ContextMenu's items and properties.
            return;
        }
    }
}
