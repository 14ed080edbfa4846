/*
 * Builds the detailed-output report for one network site as an HTML string and shows it in an
 * embedded web browser. The report has a header, licence banners, site and network lines, a linked
 * table of contents, one block per visible output table, and a footer. The report is rebuilt
 * whenever a watched input changes. These inputs are the user's table options, the site's output
 * set, the site name or network name, and the F5 key. When a NetworkSite is attached, the tab
 * subscribes to those events, and it unsubscribes again when the site is replaced. CreateContents
 * and CreateTableGroups apply the same table filter, so every link in the table of contents points
 * to an anchor that exists.
 */
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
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
	/// Interaction logic for NetworkSiteDetailedOutputTabItem.xaml
	/// </summary>
	public partial class NetworkSiteDetailedOutputTabItem : NetworkSiteOutputBasedTabItem
	{
		/// <summary>
		/// Holds the Site whose NameChanged event was subscribed, so the same object is
		/// unsubscribed later even if NetworkSite.Site has changed since.
		/// </summary>
		private Site _oldSite;

		// Constructor
		public NetworkSiteDetailedOutputTabItem()
		{
			// These bindings sit on this element, so routed Print and PrintPreview commands raised
			// inside the tab reach these handlers. Their CanExecute handlers always answer false,
			// so both commands show as disabled here.
			CommandBindings.Add(new CommandBinding(ApplicationCommands.PrintPreview, PrintPreviewExecuted, CanPrintPreviewExecute));
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, PrintExecuted, CanPrintExecute));
			
			// Initialise components
			InitializeComponent();
		}

		private void Webbrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
		}

		private void Webbrowser_NavigatedCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			if (e.Uri == null) return;     // e.g. do not execute when the output is updated
			CheckAndFocus();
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
		/// Disposes the base first, then the browser control.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			webbrowser.Dispose();
		}

		/// <summary>
		/// Moves all event subscriptions from the old network site to the new one, then builds the
		/// report at once. UserSettingsManager events are reached through the type, so they are
		/// static. Static events keep their handlers alive, which is why they must be removed when
		/// the site goes. Both settings events share one handler, which rebuilds the report.
		/// </summary>
		protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkSitePropertyChanged(args);

			if (args.OldValue != null)
			{
				UserSettingsManager.DetailedTableOptionsChanged -= new EventHandler(UserSettingsManager_DetailedTableOptionsChanged);
				(args.OldValue as NetworkSite).OutputsetChanged -= new EventHandler(NwSite_OutputsetChanged);
				UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_DetailedTableOptionsChanged);
				// This uses _oldSite, set when the previous site was attached, rather than
				// args.OldValue.
				_oldSite.NameChanged -= new EventHandler(NwSite_NameChanged);
				_oldSite = null;
			}

			if (NetworkSite != null)
			{
				UserSettingsManager.DetailedTableOptionsChanged += new EventHandler(UserSettingsManager_DetailedTableOptionsChanged);
				NetworkSite.OutputsetChanged += new EventHandler(NwSite_OutputsetChanged);
				UserSettingsManager.Options_Signal_Timing_Output_Changed += 
					new EventHandler(UserSettingsManager_DetailedTableOptionsChanged);
				_oldSite = NetworkSite.Site;
				_oldSite.NameChanged += new EventHandler(NwSite_NameChanged);
				CreateReport();
			}
		}

		/// <summary>
		/// Tracks only the network's NameChanged event. Changing the Network itself does not
		/// rebuild the report.
		/// </summary>
		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkPropertyChanged(args);

			if (args.OldValue != null)
				(args.OldValue as SI.Data.Network).NameChanged -= new EventHandler(Network_NameChanged);

			if (Network != null) 
				Network.NameChanged += new EventHandler(Network_NameChanged);
		}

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
		/// Dispatcher.Invoke runs CreateReport synchronously on the UI thread, so this handler
		/// works whichever thread raises OutputsetChanged.
		/// </summary>
		private void NwSite_OutputsetChanged(object sender, EventArgs e)
		{
			try
			{
				base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
				{
					CreateReport();
				}));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the whole page into one StringBuilder and hands it to the browser in one step.
		/// The method returns silently when there is no site or no output set. The order of the
		/// appends matters: some elements opened in one step are closed in a later one. For
		/// example, the paragraph opened for the title is closed after the unconnected-site note.
		/// </summary>
		public void CreateReport()
		{
			if (NetworkSite == null) return;
			if (NetworkSite.SiteOutputset == null) return;
			// M11 of the device transform is the horizontal scale. For example, 150% display
			// scaling gives 1.5. When there is no presentation source, the scale stays at 1.0.
			PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
			double dpiX = 1.0;
			if (source != null)
				dpiX = source.CompositionTarget.TransformToDevice.M11;
			// This scales the 730px base width. At a scale of 1.5 it becomes 1095px, and the other
			// fixed widths below scale the same way (350 becomes 525).
			double widthInDIPs = 730.0 * dpiX;
			StringBuilder htmlBuilder = new StringBuilder();
			htmlBuilder.AppendLine(@"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">");
			htmlBuilder.AppendLine(@"<html xmlns=""http://www.w3.org/1999/xhtml"">");
			htmlBuilder.AppendLine(@"<head>");
			htmlBuilder.AppendLine(@"<meta http-equiv=""Content-Type"" content=""text/html;charset=UTF-8"" />");
			htmlBuilder.AppendLine(string.Format(@"<link rel=""stylesheet"" type=""text/css"" href=""{0}"" />", TempFilesManager.CSSPath));
			// At a scale of exactly 1.0, no override block is written and the stylesheet widths
			// apply unchanged.
			if (dpiX != 1.0)
			{
				htmlBuilder.AppendLine("<style>");
				htmlBuilder.AppendLine(string.Format(".styleNetworkSiteDetailedOutputBody {{ width: {0}px; }}", widthInDIPs));
				htmlBuilder.AppendLine(string.Format(".styleNetworkSiteDetailedOutputTable {{ width: {0}px; }}", widthInDIPs));
				htmlBuilder.AppendLine(string.Format(".styleReportFooterTable {{ width: {0}px; }}", widthInDIPs));
				htmlBuilder.AppendLine(string.Format(".styleUnregisteredTrialCell, .styleReportTitleCell, .styleReportTitleCellNetwork, .styleReportTitleCellRoute {{ width: {0}px; }}", 350.0 * dpiX));
				htmlBuilder.AppendLine(string.Format(".styleSiteNameCellNetwork {{ width: {0}px; }}", 300.0 * dpiX));
				htmlBuilder.AppendLine(string.Format(".styleVersionCellNetwork {{ width: {0}px; }}", 400.0 * dpiX));
				htmlBuilder.AppendLine(string.Format(".styleReportFooterTableCell1 {{ width: {0}px; }}", 270.0 * dpiX));
				htmlBuilder.AppendLine(string.Format(".styleReportFooterTableCell2 {{ width: {0}px; }}", 280.0 * dpiX));
				htmlBuilder.AppendLine(string.Format(".styleReportFooterTableCell3 {{ width: {0}px; }}", 603.0 * dpiX));
				htmlBuilder.AppendLine(string.Format(".styleReportFooterTableCell4 {{ width: {0}px; }}", 603.0 * dpiX));
				htmlBuilder.AppendLine(@"</style>");
			}
			// The tab name is HTML-encoded, so characters such as < or & cannot break the title
			// element.
			htmlBuilder.AppendLine("<title>" + HttpUtility.HtmlEncode(TabName) + "</title>");

			htmlBuilder.AppendLine(@"</head>");
			// The body style depends on the licence. A nonzero watermark option gives a plain
			// body. Otherwise, licence category 0 uses the trial watermark image, category 2 uses
			// the edu watermark image, and any other category gets a plain body.
			if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseWatermarkOptionProperty) != 0)
			{
				htmlBuilder.AppendLine(@"<body class=""styleNetworkSiteDetailedOutputBody"">");
			}
			else if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == 0)
			{
				// Directory separators are turned into '/' so the file path can be used inside the
				// CSS url().
				htmlBuilder.AppendLine(string.Format(@"<body class=""styleNetworkSiteDetailedOutputBody"" style=""background-image: url({0}); background-repeat: no-repeat;"">",
					TempFilesManager.WatermarkTrialPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
			}
			else if ((int)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) == 2)
			{
				htmlBuilder.AppendLine(string.Format(@"<body class=""styleNetworkSiteDetailedOutputBody"" style=""background-image: url({0}); background-repeat: no-repeat;"">",
					TempFilesManager.WatermarkEduPath.Replace(System.IO.Path.DirectorySeparatorChar, '/')));
			}
			else
			{
				htmlBuilder.AppendLine(@"<body class=""styleNetworkSiteDetailedOutputBody"">");
			}
			htmlBuilder.AppendLine(@"<table class=""styleNetworkSiteDetailedOutputTable"" cellpadding=""0"" cellspacing=""0"">");
			// Writes at most one banner row: trial first, then Preview, then Beta. Other licences
			// get no banner.
			if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
			{
				htmlBuilder.AppendLine(string.Format(@"<tr><td class=""styleUnregisteredTrialCell""  style=""width:450px;"">{0}</td><td>&nbsp;</td></tr>",
					TryFindResource("reportUnlicensedTrialVersion")));
			}
			else if ((AlroVex.Licensing.enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) ==
				AlroVex.Licensing.enumSSLicenseCategory.Preview)
			{
				htmlBuilder.AppendLine(string.Format(@"<tr><td class=""styleUnregisteredTrialCell"">{0}</td><td>&nbsp;</td></tr>",
					TryFindResource("reportUnlicensedPreviewVersion")));
			}
			else if ((AlroVex.Licensing.enumSSLicenseCategory)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseCategoryProperty) ==
				AlroVex.Licensing.enumSSLicenseCategory.Beta)
			{
				htmlBuilder.AppendLine(string.Format(@"<tr><td class=""styleUnregisteredTrialCell"">{0}</td><td>&nbsp;</td></tr>",
					TryFindResource("reportUnlicensedBetaVersion")));
			}
			// This opens a row and a cell that are closed only after the version line is appended.
			htmlBuilder.AppendLine(string.Format(@"<br /> <tr><td class=""styleReportTitleCellNetwork"">{0}<br />", TryFindResource("reportDetailedOutputTitleUpperCase")));
			// Builds the site line with an icon chosen from the site type and subtype. An empty
			// site name or site-folder name prints as NA, and any other name is HTML-encoded.
			htmlBuilder.AppendLine(string.Format(@"<div class=""styleReportTitleNwSiteLineNetwork""><img src=""{0}"" style=""width: 19px; height: 19px; margin: 0px 0px 0px 0px; vertical-align: middle;"" /> {1}</div>",
				GetIconPathBySiteType(NetworkSite.Site.Sitetype, NetworkSite.Site.Sitesubtype),
				TryFindResource("reportHeaderSitePrefix") as string + "&nbsp;" + NetworkSite.Site.Intersectionid + "&nbsp;[" +
					(NetworkSite.Site.Name == "" ? "NA" : HttpUtility.HtmlEncode(NetworkSite.Site.Name)) + "&nbsp;(Site Folder:&nbsp;" +
					(NetworkSite.Site.SiteFolder.Name == "" ? "NA" : HttpUtility.HtmlEncode(NetworkSite.Site.SiteFolder.Name)) + ")]"));
			// The first placeholder is filled with an empty string, so the div starts with a space
			// before the network icon.
			htmlBuilder.AppendLine(string.Format(@"<div class=""styleSiteNameCellNetwork"">{0} <img src=""{1}"" style=""width: 19px; height: 19px; margin: 0px 0px -4px 0px;"" /> {2}  </div>",
				"", GetIconPathByNetworkType(), TryFindResource("reportNetworkColon") as string + "&nbsp;" + this.Network.NetworkID + "&nbsp;[" + (this.Network.Name == "" ? "NA" : HttpUtility.HtmlEncode(this.Network.Name)) + "&nbsp;(Network Folder:&nbsp;" + (this.Network.NetworkFolder.Name == "" ? "NA" : HttpUtility.HtmlEncode(this.Network.NetworkFolder.Name)) + ")]"));
			htmlBuilder.AppendLine(string.Format(@"<div class=""styleVersionCellNetwork""> {0}</div><br /></td></tr>",
				"Output produced by MIMEVIA INTERSECTION Version: " + NetworkSite.Network.NetworkOutput.GeneratedByVersion));
			htmlBuilder.AppendLine(@"</table>");
			htmlBuilder.AppendLine(@"<hr class=""styleHRNetwork"" />");
			// Double spaces become a space plus &nbsp; so the browser does not collapse them. The
			// title is split on both CRLF and LF.
			string[] title = HttpUtility.HtmlEncode(NetworkSite.Site.Title).Replace("  ", " &nbsp;").Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
			string s = "";
			// Only the first three title lines are kept. For example, "A\nB\nC\nD" gives "A<br
			// />B<br />C<br />".
			for (int a = 0; a < title.Length; a++)
			{
				if (a >= 3) break;
				s += title[a] + "<br />";
			}
			// An empty title splits into one empty line and becomes exactly "<br />", which prints
			// as "NA <br />". A title such as "\nX" is not replaced.
			htmlBuilder.AppendLine(string.Format(@"<p class=""styleSiteTitle_Type"">{0}{1}{2}", s == "<br />" ? "NA <br />" : s,
				string.Format(TryFindResource("reporttextCategoryColon") as string, NetworkSite.Site.Category_ForDisplay) + "<br />",
					HttpUtility.HtmlEncode(getHeaderSiteTypeStr(null)).Replace("  ", " &nbsp;").Replace(Environment.NewLine, "<br />")));
			string s2 = getAnalysisMessage(null);
			if (!string.IsNullOrEmpty(s2))
			{
				htmlBuilder.AppendLine(string.Format(@"<br />{0}", HttpUtility.HtmlEncode(s2)));
			}
			// This step closes the paragraph opened for the title, with or without the
			// unconnected-site note.
			if (!NetworkSite.HasNwLegConnection)
			{
				string s3 = TryFindResource("reportNetworkSite_Unconnected") as string;
				htmlBuilder.AppendLine(string.Format(@"<br />{0}</p>", HttpUtility.HtmlEncode(s3)));
			}
			else
			{
				htmlBuilder.AppendLine(@"</p>");
			}
			if (NetworkSite.SiteOutputset != null)
			{
				// The table of contents is written before the table blocks. Its links use the
				// anchors "group_{key}" and Groupid*100+Tableid that CreateTableGroups emits.
				CreateContents(htmlBuilder);
				CreateTableGroups(htmlBuilder);
			}
			htmlBuilder.AppendLine(@"<p style=""margin:0px;"">&nbsp;</p>");
			htmlBuilder.AppendLine(@"<hr />");
			htmlBuilder.AppendLine(@"<table class=""styleReportFooterTable"" cellpadding=""0"" cellspacing=""0"">");
			htmlBuilder.AppendLine(string.Format(@"<tr><td class=""styleReportFooterTableCell3"">{0}{1}{2}{3}{4}</td></tr>",
				EVMEVIK.SIApp.ProductString, " | ", EVMEVIK.SIApp.CopyrightString, " | ", "trafficvendor.example"));
			htmlBuilder.AppendLine(string.Format(@"<tr><td class=""styleReportFooterTableCell4"">{0}{1}{2}{3}{4}</td></tr>",
				this.Network.stringOrganisationName, " | ", string.Format(TryFindResource("reportLicenceNamePrefix") as string, LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.LicenseTypeTextProperty)), " | ", this.Network.NetworkOutput.ProcessingTimestampString));
			htmlBuilder.AppendLine(string.Format(@"<tr><td class=""styleReportFooterTableCell4"">{0}{1}</td></tr>",
				TryFindResource("reportProjectNamePrefix"), (Application.Current.MainWindow as AlroVex.SI.UI.Windows.MainWindow).ProjectFileName));
			htmlBuilder.AppendLine(@"</table>");
			htmlBuilder.AppendLine(@"</body></html>");
			// The browser navigates to the string without a Uri.
			webbrowser.NavigateToString(htmlBuilder.ToString());
		}

		/// <summary>
		/// Writes the "tablelinks" anchor, then one link per visible group and one indented link
		/// per table that passes the filter. The filter must stay identical to the one in
		/// CreateTableGroups, or links lose their targets.
		/// </summary>
		private void CreateContents(StringBuilder sb)
		{
			sb.AppendLine(@"<div class=""styleDetailedOutputTableContentHeader"">");
			sb.AppendLine(@"<p style=""margin:5px 0px 5px 2px;""><a name=""tablelinks"">OUTPUT TABLE LINKS</a></p></div>");
			sb.AppendLine(@"<div id=""contents"" class=""styleDetailedOutputTableContent"">");
			// Enumerable.OrderBy is a stable sort, so the second OrderBy sorts groups by their
			// configured position. Groups with the same position, including unknown ones at
			// int.MaxValue, keep the ascending Groupid order produced by the first sort.
			foreach (var tableGroup in NetworkSite.SiteOutputset.Output_detailedtables.GroupBy(table => table.Groupid).OrderBy(newTableGroup => newTableGroup.Key).OrderBy(i => GetOrder(i.Key)))
			{
				// A group is listed when any of its table options is visible, even if every one of
				// its tables is filtered out below.
				if (!UserSettingsManager.Options_DetailedTables.Any(i => i.Visible && i.GroupID == tableGroup.Key)) continue;
				sb.AppendLine(string.Format(@"<p style=""margin:0px;""><img src=""{0}"" style=""width: 16px; height: 16px; margin: 0px 7px 0px 0px;"" /><a href=""#group_{1}"">{2}</a></p>",
					GetIconPathByGroupKey(tableGroup.Key), tableGroup.Key, GetGroupName(tableGroup.Key)));
				foreach (var detailedtable in tableGroup.OrderBy(i => GetOrder(i.Groupid, i.Tableid)))
				{
					// Filter displayed tables (the sensitivity analysis table follows the option of the schedule table)
					var option = (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
						? UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 2 && i.TableID == 3)
						: UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == detailedtable.Tableid)
							?? (detailedtable.Groupid == 0 && detailedtable.Tableid == 7
								? UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 0 && i.TableID == 0)
								: null);
					// A table with no matching option, or with an option that is not Visible, is
					// skipped.
					if (option is not { Visible: true })
						continue;

					// Tables 0 and 7 of group 0 depend on the methodology
					if (detailedtable.Groupid == 0)
					{
						// With MCForSignalTimingOutput equal to 1 and table 7 present, table 7
						// replaces table 0. With the value 0, only table 0 shows. Table 7 also
						// needs the table-0 option to be visible.
						if (detailedtable.Tableid == 0
							&& tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 7)
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
							continue;

						if (detailedtable.Tableid == 7
							&& (UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 0) is not { Visible: true }
								|| UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0))
							continue;
					}

					// Tables 3 and 6 of group 2 depend on the methodology
					if (detailedtable.Groupid == 2)
					{
						// Same pattern for group 2: with the value 1 and table 6 present, table 6
						// replaces table 3. With the value 0, table 6 is dropped.
						if (detailedtable.Tableid == 3
							&& tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 6)
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
							continue;

						if (detailedtable.Tableid == 6
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
							continue;
					}

					// The anchor is Groupid*100+Tableid. For example, group 2, table 6 gives
					// "#206".
					sb.AppendLine(string.Format(@"<p style=""margin:0px 0px 0px 40px;""><a href=""#{0}"">{1}</a></p>",
						detailedtable.Groupid * 100 + detailedtable.Tableid, GetTableName(detailedtable.Groupid, detailedtable.Tableid)));
				}
			}
			sb.AppendLine(@"</div>");
		}

		/// <summary>
		/// A group with no configured position sorts last with int.MaxValue.
		/// </summary>
		private int GetOrder(int groupID)
		{
			return AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i => i.GroupID == groupID)?.Position
				?? int.MaxValue;
		}

		/// <summary>
		/// Same lookup for a single table. An unconfigured table gets int.MaxValue and goes last in
		/// its group.
		/// </summary>
		private int GetOrder(int groupID, int tableID)
		{
			return AlroVex.SI.UI.Classes.UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == groupID && i.TableID == tableID)?.Position
				?? int.MaxValue;
		}

		/// <summary>
		/// A missing option gives the label "Unknown" instead of throwing.
		/// </summary>
		private string GetTableName(int groupID, int tableID)
		{
			return UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == groupID && i.TableID == tableID)?.TableName ?? "Unknown";
		}

		private string GetGroupName(int groupID)
		{
			return UserSettingsManager.SortedOptions_DetailedTablesGroups.FirstOrDefault(i => i.GroupID == groupID)?.GroupName ?? "Unknown";
		}

		/// <summary>
		/// Keys outside 0 to 8 return an empty path, so the img tag gets an empty src.
		/// </summary>
		private string GetIconPathByGroupKey(int groupKey)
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

		private string GetIconPathBySiteType(AlroVex.SI.Resources.enumSIIntersectionTypes siteType, int siteSubtype)
		{
			switch (siteType)
			{
				case AlroVex.SI.Resources.enumSIIntersectionTypes.Signals:     // Signals
					return TempFilesManager.SiteSignalIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.Roundabout:     // Roundabout
				case AlroVex.SI.Resources.enumSIIntersectionTypes.RestrictedZone:
					return TempFilesManager.SiteRoundaboutIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.Intersection:     // Intersection
					// The subtype integer is cast to the subtype enum. Unknown and unlisted values
					// both fall back to the give-way icon.
					AlroVex.SI.Resources.enumSIIntersectionSubTypes subType = (AlroVex.SI.Resources.enumSIIntersectionSubTypes)siteSubtype;
					switch (subType)
					{
						case AlroVex.SI.Resources.enumSIIntersectionSubTypes.GiveWayYield:     // (0) Give-way (Yield)
						case AlroVex.SI.Resources.enumSIIntersectionSubTypes.Unknown:     // (-1) Unknown
							return TempFilesManager.SiteGivewayYieldIconPath;
						case AlroVex.SI.Resources.enumSIIntersectionSubTypes.Motorway:
							return TempFilesManager.SiteFreewaySegmentIconPath;
						case AlroVex.SI.Resources.enumSIIntersectionSubTypes.Arterial:
							return TempFilesManager.SiteArterialSegmentIconPath;
						default:
							return TempFilesManager.SiteGivewayYieldIconPath;     // Give-way (Yield)
					}
				case AlroVex.SI.Resources.enumSIIntersectionTypes.TwoWayStop:     // Two-way Stop
					return TempFilesManager.SiteTwoWayStopIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.AllWayStop:     // All-way Stop
					return TempFilesManager.SiteAllWayStopIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.SinglePointInterchange:      // Single-Point Interchange
					return TempFilesManager.SiteSinglePointInterchangeIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.PedCrossing:      // Pedestrian Crossing
					return TempFilesManager.SitePedestrianCrossingIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.MeteredRoundabout:       // Metered Roundabout
					return TempFilesManager.SiteRoundaboutMeteredIconPath;
				case AlroVex.SI.Resources.enumSIIntersectionTypes.PedCrossingUnsig:       // Pedestrian Crossing
					return TempFilesManager.SitePedestrianCrossingUnsigIconPath;
				// All four segment-style types share the freeway segment icon.
				case AlroVex.SI.Resources.enumSIIntersectionTypes.HCM:       // HCM Segment
				case AlroVex.SI.Resources.enumSIIntersectionTypes.HCMMerge:       // HCM Merge
				case AlroVex.SI.Resources.enumSIIntersectionTypes.HCMDiverge:       // HCM Diverge
				case AlroVex.SI.Resources.enumSIIntersectionTypes.HCMWeave:       // HCM Weave
					return TempFilesManager.SiteFreewaySegmentIconPath;
				default:
					return "";
			}
		}

		private string GetIconPathByNetworkType()
		{
			return TempFilesManager.NetworkIconPath;
		}

		/// <summary>
		/// Writes each group heading with its "group_{key}" anchor, then one block per table that
		/// passes the same filter as CreateContents. Each block holds a heading, the table text and
		/// a link back to the top. After the tables comes a pointer to other reports.
		/// </summary>
		private void CreateTableGroups(StringBuilder sb)
		{
			foreach (var tableGroup in NetworkSite.SiteOutputset.Output_detailedtables.GroupBy(table => table.Groupid).OrderBy(newTableGroup => newTableGroup.Key).OrderBy(i => GetOrder(i.Key)))
			{
				if (!UserSettingsManager.Options_DetailedTables.Any(i => i.Visible && i.GroupID == tableGroup.Key))
				    continue;
				sb.AppendLine(@"<p style=""margin:0px;"">&nbsp;</p>");
				sb.AppendLine(string.Format(@"<p class=""styleDetailedOutputGroupNameNetwork""><a name=""group_{0}"">{1}</a></p>",
					tableGroup.Key, GetGroupName(tableGroup.Key)));
				// Set once any table of this group is written. It chooses between the "For Output"
				// and "For other Output" wording.
				bool flag = false;
				foreach (var detailedtable in tableGroup.OrderBy(i => GetOrder(i.Groupid, i.Tableid)))
				{
					// Filter displayed tables (the sensitivity analysis table follows the option of the schedule table)
					var option = (detailedtable.Groupid == 2 && detailedtable.Tableid == 6)
						? UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 2 && i.TableID == 3)
						: UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == detailedtable.Tableid)
							?? (detailedtable.Groupid == 0 && detailedtable.Tableid == 7
								? UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == 0 && i.TableID == 0)
								: null);
					if (option is not { Visible: true })
						continue;

					// Tables 0 and 7 of group 0 depend on the methodology
					if (detailedtable.Groupid == 0)
					{
						if (detailedtable.Tableid == 0
							&& tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 7)
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
							continue;

						if (detailedtable.Tableid == 7
							&& (UserSettingsManager.Options_DetailedTables.FirstOrDefault(i => i.GroupID == tableGroup.Key && i.TableID == 0) is not { Visible: true }
								|| UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0))
							continue;
					}

					// Tables 3 and 6 of group 2 depend on the methodology
					if (detailedtable.Groupid == 2)
					{
						if (detailedtable.Tableid == 3
							&& tableGroup.Any(j => j.Groupid == detailedtable.Groupid && j.Tableid == 6)
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
							continue;

						if (detailedtable.Tableid == 6
							&& UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
							continue;
					}

					flag = true;
					sb.AppendLine("<p style=\"margin:0px\">&nbsp;</p>");
					sb.AppendLine(@"<table class=""styleNetworkSiteDetailedOutputTable"" cellpadding=""0"" cellspacing=""0"">");
					sb.AppendLine(@"<tr><td class=""styleDetailedOutputTableName"">");
					sb.AppendLine(string.Format(@"<a name=""{0}"">", detailedtable.Groupid * 100 + detailedtable.Tableid));
					// When the site belongs to a CCG, the heading gains an extra CCG line between
					// the site line and the network line.
					if (NetworkSite.NetworkCCG != null)
					{
						sb.AppendLine(string.Format(@"{0}<br />{1}&nbsp;{2}<br />{3}&nbsp;{4}<br />{5}&nbsp;{6}</a>",
							GetTableName(detailedtable.Groupid, detailedtable.Tableid),
							TryFindResource("reportHeaderSitePrefix"), HttpUtility.HtmlEncode(NetworkSite.Site.Name),
							TryFindResource("reportHeaderCCGPrefix"), HttpUtility.HtmlEncode(NetworkSite.NetworkCCG.Name),
							TryFindResource("reportHeaderNetworkPrefix"), HttpUtility.HtmlEncode(this.Network.Name)));
					}
					else
					{
						sb.AppendLine(string.Format(@"{0}<br />{1}&nbsp;{2}<br />{3}&nbsp;{4}</a>",
							GetTableName(detailedtable.Groupid, detailedtable.Tableid),
							TryFindResource("reportHeaderSitePrefix"), HttpUtility.HtmlEncode(NetworkSite.Site.Name),
							TryFindResource("reportHeaderNetworkPrefix"), HttpUtility.HtmlEncode(this.Network.Name)));
					}
					sb.AppendLine(@"</td></tr>");
					sb.AppendLine(@"<tr><td>");
					// A pre element keeps the spaces and line breaks of Content as written.
					sb.AppendLine(@"<pre class=""styleDetailedOutputPre"">");
					sb.AppendLine(detailedtable.Content);
					sb.AppendLine("</pre></td></tr></table>");

					sb.AppendLine(@"<p class=""styleNetworkSiteDetailedOutputGotoTopLink""><a href=""#tablelinks"">Go to Table Links (Top)</a></p>");

					// Table 6 of group 0 gets an extra note after its block.
					if ((detailedtable.Groupid == 0) && (detailedtable.Tableid == 6))
					{
						sb.AppendLine(string.Format(@"<p class=""styleSiteWPFReportsMessage"">{0}</p> ",
							"In Demand & Sensitivity Analysis, the representative sequence is found for the base condition and used for the entire analysis."));
					}
				}
				// Group 7 ends without the pointer message.
				if (tableGroup.Key == 7)
					continue;
				// The flag stays false when the group was listed because it has a visible option
				// but none of its tables passed the filter.
				if (!flag)
				{
					sb.AppendLine(string.Format(@"<p class=""styleSiteWPFReportsMessage"">{0}{1}{2}</p> ",
						"For Output reports and displays on ", GetGroupName(tableGroup.Key), ", see the commands in the Site Reports and Network Site Reports tab ribbons."));
				}
				else
				{
					sb.AppendLine(string.Format(@"<p class=""styleSiteWPFReportsMessage"">{0}{1}{2}</p> ",
						"For other Output reports and displays on ", GetGroupName(tableGroup.Key), ", see the commands in the Site Reports and Network Site Reports tab ribbons."));
				}
			}
		}

		/// <summary>
		/// Ctrl+O, with no other modifier, runs the main window's open-project command, with the
		/// main window as the target. F5 rebuilds the report. Other keys pass through unhandled.
		/// </summary>
		private void webbrowser_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.O:
					if (Keyboard.Modifiers == ModifierKeys.Control)
					{
						AlroVex.SI.UI.Windows.MainWindow.ProjectOpenCommand.Execute(null, Application.Current.MainWindow);
					}
					break;
				case Key.F5:
					CreateReport();
					break;
			}
		}
	}
}
