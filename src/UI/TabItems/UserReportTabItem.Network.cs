using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// The user report of networks (option 2): for every network its name, information,
        /// output version and subtitle, then the template's fragments (a fragment by movement
        /// class once per standard report class above 100 the network includes), and a notice
        /// when the network has no output; as the network-by-routes report does for route output.
        /// </summary>
        private void CreateNetworkReportFragments()
        {
            runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;

            if (Networks == null) return;

            if (!Networks.Any()) return;

            if (cellProjectInfo.Blocks.Contains(paraReprocessMessage))
            {
                cellProjectInfo.Blocks.Remove(paraReprocessMessage);
                cellProjectTitleType.Blocks.Remove(paragExtra2);
            }

            // Only the first network gets no separator rule and no page break before its name.
            var first = 0;
            var fragments = SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().ToList();

            foreach (var network in Networks)
            {
                Paragraph nameStartPara = new Paragraph();
                nameStartPara.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork");

                if (first > 0)
                {
                    Paragraph paraSeparator = new Paragraph();
                    paraSeparator.BorderThickness = new Thickness(0, 2, 0, 0);
                    paraSeparator.Margin = new Thickness(0, 15, 0, 0);
                    paraSeparator.BorderBrush = Brushes.Black;
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, paraSeparator);
                    nameStartPara.BreakPageBefore = true;
                }

                first++;

                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddTemplateName(nameStartPara));

                Paragraph infoPara = new Paragraph();
                infoPara.Margin = new Thickness(0, 2, 0, 0);
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkInfo(network, infoPara, false, false, true));

                if (network.HasNetworkOutput && fragments.Any(r => r.ReportDataType == enumSIReportDataType.Output))
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkOutputVersion(network));
                }

                Paragraph subtitlePara = new Paragraph();
                subtitlePara.Margin = new Thickness(0, 5, 0, 0);
                bool inputOnly = fragments.All(r => r.ReportDataType == enumSIReportDataType.Input);
                document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkSubtitleInfo(network, subtitlePara, false, inputOnly));

                foreach (UserReportTemplateReportFragment fragment in fragments)
                {
                    // Fragments 20101 and 20102 get their page break even when the network has no
                    // output; other fragments only when it has.
                    if (fragment.HasReportFragmentPageBreak
                        && (fragment.ReportFragmentID == 20101 || fragment.ReportFragmentID == 20102 || network.HasNetworkOutput))
                    {
                        AddPageBreak();
                    }

                    if (fragment.HasOutputByMovementClass == true)
                    {
                        foreach (int mcClass in UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.MC_class > 100).Select(mc => mc.MC_class).Intersect(network.IncludedMCClassesWithAllMC))
                        {
                            ReportCommon.InsertNetworkFragment(fragment.ReportFragmentID, network, ref document, ref _objectToDisposeList, mcClass, true, fragment);
                        }
                    }
                    else
                    {
                        ReportCommon.InsertNetworkFragment(fragment.ReportFragmentID, network, ref document, ref _objectToDisposeList, 0, true, fragment);
                    }

                    Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
                }

                if (!network.HasNetworkOutput)
                {
                    Paragraph unprocessedPara = new Paragraph();
                    unprocessedPara.Style = FindResource("styleUnprocessed") as Style;
                    unprocessedPara.Inlines.Add(new Run(string.Format(TryFindResource("networkUnprocessed") as string, network.Name)));
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, unprocessedPara);
                }
            }

            // Fragment 20101 and the fragments of category 204 widen the page, as in the
            // network-by-routes report.
            if (fragments.Any(f => f.ReportFragmentID == 20101 || f.ReportFragmentID / 100 == 204))
            {
                document.MinPageWidth = 1100;
            }
        }
    }
}
