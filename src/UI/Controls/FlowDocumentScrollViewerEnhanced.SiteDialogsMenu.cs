/*
 * Builds the right-click menu for one site shown in this document viewer. The menu has a title
 * naming the site and its folder, a block of site actions inserted ahead of the items already in
 * ContextMenu, and a bold entry appended at the end whose submenu opens the site's input dialogs.
 * Each item carries a routed command plus a parameter: either the site alone or a tuple holding
 * the site, so the command handlers get the site straight from the item. Some dialog entries
 * appear only when the site's flags are set. The method stores the position of the
 * add-to-selection entry in _selectDeselectIndex, a field the partial class keeps beyond this
 * call, and it expects ContextMenu to already exist and to be a TitledContextMenu.
 */
using Newtonsoft.Json;

using Serilog;

using Serilog.Extensions.Logging;

using AlroVex.GUIResources.Classes;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.Windows;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using GongSolutions.Wpf.DragDrop;

// ReSharper disable RedundantNameQualifier

namespace AlroVex.SI.UI.Controls
{
    // ====================================================================================================================
    // ===================================================== Class: FlowDocumentScrollViewerEnhanced ======================
    // ====================================================================================================================
    #region Class: FlowDocumentScrollViewerEnhanced

    /// <summary>Provides a FlowDocumentScrollViewer with enhanced functionality.</summary>
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        // ================================================================================================================
        // =============================================== Method: Data Grid Context Menu =================================
        // ================================================================================================================
        #region Method: Data Grid Context Menu

        private void AddInputDialogsContextMenuItems(Site site)
        {
            // With a null site the method returns before touching the menu, so ContextMenu keeps
            // exactly the items, title and handlers it already had.
            if (site == null)
                return;

            // index is the insertion position for the top block. Items go in with Insert at 0, 1,
            // 2 and so on, so they appear in the order written and ahead of anything already in
            // the menu. The input-dialog part further down uses Add instead and lands at the end.
            var index = 0;

            // -------------------------------------------------
            // Site Context Menu
            #region Site Context Menu

            ContextMenu.Placement = PlacementMode.Right;
            // A ContextMenu is not part of the viewer's visual tree and does not inherit its
            // DataContext, so the viewer's DataContext is copied across for bindings inside the
            // menu.
            ContextMenu.DataContext = DataContext;
            // The handler runs whenever the menu opens and is added with += on each call of this
            // method. The title cast fails with InvalidCastException unless ContextMenu is a
            // TitledContextMenu. Names longer than 30 characters become the first 22, "..." and
            // the last 5, so a 40-character name shows as 30 characters. Folder names longer than
            // 25 become the first 17, "..." and the last 5, which is 25 characters.
            ContextMenu.Opened += SiteLayout_ContextMenuOpening;

            // Title
            ((TitledContextMenu)ContextMenu).Title =
                $"Site: {(site.Name.Length > 30 ? site.Name.Substring(0, 22) + "..." + site.Name.Substring(site.Name.Length - 5) : site.Name)}\nID: {site.Intersectionid}, Folder: {(site.SiteFolder.Name.Length > 25 ? site.SiteFolder.Name.Substring(0, 17) + "..." + site.SiteFolder.Name.Substring(site.SiteFolder.Name.Length - 5) : site.SiteFolder.Name)}";

            // ===============
            // Site Layout
            // ---------------

            var menuSiteLayout = new MenuItem
                                 {
                                     Header = TryFindResource("menuitem_site_layout_text") as string,
                                     Command = SiteSetupRibbonTab.SiteLayoutSpecialCommand,
                                     CommandParameter = site,
                                     Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Site Layout 16.svg"),
                                                        Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                 };
            // Site Layout takes position 0 and index moves to 1. Its parameter is the bare site,
            // the same form used by the movement-ID and phase-sequence items below.
            ContextMenu.Items.Insert(index++, menuSiteLayout);

            // ===============
            // Select...
            // ---------------

            var menuSelectSite = new MenuItem
                                 {
                                     Header = TryFindResource("contextMenuSelectOnly") as string,
                                     Command = MainWindow.SiteContextMenusCommand,
                                     CommandParameter = (site, enumSISelectionType.SelectOnly),
                                     Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Site Layout 16.svg"),
                                                        Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                 };
            // ShowOnDisabled lets the tooltip still appear when the command's CanExecute greys the
            // item out.
            ToolTipService.SetShowOnDisabled(menuSelectSite, true);
            // Select Only goes to position 1. Its parameter is a tuple of the site and
            // enumSISelectionType.SelectOnly, and the MainWindow.SiteContextMenusCommand handler
            // receives it as one boxed value.
            ContextMenu.Items.Insert(index++, menuSelectSite);

            // Uses the same command as Select Only. Only the enumSISelectionType in the tuple
            // differs, so the handler must tell the two apart by that second element.
            var menuAddSiteToSelection = new MenuItem
                                         {
                                             Header = TryFindResource("contextMenuAddToSelection") as string,
                                             Command = MainWindow.SiteContextMenusCommand,
                                             CommandParameter = (site, enumSISelectionType.AddToSelection),
                                             Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Site Layout 16.svg"),
                                                                Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                         };
            // As with Select Only, the tooltip stays visible while the item is disabled.
            ToolTipService.SetShowOnDisabled(menuAddSiteToSelection, true);

            // The field is set before the insert, so it holds this item's own position. That
            // position is always 2, because the two inserts before it have no conditions. It is
            // kept in a field rather than a local so other members of the partial class can find
            // this item later.
            _selectDeselectIndex = index;

            // Inserted at the recorded position, after which index becomes 3.
            ContextMenu.Items.Insert(index++, menuAddSiteToSelection);

            // MOV IDs
            var menuMovIDs = new MenuItem
                             {
                                 Header = TryFindResource("menuitem_site_mov_ids_text") as string,
                                 Command = SiteSetupRibbonTab.SiteMovementIDsCommand,
                                 CommandParameter = site,
                                 Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_MovementIDs 16.svg"),
                                                    Style = TryFindResource("styleMenuItemImage_16px") as Style }
                             };
            // Movement IDs is inserted at position 3 with the bare site as its parameter.
            ContextMenu.Items.Insert(index++, menuMovIDs);

            // PHASE Sequence
            var menuPHASESequence = new MenuItem
                                    {
                                        Header = TryFindResource("menuitem_site_phase_sequence_text") as string,
                                        Command = SiteSetupRibbonTab.SitePhaseSequenceCommand,
                                        CommandParameter = site,
                                        Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Phase Sequence 16.svg"),
                                                           Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                    };
            // Phase Sequence is inserted at position 4, again with the bare site.
            ContextMenu.Items.Insert(index++, menuPHASESequence);

            // Output to PDF

            var menuOutputToPdf = new MenuItem
                                  {
                                      Header = TryFindResource("command_application_output_pdf_text") as string,
                                      Command = ApplicationMenu.OutputToPDFCommand,
                                      Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg"),
                                                         Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                  };
            // Output to PDF sets no CommandParameter, so its command gets null and works without
            // knowing which site was clicked. It sits at position 5.
            ContextMenu.Items.Insert(index++, menuOutputToPdf);

            // This separator at position 6 closes the inserted block, dividing it from the items
            // that were already in the menu.
            ContextMenu.Items.Insert(index++, new Separator());
            // This second separator is appended at the very end rather than inserted. It divides
            // the existing items from the input-dialog header added next.
            ContextMenu.Items.Add(new Separator());

            #endregion

            // -------------------------------------------------
            // Site Input Dialogs
            #region Site Input Dialogs

            var menuSeparator = new MenuItem { Header = TryFindResource("nodeSiteInput") as string };
            // FontWeight is an inherited property, so the header's bold would pass to its
            // children. That is why each child below sets FontWeight Normal explicitly.
            menuSeparator.FontWeight = FontWeights.Bold;
            // Appended after the trailing separator, the header is the last item in the menu. Its
            // Items collection becomes the submenu.
            ContextMenu.Items.Add(menuSeparator);

            // Site Input Dialog: Movement Data
            var menuMovementsDialog = new MenuItem
                                      {
                                          Header = TryFindResource("dialogTitleIntersection") as string,
                                          FontWeight = FontWeights.Normal,
                                          Command = MainWindow.SiteInputDialogsCommand,
                                          CommandParameter = (enumInputDialogs.IntersectionDialog, site),
                                          Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Intersection 16.svg"),
                                                             Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                      };
            // Each dialog entry is added to the header, not to the menu. All of them share
            // MainWindow.SiteInputDialogsCommand with a tuple of dialog kind then site, which is
            // the reverse of the site-first order in the selection tuples. The handler must unpack
            // them in the matching order.
            menuSeparator.Items.Add(menuMovementsDialog);

            // Site Input Dialog: Movement Definitions
            var menuMovementDefinitionsDialog = new MenuItem
                                                {
                                                    Header = TryFindResource("dialogTitleMovementDefinitions") as string,
                                                    FontWeight = FontWeights.Normal,
                                                    Command = MainWindow.SiteInputDialogsCommand,
                                                    CommandParameter = (enumInputDialogs.MovementDefinitionsDialog, site),
                                                    Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Movement Definitions 16.svg"),
                                                                       Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                                };
            // Movement Definitions has no condition and always appears second in the submenu.
            menuSeparator.Items.Add(menuMovementDefinitionsDialog);

            // Site Input Dialog: Geometry
            var menuGeometryDialog = new MenuItem
                                     {
                                         Header = TryFindResource("dialogTitleGeometry") as string,
                                         FontWeight = FontWeights.Normal,
                                         Command = MainWindow.SiteInputDialogsCommand,
                                         CommandParameter = (enumInputDialogs.GeometryDialog, site),
                                         Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Geometry 16.svg"),
                                                            Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                     };
            // Geometry has no condition and always appears third.
            menuSeparator.Items.Add(menuGeometryDialog);

            // Site Input Dialog: Lane Movements
            var menuLaneMovementsDialog = new MenuItem
                                          {
                                              Header = TryFindResource("dialogTitleLaneMovements") as string,
                                              FontWeight = FontWeights.Normal,
                                              Command = MainWindow.SiteInputDialogsCommand,
                                              CommandParameter = (enumInputDialogs.LaneMovementsDialog, site),
                                              Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Movements 16.svg"),
                                                                 Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                          };
            // Lane Movements completes the four entries that every site gets before the optional
            // ones.
            menuSeparator.Items.Add(menuLaneMovementsDialog);

            // Site Input Dialog: Roundabouts
            if (site.IsRoundabout)
            {
                // The roundabout entry is built only when site.IsRoundabout is true. Otherwise
                // nothing takes its slot, and the later entries move up.
                var menuRoundaboutsData = new MenuItem
                                          {
                                              Header = TryFindResource("dialogTitleRoundaboutData") as string,
                                              FontWeight = FontWeights.Normal,
                                              Command = MainWindow.SiteInputDialogsCommand,
                                              CommandParameter = (enumInputDialogs.RoundaboutsDialog, site),
                                              Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Roundabout 16.svg"),
                                                                 Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                          };
                // Added straight after Lane Movements, so for roundabout sites it is the fifth
                // submenu entry.
                menuSeparator.Items.Add(menuRoundaboutsData);
            }

            // Site Input Dialog: Pedestrian Movement Data
            if (site.IsPedDataEnabled)
            {
                // The pedestrian entry depends only on IsPedDataEnabled, independent of the
                // roundabout check. A site can therefore show both, one or neither.
                var menuPedestrianMovementsData = new MenuItem
                                                  {
                                                      Header = TryFindResource("dialogTitlePedestrianMovements") as string,
                                                      FontWeight = FontWeights.Normal,
                                                      Command = MainWindow.SiteInputDialogsCommand,
                                                      CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, site),
                                                      Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Pedestrians 16.svg"),
                                                                         Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                                  };
                // Placed after the roundabout entry when both are present.
                menuSeparator.Items.Add(menuPedestrianMovementsData);
            }

            // This separator is added whether or not the optional entries were, so it always
            // follows at least the four unconditional entries.
            menuSeparator.Items.Add(new Separator());


            // Site Input Dialog: Volumes
            var menuVolumesDialog = new MenuItem
                                    {
                                        Header = TryFindResource("dialogTitleVolumes") as string,
                                        FontWeight = FontWeights.Normal,
                                        Command = MainWindow.SiteInputDialogsCommand,
                                        CommandParameter = (enumInputDialogs.VolumesDialog, site),
                                        Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Volumes 16.svg"),
                                                           Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                    };
            // Volumes is unconditional and always comes first after the separator.
            menuSeparator.Items.Add(menuVolumesDialog);

            // Site Input Dialog: Site Scenarios
            var menuSiteScenariosDialog = new MenuItem
                                          {
                                              Header = TryFindResource("dialogTitleSiteScenarios") as string,
                                              FontWeight = FontWeights.Normal,
                                              Command = MainWindow.SiteInputDialogsCommand,
                                              CommandParameter = (enumInputDialogs.SiteScenariosDialog, site),
                                              Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 16.svg"),
                                                                 Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                          };
            // Site Scenarios is unconditional and always follows Volumes.
            menuSeparator.Items.Add(menuSiteScenariosDialog);

            // Site Input Dialog: Priorities
            if (site.IsPriorityDataEnabled)
            {
                // The priorities entry appears only when IsPriorityDataEnabled is true.
                var menuPrioritiesDialog = new MenuItem
                                           {
                                               Header = TryFindResource("dialogTitlePriorities") as string,
                                               FontWeight = FontWeights.Normal,
                                               Command = MainWindow.SiteInputDialogsCommand,
                                               CommandParameter = (enumInputDialogs.PrioritiesDialog, site),
                                               Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Priorities 16.svg"),
                                                                  Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                           };

                // Added after Site Scenarios and before any gap-acceptance entry.
                menuSeparator.Items.Add(menuPrioritiesDialog);
            }

            // Site Input Dialog: Gap Acceptance Data
            if (site.IsGapAcceptanceDataEnabled)
            {
                // The gap-acceptance entry is gated by its own flag and is independent of the
                // priorities check.
                var menuGapAcceptanceData = new MenuItem
                                            {
                                                Header = TryFindResource("dialogTitleGapAcceptanceData") as string,
                                                FontWeight = FontWeights.Normal,
                                                Command = MainWindow.SiteInputDialogsCommand,
                                                CommandParameter = (enumInputDialogs.GapAcceptanceDialog, site),
                                                Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Gap Acceptance 16.svg"),
                                                                   Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                            };
                // When both optional entries exist, the order is priorities then gap acceptance.
                menuSeparator.Items.Add(menuGapAcceptanceData);
            }

            // Site Input Dialog: Vehicle Movement Data
            var menuVehicleMovementDataDialog = new MenuItem
                                                {
                                                    Header = TryFindResource("dialogTitleVehicleMovements") as string,
                                                    FontWeight = FontWeights.Normal,
                                                    Command = MainWindow.SiteInputDialogsCommand,
                                                    CommandParameter = (enumInputDialogs.VehicleMovementDataDialog, site),
                                                    Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Vehicle Movement Data 16.svg"),
                                                                       Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                                };
            // Vehicle Movement Data is unconditional, so it always appears even when the optional
            // entries on either side of it are skipped.
            menuSeparator.Items.Add(menuVehicleMovementDataDialog);

            // Site Input Dialog: Phasing & Timing
            if (site.IsSignals)
            {
                // Phasing & Timing appears only for sites with IsSignals set. It stays last in its
                // group, just before the next separator.
                var menuPhasingTimingDialog = new MenuItem
                                              {
                                                  Header = TryFindResource("dialogTitlePhasingTiming") as string,
                                                  FontWeight = FontWeights.Normal,
                                                  Command = MainWindow.SiteInputDialogsCommand,
                                                  CommandParameter = (enumInputDialogs.PhasingTimingDialog, site),
                                                  Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Phasing & Timing 16.svg"),
                                                                     Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                              };
                // Without signals, the separator added next follows Vehicle Movement Data
                // directly.
                menuSeparator.Items.Add(menuPhasingTimingDialog);
            }
            // -------------------

            // Site Input Dialog: Demand and Sensitivity Analysis
            menuSeparator.Items.Add(new Separator());

            // The separator just above is also unconditional, so this final group always has the
            // same two entries.
            var menuDemandAndSensitivityDialog = new MenuItem
                                                 {
                                                     Header = TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string,
                                                     FontWeight = FontWeights.Normal,
                                                     Command = MainWindow.SiteInputDialogsCommand,
                                                     CommandParameter = (enumInputDialogs.DemandAndSensitivityAnalysisDialog, site),
                                                     Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Demand & Sensitivity 16.svg"),
                                                                        Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                                 };
            // Demand and Sensitivity Analysis comes straight after the separator.
            menuSeparator.Items.Add(menuDemandAndSensitivityDialog);

            // Site Input Dialog: Site Model Settings
            var menuSiteModelSettingsDialog = new MenuItem
                                              {
                                                  Header = TryFindResource("dialogTitleSiteModelSettings") as string,
                                                  FontWeight = FontWeights.Normal,
                                                  Command = MainWindow.SiteInputDialogsCommand,
                                                  CommandParameter = (enumInputDialogs.AdvancedModelSettingsDialog, site),
                                                  Icon = new Image { Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Parameter Settings 16.svg"),
                                                                     Style = TryFindResource("styleMenuItemImage_16px") as Style }
                                              };
            // The dialog kind sent is AdvancedModelSettingsDialog, so the handler decides on that
            // enum value, not on the header's resource key. Example: a signalised site with every
            // other flag false ends with 12 submenu children. These are four dialogs, a separator,
            // Volumes, Scenarios, Vehicle Movement Data, Phasing & Timing, a separator and the
            // last two entries.
            menuSeparator.Items.Add(menuSiteModelSettingsDialog);
            // -------------------

            #endregion
        }

        #endregion
    }

    #endregion
}
