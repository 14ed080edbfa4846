/*
 * Builds a report section with one signal timing bar for each vehicle movement at the current
 * network site, plus an optional legend. Setting the site subscribes to signal-timing-output and
 * leg-order setting changes, and each of those changes rebuilds the timing table.
 * populateTimingTable collects green-period output records, groups them by origin, turn and
 * movement class, and orders the groups by the leg settings. For each group it builds segments
 * either from effective start and end times or from the sequence's phases with intergreens. Each
 * bar is laid out at double size and shown through a half-size Viewbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteMovTimingEffectiveFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteMovTimingEffectiveFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteMovTimingEffectiveFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the two settings subscriptions from the old site to the new one. Removing before
        /// adding keeps only one handler attached when one site replaces another, and a null new
        /// value leaves both events unsubscribed.
        /// </summary>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed
                    -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg order changes go to the same handler because populateTimingTable reads the
                // leg options when it orders the rows. These events refresh only the timing table,
                // not the legend.
                UserSettingsManager.Options_LegOrder_Changed
                    -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed
                += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed
                    += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// A new template fragment can change legend visibility, so the whole content, table and
        /// legend, is rebuilt, but only while a network is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Site output option changes rebuild only the timing table. The legend keeps its current
        /// state.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            populateTimingTable();
        }

        #region Events sinks

        void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            populateTimingTable();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        /// <summary>
        /// The table is rebuilt first. The legend flag then comes from the user template fragment
        /// when one is attached, and otherwise from the standard report settings with the ids
        /// shown.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            populateTimingTable();

            Boolean legendVisible;

            if (UserRepTemplateReportFragment != null)
                legendVisible = (Boolean)UserRepTemplateReportFragment.LegendVisible;
            else
                legendVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 112).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11202).LegendVisible;

            if (legendVisible)
            {
                // The legend's realistic flag is true only when the movement timing display option
                // is Realistic.
                ReportCommon.CreateSignalTimingLegend(tableLegend,
                    UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
            }
            else
            {
                // Clearing both columns and row groups empties a hidden legend, so an earlier
                // legend does not stay in the document.
                tableLegend.Columns.Clear();
                tableLegend.RowGroups.Clear();
            }
        }

        /// <summary>
        /// Rebuilds tableTimingDiagrams from scratch. It writes a heading row and a spacer row,
        /// then one row per ordered group that has a matching site movement and timing data. Rows
        /// go into a local row group that is attached to the table only at the end.
        /// </summary>
        private void populateTimingTable()
        {
            // Each bar is laid out at 1240 by 160 units, which is its 620 width doubled by the
            // scale factor. It is displayed in a 620 by 80 Viewbox and asks for a 2480 by 320 copy
            // source.
            const Double kImageScaleFactor = 2;
            Double barWidth = 1240, barHeight = 160;
            TableRowGroup rowGroup = new();

            // The table is cleared and given a single star column before the null checks. Without
            // output or a site it ends up with one column and no rows.
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            if (SiteOutput == null || NetworkSite == null)
            {
                tableTimingDiagrams.RowGroups.Clear();
                return;
            }

            // The cycle time and the 15 units of extra time go to the bar and to every segment, so
            // all segment times are measured against the same cycle.
            Double cycleTime = SiteOutput.CurrentOutputSequence.Cycle_time;
            Double extraTime = 15;

            TableRow row = new();

            // Signal state and cycle time

            Paragraph signalStateParagraph;

            // The heading text follows the display option: the effective-timing resource for
            // Effective, otherwise the displayed-timing resource. Both headings are bold and use
            // the site output paragraph style.
            if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
            {
                signalStateParagraph = new Paragraph(new Run(TryFindResource("reportMovementTimingEffectiveSignalTiming") as String));
                signalStateParagraph.FontWeight = FontWeights.Bold;
                signalStateParagraph.Style = GetSiteOutputOptionParaStyle();
            }
            else
            {
                signalStateParagraph = new Paragraph(
                    new Run(TryFindResource("reportMovementTimingDisplayedSignalTimingMovements") as String))
                {
                    FontWeight = FontWeights.Bold,
                    Style = GetSiteOutputOptionParaStyle()
                };
            }

            // The heading row is followed by an empty row that spaces it from the first bar.
            TableCell cell = createCell(signalStateParagraph);
            row.Cells.Add(cell);
            rowGroup.Rows.Add(row);
            rowGroup.Rows.Add(new TableRow());

            IEnumerable<Output_movement_vehicle_od_mc_gp> omvodmc_gps;

            // When MCForSignalTimingOutput is 0, only light vehicle records, plus records whose
            // Timing_data_type is 1, are kept. Any other value keeps the records of every movement
            // class.
            if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
            {
                omvodmc_gps = SiteOutput.Output_movement_vehicle_ods
                    .SelectMany(od => od.CurrentVersionOutputMovementVehicleODMCs)
                    .SelectMany(odmc => odmc.Output_movement_vehicle_od_mc_gps
                        .Where(mc_gp => mc_gp.Output_movement_vehicle_od_mc.MC_class == (Int32)enumSIMovementClasses.LightVehicles
                                        || mc_gp.Timing_data_type == 1));
            }
            else
            {
                omvodmc_gps = SiteOutput.Output_movement_vehicle_ods
                    .SelectMany(od => od.CurrentVersionOutputMovementVehicleODMCs)
                    .SelectMany(odmc => odmc.Output_movement_vehicle_od_mc_gps);
            }

            // Records are grouped by origin, local destination as a turn, and movement class,
            // using OriginDesignationComparer for key equality. Each group becomes at most one bar
            // row and may hold several green periods.
            IEnumerable<IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp>> phaseGroups
                = omvodmc_gps.GroupBy(mc_gp => new OriginDesignation(
                        mc_gp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin,
                        (enumSILocalTurnsWithDriveRule)mc_gp.Output_movement_vehicle_od_mc
                                    .LocalDestinationForSorting,
                        (enumSIMovementClasses)mc_gp.Output_movement_vehicle_od_mc.MC_class),
                    new OriginDesignationComparer());

            // In the keys below, (origin - firstLeg + 8) % 8 gives each leg its position counted
            // from the starting leg. For example, with firstLeg 2, origin 2 gives 0 and origin 1
            // gives 7. The +7 variant gives the starting leg 7, so a descending sort starts there
            // and runs backwards: 2, 1, 0, 7, …
            enumSILegOrientations firstLeg = UserSettingsManager.Options_Interface.StartingLegInReports;
            Int32 legOrder = UserSettingsManager.Options_Interface.LegOrderInReports;

            if (UserSettingsManager.Options_Interface.PairLegsTogetherInReports == true)
            {
                if (legOrder == 1)
                {
                    // With an opposite leg, the key is the larger of the leg's own position and
                    // the position of origin + 4, so opposite legs share a key. For example, with
                    // firstLeg 0, origins 2 and 6 both get max(1, 5) = 5. The own position then
                    // orders the pair, and the turn orders rows within a leg.
                    phaseGroups = phaseGroups
                        .OrderByDescending(g => SiteOutput.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null
                            ? Math.Max(((Int32)g.Key.Origin + 4 - (Int32)firstLeg + 7) % 8, ((Int32)g.Key.Origin - (Int32)firstLeg + 7) % 8)
                            : ((Int32)g.Key.Origin - (Int32)firstLeg + 7) % 8)
                        .ThenByDescending(g => ((Int32)g.Key.Origin - (Int32)firstLeg + 7) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }
                else
                {
                    // The ascending pairing uses the smaller of the two positions. For example,
                    // with firstLeg 0, origin 6 gives min(2, 6) = 2 and origin 2 gives min(6, 2) =
                    // 2. Both sort together, origin 2 first by its own position, then by turn
                    // designation.
                    phaseGroups = phaseGroups
                        .OrderBy(g => SiteOutput.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null
                            ? Math.Min(((Int32)g.Key.Origin + 4 - (Int32)firstLeg + 8) % 8, ((Int32)g.Key.Origin - (Int32)firstLeg + 8) % 8)
                            : ((Int32)g.Key.Origin - (Int32)firstLeg + 8) % 8)
                        .ThenBy(g => ((Int32)g.Key.Origin - (Int32)firstLeg + 8) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }
            }
            else
            {
                // Without pairing, rows follow each leg's position alone, descending when legOrder
                // is 1 and ascending otherwise, with turns ordered within each leg.
                if (legOrder == 1)
                {
                    phaseGroups = phaseGroups
                        .OrderByDescending(g => ((Int32)g.Key.Origin - (Int32)firstLeg + 7) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }
                else
                {
                    phaseGroups = phaseGroups
                        .OrderBy(g => ((Int32)g.Key.Origin - (Int32)firstLeg + 8) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }
            }

            // Each group yields a row only if it has timing data and a matching site movement.
            foreach (IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup in phaseGroups)
            {
                // A group whose single record has zero effective start, effective end, start loss
                // and end gain has no timing to draw and is skipped.
                if (phaseGroup.Count() == 1 && phaseGroup.First().End_gain == 0 &&
                    phaseGroup.First().Eff_end_time == 0 && phaseGroup.First().Start_loss == 0 &&
                    phaseGroup.First().Eff_start_time == 0)
                    continue;

                OriginDesignation originDesignation = phaseGroup.Key;

                // The group key maps back to a site movement by origin and by local destination
                // equal to the turn designation modulo 8. SingleOrDefault returns null when
                // nothing matches.
                Movement_vehicle_od movement = NetworkSite.Site.SortedExistingMovVehODs
                    .Where(m => m.Origin == originDesignation.Origin
                                && (Int32)m.LocalDestination == (Int32)originDesignation.TurnDesignation % 8)
                    .SingleOrDefault();

                if (movement == null)
                    continue;

                Boolean transparentIntergreen = false;
                // The effective control type is read from the output record with the movement's
                // origin and destination and the group's movement class. It selects the continuous
                // case in both segment builders and sets the transparent intergreen flag.
                enumSIMovementControlTypes controlType = (enumSIMovementControlTypes)SiteOutput.Output_movement_vehicle_ods
                    .FirstOrDefault(od => od.Origin == movement.Origin && od.Destination == movement.Destination)
                    .CurrentVersionOutputMovementVehicleODMCs
                    .FirstOrDefault(m => m.MC_class == (Int32)phaseGroup.Key.MovementClass)
                    .Effective_control;

                List<SignalTimingBarSegment> segments;

                if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                {
                    segments = GetEffectivePhaseSegments(cycleTime, extraTime, phaseGroup, controlType);
                }
                else
                {
                    List<Output_phase> phases = SiteOutput.CurrentOutputSequence.SortedOutputPhases
                        .Where(op => op.Phase != null)
                        .ToList();

                    // Only SignalizedExceptProtectedFRT and Permitted movements draw a transparent
                    // intergreen, and only in displayed mode. In effective mode the flag stays
                    // false.
                    transparentIntergreen = controlType == enumSIMovementControlTypes.SignalizedExceptProtectedFRT
                                            || controlType == enumSIMovementControlTypes.Permitted;
                    segments = GetDisplayedBarSegments(cycleTime, extraTime, phases, phaseGroup.Key.MovementClass,
                        movement, controlType);
                }

                row = new TableRow();

                String title = movement.Display_od_id + " (" + phaseGroup.Key.Origin + " " 
                    + phaseGroup.Key.TurnDesignation + ")";

                // The movement class name is appended for classes other than light vehicles, or
                // for every class when MCForSignalTimingOutput is 1.
                if (phaseGroup.Key.MovementClass != enumSIMovementClasses.LightVehicles
                    || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                    title += " " + NetworkSite.Site.IncludedMovementClasses.Single(mc => mc.MC_class == (Int32)phaseGroup.Key.MovementClass).Name_ForDisplay;

                SignalTimingBar signalTimingBar = new SignalTimingBar
                {
                    ShowCycleTime = false,
                    Title = title,
                    CycleTime = cycleTime,
                    TransparentIntergreen = transparentIntergreen,
                    ExtraTime = extraTime,
                    Segments = segments,
                    Width = 620
                };
                // A scale of 2 on a 620-wide bar makes its layout 1240 wide, matching barWidth.
                signalTimingBar.LayoutTransform = new ScaleTransform(kImageScaleFactor, kImageScaleFactor);
                // Measure, Arrange and UpdateLayout run here because the bar is not yet in a
                // visual tree, so its size is fixed at 1240 by 160 before it is placed in the
                // Viewbox.
                signalTimingBar.Measure(new Size(barWidth, barHeight));
                signalTimingBar.Arrange(new Rect(0, 0, barWidth, barHeight));
                signalTimingBar.UpdateLayout();

                // The Viewbox is half of the laid-out size, 620 by 80, so the doubled bar is drawn
                // at its intended size.
                Viewbox viewbox = new Viewbox
                {
                    Width = barWidth / kImageScaleFactor,
                    Height = barHeight / kImageScaleFactor,
                    Margin = new Thickness(5, 0, 0, 0)
                };
                viewbox.Child = signalTimingBar;

                // The copy source asks for twice the laid-out size, 2480 by 320.
                BitmappableInlineUIContainer container = new BitmappableInlineUIContainer(viewbox)
                {
                    PreferredCopySourceWidth = barWidth * kImageScaleFactor,
                    PreferredCopySourceHeight = barHeight * kImageScaleFactor
                };

                cell = createCell(new Paragraph(container));
                cell.BorderThickness = new Thickness(0);
                row.Cells.Add(cell);
                rowGroup.Rows.Add(row);
            }

            // The group is added once, after all rows, so a thrown exception leaves the table with
            // only its column.
            tableTimingDiagrams.RowGroups.Add(rowGroup);
        }

        private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
        {
            foreach (Inline inline in inlines)
            {
                Inline clone = null;

                if (inline is Run run)
                {
                    clone = new Run(run.Text);
                }
                else if (inline is Span span)
                {
                    Span spanClone = (Span)Activator.CreateInstance(inline.GetType());

                    foreach (Inline child in CloneInlines(span.Inlines))
                        spanClone.Inlines.Add(child);

                    clone = spanClone;
                }

                if (clone != null)
                    yield return clone;
            }
        }

        /// <summary>
        /// Builds effective-mode segments. Each record in the group gives one green segment from
        /// its effective start to its effective end. Red segments fill the gaps, including the gap
        /// that wraps past the cycle end. Greens come back sorted by start, and the added reds
        /// follow them at the end of the list.
        /// </summary>
        private List<SignalTimingBarSegment>
    GetEffectivePhaseSegments(double cycleTime, double extraTime,
        IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup,
        enumSIMovementControlTypes controlType)
        {
            // A continuous movement is green for the whole cycle, from 0 to cycleTime, with
            // PhaseTime equal to the cycle.
            if (controlType == enumSIMovementControlTypes.Continuous)
            {
                return new List<SignalTimingBarSegment>
                {
                    new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = 0,
                        End = cycleTime,
                        PhaseTime = cycleTime,
                        Type = SignalTimingBarSegmentType.Green,
                    }
                };
            }

            List<SignalTimingBarSegment> segments
                = phaseGroup
                    .Select(p =>
                                new SignalTimingBarSegment(cycleTime, extraTime)
                                {
                                    Start = p.Eff_start_time,
                                    End = p.Eff_end_time,
                                    Type = SignalTimingBarSegmentType.Green
                                })
                    .OrderBy(s => s.Start)
                    .ToList();

            Int32 segmentCount = segments.Count;

            // With no records there are no greens and no gaps to fill, so the empty list is
            // returned.
            if (segmentCount <= 0)
                return segments;

            // This tests whether the last green wraps exactly onto the first. For example, in a 90
            // cycle with greens 10–40 and 50–80, 80 - 90 = -10 differs from 10, so a red is added
            // from the last green's end, brought into 0 to cycleTime, back round to 10.
            if (segments.Last().End - cycleTime != segments.First().Start)
            {
                Double lastEnd = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
                Double firstStart = segments.First().Start;

                if (lastEnd != firstStart)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = lastEnd % cycleTime,
                        End = firstStart,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            // The loop stops at segmentCount, taken before the wrap red was appended, so it
            // compares only the sorted greens. For the example above it adds red 40–50.
            for (Int32 s = 1; s < segmentCount; s++)
            {
                SignalTimingBarSegment segment = segments[s - 1];
                SignalTimingBarSegment nextSegment = segments[s];

                if (segment.End != nextSegment.Start)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = segment.End,
                        End = nextSegment.Start,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            return segments;
        }

        /// <summary>
        /// Builds displayed-mode segments from the sequence's phases. Each phase gives a green or
        /// red segment. Greens in the same critical green period are joined, as are neighbouring
        /// reds, across the cycle wrap too. Yellow, all-red or averaged intergreen segments are
        /// then added, and reds that do not follow a yellow are joined. The result is sorted by
        /// start except where a wrap join has extended the last segment.
        /// </summary>
        private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, double extraTime,
            IEnumerable<Output_phase> phases, enumSIMovementClasses movClass, Movement_vehicle_od movement,
            enumSIMovementControlTypes controlType)
        {
            if (controlType == enumSIMovementControlTypes.Continuous)
            {
                return new List<SignalTimingBarSegment>
                {
                    new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = 0,
                        End = cycleTime,
                        PhaseTime = cycleTime,
                        Type = SignalTimingBarSegmentType.Green,
                    }
                };
            }

            // These are the critical green periods for this movement and class.
            // PhasesInSameGreenPeriod uses them to decide which adjacent green phases form one bar
            // segment.
            List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods =
                SiteOutput.GetOutputCriticalMovODMCgps_byODMC(movement.Origin, movement.Destination, (Int32)movClass);
            Output_movement_vehicle_od outputOD = SiteOutput.Output_movement_vehicle_ods
                .FirstOrDefault(m => m.Origin == movement.Origin && m.Destination == movement.Destination);
            Output_movement_vehicle_od_mc outputODMC = outputOD?.CurrentVersionOutputMovementVehicleODMCs
                .FirstOrDefault(m => m.MC_class == (Int32)movClass);
            // If no output record exists for this class, no phase is running, so every phase
            // segment becomes red.
            List<Output_phase> runningOnOutputPhases = outputODMC == null
                ? new List<Output_phase>()
                : outputODMC.RunningOnOutputPhases;

            // Phase green times are taken modulo the cycle so they sort within one cycle. A
            // segment is green only when its phase is one the movement runs on, and each segment
            // keeps its phase for the intergreen step.
            List<SignalTimingBarSegment> phaseSegments = phases
                .Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = p.Green_start % cycleTime,
                    End = p.Green_end % cycleTime,
                    PhaseTime = p.Displayed_green_time,
                    Type = runningOnOutputPhases.Any(o => o == p)
                        ? SignalTimingBarSegmentType.Green
                        : SignalTimingBarSegmentType.Red,
                    Phase = p
                })
                .OrderBy(s => s.Start)
                .ToList();

            // join phases that run in the same green period
            for (Int32 s = 1; s < phaseSegments.Count; s++)
            {
                SignalTimingBarSegment segment = phaseSegments[s - 1];
                SignalTimingBarSegment nextSegment = phaseSegments[s];

                // When two greens are joined, the earlier segment keeps its own phase, so the next
                // test spans from that phase's green start to the following phase's green end. The
                // s-- step re-tests the widened segment against its new neighbour.
                if (PhasesInSameGreenPeriod(segment, nextSegment, odmcGreenPeriods))
                {
                    segment.End = nextSegment.End;
                    phaseSegments.Remove(nextSegment);
                    s--;
                }
            }

            SignalTimingBarSegment firstSegment = phaseSegments.First();
            SignalTimingBarSegment lastSegment = phaseSegments.Last();

            // The last and first greens can belong to one period that crosses the cycle end. The
            // last is then extended to the first's end and the first is removed.
            if (phaseSegments.Count > 1 && PhasesInSameGreenPeriod(lastSegment, firstSegment, odmcGreenPeriods))
            {
                lastSegment.End = firstSegment.End;
                phaseSegments.Remove(firstSegment);
            }

            // join consecutive red periods
            for (Int32 s = 1; s < phaseSegments.Count; s++)
            {
                SignalTimingBarSegment segment = phaseSegments[s - 1];
                SignalTimingBarSegment nextSegment = phaseSegments[s];

                if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red)
                {
                    segment.End = nextSegment.End;
                    phaseSegments.Remove(nextSegment);
                    s--;
                }
            }

            firstSegment = phaseSegments.First();
            lastSegment = phaseSegments.Last();

            // Reds on both sides of the cycle end are joined into the last segment in the same
            // way.
            if (phaseSegments.Count > 1 && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Type == SignalTimingBarSegmentType.Red)
            {
                lastSegment.End = firstSegment.End;
                phaseSegments.Remove(firstSegment);
            }

            // segments is a sorted copy that shares the same segment objects, so changes
            // AddInterGreenSegments makes through phaseSegments also show up in segments.
            List<SignalTimingBarSegment> segments = phaseSegments.OrderBy(s => s.Start).ToList();
            Int32 phaseSegmentCount = phaseSegments.Count;

            if (phaseSegmentCount > 0)
            {
                // The wrap check works as in effective mode. When the last segment does not run
                // exactly onto the first, intergreen segments are added between them.
                if (phaseSegments.Last().End - cycleTime != phaseSegments.First().Start)
                {
                    SignalTimingBarSegment segment = phaseSegments.Last();
                    SignalTimingBarSegment nextSegment = phaseSegments.First();
                    // The phase used for yellow and all-red times is the output phase listed just
                    // before the one whose phase name matches the segment's phase. When the match
                    // is the first listed phase, the last listed phase is used.
                    Output_phase nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases
                        .Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name)
                        .LastOrDefault();

                    if (nextOutputPhase == null)
                        nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    segments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }

                // Intergreens are added between each pair of neighbouring phase segments, using
                // the count taken before any additions.
                for (Int32 s = 1; s < phaseSegmentCount; s++)
                {
                    SignalTimingBarSegment segment = phaseSegments[s - 1];
                    SignalTimingBarSegment nextSegment = phaseSegments[s];
                    Output_phase nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases
                        .Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name)
                        .LastOrDefault();

                    if (nextOutputPhase == null)
                        nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    segments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }
            }

            // The segments are re-sorted because intergreen segments were appended and
            // AddInterGreenSegments may move segment starts.
            segments = segments.OrderBy(s => s.Start).ToList();

            // Each segment is marked when it is red and directly follows a yellow, so the all-red
            // after a yellow is not joined with the red that comes next.
            Dictionary<SignalTimingBarSegment, Boolean> redAfterYellow = new();

            for (Int32 s = 1; s < segments.Count; s++)
            {
                SignalTimingBarSegment segment = segments[s - 1];
                SignalTimingBarSegment nextSegment = segments[s];

                redAfterYellow[nextSegment] = segment.Type == SignalTimingBarSegmentType.Yellow
                                              && nextSegment.Type == SignalTimingBarSegmentType.Red;
            }

            // The first segment's mark is set against lastSegment, which at this point still holds
            // the last of phaseSegments.
            firstSegment = segments.First();
            redAfterYellow[firstSegment] = lastSegment.Type == SignalTimingBarSegmentType.Yellow
                                           && firstSegment.Type == SignalTimingBarSegmentType.Red;

            // join consecutive red periods that do not follow a yellow
            for (Int32 s = 1; s < segments.Count; s++)
            {
                SignalTimingBarSegment segment = segments[s - 1];
                SignalTimingBarSegment nextSegment = segments[s];

                // A red that follows a yellow is never the one extended, which keeps the all-red
                // period as its own segment.
                if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red
                    && !redAfterYellow[segment])
                {
                    segment.End = nextSegment.End;
                    segments.Remove(nextSegment);
                    s--;
                }
            }

            firstSegment = segments.First();
            lastSegment = segments.Last();

            // A red at the cycle end is joined with a red at the start, unless the end red follows
            // a yellow.
            if (lastSegment.Type == SignalTimingBarSegmentType.Red && firstSegment.Type == SignalTimingBarSegmentType.Red
                && !redAfterYellow[lastSegment])
            {
                lastSegment.End = firstSegment.End;
                segments.Remove(firstSegment);
            }

            return segments;
        }

        /// <summary>
        /// Returns true only when both segments are green and the span from the first phase's green
        /// start to the second phase's green end fits one critical green period. Each bound is
        /// allowed a 1e-05 tolerance.
        /// </summary>
        private bool PhasesInSameGreenPeriod(SignalTimingBarSegment firstSegment, SignalTimingBarSegment secondSegment,
            List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods)
        {
            if (firstSegment.Type != SignalTimingBarSegmentType.Green || secondSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            foreach (Output_movement_vehicle_od_mc_gp greenPeriod in odmcGreenPeriods)
            {
                // For a period that does not cross the cycle end, the span must not wrap and must
                // lie inside the period. For example, period 20–60 and span 25–55 returns true.
                if (greenPeriod.Displayed_start_time < greenPeriod.Displayed_end_time)
                {
                    if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end
                        && firstSegment.Phase.Green_start >= greenPeriod.Displayed_start_time - 1e-05f
                        && secondSegment.Phase.Green_end <= greenPeriod.Displayed_end_time + 1e-05f)
                        return true;
                }
                else if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end)
                {
                    // For a period that crosses the cycle end, such as 80 to 20 in a 90 cycle, a
                    // non-wrapping span such as 82–88 passes if either bound falls within the
                    // period. In this example 82 ≥ 80 is enough.
                    if (firstSegment.Phase.Green_start >= greenPeriod.Displayed_start_time - 1e-05f
                        || secondSegment.Phase.Green_end <= greenPeriod.Displayed_end_time + 1e-05f)
                        return true;
                }
                else if (firstSegment.Phase.Green_start >= greenPeriod.Displayed_start_time - 1e-05f
                         && secondSegment.Phase.Green_end <= greenPeriod.Displayed_end_time + 1e-05f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns intergreen segments for the change from segment to nextSegment and may move
        /// segment itself. Yellow and all-red times come from nextOutputPhase. Change time and
        /// start intergreen come from segment's phase.
        /// </summary>
        private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment,
            SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
        {
            Double allRedTime = nextOutputPhase.Phase.All_red_time;
            Double displayedGreenTime = segment.Phase.Displayed_green_time;
            Double yellowTime = nextOutputPhase.Phase.Yellow_time;
            Double changeTime = segment.Phase.Change_time;
            Double nextChangeTime = nextSegment.Phase.Change_time;

            // A zero change time on the next phase is replaced by the cycle time before it is used
            // as the end of segment.
            if (nextChangeTime == 0)
                nextChangeTime = cycleTime;

            List<SignalTimingBarSegment> segments = new List<SignalTimingBarSegment>();

            // When yellow plus all-red differs from the phase's start intergreen, one averaged
            // intergreen is drawn instead and segment is left unchanged. For example, yellow 3,
            // all-red 2, intergreen 6 and change 40 give an averaged segment from 40 to 46.
            if (yellowTime + allRedTime != segment.Phase.Start_intergreen)
            {
                Double interGreen = segment.Phase.Start_intergreen;
                Double interGreenEnd = changeTime + interGreen;

                if (interGreen > 0)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = changeTime % cycleTime,
                        End = interGreenEnd % cycleTime,
                        Type = SignalTimingBarSegmentType.AveragedIntergreen,
                        Phase = segment.Phase
                    });
                }

                return segments;
            }

            // When they agree, yellow runs from the change time and all-red follows. For example,
            // change 40, yellow 3 and all-red 2 give yellow 40–43 and red 43–45.
            Double yellowStart = changeTime;
            Double yellowEnd = yellowStart + yellowTime;
            Double allRedEnd = yellowEnd + allRedTime;

            // segment is moved to start where all-red ends and to end at the next phase's change
            // time. Both are taken modulo the cycle.
            segment.Start = allRedEnd % cycleTime;
            segment.End = nextChangeTime % cycleTime;

            if (yellowTime > 0)
            {
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = yellowStart % cycleTime,
                    End = yellowEnd % cycleTime,
                    Type = SignalTimingBarSegmentType.Yellow,
                    Phase = segment.Phase
                });
            }

            if (allRedTime > 0)
            {
                // The all-red segment hides its start label, because its start is the same time as
                // the yellow's end.
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    ShowStartLabel = false,
                    Start = yellowEnd % cycleTime,
                    End = allRedEnd % cycleTime,
                    Type = SignalTimingBarSegmentType.Red,
                    Phase = segment.Phase
                });
            }

            // When segment has no displayed green and the next phase has zero phase time, both
            // titles move onto the next segment and segment's title is cleared.
            if (displayedGreenTime == 0 && nextSegment.Phase.Phase_time == 0)
            {
                nextSegment.Title = segment.Title + " " + nextSegment.Title;
                segment.Title = "";
            }

            return segments;
        }

    }
}
