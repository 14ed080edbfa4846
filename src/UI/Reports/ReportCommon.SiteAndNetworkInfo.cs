using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using static System.Windows.Application;
using Image = System.Windows.Controls.Image;

namespace AlroVex.SI.UI.Reports;

/// <summary>
///   Common report functions
/// </summary>
internal static partial class ReportCommon
{
    /// <summary>
    ///   Add site information to a report
    /// </summary>
    /// <param name="site">Site to be reported</param>
    /// <param name="parag">The paragraph to which the site should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddSiteInfo(Site site, Paragraph parag)
    {
        // Existing inlines are removed first, so calling this again on the same paragraph rebuilds
        // the heading instead of appending a second one.
        parag.Inlines.Clear();

        Image image = new()
        {
            Stretch = Stretch.None,
            Width = 19,
            Height = 19,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            Source = SvgHelper.GetSiteTypeIcon(site.Sitetype),
            SnapsToDevicePixels = true
        };

        // The copy height, source height and max height all take the image height, so a 19×19 icon
        // copies 19 high.
        var container = new BitmappableInlineUIContainer(image)
        {
            BaselineAlignment = BaselineAlignment.Bottom,
            PreferredCopyHeight = image.Height,
            PreferredCopySourceHeight = image.Height,
            PreferredCopyMaxHeight = image.Height
        };

        if (site.IsSignals && !site.IsPedCrossing && !site.IsSPUI)
        {
            // Signal sites other than ped crossings and SPUI get a 9-unit-wide copy instead of the
            // 19-unit image width; the height stays at the full 19.
            container.PreferredCopyWidth = 9;
            container.PreferredCopySourceWidth = 9;
            container.PreferredCopyMaxWidth = 9;
        }
        else
        {
            container.PreferredCopyWidth = image.Width;
            container.PreferredCopySourceWidth = image.Width;
            container.PreferredCopyMaxWidth = image.Width;
        }

        parag.Inlines.Add(container);

        parag.Inlines.Add(" ");

        var run = new Run
        {
            BaselineAlignment = BaselineAlignment.Center
        };

        // An empty site name prints as "NA". A null name is not equal to "" and is concatenated as
        // nothing.
        run.Text = "Site: [" + site.Intersectionid + "] " + (site.Name == "" ? "NA" : site.Name);
        parag.Inlines.Add(run);

        Run runBracket = new()
        {
            FontWeight = FontWeights.Regular,
            BaselineAlignment = BaselineAlignment.Center
        };

        // SiteFolder is dereferenced without a check, so a site must always have a folder here.
        runBracket.Text = " (" + (site.SiteFolder.Name == "" ? "NA" : site.SiteFolder.Name) + ")";
        parag.Inlines.Add(runBracket);

        // TryFindResource returns null when the key is missing. The cast then yields a null Style,
        // and the paragraph falls back to its default style.
        parag.Style = (Style)Current.TryFindResource("outputReportStyleParagraphSiteName");
        parag.TextAlignment = TextAlignment.Left;

        return parag;
    }

    /// <summary>
    ///   Set size of copy within bitmappable container to match size of image
    /// </summary>
    /// <param name="container">Container whose copy dimensions will be adjusted</param>
    /// <param name="image">The image</param>
    private static void SetCopyDimensionsToMatchImage(BitmappableInlineUIContainer container, Image image)
    {
        // If adding a reduced copy, also specifies the dimensions of the copy, so that it will exactly match the image
        container.PreferredCopyHeight = image.Height;
        container.PreferredCopySourceHeight = image.Height;
        container.PreferredCopyMaxHeight = image.Height;
        container.PreferredCopyWidth = image.Width;
        container.PreferredCopySourceWidth = image.Width;
        container.PreferredCopyMaxWidth = image.Width;
    }

    /// <summary>
    ///   Add network information to a report
    /// </summary>
    /// <param name="network">Network to be reported</param>
    /// <param name="parag">The paragraph to which the network should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddNetworkInfo(Network network, Paragraph parag, bool isRoute = false,
        bool alignRight = false,
        bool includeIcon = false)
    {
        parag.Inlines.Clear();

        Image image = new()
        {
            Source = SvgHelper.GetNetworkTypeIcon(network.NetworkType),
            Margin = new Thickness(0, 0, 0, 0),
            Width = 19,
            Height = 19,
            Stretch = Stretch.None,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            SnapsToDevicePixels = true
        };

        // The icon is hidden but not collapsed, so it still takes up its 19-unit slot. Headings
        // with and without icons therefore keep their text at the same offset.
        if (!includeIcon)
        {
            image.Visibility = Visibility.Hidden;
        }

        // Nearest-neighbour scaling keeps the small icon edges sharp if the image is ever scaled.
        RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);

        var container = new BitmappableInlineUIContainer(image)
        {
            BaselineAlignment = BaselineAlignment.Center
        };
        // This must run after Width and Height are set on the image, because it copies those
        // values.
        SetCopyDimensionsToMatchImage(container, image);

        parag.Inlines.Add(container);
        parag.Inlines.Add(" ");

        var run = new Run
        {
            BaselineAlignment = BaselineAlignment.Center
        };

        run.Text = "Network: [" + network.NetworkID + "] " + (network.Name == "" ? "NA" : network.Name);
        parag.Inlines.Add(run);

        Run runBracket = new()
        {
            FontWeight = FontWeights.Regular,
            BaselineAlignment = BaselineAlignment.Center
        };
        runBracket.Text = " (" + (network.NetworkFolder.Name == "" ? "NA" : network.NetworkFolder.Name) + ")";
        parag.Inlines.Add(runBracket);

        // Route headings and network headings use different paragraph styles. Only the style key
        // changes between them.
        parag.Style = isRoute
            ? (Style)Current.TryFindResource("outputReportStyleParagraphSiteNameRoute")
            : (Style)Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork");

        // Alignment is always set explicitly, so a reused paragraph does not keep the alignment
        // from earlier use.
        if (alignRight)
        {
            parag.TextAlignment = TextAlignment.Right;
        }
        else
        {
            parag.TextAlignment = TextAlignment.Left;
        }

        return parag;
    }

    /// <summary>
    ///   Add network information to a report
    /// </summary>
    /// <param name="network">Network to be reported</param>
    /// <param name="parag">The paragraph to which the network should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddNetworkInfoWithAssignColor(Network network, Paragraph parag, bool isRoute = false,
        bool alignRight = false)
    {
        parag.Inlines.Clear();

        // The -4 bottom margin lowers the icon towards the text baseline. A plain
        // InlineUIContainer is used here, so no copy dimensions are set.
        Image image = new()
        {
            Source = SvgHelper.GetNetworkTypeIcon(network.NetworkType),
            Margin = new Thickness(0, 0, 0, -4),
            Width = 19,
            Height = 19,
            Stretch = Stretch.None,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            SnapsToDevicePixels = true
        };
        RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);

        InlineUIContainer uiContainer = new(image);

        parag.Inlines.Add(uiContainer);
        parag.Inlines.Add(" ");

        var run = new Run();
        // The prefix and format come from string resources. The format is expected to take {0} as
        // the network name and {1} as the folder name, with "NA" substituted for empty values.
        run.Text = ReportCommon.TryFindStringResource("reportHeaderNetworkPrefix") + " " + network.NetworkID +
                   string.Format(ReportCommon.TryFindStringResource("stringReportNameStringFormatNetworkFolders"),
                       network.Name == "" ? "NA" : network.Name,
                       network.NetworkFolder.Name == "" ? "NA" : network.NetworkFolder.Name);

        parag.Inlines.Add(run);

        parag.Style = (Style)Current.TryFindResource("outputReportStyleParagraphSiteNameScheme");

        if (alignRight)
        {
            parag.TextAlignment = TextAlignment.Right;
        }
        else
        {
            parag.TextAlignment = TextAlignment.Left;
        }

        return parag;
    }

    /// <summary>
    ///   Add OD information to a report
    /// </summary>
    /// <param name="scheme">Scheme to be reported</param>
    /// <param name="parag">The paragraph to which the network should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddTripInfo(AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone dest,
        Paragraph parag, bool alignRight = false)
    {
        parag.Inlines.Clear();

        Image image = new()
        {
            Source = SvgHelper.GetNetworkTypeIcon(scheme.Network.NetworkType),
            Margin = new Thickness(0, 0, 0, -4),
            Width = 19,
            Height = 19,
            Stretch = Stretch.None,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            SnapsToDevicePixels = true
        };
        RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);

        InlineUIContainer uiContainer = new(image);

        parag.Inlines.Add(uiContainer);
        parag.Inlines.Add(" ");

        var run = new Run();
        // Empty zone names show as "NA". For example, an empty origin name with ID 3 gives
        // "Origin:[NA(ID:3)]".
        run.Text = "Trip (" +
                   "Origin:[" + (origin.Zone.Name == "" ? "NA" : origin.Zone.Name) + "(ID:" + origin.Zone.ID + ")], " +
                   "Destination: [" + (dest.Zone.Name == "" ? "NA" : dest.Zone.Name) + "(ID:" + dest.Zone.ID + ")]" +
                   " )";

        parag.Inlines.Add(run);

        parag.Style = (Style)Current.TryFindResource("outputReportStyleParagraphSiteNameScheme");

        if (alignRight)
        {
            parag.TextAlignment = TextAlignment.Right;
        }
        else
        {
            parag.TextAlignment = TextAlignment.Left;
        }

        return parag;
    }

    /// <summary>
    ///   Add OD information to a report
    /// </summary>
    /// <param name="scheme">Scheme to be reported</param>
    /// <param name="parag">The paragraph to which the network should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddZonesInfo(AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone dest,
        Paragraph parag,
        bool alignRight = false)
    {
        var run = new Run();
        // The leading "\n" puts each zone on its own line inside the same paragraph.
        run.Text = "\nZone Origin: " + (origin.Zone.Name == "" ? "NA" : origin.Zone.Name) + "(ID: " + origin.Zone.ID +
                   ")";
        parag.Inlines.Add(run);

        Run runD = new();
        runD.Text = "\nZone Destination: " + (dest.Zone.Name == "" ? "NA" : dest.Zone.Name) + "(ID: " + dest.Zone.ID +
                    ")";
        parag.Inlines.Add(runD);

        return parag;
    }

    /// <summary>
    ///   Add OD information to a report using an OD selection
    /// </summary>
    /// <param name="scheme">Scheme to be reported</param>
    /// <param name="parag">The paragraph to which the network should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddTripInfoFromSelection(AssignScheme scheme, AssignZoneODSelection ODselection,
        Paragraph parag,
        bool alignRight = false)
    {
        // This clears the paragraph as the other heading builders do. Any zone lines added earlier
        // are lost if it is called afterwards.
        parag.Inlines.Clear();

        Image image = new()
        {
            Source = SvgHelper.GetNetworkTypeIcon(scheme.Network.NetworkType),
            Margin = new Thickness(0, 0, 0, -4),
            Width = 19,
            Height = 19,
            Stretch = Stretch.None,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            SnapsToDevicePixels = true
        };
        RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.NearestNeighbor);

        InlineUIContainer uiContainer = new(image);

        parag.Inlines.Add(uiContainer);
        parag.Inlines.Add(" ");

        var run = new Run();
        // The "\n" puts the preset name on a new line below the icon and space, so the icon stands
        // alone on the first line.
        run.Text = "\nO-D Preset: " + ODselection.Name;
        // Bold is set on the run itself, so it applies whatever the paragraph style's weight is.
        run.FontWeight = FontWeights.Bold;
        parag.Inlines.Add(run);

        parag.Style = (Style)Current.TryFindResource("outputReportStyleParagraphSiteNameScheme");

        if (alignRight)
        {
            parag.TextAlignment = TextAlignment.Right;
        }
        else
        {
            parag.TextAlignment = TextAlignment.Left;
        }

        return parag;
    }

    /// <summary>
    ///   Add OD information to a report using an OD selection
    /// </summary>
    /// <param name="scheme">Scheme to be reported</param>
    /// <param name="parag">The paragraph to which the network should be added</param>
    /// <returns>Paragraph</returns>
    public static Paragraph AddZonesInfoFromSelection(AssignScheme scheme, AssignZoneODSelection ODselection,
        Paragraph parag,
        bool alignRight = false)
    {
        var run = new Run();
        run.Text = "\nO-D Preset: " + ODselection.Name;
        run.FontWeight = FontWeights.Bold;
        parag.Inlines.Add(run);

        return parag;
    }
}
