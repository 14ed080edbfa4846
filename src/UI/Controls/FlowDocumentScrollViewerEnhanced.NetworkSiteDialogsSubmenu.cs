/*
 * Builds the right-click menu of the enhanced flow document viewer for one network site, taking
 * the site from the NetworkSite wrapper and returning early when there is none. The site's own
 * commands and the PDF export go at the top of the menu, ahead of whatever items it already holds,
 * with a separator after them. A bold submenu of input dialogs goes at the bottom, after another
 * separator; it holds a fixed core of dialogs plus extra ones that depend on the site's
 * roundabout, pedestrian, priority, gap acceptance and signal flags. Each dialog item sends the
 * shared NetworkSiteInputDialogsCommand a tuple of the dialog kind and the site, so a single
 * handler opens whichever dialog was picked.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Ribbon;
namespace AlroVex.SI.UI.Controls
{
	public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
	{
	    /// <summary>
	    /// Reads from and writes to the viewer's existing ContextMenu and never creates or clears
	    /// it, so items already in the menu stay between the entries added here. The menu must be a
	    /// TitledContextMenu, because the title is set through a cast to that type.
	    /// </summary>
	    private void AddInputDialogsSubContextMenuItems(NetworkSite nSite)
	    {
	        // The site is pulled out of the wrapper first, so a null wrapper and a wrapper with no
	        // site lead to the same early return.
	        Site? s = null;

	        if (nSite != null)
	        {
	            s = nSite.Site;
	        }

	        // With no site there is nothing to bind the commands to, so the menu is returned
	        // untouched: no title, no placement change, no items.
	        if (s == null)
	        {
	            return;
	        }

	        // Opens the menu to the right of the point it is attached to, not below it.
	        ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
	        // Copies the viewer's DataContext onto the menu, because a context menu is not part of
	        // the viewer's visual tree and does not inherit it by itself.
	        ContextMenu.DataContext = this.DataContext;

	        // k is the insert position for the top block, so items go in at the head of the list
	        // in the order they are built, ahead of the existing ones. The title set just below
	        // shortens long text to a fixed length: a name longer than 30 characters becomes its
	        // first 22 characters plus "..." plus its last 5, which is 30 characters, so a
	        // 40-character name shows as 30. A folder name longer than 25 characters becomes its
	        // first 17 plus "..." plus its last 5, which is 25.
	        int k = 0;

	        ((TitledContextMenu)ContextMenu).Title = string.Format("Site: {0}\nID: {1}, Folder: {2}",
	            s.Name.Length > 30 ? s.Name.Substring(0, 22) + "..." + s.Name.Substring(s.Name.Length - 5) : s.Name,
	            s.Intersectionid,
	            s.SiteFolder.Name.Length > 25 ? s.SiteFolder.Name.Substring(0, 17) + "..." + s.SiteFolder.Name.Substring(s.SiteFolder.Name.Length - 5) : s.SiteFolder.Name);


            // Site Ribbon

            // Layout
            MenuItem menuitem_site_layout = new MenuItem { Header = TryFindResource("menuitem_site_layout_text") as string, Command = SiteSetupRibbonTab.SiteLayoutSpecialCommand, CommandParameter = s };

	        // The Site Layout item, built just above, carries the site as its CommandParameter, so
	        // the ribbon command acts on this site and not on whatever is selected in the ribbon.
	        Image layout_img = new Image();
	        // Each icon is loaded from a pack URI inside the AlroVex.GUIResources assembly. The
	        // path, including its spaces, must match the embedded resource name exactly.
	        layout_img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Site Layout 16.svg");
	        // TryFindResource returns null when the key is missing, so the icon then gets no style
	        // instead of causing an error. The same is true of every header looked up in this
	        // method.
	        layout_img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        menuitem_site_layout.Icon = layout_img;

	        // Inserting at k and then adding one keeps the top items in order: Layout at 0,
	        // Movement IDs at 1, Phase Sequence at 2, PDF at 3.
	        ContextMenu.Items.Insert(k++, menuitem_site_layout);

            // Movement IDs
            MenuItem menuitem_site_mov_ids = new MenuItem { Header = TryFindResource("menuitem_site_mov_ids_text") as string, Command = SiteSetupRibbonTab.SiteMovementIDsCommand, CommandParameter = s };

	        Image mov_ids_img = new Image();
	        mov_ids_img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_MovementIDs 16.svg");
	        mov_ids_img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        menuitem_site_mov_ids.Icon = mov_ids_img;

	        ContextMenu.Items.Insert(k++, menuitem_site_mov_ids);


	        // Phase Sequence
	        MenuItem menuitem_site_phase_sequence = new MenuItem { Header = TryFindResource("menuitem_site_phase_sequence_text") as string, Command = SiteSetupRibbonTab.SitePhaseSequenceCommand, CommandParameter = s };

	        Image phase_sequence_img = new Image();
	        phase_sequence_img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Phase Sequence 16.svg");
	        phase_sequence_img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        menuitem_site_phase_sequence.Icon = phase_sequence_img;

	        ContextMenu.Items.Insert(k++, menuitem_site_phase_sequence);


	        // The PDF export item has no CommandParameter, unlike the site items above, so the
	        // application command runs without being told which site was clicked.
	        MenuItem menuitem_output_to_pdf = new MenuItem { Header = TryFindResource("command_application_output_pdf_text") as string , Command = ApplicationMenu.OutputToPDFCommand };

	        Image pdf_print_img = new Image();
	        pdf_print_img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
	        pdf_print_img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        menuitem_output_to_pdf.Icon = pdf_print_img;

	        ContextMenu.Items.Insert(k++, menuitem_output_to_pdf);

	        // The separator goes in at index 4, under the PDF item, and moves the items that were
	        // already in the menu down below the new block.
	        ContextMenu.Items.Insert(k, new Separator());
	        // k becomes 5 and is not used again, because everything after this point is appended
	        // to the end of the list.
	        k++;

	        // Add, unlike Insert, puts this separator after all existing items, so it sits right
	        // above the input dialogs submenu that is appended last.
	        ContextMenu.Items.Add(new Separator());

            // The submenu header is bold. Child menu items inherit FontWeight from it, so each
            // child below resets its weight to Normal so that only the header stands out.
            MenuItem miSite_InputDialogsSubMenu = new MenuItem { Header = TryFindResource("nodeSiteInput") as string, FontWeight = FontWeights.Bold, IsHitTestVisible = true };

	        // The tuple (dialog kind, site) is the parameter shape that every input dialog item
	        // here passes to NetworkSiteInputDialogsCommand.
	        MenuItem InputDialogs_1 = new MenuItem { Header = TryFindResource("dialogTitleIntersection") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.IntersectionDialog, s) };

	        Image myIntersection_Img = new Image();
	        myIntersection_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Intersection 16.svg");
	        myIntersection_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        InputDialogs_1.Icon = myIntersection_Img;
	        // Without this line the Intersection entry would show in bold, because it inherits the
	        // weight of its bold parent.
	        InputDialogs_1.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_1);

	        MenuItem InputDialogs_2 = new MenuItem { Header = TryFindResource("dialogTitleMovementDefinitions") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.MovementDefinitionsDialog, s) };

	        Image myMovementDefinitions_Img = new Image();
	        myMovementDefinitions_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Movement Definitions 16.svg");
	        myMovementDefinitions_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        InputDialogs_2.Icon = myMovementDefinitions_Img;
	        InputDialogs_2.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_2);

	        MenuItem InputDialogs_3 = new MenuItem { Header = TryFindResource("dialogTitleGeometry") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.GeometryDialog, s) };

	        Image myGeometry_Img = new Image();
	        myGeometry_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Geometry 16.svg");
	        myGeometry_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        InputDialogs_3.Icon = myGeometry_Img;
	        InputDialogs_3.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_3);

	        MenuItem InputDialogs_4 = new MenuItem { Header = TryFindResource("dialogTitleLaneMovements") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.LaneMovementsDialog, s) };

	        Image myLaneMovements_Img = new Image();
	        myLaneMovements_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Movements 16.svg");
	        myLaneMovements_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        InputDialogs_4.Icon = myLaneMovements_Img;
	        InputDialogs_4.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_4);

	        // The Roundabout Data dialog is offered only for roundabout sites. It comes after the
	        // four geometry dialogs and before the optional pedestrian item.
	        if (s.IsRoundabout)
	        {
		        MenuItem InputDialogs_6 = new MenuItem { Header = TryFindResource("dialogTitleRoundaboutData") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.RoundaboutsDialog, s) };

		        Image RoundaboutData_Img = new Image();
		        RoundaboutData_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Roundabout 16.svg");
		        RoundaboutData_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

		        InputDialogs_6.Icon = RoundaboutData_Img;
		        InputDialogs_6.FontWeight = FontWeights.Normal;

		        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_6);
	        }

            // The pedestrian movements item appears only when pedestrian data is enabled for the
            // site. s2 is the same Site object that s holds here.
            if (nSite != null && nSite.Site != null && nSite.Site.IsPedDataEnabled)
            {
                // Ped Data SubMenu

                var s2 = nSite.Site;
                
                // This item sets its Normal weight in the object initializer instead of setting it
                // afterwards like the items above.
                MenuItem miPedData_InputDialogsSubMenu = new MenuItem ()
                {
                    Header = TryFindResource("dialogTitlePedestrianMovements") as string, 
                    Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, s2),
                    FontWeight = FontWeights.Normal
                };

                Image myPedData_Img = new Image();
                myPedData_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Pedestrians 16.svg");
                myPedData_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

                miPedData_InputDialogsSubMenu.Icon = myPedData_Img;

                miPedData_InputDialogsSubMenu.Command = MainWindow.NetworkSiteInputDialogsCommand;
                miPedData_InputDialogsSubMenu.CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, s);
                
                miSite_InputDialogsSubMenu.Items.Add(miPedData_InputDialogsSubMenu);
            }

	        // A separator divides the lane and geometry group from the demand and data group that
	        // follows.
	        miSite_InputDialogsSubMenu.Items.Add(new Separator());

	        MenuItem miVolumes = new MenuItem { Header = TryFindResource("dialogTitleVolumes") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.VolumesDialog, s) };

	        Image Volumes_Img = new Image();
	        Volumes_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Volumes 16.svg");
	        Volumes_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        miVolumes.Icon = Volumes_Img;
	        miVolumes.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(miVolumes);

	        MenuItem miSiteScenarios = new MenuItem { Header = TryFindResource("dialogTitleSiteScenarios") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.SiteScenariosDialog, s) };

	        Image SiteScenarios_Img = new Image();
	        SiteScenarios_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 16.svg");
	        SiteScenarios_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        miSiteScenarios.Icon = SiteScenarios_Img;
	        miSiteScenarios.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(miSiteScenarios);

	        // The Priorities dialog is offered only when priority data is enabled. It sits after
	        // Site Scenarios, and before Gap Acceptance when both are shown.
	        if (s.IsPriorityDataEnabled)
	        {
		        MenuItem InputDialogs_7 = new MenuItem { Header = TryFindResource("dialogTitlePriorities") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.PrioritiesDialog, s) };

		        Image Priorities_Img = new Image();
		        Priorities_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Priorities 16.svg");
		        Priorities_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

		        InputDialogs_7.Icon = Priorities_Img;
		        InputDialogs_7.FontWeight = FontWeights.Normal;

		        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_7);
	        }

            // The Gap Acceptance dialog is offered only when gap acceptance data is enabled. It is
            // placed after Priorities and before Vehicle Movement Data.
            if (s.IsGapAcceptanceDataEnabled)
            {
		        MenuItem InputDialogs_5 = new MenuItem { Header = TryFindResource("dialogTitleGapAcceptanceData") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.GapAcceptanceDialog, s) };

		        Image GapAcceptanceData_Img = new Image();
		        GapAcceptanceData_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Gap Acceptance 16.svg");
		        GapAcceptanceData_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

		        InputDialogs_5.Icon = GapAcceptanceData_Img;
		        InputDialogs_5.FontWeight = FontWeights.Normal;

		        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_5);
            }

            // Vehicle Data
            MenuItem miVehicleMovementData = new MenuItem ()
            {
                Header = TryFindResource("dialogTitleVehicleMovements") as string, 
                Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.VehicleMovementDataDialog, s),
                FontWeight = FontWeights.Normal
            };

            // Vehicle Movement Data is shown for every site. Its Normal weight was already set in
            // the initializer, so only the icon is added here.
            Image myVehicleMovementData_Img = new Image();
            myVehicleMovementData_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Vehicle Movement Data 16.svg");
            myVehicleMovementData_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

            miVehicleMovementData.Icon = myVehicleMovementData_Img;

            miSite_InputDialogsSubMenu.Items.Add(miVehicleMovementData);

	        // The Phasing and Timing dialog is offered only for signalised sites. It is the last
	        // item of the middle group, just before the second separator.
	        if (s.IsSignals)
	        {
		        MenuItem InputDialogs_8 = new MenuItem { Header = TryFindResource("dialogTitlePhasingTiming") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.PhasingTimingDialog, s) };

		        Image PhasingTiming_Img = new Image();
		        PhasingTiming_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Phasing & Timing 16.svg");
		        PhasingTiming_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

		        InputDialogs_8.Icon = PhasingTiming_Img;
		        InputDialogs_8.FontWeight = FontWeights.Normal;

		        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_8);
	        }

	        // A second separator inside the submenu sets apart the two analysis and settings items
	        // at the end.
	        miSite_InputDialogsSubMenu.Items.Add(new Separator());

            // The demand and sensitivity analysis dialog is always offered and opens the final
            // group of the submenu.
            MenuItem InputDialogs_9 = new MenuItem { Header = TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.DemandAndSensitivityAnalysisDialog, s) };

	        Image DemandAndSensitivityAnalysis_Img = new Image();
	        DemandAndSensitivityAnalysis_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Demand & Sensitivity 16.svg");
	        DemandAndSensitivityAnalysis_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        InputDialogs_9.Icon = DemandAndSensitivityAnalysis_Img;
	        InputDialogs_9.FontWeight = FontWeights.Normal;

	        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_9);

	        // This item's header comes from the site model settings resource key, while it sends
	        // AdvancedModelSettingsDialog as the dialog kind.
	        MenuItem InputDialogs_10 = new MenuItem { Header = TryFindResource("dialogTitleSiteModelSettings") as string, Command = MainWindow.NetworkSiteInputDialogsCommand, CommandParameter = (enumInputDialogs.AdvancedModelSettingsDialog, s) };

	        Image AdvancedModelSettings_Img = new Image();
	        AdvancedModelSettings_Img.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Parameter Settings 16.svg");
	        AdvancedModelSettings_Img.Style = TryFindResource("styleMenuItemImage_16px") as Style;

	        InputDialogs_10.Icon = AdvancedModelSettings_Img;
	        InputDialogs_10.FontWeight = FontWeights.Normal;

	        // Once its last child is added, the whole submenu is appended as the final entry of
	        // the context menu, below the separator added earlier.
	        miSite_InputDialogsSubMenu.Items.Add(InputDialogs_10);

	        // InputDialogs
            ContextMenu.Items.Add(miSite_InputDialogsSubMenu);
	    }
	}
}
