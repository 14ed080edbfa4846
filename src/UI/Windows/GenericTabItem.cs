namespace AlroVex.SI.UI.Windows;

using System;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

/// <summary>
/// A generic tab item for the portrait tool kit etc. Contains methods
/// for accessing SiteBase and NetworkBase item names from TabItems
/// </summary>
public class GenericTabItem
{
    #region Private fields

    /// <summary>
    /// Backing fields are written only through the public properties; none of them raise change
    /// notifications.
    /// </summary>
    private TabItemBase tabItem;

    private string reportName;

    private string itemName;

    private string itemType;

    private int position;

    private bool isSelected;

    #endregion

    #region Construction

    /// <summary>
    /// A generic tab item constructor that can be instatiated
    /// </summary>
    public GenericTabItem(TabItemBase t)
    {
        // Kept so callers can reach the underlying tab after ItemName and ItemType have been
        // derived from it.
        this.TabItem = t;

        // Get the convertors and get values
        this.ReportName = t.FullTabName;
        // -1 marks the tab as not yet ranked; a position is only meaningful once one has been
        // assigned.
        this.Position = -1;
        this.IsSelected = false;

        // The same converters the tab bindings use, so the names shown here match those in the tab
        // headers. No culture or parameter is passed, so the converters must not depend on either.
        TabItemBaseToSiteNetworkNameConverter converterName = new();
        this.ItemName = converterName.Convert(t, typeof(string),
            null, null) as string;

        TabItemBaseToItemTypeConverter converterType = new();
        // The "as string" cast yields null rather than throwing if the converter returns a
        // non-string, so ItemType can be null.
        this.ItemType = converterType.Convert(t, typeof(string), 
            null, null) as string;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The tab item this generic item was created from
    /// </summary>
    public TabItemBase TabItem { get => this.tabItem; set => this.tabItem = value; }

    /// <summary>
    /// Name of the report - the full tab name, so this is a copy - could just use 
    /// that since it can't change and is always available.
    /// </summary>
    public string ReportName { get => this.reportName; set => this.reportName = value; }

    /// <summary>
    /// Name of the item - the site or network name or DRaM file name - can be blank
    /// if task was started without a filename and no file name has yet been specified
    /// or achieved any other way.
    /// </summary>
    public string ItemName { get => this.itemName; set => this.itemName = value; }

    /// <summary>
    /// Whether it's a site, network, scenario, or roundabout
    /// </summary>
    public string ItemType { get => this.itemType; set => this.itemType = value; }

    /// <summary>
    /// Some kind of ranking used to determine which tab to select when one is
    /// deleted. Initially -1.
    /// </summary>
    public int Position { get => this.position; set => this.position = value; }

    /// <summary>
    /// Whether the tab is selected or not - allow multiple selection
    /// </summary>
    public bool IsSelected { get => this.isSelected; set => this.isSelected = value; }

    #endregion
}
