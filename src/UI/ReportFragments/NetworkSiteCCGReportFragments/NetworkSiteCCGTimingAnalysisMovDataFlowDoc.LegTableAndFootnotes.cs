/*
 * Builds parts of a flow-document report: a one-cell table that labels a leg with its localized
 * orientation and name, and a helper that gathers footnote texts by marker into a sorted
 * dictionary. Footnote text comes from resources, and the "^" marker's text depends on the first
 * sorted network site's current output sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
  public partial class NetworkSiteCCGTimingAnalysisMovDataFlowDoc : BaseNetworkCCGOutputFlowDocument
  {
    #region Private methods

    #region ---- Display methods ---------------------------------------

    /// <summary>
    /// Creates a new table displaying leg orientations
    /// </summary>
    /// <param name="leg">Leg data</param>
    /// <returns>New table object</returns>
    private System.Windows.Documents.Table createLegOrientationNameTable(Leg leg)
    {
      // Create a new table
      System.Windows.Documents.Table newTable = new()
      {
        Margin = new Thickness(0),
        Padding = new Thickness(0)
      };
      // One fixed 150-unit column holds the single label cell.
      newTable.Columns.Add(new System.Windows.Documents.TableColumn() { Width = new GridLength(150) });

      System.Windows.Documents.TableRowGroup tableRowGroup = new();

      System.Windows.Documents.TableRow tableRow= new();
      // The resource key joins "enumLegOrientation_" with the orientation's string form;
      // FindResource throws if no such resource exists.
      tableRow.Cells.Add(new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run($"{FindResource("enumLegOrientation_" + leg.Orientation)}: {leg.Name}"))));
      tableRowGroup.Rows.Add(tableRow);
      newTable.RowGroups.Add(tableRowGroup);
      return newTable;
    }

    /// <summary>
    /// Find specific footnote text and add it to the SortedDictionary fnDict
    /// </summary>
    /// <param name="fnDict">Footnotes collected so far</param>
    /// <param name="key">Footnote key</param>
    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
      // An existing key returns early, so each footnote is stored once and Add never meets a
      // duplicate.
      if (fnDict.ContainsKey(key))
        return;

      switch(key)
      {
        // These markers read from the movement timing information footnote resources instead of
        // the general ones.
        case "MinD":
        case "MinV":
        case "MinU":
        case "MinP":
        case "MinX":
        case "MinA":
          fnDict.Add(key, TryFindResource($"reportTimingAnalysisMovementTimingInformationFootnote_{key}") as string);
          break;
        case "^":
          // Only the first sorted site is checked; a cycle time option of 3 selects the "^1"
          // variant.
          if (NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence.Cycle_time_option == 3)
            fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^1") as string);
          else
            fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^") as string);
          break; 
        default:
          // TryFindResource gives null for a missing key, so the stored text can be null.
          fnDict.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
          break;

      }
    }

    #endregion

    #endregion
  }
}
