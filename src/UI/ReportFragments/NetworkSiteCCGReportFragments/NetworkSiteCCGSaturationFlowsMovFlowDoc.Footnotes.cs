/*
 * Builds footnote text for a saturation flows report from resource strings, picking variants by
 * scanning every site in NetworkCCG. addFootnote fills a caller-supplied dictionary keyed by
 * footnote number, and generateSpecialFootnotes rebuilds one paragraph from three resource runs.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
  /// <summary>
  /// Interaction logic for NetworkSiteCCGSaturationFlowsMovFlowDoc.xaml
  /// </summary>
  public partial class NetworkSiteCCGSaturationFlowsMovFlowDoc
  {
    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
      // Keys "3" and "5" are removed and re-added so their wording follows current site data; any
      // other key already present is left as is.
      if ((key.Equals("3") || key.Equals("5")) && fnDict.ContainsKey(key))
        fnDict.Remove(key);

      if (!fnDict.ContainsKey(key))
      {
        if (key.Equals("3"))
        {
          // Uses the 3a text if any existing movement in any site has Turn_veh_effect_option 2,
          // otherwise 3b.
          if (NetworkCCG.SortedNetworkSites.Any(n => n.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2))))
            fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3a") as string);
          else
            fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3b") as string);
        }
        else  if (key.Equals("5"))
        {
          // A site without an output set yields null, and the == true test counts it as false.
          if (NetworkCCG.SortedNetworkSites.Any(n => n.SiteOutputset?.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)) == true))
            fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5b") as string);
          else
            fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5a") as string);
        }
        else
          fnDict.Add(key, TryFindResource($"reportLaneSaturationFlowRatesFootnote_{key}") as string);
      }
    }

    private void generateSpecialFootnotes()
    {
      // Clearing first keeps repeated calls from stacking runs.
      paragSpecialFootnote.Inlines.Clear();
      paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_1") as string));

      // A null output set makes the comparison false, so 2b is used.
      if (NetworkCCG.SortedNetworkSites.Any(n => n.SiteOutputset?.CurrentOutputSequence.Sequence.Lane_blockage_effect_option == 1))
        paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_2a") as string));
      else
        paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_2b") as string));

      paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_3") as string));
    }
  }
}
