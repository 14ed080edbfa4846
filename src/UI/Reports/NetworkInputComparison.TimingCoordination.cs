/*
 * Builds the timing-coordination section of a report that compares two networks and shows only the
 * offsets that differ. The method first checks that the two networks share the same structure:
 * both coordinated or both uncoordinated, the same counts, and matching key properties for each
 * cycle group and site, paired by their position in sorted order. If any check fails, the footer
 * run gets a "not applicable" message and the table stays empty. Otherwise, for each cycle group
 * and then each site, it adds a pair of rows (Network 1, Network 2) only where the Offset differs.
 * Between pairs it adds a shaded spacer row. The footer then reports whether any difference was
 * found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Reports
{
   public partial class NetworkInputComparison : BaseNetwork2FlowDocument
   {
      private void populateNetworkTimingCoordinationTable()
      {
         // Becomes true once any offset pair is added to the table. At the end it decides whether
         // the footer says "No Difference" or is left blank.
         bool different = false;
         TableRowGroup tableGroup = FindName("tableUserOffsetRowGroup") as TableRowGroup;
         // Rows are cleared first so that a repeated call rebuilds the table rather than appending
         // to old content. An early return therefore leaves the table empty.
         tableGroup.Rows.Clear();

         (FindName("runNetworkN1") as Run).Text = _Network1.Name;
         (FindName("runNetworkN2") as Run).Text = _Network2.Name;

         // Build a list of shared rows

         List<string> rows1 = new(["NetworkCCGID", "Name", "IsReference",
                                   "CoordinatedOption", "IsAllSitesConnected"]);

         // These property names are the structural checks used for sites. The cycle-group list
         // above plays the same role for groups, and a mismatch in any of them stops the report as
         // not applicable.
         List<string> rows2 = new(["Site_id", "Name", "IsReference",
                                   "CoordinatedOption", "IsConnectedToSignalSite"]);

         //-----------------------------------------------------------------------------------------------------------------------
         // Both networks must be either coordinated or uncoordinated

         if (_Network1.HasValidCCGs != _Network2.HasValidCCGs)
         {
            (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
            // A coordinated and an uncoordinated network can't be paired group by group, so no
            // rows are built.
            return;
         }
         //-----------------------------------------------------------------------------------------------------------------------

         if (_Network1.HasValidCCGs)
         {
            //-----------------------------------------------------------------------------------------------------------------------
            // The compare table must have the same number of coordinated cycle groups as the model table

            if (_Network1.SortedNetworkCCGs.Count() != _Network2.SortedNetworkCCGs.Count())
            {
               (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
               return;
            }

            // Position is the shared index that pairs the Nth item of Network 1 with the Nth item
            // of Network 2. It is reset before each loop below.
            int position = 0;
            bool mismatch = false;

            foreach (NetworkCCG _ in _Network1.SortedNetworkCCGs)
            {
               // This row is only scratch space for the structural check and is never added to the
               // table.
               TableRow row = new();

               // Each group is paired with the group at the same position in the other network's
               // sorted list, so groups are matched by order and not by ID.
               NetworkCCG networkCCG1 = _Network1.SortedNetworkCCGs.FirstOrDefault(n => _Network1.SortedNetworkCCGs.ToList().IndexOf(n) == position);
               NetworkCCG networkCCG2 = _Network2.SortedNetworkCCGs.FirstOrDefault(n => _Network2.SortedNetworkCCGs.ToList().IndexOf(n) == position);

               // A true result from the helper is treated as a structural difference in one of the
               // listed properties. The loop keeps going but the report will stop after it.
               if (CreateRowWithProperties(networkCCG1, networkCCG2, row, row, rows1.ToArray()))
               {
                  mismatch = true;
               }

               position += 1;
            }

            if (mismatch)
            {
               (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
               return;
            }
            //-----------------------------------------------------------------------------------------------------------------------

            IEnumerable<NetworkSite> networkSitesInTopologyOrder1 = _Network1.NetworkCCGs.SelectMany(n => n.NetworkSites);
            IEnumerable<NetworkSite> networkSitesInTopologyOrder2 = _Network2.NetworkCCGs.SelectMany(n => n.NetworkSites);

            // Adds the sites reached through each cycle group to the network's own site list.
            // Sites held only under a group are then counted too.
            IEnumerable<NetworkSite> networkSortedSitesIncludingInactive1 = _Network1.NetworkSites.Union(networkSitesInTopologyOrder1).Distinct();
            IEnumerable<NetworkSite> networkSortedSitesIncludingInactive2 = _Network2.NetworkSites.Union(networkSitesInTopologyOrder2).Distinct();

            // Both the combined site count and the sorted site count must agree. Otherwise
            // positional pairing of sites would misalign or run past the end of Network 2's list.
            if (networkSortedSitesIncludingInactive1.Count() != networkSortedSitesIncludingInactive2.Count() ||
                _Network1.SortedNetworkSites.Count() != _Network2.SortedNetworkSites.Count())
            {
               (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
               return;
            }

            position = 0;
            mismatch = false;

            // This sorted sequence is reused later by the site offset loop, which indexes it with
            // the same position counter.
            IEnumerable<NetworkSite> sortedNetworkSites2 = _Network2.SortedNetworkSites;

            foreach (NetworkSite networkSite1 in _Network1.SortedNetworkSites)
            {
               TableRow row = new();

               // Sites are paired by position in sorted order and checked against the site
               // property list. As with groups, the scratch row is discarded.
               if (CreateRowWithProperties(networkSite1, sortedNetworkSites2.ElementAt(position), row, row, rows2.ToArray()))
               {
                  mismatch = true;
               }

               position += 1;
            }

            if (mismatch)
            {
               (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
               return;
            }
            //-----------------------------------------------------------------------------------------------------------------------
            // Compare the timing plans

            IEnumerable<NetworkCCG> sortedNetworkCCGs2 = _Network2.SortedNetworkCCGs;

            // The structural checks passed, so from here each position is known to exist in both
            // sorted lists.
            position = 0;

            foreach (NetworkCCG networkCCG1 in _Network1.SortedNetworkCCGs)
            {
               TableRow rowN1 = new();
               TableRow rowN2 = new();
               // This spacer row uses the report's footer brush as its background. If the resource
               // isn't found, TryFindResource yields null and the row has no background.
               TableRow rowDifference = new()
               {
                  Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush
               };

               // The two rows get separate but identical cells because a WPF element can belong to
               // only one parent. Both rows are labelled with Network 1's ID and name, which is
               // valid since the structural check already matched them.
               TableCell cell2 = createValueCell(networkCCG1.NetworkCCGID, TextAlignment.Left);
               TableCell cell3 = createValueCell(networkCCG1.NetworkCCGID, TextAlignment.Left);
               TableCell cell1 = createValueCell(networkCCG1.Name, TextAlignment.Center);
               TableCell cell4 = createValueCell(networkCCG1.Name, TextAlignment.Center);

               rowN1.Cells.Add(cell2);
               rowN1.Cells.Add(cell1);
               rowN2.Cells.Add(cell3);
               rowN2.Cells.Add(cell4);
               rowDifference.Cells.Add(new TableCell());

               // The return value is ignored. The call only adds its output to the two rows being
               // built.
               CreateRowWithProperties(_Network1, _Network2, rowN1, rowN2, ["Name"]);

               // The pair of rows is kept only when the Offset differs. Groups with equal offsets
               // produce no rows at all.
               if (CreateRowWithProperties(networkCCG1, sortedNetworkCCGs2.ElementAt(position), rowN1, rowN2, ["Offset"]))
               {
                  different = true;

                  tableGroup.Rows.Add(rowN1);
                  tableGroup.Rows.Add(rowN2);

                  // The counter is advanced before the comparison, so no spacer follows a
                  // difference in the final group. For example, with 3 groups differing at
                  // positions 0 and 2: after position 0 the counter becomes 1 (not 3), so a spacer
                  // is added; after position 2 it becomes 3, so none is.
                  if (++position != sortedNetworkCCGs2.Count())
                  {
                     tableGroup.Rows.Add(rowDifference);
                  }
               }
               else
               {
                  // The counter must still advance when nothing differs, or later groups would be
                  // paired with the wrong Network 2 entry.
                  position += 1;
               }
            }

            position = 0;

            // Site offsets are listed after all group offsets, in the same table and using the
            // same spacer rule.
            foreach (NetworkSite networkSite1 in _Network1.SortedNetworkSites)
            {
               TableRow rowN1 = new();
               TableRow rowN2 = new();
               TableRow rowDifference = new()
               {
                  Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush
               };

               // Sites are labelled by their intersection id and name rather than by a group ID.
               TableCell cell2 = createValueCell(networkSite1.Site.Intersectionid.ToString(), TextAlignment.Left);
               TableCell cell3 = createValueCell(networkSite1.Site.Intersectionid.ToString(), TextAlignment.Left);
               TableCell cell1 = createValueCell(networkSite1.Name, TextAlignment.Center);
               TableCell cell4 = createValueCell(networkSite1.Name, TextAlignment.Center);

               rowN1.Cells.Add(cell2);
               rowN1.Cells.Add(cell1);
               rowN2.Cells.Add(cell3);
               rowN2.Cells.Add(cell4);
               rowDifference.Cells.Add(new TableCell());

               CreateRowWithProperties(_Network1, _Network2, rowN1, rowN2, ["Name"]);

               // The Nth sorted site of Network 1 is compared with the Nth sorted site of Network
               // 2, the same pairing the structural check used.
               if (CreateRowWithProperties(networkSite1, sortedNetworkSites2.ElementAt(position), rowN1, rowN2, ["Offset"]))
               {
                  different = true;

                  tableGroup.Rows.Add(rowN1);
                  tableGroup.Rows.Add(rowN2);

                  // As with groups, there is no spacer after a difference in the final site.
                  if (++position != sortedNetworkSites2.Count())
                  {
                     tableGroup.Rows.Add(rowDifference);
                  }
               }
               else
               {
                  position += 1;
               }
            }
         }
         else
         {
            //-----------------------------------------------------------------------------------------------------------------------
            // Both networks are uncoordinated

            if (_Network1.NetworkSites.Count() != _Network2.NetworkSites.Count())
            {
               (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
               return;
            }

            int position = 0;
            bool mismatch = false;

            IEnumerable<NetworkSite> sortedNetworkSites2 = _Network2.SortedNetworkSites;

            foreach (NetworkSite networkSite1 in _Network1.SortedNetworkSites)
            {
               TableRow row = new();

               // This is the same positional structural check as in the coordinated branch,
               // without any group-level check before it.
               if (CreateRowWithProperties(networkSite1, sortedNetworkSites2.ElementAt(position), row, row, rows2.ToArray()))
               {
                  mismatch = true;
               }

               position++;
            }

            if (mismatch)
            {
               (FindName("runUserOffsetsFooter") as Run).Text = "Data Not Applicable To Both Networks";
               return;
            }

            // The counter is reset so the offset loop pairs sites from the start of both sorted
            // lists.
            position = 0;

            // Here sites are listed in sorted order. Each one is paired with the sorted
            // Network 2 site at the same position.
            foreach (NetworkSite networkSite1 in _Network1.SortedNetworkSites)
            {
               TableRow rowN1 = new();
               TableRow rowN2 = new();
               TableRow rowDifference = new()
               {
                  Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush
               };

               TableCell cell2 = createValueCell(networkSite1.Site.Intersectionid.ToString(), TextAlignment.Left);
               TableCell cell3 = createValueCell(networkSite1.Site.Intersectionid.ToString(), TextAlignment.Left);
               TableCell cell1 = createValueCell(networkSite1.Name, TextAlignment.Center);
               TableCell cell4 = createValueCell(networkSite1.Name, TextAlignment.Center);

               rowN1.Cells.Add(cell2);
               rowN1.Cells.Add(cell1);
               rowN2.Cells.Add(cell3);
               rowN2.Cells.Add(cell4);
               rowDifference.Cells.Add(new TableCell());

               CreateRowWithProperties(_Network1, _Network2, rowN1, rowN2, ["Name"]);

               // Only the Offset property decides whether this site's pair of rows is shown.
               if (CreateRowWithProperties(networkSite1, sortedNetworkSites2.ElementAt(position), rowN1, rowN2, ["Offset"]))
               {
                  different = true;

                  tableGroup.Rows.Add(rowN1);
                  tableGroup.Rows.Add(rowN2);

                  // This does the same thing as the prefix increment above: advance the counter,
                  // then add a spacer only when the site just handled isn't the last one.
                  if ((position = position + 1) != sortedNetworkSites2.Count())
                  {
                     tableGroup.Rows.Add(rowDifference);
                  }
               }
               else
               {
                  // The counter still advances for matching sites so that later pairs stay
                  // aligned.
                  position++;
               }
            }
         }
         //-----------------------------------------------------------------------------------------------------------------------

         (FindName("runUserOffsetsFooter") as Run).Text = different ? "" : "No Difference";
         // Padding is applied after every row has been added, so all rows, spacers included, get
         // it.
         applyRowLeftRightPadding(tableGroup);
      }
   }
}
