/*
 * Builds the entries of this viewer's existing ContextMenu for a network view and for its graph
 * and output-parameter display options. AddInputDialogsSubContextMenuItems inserts network
 * commands at the top of the menu and appends a bold submenu of input-dialog commands at the
 * bottom. AddGraphsContextMenuItems and AddVariableRunContextMenuItems each append a separator, a
 * header that cannot be clicked and checkable items. Those items are two-way bound to Visible
 * flags in the user settings and ordered by Position. All three methods write into the same
 * ContextMenu, so the order in which they are called sets the order of the appended sections.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;

using GongSolutions.Wpf.DragDrop.Utilities;

using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Interaction logic for FlowDocumentScrollViewerEnhanced.xaml
	/// </summary>
	public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
	{
		private void AddInputDialogsSubContextMenuItems(Network network, NetworkCCG ccg = null)
		{
			// A null network leaves the menu unchanged: no items are added and no title is set.
			if (network == null)
			{
				return;
			}

			ContextMenu.Placement = PlacementMode.Right;

			// Menu-level bindings resolve against the network that the menu was built for.
			ContextMenu.DataContext = network;

			// The title line below needs ContextMenu to be a TitledContextMenu, because the
			// explicit cast throws otherwise. It shortens a network name longer than 30 characters
			// to its first 22, "..." and its last 5. For example, a 40-character name shows as 22
			// + 3 + 5 = 30 characters. A folder name longer than 25 characters becomes its first
			// 17, "..." and its last 5, which is 25 characters.
			int menu_position = 0; // Track menu position because the menu items are added at the top of the menu

			((TitledContextMenu)ContextMenu).Title = $"Network: {(network.Name.Length > 30 ? network.Name[..22] + "..." + network.Name.Substring(network.Name.Length - 5, 5) : network.Name)}\nID: {network.NetworkID}, Folder: {(network.NetworkFolder.Name.Length > 25 ? network.NetworkFolder.Name[..17] + "..." + network.NetworkFolder.Name.Substring(network.NetworkFolder.Name.Length - 5, 5) : network.NetworkFolder.Name)}";

			// The network layout and configure commands both receive the network itself as their
			// parameter.
			MenuItem item_noteworkLayout = new();
			item_noteworkLayout.Header = TryFindResource("command_network_layout_text") as string;
			item_noteworkLayout.Command = NetworkSetupRibbonTab.NetworkLayoutCommand;
			item_noteworkLayout.CommandParameter = network;

			Image itemNoteworkLayoutImage = new();
			itemNoteworkLayoutImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Ribbon/NETWORK_Network Layout 16.svg");
			itemNoteworkLayoutImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			item_noteworkLayout.Icon = itemNoteworkLayoutImage;

			// Inserting at menu_position and then incrementing it keeps these items in creation
			// order above whatever the menu already held.
			ContextMenu.Items.Insert(menu_position++, item_noteworkLayout);

			MenuItem item_networkConfigure = new();
			item_networkConfigure.Header = TryFindResource("command_network_configure_text") as string;
			item_networkConfigure.Command = NetworkSetupRibbonTab.NetworkConfigureCommand;
			item_networkConfigure.CommandParameter = network;

			Image itemnetworkConfigureImage = new();
			itemnetworkConfigureImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Ribbon/NETWORK_Modify 16.svg");
			itemnetworkConfigureImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			item_networkConfigure.Icon = itemnetworkConfigureImage;

			ContextMenu.Items.Insert(menu_position++, item_networkConfigure);

			// The phase sequence entry appears only when a CCG is passed, and its command receives
			// that CCG rather than the network.
			if (ccg != null)
			{
				MenuItem itemCCGPhaseSequence = new();
				itemCCGPhaseSequence.Header = TryFindResource("menuitem_networkccg_phasesequence") as string;
				itemCCGPhaseSequence.Command = NetworkSetupRibbonTab.NetworkCCGPhaseSequenceCommand;
				itemCCGPhaseSequence.CommandParameter = ccg;

				Image itemCCGPhaseImage = new();
				itemCCGPhaseImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Ribbon/NETWORK_Phase Sequence 16.svg");
				itemCCGPhaseImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

				itemCCGPhaseSequence.Icon = itemCCGPhaseImage;

				ContextMenu.Items.Insert(menu_position++, itemCCGPhaseSequence);
			}

			MenuItem itemOutputToPDF = new();
			itemOutputToPDF.Header = TryFindResource("command_application_output_pdf_text") as string;
			itemOutputToPDF.Command = ApplicationMenu.OutputToPDFCommand;
			// The PDF output command is given the string "-1" as its parameter, not the network.
			itemOutputToPDF.CommandParameter = "-1";

			Image itemOutputToPDFImage = new();
			itemOutputToPDFImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
			itemOutputToPDFImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			itemOutputToPDF.Icon = itemOutputToPDFImage;

			ContextMenu.Items.Insert(menu_position++, itemOutputToPDF);

			// This separator closes the group inserted at the top, while the next one is appended
			// at the bottom, just before the input-dialog submenu.
			ContextMenu.Items.Insert(menu_position++, new Separator());
			ContextMenu.Items.Add(new Separator());

			// The parent item stays hit-testable so that hovering over it opens its submenu of
			// dialog commands.
			MenuItem menuitemNetworkInput = new()
			{
				Header = TryFindResource("nodeNetworkInput") as string,
				FontWeight = FontWeights.Bold,
				IsHitTestVisible = true
			};

			MenuItem itemNetworkData = new();
			itemNetworkData.Header = TryFindResource("dialogTitleNetworkData") as string;
			itemNetworkData.Command = MainWindow.NetworkInputDialogsCommand;
			// Every input-dialog entry passes a tuple of the dialog kind and the network, so one
			// shared command can tell which dialog to open and for which network.
			itemNetworkData.CommandParameter = (enumNetworkInputDialogs.NetworkDataDialog, network);

			Image itemNetworkDataImage = new();
			itemNetworkDataImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Data 16.svg");
			itemNetworkDataImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			itemNetworkData.Icon = itemNetworkDataImage;
			// FontWeight is inherited in WPF, so each child sets Normal explicitly; otherwise it
			// would take the parent's bold weight.
			itemNetworkData.FontWeight = FontWeights.Normal;

			menuitemNetworkInput.Items.Add(itemNetworkData);

			MenuItem itemNetworkScenarios = new();
			itemNetworkScenarios.Header = TryFindResource("dialogTitleNetworkScenarios") as string;
			itemNetworkScenarios.Command = MainWindow.NetworkInputDialogsCommand;
			itemNetworkScenarios.CommandParameter = (enumNetworkInputDialogs.NetworkScenariosDialog, network);

			Image itemNetworkScenariosImage = new();
			itemNetworkScenariosImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Scenarios 16.svg");
			itemNetworkScenariosImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			itemNetworkScenarios.Icon = itemNetworkScenariosImage;
			itemNetworkScenarios.FontWeight = FontWeights.Normal;

			menuitemNetworkInput.Items.Add(itemNetworkScenarios);

			MenuItem itemDefineCCGs = new();
			itemDefineCCGs.Header = TryFindResource("dialogTitleDefineCCGs") as string;
			itemDefineCCGs.Command = MainWindow.NetworkInputDialogsCommand;
			itemDefineCCGs.CommandParameter = (enumNetworkInputDialogs.DefineCCGsDialog, network);

			Image itemDefineCCGsImage = new();
			itemDefineCCGsImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Define CCGs 16.svg");
			itemDefineCCGsImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			itemDefineCCGs.Icon = itemDefineCCGsImage;
			itemDefineCCGs.FontWeight = FontWeights.Normal;

			menuitemNetworkInput.Items.Add(itemDefineCCGs);

			// The CCG phasing and timing dialog is offered only when the network reports valid
			// CCGs.
			if (network.HasValidCCGs)
			{
				MenuItem itemCCGPhasingTimingCCG = new();
				itemCCGPhasingTimingCCG.Header = TryFindResource("dialogTitlePhasingTimingCCG") as string;
				itemCCGPhasingTimingCCG.Command = MainWindow.NetworkInputDialogsCommand;
				itemCCGPhasingTimingCCG.CommandParameter = (enumNetworkInputDialogs.PhasingTimingCCGDialog, network);

				Image itemCCGPhasingTimingCCGImage = new();
				itemCCGPhasingTimingCCGImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_CCG Phasing & Timing 16.svg");
				itemCCGPhasingTimingCCGImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

				itemCCGPhasingTimingCCG.Icon = itemCCGPhasingTimingCCGImage;
				itemCCGPhasingTimingCCG.FontWeight = FontWeights.Normal;

				menuitemNetworkInput.Items.Add(itemCCGPhasingTimingCCG);
			}

			MenuItem itemNetworkTiming = new();
			itemNetworkTiming.Header = TryFindResource("dialogTitleNetworkTiming") as string;
			itemNetworkTiming.Command = MainWindow.NetworkInputDialogsCommand;
			itemNetworkTiming.CommandParameter = (enumNetworkInputDialogs.NetworkTimingDialog, network);

			Image itemNetworkTimingImage = new();
			itemNetworkTimingImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Timing 16.svg");
			itemNetworkTimingImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

			itemNetworkTiming.Icon = itemNetworkTimingImage;
			itemNetworkTiming.FontWeight = FontWeights.Normal;

			menuitemNetworkInput.Items.Add(itemNetworkTiming);

			// The demand and sensitivity analysis dialog is offered only for networks of the
			// Normal type.
			if (network.NetworkType == enumSINetworkTypes.Normal)
			{
				MenuItem itemNetworkDemandAndSensitivityAnalysisDialog = new();
				itemNetworkDemandAndSensitivityAnalysisDialog.Header = TryFindResource("dialogTitleNetworkDemandAndSensitivityAnalysisDialog") as string;
				itemNetworkDemandAndSensitivityAnalysisDialog.Command = MainWindow.NetworkInputDialogsCommand;
				itemNetworkDemandAndSensitivityAnalysisDialog.CommandParameter = (enumNetworkInputDialogs.NetworkDemandAndSensitivityAnalysisDialog, network);

				Image itemNetworkDemandAndSensitivityAnalysisDialogImage = new();
				itemNetworkDemandAndSensitivityAnalysisDialogImage.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Demand & Sensitivity 16.svg");
				itemNetworkDemandAndSensitivityAnalysisDialogImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

				itemNetworkDemandAndSensitivityAnalysisDialog.Icon = itemNetworkDemandAndSensitivityAnalysisDialogImage;
				itemNetworkDemandAndSensitivityAnalysisDialog.FontWeight = FontWeights.Normal;

				menuitemNetworkInput.Items.Add(itemNetworkDemandAndSensitivityAnalysisDialog);
			}

			// Appended last, after the bottom separator, so the submenu sits at the very end of
			// the menu at this point.
			ContextMenu.Items.Add(menuitemNetworkInput);
		}

		/// <summary>
		/// Appends the graph visibility section: a separator, a header and one checkable item per
		/// configured output graph.
		/// </summary>
		private void AddGraphsContextMenuItems()
		{
			ContextMenu.Items.Add(new Separator());

			// The header cannot be hit, so it acts as a label. The empty Image occupies the icon
			// column, presumably so the header lines up with the items.
			MenuItem graphs_header = new()
			{
				Header = "GRAPHS DISPLAY",
				Icon = new Image(),
				FontWeight = FontWeights.Bold,
				IsHitTestVisible = false
			};
			ContextMenu.Items.Add(graphs_header);

			// ToList takes a snapshot of the settings collection before sorting. OrderBy is
			// stable, so graphs with equal Position keep their collection order.
			foreach (Options_OutputGraph table in UserSettingsManager.Options_OutputGraphs.ToList().OrderBy(table => table.Position))
			{
				// The header comes from the resource "graph_name_" plus the graph id. A missing
				// resource yields a null header. StaysOpenOnClick lets the user toggle several
				// graphs without the menu closing.
				MenuItem menuItem = new() {
					                          Header = TryFindResource("graph_name_" + table.Graphid) as string,
					                          IsCheckable = true,
					                          StaysOpenOnClick = true
					                         };

				// The two-way binding writes each check change straight back to the graph's
				// Visible setting and reflects outside changes to that setting.
				Binding binding = new("Visible")
				{
					Source = table,
					Mode = BindingMode.TwoWay,
					NotifyOnSourceUpdated = true,
					NotifyOnTargetUpdated = true
				};
				menuItem.SetBinding(MenuItem.IsCheckedProperty, binding);

				ContextMenu.Items.Add(menuItem);
			}
		}

		/// <summary>
		/// Appends the output parameter section: a separator, a header, a Select All/Deselect All
		/// toggle and one checkable item per variable run.
		/// </summary>
		private void AddVariableRunContextMenuItems()
		{
			ContextMenu.Items.Add(new Separator());

			MenuItem variable_run_header = new()
			{
				Header = "OUTPUT PARAMETERS",
				Icon = new Image(),
				FontWeight = FontWeights.Bold,
				IsHitTestVisible = false
			};
			ContextMenu.Items.Add(variable_run_header);

			// This toggle is two-way bound to the AllVariableRunsVisible user option, not to any
			// single run.
			MenuItem dummy_item = new()
			{
				FontWeight = FontWeights.Bold,
				IsCheckable = true,
				StaysOpenOnClick = true
			};

			Binding dummy_binding = new("AllVariableRunsVisible")
			{
				Source = UserSettingsManager.UserOptions,
				Mode = BindingMode.TwoWay,
				NotifyOnSourceUpdated = true,
				NotifyOnTargetUpdated = true
			};
			dummy_item.SetBinding(MenuItem.IsCheckedProperty, dummy_binding);

			// The caption is chosen once, from the bound value at build time. With all runs
			// visible the item is checked and reads "Deselect All", otherwise "Select All".
			if (dummy_item.IsChecked)
			{
				dummy_item.Header = "Deselect All";
			}
			else
			{
				dummy_item.Header = "Select All";
			}

			// The same handler is attached to both Checked and Unchecked, so it runs on every
			// change of the toggle.
			dummy_item.Checked += menuItem_CheckedChange;
			dummy_item.Unchecked += menuItem_CheckedChange;

			ContextMenu.Items.Add(dummy_item);

			// Runs follow the same snapshot and stable Position ordering as the graphs above.
			foreach (Options_VariableRun table in UserSettingsManager.Options_VariableRuns.ToList().OrderBy(table => table.Position))
			{
				// Run headers reuse the "graph_name_" resource prefix, keyed here by the run id.
				MenuItem menuItem = new()
				{
					Header = TryFindResource("graph_name_" + table.VariableRun_id) as string,
					IsCheckable = true,
					StaysOpenOnClick = true
				};
				// Each run's check state is two-way bound to its Visible flag, so toggling updates
				// the user settings directly.
				Binding binding = new("Visible")
				{
					Source = table,
					Mode = BindingMode.TwoWay,
					NotifyOnSourceUpdated = true,
					NotifyOnTargetUpdated = true
				};
				menuItem.SetBinding(MenuItem.IsCheckedProperty, binding);

				ContextMenu.Items.Add(menuItem);
			}
		}
	}
}
