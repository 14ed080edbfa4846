using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// This class provides common methods for obtaining information displayed in report headers.
    /// Note that reports combine all the site names in a Paragraph, because it is useful to have the text in the 'flow document' 
    /// so it can be copied and pasted to Word or the Output pane in a different language.
    /// The legacy routines assemble the information into a Table.
    /// </summary>
    internal static partial class ReportCommon
    {
        /// <summary>
        /// Get the NetworkSite data and convert into a Paragraph which can be added to the Flow Document.
        /// This version just uses a Paragraph, rather than a Table.
        /// This version is applied as the report header
        /// </summary>
        /// <param name="nsite"></param>
        /// <param name="parag"></param>
        /// <param name="isRouteSite"></param>
        /// <param name="retainPreviousParapgraph"></param>
        /// <returns></returns>
        public static Paragraph AddNetworkSiteInfo(NetworkSite nsite, Paragraph parag, bool isRouteSite = false, bool retainPreviousParapgraph = false)
        {
            //---Adding site information title to paragraph---
            if (isRouteSite)                                        { parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute");      } 
            else                                                    { parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork");    }

            parag.TextAlignment = TextAlignment.Left;

            // When retainPreviousParapgraph is true, the icon and text are appended after whatever
            // inlines are already there. Style and alignment set above still replace the
            // paragraph-wide values, so earlier content takes on the new style too.
            if (!retainPreviousParapgraph)
            {
                parag.Inlines.Clear();
            }

            // A new Image is needed on every call, because a UI element can have only one parent.
            // Reusing one across paragraphs would make WPF throw when it is added a second time.
            Image img = new Image() { Width = 19, Height = 19 , Stretch = Stretch.None, Source = SvgHelper.GetSiteTypeIcon(nsite.Site.Sitetype), SnapsToDevicePixels = true };
            // The container holds the copy sizes used when the paragraph is copied out. Height is
            // fixed to the image height, 19, and the width is set by the site-type check below.
            BitmappableInlineUIContainer uiContainer = new BitmappableInlineUIContainer(img) { BaselineAlignment = BaselineAlignment.Bottom, PreferredCopyHeight = img.Height, PreferredCopySourceHeight = img.Height, PreferredCopyMaxHeight = img.Height };

            // Signals sites that are neither pedestrian crossings nor SPUI get a preferred copy
            // width of 9 while the copy height stays at the image's 19. Every other site type
            // copies at the full 19 by 19. The on-screen Image keeps its 19 width either way; only
            // the copied size changes.
            if (nsite.Site.IsSignals && !nsite.Site.IsPedCrossing && !nsite.Site.IsSPUI)
            {
                uiContainer.PreferredCopyWidth = 9;
                uiContainer.PreferredCopySourceWidth = 9;
                uiContainer.PreferredCopyMaxWidth = 9;
            }
            else
            {
                uiContainer.PreferredCopyWidth = img.Width;
                uiContainer.PreferredCopySourceWidth = img.Width;
                uiContainer.PreferredCopyMaxWidth = img.Width;
            }

            parag.Inlines.Add(uiContainer);
            // The space is a separate inline, so copied text reads "icon, space, Site: …" rather
            // than running the text into the icon.
            parag.Inlines.Add(" ");//---Adding spacing---


            //---Adding Intersection ID---
            Run run = new Run()
            {
                BaselineAlignment = BaselineAlignment.Center,
                Text = "Site: [" + nsite.Site.Intersectionid + "] " + (nsite.Site.Name == "" ? "NA" : nsite.Site.Name)
            };

            parag.Inlines.Add(run);

            // Regular weight overrides the paragraph style's weight, so the folder is set apart
            // from the identifier and name. A folder named "" shows as " (NA)".
            Run run1 = new Run()
            {
                FontWeight = FontWeights.Regular,
                BaselineAlignment = BaselineAlignment.Center,
                Text = " (" + (nsite.Site.SiteFolder.Name == "" ? "NA" : nsite.Site.SiteFolder.Name) + ")"
            };

            // nsite.Site.SiteFolder must be non-null here. Only an empty name is replaced with
            // "NA"; a null object throws.
            parag.Inlines.Add(run1);

            return parag;
        }

        /// <summary>
        /// Gets the NetworkCCG data and converts it into a paragraph which can be added to the flow document
        /// </summary>
        /// <param name="ccg"></param>
        /// <param name="parag"></param>
        /// <param name="isRouteSite"></param>
        /// <param name="retainPreviousParagraph"></param>
        /// <returns></returns>
        public static Paragraph AddCCGInfo(NetworkCCG ccg, Paragraph parag, bool isRouteSite = false, bool retainPreviousParagraph = false)
        {
            // The flag works as in AddNetworkSiteInfo, except that here clearing happens before
            // the style is applied. Either way, the style ends up applying to the whole paragraph.
            if (!retainPreviousParagraph)
            {
                parag.Inlines.Clear();
            }

            //---Adding CCG information title to paragraph---

            //CCG icon--
            var imgNetworkIcon = new Image() { Width = 19, Height = 19, Stretch = Stretch.None, Margin = new System.Windows.Thickness(0, 0, 0, -4), Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Project Pane/PANE_CCG 19.svg"), SnapsToDevicePixels = true};
            // Nearest-neighbour scaling keeps the 19-pixel icon crisp if the document is zoomed or
            // scaled, instead of blurring it with interpolation.
            RenderOptions.SetBitmapScalingMode(imgNetworkIcon, BitmapScalingMode.NearestNeighbor);
            var imgNetworkIconIC = new InlineUIContainer(imgNetworkIcon);
            parag.Inlines.Add(imgNetworkIconIC);
            parag.Inlines.Add(" "); //---Adding spacing---

            //CCG name--
            Run run = new()
            {
                Text = TryFindStringResource("reportHeaderCCGPrefix") + " " + ccg.NetworkCCGID + string.Format(TryFindStringResource("stringReportNameStringFormat"), ccg.Name == "" ? "NA" : ccg.Name)
            };
            parag.Inlines.Add(run);

            //Applying the correct style               
            if (isRouteSite)    { parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute");   }
            else                { parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork"); }

            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Get the NetworkSite data and convert into a Table which can be added to the Flow Document.
        /// This is the legacy style of the report header.
        /// </summary>
        /// <param name="nsite"></param>
        /// <param name="table"></param>
        /// <param name="isRouteSite"></param>
        /// <returns></returns>
        public static Table AddNetworkSiteInfo(NetworkSite nsite, Table table, bool isRouteSite = false)
        {
            #region Table Complications
            //---Adding table as container for site information---
            table.BorderThickness = new System.Windows.Thickness(1);
            table.Margin = new System.Windows.Thickness(0);
            table.Padding = new System.Windows.Thickness(0);

            // Columns and the row group are added to the table that is passed in. The row is then
            // placed in RowGroups[0], so the table must start with no columns or row groups for
            // the two cells to line up with these two columns.
            table.Columns.Add(new TableColumn());//Site info column
            table.Columns.Add(new TableColumn());//Network info column

            table.RowGroups.Add(new TableRowGroup());

            TableRow tableRow = new TableRow();
            table.RowGroups[0].Rows.Add(tableRow);
            #endregion

            //---Adding site information title to paragraph---
            Paragraph parag = new Paragraph();
            parag.Style = isRouteSite ? (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute") : (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork");
            parag.TextAlignment = TextAlignment.Left;

            TableCell tableCellSite = new TableCell();
            tableCellSite.Blocks.Add(parag);

            //siteIcon--
            var imgSiteIcon = new Image() { Width = 19, Height = 19, Stretch = Stretch.None, Source = SvgHelper.GetSiteTypeIcon(nsite.Site.Sitetype), SnapsToDevicePixels = true };
            var siteIcon = new BitmappableInlineUIContainer(imgSiteIcon) { BaselineAlignment = BaselineAlignment.Bottom, PreferredCopyHeight = imgSiteIcon.Height, PreferredCopySourceHeight = imgSiteIcon.Height, PreferredCopyMaxHeight = imgSiteIcon.Height };

            if (nsite.Site.IsSignals && !nsite.Site.IsPedCrossing && !nsite.Site.IsSPUI)
            {
                siteIcon.PreferredCopyWidth = 9;
                siteIcon.PreferredCopySourceWidth = 9;
                siteIcon.PreferredCopyMaxWidth = 9;
            }
            else
            {
                siteIcon.PreferredCopyWidth = imgSiteIcon.Width;
                siteIcon.PreferredCopySourceWidth = imgSiteIcon.Width;
                siteIcon.PreferredCopyMaxWidth = imgSiteIcon.Width;
            }

            parag.Inlines.Add(siteIcon);
            parag.Inlines.Add(" "); //---Adding spacing---

            // The format resource takes the name as {0} and the folder as {1}. Both fall back to
            // "NA" when empty, and SiteFolder must be non-null.
            Run run = new()
            {
                Text = TryFindStringResource("reportHeaderSitePrefix") + " " + nsite.Site.Intersectionid + string.Format(TryFindStringResource("stringReportNameStringFormatSiteFolders"), nsite.Site.Name == "" ? "NA" : nsite.Site.Name, nsite.Site.SiteFolder.Name == "" ? "NA" : nsite.Site.SiteFolder.Name)
            };
            parag.Inlines.Add(run);

            #region NetworkSite
            //---Adding network information title to paragraph---
            Paragraph paragNS = new Paragraph();
            paragNS.Style = isRouteSite ? (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute") : (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork");

            TableCell tableCellNetwork = new TableCell();
            tableCellNetwork.Blocks.Add(paragNS);

            //networkType icon--
            var imgNetworkIcon = new Image() { Width = 19, Height = 19, Stretch = Stretch.None, Margin = new System.Windows.Thickness(0, 0, 0, -4), Source = SvgHelper.GetNetworkTypeIcon(nsite.Network.NetworkType)};
            RenderOptions.SetBitmapScalingMode(imgNetworkIcon, BitmapScalingMode.NearestNeighbor);
            var imgNetworkIconIC = new InlineUIContainer(imgNetworkIcon);
            paragNS.Inlines.Add(imgNetworkIconIC);
            paragNS.Inlines.Add(" "); //---Adding spacing---

            Run run2 = new()
            {
                Text = TryFindStringResource("reportHeaderNetworkPrefix") + " " + nsite.Network.NetworkID + string.Format(TryFindStringResource("stringReportNameStringFormatNetworkFolders"), nsite.Network.Name == "" ? "NA" : nsite.Network.Name, nsite.Network.NetworkFolder.Name == "" ? "NA" : nsite.Network.NetworkFolder.Name)
            };
            paragNS.Inlines.Add(run2);
            #endregion

            // Cell order sets the column order: site on the left, network on the right.
            tableRow.Cells.Add(tableCellSite);
            tableRow.Cells.Add(tableCellNetwork);

            return table;
        }

        /// <summary>
        /// Gets the Route data and converts into a paragraph which can be added to the flow document 
        /// This method is applied as the report header
        /// </summary>
        /// <param name="route"></param>
        /// <param name="parag"></param>
        /// <param name="retainPreviousParagraph"></param>
        /// <returns></returns>
        public static Paragraph AddRouteInfo(Route route, Paragraph parag, bool retainPreviousParagraph = false)
        {
            // When retainPreviousParagraph is true, the route icon and text are appended to the
            // existing inlines. The route style set below then applies to all of them.
            if (!retainPreviousParagraph)
            {
                parag.Inlines.Clear();
            }

            var imgNetworkIcon = new Image()
            {
                Width = 19,
                Height = 19,
                Stretch = Stretch.None,
                Source = SvgHelper.GetRouteTypeIcon(route.RouteType),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new System.Windows.Thickness(0, 0, 0, -4),
                SnapsToDevicePixels = true
            };
            RenderOptions.SetBitmapScalingMode(imgNetworkIcon, BitmapScalingMode.NearestNeighbor);
            var imgNetworkIconIC = new InlineUIContainer(imgNetworkIcon);
            parag.Inlines.Add(imgNetworkIconIC);
            parag.Inlines.Add(" "); //---Adding spacing---

            Run routeRun = new()
            {
                BaselineAlignment = BaselineAlignment.Center,
                Text = "Route: [" + route.RouteID + "] " + (route.Name == "" ? "NA" : route.Name)
            };
            parag.Inlines.Add(routeRun);

            // This method always uses the route style; it has no network/route switch like the
            // site and controller group methods.
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute");
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Gets the Route data and converts it into a Table (route and network) in the legacy header style.
        /// </summary>
        /// <param name="route"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public static Table AddRouteInfo(Route route, Table table)
        {
            #region Table Complications
            //---Adding table as container for route information---
            table.BorderThickness = new System.Windows.Thickness(1);
            table.Margin = new System.Windows.Thickness(0);
            table.Padding = new System.Windows.Thickness(0);

            table.Columns.Add(new TableColumn());//Route info column
            table.Columns.Add(new TableColumn());//Network info column

            table.RowGroups.Add(new TableRowGroup());

            TableRow tableRow = new TableRow();
            table.RowGroups[0].Rows.Add(tableRow);
            #endregion
            // The network cell is built first but added second, so the order of the Cells.Add
            // calls below alone decides column placement.
            TableCell tableCellNetwork = new TableCell();
            #region Network
            //---Adding network information title to paragraph---
            Paragraph paragNS = new Paragraph();

            //networkType icon--
            var imgNetworkIcon = new Image()
            {
                Width = 19,
                Height = 19,
                Stretch = Stretch.None,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Margin = new System.Windows.Thickness(0, 0, 0, 0),
                Source = SvgHelper.GetNetworkTypeIcon(route.Network.NetworkType),
                SnapsToDevicePixels = true
            };
            RenderOptions.SetBitmapScalingMode(imgNetworkIcon, BitmapScalingMode.NearestNeighbor);
            // Centre baseline alignment, together with a zero margin, lines the icon up with the
            // centred runs next to it.
            InlineUIContainer networkIconIC = new InlineUIContainer(imgNetworkIcon) { BaselineAlignment = BaselineAlignment.Center };
            paragNS.Inlines.Add(networkIconIC);
            paragNS.Inlines.Add(" "); //---Adding spacing---

            Run run = new()
            {
                BaselineAlignment = BaselineAlignment.Center,
                Text = "Network: [" + route.Network.NetworkID + "] " + (route.Network.Name == "" ? "NA" : route.Network.Name)
            };
            paragNS.Inlines.Add(run);

            Run run1 = new()
            {
                FontWeight = FontWeights.Regular,
                BaselineAlignment = BaselineAlignment.Center,
                Text = " (" + (route.Network.NetworkFolder.Name == "" ? "NA" : route.Network.NetworkFolder.Name) + ")"
            };
            paragNS.Inlines.Add(run1);

            // The network paragraph also takes the route style, so both cells of the route header
            // match.
            paragNS.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute");

            tableCellNetwork.Blocks.Add(paragNS);
            #endregion

            #region Route
            //---Adding route information title to paragraph---
            Paragraph paragRoute = new Paragraph();

            //routeType icon--
            var imgRouteIcon = new Image()
            {
                Width = 19,
                Height = 19,
                Stretch = Stretch.None,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Margin = new System.Windows.Thickness(0, 0, 0, 0),
                Source = SvgHelper.GetRouteTypeIcon(route.RouteType),
                SnapsToDevicePixels = true
            };
            RenderOptions.SetBitmapScalingMode(imgRouteIcon, BitmapScalingMode.NearestNeighbor);
            InlineUIContainer routeIconIC = new InlineUIContainer(imgRouteIcon) { BaselineAlignment = BaselineAlignment.Center };
            paragRoute.Inlines.Add(routeIconIC);
            paragRoute.Inlines.Add(" "); //---Adding spacing---

            Run run2 = new()
            {
                BaselineAlignment = BaselineAlignment.Center,
                Text = "Route: [" + route.RouteID + "] " + (route.Name == "" ? "NA" : route.Name)
            };
            paragRoute.Inlines.Add(run2);
            paragRoute.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute");
            paragRoute.TextAlignment = TextAlignment.Left;

            TableCell tableCellRoute = new TableCell();
            tableCellRoute.Blocks.Add(paragRoute);
            #endregion
            // The route goes in the left column and the network in the right, matching the order
            // of the columns added above.
            tableRow.Cells.Add(tableCellRoute);
            tableRow.Cells.Add(tableCellNetwork);

            return table;
        }

    }
}
