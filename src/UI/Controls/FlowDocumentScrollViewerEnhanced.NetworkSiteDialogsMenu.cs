/*
 * Builds the context-menu entries that the enhanced flow document viewer shows for one network
 * site. It takes the Site from the given NetworkSite and sets the menu's placement, data context
 * and a two-line title. It then inserts the site setup commands and a PDF output command at the
 * top of the existing menu, and appends a bold submenu of input dialog entries at the bottom. Each
 * entry pairs a header looked up from resources with an SVG icon, and is bound to a static command
 * object. Which optional input entries appear depends on flags read from the site.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls;

public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
{
    #region Private methods

    /// <summary>
    /// Adds Input dialogs menu item to the context menu.
    /// </summary>
    private void AddInputDialogsContextMenuItems(NetworkSite nSite)
    {
        // selectedSite holds the Site resolved from nSite, and every command parameter built below
        // passes this same instance.
        Site selectedSite = null;
        // index is the insertion position for the top block. Post-incrementing it after each
        // Insert places each item after the previous one, so the block keeps its order ahead of
        // whatever items the menu already holds. It reaches 5 after the separator that closes the
        // block.
        var index = 0;

        #region Get data model & checks

        // A null network site, or one without a Site, returns before the menu is touched, so its
        // placement, title and items stay as they were.
        if (nSite is null)
            return;

        selectedSite = nSite.Site;

        // Both checks have to come first, because the title step reads Name and SiteFolder from
        // selectedSite.
        if (selectedSite is null)
            return;

        #endregion

        // Opens the menu to the right of its placement target rather than at the mouse position.
        ContextMenu.Placement = PlacementMode.Right;
        // The menu gets the viewer's DataContext so that bindings inside it resolve against the
        // same object. The title step that follows casts ContextMenu to TitledContextMenu, so any
        // other menu type throws InvalidCastException. A name longer than 30 characters becomes
        // its first 22, then "...", then its last 5, which is 30 in all. For example, a
        // 40-character name keeps characters 0–21 and 35–39. Folder names over 25 characters
        // become 17 + 3 + 5 = 25.
        ContextMenu.DataContext = DataContext;

        #region Context menu title

        ((TitledContextMenu)ContextMenu).Title = string.Format("Site: {0}\nID: {1}, Folder: {2}",
            selectedSite.Name.Length > 30
                ? string.Concat(selectedSite.Name.Substring(0, 22), "...", selectedSite.Name.Substring(selectedSite.Name.Length - 5))
                : selectedSite.Name,
            selectedSite.Intersectionid,
            selectedSite.SiteFolder.Name.Length > 25
                ? string.Concat(selectedSite.SiteFolder.Name.Substring(0, 17), "...", selectedSite.SiteFolder.Name.Substring(selectedSite.SiteFolder.Name.Length - 5))
                : selectedSite.SiteFolder.Name);

        #endregion

        #region Site layout, movement IDs & phase sequence

        // The site setup commands come from the ribbon tab and receive the Site itself as their
        // parameter. TryFindResource returns null for a missing key, and "as string" also gives
        // null for a non-string resource, which leaves the header empty instead of throwing.
        MenuItem siteLayoutMenuItem = new()
        {
            Header = TryFindResource("menuitem_site_layout_text") as string,
            Command = SiteSetupRibbonTab.SiteLayoutSpecialCommand,
            CommandParameter = selectedSite
        };

        // Each icon is an SVG loaded from a pack URI in the GUI resources assembly and given the
        // shared 16 px image style. A missing style resource gives null, and the image keeps its
        // default style.
        Image siteLayoutImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Site Layout 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        siteLayoutMenuItem.Icon = siteLayoutImage;

        // Inserted at position 0, so it becomes the first entry, above any items the menu already
        // had.
        ContextMenu.Items.Insert(index++, siteLayoutMenuItem);

        // Second entry of the top block, with the same Site-as-parameter shape as site layout.
        MenuItem movementIDsMenuItem = new()
        {
            Header = TryFindResource("menuitem_site_mov_ids_text") as string,
            Command = SiteSetupRibbonTab.SiteMovementIDsCommand,
            CommandParameter = selectedSite
        };

        Image movementIDsImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_MovementIDs 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        movementIDsMenuItem.Icon = movementIDsImage;

        ContextMenu.Items.Insert(index++, movementIDsMenuItem);

        MenuItem phaseSequenceMenuItem = new()
        {
            Header = TryFindResource("menuitem_site_phase_sequence_text") as string,
            Command = SiteSetupRibbonTab.SitePhaseSequenceCommand,
            CommandParameter = selectedSite
        };

        Image phaseSequenceImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Phase Sequence 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        phaseSequenceMenuItem.Icon = phaseSequenceImage;

        ContextMenu.Items.Insert(index++, phaseSequenceMenuItem);

        #endregion

        #region Save PDF

        // The PDF command gets no CommandParameter, so it is invoked with a null parameter and the
        // site is not passed to it.
        MenuItem savePdfMenuItem = new()
        {
            Header = TryFindResource("command_application_output_pdf_text") as string,
            Command = ApplicationMenu.OutputToPDFCommand
        };

        Image savePdfImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        savePdfMenuItem.Icon = savePdfImage;

        // The PDF entry lands at position 3.
        ContextMenu.Items.Insert(index++, savePdfMenuItem);
        // The separator at position 4 divides the inserted block from the items that were already
        // in the menu.
        ContextMenu.Items.Insert(index++, new Separator());
        // Add appends at the end, unlike Insert, so this separator sits after the pre-existing
        // items and before the input submenu that follows. The resulting order is: four inserted
        // items, a separator, the existing items, a separator, then the submenu.
        ContextMenu.Items.Add(new Separator());

        #endregion

        #region Site input dialogs

        // This parent entry has no Command and serves only as a bold heading that opens the
        // submenu. Its children set FontWeight back to Normal, since FontWeight is an inherited
        // property and they would otherwise take on the bold.
        var nodeSiteInputMenuItem = new MenuItem
        {
            Header = TryFindResource("nodeSiteInput") as string,
            FontWeight = System.Windows.FontWeights.Bold,
        };
        ContextMenu.Items.Add(nodeSiteInputMenuItem);

        // All input dialog entries share MainWindow.NetworkSiteInputDialogsCommand. Their
        // parameter is a value tuple of the dialog kind and the site, and the entries differ only
        // in the enum element of that tuple.
        MenuItem intersectionDataContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleIntersection") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.IntersectionDialog, selectedSite)
        };

        Image intersectionMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Intersection 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        intersectionDataContextMenuItem.Icon = intersectionMenuItemImage;

        // Submenu order follows the order of the Add calls: intersection, movement definitions,
        // geometry and lane movements, then the optional roundabout and pedestrian entries.
        nodeSiteInputMenuItem.Items.Add(intersectionDataContextMenuItem);

        MenuItem movementDefinitionsContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleMovementDefinitions") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.MovementDefinitionsDialog, selectedSite)
        };

        Image movementDefinitionsMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Movement Definitions 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        movementDefinitionsContextMenuItem.Icon = movementDefinitionsMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(movementDefinitionsContextMenuItem);

        MenuItem geometryContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleGeometry") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.GeometryDialog, selectedSite)
        };

        Image geometryMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Geometry 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        geometryContextMenuItem.Icon = geometryMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(geometryContextMenuItem);

        MenuItem laneMovementsContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleLaneMovements") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.LaneMovementsDialog, selectedSite)
        };

        Image laneMovementsMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Movements 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        laneMovementsContextMenuItem.Icon = laneMovementsMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(laneMovementsContextMenuItem);

        #region Roundabout (roundabouts only)

        // Shown only when IsRoundabout is true. Otherwise lane movements is followed directly by
        // pedestrian movements or by the separator.
        if (selectedSite.IsRoundabout)
        {
            MenuItem roundaboutsContextMenuItem = new()
            {
                Header = TryFindResource("dialogTitleRoundaboutData") as string,
                FontWeight = FontWeights.Normal,
                Command = MainWindow.NetworkSiteInputDialogsCommand,
                CommandParameter = (enumInputDialogs.RoundaboutsDialog, selectedSite)
            };

            Image roundaboutsMenuItemImage = new()
            {
                Source = SvgHelper.LoadSvgImage(
                    "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Roundabout 16.svg"),
                Style = TryFindResource("styleMenuItemImage_16px") as Style
            };
            roundaboutsContextMenuItem.Icon = roundaboutsMenuItemImage;

            nodeSiteInputMenuItem.Items.Add(roundaboutsContextMenuItem);
        }

        #endregion

        #region Pedestrian movements (data enabled sites only)

        // Added only when IsPedDataEnabled is true. Like the roundabout entry it comes before the
        // first separator, and either optional entry can appear without the other.
        if (selectedSite.IsPedDataEnabled)
        {
            MenuItem pedestrianMovementsContextMenuItem = new()
            {
                Header = TryFindResource("dialogTitlePedestrianMovements") as string,
                FontWeight = FontWeights.Normal,
                Command = MainWindow.NetworkSiteInputDialogsCommand,
                CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, selectedSite)
            };

            Image pedestrianMovementsMenuItemImage = new()
            {
                Source = SvgHelper.LoadSvgImage(
                    "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Pedestrians 16.svg"),
                Style = TryFindResource("styleMenuItemImage_16px") as Style
            };
            pedestrianMovementsContextMenuItem.Icon = pedestrianMovementsMenuItemImage;

            nodeSiteInputMenuItem.Items.Add(pedestrianMovementsContextMenuItem);
        }

        #endregion

        // Ends the first group. The middle group that follows is volumes, site scenarios, optional
        // priorities and gap acceptance, vehicle movements, and optional phasing.
        nodeSiteInputMenuItem.Items.Add(new Separator());

        #region Volumes & site scenarios

        // Volumes and site scenarios are added for every site.
        MenuItem volumesContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleVolumes") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.VolumesDialog, selectedSite)
        };

        Image volumesMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Volumes 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        volumesContextMenuItem.Icon = volumesMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(volumesContextMenuItem);

        MenuItem siteScenariosContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleSiteScenarios") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.SiteScenariosDialog, selectedSite)
        };

        Image siteScenariosMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        siteScenariosContextMenuItem.Icon = siteScenariosMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(siteScenariosContextMenuItem);

        #endregion

        #region Priorities (priority data enabled sites only)

        // Priorities appear only when IsPriorityDataEnabled is true, placed after site scenarios
        // and ahead of gap acceptance or vehicle movements.
        if (selectedSite.IsPriorityDataEnabled)
        {
            MenuItem prioritiesContextMenuItem = new()
            {
                Header = TryFindResource("dialogTitlePriorities") as string,
                FontWeight = FontWeights.Normal,
                Command = MainWindow.NetworkSiteInputDialogsCommand,
                CommandParameter = (enumInputDialogs.PrioritiesDialog, selectedSite)
            };

            Image prioritiesMenuItemImage = new()
            {
                Source = SvgHelper.LoadSvgImage(
                    "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Priorities 16.svg"),
                Style = TryFindResource("styleMenuItemImage_16px") as Style
            };
            prioritiesContextMenuItem.Icon = prioritiesMenuItemImage;

            nodeSiteInputMenuItem.Items.Add(prioritiesContextMenuItem);
        }

        #endregion

        #region Gap acceptance

        // The gap acceptance entry depends only on IsGapAcceptanceDataEnabled, separately from the
        // priority flag.
        if (selectedSite.IsGapAcceptanceDataEnabled)
        {
            MenuItem gapAcceptanceContextMenuItem = new()
            {
                Header = TryFindResource("dialogTitleGapAcceptanceData") as string,
                FontWeight = FontWeights.Normal,
                Command = MainWindow.NetworkSiteInputDialogsCommand,
                CommandParameter = (enumInputDialogs.GapAcceptanceDialog, selectedSite)
            };

            Image gapAcceptanceMenuItemImage = new()
            {
                Source = SvgHelper.LoadSvgImage(
                    "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Gap Acceptance 16.svg"),
                Style = TryFindResource("styleMenuItemImage_16px") as Style
            };
            gapAcceptanceContextMenuItem.Icon = gapAcceptanceMenuItemImage;

            nodeSiteInputMenuItem.Items.Add(gapAcceptanceContextMenuItem);
        }

        #endregion

        #region Vehicle movements

        // Vehicle movements is always added, so the middle group holds at least three entries even
        // when every optional flag is false.
        MenuItem vehicleMovementsContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleVehicleMovements") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.VehicleMovementDataDialog, selectedSite)
        };

        Image vehicleMovementsMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Vehicle Movement Data 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        vehicleMovementsContextMenuItem.Icon = vehicleMovementsMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(vehicleMovementsContextMenuItem);

        #endregion

        #region Phasing & timing (signalised intersections only)

        // Phasing and timing is offered only when IsSignals is true, and when present it is the
        // last entry before the second separator.
        if (selectedSite.IsSignals)
        {
            MenuItem phasingTimingContextMenuItem = new()
            {
                Header = TryFindResource("dialogTitlePhasingTiming") as string,
                FontWeight = FontWeights.Normal,
                Command = MainWindow.NetworkSiteInputDialogsCommand,
                CommandParameter = (enumInputDialogs.PhasingTimingDialog, selectedSite)
            };

            Image phasingTimingMenuItemImage = new()
            {
                Source = SvgHelper.LoadSvgImage(
                    "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Phasing & Timing 16.svg"),
                Style = TryFindResource("styleMenuItemImage_16px") as Style
            };
            phasingTimingContextMenuItem.Icon = phasingTimingMenuItemImage;

            nodeSiteInputMenuItem.Items.Add(phasingTimingContextMenuItem);
        }

        #endregion

        #region Site analysis MIs

        // Second separator. The two analysis entries after it are always added, so the submenu
        // always ends with demand and sensitivity analysis, then model settings. With every flag
        // false the submenu holds 9 entries and 2 separators; with all five flags true it holds 14
        // entries.
        nodeSiteInputMenuItem.Items.Add(new Separator());

        MenuItem demandAndSensitivityAnalysisContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.DemandAndSensitivityAnalysisDialog, selectedSite)
        };

        Image demandAndSensitivityAnalysisMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Demand & Sensitivity 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        demandAndSensitivityAnalysisContextMenuItem.Icon = demandAndSensitivityAnalysisMenuItemImage;

        nodeSiteInputMenuItem.Items.Add(demandAndSensitivityAnalysisContextMenuItem);

        // The header comes from the dialogTitleSiteModelSettings resource while the parameter
        // carries AdvancedModelSettingsDialog; both belong to this one entry.
        MenuItem advancedModelSettingsContextMenuItem = new()
        {
            Header = TryFindResource("dialogTitleSiteModelSettings") as string,
            FontWeight = FontWeights.Normal,
            Command = MainWindow.NetworkSiteInputDialogsCommand,
            CommandParameter = (enumInputDialogs.AdvancedModelSettingsDialog, selectedSite)
        };

        Image advancedModelSettingsMenuItemImage = new()
        {
            Source = SvgHelper.LoadSvgImage(
                "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Parameter Settings 16.svg"),
            Style = TryFindResource("styleMenuItemImage_16px") as Style
        };
        advancedModelSettingsContextMenuItem.Icon = advancedModelSettingsMenuItemImage;

        // The last item added, so nothing follows it in the submenu or in the context menu.
        nodeSiteInputMenuItem.Items.Add(advancedModelSettingsContextMenuItem);

        #endregion

        #endregion
    }

    #endregion
}
