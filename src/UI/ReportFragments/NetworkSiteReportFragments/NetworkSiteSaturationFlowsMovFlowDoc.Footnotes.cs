/*
 * Builds the footnote text for the lane saturation flow report from localized resources.
 * addFootnote fills a caller-supplied sorted dictionary keyed by footnote number; for keys 3 and 5
 * it picks a variant from current site data. generateSpecialFootnotes rebuilds one paragraph from
 * three resource runs, with the middle run chosen by the sequence's lane blockage option.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Documents;
    using Data;
    using Resources;
    using UI.Controls;

    using Controls;


    /// <summary>
    /// Interaction logic for NetworkSiteSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSaturationFlowsMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Private methods

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Footnotes 3 and 5 are always rebuilt
            if (key.Equals("3") || key.Equals("5"))
            {
                // The stale entry is dropped so the duplicate check below does not return early
                // and the text reflects current site data.
                if (fnDict.ContainsKey(key))
                {
                    fnDict.Remove(key);
                }
            }

            // For other keys the first text added is kept and later requests for the same key do
            // nothing.
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            switch (key)
            {
                case "3":
                    {
                        // Check to see if specific present movement footnote exists
                        bool presentmov =
                            NetworkSite.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2));

                        // If any existing movement has an entry with Turn_veh_effect_option equal
                        // to 2, text 3a is used; otherwise 3b. A missing resource gives a null
                        // value.
                        fnDict.Add(key, presentmov ? TryFindResource($"reportLaneSaturationFlowRatesFootnote_3a") as string : TryFindResource($"reportLaneSaturationFlowRatesFootnote_3b") as string);
                        break;
                    }
                case "5":
                    {
                        // Check to see if specific repeated footnote exists
                        bool repeated =
                            NetworkSite.SiteOutputset.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2));

                        // Unlike key 3, a true check gives the "b" text (5b) and a false check
                        // gives 5a.
                        fnDict.Add(key, repeated ? TryFindResource($"reportLaneSaturationFlowRatesFootnote_5b") as string : TryFindResource($"reportLaneSaturationFlowRatesFootnote_5a") as string);
                        break;
                    }
                default:
                    {
                        // The resource name comes from the key, so key "7" looks up
                        // reportLaneSaturationFlowRatesFootnote_7.
                        fnDict.Add(key, TryFindResource($"reportLaneSaturationFlowRatesFootnote_{key}") as string);
                        break;
                    }
            }
        }

        private void generateSpecialFootnotes()
        {
            // Clearing first stops repeated calls from appending duplicate runs.
            paragSpecialFootnote.Inlines.Clear();
            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource($"reportSaturationFlowsMessageFlowRatio_1") as string));

            // An option value of 1 selects text 2a; any other value selects 2b.
            if (NetworkSite.SiteOutputset.CurrentOutputSequence.Sequence.Lane_blockage_effect_option == 1)
            {
                paragSpecialFootnote.Inlines.Add(new Run(TryFindResource($"reportSaturationFlowsMessageFlowRatio_2a") as string));
            }
            else
            {
                paragSpecialFootnote.Inlines.Add(new Run(TryFindResource($"reportSaturationFlowsMessageFlowRatio_2b") as string));
            }

            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource($"reportSaturationFlowsMessageFlowRatio_3") as string));
        }

        #endregion
    }
}
