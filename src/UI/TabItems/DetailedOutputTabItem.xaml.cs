/*
 * Builds an HTML report of a site's most recent output tables and shows it in the embedded web
 * browser on this tab. CreateReport is the single entry point. It writes the page head, licence
 * banner and site header. CreateContents then writes a link list, CreateTableGroups writes the
 * matching anchored tables, and the whole string is handed to NavigateToString. The report is
 * rebuilt when the bound Site changes, when its name or outputset changes, when the detailed-table
 * or signal-timing settings change, or when the user presses F5. Both passes read the same
 * UserSettingsManager options, so every link finds its target only while their visibility filters
 * stay identical.
 */
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using EVMEVIK;
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace AlroVex.SI.UI.TabItems
{
	public partial class DetailedOutputTabItem : OutputsetBasedTabItem
	{
		public DetailedOutputTabItem()
		{
			// Both bindings report CanExecute false, so Print and PrintPreview stay disabled while
			// this tab is the command target.
			base.CommandBindings.Add(new CommandBinding(ApplicationCommands.PrintPreview, PrintPreviewExecuted, CanPrintPreviewExecute));
			base.CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, PrintExecuted, CanPrintExecute));

			this.InitializeComponent();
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

		// Release resources.
		public override void Dispose()
		{
			base.Dispose();

			// The browser control is released after the base class cleanup has run.
			webbrowser.Dispose();
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
		}

		// This method is called when the referenced Site is changed
		protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SitePropertyChanged(args);

			// Handlers are detached from the old site and from the static settings events before
			// new ones are attached. A site swap therefore never leaves duplicate subscriptions
			// that would rebuild the report twice per change. Static events would also keep this
			// tab reachable for as long as they hold its handlers.
			if (args.OldValue != null)
			{
				UserSettingsManager.DetailedTableOptionsChanged -= UserSettingsManager_DetailedTableOptionsChanged;
				UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
				var _site = args.OldValue as Site;

				_site.OutputsetChanged -= SiteOutputsetChanged;
				_site.NameChanged -= Site_NameChanged;
			}

			if (Site != null)
			{
				UserSettingsManager.DetailedTableOptionsChanged += UserSettingsManager_DetailedTableOptionsChanged;
				UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
				Site.OutputsetChanged += SiteOutputsetChanged;
				Site.NameChanged += Site_NameChanged;

				// The report is built at once for the newly bound site rather than waiting for
				// that site's first change event.
				CreateReport();
			}
		}

		private void Site_NameChanged(object sender, EventArgs e)
		{
			CreateReport();
		}

		private void UserSettingsManager_DetailedTableOptionsChanged(object sender, EventArgs e)
		{
			CreateReport();
		}

		private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
		{
			CreateReport();
		}

		private void SiteOutputsetChanged(object sender, EventArgs e)
		{
			// Invoke blocks the raising thread until the report has been built on the UI thread.
			// The empty catch discards any exception from that work, so the raiser of
			// OutputsetChanged never sees it.
			try
			{
				// Using Dispatcher because otherwise after outputset added to Site we get an error about wrong thread accessing a shared resource.
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CreateReport()));
			}
			catch { }
		}

		public void CreateReport()
		{
			// With no site or no output yet the method returns early, and the browser keeps
			// whatever page it showed before.
			if (Site == null) return;
			if (Site.Outputset_Mostrecent == null) return;

			// Get scale factor for user's screen.
			PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
			// TransformToDevice.M11 is the horizontal device-pixel ratio; it stays 1.0 when the
			// main window has no presentation source yet.
			double scaleFactor = 1.0;
			if (source != null)
				scaleFactor = source.CompositionTarget.TransformToDevice.M11;

			// Calculate report width
			double reportWidth = 730.0d * scaleFactor;
			// Each width is its 96-DPI value times the factor. At 150% scaling M11 is 1.5, so the
			// 730 px body becomes 1095 px and the 603 px footer cells become 904.5 px.
			double reportHeaderWidth = 400.0d * scaleFactor;
			double reportCell1Width = 350.0d * scaleFactor;
			double reportCell3Width = 270.0d * scaleFactor;
			double reportCell4Width = 280.0d * scaleFactor;
			double reportCell5Width = 603.0d * scaleFactor;
			double reportCell6Width = 603.0d * scaleFactor;

			// Generate HTML based on contents of the Site's Outputsets
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
			sb.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
			sb.AppendLine("<head>");
			sb.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\" />");
			sb.AppendLine($"<link rel=\"stylesheet\" type=\"text/css\" href=\"{TempFilesManager.CSSPath}\" />");
			// The override block is written only when scaling is not 1.0; at 1.0 the widths come
			// from the linked stylesheet alone. It follows the link element, so under the CSS
			// cascade these rules win over equal selectors in the stylesheet.
			if (scaleFactor != 1.0)
			{
				sb.AppendLine("<style>");
				sb.AppendLine($".styleDetailedOutputBody {{ width: {reportWidth}px; }}");
				sb.AppendLine($".styleDetailedOutputTable {{ width: {reportWidth}px; }}");
				sb.AppendLine($".styleReportFooterTable {{ width: {reportWidth}px; }}");
				sb.AppendLine($".styleReportTitleNwSiteLine, .styleReportTitleOutputVersionLine {{ width: {reportHeaderWidth}px; }}");
				sb.AppendLine($".styleUnregisteredTrialCell, .styleReportTitleCell, .styleReportTitleCellNetwork, .styleReportTitleCellRoute {{ width: {reportCell1Width}px; }}");
				sb.AppendLine($".styleReportFooterTableCell1 {{ width: {reportCell3Width}px; }}");
				sb.AppendLine($".styleReportFooterTableCell2 {{ width: {reportCell4Width}px; }}");
				sb.AppendLine($".styleReportFooterTableCell3 {{ width: {reportCell5Width}px; }}");
				sb.AppendLine($".styleReportFooterTableCell4 {{ width: {reportCell6Width}px; }}");
				sb.AppendLine("</style>");
			}
			sb.AppendLine("<title>" + TabName + "</title>");
			sb.AppendLine("</head>");

			var licenseManager = (DependencyObject)LicenseManagerSingleton.Instance;
			// A background watermark is added only when the watermark option reads 0. Licence
			// category 0 uses the trial image, category 2 uses the WatermarkEduPath image, and any
			// other category gets a plain body. Path separators become forward slashes so the
			// local file path works inside the CSS url().
			if ((int)licenseManager.GetValue(LicenseManagerSingleton.LicenseWatermarkOptionProperty) == 0)
			{
				if ((int)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == 0)
				{
					sb.AppendLine(String.Format("<body class=\"styleDetailedOutputBody\" style=\"background-image: url({0}); background-repeat: no-repeat;\">", TempFilesManager.WatermarkTrialPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
				}
				else if ((int)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == 2)
				{
					sb.AppendLine(String.Format("<body class=\"styleDetailedOutputBody\" style=\"background-image: url({0}); background-repeat: no-repeat;\">", TempFilesManager.WatermarkEduPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
				}
				else
				{
					sb.AppendLine("<body class=\"styleDetailedOutputBody\">");
				}
			}
			else
			{
				sb.AppendLine("<body class=\"styleDetailedOutputBody\">");
			}
			sb.AppendLine("<table class=\"styleDetailedOutputTable\" cellpadding=\"0\" cellspacing=\"0\">");
			// At most one banner row is written. The trial flag wins over the Preview and Beta
			// categories, and other licences get no banner.
			if ((bool)licenseManager.GetValue(LicenseManagerSingleton.IsTrialProperty))
			{
				sb.AppendLine($"<tr><td class=\"styleUnregisteredTrialCell\" style=\"width:450px;\">{TryFindResource("reportUnlicensedTrialVersion")}</td><td>&nbsp;</td></tr>");
			}
			else if ((enumSSLicenseCategory)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Preview)
			{
				sb.AppendLine($"<tr><td class=\"styleUnregisteredTrialCell\">{TryFindResource("reportUnlicensedPreviewVersion")}</td><td>&nbsp;</td></tr>");
			}
			else if ((enumSSLicenseCategory)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == enumSSLicenseCategory.Beta)
			{
				sb.AppendLine($"<tr><td class=\"styleUnregisteredTrialCell\">{TryFindResource("reportUnlicensedBetaVersion")}</td><td>&nbsp;</td></tr>");
			}
			sb.AppendLine($"<tr><td class=\"styleReportTitleCell\">{TryFindResource("reportDetailedOutputTitleUpperCase")}<br/>");
			// Empty site and folder names print as NA. Otherwise they are HTML-encoded, so
			// characters such as < or & in user text cannot break the markup.
			sb.AppendLine("<div class=\"styleReportTitleNwSiteLine\"><img src=\"" + GetIconPathBySiteType(Site.Sitetype, Site.Sitesubtype) + "\" style=\"width: 19px; height: 19px; margin: 0px 0px 0px 0px; vertical-align: middle;\" /> "
				+ (TryFindResource("reportHeaderSitePrefix") as string) + "&nbsp;" + Site.Intersectionid + "&nbsp;[" + (Site.Name == "" ? "NA" : HttpUtility.HtmlEncode(Site.Name))
				+ "&nbsp;(Site Folder:&nbsp;" + (Site.SiteFolder.Name == "" ? "NA" : HttpUtility.HtmlEncode(Site.SiteFolder.Name)) + ")]</div>");
			sb.AppendLine($"<div class=\"styleReportTitleOutputVersionLine\">{"Output produced by MIMEVIA INTERSECTION Version: " + Site.Outputset_Mostrecent.GetShortGeneratedByVersion()}</div></td></tr>");
			sb.AppendLine("</table>");
			sb.AppendLine($"<hr class=\"styleHR\" />");
			// The title is encoded before double spaces become " &nbsp;", so the inserted entity
			// is not escaped again. Only the first three lines are kept, each ending in "<br />".
			string[] lines = HttpUtility.HtmlEncode(Site.Title).Replace("  ", " &nbsp;").Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None); string linesStr = "";
			for (int i = 0; i < lines.Length; i++) if (i < 3) linesStr += lines[i] + "<br />";
			// An empty title yields the single string "<br />", which is replaced by NA. A title
			// of "A\nB\nC\nD" keeps "A<br />B<br />C<br />". The category line fills a resource
			// format string, and the site type text gets the same double-space and newline
			// treatment as the title.
			sb.AppendLine($"<p class=\"styleSiteTitle_Type\">{(linesStr == "<br />" ? "NA <br /> " : linesStr)}{String.Format(TryFindResource("reporttextCategoryColon") as string, Site.Category_ForDisplay) + "<br />"}{HttpUtility.HtmlEncode(getHeaderSiteTypeStr()).Replace("  ", " &nbsp;").Replace(Environment.NewLine, "<br />")}");

			// Get analysis messages
			string AnalysisMessageStr = getAnalysisMessage();
			// The paragraph opened above is closed in both branches. An analysis message is
			// encoded and placed on its own line before the close.
			if (!String.IsNullOrEmpty(AnalysisMessageStr))
				sb.AppendLine($"<br />{HttpUtility.HtmlEncode(AnalysisMessageStr)}</p>");
			else sb.AppendLine("</p>");

			// CreateContents and CreateTableGroups each regroup and reorder Output_detailedtables
			// independently, producing links and anchors in the same order.
			if (Site.Outputset_Mostrecent != null)
			{
				// Include the Contents table
				CreateContents(sb);

				// Add Table Groups and Tables
				CreateTableGroups(sb);
			}

			// Add footer /////////////////////////////////////////////////////////////////////////////////////////////////

			sb.AppendLine($"<p style=\"margin:0px;\">&nbsp;</p>");
			sb.AppendLine("<hr />");
			sb.AppendLine($"<table class=\"styleReportFooterTable\" cellpadding=\"0\" cellspacing=\"0\">");
			sb.AppendLine($"<tr><td class=\"styleReportFooterTableCell3\">{SIApp.ProductString + " | " + SIApp.CopyrightString + " | " + "alrovex.example"}</td></tr>");
			sb.AppendLine($"<tr><td class=\"styleReportFooterTableCell4\">{HttpUtility.HtmlEncode(Site.stringOrganisationName) + " | " + String.Format(TryFindResource("reportLicenceNamePrefix") as string, licenseManager.GetValue(LicenseManagerSingleton.LicenseTypeTextProperty)) + " | " + Site.Outputset_Mostrecent.ProcessingTimestampString}</td></tr>");
			sb.AppendLine($"<tr><td class=\"styleReportFooterTableCell4\">{TryFindResource("reportProjectNamePrefix") + HttpUtility.HtmlEncode((Application.Current.MainWindow as MainWindow).ProjectFileName)}</td></tr>");
			sb.AppendLine("</table>");

			sb.AppendLine("</body></html>");

			// Display the HTML report
			webbrowser.NavigateToString(sb.ToString());

		}


		/// <summary>
		/// Writes the link list at the top of the report under the "tablelinks" anchor, which every
		/// table's "Go to Table Links" link returns to.
		/// </summary>
		private void CreateContents(StringBuilder sb)
		{
			sb.AppendLine("<div class=\"styleDetailedOutputTableContentHeader\">");
			sb.AppendLine("<p style=\"margin:5px 0px 5px 2px;\"><a name=\"tablelinks\">OUTPUT TABLE LINKS</a></p></div>");
			sb.AppendLine("<div id=\"contents\" class=\"styleDetailedOutputTableContent\">");

			// The two orderby clauses become OrderBy(Key).OrderBy(GetOrder). Because LINQ's
			// OrderBy is stable, groups are sorted by their configured position. Groups with equal
			// positions, including those with no group settings and so int.MaxValue, stay in
			// ascending Groupid order.
			foreach (var tableGroup in
				from table in Site.Outputset_Mostrecent.Output_detailedtables
				group table by table.Groupid into newTableGroup
				orderby newTableGroup.Key
				orderby GetOrder(newTableGroup.Key)
				select newTableGroup)
			{
				// A group is listed if at least one visible table option carries its GroupID, even
				// when none of its own tables pass the filter below.
				if (UserSettingsManager.Options_DetailedTables.Any(i =>
				{ return i.Visible && i.GroupID == tableGroup.Key; }))
				{
					sb.AppendLine($"<p style=\"margin:0px;\"><img src=\"{GetIconPathByGroupKey(tableGroup.Key)}\" style=\"width: 16px; height: 16px; margin: 0px 7px 0px 0px;\" /><a href=\"#group_{tableGroup.Key}\">{GetGroupName(tableGroup.Key)}</a></p>");

					foreach (var detailedtable in tableGroup.OrderBy(i => GetOrder(i.Groupid, i.Tableid)))
					{
						Options_DetailedTable options;
						// Tables 0 and 7 in group 0, and tables 3 and 6 in group 2, are pairs.
						// Table 7 takes its visibility from table 0's options and table 6 from
						// table 3's, so one setting controls both members of each pair.
						if (detailedtable.Groupid == 0 && detailedtable.Tableid == 7)
							options = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
							{ return i.GroupID == 0 && i.TableID == 0; });
						else if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
							options = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
							{ return i.GroupID == 2 && i.TableID == 3; });
						else
							options = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
							{ return i.GroupID == tableGroup.Key && i.TableID == detailedtable.Tableid; });
						if (options == null || !options.Visible)
							continue;

						// MCForSignalTimingOutput chooses between the pair members. At 1, table 0
						// is dropped when table 7 exists in the group; at 0, table 7 is dropped;
						// at any other value both remain. With 1 and both present, only table 7's
						// link is written. Group 2 applies the same rule to tables 3 and 6.
						if (detailedtable.Groupid == 0 && detailedtable.Tableid == 0)
						{
							if (tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 7)
								&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
								continue;
						}
						else if (detailedtable.Groupid == 0 && detailedtable.Tableid == 7)
						{
							var timingOptions = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
							{ return i.GroupID == tableGroup.Key && i.TableID == 0; });
							if (timingOptions == null || !timingOptions.Visible || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
								continue;
						}
						else if (detailedtable.Groupid == 2 && detailedtable.Tableid == 3)
						{
							if (tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 6)
								&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
								continue;
						}
						else if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
						{
							var satnOptions = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
							{ return i.GroupID == tableGroup.Key && i.TableID == 3; });
							if (satnOptions == null || !satnOptions.Visible || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
								continue;
						}

						// The href is Groupid * 100 + Tableid, so group 2 table 6 links to #206;
						// CreateTableGroups writes the same number as the anchor name.
						sb.AppendLine($"<p style=\"margin:0px 0px 0px 40px;\"><a href=\"#{detailedtable.Groupid * 100 + detailedtable.Tableid}\">{GetTableName(detailedtable.Groupid, detailedtable.Tableid)}</a></p>");
					}
				}
			}
			sb.AppendLine("</div>");
		}

		/// <summary>
		/// Missing group settings give int.MaxValue, which sorts such groups after every configured
		/// one.
		/// </summary>
		private int GetOrder(int groupID)
		{
			return UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i =>
			{ return i.GroupID == groupID; })?.Position ?? int.MaxValue;
		}

		/// <summary>
		/// Tables with no settings entry get int.MaxValue and sort after every configured table in
		/// their group.
		/// </summary>
		private int GetOrder(int groupID, int tableID)
		{
			return UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
			{ return i.GroupID == groupID && i.TableID == tableID; })?.Position ?? int.MaxValue;
		}

		/// <summary>
		/// Falls back to "Unknown" when the table has no settings entry or its name is null.
		/// </summary>
		private string GetTableName(int groupID, int tableID)
		{
			var options_DetailedTable = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
			{ return i.GroupID == groupID && i.TableID == tableID; });
			if (options_DetailedTable != null && options_DetailedTable.TableName != null)
			{
				return options_DetailedTable.TableName;
			}
			else
			{
				return "Unknown";
			}
		}

		/// <summary>
		/// Looks the group up in the sorted group list and falls back to "Unknown" when no entry
		/// exists or its name is null.
		/// </summary>
		private string GetGroupName(int groupID)
		{
			var options = UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i =>
			{ return i.GroupID == groupID; });
			if (options != null && options.GroupName != null)
			{
				return options.GroupName;
			}
			else
			{
				return "Unknown";
			}
		}

		/// <summary>
		/// Maps group keys 0 to 8 to icon files; any other key gets an empty path.
		/// </summary>
		private string GetIconPathByGroupKey(int groupKey)
		{
			switch (groupKey)
			{
				case 0: return TempFilesManager.SignalIconPath;
				case 1: return TempFilesManager.RoundaboutIconPath;
				case 2: return TempFilesManager.MovementsGreenIconPath;
				case 3: return TempFilesManager.LegsLanesIconPath;
				case 4: return TempFilesManager.FlowRatesIconPath;
				case 5: return TempFilesManager.DemandAnalysisIconPath;
				case 6: return TempFilesManager.SensitivityAnalysisIconPath;
				case 7: return TempFilesManager.ModelSettingsIconPath;
				case 8: return TempFilesManager.SignControlIconPath;
				default: return "";
			}
		}

		/// <summary>
		/// The subtype arrives as an int and is cast before matching; an unmatched giveway subtype
		/// falls back to the standard giveway icon. The four highway types share the freeway
		/// segment icon, and unsignalised roundabouts share the roundabout icon.
		/// </summary>
		private string GetIconPathBySiteType(enumSIIntersectionTypes siteType, int siteSubtype)
		{
			switch (siteType)
			{
				case enumSIIntersectionTypes.stSignal:
					return TempFilesManager.SiteSignalIconPath;
				case enumSIIntersectionTypes.stRoundabout:
					return TempFilesManager.SiteRoundaboutIconPath;
				case enumSIIntersectionTypes.stGiveway:
					switch ((enumSIIntersectionSubTypes)siteSubtype)
					{
						case enumSIIntersectionSubTypes.stGivewayStandard: return TempFilesManager.SiteGivewayYieldIconPath;
						case enumSIIntersectionSubTypes.stGivewayExpressway: return TempFilesManager.SiteFreewaySegmentIconPath;
						case enumSIIntersectionSubTypes.stGivewayArterial: return TempFilesManager.SiteArterialSegmentIconPath;
						default: return TempFilesManager.SiteGivewayYieldIconPath;
					}
				case enumSIIntersectionTypes.stTwoWayStop:
					return TempFilesManager.SiteTwoWayStopIconPath;
				case enumSIIntersectionTypes.stAllWayStop:
					return TempFilesManager.SiteAllWayStopIconPath;
				case enumSIIntersectionTypes.stSinglePointInterchange:
					return TempFilesManager.SiteSinglePointInterchangeIconPath;
				case enumSIIntersectionTypes.stPedCrossing:
					return TempFilesManager.SitePedestrianCrossingIconPath;
				case enumSIIntersectionTypes.stRoundaboutMetered:
					return TempFilesManager.SiteRoundaboutMeteredIconPath;
				case enumSIIntersectionTypes.stUnsigPedCrossing:
					return TempFilesManager.SitePedestrianCrossingUnsigIconPath;
				case enumSIIntersectionTypes.stTrafSignalHighway:
				case enumSIIntersectionTypes.stPriorityIntersectionHighway:
				case enumSIIntersectionTypes.stStopOrGivewaySignHighway:
				case enumSIIntersectionTypes.stDoNotStopAtSignalHighway:
					return TempFilesManager.SiteFreewaySegmentIconPath;
				case enumSIIntersectionTypes.stUnsignalisedRoundabouts:
					return TempFilesManager.SiteRoundaboutIconPath;
				default:
					return "";
			}
		}

		/// <summary>
		/// Writes each visible group's heading with anchor group_{key}, which the contents links
		/// target. It then writes one table per entry that passes the filters, with that entry's
		/// Content inside a pre block.
		/// </summary>
		private void CreateTableGroups(StringBuilder sb)
		{
			foreach (var tableGroup in
				from table in Site.Outputset_Mostrecent.Output_detailedtables
				group table by table.Groupid into newTableGroup
				orderby newTableGroup.Key
				orderby GetOrder(newTableGroup.Key)
				select newTableGroup)
			{
				// This is the same group filter as CreateContents, so a group skipped here was
				// also left out of the link list.
				if (!UserSettingsManager.Options_DetailedTables.Any(i =>
				{ return i.Visible && i.GroupID == tableGroup.Key; }))
					continue;

				sb.AppendLine("<p style=\"margin:0px;\">&nbsp;</p>");
				sb.AppendLine(String.Format("<p class=\"styleDetailedOutputGroupName\"><a name=\"group_{0}\">{1}</a></p>", tableGroup.Key, GetGroupName(tableGroup.Key)));
				// proceed records whether any table in the group passed the filters, and it
				// selects which closing message the group gets.
				bool proceed = false;
				foreach (var detailedtable in tableGroup.OrderBy(i => GetOrder(i.Groupid, i.Tableid)))
				{
					Options_DetailedTable options;
					// The visibility and pairing rules below repeat CreateContents case for case.
					// Changing one without the other leaves links with no target or tables with no
					// link.
					if (detailedtable.Groupid == 0 && detailedtable.Tableid == 7)
						options = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
						{ return i.GroupID == 0 && i.TableID == 0; });
					else if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
						options = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
						{ return i.GroupID == 2 && i.TableID == 3; });
					else
						options = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
						{ return i.GroupID == tableGroup.Key && i.TableID == detailedtable.Tableid; });
					if (options == null || !options.Visible)
						continue;

					if (detailedtable.Groupid == 0 && detailedtable.Tableid == 0)
					{
						if (tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 7)
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
							continue;
					}
					else if (detailedtable.Groupid == 0 && detailedtable.Tableid == 7)
					{
						var timingOptions = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
						{ return i.GroupID == tableGroup.Key && i.TableID == 0; });
						if (timingOptions == null || !timingOptions.Visible || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
							continue;
					}
					else if (detailedtable.Groupid == 2 && detailedtable.Tableid == 3)
					{
						if (tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 6)
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
							continue;
					}
					else if (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
					{
						var satnOptions = UserSettingsManager.Options_DetailedTables.FirstOrDefault(i =>
						{ return i.GroupID == tableGroup.Key && i.TableID == 3; });
						if (satnOptions == null || !satnOptions.Visible || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
							continue;
					}

					proceed = true;
					sb.AppendLine("<p style=\"margin:0px\">&nbsp;</p>");
					sb.AppendLine("<table class=\"styleDetailedOutputTable\" cellpadding=\"0\" cellspacing=\"0\">");
					sb.AppendLine("<tr><td class=\"styleDetailedOutputTableName\">");
					// The anchor wraps the table name and site line, so a contents link lands on
					// the table title.
					sb.AppendLine($"<a name=\"{detailedtable.Groupid * 100 + detailedtable.Tableid}\">");

					//write tables headers and name below
					sb.AppendLine($"{GetTableName(detailedtable.Groupid, detailedtable.Tableid)}<br />{TryFindResource("reportHeaderSitePrefix")}&nbsp;{HttpUtility.HtmlEncode(Site.Name)}</a>");

					sb.AppendLine("</td></tr>");
					sb.AppendLine("<tr><td>");
					sb.AppendLine("<pre class=\"styleDetailedOutputPre\">");
					// Content is appended unchanged, and the pre block keeps its spacing and line
					// breaks.
					sb.AppendLine(detailedtable.Content);
					sb.AppendLine("</pre></td></tr></table>");
					sb.AppendLine("<p class=\"styleDetailedOutputGotoTopLink\"><a href=\"#tablelinks\">Go to Table Links (Top)</a></p>");

					// Group 0 table 6 is followed by a fixed note on how the representative
					// sequence is chosen.
					if (detailedtable.Groupid == 0 && detailedtable.Tableid == 6)
					{
						sb.AppendLine($"<p class=\"styleSiteWPFReportsMessage\">{"In Demand & Sensitivity Analysis, the representative sequence is found for the base condition and used for the entire analysis."}</p> ");
					}
				}

				// Group 7 gets no closing note. Other groups say "other Output reports" when a
				// table was written and "Output reports" when none was. Count() is above zero for
				// every group produced by group-by, so proceed alone decides.
				if (tableGroup.Key != 7)
				{
					if (tableGroup.Count() > 0 && proceed)
						sb.AppendLine($"<p class=\"styleSiteWPFReportsMessage\">{"For other Output reports and displays on " + GetGroupName(tableGroup.Key) + ", see the commands in the Site Reports and Network Site Reports tab ribbons."}</p> ");
					else
						sb.AppendLine($"<p class=\"styleSiteWPFReportsMessage\">{"For Output reports and displays on " + GetGroupName(tableGroup.Key) + ", see the commands in the Site Reports and Network Site Reports tab ribbons."}</p> ");
				}
			}
		}

		/// <summary>
		/// Ctrl+O with no other modifier runs the main window's open-project command against the
		/// main window, and F5 rebuilds the report from current data. e.Handled is not set, so the
		/// key still goes on to the browser.
		/// </summary>
		private void webbrowser_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.O && Keyboard.Modifiers == ModifierKeys.Control) // Ctrl+O
			{
				MainWindow.ProjectOpenCommand.Execute(null, Application.Current.MainWindow);
			}
			else if (e.Key == Key.F5) CreateReport();
		}

		private void Webbrowser_LoadCompleted(object sender, NavigationEventArgs e)
		{
			// Not used.
		}

		/// <summary>
		/// CheckAndFocus runs only for navigations that report a Uri.
		/// </summary>
		private void Webbrowser_NavigatedCompleted(object sender, NavigationEventArgs e)
		{
			if (e.Uri != null)
			{
				CheckAndFocus();
			}
		}
	}
}
