/*
 * Binds a display node to a Site through a dependency property; each non-null change refreshes
 * locations, icon, intersection id, tooltip and popup button, and the overrides pass the site's id
 * and latest output set to the base node.
 */
using System.Windows;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls;

public class SiteSimpleDisplayNode : SimpleDisplayNode
{
    public SiteSimpleDisplayNode(SimpleDisplay parentDisplay) : base(parentDisplay) { }

    public SiteSimpleDisplayNode(Site site, SimpleDisplay parentDisplay) : this(parentDisplay)
    {
        Site = site;
    }

    public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(SiteSimpleDisplayNode), new PropertyMetadata(static (s, e) => ((SiteSimpleDisplayNode)s).OnSiteChanged(e)));

    public override Site? Site
    {
        get => (Site?)GetValue(SiteProperty);
        set => SetValue(SiteProperty, value);
    }
    private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
    {
        // A null Site leaves the earlier icon, tooltip and button state as they were.
        if (Site is null)
            return;

        UpdateLocations();
        siteTypeImage.Source = SvgHelper.GetSiteTypeIcon(Site.Sitetype);
        IntersectionId = Site.Intersectionid;

        switch (Site)
        {
            // Sites with a folder also show the folder name; any other site falls to the second
            // case.
            case { SiteFolder: {} }:
                ToolTip = $"Site: {Site.Name}\nID: {Site.Intersectionid}, Folder: {Site.SiteFolder.Name}";
                break;

            case { }:
                ToolTip = $"Site: {Site.Name}\nSite ID: {Site.Intersectionid}";
                break;
        }

        IsHitTestVisible = true;

        // Enabled only for diagonal pedestrian crossings while the parent display shows pedestrian
        // movements.
        PopupButtonEnabled = Site.IsPedDiagonalCrossing && parentDisplay.ShowPedMovements;
        popupButton.IsHitTestVisible = PopupButtonEnabled;
    }

    protected override string IntersectionIdPath => $"{nameof(Site)}.{nameof(Site.Intersectionid)}";

    /// <summary>
    /// Assumes Site is set; a null Site throws here.
    /// </summary>
    public override string InternalId => Site!.Site_id.ToString();

    public override Outputset? SiteOutputset => Site!.Outputset_Mostrecent;
}
