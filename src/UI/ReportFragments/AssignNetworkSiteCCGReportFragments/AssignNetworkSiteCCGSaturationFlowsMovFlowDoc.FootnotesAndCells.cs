/*
 * Builds footnote text and table cells for a saturation-flow report document. Footnotes go into a
 * sorted dictionary keyed by footnote number, and keys "3" and "5" pick an "a" or "b" resource
 * variant from the network's site data. The special footnote paragraph is rebuilt from three
 * resource strings, with the middle one chosen by lane blockage option. The cell helpers make
 * padded message cells and superscript-styled value cells, and the divider variant wraps the plain
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGSaturationFlowsMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Keys "3" and "5" are removed first so their variant is chosen again from current
            // data, while any other key already present is kept unchanged.
            if ((key == "3" || key == "5") && fnDict.ContainsKey(key))
            {
                fnDict.Remove(key);
            }

            if (fnDict.ContainsKey(key))
            {
                return;
            }

            switch (key)
            {
                // For "3", variant "a" is used when any site has an existing movement OD whose
                // Turn_veh_effect_option is 2; otherwise the next case picks "b".
                case "3" when NetworkCCG.SortedNetworkSites.Any(n =>
                    n.Site.SortedExistingMovVehODs.Any(i =>
                        i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2))):
                    fnDict.Add(key,
                        TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}a", key)) as string);
                    break;
                case "3":
                    fnDict.Add(key,
                        TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}b", key)) as string);
                    break;
                // For "5" the mapping is reversed: "b" when any output lane has Capacity_adj_flag
                // 2. A site with no output set gives null, which "== true" treats as no match.
                case "5"
                    when NetworkCCG.SortedNetworkSites.Any(n => AssignScheme.GetNetworkSiteOutputset(n)?.Output_legs.Any(
                        l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)) == true):
                    fnDict.Add(key,
                        TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}b", key)) as string);
                    break;
                case "5":
                    fnDict.Add(key,
                        TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}a", key)) as string);
                    break;
                default:
                    // Other keys map straight to a suffixed resource name, e.g. key "1" looks up
                    // reportLaneSaturationFlowRatesFootnote_1; a missing resource stores null.
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
                    break;
            }
        }

        private void generateSpecialFootnotes()
        {
            // Clearing first lets the method run repeatedly without piling up duplicate runs.
            paragSpecialFootnote.Inlines.Clear();
            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_1") as string));

            // A site whose output set is null makes the chain null, which never equals 1, so it
            // selects the "2b" text.
            if (
                NetworkCCG.SortedNetworkSites.Any(n =>
                    AssignScheme.GetNetworkSiteOutputset(n)?.CurrentOutputSequence.Sequence
                        .Lane_blockage_effect_option == 1))
            {
                paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_2a") as string));
            }
            else
            {
                paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_2b") as string));
            }

            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_3") as string));
        }

        private TableCell createMessageCell(string str)
        {
            var cell = new TableCell(new Paragraph(new Run(str))) { Padding = new Thickness { Top = 6, Bottom = 6 } };
            // FindResource throws when the brush is missing, unlike the TryFindResource lookups
            // used elsewhere.
            cell.Background = (Brush)FindResource("outputReportBrushTableRowAlternBackground");
            return cell;
        }

        private TableCell createValueAlMCCell(string text, TextAlignment align)
        {
            var p = new Paragraph();
            var r0 = new Run(text) { Style = TryFindResource("outputReportStyleRunLeftSuperscript") as Style };
            p.Inlines.Add(r0);
            // An empty run with the network superscript style follows the value run in the same
            // paragraph.
            var r1 = new Run("") { Style = TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style };
            p.Inlines.Add(r1);
            p.TextAlignment = align;
            return new TableCell(p);
        }

        private TableCell createValueAlMCWithDividerCell(string text, TextAlignment align)
        {
            TableCell cell = createValueAlMCCell(text, align);
            // Setting Style after creation keeps the paragraph and alignment and adds the divider
            // look.
            cell.Style = TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }
    }
}
