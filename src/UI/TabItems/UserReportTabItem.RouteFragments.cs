/*
 * Builds the route section of a user report in the flow document from the selected template and
 * the current routes. It first sets the title style and shows or hides a reprocess notice,
 * depending on whether any route output came from a "9.0" build and the template holds one of four
 * named fragments. Each route then gets a header, route and network details, an optional
 * output-version line, a subtitle, one insertion per template fragment, and a notice if the
 * network has no output. Every block goes before the document's last block, so that block stays at
 * the end. Some fragments widen the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.TabItems
{
      public partial class UserReportTabItem : ProjectBasedTabItem
      {
            #region Custom methods

            private void CreateRouteReportFragments()
            {
                runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;

                // Returning here still leaves the new title style in place, but the reprocess
                // notice keeps whatever state an earlier call left it in.
                if (Routes == null) return;
                if (!Routes.Any()) return;

                int siteCount = 0;

                //reprocess message
                if (Routes.Any(n => n.HasRouteOutput) && SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(r => r.ReportFragmentID == 30201 || r.ReportFragmentID == 30202 || r.ReportFragmentID == 30301 || r.ReportFragmentID == 30302))
                {
                    // Only the first three characters of the version are compared, so "9.0.4"
                    // matches "9.0", while a shorter string such as "9" is compared whole and does
                    // not match.
                    if (Routes.Count(n => n.HasRouteOutput && (Enumerable.Count(n.RouteOutput.GeneratedByVersion) >= 3 ? n.RouteOutput.GeneratedByVersion.Substring(0, 3) : n.RouteOutput.GeneratedByVersion) == "9.0") > 0)
                    {
                        // The Contains check keeps repeated calls from inserting the notice twice.
                        // paragExtra2 is always added and removed together with the notice, so one
                        // check covers both.
                        if (!cellProjectInfo.Blocks.Contains(paraReprocessMessage))
                        {
                            cellProjectInfo.Blocks.InsertAfter(cellProjectInfo.Blocks.LastBlock, paraReprocessMessage);
                            cellProjectTitleType.Blocks.InsertBefore(cellProjectTitleType.Blocks.FirstBlock, paragExtra2);
                        }

                        runReprocessMessageSubtitle.Text = TryFindResource("reportUserIntersectionSummaryReprocessMessage") as string;
                        runReprocessMessageSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as Brush;
                        runReprocessMessageSubtitle.Background = Brushes.Yellow;
                    }
                    else
                    {
                        if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
                        {
                            cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                            cellProjectTitleType.Blocks.Remove(paragExtra2);
                        }
                    }
                }
                else
                {
                    if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
                    {
                        cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                        cellProjectTitleType.Blocks.Remove(paragExtra2);
                    }
                }

                foreach (SI.Data.Route route in Routes)
                {
                    Paragraph paraGap = new Paragraph();
                    Paragraph paraSiteNumber = new Paragraph();

                    paraSiteNumber.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute");

                    // The first route gets no separator. Each later route first gets a black top
                    // rule, 2 units thick with a 15-unit top margin, and its site header starts a
                    // new page.
                    if (siteCount > 0)
                    {
                        paraGap.BorderThickness = new Thickness(0, 2, 0, 0);
                        paraGap.Margin = new Thickness(0, 15, 0, 0);
                        paraGap.BorderBrush = Brushes.Black;
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, paraGap);
                        paraSiteNumber.BreakPageBefore = true;
                    }

                    siteCount++;

                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddTemplateName(paraSiteNumber));

                    Paragraph paraSiteInfo = new Paragraph { Margin = new Thickness(0, 2, 0, 0) };
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddRouteInfo(route, paraSiteInfo, false));

                    Paragraph paraNetworkInfo = new Paragraph { Margin = new Thickness(0) };
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkInfo(route.Network, paraNetworkInfo, true, false, false));

                    if (route.HasRouteOutput && SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(r => r.ReportDataType == enumSIReportDataType.Output))
                    {
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkOutputVersion(route.Network, false));
                    }

                    Paragraph paraNetworkSummarySubtitle = new Paragraph { Margin = new Thickness(0, 5, 0, 0) };

                    // All returns true when the template has no fragments, so an empty template is
                    // treated as input-only.
                    bool isInputOnly = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().All(r => r.ReportDataType == enumSIReportDataType.Input);

                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddRouteSubtitleInfo(route, paraNetworkSummarySubtitle, isInputOnly));

                    foreach (UserReportTemplateReportFragment fragment in SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>())
                    {
                        // A fragment's page break is honoured for 30101 and 30102 in every case.
                        // For any other fragment it applies only when the route's network has
                        // output.
                        if (fragment.HasReportFragmentPageBreak && (fragment.ReportFragmentID == 30101 || fragment.ReportFragmentID == 30102 || route.Network.HasNetworkOutput))
                        {
                            AddPageBreak();
                        }

                        int fragmentCategoryID = fragment.ReportFragmentID / 100;

                        if (fragment.HasOutputByMovementClass ?? false)
                        {
                            // The fragment is inserted once for each movement class that is both
                            // selected in the standard report options and included in the route.
                            // Intersect drops duplicates, and if no class matches, nothing is
                            // inserted for this fragment.
                            foreach (int mcClass in (from mc in UserSettingsManager.Options_StandardReportMCs where mc.IsSelected select mc.MC_class).Intersect(route.IncludedMCClassesWithAllMC))
                            {
                                ReportCommon.InsertRouteFragment(fragment.ReportFragmentID, route, ref document, ref _objectToDisposeList, mcClass, true, fragment);
                            }
                        }
                        else
                        {
                            // Zero is passed as the movement class when the fragment is not split
                            // by class.
                            ReportCommon.InsertRouteFragment(fragment.ReportFragmentID, route, ref document, ref _objectToDisposeList, 0, true, fragment);
                        }

                        // Invoking an empty action at ContextIdle waits until the dispatcher has
                        // handled pending work of higher priority, such as layout and rendering,
                        // before the next fragment is inserted.
                        Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }

                    if (!route.Network.HasNetworkOutput)
                    {
                        Paragraph paraNotProcessed = new Paragraph { Style = FindResource("styleUnprocessed") as Style };
                        // The route's network name fills the placeholder of the
                        // "networkUnprocessed" resource string.
                        Run runNotProcessed = new Run(string.Format(TryFindResource("networkUnprocessed") as string, route.Network.Name));
                        paraNotProcessed.Inlines.Add(runNotProcessed);
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, paraNotProcessed);
                    }
                }

                // Integer division selects fragment IDs 30500 to 30599, for example 30512 / 100 =
                // 305. These, or fragment 30101, raise the document's minimum page width to 1100.
                if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(f => f.ReportFragmentID == 30101 || (f.ReportFragmentID / 100 == 305)))
                {
                    document.MinPageWidth = 1100;
                }
            }

            #endregion
      }
}
