/*
 * Builds the assignment-network part of a user report's flow document. Each assign scheme gets a
 * network header, a subtitle table and every template fragment, with a fragment optionally
 * repeated per movement class. Everything is inserted just before the document's last block. The
 * dispatcher is given idle time after each fragment, and the page is widened for some fragment
 * types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

using AlroVex.SI.Resources;

// MIMEVIA INTERSECTION
// SOURCE CODE > USER INTERFACE (Application) > UserReportTabItem

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        private void CreateAssignNetworkReportFragments()
        {
            // Assign network reporting fragments refer to multiple networks (2000)

            runReportTitle.Style = TryFindResource(
                @"outputReportStyleParagraphReportTitleNetwork") as Style;

            // Get networks

            var networks = Networks;

            // Get schemes

            var schemes = AssignSchemes;

            // The title style is already set before these checks. With no networks or no schemes,
            // nothing else is built.
            if (networks == null || !networks.Any())            return;
            if (schemes == null || !schemes.Any())              return;

            // Clean-up

            if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
            {
                // The extra title paragraph is removed only when the reprocess message was
                // present, so both disappear together.
                cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                cellProjectTitleType.Blocks.Remove(paragExtra2);
            }

            foreach (var scheme in schemes)
            {
                // Networks (2001)

                var r1 = new Paragraph()
                {
                    Margin = new Thickness(0)
                };

                // Inserting before the last block keeps that block at the end, while headers and
                // fragments stack up in call order ahead of it.
                document.Blocks.InsertBefore(document.Blocks.LastBlock,
                    ReportCommon.AddNetworkInfo(scheme.Network, r1, false, false, false));

                // Subtitle table

                var r2 = new Paragraph()
                {
                    Margin = new Thickness(0)
                };

                // This does not depend on the scheme, and All returns true for a template with no
                // fragments, so an empty template counts as input-only.
                var inputOnly = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                    .All(r => r.ReportDataType == enumSIReportDataType.Input);

                // This matches IDs whose decimal text begins with "205", such as 20501, plus the
                // single ID 12001. The subtitle only receives whether any such fragment exists.
                var itemsRemaining = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                    .Where(r => r.ReportFragmentID.ToString().StartsWith("205") ||
                                r.ReportFragmentID == 12001);

                document.Blocks.InsertBefore(document.Blocks.LastBlock,
                    ReportCommon.AddNetworkSubtitleInfo(scheme.Network, r2,
                                (itemsRemaining.Count() > 0),
                                inputOnly
                    ));

                // Report fragments

                foreach (var item in SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>())
                {
                    // Page break

                    if (item.HasReportFragmentPageBreak &&
                        (item.ReportFragmentID == 20101 ||
                         item.ReportFragmentID == 20102 ||
                         scheme.HasNetworkOutput))
                    {
                        // A requested page break is honoured for 20101 and 20102 even when the
                        // scheme has no network output, and for any other fragment only when it
                        // does.
                        AddPageBreak();
                    }

                    var fragmentCategoryID = item.ReportFragmentID / 100;
                    var hasMovementClassOutput = item.HasOutputByMovementClass;

                    if (hasMovementClassOutput == true)
                    {
                        // Networks belonging to different movement classes

                        var class_MCs1 = UserSettingsManager.Options_StandardReportMCs
                            .Where(mc => mc.IsSelected).Select(mc => mc.MC_class);
                        var excludedClass_MCs1 = scheme.Network.IncludedMCClassesWithAllMC;

                        // Only classes that are both selected in the options and included in the
                        // network produce fragments. For example, selected {1,2,3} and network
                        // {2,3,4} give 2 and 3. Intersect also drops duplicates, and an empty
                        // result means this item adds nothing.
                        var groupsPerClass1 = class_MCs1.Intersect(excludedClass_MCs1);

                        // Create a report fragment per movement class

                        foreach (var classID in groupsPerClass1)
                        {
                            // The document and the dispose list are passed by ref, so the call may
                            // replace either one.
                            ReportCommon.InsertAssignNetworkFragment(item.ReportFragmentID,
                                scheme.Network,
                                scheme,
                                ref document,
                                ref _objectToDisposeList,
                                classID,
                                true, item);
                        }
                    }
                    else
                    {
                        // Class 0 is passed when the fragment is not split by movement class.
                        ReportCommon.InsertAssignNetworkFragment(item.ReportFragmentID,
                            scheme.Network,
                            scheme,
                            ref document,
                            ref _objectToDisposeList,
                            0,
                            true, item);
                    }

                    // The empty delegate at ContextIdle blocks until pending higher-priority
                    // dispatcher work has run, so the UI can render and respond between fragments.
                    Dispatcher.Invoke(() => { }, DispatcherPriority.ContextIdle);
                }

                if (!scheme.HasNetworkOutput)
                {
                    // Unprocessed schemes

                    var r3 = new Paragraph()
                    {
                        Style = FindResource("styleUnprocessed") as Style
                    };

                    // The scheme name fills the format placeholder of the resource text.
                    // FindResource above throws when its key is missing, unlike TryFindResource.
                    var r4 = new Run(string.Format(TryFindResource("schemeUnprocessed") as string, scheme.Name));
                    r3.Inlines.Add(r4);

                    document.Blocks.InsertBefore(document.Blocks.LastBlock, r3);
                }
            }

            // Integer division makes category 204 cover IDs 20400 to 20499. The width is set once,
            // after all schemes have been built.
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                .Any(f => f.ReportFragmentID == 20101 ||
                          f.ReportFragmentID / 100 == 204))
            {
                document.MinPageWidth = 1100;
            }
        }
    }
}
