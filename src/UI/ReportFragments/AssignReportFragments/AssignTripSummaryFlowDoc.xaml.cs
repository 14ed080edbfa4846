/*
 * Builds a trip summary report as a flow-document table: for each origin zone a heading row, then
 * for each calculated origin-destination one row per selected movement class holding the visible
 * performance values. When the assigned scheme is set, the report subscribes to two user-settings
 * change events, and it rebuilds through CreateDocumentContent both on that change and when either
 * event fires. A rebuild clears the table and the lookup collections, groups the output
 * origin-destinations by origin zone, builds the header and unit rows and then the content rows.
 * Headers must come before content, since each origin heading cell takes its span from the column
 * count the header step sets. A separate method pairs each calculated origin-destination with its
 * calculated reverse and sorts singles and pairs by origin zone ID into one mixed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments;

public partial class AssignTripSummaryFlowDoc : BaseNetworkOutputFlowDocument
{
    private Style _styleOutputReportParagraphHeader;
    private Style _styleBlockValue;
    private Style _styleBlockValue2;
    private Style _styleBlockUnit;

    /// <summary>
    /// Filter of performance IDs that get a column; a user setting is shown only if it is visible
    /// and its ID is in this array, and the header count, header cells, unit cells and value cells
    /// all apply the same filter so they stay aligned.
    /// </summary>
    private enumSIAssignPerformanceIDs[] columnIDsIncluded;

    /// <summary>
    /// Key is either (origin-destination, null) for a one-way entry or (lower-origin-ID record, its
    /// reverse) for a two-way pair, so each pair is stored once whatever order its two records are
    /// met in.
    /// </summary>
    private Dictionary<Tuple<OutputAssignOD, OutputAssignOD>, enumSIZonePairConfig> outputZoneODPairsDict;
    /// <summary>
    /// Origin zone to the output origin-destinations that start there; rebuilt on every content
    /// pass and walked by the content step.
    /// </summary>
    private Dictionary<AssignZone, List<OutputAssignOD>> assignZoneToListOutputAssignODDict;
    /// <summary>
    /// Mixed list holding single OutputAssignOD records and Tuple pairs, sorted by origin zone ID;
    /// the list is replaced as a whole, not added to.
    /// </summary>
    private List<object> orderedOutputAssignODs;

    /// <summary>
    /// Output scheme of the current AssignScheme, read again at the start of every content pass.
    /// </summary>
    private OutputAssignScheme outputset;

    /// <summary>
    /// The lookup collections are created before InitializeComponent, so they exist before any
    /// scheme change can trigger a rebuild.
    /// </summary>
    public AssignTripSummaryFlowDoc()
    {
        // The performance measures the summary has value columns for.
        columnIDsIncluded = new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 19 }
            .Select(id => (enumSIAssignPerformanceIDs)id).ToArray();
        outputZoneODPairsDict = new Dictionary<Tuple<OutputAssignOD, OutputAssignOD>, enumSIZonePairConfig>();
        assignZoneToListOutputAssignODDict = new Dictionary<AssignZone, List<OutputAssignOD>>();
        orderedOutputAssignODs = new List<object>();
        InitializeComponent();
    }

    /// <summary>
    /// Detaches from the old scheme before attaching, so one report never holds two subscriptions
    /// to the same event; subscribing and the first build happen only when the new scheme already
    /// has output.
    /// </summary>
    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue != null)
        {
            UserSettingsManager.Options_Assign_Performance_ODs_Changed -= UserSettingsManager_Options_ODPerformance_Changed;
            UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_ODPerformance_Changed;
        }

        if (e.NewValue != null)
        {
            if (AssignScheme?.OutputAssignScheme != null)
            {
                UserSettingsManager.Options_Assign_Performance_ODs_Changed += UserSettingsManager_Options_ODPerformance_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_ODPerformance_Changed;

                CreateDocumentContent();
            }
        }
    }

    /// <summary>
    /// Both the origin-destination performance options and the report movement class options feed
    /// this handler, and either change rebuilds the whole document.
    /// </summary>
    private void UserSettingsManager_Options_ODPerformance_Changed( object sender,
                                                                    EventArgs    e ) => CreateDocumentContent();
    /// <summary>
    /// ClearReport runs even when there is no output scheme, so a scheme without output leaves an
    /// empty table rather than stale rows.
    /// </summary>
    protected override void CreateDocumentContent()
    {
        outputset = AssignScheme?.OutputAssignScheme;

        ClearReport ();

        if (outputset != null)
        {
            // The origin lookup must be filled first, because the content step iterates its keys.
            CreateAssignZoneToListOutputAssignODDict();

            PopulateTripSummaryTableHeaders();
            PopulateTripSummaryTableContent();
        }
    }

    /// <summary>
    /// Empties the lookups and drops the output scheme reference before the base class disposes.
    /// </summary>
    public override void Dispose()
    {
        outputZoneODPairsDict.Clear();
        orderedOutputAssignODs.Clear();
        assignZoneToListOutputAssignODDict.Clear();

        outputset = null;

        base.Dispose();
    }

    /// <summary>
    /// Removes header cells, unit cells, content rows and footnote rows along with the lookups;
    /// without this each rebuild would append a second set of cells and rows.
    /// </summary>
    private void ClearReport()
    {
        rowTableHeader.Cells.Clear ();
        rowTableHeaderUnit.Cells.Clear ();
        tableRowGroupContent.Rows.Clear ();
        tablerowgroupFootnote.Rows.Clear ();

        outputZoneODPairsDict.Clear();
        orderedOutputAssignODs.Clear();
        assignZoneToListOutputAssignODDict.Clear();
    }

    /// <summary>
    /// Sizes the table to three fixed columns plus one per visible included performance setting,
    /// then fills the header row and the unit row in the same setting order.
    /// </summary>
    private void PopulateTripSummaryTableHeaders()
    {
        int columnCount = tableTripSummary.Columns.Count;

        // Origin, destination and movement class columns plus the visible performance columns
        int requiredColumnCount =
            UserSettingsManager.Options_AssignODsPerformance.Count(i => i.Visible && columnIDsIncluded.Contains((enumSIAssignPerformanceIDs) i.ODPerformance_id)) + 3;

        // Each pass either trims all surplus columns at once or adds a single column, then rereads
        // the count; for example 5 existing columns with 8 required takes three add passes, and 10
        // existing with 8 required takes one trim pass.
        while (requiredColumnCount != columnCount)
        {
            if (requiredColumnCount < columnCount)
            {
                // Clear any surplus column details
                tableTripSummary.Columns.RemoveRange(requiredColumnCount, columnCount - requiredColumnCount);
            }
            else
            {
                // New value columns share the width by star sizing, with a fixed width of 45 as
                // their preferred fixed width.
                var col = new TableColumnEnhanced
                {
                    PreferredWidth      = new GridLength(1, GridUnitType.Star),
                    PreferredFixedWidth = new GridLength(45)
                };

                tableTripSummary.Columns.Add(col);
            }

            // The title cell is kept spanning every column after each resize step.
            cellTableTitle.ColumnSpan = requiredColumnCount;

            columnCount = tableTripSummary.Columns.Count;
        }

        // Fixed identification columns; their unit row entries below are blank so the unit row has
        // one cell per column.
        rowTableHeader.Cells.Add(createTableHeaderCell("Origin", 1, TextAlignment.Right));
        rowTableHeader.Cells.Add(createTableHeaderCell("Destination", 1, TextAlignment.Right));
        rowTableHeader.Cells.Add(createTableHeaderCell("Mov Class", 1, TextAlignment.Right));

        rowTableHeaderUnit.Cells.Add(createTableHeaderCell(String.Empty, 1, TextAlignment.Right));
        rowTableHeaderUnit.Cells.Add(createTableHeaderCell(String.Empty, 1, TextAlignment.Right));
        rowTableHeaderUnit.Cells.Add(createTableHeaderCell(String.Empty, 1, TextAlignment.Right));

        // A deferred query with the same filter as the column count, enumerated once for headers
        // and once for units, so the nth unit cell sits under the nth header.
        IEnumerable<Options_AssignODsPerformance> performanceSettings =
            from i in UserSettingsManager.Options_AssignODsPerformance where i.Visible where columnIDsIncluded.Contains((enumSIAssignPerformanceIDs) i.ODPerformance_id) select i;

        // Header text comes from a resource keyed by the performance ID, for example ID 6 looks up
        // reportTripSummaryHeader_6.
        foreach (Options_AssignODsPerformance j in performanceSettings) 
            rowTableHeader.Cells.Add (createTableHeaderCell (TryFindResource ($"reportTripSummaryHeader_{j.ODPerformance_id}") as string, 1,
                    TextAlignment.Right));

        // Stacked empty case labels share the following body, so IDs 1, 2 and 3 all get the
        // vehicles per hour unit.
        foreach (Options_AssignODsPerformance j in performanceSettings)
            switch (j.ODPerformance_id)
            {
                case 1:

                case 2:

                case 3:
                    // Vph unit string
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(TryFindResource("unitstring_Veh_H") as string, 1,
                                                               TextAlignment.Right));

                    break;

                // VolumeBin.Units equal to 1 selects the Mph resource; any other value selects
                // Km_H, and the same test picks Ft or M, and Gal_Veh or L_Veh, below.
                case 6:
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(AssignScheme.VolumeBin.Units == 1 ? TryFindResource("unitstring_Mph") as string
                                                                                                          : TryFindResource("unitstring_Km_H") as string, 1,
                                                               TextAlignment.Right));

                    break;

                case 7:
                    string unit = AssignScheme.VolumeBin.Units == 1 ? TryFindResource("unitstring_Ft") as string
                                                                    : TryFindResource("unitstring_M") as string;
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(unit, 1,
                                                               TextAlignment.Right));

                    break;

                case 8:
                case 9:
                case 10:
                    // Seconds unit string
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(TryFindResource("unitstring_Sec") as string, 1,
                                                               TextAlignment.Right));

                    break;

                // The resource string is used as a format pattern with the network's cost unit
                // inserted into it.
                case 11:
                    // Operating cost showing currency unit as $ or equivalent
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell (string.Format (TryFindResource ("unitstring_Dollar_Veh") as string,
                                                                           AssignScheme.Network.CostUnit),
                                                               1, TextAlignment.Right));

                    break;

                case 12:
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(AssignScheme.VolumeBin.Units == 1 ? TryFindResource("unitstring_Gal_Veh") as string
                                                                                                          : TryFindResource("unitstring_L_Veh") as string, 1,
                                                               TextAlignment.Right));

                    break;

                // IDs 13 to 16 share the per-vehicle kilogram unit.
                case 13:

                case 14:

                case 15:

                case 16:
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(TryFindResource("unitstring_Kg_Veh") as string, 1,
                                                               TextAlignment.Right));

                    break;

                case 20:

                case 21:

                case 22:
                    // Percentage column
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(TryFindResource("unitstring_Percentage") as string,
                                                                                     TextAlignment.Right));

                    break;

                // Included IDs without a case here, namely 4, 17 and 19, still get a blank unit
                // cell so later columns do not shift left.
                default:
                    rowTableHeaderUnit.Cells.Add(createTableHeaderCell(String.Empty, 1, TextAlignment.Right));

                    break;
            }
    }

    /// <summary>
    /// Chooses which output origin-destinations to report and groups them by origin zone.
    /// </summary>
    private void CreateAssignZoneToListOutputAssignODDict()
    {
        _ = AssignScheme.SelectedSchemeDemandScenario.SchemeVolumeSets.FirstOrDefault().VolumeSet.TripMatrix;

        List<OutputAssignOD> outputODs;

        // Flattens the zone pairs of every selected origin-destination selection in the volume
        // bin's sorted list.
        var selectedOriginZoneODSelections = AssignScheme.VolumeBin.SortedODSelectionsWithAllZones
            .Where(ods => ods.IsSelected)
            .SelectMany (ods => ods.AssignZoneODSelectionItems);

        // When any zone pair is selected, only records matching those pairs are reported;
        // otherwise every output record that has performance results is reported.
        if (selectedOriginZoneODSelections.Any())
        {
            outputODs = new List<OutputAssignOD>();

            foreach (var zoneOD in selectedOriginZoneODSelections)
            {
                // Matches on both origin and destination zone and takes the first match; a pair
                // with no output record is skipped, and a pair listed twice adds the same record
                // twice.
                OutputAssignOD od = AssignScheme.OutputAssignScheme.OutputAssignODs.FirstOrDefault(z => (z.OriginSchemeZone.Zone == zoneOD.OriginZone &&
                                                                                                      z.DestinationSchemeZone.Zone == zoneOD.DestinationZone));

                if (od != null)
                {
                    outputODs.Add(od);
                }
            }
        }
        else
        {
            outputODs = AssignScheme.OutputAssignScheme.OutputAssignODs.Where(aod => aod.OutputAssignODPerformance != null).ToList();
        }

        // Create separate list of origin zones and their linked records
        List<AssignZone> orderedAssignZones =
            (from s in AssignScheme.SchemeZones select s.Zone).OrderBy(m => m.ID).ToList();

        // Zones are visited in ascending ID order, and a zone with no reported records gets no
        // entry, so it produces no heading row.
        foreach (AssignZone zone in orderedAssignZones)
        {
            List<OutputAssignOD> all = outputODs.Where(o => o.OriginSchemeZone.Zone == zone).ToList();

            if (all.Any())
            {
                assignZoneToListOutputAssignODDict[zone] = all;
            }
        }
    }

    /// <summary>
    ///     Process output assign origin destination configuration for each zone to enable reporting of paired
    ///     zone flows in summary against origin and destination zones. Create a lookup table for origin and destination
    ///     zones for ordering report results.
    /// </summary>
    private void CreateZoneODPairsDictionaryAndOrderedList()
    {
        // Works on a snapshot list, so positions j and the counts refer to a fixed sequence during
        // the loop.
        List<OutputAssignOD> outputODKeys = outputset.OutputAssignODs.ToList();

        int processedCount = 0, j = 0;

        // The loop ends once the processed count reaches the number of records; a two-way pair
        // adds 2 on its first visit and nothing on its second, so the pair is counted once per
        // record.
        while (processedCount != outputODKeys.Count)
        {
            OutputAssignOD outputODKey = outputODKeys[j];

            bool counted = false;

            // Records without calculated results add no entry and are counted as processed below.
            if (outputODKey.Calc_exists)
            {
                var currentKey = new { currentAssignZoneODOriginID = outputODKey.OriginSchemeZone.Zone.ID, currentAssignZoneODDestID = outputODKey.DestinationSchemeZone.Zone.ID };

                bool exists = false;

                // A reverse origin-destination that is also calculated makes the pair two-way
                if (outputODKeys.Any(z => ((z.OriginSchemeZone.Zone.ID == currentKey.currentAssignZoneODDestID) && (z.DestinationSchemeZone.Zone.ID == currentKey.currentAssignZoneODOriginID))))
                {
                    // The reverse record only makes the pair two-way if it also has calculated
                    // results; otherwise the current record falls through to a one-way entry.
                    OutputAssignOD reverseODKey = outputODKeys.FirstOrDefault(z => ((z.OriginSchemeZone.Zone.ID == currentKey.currentAssignZoneODDestID) && (z.DestinationSchemeZone.Zone.ID == currentKey.currentAssignZoneODOriginID)));

                    if (reverseODKey.Calc_exists)
                    {
                        exists = true;

                        // Sorting the two records by origin zone ID fixes the tuple order, so
                        // visiting A to B or B to A yields the same key; for origins 5 and 2 the
                        // key is (record from 2, record from 5).
                        List<OutputAssignOD> ods = new List<OutputAssignOD>{ outputODKey, reverseODKey }.OrderBy(z => z.OriginSchemeZone.Zone.ID).ToList();

                        var twoWayKey = new Tuple<OutputAssignOD, OutputAssignOD> (ods[0], ods[1]);

                        // An existing key means the reverse record already created the pair and
                        // counted both records, so this visit adds nothing.
                        if (outputZoneODPairsDict.ContainsKey(twoWayKey))
                        {
                            counted = true;
                        }
                        else
                        {
                            outputZoneODPairsDict[twoWayKey] = enumSIZonePairConfig.TwoWay;
                        }
                    }

                    // First visit of a pair whose reverse record exists: both records are counted
                    // now.
                    if (!counted)
                    {
                        processedCount += 2;

                        counted = true;
                    }
                }

                // A record without a calculated reverse is stored as a one-way key with a null
                // second item.
                if (!exists)
                {
                    var originalKey = new Tuple<OutputAssignOD, OutputAssignOD>(outputODKey, null);

                    if (outputZoneODPairsDict.ContainsKey(originalKey))
                    {
                        counted = true;
                    }
                    else
                    {
                        outputZoneODPairsDict[originalKey] = enumSIZonePairConfig.OneWay;
                    }
                }
            }

            if (!counted)
            {
                processedCount++;
            }

            j++;
        }

        // One-way entries are kept as single outputODs, two-way entries as pairs
        var allODs = new List<object>();

        // Unpacks keys into the mixed list: a one-way key becomes its single record, a two-way key
        // stays a tuple.
        foreach (Tuple<OutputAssignOD, OutputAssignOD> odPair in outputZoneODPairsDict.Keys.ToList())
        {
            if (odPair.Item2 == null)
            {
                allODs.Add(odPair.Item1);
            }
            else
            {
                allODs.Add(odPair);
            }
        }

        // Sort the outputODs for origin based reports
        var orderedOutputODsList = new List<object>();

        int placed    = 0;
        int remaining = allODs.Count;
        int all       = allODs.Count;

        // Selection sort: each pass scans the remaining items for the lowest origin zone ID,
        // comparing a pair by its first record, then moves that item to the ordered list; for
        // origins 3, 1, 2 the output order is 1, 2, 3.
        while (placed != all)
        {
            object first = allODs[0];

            for (int k = 0; k < remaining; k++)
            {
                var outputOD     = allODs[k] as OutputAssignOD;
                var outputODPair = allODs[k] as Tuple<OutputAssignOD, OutputAssignOD>;

                var firstOD     = first as OutputAssignOD;
                var firstODPair = first as Tuple<OutputAssignOD, OutputAssignOD>;

                // Only a strictly lower ID replaces the current choice, so items with equal IDs
                // keep their existing relative order.
                if (outputOD != null && !ReferenceEquals(first, outputOD))
                {
                    if (firstOD != null)
                    {
                        if (firstOD.OriginSchemeZone.Zone.ID.CompareTo(outputOD.OriginSchemeZone.Zone.ID) > 0)
                        {
                            first = outputOD;
                        }
                    }
                    else if (firstODPair != null && firstODPair.Item1.OriginSchemeZone.Zone.ID.CompareTo(outputOD.OriginSchemeZone.Zone.ID) > 0)
                    {
                        first = outputOD;
                    }
                }
                else if (outputODPair != null)
                {
                    if (firstOD != null)
                    {
                        if (firstOD.OriginSchemeZone.Zone.ID.CompareTo(outputODPair.Item1.OriginSchemeZone.Zone.ID) > 0)
                        {
                            first = outputODPair;
                        }
                    }
                    else if (firstODPair != null && firstODPair.Item1.OriginSchemeZone.Zone.ID.CompareTo(outputODPair.Item1.OriginSchemeZone.Zone.ID) > 0)
                    {
                        first = outputODPair;
                    }
                }
            }

            // Removal by reference takes out the chosen item, and the remaining count shrinks by
            // one each pass until all are placed.
            allODs.Remove(first);
            orderedOutputODsList.Add(first);

            placed++;
            remaining--;
        }

        orderedOutputAssignODs = orderedOutputODsList;
    }

    /// <summary>
    /// Writes one heading row per origin zone and, for each calculated origin-destination from that
    /// zone, one row per reported movement class.
    /// </summary>
    private void PopulateTripSummaryTableContent()
    {
        // Movement classes configured in the volume bin, reduced to distinct values.
        List<int> hourlyConfigODMC = outputset.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();

        List<int> outputODMCs = outputset.AssignScheme.Network.IncludedMCClassesWithAllMC.Distinct().ToList();

        // Movement classes included in output OD reports
        List<int> intersect = hourlyConfigODMC.Intersect(outputODMCs).ToList();

        // Class 0 is appended so the all-classes row survives; the query below then keeps, in
        // user-settings order, the classes selected for report 405 that are in this set.
        intersect.Add(0);

        // Movement classes included in reports
        List<int> includedMovementClasses =
            (from mc in UserSettingsManager.Options_StandardReportMCs
             where mc.ReportID == 405 && mc.IsSelected
             select mc.MC_class).Where(mc => intersect.Contains(mc))
                                .ToList();

        // Content follows the origin lookup, so only origins with reported records get a heading.
        foreach (AssignZone current in assignZoneToListOutputAssignODDict.Keys)
        {
            List<OutputAssignOD> all = assignZoneToListOutputAssignODDict[current];

            var tableRowHeading = new TableRow();

            tableRowHeading.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            // Names longer than 20 characters are shortened to their first 17 characters, an
            // ellipsis and their last 3, so a 25-character name shows as 23 characters.
            var paragraph = new Paragraph();

            // Run with origin name and Id
            var run = new Run("Origin (ID: " + current.ID + " , Name: " +
                              (current.Name.Length > 20 ? current.Name.Substring(0, 17) + "..." + current.Name.Substring(current.Name.Length - 3) : current.Name) + ")");

            paragraph.Inlines.Add(run);

            // Spans every column of the table; this relies on the header step having already sized
            // the columns.
            var headingCell = new TableCell(paragraph) { ColumnSpan = tableTripSummary.Columns.Count, Padding = new Thickness(0, 3, 0, 3) };

            tableRowHeading.Cells.Add(headingCell);
            tableRowGroupContent.Rows.Add(tableRowHeading);

            int rowCount = 0;

            while (rowCount < all.Count)
            {
                OutputAssignOD outputAssignOD = all[rowCount];

                // Records without calculated results produce no rows under their origin heading.
                if (outputAssignOD.Calc_exists)
                {
                    // With one reported class that single row is the last row; with more, the row
                    // count is the matched per-class records plus 1 for class 0, for example
                    // classes 0, 1 and 2 with records for 1 and 2 give 3 rows.
                    int numRows = 1;

                    if (includedMovementClasses.Count > 1)
                    {
                        numRows = outputAssignOD.OutputAssignODPerformance.CurrentVersionOutputAssignODPerformanceMCs
                                                .Where(m => includedMovementClasses.Contains(m.MCClass))
                                                .Count() + 1;
                    }

                    // One-based row position, compared with numRows to find the row that gets
                    // divider cells.
                    int rowIndex = 1;

                    foreach (int mc in includedMovementClasses)
                    {
                        var tableRow = new TableRow();

                        // The last row of an origin-destination is closed with divider cells
                        bool lastRow = rowIndex == numRows;

                        // Short class name comes from a resource keyed by the class number, for
                        // example mc_shortname_assign_0 for class 0.
                        string mcName = TryFindResource($"mc_shortname_assign_{mc}") as string;

                        // Only the class 0 row shows the origin and destination zone IDs; other
                        // class rows leave those two cells blank so the record reads as one block.
                        if (mc == 0)
                        {
                            if (lastRow)
                            {
                                tableRow.Cells.Add(createDividerCell(outputAssignOD.OriginSchemeZone.Zone.ID, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createDividerCell(outputAssignOD.DestinationSchemeZone.Zone.ID, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createDividerCell(mcName, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRow.Cells.Add(createValueCell(outputAssignOD.OriginSchemeZone.Zone.ID, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(outputAssignOD.DestinationSchemeZone.Zone.ID, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(mcName, enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else
                        {
                            if (lastRow)
                            {
                                tableRow.Cells.Add(createDividerCell(String.Empty, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createDividerCell(String.Empty, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createDividerCell(mcName, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRow.Cells.Add(createValueCell(String.Empty, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(String.Empty, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(mcName, enumSITableCellSuperscript.Superscript));
                            }
                        }

                        OutputAssignODPerformance oPerf = outputAssignOD.OutputAssignODPerformance;

                        // Per-class results for this row's class; class 0 rows read the record's
                        // totals from oPerf instead.
                        OutputAssignODPerformanceMC opmc = oPerf.CurrentVersionOutputAssignODPerformanceMCs.FirstOrDefault(m => m.MCClass == mc);

                        // Same visibility and ID filter as the headers, enumerated in the same
                        // order, so each value lands under its header.
                        IEnumerable<int> performanceSettingsIDs =
                            from j in UserSettingsManager.Options_AssignODsPerformance
                            where j.Visible && columnIDsIncluded.Contains((enumSIAssignPerformanceIDs) j.ODPerformance_id)
                            select j.ODPerformance_id;

                        foreach (int t1 in performanceSettingsIDs)
                        {
                            // All movement classes (0) show the overall values, other classes their own values
                            string value = null;

                            // Each measure has a fixed number of decimals, for example flows with
                            // none, degree of saturation with 3, speeds with 2; every ID that
                            // passes the filter has a case here.
                            switch (t1)
                            {
                                case 1:
                                    value = mc == 0 ? oPerf.Flow_total.ToString("F0") : opmc.Flow.ToString("F0");

                                    break;

                                case 2:
                                    value = mc == 0 ? oPerf.Flow_total_assigned.ToString("F0") : opmc.Flow_assigned.ToString("F0");

                                    break;

                                case 3:
                                    value = mc == 0 ? oPerf.Flow_total_fixed.ToString("F0") : opmc.Flow_fixed.ToString("F0");

                                    break;

                                case 4:
                                    value = mc == 0 ? oPerf.Deg_satn.ToString("F3") : opmc.Deg_satn.ToString("F3");

                                    break;

                                case 6:
                                    value = mc == 0 ? oPerf.Travel_speed.ToString("F2") : opmc.Travel_speed.ToString("F2");

                                    break;

                                case 7:
                                    value = mc == 0 ? oPerf.Travel_distance_average.ToString("F1") : opmc.Travel_distance_average.ToString("F1");

                                    break;

                                case 8:
                                    value = mc == 0 ? oPerf.Travel_time_average.ToString("F1") : opmc.Travel_time_average.ToString("F1");

                                    break;

                                case 9:
                                    value = mc == 0 ? oPerf.Delay_control_average.ToString("F2") : opmc.Delay_control_average.ToString("F2");

                                    break;

                                case 10:
                                    value = mc == 0 ? oPerf.Delay_stopline_average.ToString("F1") : opmc.Delay_stopline_average.ToString("F1");

                                    break;

                                case 11:
                                    value = mc == 0 ? oPerf.Operating_cost_average.ToString("F2") : opmc.Operating_cost_average.ToString("F2");

                                    break;

                                case 12:
                                    value = mc == 0 ? oPerf.Fuel_consumption_average.ToString("F1") : opmc.Fuel_consumption_average.ToString("F1");

                                    break;

                                case 13:
                                    value = mc == 0 ? oPerf.Carbon_dioxide_average.ToString("F1") : opmc.Carbon_dioxide_average.ToString("F1");

                                    break;

                                case 14:
                                    value = mc == 0 ? oPerf.Hydrocarbons_average.ToString("F3") : opmc.Hydrocarbons_average.ToString("F3");

                                    break;

                                case 15:
                                    value = mc == 0 ? oPerf.Carbon_monoxide_average.ToString("F2") : opmc.Carbon_monoxide_average.ToString("F2");

                                    break;

                                case 16:
                                    value = mc == 0 ? oPerf.Nox_average.ToString("F3") : opmc.Nox_average.ToString("F3");

                                    break;

                                case 17:
                                    value = mc == 0 ? oPerf.Number_routes.ToString() : opmc.Number_routes.ToString();

                                    break;

                                case 19:
                                    value = mc == 0 ? oPerf.Duality_gap.ToString("F3") : opmc.Duality_gap.ToString("F3");

                                    break;
                            }

                            if (value != null)
                            {
                                // Divider cells on the last row close off the origin-destination
                                // block.
                                if (lastRow)
                                {
                                    tableRow.Cells.Add(createDividerCell(value, enumSITableCellSuperscript.None));
                                }
                                else
                                {
                                    tableRow.Cells.Add(createValueCell(value, enumSITableCellSuperscript.None));
                                }
                            }
                        }

                        rowIndex++;

                        tableRowGroupContent.Rows.Add(tableRow);
                    }
                }

                rowCount++;
            }
        }

        // Padding is applied once, after every content row has been added.
        applyRowLeftRightPadding(tableRowGroupContent);
    }

    private void generateReportDescription() {}
}
