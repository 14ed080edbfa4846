/*
 * Builds a WPF flow-document lane summary table for one network site from its output set. It adds
 * a heading row for each leg, one row for each approach lane, an approach total row for each leg
 * and a closing all-vehicles row. CreateDocumentContent is the single rendering path, and it runs
 * again whenever the network, the report template fragment, the ReportID or the highlight and
 * leg-order user settings change. As rows are built, every footnote key a cell shows is collected
 * in a sorted dictionary through addFootnote, and that dictionary later fills the footnote table
 * when footnotes are visible. Visibility comes from the template fragment, or else from the
 * standard report settings chosen by ReportID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments;
public partial class NetworkSiteLaneSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
{
    private bool _showFootnoteX;

    public NetworkSiteLaneSummaryFlowDoc()
    {
        // InitializeComponent creates the named XAML elements (tableLane, tablerowgroupLaneOutput,
        // trLane and the header runs) that every later rendering step writes into, so it must run
        // before any content is built.
        InitializeComponent();
    }

    #region -- Properties --

    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.NetworkPropertyChanged(args);

        // The old network's subscriptions are removed before the new ones are added, so replacing
        // one network with another leaves one subscription per event instead of stacking them;
        // setting the network to null only unsubscribes.
        if (args.OldValue != null)
        {
            UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
        }

        if (args.NewValue != null)
        {
            // Both settings events go to the same handler, since the highlight flag and the leg
            // order are both read inside CreateDocumentContent and take effect only through a full
            // rebuild.
            UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(
        DependencyPropertyChangedEventArgs args)
    {
        base.UserReportTemplateReportFragmentPropertyChanged(args);

        // CreateDocumentContent reads Network for the queue headings and the averaging option, so
        // a template change made before a network is assigned renders nothing.
        if (Network != null)
        {
            CreateDocumentContent();
        }
    }

    /// <summary>
    /// Rebuilds the whole table, because the highlight flag and the leg order affect cell styling
    /// and row order throughout, and there is no partial update path.
    /// </summary>
    private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
    {
        CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
    {
        CreateDocumentContent();
    }

    protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.SiteOutputOptionPropertyChanged(args);

        // Only the lane header row background and the paragraph style depend on the site output
        // option, so these two are restyled in place without a rebuild.
        trLane.Background = GetSiteOutputOptionBrush();
        paraLane.Style = GetSiteOutputOptionParaStyle();
    }

    #endregion
    
    #region -- ReportID --

    /// <summary>
    ///     ReportID - int - ReportID of the report.
    ///     Report IDs can have values such as 252 or 2521.
    ///     A value of 0 uses the footnote settings of the standard lane summary fragment.
    /// </summary>
    public int ReportID
    {
        get => (int)GetValue(ReportIDProperty);
        set => SetValue(ReportIDProperty, value);
    }

    /// <summary>
    /// The default of 0 selects the fallback footnote settings in CreateDocumentContent; the static
    /// callback casts the sender back to this class and forwards to the instance handler.
    /// </summary>
    public static readonly DependencyProperty ReportIDProperty =
        DependencyProperty.Register(nameof(ReportID),
            typeof(int),
            typeof(NetworkSiteLaneSummaryFlowDoc),
            new UIPropertyMetadata(
                0,
                static (s, e) =>
                    ((NetworkSiteLaneSummaryFlowDoc)s).ReportIDPropertyChanged(e)));

    /// <summary>
    /// ReportID only feeds the footnote visibility lookup at the end of CreateDocumentContent, yet
    /// the whole document is rebuilt because visibility decides whether the description and
    /// footnote tables are filled.
    /// </summary>
    private void ReportIDPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        // Render the report once a network and network site are set
        if (Network != null && NetworkSite != null)
        {
            CreateDocumentContent();
        }
    }

    #endregion

    /// <summary>
    ///     Populates the Table with values as they are fetched from the output set of the site.
    /// </summary>
    protected override void CreateDocumentContent()
    {
        // Static variables needed by so many parts of the code
        var site = NetworkSite.Site;

        // Objects within the site
        var outputSet = NetworkSite.SiteOutputset;

        // Localization
        var naText = TryFindResource("reportValueNAText") as string;

        // With no output set the method returns before clearing anything, so the table keeps the
        // rows an earlier run built; site and outputSet are read first, which means NetworkSite
        // itself must already be set.
        if (outputSet == null) return;

        // Footnotes
        var footnoteDict = new SortedDictionary<string, string>();

        // Column headings
        runPercentileBackQueue.Text = Network.Percentile_queue_option == 2
            ? TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string
            : string.Format(TryFindResource("reportPercentileBackQueueUpperCase") as string, Network.Percentile_queue);

        // Only the US units value switches both distance headings to feet; every other unit
        // setting gets metres.
        if (site.Units == (int)enumUnits.US)
        {
            runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
            runLaneLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
        }
        else
        {
            runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
            runLaneLengthUnit.Text = TryFindResource("unitstring_M") as string;
        }

        // Clear the lane output table
        tablerowgroupLaneOutput.Rows.Clear();

        // The highlight setting is read once so every highlight decision in this rendering agrees;
        // a cell is highlighted only when this flag and the cell's own condition both hold.
        var specialresult = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
        // Percentile_queue_option 2 makes the queue columns show mean back of queue; any other
        // value shows percentile values, and the heading above was formatted with
        // Network.Percentile_queue, e.g. 95 is passed into the resource format string.
        var averageQueue = Network.Percentile_queue_option == 2;

        // Loop through the legs
        foreach (var output_leg in outputSet.SortedOutput_Legs_User_Settings(
                     UserSettingsManager.Options_Interface.LegOrderInReports,
                     UserSettingsManager.Options_Interface.StartingLegInReports,
                     UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
        {
            // A leg without approach lanes gets no heading, lane rows or approach row at all; the
            // final all-vehicles row is still built from site-wide output.
            if (output_leg.SortedOutputApproachLanes.Count() < 1) continue;

            // Add a row with the leg number and name
            var row = new TableRow();
            row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            const string formatString = "{0}: {1}";
            // The heading text is the localized orientation resource for the leg followed by the
            // leg name, and the single cell spans every column of tableLane so the heading
            // stretches across the table.
            var legcell = new TableCell(
                new Paragraph(new Run(string.Format(formatString,
                    TryFindResource($"enumLegOrientation_{output_leg.Orientation}"), output_leg.Leg.Name))));
            legcell.ColumnSpan = tableLane.Columns.Count;
            legcell.Padding = new Thickness(0, 3, 0, 3);
            row.Cells.Add(legcell);

            tablerowgroupLaneOutput.Rows.Add(row);

            foreach (var lanedata in output_leg.SortedOutputApproachLanes)
            {
                // Make sure to create a new row for each lane:
                var lanerowdata = new TableRow();

                // capacityHighlighted needs both X1_flag 1 and T2_reduced; it gates the capacity
                // and degree-of-saturation highlights, and the capacity highlight also requires
                // the lane to be short-lane affected.
                var capacityHighlighted = lanedata.X1_flag == 1 && lanedata.T2_reduced;
                // content is a scratch superscript key reused by several columns below, so each
                // use sets or resets it before reading it.
                var content = "";
                // Laneno is zero-based, so lane index 0 is shown as lane 1 through the localized
                // format.
                var laneName = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string,
                    lanedata.Laneno + 1);
                var lane = lanedata.Lane;

                // Segments the lane belongs to
                if (lane.Configuration == 4)
                {
                    var segment1 = lane.Segment1.Display_id;
                    var segment2 = lane.Segment2.Display_id;

                    if (string.IsNullOrEmpty(segment1) && string.IsNullOrEmpty(segment2))
                    {
                        // no segments to show
                    }
                    else if (string.IsNullOrEmpty(segment1))
                        laneName = string.Concat(laneName, "(..-", segment2, ")");
                    else if (string.IsNullOrEmpty(segment2))
                        laneName = string.Concat(laneName, " (", segment1, "-..)");
                    else
                        laneName = string.Concat(laneName, " (", segment1, "-", segment2, ")");
                }
                else if (lane.Configuration == 1)
                {
                    if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                        laneName = string.Concat(laneName, " (", lane.Segment0.Display_id, ")");
                }
                else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                {
                    laneName = string.Concat(laneName, " (", lane.Segment1.Display_id, ")");
                }

                // Only display "d" if this is the dominant lane at a roundabout
                if (site.IsRoundabout && lanedata.Is_dominant)
                {
                    // "d" is both the superscript on the lane name and the footnote key, and it
                    // appears only for the dominant lane of a roundabout.
                    content = "d";
                    addFootnote(footnoteDict, content);
                }

                // Cells take their column from the order they are added, so the add sequence in
                // this loop has to follow the column order of tableLane; moving a block here puts
                // its values under a different heading.
                lanerowdata.Cells.Add(createValueCellWithSuperScript(laneName, content, TextAlignment.Left, false));

                // Demand flow total
                lanerowdata.Cells.Add(createValueCell(lanedata.Flow_total.ToString("F0"), TextAlignment.Center,
                    enumSITableCellSuperscript.Superscript));

                // Demand Flow HV%
                lanerowdata.Cells.Add(createValueCell(lanedata.Flow_HV_pct.ToString("F1"), TextAlignment.Center,
                    enumSITableCellSuperscript.Superscript));

                // Arrival flow
                var arrivalFlowDiffers =
                    System.Math.Abs(lanedata.Flow_total - lanedata.Flow_total_capconstr) >= 0.1 &&
                    System.Math.Round((double)lanedata.Flow_total, 0) !=
                    System.Math.Round((double)lanedata.Flow_total_capconstr, 0);
                // Arrival flow is highlighted only when it differs from demand flow by at least
                // 0.1 and the two round to different whole numbers, e.g. 100.2 and 100.4 both
                // round to 100 and are not flagged, while 100.4 and 100.6 round to 100 and 101 and
                // are.
                lanerowdata.Cells.Add(createValueCell(lanedata.Flow_total_capconstr.ToString("F0"),
                    TextAlignment.Center, arrivalFlowDiffers && specialresult));

                // Arrival flow HV %
                lanerowdata.Cells.Add(createValueCell(lanedata.Flow_HV_pct_capconstr.ToString("F1"),
                    TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                // Capacity
                var footnoteKeyCap = "";

                // The first matching condition in this chain picks the capacity footnote, so a
                // lane affected by an adjacent short lane gets "15" even when its capacity also
                // sits at the minimum.
                if (lanedata.Contlane_affect_by_adjshortlane >= 0)
                {
                    footnoteKeyCap = "15";
                    addFootnote(footnoteDict, footnoteKeyCap);
                }
                else if (lanedata.Capacity_shortlane_affected)
                {
                    footnoteKeyCap = "1";
                    // The cell always shows "1", while the dictionary receives "1" or "1x"
                    // depending on whether upstream short-lane delay and stops are included;
                    // addFootnote files either one under key "1".
                    addFootnote(footnoteDict,
                        site.ModelSetting.Shortlane_upstream_delay_stops_included ? "1" : "1x");
                }
                else if (System.Math.Abs(lanedata.Capacity - lanedata.Capacity_min) < 0.001)
                {
                    footnoteKeyCap = "2";
                    addFootnote(footnoteDict, footnoteKeyCap);
                }
                else if (site.IsAWS && lanedata.Lane.Leg.Is_departure_headway_awsc_applied)
                {
                    footnoteKeyCap = "18";
                    addFootnote(footnoteDict, footnoteKeyCap);
                }

                // The flag passed with the capacity is true only for short-lane affected lanes
                // that also meet capacityHighlighted, and only when special results are
                // highlighted.
                lanerowdata.Cells.Add(createValueCell(lanedata.Capacity.ToString("F0"),
                    lanedata.Capacity_shortlane_affected && capacityHighlighted && specialresult));
                // The capacity superscript has its own column beside the value, so an empty key
                // still adds a cell to keep the later columns aligned.
                lanerowdata.Cells.Add(createSuperscriptCell(footnoteKeyCap, TextAlignment.Left));

                // Degree of saturation
                lanerowdata.Cells.Add(createValueCell(lanedata.Deg_satn.ToString("F3"),
                    capacityHighlighted && specialresult));

                // Degree-of-saturation flags map to footnotes: X1_flag 1 gives "3", 2 gives "4",
                // and any other value leaves the superscript empty.
                switch (lanedata.X1_flag)
                {
                    case 1:
                        content = "3";
                        addFootnote(footnoteDict, content);
                        break;
                    case 2:
                        content = "4";
                        addFootnote(footnoteDict, content);
                        break;
                    default:
                        content = "";
                        break;
                }

                lanerowdata.Cells.Add(createSuperscriptCell(content, TextAlignment.Left));

                // Lane utilisation
                switch (lanedata.Underutil_flag)
                {
                    // Underutilisation flags 1, 2 and 3 map to footnotes "5", "6" and "7"; any
                    // other value clears the key.
                    case 1:
                        content = "5";
                        addFootnote(footnoteDict, content);
                        break;
                    case 2:
                        content = "6";
                        addFootnote(footnoteDict, content);
                        break;
                    case 3:
                        content = "7";
                        addFootnote(footnoteDict, content);
                        break;
                    default:
                        content = "";
                        break;
                }

                // Util_factor is a fraction shown as a whole percentage, e.g. 0.854 becomes 85.4
                // and is printed as "85".
                lanerowdata.Cells.Add(createValueCell((lanedata.Util_factor * 100f).ToString("F0"),
                    enumSITableCellSuperscript.Superscript));
                lanerowdata.Cells.Add(createSuperscriptCell(content, TextAlignment.Left));

                // Average delay
                var footnoteKeyDelay = "";

                // Footnote "8" is registered for reduced-delay lanes that are not short lanes, but
                // the delay superscript cell below stays empty; the key is carried into the
                // probability-of-blockage superscript at the end of the row.
                if (lanedata.T2_reduced && !lane.IsShortLane)
                {
                    footnoteKeyDelay = "8";
                    addFootnote(footnoteDict, footnoteKeyDelay);
                }

                lanerowdata.Cells.Add(createValueCell(lanedata.Delay_ctrl.ToString("F1"),
                    enumSITableCellSuperscript.Superscript));
                lanerowdata.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                // Level of service
                lanerowdata.Cells.Add(createValueCell(LOStoStr_Lane(lanedata.Level_of_service),
                    lanedata.Is_LOS_highlighted && specialresult));

                // content still holds the utilisation key here, so it is reset before the
                // level-of-service footnote is decided.
                content = "";

                // "11" marks a highlighted level of service; approach and intersection rows use
                // the same key, and the dictionary holds it once.
                if (lanedata.Is_LOS_highlighted)
                {
                    content = "11";
                    addFootnote(footnoteDict, content);
                }

                lanerowdata.Cells.Add(createSuperscriptCell(content, TextAlignment.Left));

                // Lane configuration
                var laneConfigText = TryFindResource($"enumLaneConfigInShortText_{lane.Configuration}") as string;
                var footnoteKeyLane = "";

                // Moved short-lane flow takes precedence, so a configuration 4 lane with moved
                // flow shows "9" rather than "10".
                if (lanedata.Shortlane_flow_moved)
                {
                    footnoteKeyLane = "9";
                    addFootnote(footnoteDict, footnoteKeyLane);
                }
                else if (lane.Configuration == 4)
                {
                    footnoteKeyLane = "10";
                    addFootnote(footnoteDict, footnoteKeyLane);
                }

                // Back of queue
                var footnoteKeyQueue = "";

                // With both the queue constraint and the percentile flag set the key is "N6";
                // otherwise the constraint alone gives "N4" and the percentile flag alone gives
                // "N5".
                if (lanedata.Queue_constraint_flag == 1 && lanedata.Queue_maxback_percentile_flag == 1)
                    footnoteKeyQueue = "N6";
                else if (lanedata.Queue_constraint_flag == 1)
                    footnoteKeyQueue = "N4";
                else if (lanedata.Queue_maxback_percentile_flag == 1)
                    footnoteKeyQueue = "N5";

                if (footnoteKeyQueue != "")
                    addFootnote(footnoteDict, footnoteKeyQueue);

                // In average-queue mode both queue cells carry that key, and the distance is the
                // mean queue times Queue_space, e.g. 3.2 × 7.0 gives "22.4".
                if (averageQueue)
                {
                    lanerowdata.Cells.Add(createValueCellWithSuperScript(lanedata.Queue_maxback_mean.ToString("F1"),
                        footnoteKeyQueue, TextAlignment.Center, false));
                    lanerowdata.Cells.Add(createValueCellWithSuperScript(
                        (lanedata.Queue_maxback_mean * lanedata.Queue_space).ToString("F1"),
                        footnoteKeyQueue, TextAlignment.Center, false));
                }
                else if (lanedata.Queue_maxback_percentile_flag == 1)
                {
                    // Without averaging, a percentile-flagged lane shows dashes with "N9" in both
                    // cells; the "N5" or "N6" key added above also stays in the dictionary.
                    footnoteKeyQueue = "N9";
                    addFootnote(footnoteDict, footnoteKeyQueue);
                    lanerowdata.Cells.Add(createValueCellWithSuperScript("-", footnoteKeyQueue, TextAlignment.Center, false));
                    lanerowdata.Cells.Add(createValueCellWithSuperScript("-", footnoteKeyQueue, TextAlignment.Center, false));
                }
                else
                {
                    // A constrained lane here switches its cells to "N8", while the "N4" added
                    // above also remains in the dictionary.
                    if (lanedata.Queue_constraint_flag == 1)
                    {
                        footnoteKeyQueue = "N8";
                        addFootnote(footnoteDict, footnoteKeyQueue);
                    }

                    lanerowdata.Cells.Add(createValueCellWithSuperScript(
                        lanedata.Queue_maxback_percentile.ToString("F1"),
                        footnoteKeyQueue, TextAlignment.Center, false));
                    lanerowdata.Cells.Add(createValueCellWithSuperScript(
                        (lanedata.Queue_maxback_percentile * lanedata.Queue_space).ToString("F1"),
                        footnoteKeyQueue, TextAlignment.Center, false));
                }

                lanerowdata.Cells.Add(createValueCellWithSuperScript(laneConfigText, footnoteKeyLane,
                    TextAlignment.Center, false));

                // Lane length
                var footnoteKeyLength = "";

                // Short-lane capacity option 1 on the lane's approach gives the length footnote
                // "16", option 2 gives "17", and other values give none.
                if (lanedata.Lane.LaneApproach.Shortlane_capacity_option == 1)
                {
                    footnoteKeyLength = "16";
                    addFootnote(footnoteDict, footnoteKeyLength);
                }
                else if (lanedata.Lane.LaneApproach.Shortlane_capacity_option == 2)
                {
                    footnoteKeyLength = "17";
                    addFootnote(footnoteDict, footnoteKeyLength);
                }

                lanerowdata.Cells.Add(createValueCell(lane.Length.ToString("F0"),
                    enumSITableCellSuperscript.Superscript));
                lanerowdata.Cells.Add(createSuperscriptCell(footnoteKeyLength, TextAlignment.Left));

                // Capacity Adjustment
                var footnoteKeyCapAdj = "";

                // Capacity adjustment flags 1, 2 and 3 map to "N3", "N2" and "N7", and their
                // values are flagged whenever special results are highlighted; the default branch
                // uses the superscript-style overload like the other plain value cells.
                switch (lanedata.Capacity_adj_flag)
                {
                    case 1:
                        footnoteKeyCapAdj = "N3";
                        addFootnote(footnoteDict, footnoteKeyCapAdj);
                        lanerowdata.Cells.Add(createValueCell(lanedata.Capacity_adj.ToString("F1"), specialresult));
                        break;
                    case 2:
                        footnoteKeyCapAdj = "N2";
                        addFootnote(footnoteDict, footnoteKeyCapAdj);
                        lanerowdata.Cells.Add(createValueCell(lanedata.Capacity_adj.ToString("F1"), specialresult));
                        break;
                    case 3:
                        footnoteKeyCapAdj = "N7";
                        addFootnote(footnoteDict, footnoteKeyCapAdj);
                        lanerowdata.Cells.Add(createValueCell(lanedata.Capacity_adj.ToString("F1"), specialresult));
                        break;
                    default:
                        lanerowdata.Cells.Add(createValueCell(lanedata.Capacity_adj.ToString("F1"),
                            enumSITableCellSuperscript.Superscript));
                        break;
                }

                lanerowdata.Cells.Add(createSuperscriptCell(footnoteKeyCapAdj, TextAlignment.Left));

                // Probability of blockage
                if (lane.Configuration == 1 || lane.Configuration == 4)
                {
                    // The blockage superscript starts as the delay key ("8" or empty) and is
                    // replaced when blockage is excessive.
                    var footnoteKeyBlockage = footnoteKeyDelay;

                    if (lanedata.HasExcessProbBlockage)
                    {
                        // Excessive blockage uses "N6" when the queue is also constrained and "N5"
                        // otherwise, the same keys the back-of-queue cells use.
                        footnoteKeyBlockage = lanedata.Queue_constraint_flag == 1 ? "N6" : "N5";
                        addFootnote(footnoteDict, footnoteKeyBlockage);
                    }

                    // Prob_blockage is a fraction; its percentage is flagged when above 0.001,
                    // e.g. 0.00002 becomes 0.002 and is flagged.
                    lanerowdata.Cells.Add(createValueCell((lanedata.Prob_blockage * 100f).ToString("F1"),
                        System.Math.Abs(lanedata.Prob_blockage * 100f) > 0.001 && specialresult));
                    lanerowdata.Cells.Add(createSuperscriptCell(footnoteKeyBlockage, TextAlignment.Left));
                }
                else
                {
                    // Lanes without a blockage value still carry the delay key, so footnote "8"
                    // stays visible in this row.
                    lanerowdata.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                    lanerowdata.Cells.Add(createSuperscriptCell(footnoteKeyDelay, TextAlignment.Left));
                }

                // Add the lane row to the lane output table
                tablerowgroupLaneOutput.Rows.Add(lanerowdata);
            }

            // Set up the approach row
            var lanerow = new TableRow();

            // Setting ColumnSpan to 1 keeps the label in the lane-name column, so the approach
            // totals fall under the same headings as the lane values.
            var approachName =
                createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
            approachName.ColumnSpan = 1;
            lanerow.Cells.Add(approachName);

            // Flow HV%
            lanerow.Cells.Add(createApproachCell(output_leg.Flow_total.ToString("F0"), TextAlignment.Center));
            lanerow.Cells.Add(createApproachCell(output_leg.Flow_HV_pct.ToString("F1"), TextAlignment.Center));

            // Arrival flow
            var approachFlowDiffers =
                System.Math.Abs(output_leg.Flow_total - output_leg.Flow_total_capconstr) >= 0.1 &&
                System.Math.Round((double)output_leg.Flow_total, 0) !=
                System.Math.Round((double)output_leg.Flow_total_capconstr, 0);
            // The approach arrival flow uses the same 0.1 and whole-number rounding test as the
            // lane rows.
            lanerow.Cells.Add(createApproachCell(output_leg.Flow_total_capconstr.ToString("F0"),
                TextAlignment.Center, approachFlowDiffers && specialresult));
            lanerow.Cells.Add(createApproachCell(output_leg.Flow_HV_pct_capconstr.ToString("F1"),
                TextAlignment.Center));

            // Capacity
            lanerow.Cells.Add(createApproachCell(""));
            lanerow.Cells.Add(createApproachSuperscriptCell(""));

            // Degree of saturation
            lanerow.Cells.Add(createApproachCell(output_leg.Deg_satn.ToString("F3")));
            lanerow.Cells.Add(createApproachSuperscriptCell(""));

            // Lane utilisation
            lanerow.Cells.Add(createApproachCell(""));
            lanerow.Cells.Add(createApproachSuperscriptCell(""));

            // Average delay
            lanerow.Cells.Add(createApproachCell(output_leg.Delay_control_average.ToString("F1")));
            lanerow.Cells.Add(createApproachSuperscriptCell(""));

            // LOS
            lanerow.Cells.Add(createApproachCell(LOStoStr_Site(output_leg.Level_of_service),
                output_leg.Is_LOS_highlighted && specialresult));
            var superscriptText = "";

            if (output_leg.Is_LOS_highlighted)
            {
                superscriptText = "11";
                addFootnote(footnoteDict, superscriptText);
            }

            lanerow.Cells.Add(createApproachSuperscriptCell(superscriptText));

            // Back of queue
            if (averageQueue)
            {
                lanerow.Cells.Add(createApproachCell(output_leg.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                lanerow.Cells.Add(createApproachCell(output_leg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
            }
            else if (output_leg.IsQueueFromDownstream)
            {
                // A leg whose queue comes from downstream shows dashes marked "N9", unless average
                // mode already chose the mean values above.
                const string footnoteKey = "N9";
                addFootnote(footnoteDict, footnoteKey);
                lanerow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                lanerow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
            }
            else
            {
                lanerow.Cells.Add(createApproachCell(output_leg.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center));
                lanerow.Cells.Add(createApproachCell(output_leg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center));
            }

            // The trailing blank cells cover the configuration, length, capacity adjustment and
            // blockage columns, which have no approach total.
            lanerow.Cells.Add(createApproachCell(""));
            lanerow.Cells.Add(createApproachCell(""));
            lanerow.Cells.Add(createApproachCell(""));
            lanerow.Cells.Add(createApproachSuperscriptCell(""));
            lanerow.Cells.Add(createApproachCell(""));
            lanerow.Cells.Add(createApproachSuperscriptCell(""));

            tablerowgroupLaneOutput.Rows.Add(lanerow);
        }

        var outputSiteVehicle =
            outputSet.Output_site_vehicles.FirstOrDefault(); // There should not be more than one record

        // The closing row totals all vehicles at the site from the first output-site-vehicle
        // record and shares the background of the leg headings.
        var intersectionRow = new TableRow();
        intersectionRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
        var allVehicles = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string,
            TextAlignment.Left);
        allVehicles.ColumnSpan = 1;
        intersectionRow.Cells.Add(allVehicles);
        intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Flow_total.ToString("F0"), TextAlignment.Center));
        intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Flow_HV_pct.ToString("F1"), TextAlignment.Center));

        var intersectionFlowDiffers =
            System.Math.Abs(outputSiteVehicle.Flow_total - outputSiteVehicle.Flow_total_capconstr) >= 0.1 &&
            System.Math.Round((double)outputSiteVehicle.Flow_total, 0) !=
            System.Math.Round((double)outputSiteVehicle.Flow_total_capconstr, 0);
        // The intersection arrival flow applies the same 0.1 and whole-number rounding test as the
        // lane and approach rows.
        intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Flow_total_capconstr.ToString("F0"),
            TextAlignment.Center, intersectionFlowDiffers && specialresult));
        intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Flow_HV_pct_capconstr.ToString("F1"),
            TextAlignment.Center));
        intersectionRow.Cells.Add(createIntersectionCell(""));
        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
        intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Deg_satn.ToString("F3")));
        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
        intersectionRow.Cells.Add(createIntersectionCell(""));
        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
        intersectionRow.Cells.Add(
            createIntersectionCell(outputSiteVehicle.Delay_control_average.ToString("F1")));
        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));

        intersectionRow.Cells.Add(createIntersectionCell(LOStoStr_Site(outputSiteVehicle.Level_of_service),
            outputSiteVehicle.Is_LOS_highlighted && specialresult));

        string intersectionSuperscriptText = "";
        if (outputSiteVehicle.Is_LOS_highlighted)
        {
            const string footnoteKey = "11";
            addFootnote(footnoteDict, footnoteKey);
            intersectionSuperscriptText = footnoteKey;
        }

        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(intersectionSuperscriptText));

        if (averageQueue)
        {
            intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
            intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
        }
        else if (outputSet.Output_legs.Any(l => l.IsQueueFromDownstream))
        {
            const string footnoteKey = "N9";
            addFootnote(footnoteDict, footnoteKey);
            intersectionRow.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
            intersectionRow.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
        }
        else
        {
            intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center));
            intersectionRow.Cells.Add(createIntersectionCell(outputSiteVehicle.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center));
        }

        intersectionRow.Cells.Add(createIntersectionCell(""));
        intersectionRow.Cells.Add(createIntersectionCell(""));
        intersectionRow.Cells.Add(createIntersectionCell(""));
        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
        intersectionRow.Cells.Add(createIntersectionCell(""));
        intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
        tablerowgroupLaneOutput.Rows.Add(intersectionRow);
        // Padding is applied once after every row exists, so heading, lane, approach and
        // intersection rows all receive it.
        applyRowLeftRightPadding(tablerowgroupLaneOutput);

        // Footnotes and report description
        bool footnotesVisible;

        // Footnote visibility comes from the report template fragment when one is set, otherwise
        // from the standard report settings chosen by ReportID, otherwise from report 108 fragment
        // 10801.
        if (UserRepTemplateReportFragment != null)
        {
            footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
        }
        else if (ReportID != 0)
        {
            // The report is matched by string prefix and the fragment by exact id, e.g. ReportID
            // 2521 takes the first report setting whose id is a prefix of "2521", such as 252,
            // then its fragment 2521; the list order decides between prefixes like 25 and 252.
            footnotesVisible = UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => ReportID.ToString().StartsWith(s.ReportID.ToString()))
                .StandardReportFragmentSettings
                .FirstOrDefault(s => s.ReportFragmentID == ReportID).FootnotesVisible;
        }
        else
        {
            footnotesVisible = UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 108)
                .StandardReportFragmentSettings
                .FirstOrDefault(s => s.ReportFragmentID == 10801).FootnotesVisible;
        }

        // When footnotes are visible, the method description is rebuilt and the footnote table is
        // refilled from the keys collected above; otherwise both row groups are emptied so no text
        // from a previous run remains.
        if (footnotesVisible)
        {
            generateReportDescription(outputSiteVehicle);
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, footnoteDict);
        }
        else
        {
            rowgroupLOSMethodDescrip.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
        }
    }

    /// <summary>
    ///     Add the footnote into the footnote dictionary under the appropriate label. They are really meant to be super
    ///     scripts.
    /// </summary>
    /// <param name="fnDict">The Footnote Dictionary</param>
    /// <param name="key">Key for the footnote</param>
    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
        // Keys already present are skipped, so a footnote raised by many lanes appears once; the
        // SortedDictionary keeps keys in string order, so "10" sorts before "2".
        if (fnDict.ContainsKey(key))
        {
            // do nothing
        }
        else if (key == "1" || key == "1x")
        {
            // "1" and "1x" share the slot "1", and whichever arrives first supplies the text, e.g.
            // "1x" first stores the 1x resource under "1" and a later "1" is ignored.
            if (!fnDict.ContainsKey("1"))
                fnDict.Add("1",
                    TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
        }
        else
        {
            // The resource key is built from the footnote key, and a missing resource stores null
            // text under that key.
            fnDict.Add(key,
                TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
        }
    }
    
    /// <summary>
    ///     A block of code that is regularly reused for this report
    /// </summary>
    /// <param name="outputVeh"></param>
    private void generateReportDescription(Output_site_vehicle outputVeh)
    {
        // The description row group is cleared first so repeated rebuilds do not pile up rows; the
        // helpers then run in a fixed sequence on it, so whatever they add appears in that order.
        rowgroupLOSMethodDescrip.Rows.Clear();
        ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowLaneSummaryLOSValuesNA(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
        ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupLOSMethodDescrip, null);
        ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
    }
}
