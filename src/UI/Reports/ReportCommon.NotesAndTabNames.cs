/*
 * Builds text for report tables and saved displays: setup rows for a network's or route's LOS
 * method and model, footnote rows flagging run diagnostics, and tab names for saved movement and
 * lane displays. The footnote overloads pass from site, network site and CCG down to output-set
 * flags. When an assignment scheme is supplied, it chooses which output set is checked. Rows go
 * through addRow into a caller-supplied TableRowGroup in call order. The tab-name methods join a
 * localized short prefix with a display's short name.
 */
using System.Linq;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {

        /// <summary>
        /// Measures how wide a string renders in the table's own font family, style, weight,
        /// stretch, size and flow direction, using the current culture, so the result matches what
        /// the table would draw.
        /// </summary>
        private static double TextWidth(Table table, string value)
        {
            return new FormattedText(
                value,
                System.Globalization.CultureInfo.CurrentCulture,
                table.FlowDirection,
                new Typeface(table.FontFamily, table.FontStyle, table.FontWeight, table.FontStretch),
                table.FontSize,
                table.Foreground).Width;
        }


        #region Setup

        /// <summary>
        /// The method name comes from a resource key built from the LOSMethod value's string form,
        /// and is inserted into the method-description template.
        /// </summary>
        public static void AddRowNetworkLOSMethod(Network network, TableRowGroup rowGroup)
        {

            addRow(string.Format(
                    TryFindStringResource("reportNetworkLOSMethodDescrip_Method"),
                    TryFindStringResource("enumSINetworkLOSMethods_" + network.LOSMethod)),
                rowGroup);
        }

        /// <summary>
        /// Works like the network version, but reads the route's LOSMethod and uses route-specific
        /// resource keys.
        /// </summary>
        public static void AddRowRouteLOSMethod(Route route, TableRowGroup rowGroup)
        {

            addRow(string.Format(
                    TryFindStringResource("reportRouteLOSMethodDescrip_Method"),
                    TryFindStringResource("enumSIRouteLOSMethods_" + route.LOSMethod)),
                rowGroup);
        }

        public static void AddRowNetworkModel(Network network, TableRowGroup rowGroup)
        {
            addRow(string.Format(
                    TryFindStringResource("reportNetworkModel"),
                    network.Model.DisplayName),
                rowGroup);
        }

        #endregion

        #region Footnotes shared by all


        /// <summary>
        /// A null site adds nothing; otherwise the site's most recent output set decides which
        /// footnotes appear.
        /// </summary>
        public static void AddAWSCAndUnsettledResultNote(Site site, TableRowGroup rowGroup)
        {
            switch (site)
            {
                case null:
                    break;
                default:
                    AddAWSCAndUnsettledResultNote(site.Outputset_Mostrecent, rowGroup);
                    break;
            }
        }


        /// <summary>
        /// The tuple switch picks the output set to check. A null network site adds nothing,
        /// whatever the scheme. With no scheme, the site's own SiteOutputset is used. Any non-null
        /// scheme supplies that site's output set through GetNetworkSiteOutputset.
        /// </summary>
        public static void AddAWSCAndUnsettledResultNote(NetworkSite nwsite, TableRowGroup rowGroup, AssignScheme assignScheme = null)
        {
            switch (nwsite, assignScheme)
            {
                case (null, null):
                    break;
                case (null, _):
                    break;
                case (_, null):
                    AddAWSCAndUnsettledResultNote(nwsite.SiteOutputset, rowGroup);
                    break;
                case (_, AssignScheme):
                    Outputset outputset = assignScheme.GetNetworkSiteOutputset(nwsite);
                    AddAWSCAndUnsettledResultNote(outputset, rowGroup);
                    break;
            }
        }


        /// <summary>
        /// Each footnote is added at most once for the whole CCG, not once per site. For example,
        /// if three sites are checked and two have the AWSC flag but none is unsettled, exactly one
        /// AWSC row is added. The AWSC row always comes before the unsettled row.
        /// </summary>
        public static void AddAWSCAndUnsettledResultNote(NetworkCCG ccg, TableRowGroup rowGroup, AssignScheme scheme = null)
        {
            if (ccg is null)
            {
                return;
            }

            // With a scheme, only the scheme's output sets are checked. The early return keeps the
            // sites' own SiteOutputset flags from adding rows as well.
            if (scheme is not null)
            {
                if (ccg.SortedNetworkSites.Any(ns => scheme.GetNetworkSiteOutputset(ns).HasSIDRUNAWSCMsg))
                {
                    addRow(TryFindStringResource("diagnosticMsgAWSCFootnotes"), rowGroup);

                }
                if (ccg.SortedNetworkSites.Any(ns => scheme.GetNetworkSiteOutputset(ns).HasSIDRUNUnsettledMsg))
                {
                    addRow(TryFindStringResource("diagnosticMsgUnsettledResultFootnotes"), rowGroup);
                }

                return;
            }

            // Without a scheme, each site's own SiteOutputset is checked. Any stops at the first
            // site that has the flag.
            if (ccg.SortedNetworkSites.Any(ns => ns.SiteOutputset.HasSIDRUNAWSCMsg))
            {
                addRow(TryFindStringResource("diagnosticMsgAWSCFootnotes"), rowGroup);
            }
            if (ccg.SortedNetworkSites.Any(ns => ns.SiteOutputset.HasSIDRUNUnsettledMsg))
            {
                addRow(TryFindStringResource("diagnosticMsgUnsettledResultFootnotes"), rowGroup);

            }
        }


        /// <summary>
        /// The final step that every other footnote overload reaches. Both footnotes can be added,
        /// AWSC first, and a null output set adds nothing.
        /// </summary>
        public static void AddAWSCAndUnsettledResultNote(Outputset outputset, TableRowGroup rowGroup)
        {
            if (outputset is null)
            {
                return;
            }

            if (outputset.HasSIDRUNAWSCMsg)
            {
                addRow(TryFindStringResource("diagnosticMsgAWSCFootnotes"), rowGroup);
            }
            if (outputset.HasSIDRUNUnsettledMsg)
            {
                addRow(TryFindStringResource("diagnosticMsgUnsettledResultFootnotes"), rowGroup);
            }
        }

        #endregion

        #region Save as displays

        public static string NetworkMovementDisplayTabName(Res_movementdisplay MovementDisplayInfo)
        {
            // A display with no short name gives an empty string here.
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };

            // For these four ids, the tab name is the short name alone, with no localized prefix.
            // A null short name comes back as an empty string, never null.
            if (MovementDisplayInfo.Movementdisplay_id == 29 || MovementDisplayInfo.Movementdisplay_id == 31 || MovementDisplayInfo.Movementdisplay_id == 33 || MovementDisplayInfo.Movementdisplay_id == 34)
            {
                return string.IsNullOrEmpty(displayShortName) ? string.Empty : displayShortName;
            }

            // Unlike the setup rows, the tab-name prefixes are read through
            // SIResourceManager.GetStringResource.
            string siteMovementStr = SIResourceManager.GetStringResource("stringNetworkMovementDisplay_short");

            // Prefix and short name are joined with one space, so a short name "AM" gives
            // "<prefix> AM". An empty or null short name gives the prefix alone, with no trailing
            // space.
            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }

        /// <summary>
        /// Same joining rule as the other tab names, with the network movement-by-routes prefix and
        /// no id exceptions.
        /// </summary>
        public static string NetworkMovementDisplayByRoutesTabName(Res_movementdisplay MovementDisplayInfo)
        {
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };
            string siteMovementStr = SIResourceManager.GetStringResource("stringNetworkMovementDisplayByRoutes_short");

            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }

        /// <summary>
        /// Uses the route movement prefix; the result is the prefix, a space and the short name, or
        /// the prefix alone when the short name is empty.
        /// </summary>
        public static string RouteMovementDisplayTabName(Res_movementdisplay MovementDisplayInfo)
        {
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };
            string siteMovementStr = SIResourceManager.GetStringResource("stringRouteMovementDisplay_short");

            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }

        /// <summary>
        /// Uses the site lane prefix, joined to the short name the same way.
        /// </summary>
        public static string LaneDisplayTabName(Res_movementdisplay MovementDisplayInfo)
        {
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };
            string siteMovementStr = SIResourceManager.GetStringResource("stringSiteLaneDisplay_short");

            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }

        /// <summary>
        /// Uses the network lane prefix, joined to the short name the same way.
        /// </summary>
        public static string NetworkLaneDisplayTabName(Res_movementdisplay MovementDisplayInfo)
        {
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };
            string siteMovementStr = SIResourceManager.GetStringResource("stringNetworkLaneDisplay_short");

            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }

        /// <summary>
        /// Uses the network lane-by-routes prefix, joined to the short name the same way.
        /// </summary>
        public static string NetworkLaneDisplayByRoutesTabName(Res_movementdisplay MovementDisplayInfo)
        {
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };
            string siteMovementStr = SIResourceManager.GetStringResource("stringNetworkLaneDisplayByRoutes_short");

            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }

        /// <summary>
        /// Uses the route lane prefix, joined to the short name the same way.
        /// </summary>
        public static string RouteLaneDisplayTabName(Res_movementdisplay MovementDisplayInfo)
        {
            string displayShortName = MovementDisplayInfo switch
            {
                null => string.Empty,
                _ => MovementDisplayInfo.DisplayShortName
            };
            string siteMovementStr = SIResourceManager.GetStringResource("stringRouteLaneDisplay_short");

            return MovementDisplayInfo switch
            {
                _ when string.IsNullOrEmpty(displayShortName) == false => string.Format("{0} {1}", siteMovementStr, displayShortName),
                _ => siteMovementStr
            };
        }
        #endregion
    }
}
