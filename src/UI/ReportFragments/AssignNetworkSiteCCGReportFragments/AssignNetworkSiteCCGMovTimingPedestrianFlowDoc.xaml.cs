/*
 * Builds a flow document of pedestrian signal timing bars for each network site that has output,
 * plus an optional signal timing legend. CreateDocumentContent is the single rebuild entry point:
 * it runs when the user report template fragment changes and, while an assign scheme is set, when
 * the leg order option changes. populateTimingTable walks the network's sorted sites and groups
 * each site's pedestrian green periods by origin, stage and crossing type. It turns each group
 * into bar segments with either the effective-time or the displayed-time builder, picked by the
 * user's movement timing display option. Both builders use AdjustedSegmentLength to scale lengths
 * by pedestrian arrival probability.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments;

/// <summary>
/// Interaction logic for AssignNetworkSiteCCGMovTimingPedestrianFlowDoc.xaml
/// </summary>
public partial class AssignNetworkSiteCCGMovTimingPedestrianFlowDoc : BaseNetworkCCGOutputFlowDocument
{
    public AssignNetworkSiteCCGMovTimingPedestrianFlowDoc()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Moves the leg order subscription along with the assign scheme. It unsubscribes before the
    /// base handler when a scheme is replaced or cleared, and subscribes after it when a new one is
    /// set, so swapping schemes does not stack a second subscription.
    /// </summary>
    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        if (args.OldValue != null)
        {
            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;
        }

        base.AssignSchemePropertyChanged(args);

        if (args.NewValue != null)
        {
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
        }
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // The base handler runs first so the new fragment is in place before the document is
        // rebuilt from it.
        base.UserReportTemplateReportFragmentPropertyChanged(args);

        CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e) 
    {
        // Any leg order change rebuilds the whole document; nothing is updated in part.
        CreateDocumentContent();
    }

    protected override void CreateDocumentContent()
    {
        // Without the network, the scheme or its output there is nothing to draw, and the existing
        // tables are left as they are, not cleared.
        if (NetworkCCG == null || AssignScheme == null || AssignScheme.NetworkOutput == null)
        {
            return;
        }

        // The timing table is rebuilt before the legend is decided, so both the template and the
        // standard paths refresh it.
        populateTimingTable();

        if (UserRepTemplateReportFragment == null)
        {
            // With no template fragment, legend visibility comes from the standard report settings
            // entry found by these report and fragment IDs.
            bool standardLegendVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 112).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11203).LegendVisible;
            if (standardLegendVisible)
            {
                // The second argument is true only when the display option is Realistic; the
                // legend is recreated on every rebuild.
                ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option==(int)enumSignalMovementTimingDisplayOption.Realistic, false, true, true);
            }
            else
            {
                // Hiding the legend empties its columns and row groups rather than collapsing the
                // table.
                tableLegend.Columns.Clear();
                tableLegend.RowGroups.Clear();
            }

            return;
        }

        // A template fragment's own LegendVisible overrides the standard settings, and .Value
        // requires it to hold a value.
        bool? legendVisible = UserRepTemplateReportFragment.LegendVisible;

        if (!legendVisible.Value)
        {
            tableLegend.Columns.Clear();
            tableLegend.RowGroups.Clear();
        }
        else
        {
            ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option==(int)enumSignalMovementTimingDisplayOption.Realistic, false, true, true);
        }
    }

    private void populateTimingTable()
    {
        (double width, double height) defaultGraphSize = (1240, 160);

        // Every row of every site collects in this one group, which joins the table only after the
        // loop ends.
        TableRowGroup tableRowGroup = new();

        // Clearing first keeps repeated rebuilds from appending duplicate rows or columns.
        tableTimingDiagrams.Columns.Clear();
        tableTimingDiagrams.RowGroups.Clear();

        // One star column, so each row holds a single full-width cell.
        tableTimingDiagrams.Columns.Add(new TableColumn() { Width = new GridLength(1, GridUnitType.Star) });

        // The title appears once, above the first site that actually draws something; if no site
        // qualifies, there is no title.
        bool firstReport = true;

        foreach (NetworkSite site in NetworkCCG.SortedNetworkSites)
        {
            // Sites without an output set for this scheme get no header and no bars.
            Outputset outputset = AssignScheme.GetNetworkSiteOutputset(site);

            if (outputset == null)
            {
                continue;
            }

            double cycleTime = outputset.CurrentOutputSequence.Cycle_time;
            // The same extra time of 15 goes to every bar and every segment built below.
            double extraTime = 15;

            // Flattens the green periods of all pedestrian movements, groups them by origin, stage
            // and type through OriginStageComparer, and orders groups by origin. Diagonal
            // crossings sort by their origin value plus 8. The query is deferred, so Count and the
            // loop below each enumerate it again.
            var phaseGroups = outputset.CurrentVersionOutputMovementPeds
                .SelectMany(m => m.Output_movement_ped_gps)
                .GroupBy(m => new OriginStage(m.Output_movement_ped.Origin, m.Output_movement_ped.Stage_no, (enumSIPedMovTypes)m.Output_movement_ped.Type), new OriginStageComparer())
                .OrderBy(g => g.Key.Type != enumSIPedMovTypes.DiagonalCrossing ? g.Key.Origin : (enumSILegOrientations)((int)g.Key.Origin + 8));

            // When this option is set, every site is skipped, and the table keeps only its empty
            // column.
            if(UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay)
            {
                continue;
            }

            // A site with no pedestrian green periods gets no header row.
            if(phaseGroups.Count() <= 0)
            {
                continue;
            }

            if (firstReport)
            {
                TableRow titleRow = new TableRow();
                Paragraph titleParagraph = new Paragraph(new Run((string)TryFindResource("reportMovementTimingPedestrianSignalTimingCCG"))) { FontWeight = FontWeights.Bold, Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style };
                TableCell titleCell = createCell(titleParagraph);
                titleRow.Cells.Add(titleCell);

                tableRowGroup.Rows.Add(titleRow);
                // The empty row acts as a spacer under the title.
                tableRowGroup.Rows.Add(new TableRow());
                firstReport = false;
            }

            TableRow row = new TableRow();

            row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            // The site header shows the intersection id and the site name in bold on the alternate
            // row background.
            TableCell cell = createCell(new Paragraph(new Run("Site: " + site.Site.Intersectionid + " [" + site.Name + "]") { FontWeight = FontWeights.Bold }));
            cell.Padding = new Thickness(5, 5, 0, 5);
            row.Cells.Add(cell);

            tableRowGroup.Rows.Add(row);
            tableRowGroup.Rows.Add(new TableRow());

            foreach (var phaseGroup in phaseGroups)
            {
                // A group is dropped only when it has exactly one green period and that period's
                // end gain, effective end, start loss and effective start are all zero; groups
                // with two or more periods are always kept.
                if (phaseGroup.Count() == 1 && phaseGroup.First().End_gain == 0 && phaseGroup.First().Eff_end_time == 0 && phaseGroup.First().Start_loss == 0 && phaseGroup.First().Eff_start_time == 0)
                    continue;

                List<SignalTimingBarSegment> segments;

                // Effective mode builds from effective times; any other option uses displayed
                // times and needs the output phases, with phases lacking a Phase left out.
                if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                {
                    segments = GetPedestrianPhaseSegments(phaseGroup, cycleTime, extraTime);
                }
                else
                {
                    IEnumerable<Output_phase> phases = outputset.CurrentOutputSequence.Output_phases.Where(op => op.Phase != null);
                    segments = GetDisplayedPedPhaseSegments(phaseGroup, phases, cycleTime, extraTime);
                }

                TableRow tr = new TableRow();

                // Matches the site's movement by origin, stage and type, and it must be possible
                // and existing; with no match the group is skipped after its segments were built,
                // and the new row is discarded.
                Movement_ped mp = site.Site.CurrentVersionMovementPeds.Where(p => p.Origin == phaseGroup.Key.Origin && p.Stage_no == phaseGroup.Key.Stage && p.IsPossible && p.Exists && p.Type == (int) phaseGroup.Key.Type).FirstOrDefault();

                string title;
                if (mp == null)
                {
                    continue;
                }
                else if (mp.Type == 4)
                {
                    // Type 4 gets the diagonal crossing label with no origin, types 1 and 2 get
                    // the origin plus the full or slip lane label, and every other type gets the
                    // origin and stage.
                    title = mp.Display_id + " (" + TryFindResource("dialogtextPedMovDiagonalCrossing") + ")";
                }
                else if (mp.Type == 1)
                {
                    title = mp.Display_id + " (" + phaseGroup.Key.Origin + " " + TryFindResource("dialogtextPedMovFullCrossing") + ")";
                }
                else if (mp.Type == 2)
                {
                    title = mp.Display_id + " (" + phaseGroup.Key.Origin + " " + TryFindResource("dialogtextPedMovSlipLaneCrossing") + ")";
                }
                else
                {
                    // Stage numbers are zero-based here, so Stage_no 0 is shown as "Stage 1".
                    title = mp.Display_id + " (" + phaseGroup.Key.Origin + " Stage " + (phaseGroup.Key.Stage + 1) + ")";
                }

                // A 620 wide bar doubled by the scale transform is 1240 wide, matching the default
                // graph width. Measure, Arrange and UpdateLayout lay it out at 1240 by 160 before
                // it is placed in the document.
                SignalTimingBar signalTimingBar = new SignalTimingBar() { ShowCycleTime = false, Title = title, CycleTime = cycleTime, ExtraTime = extraTime, Segments = segments, Width = 620 };
                signalTimingBar.LayoutTransform = new ScaleTransform(2, 2);
                signalTimingBar.Measure(new Size(defaultGraphSize.width, defaultGraphSize.height));
                signalTimingBar.Arrange(new Rect(0, 0, defaultGraphSize.width, defaultGraphSize.height));
                signalTimingBar.UpdateLayout();

                // The Viewbox at half the graph size (620 by 80) shrinks the doubled bar back to
                // its on-page size, while the copy source sizes are set to twice the graph size
                // (2480 by 320).
                Paragraph paragraph = new Paragraph(
                    new BitmappableInlineUIContainer(new Viewbox() { Width = defaultGraphSize.width / 2, Height = defaultGraphSize.height / 2, Margin = new Thickness(5, 0, 0, 0), Child = signalTimingBar })
                    {
                        PreferredCopySourceWidth = defaultGraphSize.width * 2,
                        PreferredCopySourceHeight = defaultGraphSize.height * 2,
                    }
                );
                TableCell tc = createCell(paragraph);
                // Timing bar cells get no border, unlike the header cells.
                tc.BorderThickness = new Thickness(0);
                tr.Cells.Add(tc);

                tableRowGroup.Rows.Add(tr);
            }
        }

        // The group is attached once here, so a rebuild never shows a half-built table.
        tableTimingDiagrams.RowGroups.Add(tableRowGroup);
    }

    private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, int extraTime)
    {
        double greenLength = segment.Phase.Displayed_green_time;
        double allRedLength = nextOutputPhase.Phase.All_red_time;
        double yellowLength = nextOutputPhase.Phase.Yellow_time;
        double changeTimeA = segment.Phase.Change_time;
        double changeTimeB = nextSegment.Phase.Change_time;
        double interGreen = SignalTimingBar.MakeInRange(changeTimeB - changeTimeA,0, cycleTime,cycleTime);

        if (changeTimeB == 0)
        {
            changeTimeB = cycleTime;
        }

        double interGreenYellowSegment;
        double interGreenAllRedSegment;
        double interGreenFlashingRedSegment;

        if (greenLength + yellowLength + allRedLength == interGreen)
        {
            interGreenYellowSegment = yellowLength;
            interGreenAllRedSegment = allRedLength;
            interGreenFlashingRedSegment = greenLength;
        }
        else
        {
            interGreenYellowSegment = Math.Min(interGreen, yellowLength);
            interGreenAllRedSegment = Math.Min(interGreen - interGreenYellowSegment, allRedLength);
            interGreenFlashingRedSegment = Math.Min(interGreen - (interGreenYellowSegment + interGreenAllRedSegment), greenLength);
        }

        double interGreenYellowSegmentStartTime = changeTimeA;
        double interGreenAllRedSegmentStartTime = interGreenYellowSegmentStartTime + interGreenYellowSegment;
        double interGreenEndTime = interGreenAllRedSegmentStartTime + interGreenAllRedSegment;

        segment.Start = interGreenEndTime % cycleTime;
        segment.End = changeTimeB % cycleTime;

        List<SignalTimingBarSegment> signalTimingBarSegments = new List<SignalTimingBarSegment>();

        if (interGreenYellowSegment > 0)
        {
            signalTimingBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = interGreenYellowSegmentStartTime % cycleTime, End = interGreenAllRedSegmentStartTime % cycleTime, Type = SignalTimingBarSegmentType.Yellow, Phase = segment.Phase });
        }

        if (interGreenAllRedSegment > 0)
        {
            signalTimingBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { ShowStartLabel = false, Start = interGreenAllRedSegmentStartTime % cycleTime, End = interGreenEndTime % cycleTime, Type = SignalTimingBarSegmentType.Red, Phase = segment.Phase });
        }

        if (interGreenFlashingRedSegment == 0 && nextSegment.Phase.Phase_time == 0)
        {
            // Combine bar segment titles
            nextSegment.Title = segment.Title + " " + nextSegment.Title;
            segment.Title = "";
        }

        return signalTimingBarSegments;
    }

    /// <summary>
    /// Builds effective-time segments: one green per period, running from Eff_start_time for the
    /// adjusted Eff_green, sorted by start, then red segments for every gap, the gap across the
    /// cycle end included. The list holds greens first and reds after, not in time order.
    /// </summary>
    private List<SignalTimingBarSegment> GetPedestrianPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, double cycleTime, double extraTime)
    {
        List<SignalTimingBarSegment> phasePedestrianGreenBarSegments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime) { Start = p.Eff_start_time, End = p.Eff_start_time + AdjustedSegmentLength(p, p.Eff_green, 1), Type = SignalTimingBarSegmentType.Green }).OrderBy(s => s.Start).ToList();
        // The count is taken before any red is appended, so the gap loop below reads only green
        // segments.
        int segmentCString = phasePedestrianGreenBarSegments.Count;

        if (segmentCString <= 0)
        {
            return phasePedestrianGreenBarSegments;
        }

        // If the last green ends exactly one cycle after the first green starts, the greens fill
        // the cycle and no closing red is needed. For example, with cycle 90, a green from 10 to
        // 100 gives 100 - 90 = 10.
        if (phasePedestrianGreenBarSegments.Last().End - cycleTime != phasePedestrianGreenBarSegments.First().Start)
        {
            double lastEnd = SignalTimingBar.MakeInRange(phasePedestrianGreenBarSegments.Last().End, 0, cycleTime, cycleTime);
            double firstStart = phasePedestrianGreenBarSegments.First().Start;

            if (lastEnd != firstStart)
            {
                // The closing red runs from the last green's in-range end across the cycle
                // boundary to the first green's start; no segment is added when the two already
                // meet.
                phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = lastEnd, End = firstStart, Type = SignalTimingBarSegmentType.Red });
            }
        }

        // Adds one red between each pair of neighbouring greens. For example, with greens 10 to 30
        // and 50 to 70, it adds a red from 30 to 50.
        for (int i = 1; i < segmentCString; i++)
        {
            SignalTimingBarSegment lastFinishedSegment = phasePedestrianGreenBarSegments[i - 1];
            SignalTimingBarSegment nextSegment = phasePedestrianGreenBarSegments[i];

            phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = lastFinishedSegment.End, End = nextSegment.Start, Type = SignalTimingBarSegmentType.Red });
        }

        return phasePedestrianGreenBarSegments;
    }

    /// <summary>
    /// Returns the full length when the arrival option is 0. Otherwise it scales by
    /// Prob_ped_arrival as a percent, but never below minLength. For example, a full length of 20
    /// at 25 gives 5, and at 2 gives 0.4, which a minLength of 1 lifts to 1.
    /// </summary>
    private double AdjustedSegmentLength(Output_movement_ped_gp greenPeriod,double fullLength,double minLength)
    {
        if(greenPeriod.Prob_ped_arrival_option==0)
        {
            return fullLength;
        }

        return Math.Max(fullLength * greenPeriod.Prob_ped_arrival/100,minLength);
    }
    /// <summary>
    /// Builds displayed-time segments: greens from Displayed_start_time for the adjusted walk time,
    /// each keeping its green period. Each green is then followed by flashing red for clearance 1
    /// and flashing red clearance 2 for clearance 2, and preceded by either yellow and red or an
    /// averaged intergreen. A red with a forced arrow bridges from the previous green's clearance
    /// end.
    /// </summary>
    private List<SignalTimingBarSegment> GetDisplayedPedPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, IEnumerable<Output_phase> phases, double cycleTime, double extraTime)
    {
        List<SignalTimingBarSegment> phasePedestrianGreenBarSegments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime) { Start = p.Displayed_start_time,
            End = p.Displayed_start_time + AdjustedSegmentLength(p,p.Total_walk_time,1),
            Type = SignalTimingBarSegmentType.Green,
            PedestrianGreenPeriod = p
        }).OrderBy(s => s.Start).ToList();
        int segmentCString = phasePedestrianGreenBarSegments.Count;

        if (segmentCString <= 0)
        {
            return phasePedestrianGreenBarSegments;
        }

        // This block handles the pair that wraps around the cycle, with the last green as the
        // "previous" of the first; the loop below handles every other pair. When the greens fill
        // the cycle exactly, the first green gets no clearance or intergreen segments at all.
        if (phasePedestrianGreenBarSegments.Last().End - cycleTime != phasePedestrianGreenBarSegments.First().Start)
        {
            SignalTimingBarSegment firstSegment = phasePedestrianGreenBarSegments.First();
            SignalTimingBarSegment lastSegment = phasePedestrianGreenBarSegments.Last();

            double lastEnd = SignalTimingBar.MakeInRange(phasePedestrianGreenBarSegments.Last().End, 0, cycleTime, cycleTime);
            // The first green's start must equal some phase's Green_start, or First throws.
            Output_phase firstOutputPhase = phases.First(p => p.Green_start == firstSegment.Start);

            if (lastEnd != firstSegment.Start)
            {
                // Clearance 1 is at least 1 second and clearance 2 at least 0 once adjusted; both
                // end points are brought into the cycle range.
                double firstSegmentFlashCleanupStartTime = SignalTimingBar.MakeInRange(firstSegment.End + AdjustedSegmentLength(firstSegment.PedestrianGreenPeriod, firstSegment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                double firstSegmentFlashClearanceStartTime = SignalTimingBar.MakeInRange(firstSegmentFlashCleanupStartTime + AdjustedSegmentLength(firstSegment.PedestrianGreenPeriod, firstSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
                // The last green's full clearance end is where the bridging red before the first
                // green starts.
                double lastSegmentFlashClearanceEndTime = SignalTimingBar.MakeInRange(lastSegment.End + AdjustedSegmentLength(lastSegment.PedestrianGreenPeriod, lastSegment.PedestrianGreenPeriod.Clearance1_time, 1) + AdjustedSegmentLength(lastSegment.PedestrianGreenPeriod, lastSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = firstSegment.End, End = firstSegmentFlashCleanupStartTime, Type = SignalTimingBarSegmentType.FlashingRed, Phase = firstOutputPhase });

                // A zero-length clearance 2 draws no segment.
                if (firstSegmentFlashCleanupStartTime != firstSegmentFlashClearanceStartTime)
                {
                    phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = firstSegmentFlashCleanupStartTime, End = firstSegmentFlashClearanceStartTime, Type = SignalTimingBarSegmentType.FlashingRedClearance2, ShowStartLabel = false, Phase = firstOutputPhase });
                }

                // When yellow plus all red equals the start intergreen, they are drawn separately,
                // counted back from the green start. For example, with a green start of 20, yellow
                // 3 and all red 2, yellow runs 15 to 18 and red runs 18 to 20.
                if (firstOutputPhase.Yellow_time + firstOutputPhase.All_red_time == firstOutputPhase.Start_intergreen)
                {
                    // draw yellow and red segments
                    double start = SignalTimingBar.MakeInRange(firstSegment.Start - firstOutputPhase.All_red_time - firstOutputPhase.Yellow_time, 0, cycleTime, cycleTime);
                    double end = SignalTimingBar.MakeInRange(start + firstOutputPhase.Yellow_time, 0, cycleTime, cycleTime);

                    phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = start, End = end, Type = SignalTimingBarSegmentType.Yellow, Phase = firstOutputPhase });
                    phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = end, End = firstSegment.Start, Type = SignalTimingBarSegmentType.Red, Phase = firstOutputPhase, ShowStartLabel = false });

                    // Previous segment red clearance 2 
                    phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = lastSegmentFlashClearanceEndTime, End = start, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                }
                else
                {
                    // Otherwise one averaged intergreen segment runs from the phase change time
                    // for the intergreen length, both ends taken modulo the cycle.
                    double interGreen = firstOutputPhase.Start_intergreen;
                    double interGreenEndTime = firstOutputPhase.Change_time + interGreen;

                    // A zero intergreen adds neither the averaged segment nor the bridging red.
                    if (interGreen > 0)
                    {
                        phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = firstOutputPhase.Change_time % cycleTime, End = interGreenEndTime % cycleTime, Type = SignalTimingBarSegmentType.AveragedIntergreen, Phase = firstSegment.Phase });

                        // Previous segment red clearance 2
                        phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = lastSegmentFlashClearanceEndTime, End = firstOutputPhase.Change_time, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                    }
                }
            }
        }

        // Index 0 and the loop bound refer only to greens, since the original count was taken
        // before any segment was appended.
        for (int i = 1; i < segmentCString; i++)
        {
            SignalTimingBarSegment previousSegment = phasePedestrianGreenBarSegments[i - 1];
            SignalTimingBarSegment segment = phasePedestrianGreenBarSegments[i];
            // Each later green start must match a phase's Green_start too, or First throws.
            Output_phase outputPhase = phases.First(p => p.Green_start == segment.Start);
            double segmentFlashCleanupStartTime = SignalTimingBar.MakeInRange(segment.End + AdjustedSegmentLength(segment.PedestrianGreenPeriod, segment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
            double segmentFlashClearanceStartTime = SignalTimingBar.MakeInRange(segmentFlashCleanupStartTime + AdjustedSegmentLength(segment.PedestrianGreenPeriod, segment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

            // The bridging red starts at the previous green's end plus both adjusted clearances,
            // brought into the cycle range.
            double previousSegmentFlashClearanceEndTime = SignalTimingBar.MakeInRange(previousSegment.End + AdjustedSegmentLength(previousSegment.PedestrianGreenPeriod, previousSegment.PedestrianGreenPeriod.Clearance1_time, 1) + AdjustedSegmentLength(previousSegment.PedestrianGreenPeriod, previousSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

            phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = segment.End, End = segmentFlashCleanupStartTime, Type = SignalTimingBarSegmentType.FlashingRed, Phase = outputPhase });

            if (segmentFlashCleanupStartTime != segmentFlashClearanceStartTime)
            {
                phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = segmentFlashCleanupStartTime, End = segmentFlashClearanceStartTime, Type = SignalTimingBarSegmentType.FlashingRedClearance2, ShowStartLabel = false, Phase = outputPhase });
            }

            // The same split as for the first green: an explicit yellow and red when they sum to
            // the start intergreen, otherwise an averaged intergreen.
            if (outputPhase.Yellow_time + outputPhase.All_red_time == outputPhase.Start_intergreen)
            {
                // draw yellow and red segments
                double start = SignalTimingBar.MakeInRange(segment.Start - outputPhase.All_red_time - outputPhase.Yellow_time,0,cycleTime,cycleTime);
                double end = SignalTimingBar.MakeInRange(start + outputPhase.Yellow_time, 0, cycleTime, cycleTime);

                phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = start, End = end, Type = SignalTimingBarSegmentType.Yellow, Phase = outputPhase });
                phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = end, End = segment.Start, Type = SignalTimingBarSegmentType.Red, Phase = outputPhase, ShowStartLabel = false });

                // Previous segment red clearance 2 
                phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = previousSegmentFlashClearanceEndTime, End = start, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
            }
            else
            {
                double interGreen = outputPhase.Start_intergreen;
                double interGreenEndTime = outputPhase.Change_time + interGreen;

                // As for the first green, a zero intergreen adds no segment here.
                if (interGreen > 0)
                {
                    phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = outputPhase.Change_time % cycleTime, End = interGreenEndTime % cycleTime, Type = SignalTimingBarSegmentType.AveragedIntergreen, Phase = segment.Phase });

                    // Previous segment red clearance 2
                    phasePedestrianGreenBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = previousSegmentFlashClearanceEndTime, End = outputPhase.Change_time, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                }
            }
        }

        // The returned list is not in time order, so the bar is drawn from each segment's own
        // start and end.
        return phasePedestrianGreenBarSegments;
    }
}
