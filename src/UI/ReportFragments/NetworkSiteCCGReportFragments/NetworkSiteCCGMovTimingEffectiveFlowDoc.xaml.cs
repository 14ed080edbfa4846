/*
 * Builds a flow-document report that draws one signal timing bar for each origin, turn and
 * movement class at every site of the network CCG, with a legend table under it.
 * CreateDocumentContent is the single rebuild entry point. It runs when the report template
 * fragment changes, or when the settings events subscribed in NetworkCCGPropertyChanged fire.
 * populateTimingTable groups each site's output green periods, orders them by leg, and gets
 * coloured segments from GetEffectivePhaseSegments or GetDisplayedBarSegments, depending on the
 * timing display option. GetDisplayedBarSegments uses PhasesInSameGreenPeriod to merge phases and
 * AddInterGreenSegments to insert yellow, all-red or averaged intergreen pieces.
 */
using AlroVex.SI.Data;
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

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGMovTimingEffectiveFlowDoc : Controls.BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// The tables stay empty until a network CCG is set and CreateDocumentContent fills them.
        /// </summary>
        public NetworkSiteCCGMovTimingEffectiveFlowDoc()
        {
            InitializeComponent();
        }

        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Handlers are detached from the old value before the base call and attached for the
            // new value after it. Swapping one network CCG for another therefore does not stack a
            // second subscription. Without the removal, each change would add another handler and
            // rebuild the document once more per event.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;
            }

            base.NetworkCCGPropertyChanged(args);

            // Leg order changes share the rebuild handler with signal timing output changes, since
            // both alter the order or content of the bars.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // A template change rebuilds only when a network is present; CreateDocumentContent
            // also checks NetworkCCG and its output itself.
            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Both settings handlers rebuild the whole document; there is no partial update.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Nothing is redrawn until both the network CCG and its network output exist, so the
            // tables keep whatever they last held.
            if (NetworkCCG == null)
                return;

            if (NetworkCCG.Network.NetworkOutput == null)
                return;

            // The timing table is rebuilt first and does not depend on the legend choice below.
            populateTimingTable();

            // The legend switch comes from the user template fragment when one is attached.
            // Otherwise it falls back to the standard report settings entry with report ID 112 and
            // fragment ID 11202. Whether the Realistic display option is active is passed on to
            // the legend builder.
            if (UserRepTemplateReportFragment != null)
            {
                bool? legendVisible = UserRepTemplateReportFragment.LegendVisible;

                if ((bool)legendVisible)
                {
                    ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
                }
                else
                {
                    // Clearing both columns and row groups removes a previously drawn legend.
                    tableLegend.Columns.Clear();
                    tableLegend.RowGroups.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 112)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11202).LegendVisible)
            {
                ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
            }
            else
            {
                tableLegend.Columns.Clear();
                tableLegend.RowGroups.Clear();
            }
        }

        //***********************************************************************
        private void populateTimingTable()
        {
            // Set sizing for bitmap output
            const double bitmapWidth = 1240, bitmapHeight = 160;
            // The bar is laid out at the bitmap width divided by this factor and then scaled up by
            // it. With 1240 by 160, the Viewbox in the document is 620 by 80, and the copy source
            // is requested at 2480 by 320.
            const double bitmapScaleFactor = 2;

            // Define cycle time table
            var tableRowGroup = new TableRowGroup();

            // Attributes of canvas table
            tableTimingDiagrams.Columns.Clear();
            // Old rows and columns are removed, so each rebuild starts from an empty table with a
            // single star-sized column.
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn() { Width = new GridLength(1.0, GridUnitType.Star) });

            // Create rows for displayed canvases
            var row = new TableRow();
            TableCell titleCell;
            // The title text follows the same effective-or-displayed choice that later picks the
            // segment builder for each bar.
            if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
            {
                titleCell = createCell(new Paragraph(new Run((string)TryFindResource("reportMovementTimingEffectiveSignalTimingCCG")))
                {
                    FontWeight = FontWeights.Bold,
                    Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style
                });
            }
            else
            {
                titleCell = createCell(new Paragraph(new Run((string)TryFindResource("reportMovementTimingDisplayedSignalTimingCCGMovements")))
                {
                    FontWeight = FontWeights.Bold,
                    Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style
                });
            }
            row.Cells.Add(titleCell);
            tableRowGroup.Rows.Add(row);

            // Sites are visited in SortedNetworkSites order; a site without an output set gets no
            // header row and no bars.
            foreach (var ns in NetworkCCG.SortedNetworkSites)
            {
                if (ns.SiteOutputset == null) continue;

                // The current output sequence's cycle time sets the bar length. extraTime is
                // passed unchanged to every segment and to the bar.
                var lastCycleTime = ns.SiteOutputset.CurrentOutputSequence.Cycle_time;
                const double extraTime = 15;

                //Add new row
                row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                var cell = createCell(new Paragraph(new Run("Site: " + ns.Site.Intersectionid + " [" + ns.Name + "]") { FontWeight = FontWeights.Bold }));
                cell.Padding = new Thickness(5, 5, 0, 5);
                row.Cells.Add(cell);
                tableRowGroup.Rows.Add(row);
                // The empty row acts as a spacer after the site header.
                tableRowGroup.Rows.Add(new TableRow());

                // This starts from every green-period record of every current movement class of
                // the site's output movements.
                var movsToDisplay = ns.SiteOutputset.Output_movement_vehicle_ods.SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs)
                    .SelectMany(od => od.Output_movement_vehicle_od_mc_gps);

                // When the option is 0, only records whose movement class is 1 or whose timing
                // data type is 1 are kept; any other value keeps all records.
                if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                    movsToDisplay = ns.SiteOutputset.Output_movement_vehicle_ods.SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs)
                    .SelectMany(od => od.Output_movement_vehicle_od_mc_gps
                        .Where(mc_gp => mc_gp.Output_movement_vehicle_od_mc.MC_class == 1 || mc_gp.Timing_data_type == 1));

                // Records are grouped by origin, turn designation and movement class, with
                // OriginDesignationComparer deciding key equality, so each group yields at most
                // one bar.
                var phaseGroups = movsToDisplay.GroupBy(s => new OriginDesignation(s.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin,
                        (enumSILocalTurnsWithDriveRule)s.Output_movement_vehicle_od_mc.LocalDestinationForSorting,
                        (enumSIMovementClasses)s.Output_movement_vehicle_od_mc.MC_class), new OriginDesignationComparer());

                // Sort keys are leg offsets from the starting leg, taken modulo 8. With firstLeg
                // 2, the ascending key of origin 2 is (2-2+8)%8 = 0 and of origin 1 is 7, so the
                // list starts at the starting leg and goes upward. The descending variant adds 7,
                // giving the starting leg 7, the top value, so it still comes first and the rest
                // follow downward.
                var firstLeg = UserSettingsManager.Options_Interface.StartingLegInReports;
                var legOrder = UserSettingsManager.Options_Interface.LegOrderInReports;

                IEnumerable<IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp>> sortedPhaseGroups;
                // With pairing on, a leg that has an opposite leg is keyed by the smaller of its
                // own offset and the offset of origin+4 (the larger one in descending order). A
                // leg and its opposite therefore share a key and sit together, and the second key
                // then orders the two. Example, firstLeg 0 ascending: origins 2 and 6 both get
                // min(2, 6) = 2, and origin 2 comes before 6.
                if (UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                {
                    if (legOrder == 1)
                    {
                        sortedPhaseGroups = phaseGroups
                            .OrderByDescending(g => ns.SiteOutputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg == null
                                ? ((int)g.Key.Origin - (int)firstLeg + 7) % 8
                                : Math.Max(((int)g.Key.Origin + 4 - (int)firstLeg + 7) % 8, ((int)g.Key.Origin - (int)firstLeg + 7) % 8))
                            .ThenByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
                            .ThenBy(g => g.Key.TurnDesignation);
                    }
                    else
                    {
                        sortedPhaseGroups = phaseGroups
                            .OrderBy(g => ns.SiteOutputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg == null
                                ? ((int)g.Key.Origin - (int)firstLeg + 8) % 8
                                : Math.Min(((int)g.Key.Origin + 4 - (int)firstLeg + 8) % 8, ((int)g.Key.Origin - (int)firstLeg + 8) % 8))
                            .ThenBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
                            .ThenBy(g => g.Key.TurnDesignation);
                    }
                }
                else if (legOrder == 1)
                {
                    // Without pairing, groups are ordered only by leg offset and then by turn
                    // designation.
                    sortedPhaseGroups = phaseGroups
                        .OrderByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }
                else
                {
                    sortedPhaseGroups = phaseGroups
                        .OrderBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }

                // Only groups with exactly one record are tested for missing timing. That record
                // must have zero start loss, end gain, effective start and effective end for the
                // group to be skipped.
                foreach (var phaseGroup in sortedPhaseGroups)
                {
                    // Skip groups without any timing
                    if (phaseGroup.Count() == 1 && phaseGroup.First().End_gain == 0 && phaseGroup.First().Eff_end_time == 0
                        && phaseGroup.First().Start_loss == 0 && phaseGroup.First().Eff_start_time == 0)
                        continue;

                    // The site movement must match the origin, and its local destination must
                    // equal the turn designation reduced modulo 8. SingleOrDefault yields null
                    // when nothing matches, and the group is then dropped.
                    var movement = ns.Site.SortedExistingMovVehODs.Where(m => m.Origin == phaseGroup.Key.Origin && (int)m.LocalDestination == (int)phaseGroup.Key.TurnDesignation % 8).SingleOrDefault();
                    if (movement == null) continue;

                    var transparentIntergreen = false;
                    // The control type comes from the output movement with the same origin and
                    // destination, for the group's movement class. NotSignalled makes either
                    // segment builder return a single green segment over the whole cycle.
                    var controlType = (enumSIMovementControlTypes)ns.SiteOutputset.Output_movement_vehicle_ods.FirstOrDefault(od => od.Origin == movement.Origin && od.Destination == movement.Destination).CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == (int)phaseGroup.Key.MovementClass).Effective_control;

                    List<SignalTimingBarSegment> barSegments;
                    // Effective mode draws greens from effective times and fills the gaps with
                    // red. Displayed mode builds the bar from sequence phases that have a Phase,
                    // with intergreens; only this mode can draw intergreens transparent, for
                    // Signalised and SignalisedOpposed control.
                    if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                    {
                        barSegments = GetEffectivePhaseSegments(lastCycleTime, extraTime, phaseGroup, controlType);
                    }
                    else
                    {
                        var phases = ns.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(op => op.Phase != null).ToList();
                        transparentIntergreen = controlType == enumSIMovementControlTypes.SignalisedOpposed || controlType == enumSIMovementControlTypes.Signalised;
                        barSegments = GetDisplayedBarSegments(ns, lastCycleTime, extraTime, phases, phaseGroup.Key.MovementClass, movement, controlType);
                    }

                    row = new TableRow();
                    var title = movement.Display_od_id + " (" + phaseGroup.Key.Origin.ToString() + " " + phaseGroup.Key.TurnDesignation.ToString() + ")";
                    // The class name is appended for any class other than light vehicles, and for
                    // every class when the option equals 1. Single requires the class to appear
                    // exactly once among the site's included classes.
                    if (phaseGroup.Key.MovementClass != enumSIMovementClasses.LightVehicles || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                        title = title + " " + ns.Site.IncludedMovementClasses.Single(mc => mc.MC_class == (int)phaseGroup.Key.MovementClass).Name_ForDisplay;

                    // Make colour bar
                    var signalTimingBar = new SignalTimingBar
                    {
                        ShowCycleTime = false,
                        Title = title,
                        CycleTime = lastCycleTime,
                        TransparentIntergreen = transparentIntergreen,
                        ExtraTime = extraTime,
                        Segments = barSegments,
                        Width = bitmapWidth / bitmapScaleFactor
                    };

                    // The bar is scaled, then measured, arranged and laid out at the full bitmap
                    // size before it goes into the Viewbox, which fits it into 620 by 80 in the
                    // document.
                    signalTimingBar.LayoutTransform = new ScaleTransform(bitmapScaleFactor, bitmapScaleFactor);
                    signalTimingBar.Measure(new Size(bitmapWidth, bitmapHeight));
                    signalTimingBar.Arrange(new Rect(0, 0, bitmapWidth, bitmapHeight));
                    signalTimingBar.UpdateLayout();

                    var viewBorder = new Viewbox
                    {
                        Width = bitmapWidth / bitmapScaleFactor,
                        Height = bitmapHeight / bitmapScaleFactor,
                        Margin = new Thickness(5, 0, 0, 0)
                    };
                    viewBorder.Child = signalTimingBar;

                    var visual = new BitmappableInlineUIContainer(viewBorder)
                    {
                        PreferredCopySourceWidth = bitmapWidth * bitmapScaleFactor,
                        PreferredCopySourceHeight = bitmapHeight * bitmapScaleFactor
                    };

                    var cell2 = createCell(new Paragraph(visual));
                    cell2.BorderThickness = new Thickness(0);
                    row.Cells.Add(cell2);
                    tableRowGroup.Rows.Add(row);
                }
            }

            // All header and bar rows go into the table as one row group after every site has been
            // processed.
            tableTimingDiagrams.RowGroups.Add(tableRowGroup);
        }

        //**********************************************************************
        private List<SignalTimingBarSegment> GetDisplayedBarSegments(NetworkSite nwSite, double cycleTime, double extraTime, IEnumerable<Output_phase> phases, enumSIMovementClasses movClass, Movement_vehicle_od movement, enumSIMovementControlTypes controlType)
        {
            // Movement runs for the whole cycle
            if (controlType == enumSIMovementControlTypes.NotSignalled)
            {
                return new List<SignalTimingBarSegment> { new SignalTimingBarSegment(cycleTime, extraTime) { Start = 0, End = cycleTime, PhaseTime = cycleTime, Type = SignalTimingBarSegmentType.Green } };
            }

            // These are the critical green periods for this origin, destination and class; they
            // decide which neighbouring green phases count as one green period.
            var movODs = nwSite.SiteOutputset.GetOutputCriticalMovODMCgps_byODMC(movement.Origin, movement.Destination, (int)movClass);
            var outputMovement = nwSite.SiteOutputset.Output_movement_vehicle_ods.FirstOrDefault(m => m.Origin == movement.Origin && m.Destination == movement.Destination);
            var outputMovementClass = outputMovement != null ? outputMovement.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == (int)movClass) : null;
            // If no output movement or class record exists, the movement runs on no phase and
            // every phase segment below becomes red.
            var runningOnOutputPhases = outputMovementClass == null ? new List<Output_phase>() : outputMovementClass.RunningOnOutputPhases;

            // Start and End are taken modulo the cycle. Phases the movement does not run on become
            // Red.
            var displayedBarSegments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = p.Green_start % cycleTime, End = p.Green_end % cycleTime, PhaseTime = p.Displayed_green_time, Type = runningOnOutputPhases.Any(o => o == p) ? SignalTimingBarSegmentType.Green : SignalTimingBarSegmentType.Red, Phase = p
                    }).OrderBy(s => s.Start)
                    .ToList();

            // Join phases in which the movement stays green
            for (int i = 1; i < displayedBarSegments.Count; i++)
            {
                var segment = displayedBarSegments[i - 1];
                var nextSegment = displayedBarSegments[i];

                // After a merge, the later segment is removed and i steps back, so the widened
                // segment is compared with its new neighbour. For example, greens A 0–20, B 20–40
                // and C 40–55 in one green period collapse into a single green 0–55.
                if (displayedBarSegments.Count > 1 && PhasesInSameGreenPeriod(segment, nextSegment, movODs))
                {
                    segment.End = nextSegment.End;
                    displayedBarSegments.Remove(nextSegment);
                    i--;
                }
            }

            var firstSegment = displayedBarSegments.First();
            var lastSegment = displayedBarSegments.Last();
            // The last and first segments are also compared. A green period that runs across the
            // cycle end becomes one segment, keeping the last segment's Start and taking the first
            // segment's End.
            if (displayedBarSegments.Count > 1 && PhasesInSameGreenPeriod(lastSegment, firstSegment, movODs))
            {
                lastSegment.End = firstSegment.End;
                displayedBarSegments.Remove(firstSegment);
            }

            // Join adjacent red segments
            for (int i = 1; i < displayedBarSegments.Count; i++)
            {
                var segment = displayedBarSegments[i - 1];
                var nextSegment = displayedBarSegments[i];

                if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red)
                {
                    segment.End = nextSegment.End;
                    displayedBarSegments.Remove(nextSegment);
                    i--;
                }
            }

            firstSegment = displayedBarSegments.First();
            lastSegment = displayedBarSegments.Last();
            // The same wrap check joins a red run that crosses the cycle end into one segment.
            if (displayedBarSegments.Count > 1 && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Type == SignalTimingBarSegmentType.Red)
            {
                lastSegment.End = firstSegment.End;
                displayedBarSegments.Remove(firstSegment);
            }

            // allSegments starts as a copy of the merged list and receives the intergreen pieces.
            // displayedBarSegments keeps the merged neighbours, and numSegments fixes the loop
            // bound before anything is added.
            var allSegments = displayedBarSegments.OrderBy(s => s.Start).ToList();
            var numSegments = displayedBarSegments.Count;

            // Add intergreen segments
            if (numSegments > 0)
            {
                // An intergreen across the cycle end is added unless the last segment's End minus
                // the cycle time equals the first segment's Start.
                if (displayedBarSegments.Last().End - cycleTime != displayedBarSegments.First().Start)
                {
                    var wrapSegment = displayedBarSegments.Last();
                    var wrapNextSegment = displayedBarSegments.First();
                    // The phase that supplies the yellow and all-red times is the one before the
                    // segment's phase in sorted sequence order, found by taking phases until the
                    // name matches. When the segment's phase comes first, nothing precedes it, so
                    // the last phase is used, wrapping round the cycle.
                    var wrapOutputPhase = nwSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != wrapSegment.Phase.Phase.Name).LastOrDefault();
                    if (wrapOutputPhase == null)
                        wrapOutputPhase = nwSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    allSegments.AddRange(AddInterGreenSegments(wrapSegment, wrapNextSegment, wrapOutputPhase, cycleTime, extraTime));
                }

                for (int i = 1; i < numSegments; i++)
                {
                    var segment = displayedBarSegments[i - 1];
                    var nextSegment = displayedBarSegments[i];
                    // This is the same preceding-phase lookup, done for each consecutive pair of
                    // merged segments.
                    var outputPhase = nwSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
                    if (outputPhase == null)
                        outputPhase = nwSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    allSegments.AddRange(AddInterGreenSegments(segment, nextSegment, outputPhase, cycleTime, extraTime));
                }
            }

            // Sorting by Start again places the intergreen pieces among the segments, because
            // AddInterGreenSegments also moves segment starts.
            allSegments = allSegments.OrderBy(s => s.Start).ToList();

            // Red segments directly after a yellow segment are kept apart
            var followsYellow = new Dictionary<SignalTimingBarSegment, bool>();
            // A segment is flagged when it is red and directly preceded by a yellow segment, such
            // as the all-red piece after a yellow.
            for (int i = 1; i < allSegments.Count; i++)
            {
                var segment = allSegments[i - 1];
                var nextSegment = allSegments[i];
                followsYellow[nextSegment] = segment.Type == SignalTimingBarSegmentType.Yellow && nextSegment.Type == SignalTimingBarSegmentType.Red;
            }

            firstSegment = allSegments.First();
            // The first segment's flag is set outside the loop, so every segment has an entry
            // before the lookups below.
            followsYellow[firstSegment] = lastSegment.Type == SignalTimingBarSegmentType.Yellow && firstSegment.Type == SignalTimingBarSegmentType.Red;

            for (int i = 1; i < allSegments.Count; i++)
            {
                var segment = allSegments[i - 1];
                var nextSegment = allSegments[i];

                // A red segment absorbs the next red only when it does not itself follow a yellow,
                // so a red right after a yellow keeps its own boundaries.
                if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red && !followsYellow[segment])
                {
                    segment.End = nextSegment.End;
                    allSegments.Remove(nextSegment);
                    i--;
                }
            }

            firstSegment = allSegments.First();
            lastSegment = allSegments.Last();
            // In the wrap case, the last red absorbs the first red unless the last one follows a
            // yellow.
            if (lastSegment.Type == SignalTimingBarSegmentType.Red && firstSegment.Type == SignalTimingBarSegmentType.Red && !followsYellow[lastSegment])
            {
                lastSegment.End = firstSegment.End;
                allSegments.Remove(firstSegment);
            }

            return allSegments;
        }

        // Determines whether parts of two bars in a movement group are green at the same time
        private bool PhasesInSameGreenPeriod(SignalTimingBarSegment firstSegment, SignalTimingBarSegment secondSegment, List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods)
        {
            // Only two green segments can belong to one green period; red on either side gives
            // false.
            if (firstSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            if (secondSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            // Check for phase start and end containment
            foreach (var gp in odmcGreenPeriods)
            {
                // Each critical green period is checked with a tolerance of 0.00001 on both
                // bounds, and one match is enough. Example: a period from 10 to 50 contains a pair
                // starting at 10 and ending at 40. A period whose start is not below its end wraps
                // the cycle end. If the pair does not wrap, either bound alone suffices; if it
                // wraps as well, both bounds must hold.
                if (gp.Displayed_start_time < gp.Displayed_end_time)
                {
                    // Green period lies within the cycle
                    if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end
                        && firstSegment.Phase.Green_start >= gp.Displayed_start_time - 0.00001f
                        && secondSegment.Phase.Green_end <= gp.Displayed_end_time + 0.00001f)
                        return true;
                }
                else if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end)
                {
                    // Green period wraps around the end of the cycle
                    if (firstSegment.Phase.Green_start >= gp.Displayed_start_time - 0.00001f
                        || secondSegment.Phase.Green_end <= gp.Displayed_end_time + 0.00001f)
                        return true;
                }
                else if (firstSegment.Phase.Green_start >= gp.Displayed_start_time - 0.00001f
                         && secondSegment.Phase.Green_end <= gp.Displayed_end_time + 0.00001f)
                {
                    return true;
                }
            }

            return false;
        }

        // Creates intergreen bars
        private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
        {
            // Yellow and all-red times come from nextOutputPhase, which the callers pass as the
            // phase preceding the segment's phase. The start point is the segment's own
            // Change_time, and the end point is the next segment's Change_time, with 0 read as the
            // cycle end.
            double allRed = nextOutputPhase.Phase.All_red_time;
            double physicalGreen = segment.Phase.Displayed_green_time;
            double yellow = nextOutputPhase.Phase.Yellow_time;
            double startPoint = segment.Phase.Change_time;
            double endPoint = nextSegment.Phase.Change_time;

            if (endPoint == 0)
                endPoint = cycleTime;

            var interGreenSegments = new List<SignalTimingBarSegment>();

            // Yellow and all-red are drawn separately only when they add up exactly to the
            // segment's Start_intergreen. Example: Change_time 20, yellow 3, all-red 2 and
            // Start_intergreen 5 give yellow 20–23, red 23–25, and move the segment itself to 25
            // through the next change time.
            if (yellow + allRed == segment.Phase.Start_intergreen)
            {
                var finishPosition_Yellow = startPoint + yellow;
                var finishPosition_AllRed = finishPosition_Yellow + allRed;

                //Chop the start of segment
                segment.Start = finishPosition_AllRed % cycleTime;
                segment.End = endPoint % cycleTime;

                if (yellow > 0)
                {
                    interGreenSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = startPoint % cycleTime,
                        End = finishPosition_Yellow % cycleTime,
                        Type = SignalTimingBarSegmentType.Yellow,
                        Phase = segment.Phase
                    });
                }

                if (allRed > 0)
                {
                    // The all-red piece hides its start label, since its start coincides with the
                    // end of the yellow.
                    interGreenSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        ShowStartLabel = false,
                        Start = finishPosition_Yellow % cycleTime,
                        End = finishPosition_AllRed % cycleTime,
                        Type = SignalTimingBarSegmentType.Red,
                        Phase = segment.Phase
                    });
                }

                // Phase without green time: its title moves to the next segment
                if (physicalGreen == 0 && nextSegment.Phase.Phase_time == 0)
                {
                    // When neither phase has green time, the two titles are joined with a space on
                    // the next segment and the empty phase loses its own title.
                    nextSegment.Title = segment.Title + " " + nextSegment.Title;
                    segment.Title = "";
                }
            }
            else
            {
                // In the averaged case, one piece covers the whole Start_intergreen, and the
                // segment's own Start and End are left unchanged.
                var startIntergreen = segment.Phase.Start_intergreen;
                var finishPosition_Intergreen = startPoint + startIntergreen;

                if (startIntergreen > 0)
                {
                    interGreenSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = startPoint % cycleTime,
                        End = finishPosition_Intergreen % cycleTime,
                        Type = SignalTimingBarSegmentType.AveragedIntergreen,
                        Phase = segment.Phase
                    });
                }
            }

            return interGreenSegments;
        }

        // Use effective signal timings; no interstage times
        private List<SignalTimingBarSegment> GetEffectivePhaseSegments(double cycleTime, double extraTime, IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup, enumSIMovementControlTypes controlType)
        {
            // Movement runs for the whole cycle
            if (controlType == enumSIMovementControlTypes.NotSignalled)
            {
                return new List<SignalTimingBarSegment> { new SignalTimingBarSegment(cycleTime, extraTime) { Start = 0, End = cycleTime, PhaseTime = cycleTime, Type = SignalTimingBarSegmentType.Green } };
            }

            // Create segments
            var segments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = p.Eff_start_time, End = p.Eff_end_time, Type = SignalTimingBarSegmentType.Green
                }).OrderBy(s => s.Start)
                .ToList();

            // An empty group yields an empty list.
            var numSegments = segments.Count;
            if (numSegments <= 0)
                return segments;

            // Red time between the last and the first green
            if (segments.Last().End - cycleTime != segments.First().Start)
            {
                // The wrap red runs from the last green's End, passed through
                // SignalTimingBar.MakeInRange and reduced modulo the cycle, to the first green's
                // Start. It is skipped when the two coincide. Example: cycle 60 with greens 5–20
                // and 30–45 gives a red 45–5.
                var extra = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
                var start = segments.First().Start;

                if (extra != start)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = extra % cycleTime,
                        End = start,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            // Add red segments between green times
            for (int i = 1; i < numSegments; i++)
            {
                // numSegments was counted before the wrap red was appended, so only green pairs
                // are compared, and touching greens get no red between them. In the example above,
                // a red 20–30 is added. Reds are appended after the greens, and the list is not
                // sorted again.
                var redExtra = segments[i - 1];
                var redSeg2 = segments[i];

                if (redExtra.End == redSeg2.Start)
                    continue;

                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = redExtra.End,
                    End = redSeg2.Start,
                    Type = SignalTimingBarSegmentType.Red
                });
            }

            return segments;
        }
    }
}
