/*
 * Builds the route-assignment part of a user report inside a flow document. For each assign scheme
 * it adds the network heading, the route subtitle and the selected-routes table, then every report
 * fragment in the selected template, once per movement class where the fragment asks for it. Every
 * block goes in just before the document's last block, so that block stays at the end and new
 * content keeps its order. The fragment inserters share the document and the dispose list by
 * reference.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for the User Report tab
    /// </summary>
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        #region Private Methods

        private void CreateAssignNetworkByRoutesReportFragments()
        {
            // The title style is set before the early return, so it applies even when there is no
            // data to show.
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleRoute") as Style;

            // Null or empty networks or schemes leave the document without any route content.
            if (Networks == null || Networks.Any() == false || AssignSchemes == null || AssignSchemes.Any() == false)
            {
                return;
            }

            // The reprocess message and its companion paragraph are removed together, and only
            // when the message is present.
            if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
            {
                cellProjectInfo.Blocks.Remove(paraReprocessMessage);

                cellProjectTitleType.Blocks.Remove(paragExtra2);
            }

            foreach (AssignScheme assignScheme in AssignSchemes)
            {
                //
                // we must insert paragraph breaks in between each scheme
                //
                Paragraph paragUnprocessedTitle = new Paragraph() { Margin = new Thickness(0) };

                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkInfo(assignScheme.Network, paragUnprocessedTitle, isRoute: true, alignRight: false, includeIcon: false));

                Paragraph paragUnprocessedBreak = new Paragraph()
                { Margin = new Thickness(0) };

                // True only when every fragment is of Input data type, and also true when the
                // template has no fragments at all.
                bool showDistribution = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().All(r => r.ReportDataType == enumSIReportDataType.Input);

                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkRouteSubtitleInfo(assignScheme.Network, paragUnprocessedBreak, showDistribution, false));

                Table selectedRoutesTable = new Table { Margin = new Thickness(0) };

                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddSelectedRoutesTable(assignScheme.Network, selectedRoutesTable));

                foreach (UserReportTemplateReportFragment fragment in SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>())
                {
                    // A page break needs the fragment's flag plus either fragment ID 20101 or
                    // 20102, or a network with multi-route output.
                    if (fragment.HasReportFragmentPageBreak && (fragment.ReportFragmentID == 20101 || fragment.ReportFragmentID == 20102 || assignScheme.Network.HasNetworkMultiRoutesOutput))
                    {
                        AddPageBreak();
                    }

                    // Integer division gives the category, e.g. 20145 / 100 = 201.
                    var fragmentCategoryID = fragment.ReportFragmentID / 100;
                    var hasOutputByMovementClass = fragment.HasOutputByMovementClass;

                    if (hasOutputByMovementClass == true)
                    {
                        // Takes the classes configured for this category and keeps only those the
                        // network includes; Intersect also drops duplicates, and an empty result
                        // inserts nothing for this fragment.
                        IEnumerable<int> mcClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc =>
                                        Equals(mc.ReportID, fragmentCategoryID)).Select(mc => mc.MC_class).Intersect(assignScheme.Network.IncludedMCClassesWithAllMC);

                        foreach (int mcClass in mcClasses)
                        {
                            ReportCommon.InsertAssignNetworkByRoutesFragment(fragment.ReportFragmentID, assignScheme.Network, assignScheme, ref document, ref _objectToDisposeList, mClass: mcClass, isUserReport: true, userReportTemplateReportFragment: fragment);
                        }
                    }
                    else
                    {
                        ReportCommon.InsertAssignNetworkByRoutesFragment(fragment.ReportFragmentID, assignScheme.Network, assignScheme, ref document, ref _objectToDisposeList, isUserReport: true, userReportTemplateReportFragment: fragment);
                    }

                    // Blocks until the dispatcher reaches ContextIdle, letting queued
                    // higher-priority work such as layout run between fragments.
                    Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.ContextIdle, null);
                }

                // Schemes without multi-route output get a message built from a resource format
                // string and the scheme name.
                if (!assignScheme.Network.HasNetworkMultiRoutesOutput)
                {
                    Paragraph paraMessage = new Paragraph()
                    {
                        Style = FindResource("styleUnprocessed") as Style
                    };

                    Run runMessage = new Run(string.Format(TryFindResource("schemeUnprocessed") as string, assignScheme.Name));

                    paraMessage.Inlines.Add(runMessage);

                    document.Blocks.InsertBefore(document.Blocks.LastBlock, paraMessage);
                }
            }

            // Fragment 20101 or any fragment in category 204 (e.g. 20412 / 100 = 204) needs a
            // wider page.
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(f => f.ReportFragmentID == 20101 || (f.ReportFragmentID / 100) == 204))
            {
                document.MinPageWidth = 1100;
            }
        }

        #endregion
    }
}
