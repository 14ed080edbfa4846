/*
 * Builds an HTML detailed-output report for one site within a network and shows it in an embedded
 * web browser. It rebuilds the report whenever the site's output set, the site or network name, or
 * the detailed-table or signal-timing options change. Setting the NetworkSite property subscribes
 * to those change events and renders the first report, after first unsubscribing from the previous
 * site. CreateReport writes the header, the site description, a links block from CreateContents,
 * the tables from CreateTableGroups and a footer into one StringBuilder, then loads that string
 * into the browser. The links block and the table bodies apply the same grouping, ordering and
 * visibility rules, and they point at each other through matching anchor names.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using EVMEVIK;
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for RouteSiteDetailedOutputTabItem.xaml
    /// </summary>
    public partial class RouteSiteDetailedOutputTabItem : NetworkSiteOutputBasedTabItem
    {
        /// <summary>
        /// The Site whose NameChanged event is currently subscribed. It is kept so the handler can
        /// be removed from that same Site when NetworkSite changes or is cleared.
        /// </summary>
        private Site _oldSite;

        public RouteSiteDetailedOutputTabItem()
        {
            // Routes Print Preview and Print to this tab. Both CanExecute handlers set CanExecute
            // to false, so the two commands stay unavailable while this tab handles them.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.PrintPreview, PrintPreviewExecuted, CanPrintPreviewExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, PrintExecuted, CanPrintExecute));

            InitializeComponent();

            // Workaround to get focus back to WinForms control
            webbrowser.MouseDown += Document_MouseButtonDown;
        }

        private void PrintPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CanPrintPreviewExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        private void PrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CanPrintExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        public override void Dispose()
        {
            // The base class is disposed first, then the browser. The mouse handler attached in
            // the constructor is detached last.
            base.Dispose();

            // Dispose of unmanaged resources
            webbrowser.Dispose();
            webbrowser.MouseDown -= Document_MouseButtonDown;
        }

        /// <summary>
        /// Forces focus back to the WinForms control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusOnContent();
        }

        /// <summary>
        /// On setting, registers listeners and creates initial HTML output; on clearing, de-registers listeners.
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Event handlers are removed from the old site before they are added for the new one.
            // Otherwise switching sites would leave the tab rebuilding its report for sites it no
            // longer shows, or rebuilding twice for one change.
            base.NetworkSitePropertyChanged(args);

            if (args.OldValue != null)
            {
                // The same handler serves both settings events, so a change to either the
                // detailed-table options or the signal-timing options rebuilds the report.
                UserSettingsManager.DetailedTableOptionsChanged -= UserSettingsManager_DetailedTableOptionsChanged;
                (args.OldValue as NetworkSite).OutputsetChanged -= NwSite_OutputsetChanged;
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_DetailedTableOptionsChanged;

                _oldSite.NameChanged -= NwSite_NameChanged;
                _oldSite = null;
            }

            if (NetworkSite != null)
            {
                UserSettingsManager.DetailedTableOptionsChanged += UserSettingsManager_DetailedTableOptionsChanged;
                NetworkSite.OutputsetChanged += NwSite_OutputsetChanged;
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_DetailedTableOptionsChanged;

                // The Site reference is cached here because the old NetworkSite's Site is needed
                // later to remove this NameChanged handler.
                _oldSite = NetworkSite.Site;
                _oldSite.NameChanged += NwSite_NameChanged;

                // Renders the initial report as soon as a site is assigned, so the tab never shows
                // an empty browser for a valid site.
                CreateReport();
            }
        }

        /// <summary>
        /// The network name appears in the report header and in every table heading, so a rename
        /// must trigger a rebuild. The handler moves with the Network property just as the site
        /// handlers move with NetworkSite.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                (args.OldValue as SI.Data.Network).NameChanged -= Network_NameChanged;
            }

            if (Network != null)
            {
                Network.NameChanged += Network_NameChanged;
            }
        }

        private void UserSettingsManager_DetailedTableOptionsChanged(object sender, EventArgs e)
        {
            CreateReport();
        }

        #region Site and Network Event Handling

        private void NwSite_NameChanged(object sender, EventArgs e)
        {
            CreateReport();
        }

        private void Network_NameChanged(object sender, EventArgs e)
        {
            CreateReport();
        }

        /// <summary>
        /// The output set can change while the tab is live. Dispatcher.Invoke runs CreateReport on
        /// the thread that owns this tab and blocks the caller until it finishes. Exceptions raised
        /// while invoking are caught and ignored, so they do not reach whoever raised the event.
        /// </summary>
        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    CreateReport();
                }));
            }
            catch 
            { }
        }

        #endregion

        #region Create Report

        /// <summary>
        /// Builds the whole page from scratch on every call and replaces what the browser shows.
        /// The method does nothing when there is no site or the site has no output set yet.
        /// </summary>
        public void CreateReport()
        {
            if (NetworkSite == null || NetworkSite.SiteOutputset == null)
                return;

            // PresentationSource.FromVisual returns null when the main window is not yet connected
            // to a presentation source. In that case the zoom factor stays at 1.
            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
            // devicePixelZoomFactor is also hardcoded to 1. If making changes here, you 
            // will probably need to make changes in MeasureSketchTabItem and
            // normalZoomFactor in SketchOutputTabItem
            double devicePixelZoomFactor = 1;

            if (source != null)
            {
                // M11 of TransformToDevice is the horizontal device-pixel scale. For example, at
                // 150% display scaling it is 1.5, which makes the width 730 × 1.5 = 1095 px.
                Matrix tranforMatrix = source.CompositionTarget.TransformToDevice;
                // By using one scale for both X and Y, rounding errors, impacting alignment of
                // text and on-board notes will not occur 
                devicePixelZoomFactor = tranforMatrix.M11;
            }

            var width = 730 * devicePixelZoomFactor;

            var sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            sb.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\" />");
            sb.AppendLine(string.Format("<link rel=\"stylesheet\" type=\"text/css\" href=\"{0}\" />", TempFilesManager.CSSPath));

            // Pixel widths are overridden only at non-unit scale. At a factor of 1.5 the title
            // cells become 525 px, footer cell 1 becomes 405 px, cell 2 becomes 420 px, and cells
            // 3 and 4 become 904.5 px. At a factor of 1 the stylesheet widths apply unchanged.
            if (devicePixelZoomFactor != 1)
            {
                sb.AppendLine("<style>");
                sb.AppendLine(string.Format(".styleDetailedOutputBody {{ width: {0}px; }}", width));
                sb.AppendLine(string.Format(".styleDetailedOutputTable {{ width: {0}px; }}", width));
                sb.AppendLine(string.Format(".styleReportFooterTable {{ width: {0}px; }}", width));
                sb.AppendLine(string.Format(".styleUnregisteredTrialCell, .styleReportTitleCell, .styleReportTitleCellNetwork, .styleReportTitleCellRoute {{ width: {0}px; }}", 350 * devicePixelZoomFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell1 {{ width: {0}px; }}", 270 * devicePixelZoomFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell2 {{ width: {0}px; }}", 280 * devicePixelZoomFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell3 {{ width: {0}px; }}", 603 * devicePixelZoomFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell4 {{ width: {0}px; }}", 603 * devicePixelZoomFactor));
                sb.AppendLine("</style>");
            }

            sb.AppendLine("<title>" + HttpUtility.HtmlEncode(TabName) + "</title>");
            sb.AppendLine("</head>");

            // A non-zero watermark option takes precedence and yields a plain body. Otherwise
            // Trial and Educational licences get a background watermark image, and all other
            // categories get a plain body. Directory separators become forward slashes so the file
            // path works as a CSS url.
            if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseWatermarkOptionProperty) != 0)
                sb.AppendLine("<body class=\"styleDetailedOutputBody\">");
            else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Trial)
                sb.AppendLine(string.Format("<body class=\"styleDetailedOutputBody\" style=\"background-image: url({0}); background-repeat: no-repeat;\">", TempFilesManager.WatermarkTrialPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
            else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Educational)
                sb.AppendLine(string.Format("<body class=\"styleDetailedOutputBody\" style=\"background-image: url({0}); background-repeat: no-repeat;\">", TempFilesManager.WatermarkEduPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
            else
                sb.AppendLine("<body class=\"styleDetailedOutputBody\">");

            sb.AppendLine("<table class=\"styleDetailedOutputTable\" cellpadding=\"0\" cellspacing=\"0\">");

            // IsTrial is tested before the licence category, so a trial licence shows the trial
            // banner even if its category is Preview or Beta. The trial cell also carries an
            // inline 450 px width that overrides the class width.
            if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty) == true)
                // Print Unregistered Trial or Preview Version header
                sb.AppendLine(string.Format("<tr><td class=\"styleUnregisteredTrialCell\" style=\"width:450px;\">{0}</td><td>&nbsp;</td></tr>", TryFindResource("reportUnlicensedTrialVersion")));
            else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Preview)
                // Print Unregistered Trial or Preview Version header
                sb.AppendLine(string.Format("<tr><td class=\"styleUnregisteredTrialCell\">{0}</td><td>&nbsp;</td></tr>", TryFindResource("reportUnlicensedPreviewVersion")));
            else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Beta)
                sb.AppendLine(string.Format("<tr><td class=\"styleUnregisteredTrialCell\">{0}</td><td>&nbsp;</td></tr>", TryFindResource("reportUnlicensedBetaVersion")));

            // The header row has two cells. The first holds the report title and the site line
            // with its site-type icon, intersection id and bracketed name. The second holds the
            // network icon with its id and bracketed name. Every user-supplied name is
            // HTML-encoded.
            sb.AppendLine(string.Format("<tr><td class=\"styleReportTitleCellRoute\">{0}<br />", TryFindResource("reportDetailedOutputTitleUpperCase")));
            sb.AppendLine(string.Format("<div class=\"styleReportTitleNwSiteLineRoute\"><img src=\"{0}\" style=\"width: 19px; height: 19px; margin: 0px 0px -2px 0px;\" /> {1}</div></td>", GetIconPathBySiteType(NetworkSite.Site.Sitetype), (TryFindResource("reportHeaderSitePrefix") as string) + "&nbsp;" + HttpUtility.HtmlEncode(NetworkSite.Site.Intersectionid) + "&nbsp;[" + HttpUtility.HtmlEncode(NetworkSite.Site.Name) + "]"));
            String networkDetails = (TryFindResource("reportNetworkColon") as string) + "&nbsp;" + HttpUtility.HtmlEncode(Network.NetworkID) + "&nbsp;[" + HttpUtility.HtmlEncode(Network.Name) + "]";
            sb.AppendLine(string.Format("<td class=\"styleSiteNameCellRoute\"> <br /> <img src=\"{0}\" style=\"width: 19px; height: 19px; margin: 0px 0px -4px 0px;\" /> {1}</td></tr>", GetIconPathByNetworkType(), networkDetails));
            sb.AppendLine("</table>");

            sb.AppendLine("<hr />");

            // Create title and description
            var title = HttpUtility.HtmlEncode(NetworkSite.Site.Title).Replace("  ", " &nbsp;").Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            // The site title is encoded, and double spaces become " &nbsp;" so HTML keeps them. It
            // is split on CRLF or LF, and at most its first three lines are kept. For example,
            // "A\nB\nC\nD" yields "A<br />B<br />C<br />".
            var sitetitle = "";

            // Print Site title
            for (int j = 0; j < title.Length && j < 3; j++)
                sitetitle += title[j] + "<br />";

            // An empty title splits into one empty line, so sitetitle is exactly "<br />" and "NA"
            // is printed instead. The paragraph opened here is closed either on the
            // unconnected-site branch or on the else branch below.
            sb.AppendLine(string.Format("<p class=\"styleSiteTitle_Type\">{0}{1}{2}", (sitetitle == "<br />") ? "NA <br />" : sitetitle, String.Format(TryFindResource("reporttextCategoryColon") as string, NetworkSite.Site.Category_ForDisplay) + "<br />", HttpUtility.HtmlEncode(getHeaderSiteTypeStr(null)).Replace("  ", " &nbsp;").Replace(Environment.NewLine, "<br />")));

            // Print only if meaningful text available
            var analysisMessage = getAnalysisMessage(null);
            // The analysis message is added only when non-empty, so no stray line break appears
            // otherwise.
            if (!string.IsNullOrEmpty(analysisMessage))
                sb.AppendLine(string.Format("<br />{0}", HttpUtility.HtmlEncode(analysisMessage)));

            // Sites without a network leg connection get an extra note before the paragraph
            // closes.
            if (!NetworkSite.HasNwLegConnection)
            {
                var linkMsg = TryFindResource("reportNetworkSite_Unconnected") as string;
                sb.AppendLine(string.Format("<br />{0}</p>", HttpUtility.HtmlEncode(linkMsg)));
            }
            else
                sb.AppendLine("</p>");

            // Print data
            if (NetworkSite.SiteOutputset != null)
            {
                // The links block must be written before the table bodies. Its "tablelinks" anchor
                // is the target of every "Go to Table Links (Top)" link.
                CreateContents(sb);
                CreateTableGroups(sb);
            }

            sb.AppendLine("<p style=\"margin:0px;\">&nbsp;</p>");
            sb.AppendLine("<hr />");
            sb.AppendLine("<table class=\"styleReportFooterTable\" cellpadding=\"0\" cellspacing=\"0\">");
            sb.AppendLine(string.Format("<tr><td class=\"styleReportFooterTableCell3\">{0}{1}{2}{3}{4}</td></tr>", SIApp.ProductString, " | ", SIApp.CopyrightString, " | ", "traffic-software.example"));
            sb.AppendLine(string.Format("<tr><td class=\"styleReportFooterTableCell4\">{0}{1}{2}{3}{4}</td></tr>", Route.stringOrganisationName, " | ", String.Format(TryFindResource("reportLicenceNamePrefix") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseTypeTextProperty)), " | ", Route.RouteOutput.ProcessingTimestampString));
            sb.AppendLine(string.Format("<tr><td class=\"styleReportFooterTableCell4\">{0}{1}</td></tr>", TryFindResource("reportProjectNamePrefix"), HttpUtility.HtmlEncode((Application.Current.MainWindow as MainWindow).ProjectFileName)));
            sb.AppendLine("</table>");
            sb.AppendLine("</body></html>");

            // NavigateToString loads the generated markup directly and replaces the document
            // currently shown in the browser.
            webbrowser.NavigateToString(sb.ToString());
        }

        /// <summary>
        /// Writes the table-of-contents block. It lists one entry per group and one indented link
        /// per table, and these must match the anchors written by CreateTableGroups.
        /// </summary>
        private void CreateContents(StringBuilder sb)
        {
            sb.AppendLine("<div class=\"styleDetailedOutputTableContentHeader\">");
            sb.AppendLine("<p style=\"margin:5px 0px 5px 2px;\"><a name=\"tablelinks\">OUTPUT TABLE LINKS</a></p></div>");
            sb.AppendLine("<div id=\"contents\" class=\"styleDetailedOutputTableContent\">");
            // LINQ OrderBy is a stable sort, so the second OrderBy makes the configured group
            // position the primary key and group id the tie-breaker. For example, two groups with
            // no configured position both get int.MaxValue and stay in id order at the end.
            foreach (var tableGroup in NetworkSite.SiteOutputset.Output_detailedtables
                .GroupBy(table => table.Groupid)
                .OrderBy(newTableGroup => newTableGroup.Key)
                .OrderBy(i => GetOrder(i.Key)) //Sets the position order of Detailed Tables
            )
            {
                // Only print table groups that have at least one table visible
                if (!UserSettingsManager.Options_DetailedTables.Any(i => i.Visible && i.GroupID == tableGroup.Key))
                    continue;

                sb.AppendLine(string.Format("<p style=\"margin:0px;\"><img src=\"{0}\" style=\"width: 16px; height: 16px; margin: 0px 7px 0px 0px;\" /><a href=\"#group_{1}\">{2}</a></p>", GetIconPathByGroupKey(tableGroup.Key), tableGroup.Key, GetGroupName(tableGroup.Key)));
                foreach (var detailedtable in tableGroup
                    .OrderBy(i => GetOrder(i.Groupid, i.Tableid)) //Sets the position order of Detailed Tables
                )
                {
                    // Table 2/6 has no visibility setting of its own here. It is shown only when
                    // the setting for table 2/3 exists and is visible. Every other table needs its
                    // own visible setting.
                    if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
                    {
                        // Get options from user settings
                        var optionRouteLowerLimitofSlowestPath =
                            UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 2 && i.TableID == 3);
                        if (optionRouteLowerLimitofSlowestPath == null || !optionRouteLowerLimitofSlowestPath.Visible) continue;
                    }
                    else
                    {
                        // Only print tables that are visible
                        var table = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.TableID == detailedtable.Tableid && i.GroupID == detailedtable.Groupid);
                        if (table == null || !table.Visible) continue;
                    }

                    // Tables 0/0 and 0/7 are alternatives chosen by MCForSignalTimingOutput. With
                    // value 1, 0/0 is dropped when 0/7 is present. With value 0, 0/7 is dropped.
                    // Any other value lists both. Table 0/7 also requires 0/0's setting to be
                    // visible.
                    if (detailedtable.Groupid == 0 && detailedtable.Tableid == 0 &&
                        tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 7) &&
                        UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                        continue;

                    if (detailedtable.Groupid == 0 && detailedtable.Tableid == 7)
                    {
                        var prerequisiteTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 0);
                        if (prerequisiteTable == null || !prerequisiteTable.Visible ||
                            UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                            continue;
                    }

                    // The same pairing applies to tables 2/3 and 2/6. With value 1, 2/3 is dropped
                    // when 2/6 is present, and with value 0, 2/6 is dropped.
                    if (detailedtable.Groupid == 2 && detailedtable.Tableid == 3 &&
                        tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 6) &&
                        UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                        continue;

                    if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
                    {
                        var prerequisiteTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 3);
                        if (prerequisiteTable == null || !prerequisiteTable.Visible ||
                            UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                            continue;
                    }

                    // The anchor is Groupid × 100 + Tableid, so group 2, table 6 links to "#206".
                    // This equals the anchor name written in CreateTableGroups.
                    sb.AppendLine(string.Format("<p style=\"margin:0px 0px 0px 40px;\"><a href=\"#{0}\">{1}</a></p>", detailedtable.Groupid * 100 + detailedtable.Tableid, GetTableName(detailedtable.Groupid, detailedtable.Tableid)));
                }
            }

            sb.AppendLine("</div>");
        }

        /// <summary>
        /// Gets order of Tables defined in user settings
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        private int GetOrder(Int32 groupID)
        {
            // Groups with no configured position return int.MaxValue, which sorts them after every
            // configured group.
            return UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i => i.GroupID == groupID)?.Position ?? int.MaxValue;
        }
        private int GetOrder(Int32 groupID, Int32 tableID)
        {
            // Tables with no matching setting sort last, for the same reason as the group
            // overload.
            return UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == groupID && i.TableID == tableID)?.Position ?? int.MaxValue;
        }

        private string GetTableName(Int32 groupID, Int32 tableID)
        {
            // "Unknown" is returned when no setting matches the group and table id pair.
            return UserSettingsManager.Options_DetailedTables
                .FirstOrDefault(i => i.GroupID == groupID && i.TableID == tableID)?
                .TableName ??
                "Unknown";
        }

        private string GetGroupName(Int32 groupID)
        {
            return UserSettingsManager.SortedOptions_DetailedTablesGroups
                .FirstOrDefault(i => i.GroupID == groupID)?
                .GroupName
                ?? "Unknown";
        }


        /// <summary>
        /// Group ids 0 to 8 map to their icons. Any other id yields an empty path, so the img tag
        /// has no source.
        /// </summary>
        private string GetIconPathByGroupKey(Int32 groupKey)
        {
            switch (groupKey)
            {
                case 0:
                    return TempFilesManager.SignalIconPath;
                case 1:
                    return TempFilesManager.RoundaboutIconPath;
                case 2:
                    return TempFilesManager.MovementsGreenIconPath;
                case 3:
                    return TempFilesManager.LegsLanesIconPath;
                case 4:
                    return TempFilesManager.FlowRatesIconPath;
                case 5:
                    return TempFilesManager.DemandAnalysisIconPath;
                case 6:
                    return TempFilesManager.SensitivityAnalysisIconPath;
                case 7:
                    return TempFilesManager.ModelSettingsIconPath;
                case 8:
                    return TempFilesManager.SignControlIconPath;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets icon path for Sites
        /// </summary>
        /// <param name="siteType"></param>
        /// <returns></returns>
        private string GetIconPathBySiteType(enumSIIntersectionTypes siteType)
        {
            switch (siteType)
            {
                case enumSIIntersectionTypes.ISLT:
                    return TempFilesManager.SiteSignalIconPath;
                case enumSIIntersectionTypes.ISRO:
                    return TempFilesManager.SiteRoundaboutIconPath;
                case enumSIIntersectionTypes.ISGW:
                    return TempFilesManager.SiteGivewayYieldIconPath;
                case enumSIIntersectionTypes.ISTWSC:
                    return TempFilesManager.SiteTwoWayStopIconPath;
                case enumSIIntersectionTypes.ISAWSC:
                    return TempFilesManager.SiteAllWayStopIconPath;
                case enumSIIntersectionTypes.ISSPI:
                    return TempFilesManager.SiteSinglePointInterchangeIconPath;
                case enumSIIntersectionTypes.ISPED:
                    return TempFilesManager.SitePedestrianCrossingIconPath;
                case enumSIIntersectionTypes.ISROUNDABOUTMETERED:
                    return TempFilesManager.SiteRoundaboutMeteredIconPath;
                case enumSIIntersectionTypes.ISPEDUNSIG:
                    return TempFilesManager.SitePedestrianCrossingUnsigIconPath;
                case enumSIIntersectionTypes.ISFREEWAYONRAMP:
                case enumSIIntersectionTypes.ISFREEWAYOFFRAMP:
                case enumSIIntersectionTypes.ISFREEWAYLANEDROP:
                case enumSIIntersectionTypes.ISFREEWAYLANEADD:
                    return TempFilesManager.SiteFreewaySegmentIconPath;
                // ISPBS reuses the plain roundabout icon, the same one as ISRO.
                case enumSIIntersectionTypes.ISPBS:
                    return TempFilesManager.SiteRoundaboutIconPath;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gets icon path for Routes
        /// </summary>
        /// <returns></returns>
        private string GetIconPathByRouteType()
        {
            return TempFilesManager.RouteIconPath;
        }

        /// <summary>
        /// Gets icon path for Networks
        /// </summary>
        /// <returns></returns>
        private string GetIconPathByNetworkType()
        {
            return TempFilesManager.NetworkIconPath;
        }

        /// <summary>
        /// Writes one anchored group heading per visible group, then one HTML table per shown
        /// table. The grouping, ordering and skip rules repeat those in CreateContents, so any
        /// change to one must be made to the other, or contents links will point to missing
        /// anchors.
        /// </summary>
        private void CreateTableGroups(StringBuilder sb)
        {
            foreach (var tableGroup in NetworkSite.SiteOutputset.Output_detailedtables
                .GroupBy(table => table.Groupid)
                .OrderBy(newTableGroup => newTableGroup.Key)
                .OrderBy(i => GetOrder(i.Key))
                )
            {
                // Only print table groupd that have at least one table visible
                if (!UserSettingsManager.Options_DetailedTables.Any(i => i.GroupID == tableGroup.Key && i.Visible))
                        continue;

                // The blank paragraph spaces each group away from the preceding table.
                sb.AppendLine("<p style=\"margin:0px;\">&nbsp;</p>");
                sb.AppendLine(string.Format("<p class=\"styleDetailedOutputGroupNameRoute\"><a name=\"group_{0}\">{1}</a></p>", tableGroup.Key, GetGroupName(tableGroup.Key)));
                foreach (Output_detailedtable detailedtable in tableGroup
                    .OrderBy(i => GetOrder(i.Groupid, i.Tableid))
                    )
                {
                    // Same rule as in CreateContents: table 2/6 follows the visibility of table
                    // 2/3's setting.
                    if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
                    {
                        var optionRouteLowerLimitofSlowestPath =
                            UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 2 && i.TableID == 3);
                        if (optionRouteLowerLimitofSlowestPath == null || !optionRouteLowerLimitofSlowestPath.Visible) continue;
                    }
                    else
                    {
                        // Only print tables that are visible
                        var table = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.TableID == detailedtable.Tableid && i.GroupID == detailedtable.Groupid);
                        if (table == null || !table.Visible) continue;
                    }

                    // Same MCForSignalTimingOutput pairing as in CreateContents: 0/0 against 0/7,
                    // and 2/3 against 2/6.
                    if (detailedtable.Groupid == 0 && detailedtable.Tableid == 0 &&
                        tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 7) &&
                        UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                        continue;

                    if (detailedtable.Groupid == 0 && detailedtable.Tableid == 7)
                    {
                        var prerequisiteTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 0);
                        if (prerequisiteTable == null || !prerequisiteTable.Visible ||
                            UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                            continue;
                    }

                    if (detailedtable.Groupid == 2 && detailedtable.Tableid == 3 &&
                        tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 6) &&
                        UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                        continue;

                    if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
                    {
                        var prerequisiteTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 3);
                        if (prerequisiteTable == null || !prerequisiteTable.Visible ||
                            UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                            continue;
                    }

                    sb.AppendLine("<p style=\"margin:0px\">&nbsp;</p>");
                    sb.AppendLine("<table class=\"styleDetailedOutputTable\" cellpadding=\"0\" cellspacing=\"0\">");

                    sb.AppendLine("<tr><td class=\"styleDetailedOutputTableName\">");
                    // The anchor name Groupid × 100 + Tableid is what the contents links jump to.
                    sb.AppendLine(string.Format("<a name=\"{0}\">", detailedtable.Groupid * 100 + detailedtable.Tableid));

                    // When the site belongs to a CCG, the heading gets an extra CCG line between
                    // the site and network lines. Otherwise it has the table name, the site and
                    // the network only.
                    Boolean isNetworkSiteCCGOutput = NetworkSite.NetworkCCG != null;

                    if (!isNetworkSiteCCGOutput)
                        sb.AppendLine(string.Format("{0}<br />{1}&nbsp;{2}<br />{3}&nbsp;{4}</a>",
                        GetTableName(detailedtable.Groupid, detailedtable.Tableid),
                        TryFindResource("reportHeaderSitePrefix"), HttpUtility.HtmlEncode(NetworkSite.Site.Name),
                        TryFindResource("reportHeaderNetworkPrefix"), HttpUtility.HtmlEncode(Network.Name))
                        );
                    else
                        sb.AppendLine(string.Format("{0}<br />{1}&nbsp;{2}<br />{3}&nbsp;{4}<br />{5}&nbsp;{6}</a>",
                        GetTableName(detailedtable.Groupid, detailedtable.Tableid),
                        TryFindResource("reportHeaderSitePrefix"), HttpUtility.HtmlEncode(NetworkSite.Site.Name),
                        TryFindResource("reportHeaderCCGPrefix"), HttpUtility.HtmlEncode(NetworkSite.NetworkCCG.Name),
                        TryFindResource("reportHeaderNetworkPrefix"), HttpUtility.HtmlEncode(Network.Name))
                        );

                    sb.AppendLine("</td></tr>");
                    sb.AppendLine("<tr><td>");
                    // Table content is appended unchanged inside a pre element, so its spacing and
                    // column alignment are kept.
                    sb.AppendLine("<pre class=\"styleDetailedOutputPre\">");
                    sb.AppendLine(detailedtable.Content);
                    sb.AppendLine("</pre></td></tr></table>");
                    // Each table ends with a link back to the "tablelinks" anchor at the top of
                    // the contents block.
                    sb.AppendLine("<p class=\"styleDetailedOutputGotoTopLink\"><a href=\"#tablelinks\">Go to Table Links (Top)</a></p>");
                }
            }
        }

        #endregion

        /// <summary>
        /// F5 rebuilds and reloads the report. O opens a project only when Control is the sole
        /// modifier, because Modifiers must equal Control exactly, so Ctrl+Shift+O does nothing
        /// here.
        /// </summary>
        private void webbrowser_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing F5 is used to recreate the HTML output
            if (e.Key == System.Windows.Input.Key.F5)
            {
                CreateReport();
            }
            else if (e.Key == System.Windows.Input.Key.O)
            {
                // Pressing Ctrl+O is used to open a project
                if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
                    MainWindow.ProjectOpenCommand.Execute(null, Application.Current.MainWindow);
            }
        }
    }
}
