/*
 * Builds the footnote text for a lane saturation-flow report from localized resources, choosing
 * between text variants according to site input and output data. One method fills a
 * caller-supplied sorted dictionary keyed by footnote number. Another rebuilds a dedicated
 * paragraph in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteSaturationFlowsMovFlowDoc
    {
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Keys "3" and "5" are removed and added again on every call so their wording follows
            // the current data. Any other key already present makes the call do nothing.
            if (key.Equals("3") || key.Equals("5"))
                fnDict.Remove(key);
            else if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "3":
                    // Variant b applies when any existing movement's class entry has turn vehicle
                    // effect option 2. Otherwise variant a applies.
                    if (NetworkSite.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2)))
                        fnDict.Add(key,
                            TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_3b", key)) as string);
                    else
                        fnDict.Add(key,
                            TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_3a", key)) as string);
                    return;
                case "5":
                    // Variant b applies when any lane of any output leg has capacity adjustment
                    // flag 2. Otherwise variant a applies.
                    if (SiteOutput.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)))
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_5b", key)) as string);
                    else
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_5a", key)) as string);
                    return;
            }
            // Plain keys map straight to a resource name; for example, key "7" looks up
            // reportLaneSaturationFlowRatesFootnote_7. If no such resource exists, TryFindResource
            // returns null and null is stored.
            fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
        }

        private void generateSpecialFootnotes()
        {
            // Clearing first stops repeated calls from stacking text. The paragraph always ends up
            // with three runs, and the middle one is 2a when the lane blockage option is 1 and 2b
            // for any other value.
            paragSpecialFootnote.Inlines.Clear();
            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_1") as string));

            switch (SiteOutput.CurrentOutputSequence.Sequence.Lane_blockage_effect_option)
            {
                case 1:
                    paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_2a") as string));
                    break;
                default:
                    paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_2b") as string));
                    break;
            }

            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_3") as string));
        }
    }
}
