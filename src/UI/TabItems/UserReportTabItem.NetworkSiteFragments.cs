/*
 * Builds the per-site body of a network site report into the flow document `document`. First it
 * shows or removes a reprocess notice. Then, for each network site, it inserts heading paragraphs
 * and walks the selected template's report fragments, passing each to
 * ReportCommon.InsertNetworkSiteFragment; a fragment that asks for it is inserted once per
 * matching movement class. Every block is inserted before the document's last block, so that block
 * stays at the end. `document`, `_objectToDisposeList` and `csgList` are passed by ref and shared
 * across all sites.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using Serilog.Extensions.Logging;

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem, IDisposable
    {
		#region Private methods

        #region Network site reports

		private void CreateNetworkSiteReportFragments()
		{
			if (UserReportOption == UserReportType.NetworkSiteReport)
			{
				runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
			}

			// The title style has already been set, so an empty site list leaves only that change.
			if (NetworkSites == null || !NetworkSites.Any())
			{
				return;
			}

			List<Tuple<NetworkCCG, int>> csgList = [];

			// ccgNum is only ever incremented, so the separator and page break below apply to
			// every site after the first.
			int ccgNum = 0; //Start Numbering CCGs at zero

			if (NetworkSites.Any(n => n.SiteOutputset != null) &&
				SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().
                    Any(r => r.ReportFragmentID == 10701 || r.ReportFragmentID == 10702))
			{
				// Compares the first three characters of GeneratedByVersion, or the whole string
				// when it is shorter. For example, "9.0.4" gives "9.0" and counts, while "9" stays
				// "9" and does not.
				int oldVersionSites = NetworkSites.Where(s => s.SiteOutputset != null &&
					(s.SiteOutputset.GeneratedByVersion.Length >= 3
						? s.SiteOutputset.GeneratedByVersion.Substring(0, 3)
						: s.SiteOutputset.GeneratedByVersion) == "9.0").Count();

				if (oldVersionSites > 0)
				{
					//Show reprocess message
					if (!cellProjectInfo.Blocks.Contains(paraReprocessMessage))
					{
						// The Contains guard keeps repeated builds from inserting the notice
						// twice; paragExtra2 is always added and removed together with it.
						cellProjectInfo.Blocks.InsertAfter(cellProjectInfo.Blocks.LastBlock, paraReprocessMessage);
						cellProjectTitleType.Blocks.InsertBefore(cellProjectTitleType.Blocks.FirstBlock, paragExtra2);
					}
					runReprocessMessageSubtitle.Text = TryFindResource("reportUserIntersectionSummaryReprocessMessage") as string;
					runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
					runReprocessMessageSubtitle.Background = Brushes.Yellow;
				}
				else
				{
					//Remove unprocessed message
					if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
					{
						cellProjectInfo.Blocks.Remove(paraReprocessMessage);
						cellProjectTitleType.Blocks.Remove(paragExtra2);
					}
				}
			}
			else
			{
				//Clear unprocessed message
				if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
				{
                    cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                    cellProjectTitleType.Blocks.Remove(paragExtra2);
                }
			}

			foreach (NetworkSite site in NetworkSites)
			{
				Paragraph para1 = new();
				Paragraph para2 = new();
				//Set up style and numbering for network site reports
				para2.Style = Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;

				//makes sure that there is a page break before any site except the ones at each new network
				if (ccgNum > 0)
				{
					para1.BorderThickness = new Thickness(0, 2, 0, 0);
					para1.Margin = new Thickness(0, 15, 0, 0);
					para1.BorderBrush = Brushes.Black;
					// Inserts a black top-rule paragraph as a separator ahead of this site's
					// template-name heading.
					document.Blocks.InsertBefore(document.Blocks.LastBlock, para1);
					para2.BreakPageBefore = true;
				}
				ccgNum++;

				// Template name title
				document.Blocks.InsertBefore(document.Blocks.LastBlock, AddTemplateName(para2));

				Paragraph paran = new();
				paran.Margin = new Thickness(0, 2, 0, 0);
				// The flag argument is true for every report type except NetworkSiteReport; the
				// same expression is passed to each ReportCommon call below.
				document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkSiteInfo(site, paran, !(UserReportOption == UserReportType.NetworkSiteReport), false));
				Paragraph paro = new();
				paro.Margin = new Thickness(0, 2, 0, 0);
				document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkInfo(site.Network, paro, !(UserReportOption == UserReportType.NetworkSiteReport), false, false));

				if (site.SiteOutputset != null &&
					SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
						.Any(r => r.ReportDataType == enumSIReportDataType.Output || r.ReportFragmentID == 12501))
				{
					// The output version line appears only for a processed site, and only when the
					// template has an output fragment or fragment 12501.
					var siteNetworkVersionNumber = ReportCommon.AddNetworkOutputVersion(site.Network, false);
					document.Blocks.InsertBefore(document.Blocks.LastBlock, siteNetworkVersionNumber);
				}

				Paragraph paraSubtitle = new();
				paraSubtitle.Margin = new Thickness(0, 5, 0, 0);

				// True when every fragment is input data or fragment 10203; an empty template also
				// yields true because All holds on no items.
				bool isInputOnly = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
					.All(r => r.ReportDataType == enumSIReportDataType.Input || r.ReportFragmentID == 10203);

				var specialResultsFragments = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
					.Where(r => r.ReportFragmentID == 12001);

				// Special-results highlighting follows the user setting only when the template
				// contains fragment 12001; otherwise false is passed.
				document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSiteSubtitleInfo(site, paraSubtitle,
					specialResultsFragments.Count() > 0 ? UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted : false,
					isInputOnly, false));

				bool hasNetworkDiagramFragment = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
					.Any(r => r.ReportFragmentID == 10401 || r.ReportFragmentID == 10402);

				if (site.Site.IsSignals && site.SiteOutputset != null)
				{
					var networkSiteTitle = ReportCommon.AddNetworkSiteMessageParagraph(site, new Paragraph(), hasNetworkDiagramFragment);
					document.Blocks.InsertBefore(document.Blocks.LastBlock, networkSiteTitle);
				}

				bool dataExists = false;
				// The section is kept in the document only if a fragment reports data; otherwise
				// it is removed further down.
				Section reportsection = new() { Margin = new Thickness(0), LineHeight = 0.004, LineStackingStrategy = LineStackingStrategy.BlockLineHeight };

				if (site.NetworkCCG != null && NetworkSites.Count() > 1 && ccgNum > 0)
				{
					document.Blocks.InsertBefore(document.Blocks.LastBlock, reportsection);
				}

				var reportFragments = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>();

				foreach (var reportFragment in reportFragments)
				{
					// A fragment's page break is honoured on an unprocessed site only for fragment
					// 10101; other fragments need an output set.
					if (reportFragment.HasReportFragmentPageBreak &&
						(reportFragment.ReportFragmentID == 10101 || site.SiteOutputset != null))
					{
						AddPageBreak();
					}

					// Integer division gives the fragment's category, for example 10701 / 100 =
					// 107. The category is matched against the movement-class settings' ReportID.
					var fragmentCategoryID = reportFragment.ReportFragmentID / 100;

					bool? hasOutputByMovementClass = reportFragment.HasOutputByMovementClass;

					// Both null and false take the single-insert path with movement class 0.
					if (hasOutputByMovementClass != true)
					{
						ReportCommon.InsertNetworkSiteFragment(reportFragment.ReportFragmentID, site,
									ref document, ref _objectToDisposeList!, ref csgList!, ref dataExists, 0,
									!(UserReportOption == UserReportType.NetworkSiteReport), true, reportFragment);
                    }
					else
					{
						// One fragment per required movement class
						var movementClassIds = UserSettingsManager.Options_StandardReportMCs
				.Where(mc => mc.ReportID == fragmentCategoryID && mc.IsSelected).Select(mc => mc.MC_class).Intersect(
					site.Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class));

						// The classes are those selected in settings for this category that are
						// also included at the site; Intersect removes duplicates. If no class
						// matches, the fragment adds nothing.
						foreach (var movementClassID in movementClassIds)
						{
							ReportCommon.InsertNetworkSiteFragment(reportFragment.ReportFragmentID, site, ref document, 
                                ref _objectToDisposeList!, ref csgList, ref dataExists, movementClassID, 
                                !(UserReportOption == UserReportType.NetworkSiteReport), true, reportFragment);
						}
					}

					// Invoking an empty action at ContextIdle blocks until the dispatcher has run
					// its higher-priority queued work, so the UI can render and respond between
					// fragments.
					Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle);
				}

				// dataExists is set through ref by InsertNetworkSiteFragment for any fragment of
				// this site.
				if (dataExists)
				{
					addCCGOmittedNote(reportsection);
				}
				else
				{
					document.Blocks.Remove(reportsection);
				}

				// An unprocessed site gets a notice formatted with its network's name.
				if (site.SiteOutputset == null)
				{
					Paragraph parau = new();
					parau.Style = FindResource("styleUnprocessed") as Style;
					Run rune = new(string.Format(TryFindResource("networkUnprocessed") as string, site.Network.Name));
					parau.Inlines.Add(rune);
					document.Blocks.InsertBefore(document.Blocks.LastBlock, parau);
				}
			}

			//Set up wide page output only if required
			if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
				.Any(f => f.ReportFragmentID / 100 == 106) && NetworkSites.Any(n => n.NetworkCCG != null))
			{
				// Widens the pages only when a category 106 fragment is present and at least one
				// site has a NetworkCCG.
				document.MinPageWidth = 1100;
			}
		}

		#endregion //Network site reports

        #endregion //Private methods
    }
}
