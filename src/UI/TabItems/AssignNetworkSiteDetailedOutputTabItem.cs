/*
 * Builds an HTML report of one network site's detailed output tables and shows it in an embedded
 * web browser. The report is rebuilt when the assigned scheme changes, when the site or network is
 * renamed, when the scheme's output set changes, or when the user's table options change.
 * CreateReport is the one entry point: it writes a head with DPI-scaled widths, a
 * licence-dependent body and banner, a header block, then CreateContents for a list of anchored
 * links and CreateTableGroups for the tables, and a footer. It then hands the finished string to
 * the browser. Both list builders walk the same grouped, ordered tables with the same visibility
 * rules, so each contents link meets an anchor named Groupid * 100 + Tableid. The property-changed
 * overrides move event subscriptions from old objects to new ones, and the print commands are
 * bound here but reported as unavailable.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using AlroVex.GUIResources.Controls;
using System.Web;
using System.Windows.Navigation;
using AlroVex.SI.UI.Controls;
using EVMEVIK;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteDetailedOutputTabItem.xaml
    /// </summary>
    public partial class AssignNetworkSiteDetailedOutputTabItem : NetworkSiteOutputBasedTabItem
    {
        /// <summary>
        /// Site whose NameChanged event this tab subscribed to. It is kept separately so the
        /// handler is removed from the same object it was added to, even if NetworkSite.Site
        /// returns a different object later.
        /// </summary>
        private Site _oldSite;

        /// <summary>
        /// The Print and PrintPreview bindings are added before the XAML loads. Both can-execute
        /// handlers answer false, so the two commands show as disabled while this tab is on their
        /// route.
        /// </summary>
        public AssignNetworkSiteDetailedOutputTabItem()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.PrintPreview, PrintPreviewExecuted, CanPrintPreviewExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, PrintExecuted, CanPrintExecute));
            InitializeComponent();
        }

        private void Webbrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Only navigations that carry a Uri lead to CheckAndFocus; a navigation with a null Uri is
        /// ignored.
        /// </summary>
        private void Webbrowser_NavigatedCompleted(object sender, NavigationEventArgs e)
        {
            if (e.Uri != null)
            {
                CheckAndFocus();
            }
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

        /// <summary>
        /// Disposes the base first, then the embedded browser control that this tab owns.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            webbrowser.Dispose();
        }

        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);

            // The old subscription is removed through _oldSite, which held NetworkSite.Site when
            // the handler was attached, not through the old NetworkSite value itself.
            if (args.OldValue != null)
            {
                _oldSite.NameChanged -= NwSite_NameChanged;
                _oldSite = null;
            }

            // Subscribes to the current site's renames so the header and table titles follow them.
            // Changing the site does not rebuild the report here; the next scheme change or event
            // does.
            if (NetworkSite != null)
            {
                _oldSite = NetworkSite.Site;
                _oldSite.NameChanged += NwSite_NameChanged;
            }
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Both user-settings events share one handler. Removing them together with the old
            // scheme's handler before re-adding them keeps a single subscription of each when one
            // scheme replaces another.
            if (args.OldValue != null)
            {
                UserSettingsManager.DetailedTableOptionsChanged -= UserSettingsManager_DetailedTableOptionsChanged;
                (args.OldValue as AssignScheme).OutputAssignSchemeChanged -= NwSite_OutputsetChanged;
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_DetailedTableOptionsChanged;
            }

            if (AssignScheme != null)
            {
                UserSettingsManager.DetailedTableOptionsChanged += UserSettingsManager_DetailedTableOptionsChanged;
                AssignScheme.OutputAssignSchemeChanged += NwSite_OutputsetChanged;
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_DetailedTableOptionsChanged;
                // Builds the report for the new scheme at once. CreateReport returns early while
                // NetworkSite is null or the scheme has no output set for it.
                CreateReport();
            }
        }

        /// <summary>
        /// Moves the NameChanged subscription from the old network to the new one so the network
        /// line in the header follows renames.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                (args.OldValue as SI.Data.Network).NameChanged -= Network_NameChanged;
            }

            if (this.Network != null)
            {
                this.Network.NameChanged += Network_NameChanged;
            }
        }

        /// <summary>
        /// Detailed table options and signal timing output options both feed the visibility
        /// filters, so a change to either rebuilds the whole page.
        /// </summary>
        private void UserSettingsManager_DetailedTableOptionsChanged(object sender, EventArgs e)
        {
            CreateReport();
        }

        private void NwSite_NameChanged(object sender, EventArgs e)
        {
            CreateReport();
        }

        private void Network_NameChanged(object sender, EventArgs e)
        {
            CreateReport();
        }

        /// <summary>
        /// Runs CreateReport synchronously through this control's dispatcher, so the browser is
        /// updated on the UI thread whichever thread raises OutputAssignSchemeChanged.
        /// </summary>
        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    () =>
                    {
                        CreateReport();
                    });
            }
            catch { }
        }

        /// <summary>
        /// Builds the whole page in one StringBuilder and navigates the browser to it. If the site,
        /// the scheme or the scheme's output set for this site is missing, it returns without
        /// navigating, and the page shown before stays visible.
        /// </summary>
        public void CreateReport()
        {
            if (NetworkSite == null || AssignScheme == null)
            {
                return;
            }

            if (AssignScheme.GetNetworkSiteOutputset(NetworkSite) == null)
            {
                return;
            }

            // Create the content for the webbrowser
            var visualSource = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow);
            // dpiFactor is the main window's device scale on the x axis. Without a presentation
            // source it stays 1.0 and no override styles are written. For example, at 144 DPI M11
            // is 1.5, so the body and table width becomes 730 * 1.5 = 1095 px.
            double dpiFactor = 1.0;
            if (visualSource != null)
            {
                dpiFactor = visualSource.CompositionTarget.TransformToDevice.M11;
            }
            double width = 730 * dpiFactor;
            // Start Building the string
            StringBuilder sb;
            sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            sb.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\" />");
            // The stylesheet is referenced by its file path, so the page depends on that file
            // being present when the browser renders it.
            sb.AppendLine(string.Format("<link rel=\"stylesheet\" type=\"text/css\" href=\"{0}\" />", Classes.TempFilesManager.CSSPath));
            // The inline style block overrides the stylesheet widths only when scaling differs
            // from 1.0. Every fixed width is scaled the same way; at 1.5 the title cells become
            // 350 * 1.5 = 525 px and the version cell 400 * 1.5 = 600 px.
            if (dpiFactor != 1.0)
            {
                sb.AppendLine("<style>");
                sb.AppendLine(string.Format(".styleNetworkSiteDetailedOutputBody {{ width: {0}px; }}", width));
                sb.AppendLine(string.Format(".styleNetworkSiteDetailedOutputTable {{ width: {0}px; }}", width));
                sb.AppendLine(string.Format(".styleReportFooterTable {{ width: {0}px; }}", width));
                sb.AppendLine(string.Format(".styleUnregisteredTrialCell, .styleReportTitleCell, .styleReportTitleCellNetwork, .styleReportTitleCellRoute {{ width: {0}px; }}", 350 * dpiFactor));
                sb.AppendLine(string.Format(".styleSiteNameCellNetwork {{ width: {0}px; }}", 300 * dpiFactor));
                sb.AppendLine(string.Format(".styleVersionCellNetwork {{ width: {0}px; }}", 400 * dpiFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell1 {{ width: {0}px; }}", 270 * dpiFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell2 {{ width: {0}px; }}", 280 * dpiFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell3 {{ width: {0}px; }}", 603 * dpiFactor));
                sb.AppendLine(string.Format(".styleReportFooterTableCell4 {{ width: {0}px; }}", 603 * dpiFactor));
                sb.AppendLine("</style>");
            }
            // The tab name is HTML-encoded so any markup characters in it show as text in the
            // title.
            sb.AppendLine("<title>" + HttpUtility.HtmlEncode(TabName) + "</title>");
            sb.AppendLine("</head>");

            // Add watermark for unregistered
            if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseWatermarkOptionProperty) == 0)
            {
                if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == 0)
                {
                    sb.AppendLine(string.Format("<body class=\"styleNetworkSiteDetailedOutputBody\" style=\"background-image: url({0}); background-repeat: no-repeat;\">", Classes.TempFilesManager.WatermarkTrialPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
                }
                else if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == 2)
                {
                    sb.AppendLine(string.Format("<body class=\"styleNetworkSiteDetailedOutputBody\" style=\"background-image: url({0}); background-repeat: no-repeat;\">", Classes.TempFilesManager.WatermarkEduPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
                }
                else
                {
                    sb.AppendLine("<body class=\"styleNetworkSiteDetailedOutputBody\">");
                }
            }
            else
            {
                sb.AppendLine("<body class=\"styleNetworkSiteDetailedOutputBody\">");
            }

            sb.AppendLine("<table class=\"styleNetworkSiteDetailedOutputTable\" cellpadding=\"0\" cellspacing=\"0\">");

            // If trial or unlicensed, show the appropriate message
            if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
            {
                sb.AppendLine(string.Format("<tr><td class=\"styleUnregisteredTrialCell\"  style=\"width:450px;\">{0}</td><td>&nbsp;</td></tr>", TryFindResource("reportUnlicensedTrialVersion")));
            }
            else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Preview)
            {
                sb.AppendLine(string.Format("<tr><td class=\"styleUnregisteredTrialCell\">{0}</td><td>&nbsp;</td></tr>", TryFindResource("reportUnlicensedPreviewVersion")));
            }
            else if ((enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Beta)
            {
                sb.AppendLine(string.Format("<tr><td class=\"styleUnregisteredTrialCell\">{0}</td><td>&nbsp;</td></tr>", TryFindResource("reportUnlicensedBetaVersion")));
            }

            // Start Building the standard string for Site Output -----------------------
            sb.AppendLine(string.Format("<tr><td class=\"styleReportTitleCellNetwork\">{0}<br />", TryFindResource("reportDetailedOutputTitleUpperCase")));
            // Header line: the site-type icon, the site prefix and the intersection id, then the
            // site name and its folder name. Each name is HTML-encoded, or written as NA when it
            // is empty.
            sb.AppendLine(string.Format("<div class=\"styleReportTitleNwSiteLineNetwork\"><img src=\"{0}\" style=\"width: 19px; height: 19px; margin: 0px 0px 0px 0px; vertical-align: middle;\" /> {1}</div>",
                GetIconPathBySiteType(NetworkSite.Site.Sitetype, NetworkSite.Site.Sitesubtype),
                (TryFindResource("reportHeaderSitePrefix") as string) + "&nbsp;" + NetworkSite.Site.Intersectionid + "&nbsp;[" + (NetworkSite.Site.Name == "" ? "NA" : HttpUtility.HtmlEncode(NetworkSite.Site.Name)) + "&nbsp;(Site Folder:&nbsp;" + (NetworkSite.Site.SiteFolder.Name == "" ? "NA" : HttpUtility.HtmlEncode(NetworkSite.Site.SiteFolder.Name)) + ")]"));

            // The network line is built once because it is both measured and written. The same NA
            // rule applies to the network name and the network folder name.
            string networkText = (TryFindResource("reportNetworkColon") as string) + "&nbsp;" + this.Network.NetworkID + "&nbsp;[" + (this.Network.Name == "" ? "NA" : HttpUtility.HtmlEncode(this.Network.Name)) + "&nbsp;(Network Folder:&nbsp;" + (this.Network.NetworkFolder.Name == "" ? "NA" : HttpUtility.HtmlEncode(this.Network.NetworkFolder.Name)) + ")]";
            var measureBlock = new EditableTextBlock();
            // Measures the network line in Arial at size 10, using the DPI of a fresh
            // EditableTextBlock; only the resulting width is used.
            var networkTextSize = new FormattedText(networkText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Arial"), 10, Brushes.Black, VisualTreeHelper.GetDpi(measureBlock).PixelsPerDip);
            sb.AppendLine(string.Format("<div class=\"styleVersionCellNetwork\"> {0}</div>", "Output produced by MIMEVIA INTERSECTION Version: " + NetworkSite.Network.NetworkOutput.GetShortGeneratedByVersion()));
            // When the measured width exceeds 300 * dpiFactor (300 px at scale 1.0), one line
            // break comes before the network line instead of two.
            sb.AppendLine(string.Format("<td class=\"styleSiteNameCellNetwork\"> <br /><br /> {0} <img src=\"{1}\" style=\"width: 19px; height: 19px; margin: 0px 0px -4px 0px;\" /> {2}  </td></td></tr>", networkTextSize.Width > 300 * dpiFactor ? "<br /> " : "<br /><br />", GetIconPathByNetworkType(), networkText));
            sb.AppendLine("</table>");
            sb.AppendLine("<hr class=\"styleHRNetwork\" />");

            // Site title, at most three lines
            string[] titleLines = HttpUtility.HtmlEncode(NetworkSite.Site.Title).Replace("  ", " &nbsp;").Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string siteTitle = "";
            // Only the first three lines are kept, each followed by <br />. An empty title gives
            // one empty line, so siteTitle equals '<br />' and is shown as NA below.
            for (int lineIndex = 0; lineIndex < titleLines.Length && lineIndex < 3; lineIndex++)
            {
                siteTitle = siteTitle + titleLines[lineIndex] + "<br />";
            }

            // The paragraph opened here holds the title, the category line and the site-type text,
            // whose newlines become <br />. It stays open so the optional analysis and unconnected
            // messages land inside it.
            sb.AppendLine(string.Format("<p class=\"styleSiteTitle_Type\">{0}{1}{2}", siteTitle == "<br />" ? "NA <br />" : siteTitle, string.Format(TryFindResource("reporttextCategoryColon") as string, NetworkSite.Site.Category_ForDisplay) + "<br />", HttpUtility.HtmlEncode(getHeaderSiteTypeStr(AssignScheme)).Replace("  ", " &nbsp;").Replace(Environment.NewLine, "<br />")));

            string analysisMessage = getAnalysisMessage(AssignScheme);
            if (!string.IsNullOrEmpty(analysisMessage))
            {
                sb.AppendLine(string.Format("<br />{0}", HttpUtility.HtmlEncode(analysisMessage)));
            }

            // A site with a network leg connection just closes the paragraph; an unconnected site
            // gets the encoded unconnected message first.
            if (NetworkSite.HasNwLegConnection)
            {
                sb.AppendLine("</p>");
            }
            else
            {
                string unconnectedText = TryFindResource("reportNetworkSite_Unconnected") as string;
                sb.AppendLine(string.Format("<br />{0}</p>", HttpUtility.HtmlEncode(unconnectedText)));
            }

            // CreateContents writes the link block and CreateTableGroups the anchored tables after
            // it. Both read NetworkSite.SiteOutputset and apply the same filters, and the footer
            // follows whether or not they run.
            if (AssignScheme.GetNetworkSiteOutputset(NetworkSite) != null)
            {
                CreateContents(sb);
                CreateTableGroups(sb);
            }

            // Add footer
            sb.AppendLine("<p style=\"margin:0px;\">&nbsp;</p>");
            sb.AppendLine("<hr />");
            sb.AppendLine("<table class=\"styleReportFooterTable\" cellpadding=\"0\" cellspacing=\"0\">");
            sb.AppendLine(string.Format("<tr><td class=\"styleReportFooterTableCell3\">{0}{1}{2}{3}{4}</td></tr>", EVMEVIK.SIApp.ProductString, " | ", EVMEVIK.SIApp.CopyrightString, " | ", "traffic-vendor.example"));
            sb.AppendLine(string.Format("<tr><td class=\"styleReportFooterTableCell4\">{0}{1}{2}{3}{4}</td></tr>", HttpUtility.HtmlEncode(this.Network.stringOrganisationName), " | ", string.Format(TryFindResource("reportLicenceNamePrefix") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseTypeTextProperty)), " | ", AssignScheme.NetworkOutput.ProcessingTimestampString));
            sb.AppendLine(string.Format("<tr><td class=\"styleReportFooterTableCell4\">{0}{1}</td></tr>", TryFindResource("reportProjectNamePrefix"), HttpUtility.HtmlEncode((System.Windows.Application.Current.MainWindow as MainWindow).ProjectFileName)));

            sb.AppendLine("</table>");
            sb.AppendLine("</body></html>");

            // The page is loaded from the string itself. The stylesheet, icons and watermark are
            // loaded from the file paths written into it.
            webbrowser.NavigateToString(sb.ToString());
        }

        /// <summary>
        /// Writes the OUTPUT TABLE LINKS block: one icon link per shown group to #group_&lt;id&gt;,
        /// and one indented link per shown table to #&lt;Groupid*100+Tableid&gt;. Its skip rules
        /// mirror CreateTableGroups line for line. If one is changed without the other, links point
        /// at tables that were never written, or tables go unlisted.
        /// </summary>
        private void CreateContents(StringBuilder sb)
        {
            sb.AppendLine("<div class=\"styleDetailedOutputTableContentHeader\">");
            sb.AppendLine("<p style=\"margin:5px 0px 5px 2px;\"><a name=\"tablelinks\">OUTPUT TABLE LINKS</a></p></div>");
            sb.AppendLine("<div id=\"contents\" class=\"styleDetailedOutputTableContent\">");

            // Groups are formed by Groupid and sorted by key, then sorted again by the user's
            // group position. OrderBy is stable, so groups with equal positions, including
            // unlisted ones at int.MaxValue, stay in group-id order.
            using (var tableGroupIterator = NetworkSite.SiteOutputset.Output_detailedtables.GroupBy(table => table.Groupid).OrderBy(newTableGroup => newTableGroup.Key).OrderBy(i => GetOrder(i.Key)).GetEnumerator())
            {
                while (tableGroupIterator.MoveNext())
                {
                    var tableGroup = tableGroupIterator.Current;
                    // A group is skipped unless at least one user table option in it is visible.
                    // The check is made on the options, not on the tables actually present in the
                    // group.
                    if (!UserSettingsManager.Options_DetailedTables.Any(i => i.Visible && i.GroupID == tableGroup.Key))
                    {
                        continue;
                    }

                    // Add table group link
                    sb.AppendLine(string.Format("<p style=\"margin:0px;\"><img src=\"{0}\" style=\"width: 16px; height: 16px; margin: 0px 7px 0px 0px;\" /><a href=\"#group_{1}\">{2}</a></p>", GetIconPathByGroupKey(tableGroup.Key), tableGroup.Key, GetGroupName(tableGroup.Key)));

                    // Add table links
                    using (var tableIterator = tableGroup.OrderBy(i => GetOrder(i.Groupid, i.Tableid)).GetEnumerator())
                    {
                        while (tableIterator.MoveNext())
                        {
                            var newTable = tableIterator.Current;

                            // Group 2 table 6 has no visibility check of its own: it follows the
                            // option for group 2 table 3. Every other table needs its own option
                            // to exist and be visible.
                            if (newTable.Groupid == 2 && newTable.Tableid == 6)
                            {
                                var tmpDetailsetAssign = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 2 && i.TableID == 3);
                                if (tmpDetailsetAssign == null || tmpDetailsetAssign.Visible == false)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                var tmpDetailsetTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == newTable.Tableid);
                                if (tmpDetailsetTable == null || tmpDetailsetTable.Visible == false)
                                {
                                    continue;
                                }
                            }

                            // In group 0, tables 0 and 7 are paired through
                            // MCForSignalTimingOutput. With value 1 and table 7 present, table 0
                            // is dropped. Table 7 also needs table 0's option visible, and the
                            // value not 0. So value 1 shows 7 only, value 0 shows 0 only, and any
                            // other value shows both.
                            if (newTable.Groupid == 0)
                            {
                                if (newTable.Tableid == 0)
                                {
                                    if (tableGroup.Any(j => j.Groupid == newTable.Groupid && j.Tableid == 7) && UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                                    {
                                        continue;
                                    }
                                }
                                else if (newTable.Tableid == 7)
                                {
                                    var tmpDetailsetSite = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 0);
                                    if (tmpDetailsetSite == null || tmpDetailsetSite.Visible == false)
                                    {
                                        continue;
                                    }
                                    if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else if (newTable.Groupid == 2)
                            {
                                if (newTable.Tableid == 3)
                                {
                                    if (tableGroup.Any(j => j.Groupid == newTable.Groupid && j.Tableid == 6) && UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                                    {
                                        continue;
                                    }
                                }
                                else if (newTable.Tableid == 6)
                                {
                                    var tmpDetailsetAssign = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 3);
                                    if (tmpDetailsetAssign == null || tmpDetailsetAssign.Visible == false)
                                    {
                                        continue;
                                    }
                                    if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                                    {
                                        continue;
                                    }
                                }
                            }

                            // The link target is Groupid * 100 + Tableid, so group 2 table 6 links
                            // to #206. CreateTableGroups writes the same anchor name.
                            sb.AppendLine(string.Format("<p style=\"margin:0px 0px 0px 40px;\"><a href=\"#{0}\">{1}</a></p>", newTable.Groupid * 100 + newTable.Tableid, GetTableName(newTable.Groupid, newTable.Tableid)));
                        }
                    }
                }
            }

            sb.AppendLine("</div>");
        }

        /// <summary>
        /// Position of a group in the user's sorted group options. A group without an option gets
        /// int.MaxValue and sorts after all listed groups.
        /// </summary>
        private int GetOrder(int groupID)
        {
            return UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i => i.GroupID == groupID)?.Position ?? int.MaxValue;
        }

        /// <summary>
        /// Position of a table in the user's table options, matched on both ids; an unmatched pair
        /// gets int.MaxValue.
        /// </summary>
        private int GetOrder(int groupID, int tableID)
        {
            return UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == groupID && i.TableID == tableID)?.Position ?? int.MaxValue;
        }

        /// <summary>
        /// Display name from the user's table options, or 'Unknown' when the group and table pair
        /// has no option.
        /// </summary>
        private string GetTableName(int groupID, int tableID)
        {
            var matchedOption = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == groupID && i.TableID == tableID);
            return matchedOption?.TableName ?? "Unknown";
        }

        /// <summary>
        /// Group display name from the sorted group options, or 'Unknown' when no option has that
        /// id.
        /// </summary>
        private string GetGroupName(int groupID)
        {
            var matchedOption = UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i => i.GroupID == groupID);
            return matchedOption?.GroupName ?? "Unknown";
        }

        /// <summary>
        /// Maps group ids 0 to 8 to their group icons. Any other id gives an empty path, so its img
        /// tag has an empty src.
        /// </summary>
        private string GetIconPathByGroupKey(int groupKey)
        {
            switch (groupKey)
            {
                case 0: return Classes.TempFilesManager.SignalIconPath;
                case 1: return Classes.TempFilesManager.RoundaboutIconPath;
                case 2: return Classes.TempFilesManager.MovementsGreenIconPath;
                case 3: return Classes.TempFilesManager.LegsLanesIconPath;
                case 4: return Classes.TempFilesManager.FlowRatesIconPath;
                case 5: return Classes.TempFilesManager.DemandAnalysisIconPath;
                case 6: return Classes.TempFilesManager.SensitivityAnalysisIconPath;
                case 7: return Classes.TempFilesManager.ModelSettingsIconPath;
                case 8: return Classes.TempFilesManager.SignControlIconPath;
                default: return "";
            }
        }

        /// <summary>
        /// Giveway sites are refined by subtype: the freeway and arterial subtypes get segment
        /// icons, and all other subtypes get the giveway icon. The unnamed enum values 9 to 12
        /// share the freeway segment icon; unmatched types return an empty path.
        /// </summary>
        private string GetIconPathBySiteType(enumSIIntersectionTypes siteType, int siteSubtype)
        {
            switch (siteType)
            {
                case enumSIIntersectionTypes.SIGNAL: return Classes.TempFilesManager.SiteSignalIconPath;
                case enumSIIntersectionTypes.RBOUT: return Classes.TempFilesManager.SiteRoundaboutIconPath;
                case enumSIIntersectionTypes.GIVEWAY:
                    var siteSubType = (enumSIIntersectionSubTypes)siteSubtype;
                    switch (siteSubType)
                    {
                        case enumSIIntersectionSubTypes.FREEWAYSEGMENT: return Classes.TempFilesManager.SiteFreewaySegmentIconPath;
                        case enumSIIntersectionSubTypes.ARTERIALFACILITY: return Classes.TempFilesManager.SiteArterialSegmentIconPath;
                        default: return Classes.TempFilesManager.SiteGivewayYieldIconPath;
                    }
                case enumSIIntersectionTypes.STOPSIGN: return Classes.TempFilesManager.SiteTwoWayStopIconPath;
                case enumSIIntersectionTypes.ALLWAYSTOP: return Classes.TempFilesManager.SiteAllWayStopIconPath;
                case enumSIIntersectionTypes.SINGLEPOINTINTERCHANGE: return Classes.TempFilesManager.SiteSinglePointInterchangeIconPath;
                case enumSIIntersectionTypes.PEDXING: return Classes.TempFilesManager.SitePedestrianCrossingIconPath;
                case enumSIIntersectionTypes.METERINGTRAFFICSIGNALS: return Classes.TempFilesManager.SiteRoundaboutMeteredIconPath;
                case enumSIIntersectionTypes.PEDXING_TIMINGPLAN: return Classes.TempFilesManager.SitePedestrianCrossingUnsigIconPath;
                case (enumSIIntersectionTypes)9:
                case (enumSIIntersectionTypes)10:
                case (enumSIIntersectionTypes)11:
                case (enumSIIntersectionTypes)12:
                    return Classes.TempFilesManager.SiteFreewaySegmentIconPath;
                case enumSIIntersectionTypes.SINGLELANEROUNDABOUT:
                    return Classes.TempFilesManager.SiteRoundaboutIconPath;
                default: return "";
            }
        }

        /// <summary>
        /// Returns the same network icon path for every network.
        /// </summary>
        private string GetIconPathByNetworkType()
        {
            return Classes.TempFilesManager.NetworkIconPath;
        }

        /// <summary>
        /// For each shown group, writes a #group_&lt;id&gt; heading, then each shown table as a
        /// titled block with its content and a link back to the contents, then a closing note.
        /// Ordering and filtering match CreateContents exactly.
        /// </summary>
        private void CreateTableGroups(StringBuilder sb)
        {
            using (var tableGroupIterator = NetworkSite.SiteOutputset.Output_detailedtables.GroupBy(table => table.Groupid).OrderBy(newTableGroup => newTableGroup.Key).OrderBy(i => GetOrder(i.Key)).GetEnumerator())
            {
                while (tableGroupIterator.MoveNext())
                {
                    var tableGroup = tableGroupIterator.Current;
                    if (!UserSettingsManager.Options_DetailedTables.Any(i => i.Visible && i.GroupID == tableGroup.Key))
                    {
                        continue;
                    }

                    // The heading is written once the group passes its check, even if every table
                    // in the group is then skipped.
                    sb.AppendLine("<p style=\"margin:0px;\">&nbsp;</p>");
                    sb.AppendLine(string.Format("<p class=\"styleDetailedOutputGroupNameNetwork\"><a name=\"group_{0}\">{1}</a></p>", tableGroup.Key, GetGroupName(tableGroup.Key)));

                    // Then add all visible tables in this group for this tab
                    bool tableAdded = false;

                    using (var tableIterator = tableGroup.OrderBy(i => GetOrder(i.Groupid, i.Tableid)).GetEnumerator())
                    {
                        while (tableIterator.MoveNext())
                        {
                            var table = tableIterator.Current;

                            // Same visibility and pairing rules as CreateContents; keep the two in
                            // step so every listed link has its anchor.
                            if (table.Groupid == 2 && table.Tableid == 6)
                            {
                                var tmpDetailsetAssign = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 2 && i.TableID == 3);
                                if (tmpDetailsetAssign == null || tmpDetailsetAssign.Visible == false)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                var tmpDetailsetTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == table.Tableid);
                                if (tmpDetailsetTable == null || tmpDetailsetTable.Visible == false)
                                {
                                    continue;
                                }
                            }

                            if (table.Groupid == 0)
                            {
                                if (table.Tableid == 0)
                                {
                                    if (tableGroup.Any(j => j.Groupid == table.Groupid && j.Tableid == 7) && UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                                    {
                                        continue;
                                    }
                                }
                                else if (table.Tableid == 7)
                                {
                                    var tmpDetailsetSite = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 0);
                                    if (tmpDetailsetSite == null || tmpDetailsetSite.Visible == false)
                                    {
                                        continue;
                                    }
                                    if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else if (table.Groupid == 2)
                            {
                                if (table.Tableid == 3)
                                {
                                    if (tableGroup.Any(j => j.Groupid == table.Groupid && j.Tableid == 6) && UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                                    {
                                        continue;
                                    }
                                }
                                else if (table.Tableid == 6)
                                {
                                    var tmpDetailsetAssign = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 3);
                                    if (tmpDetailsetAssign == null || tmpDetailsetAssign.Visible == false)
                                    {
                                        continue;
                                    }
                                    if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                                    {
                                        continue;
                                    }
                                }
                            }

                            tableAdded = true;
                            sb.AppendLine("<p style=\"margin:0px\">&nbsp;</p>");

                            sb.AppendLine("<table class=\"styleNetworkSiteDetailedOutputTable\" cellpadding=\"0\" cellspacing=\"0\">");
                            sb.AppendLine("<tr><td class=\"styleDetailedOutputTableName\">");
                            // Opens the anchor that the contents links target; it closes at the
                            // end of the title text below.
                            sb.AppendLine(string.Format("<a name=\"{0}\">", table.Groupid * 100 + table.Tableid));
                            // With a NetworkCCG the title has three labelled lines: site, CCG and
                            // network. Without one it has two: site and network. All names are
                            // HTML-encoded.
                            if (NetworkSite.NetworkCCG != null)
                            {
                                sb.AppendLine(string.Format("{0}<br />{1}&nbsp;{2}<br />{3}&nbsp;{4}<br />{5}&nbsp;{6}</a>", GetTableName(table.Groupid, table.Tableid), TryFindResource("reportHeaderSitePrefix")
                                                           , HttpUtility.HtmlEncode(NetworkSite.Site.Name), TryFindResource("reportHeaderCCGPrefix"), HttpUtility.HtmlEncode(NetworkSite.NetworkCCG.Name), TryFindResource("reportHeaderNetworkPrefix"), HttpUtility.HtmlEncode(this.Network.Name)));
                            }
                            else
                                sb.AppendLine(string.Format("{0}<br />{1}&nbsp;{2}<br />{3}&nbsp;{4}</a>", GetTableName(table.Groupid, table.Tableid), TryFindResource("reportHeaderSitePrefix")
                                                           , HttpUtility.HtmlEncode(NetworkSite.Site.Name), TryFindResource("reportHeaderNetworkPrefix"), HttpUtility.HtmlEncode(this.Network.Name)));

                            sb.AppendLine("</td></tr>");
                            sb.AppendLine("<tr><td>");
                            sb.AppendLine("<pre class=\"styleDetailedOutputPre\">");
                            // The table content is placed in a pre element so its line breaks and
                            // column spacing are kept.
                            sb.AppendLine(table.Content);
                            sb.AppendLine("</pre></td></tr></table>");

                            // Add bottom content
                            sb.AppendLine("<p class=\"styleNetworkSiteDetailedOutputGotoTopLink\"><a href=\"#tablelinks\">Go to Table Links (Top)</a></p>");

                            // Group 0 table 6 gets an extra note under its block about the
                            // sequence used in demand and sensitivity analysis.
                            if (table.Groupid == 0 && table.Tableid == 6)
                            {
                                sb.AppendLine(string.Format("<p class=\"styleSiteWPFReportsMessage\">{0}</p> ", "In Demand & Sensitivity Analysis, the representative sequence is found for the base condition and used for the entire analysis."));
                            }
                        }
                    }

                    // Group 7 ends without a closing note.
                    if (tableGroup.Key == 7)
                    {
                        continue;
                    }

                    // GroupBy never yields an empty group, so the wording turns on tableAdded
                    // alone. After at least one table the note says 'other Output reports'; when
                    // all tables were skipped it says 'Output reports'.
                    if (tableGroup.Count() != 0 && tableAdded)
                    {
                        sb.AppendLine(string.Format("<p class=\"styleSiteWPFReportsMessage\">{0}{1}{2}</p> ", "For other Output reports and displays on ", GetGroupName(tableGroup.Key), ", see the commands in the Site Reports and Network Site Reports tab ribbons."));
                    }
                    else
                    {
                        sb.AppendLine(string.Format("<p class=\"styleSiteWPFReportsMessage\">{0}{1}{2}</p> ", "For Output reports and displays on ", GetGroupName(tableGroup.Key), ", see the commands in the Site Reports and Network Site Reports tab ribbons."));
                    }
                }
            }
        }

        /// <summary>
        /// Runs in the tunnelling phase, before the browser sees the key, and does not set Handled.
        /// Ctrl+O with no other modifier runs the project-open command on the main window; F5
        /// rebuilds the report.
        /// </summary>
        void webbrowser_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.O && Keyboard.Modifiers == ModifierKeys.Control)
            {
                MainWindow.ProjectOpenCommand.Execute(null, System.Windows.Application.Current.MainWindow);
                return;
            }

            if (e.Key == Key.F5)
            {
                CreateReport();
            }
        }
    }
}
