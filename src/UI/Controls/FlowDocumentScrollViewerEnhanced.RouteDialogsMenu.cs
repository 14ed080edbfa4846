/*
 * Builds the route-specific part of this viewer's context menu for a given route. The title shows
 * the route name, ID and network name, and long names are shortened. A 40-character route name
 * becomes its first 22 characters, "...", and its last 5, giving 30. Network names over 25
 * characters are cut to 17 + "..." + 5. Three command items and a separator are inserted at the
 * top of the menu through a running index, so they keep their listed order ahead of the items
 * already there. A separator, a heading and two input-dialog items are then appended at the
 * bottom.
 */
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Enhanced implementation of FlowDocumentScrollViewer with additional features
    /// </summary>

    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {

        // ADD ANY CONTEXT MENU ITEMS RELEVANT FOR INPUT DIALOGS

        private void AddInputDialogsContextMenuItems(Route route)
        {

            // Running insert index for the top block. After the three items it is 3, so the
            // separator lands at index 3, directly under them.
            int separatorPosition = 0;
            MenuItem menuItem;
            Image image;

            // No route was specified

            if (route == null) return;

            // Configure the context menu

            ContextMenu.PlacementTarget = this;
            // The menu opens to the right of this viewer, because the placement target was set to
            // this control just above.
            ContextMenu.Placement = PlacementMode.Right;

            // Link the context menu to this object

            ContextMenu.DataContext = route;

            // INSERT ITEMS AT THE TOP OF THE CONTEXT MENU

            ((TitledContextMenu)ContextMenu).Title = string.Format("Route: {0}\nID: {1}, Network: {2}", route.Name.Length > 30 ? route.Name.Substring(0, 22) + "..." + route.Name.Substring(route.Name.Length - 5) : route.Name, route.RouteID, route.Network.Name.Length > 25 ? route.Network.Name.Substring(0, 17) + "..." + route.Network.Name.Substring(route.Network.Name.Length - 5) : route.Network.Name); 

            // Each item gets its own Image because a WPF element can have only one parent, so a
            // single icon cannot be shared between items.
            menuItem = new MenuItem();
            image = new Image();

            // Route layout

            menuItem.Header = TryFindResource("command_route_layout_text") as string;
            menuItem.Command = RouteSetupRibbonTab.RouteLayoutCommand;
            // The route is passed to the command, so the command acts on this route rather than on
            // any current selection.
            menuItem.CommandParameter = route;
            image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Ribbon/ROUTE_Route Layout 16.svg");
            // TryFindResource returns null when the key is missing, so the "as Style" cast leaves
            // the image unstyled instead of throwing.
            image.Style = (TryFindResource("styleMenuItemImage_16px") as Style);
            menuItem.Icon = image;

            ContextMenu.Items.Insert(separatorPosition++, menuItem);

            menuItem = new MenuItem();
            image = new Image();

            // Configure route

            menuItem.Header = TryFindResource("command_route_configure_text") as string;
            menuItem.Command = RouteSetupRibbonTab.RouteConfigureCommand;
            menuItem.CommandParameter = route;
            image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Ribbon/ROUTE_Modify Route 16.svg");
            image.Style = (TryFindResource("styleMenuItemImage_16px") as Style);
            menuItem.Icon = image;

            ContextMenu.Items.Insert(separatorPosition++, menuItem);

            // Ouput current layout to PDF

            menuItem = new MenuItem();
            image = new Image();
            menuItem.Header = TryFindResource("command_application_output_pdf_text") as string;
            menuItem.Command = ApplicationMenu.OutputToPDFCommand;
            // This command receives the string "-1" rather than the route.
            menuItem.CommandParameter = "-1";
            image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_PDF 16.svg");
            image.Style = (TryFindResource("styleMenuItemImage_16px") as Style);
            menuItem.Icon = image;

            ContextMenu.Items.Insert(separatorPosition++, menuItem);
            // Separates the inserted route commands from the menu's existing items.
            ContextMenu.Items.Insert(separatorPosition++, new Separator());

            // Add appends to the end, so this separator divides the existing items from the
            // input-dialog section.
            ContextMenu.Items.Add(new Separator());

            // Input dialogs

            menuItem = new MenuItem();
            image = new Image();

            menuItem.Header = TryFindResource("nodeRouteInput") as string;
            menuItem.FontWeight = FontWeights.Bold;
            // The heading has no command and ignores hit testing, so it labels the section but
            // cannot be clicked.
            menuItem.IsHitTestVisible = false;

            ContextMenu.Items.Add(menuItem);

            menuItem = new MenuItem();
            image = new Image();

            // Route data

            menuItem.Header = TryFindResource("dialogTitleRouteData") as string;
            menuItem.Command = MainWindow.RouteInputDialogsCommand;
            // The tuple pairs a dialog selector with the route, so one command can open different
            // dialogs depending on the enum value.
            menuItem.CommandParameter = (enumRouteInputDialogs.RouteDataDialog, route);

            image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Input Dialogs/ROUTE INPUT_Route Data 16.svg");
            image.Style = (TryFindResource("styleMenuItemImage_16px") as Style);
            menuItem.Icon = image;

            ContextMenu.Items.Add(menuItem);

            menuItem = new MenuItem();
            image = new Image();

            // Interactive route offsets

            menuItem.Header = TryFindResource("dialogTitleInteractiveOffsets") as string;
            menuItem.Command = MainWindow.RouteInputDialogsCommand;
            // The same command as the route data item, told apart only by the enum in the tuple.
            menuItem.CommandParameter = (enumRouteInputDialogs.RouteInteractiveOffsetsDialog, route);

            image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Input Dialogs/ROUTE INPUT_Interactive Offsets 16.svg");
            image.Style = (TryFindResource("styleMenuItemImage_16px") as Style);
            menuItem.Icon = image;

            ContextMenu.Items.Add(menuItem);

        }

    }
}
