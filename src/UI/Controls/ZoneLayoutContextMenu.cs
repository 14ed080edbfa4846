/*
 * Builds a titled right-click menu for one scheme zone with two entries that open volume-bin input
 * dialogs. The constructor stores the zone and then fills the menu itself. Both entries use the
 * same shared command and differ only in the dialog kind they pass with the zone's bin.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.Controls;

public class ZoneLayoutContextMenu : TitledContextMenu {
    private AssignSchemeZone schemeZone;

    public ZoneLayoutContextMenu(AssignSchemeZone zone) {
        Zone = zone;
        // Passing this adds the items to this menu; Zone must be set first because it is the
        // argument.
        AddInputDialogsContextMenuItems(Zone, this);
    }

    public AssignSchemeZone Zone {
        get { return schemeZone; }
        private set { schemeZone = value; }
    }

    public void AddInputDialogsContextMenuItems(AssignSchemeZone schemeZone, ContextMenu contextMenu) {
        // A null zone leaves the menu with no items and no title.
        if (schemeZone == null) return;

        var zone = schemeZone.Zone;
        var bin = schemeZone.AssignScheme.VolumeBin;

        contextMenu.Placement = PlacementMode.MousePoint;
        contextMenu.DataContext = this.DataContext;

        MenuItem menuItem;
        Image icon;

        // Names over 30 characters become 22 leading characters, "..." and the last 5, so a
        // 40-character name shows as 30.
        Title = $"Zone: {(zone.Name.Length > 30 ? zone.Name[..22] + "..." + zone.Name[^5..] : zone.Name)}\nID: {zone.ID}";

        menuItem = new MenuItem();
        menuItem.Header = TryFindResource("dialogTitleVolumeStoreAssignBinData") as string;
        menuItem.Command = MainWindow.VolumeBinInputDialogsCommand;
        // The parameter is a value tuple, so the command receives both the dialog kind and the
        // bin.
        menuItem.CommandParameter = (enumVolumeInputDialogs.AssignBinDialog, bin);
        // Keeps the tooltip visible when the command cannot execute and the item is disabled.
        ToolTipService.SetShowOnDisabled(menuItem, true);
        icon = new Image();
        icon.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Bin Data 16.svg");
        icon.Style = TryFindResource("styleMenuItemImage_16px") as Style;
        menuItem.Icon = icon;
        contextMenu.Items.Add(menuItem);

        menuItem = new MenuItem();
        menuItem.Header = TryFindResource("dialogTitleVolumeStoreODVolumes") as string;
        menuItem.Command = MainWindow.VolumeBinInputDialogsCommand;
        menuItem.CommandParameter = (enumVolumeInputDialogs.ODVolumesDialog, bin);
        ToolTipService.SetShowOnDisabled(menuItem, true);
        icon = new Image();
        icon.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_OD Volumes 16.svg");
        icon.Style = TryFindResource("styleMenuItemImage_16px") as Style;
        menuItem.Icon = icon;
        contextMenu.Items.Add(menuItem);
    }
}
