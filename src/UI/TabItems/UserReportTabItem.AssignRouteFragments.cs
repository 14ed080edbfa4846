/*
 * Builds the per-route part of a report into a flow document: for each route it adds a route
 * header and subtitle, then every template report fragment, and finally an unprocessed notice when
 * the first assignment scheme has no output for that route. Each new block is inserted before the
 * document's current last block, so that block stays at the end. Fragments flagged for movement
 * classes are inserted once per selected class that the route includes. Pages are widened when
 * certain fragments are in the template.
 */
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Report.
    /// </summary>
    public partial class UserReportTabItem : ProjectBasedTabItem, IComponentConnector
    {
		
        //METHODS

		private void CreateAssignRouteReportFragments()
        {
            // The title style is applied before the guard checks, so it is set even when no route
            // content follows.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;

            if (!(Routes != null && AssignSchemes != null))
                return;


            if (!Routes.Any())
                return;

            // Content is built only when there is at least one route and at least one assignment
            // scheme; only the first scheme is ever used.
            if (Routes.Any() && AssignSchemes.Any())
            {
                int routeCount = 0;

                // The placeholder paragraphs are removed only if they are still present, so
                // repeated calls do not fail on a missing block.
                if (paraReprocessMessage != null && cellProjectInfo.Blocks.Contains(paraReprocessMessage))
                {
                    //Remove hidden message that block input report fragments are about to be processed
                    cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                    cellProjectTitleType.Blocks.Remove(paragExtra2);
                }

                foreach (var route in Routes)
                {
                    // Every route except the first starts on a new page, through an empty section
                    // that breaks before itself.
                    if (routeCount > 0)
                    {
                        Section pageBreakSection = new();
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, pageBreakSection);
                        pageBreakSection.BreakPageBefore = true;
                    }

                    routeCount++;

                    Table flowDocTab = new() { Margin = new Thickness(0)};
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddRouteInfo(route, flowDocTab));

                    Paragraph flowDocPara = new() { Margin = new Thickness(0) };

                    // True only when every template fragment is of input type; an empty template
                    // also gives true.
                    var inputOnly = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().All(r => r.ReportDataType == enumSIReportDataType.Input);
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddRouteSubtitleInfo(route, flowDocPara, inputOnly));

                    var reportFragments = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>();
                    foreach (UserReportTemplateReportFragment f in reportFragments)
                    {
                        if (f.HasReportFragmentPageBreak)
                        {
                            // A flagged fragment breaks the page only for these two IDs, or when
                            // the route's network has output.
                            if (f.ReportFragmentID == 30101 || f.ReportFragmentID == 30102 || route.Network.HasNetworkOutput)
                            {
                                AddPageBreak();
                            }
                        }

                        int fragmentCategoryID = 0;


                        fragmentCategoryID = f.ReportFragmentID / 100;

                        var hasMvt = f.HasOutputByMovementClass;
                        if (hasMvt == true)
                        {
                            var movementClasses = Classes.UserSettingsManager.Options_StandardReportMCs.Where(x => x.IsSelected);
                            // Intersect keeps the order of the selected classes, drops duplicates
                            // and keeps only classes the route includes.
                            var sortedFilteredMC = movementClasses
                                .Select(mc => mc.MC_class)
                                .Intersect(route.IncludedMCClassesWithAllMC);

                            foreach (var mvtClass in sortedFilteredMC)
                            {
                                ReportCommon.InsertAssignRouteFragment(f.ReportFragmentID, route, AssignSchemes.FirstOrDefault(), ref document, ref _objectToDisposeList, mvtClass, true, f);
                            }
                        }
                        else
                        {
                            // Fragments without movement classes are inserted once, with class 0.
                            ReportCommon.InsertAssignRouteFragment(f.ReportFragmentID, route, AssignSchemes.FirstOrDefault(), ref document, ref _objectToDisposeList, 0, true, f);  //actual fragments
                        }

                        // Waits until the dispatcher reaches context-idle priority, so queued
                        // layout and render work runs between fragments.
                        Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle, null);
                    }

                    // A missing route output from the first scheme adds a styled note naming that
                    // scheme.
                    if (AssignSchemes.FirstOrDefault().GetRouteOutput(route) == null)
                    {
                        Paragraph unprocessedPara = new();
                        unprocessedPara.Style = FindResource("styleUnprocessed") as Style;
                        Run unprocessedRun = new(string.Format(TryFindResource("schemeUnprocessed") as string, AssignSchemes.FirstOrDefault().Name));
                        unprocessedPara.Inlines.Add(unprocessedRun);
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, unprocessedPara);
                    }
                }

                // Integer division groups IDs by their leading digits, so 30507 / 100 = 305
                // matches, and so does 30101 itself.
                var anyChecked = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(f =>
                {
                    switch (f.ReportFragmentID)
                    {
                        case 30101:
                            return true;
                        default:
                            return f.ReportFragmentID / 100 == 305;
                    }
                });

                if (anyChecked)
                {
                    // At least one matching fragment widens the minimum page width to 1100.
                    document.MinPageWidth = 1100;
                }
            }
        }
    }
}
