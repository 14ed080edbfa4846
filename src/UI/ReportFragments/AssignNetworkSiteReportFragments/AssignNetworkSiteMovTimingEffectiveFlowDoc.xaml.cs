/*
 * Builds a report fragment that shows one signal timing bar for each movement group.
 * populateTimingTable clears the timing table and returns early when SiteOutput, NetworkSite or
 * AssignScheme is missing. Otherwise it groups the movement green periods by origin, turn and
 * movement class and orders the groups by the leg settings. For each group it builds bar segments,
 * either effective (GetEffectivePhaseSegments) or phase based (GetDisplayedBarSegments, which uses
 * PhasesInSameGreenPeriod and AddInterGreenSegments), and places the rendered SignalTimingBar in a
 * row. CreateDocumentContent runs that table build and then draws or clears the legend.
 * Settings-change events, wired while an AssignScheme is set, rebuild the table only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteMovTimingEffectiveFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteMovTimingEffectiveFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes only when AssignScheme goes from null to a value, and unsubscribes only when
        /// it goes back to null, so switching between two schemes keeps exactly one subscription.
        /// Both events go to the same handler. The events are static on UserSettingsManager, so
        /// while subscribed they hold a reference to this document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // attach / detach event handlers
            if (args.NewValue != null && args.OldValue == null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg order changes reuse the timing handler because row order depends on the
                // Options_Interface leg settings read in populateTimingTable.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
            else if (args.NewValue == null && args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// A template fragment change rebuilds everything, including the legend, because legend
        /// visibility is read from UserRepTemplateReportFragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// A site output option change only affects the paragraph style and the bars, so the legend
        /// is left as it is.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            populateTimingTable();
        }

        /// <summary>
        /// Rebuilds only the timing table; the legend is not redrawn for these settings.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            populateTimingTable();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// The timing table is built first, then the legend. Legend visibility comes from the
        /// template fragment when there is one, otherwise from the standard report settings.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            populateTimingTable();

            bool? legendVisible;
            if (UserRepTemplateReportFragment != null)
            {
                legendVisible = UserRepTemplateReportFragment.LegendVisible;
            }
            else
            {
                // Without a template fragment, the flag is looked up in the standard settings
                // entry with ReportID 112 and its fragment with ReportFragmentID 11202.
                legendVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 112).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11202).LegendVisible;
            }

            if (legendVisible.Value)
            {
                // The second argument is true only when the display option is Realistic, so the
                // legend follows the same timing mode as the bars.
                ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
            }
            else
            {
                // Both columns and row groups are cleared so that a legend from an earlier build
                // does not stay visible when it is switched off.
                tableLegend.Columns.Clear();
                tableLegend.RowGroups.Clear();
            }
        }

        /// <summary>
        /// Rebuilds tableTimingDiagrams from scratch on every call. Each bar is laid out at
        /// barWidth x barHeight (1240 x 160), shown in a Viewbox at half that size (620 x 80), and
        /// offered as a copy source at double that size (2480 x 320).
        /// </summary>
        private void populateTimingTable()
        {
            var barWidth = 1240d;
            var barHeight = 160d;

            var rowGroup = new TableRowGroup();
            // The table is reset before the null check, so with missing inputs it keeps one star
            // column and no rows; the early return also skips adding rowGroup.
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            if (SiteOutput == null || NetworkSite == null || AssignScheme == null)
                return;

            double cycleTime = SiteOutput.CurrentOutputSequence.Cycle_time;
            // The constant 15 is passed unchanged to every segment and to every bar.
            var extraTime = 15d;

            // create heading row
            var headingRow = new TableRow();
            TableCell headingCell;

            // The heading names effective timing only for the Effective option; any other display
            // option gets the displayed-timing heading.
            if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
            {
                headingCell = createCell(new Paragraph(new Run((string) TryFindResource("reportMovementTimingEffectiveSignalTiming")))
                {
                    FontWeight = FontWeights.Bold,
                    Style = GetSiteOutputOptionParaStyle()
                });
            }
            else
            {
                headingCell = createCell(new Paragraph(new Run((string) TryFindResource("reportMovementTimingDisplayedSignalTimingMovements")))
                {
                    FontWeight = FontWeights.Bold,
                    Style = GetSiteOutputOptionParaStyle()
                });
            }

            headingRow.Cells.Add(headingCell);
            rowGroup.Rows.Add(headingRow);
            // An empty row separates the heading from the first bar.
            rowGroup.Rows.Add(new TableRow());

            // get MC / OD green periods
            IEnumerable<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods;
            // With the setting at 0, only green periods whose movement class is 1 or whose
            // Timing_data_type is 1 are kept; any other value keeps the periods of every class.
            // The title logic further down reads the same setting.
            if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
            {
                odmcGreenPeriods = SiteOutput.Output_movement_vehicle_ods.SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs)
                        .SelectMany(od => od.Output_movement_vehicle_od_mc_gps.Where(mc_gp => mc_gp.Output_movement_vehicle_od_mc.MC_class == 1 || mc_gp.Timing_data_type == 1));
            }
            else
            {
                odmcGreenPeriods = SiteOutput.Output_movement_vehicle_ods.SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs)
                        .SelectMany(od => od.Output_movement_vehicle_od_mc_gps);
            }

            // Each group becomes at most one bar row. Its key combines the origin, the local
            // destination used for sorting and the movement class, and the groups are compared
            // with OriginDesignationComparer.
            var effectivePhaseGroups = odmcGreenPeriods.GroupBy(s => new OriginDesignation(s.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin, (enumSILocalTurnsWithDriveRule)s.Output_movement_vehicle_od_mc.LocalDestinationForSorting, (enumSIMovementClasses)s.Output_movement_vehicle_od_mc.MC_class), new OriginDesignationComparer());

            var firstLeg = UserSettingsManager.Options_Interface.StartingLegInReports;
            var legOrder = UserSettingsManager.Options_Interface.LegOrderInReports;
            var pairLegs = UserSettingsManager.Options_Interface.PairLegsTogetherInReports;

            // Origins are ranked by their position relative to firstLeg, taken modulo 8. In
            // ascending order the key is (origin - firstLeg + 8) % 8; with firstLeg 2, origin 2
            // gets 0, origin 3 gets 1 and origin 1 gets 7. In descending order the key is (origin
            // - firstLeg + 7) % 8; with firstLeg 2, origin 2 gets 7, origin 1 gets 6 and origin 3
            // gets 0, so the order runs 2, 1, 0 and so on, with 3 last.
            IOrderedEnumerable<IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp>> orderedGroups;
            if (pairLegs)
            {
                if (legOrder == 1)
                {
                    orderedGroups = effectivePhaseGroups
                        .OrderByDescending(g =>
                        {
                            // With pairing, a leg that has an opposite leg is ranked by the larger
                            // of its own key and the key of origin + 4. With firstLeg 0, origins 0
                            // and 4 both rank 7; the tie is then broken by their own keys, 7 and
                            // 3, so 0 comes before 4.
                            var leg = SiteOutput.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin);
                            if (leg.Leg.OppositeLeg != null)
                                return Math.Max(((int)g.Key.Origin + 4 - (int)firstLeg + 7) % 8, ((int)g.Key.Origin - (int)firstLeg + 7) % 8);
                            return ((int)g.Key.Origin - (int)firstLeg + 7) % 8;
                        })
                        .ThenByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }
                else
                {
                    orderedGroups = effectivePhaseGroups
                        .OrderBy(g =>
                        {
                            // In ascending pairing, a leg with an opposite leg is ranked by the
                            // smaller of its own key and the key of origin + 4. With firstLeg 0,
                            // origins 0 and 4 both rank 0, and the tie-break puts 0 before 4.
                            var leg = SiteOutput.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin);
                            if (leg.Leg.OppositeLeg == null)
                                return ((int)g.Key.Origin - (int)firstLeg + 8) % 8;
                            return Math.Min(((int)g.Key.Origin + 4 - (int)firstLeg + 8) % 8, ((int)g.Key.Origin - (int)firstLeg + 8) % 8);
                        })
                        .ThenBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
                        .ThenBy(g => g.Key.TurnDesignation);
                }

            }
            else
            {
                if (legOrder == 1)
                {
                    orderedGroups = from g in effectivePhaseGroups
                                    orderby ((int)g.Key.Origin - (int)firstLeg + 7) % 8 descending, g.Key.TurnDesignation
                                    select g;
                }
                else
                {
                    orderedGroups = from g in effectivePhaseGroups
                                    orderby ((int)g.Key.Origin - (int)firstLeg + 8) % 8, g.Key.TurnDesignation
                                    select g;
                }
            }


            // Each ordered group yields at most one row. Groups that have no timing data or no
            // matching movement are skipped with continue.
            using (var enumerator = orderedGroups.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // create grouping for eff mov
                    IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup = enumerator.Current;

                    // skip a single green period without any timing
                    if (phaseGroup.Count() == 1)
                    {
                        var greenPeriod = phaseGroup.First();
                        if (greenPeriod.End_gain == 0 && greenPeriod.Eff_end_time == 0 && greenPeriod.Start_loss == 0 && greenPeriod.Eff_start_time == 0)
                            continue;
                    }

                    var originDesignation = phaseGroup.Key;

                    // get relevant time-distance movement for the origin
                    var movement = NetworkSite.Site.SortedExistingMovVehODs.Where(m => (m.Origin == originDesignation.Origin) && (int)m.LocalDestination == (int)originDesignation.TurnDesignation % 8).SingleOrDefault();

                    if (movement == null)
                        continue;

                    var transparentIntergreen = false;
                    // The control type is the Effective_control of the output OD with the
                    // movement's origin and destination, for the group's movement class.
                    // LkGrLtExIntergreen makes both segment builders return a single green segment
                    // covering the whole cycle.
                    var controlType = (enumSIMovementControlTypes)SiteOutput.Output_movement_vehicle_ods.FirstOrDefault(od => od.Origin == movement.Origin && od.Destination == movement.Destination)
                        .CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == (int)phaseGroup.Key.MovementClass).Effective_control;

                    List<SignalTimingBarSegment> displayedSegments;
                    if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                    {
                        // get sorted segments
                        displayedSegments = GetEffectivePhaseSegments(cycleTime, extraTime, phaseGroup, controlType);
                    }
                    else
                    {
                        // Phases whose Phase is null are left out, as they are in the intergreen
                        // lookups inside GetDisplayedBarSegments.
                        var phases = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(op => op.Phase != null).ToList();

                        // Opposed and permitted movements draw their intergreen transparently, but
                        // only in the displayed timing mode.
                        transparentIntergreen = controlType == enumSIMovementControlTypes.Opposed || controlType == enumSIMovementControlTypes.Permitted;
                        displayedSegments = GetDisplayedBarSegments(cycleTime, extraTime, phases, phaseGroup.Key.MovementClass, movement, controlType);
                    }

                    // create new timing row
                    var row = new TableRow();

                    // The title is Display_od_id followed by the origin and turn designation names
                    // in parentheses.
                    var title = movement.Display_od_id + " (" + phaseGroup.Key.Origin + " " + phaseGroup.Key.TurnDesignation + ")";

                    // The class name is appended for any class other than light vehicles, and for
                    // every class when the movement class setting is 1. Single requires exactly
                    // one included class with that MC_class.
                    if (phaseGroup.Key.MovementClass != enumSIMovementClasses.LightVehicles || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                    {
                        title = title + " " + NetworkSite.Site.IncludedMovementClasses.Single(mc => mc.MC_class == (int)phaseGroup.Key.MovementClass).Name_ForDisplay;
                    }

                    // create image panel with bar to assign to cell
                    var timingBar = new SignalTimingBar
                    {
                        ShowCycleTime = false,
                        Title = title,
                        CycleTime = cycleTime,
                        TransparentIntergreen = transparentIntergreen,
                        ExtraTime = extraTime,
                        Segments = displayedSegments,
                        Width = 620
                    };

                    // A width of 620 under a 2x scale lays out at 1240, which equals barWidth.
                    // Measure, Arrange and UpdateLayout are called explicitly so that the bar is
                    // laid out before it goes into the Viewbox.
                    timingBar.LayoutTransform = new ScaleTransform(2, 2);

                    timingBar.Measure(new Size(barWidth, barHeight));
                    timingBar.Arrange(new Rect(0, 0, barWidth, barHeight));
                    timingBar.UpdateLayout();

                    // The Viewbox is half the layout size, which scales the doubled bar back to
                    // 620 x 80 inside the document.
                    var viewbox = new Viewbox
                    {
                        Width = barWidth / 2,
                        Height = barHeight / 2,
                        Margin = new Thickness(5, 0, 0, 0),
                        Child = timingBar
                    };

                    var image = new BitmappableInlineUIContainer(viewbox)
                    {
                        PreferredCopySourceWidth = barWidth * 2,
                        PreferredCopySourceHeight = barHeight * 2
                    };

                    var cell = createCell(new Paragraph(image));
                    // Only the bar cell loses its border; the heading cell keeps the one set by
                    // createCell.
                    cell.BorderThickness = new Thickness(0);

                    row.Cells.Add(cell);

                    // add row to group
                    rowGroup.Rows.Add(row);
                }
            }
            // The group is attached only after all rows have been built, so an early return leaves
            // the table without any row group.
            tableTimingDiagrams.RowGroups.Add(rowGroup);
        }

        /// <summary>
        /// Iterator that enumerates a source Inlines collection and copies the runs and spans,
        /// but not the references of the parenting / document properties of the inlines collection.
        /// </summary>
        /// <param name="inlines"></param>
        /// <returns></returns>
        private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
        {
            // Only Run and Span children are copied. Any other inline type is dropped, and only
            // the text of a Run is kept.
            foreach (var child in inlines)
            {
                if (child is Run childRun)
                {
                    yield return new Run(childRun.Text);
                }
                else if (child is Span childSpan)
                {

                    // Create a new Span of the same type with recursively cloned child inlines.
                    Span clonedSpan = (Span)Activator.CreateInstance(child.GetType());
                    // Span subclasses are recreated through Activator.CreateInstance, so they need
                    // a parameterless constructor. The new span gets the original's type, but none
                    // of its property values.
                    foreach (var clonedChild in CloneInlines(childSpan.Inlines))
                        clonedSpan.Inlines.Add(clonedChild);
                    yield return clonedSpan;
                }
            }
        }

        // Timing by movement (effective)
        private List<SignalTimingBarSegment> GetEffectivePhaseSegments(double cycleTime, double extraTime, IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup, enumSIMovementControlTypes controlType)
        {
            // Builds green segments from the effective start and end times, then fills every gap
            // with red, including the gap that wraps around the end of the cycle.
            if (controlType == enumSIMovementControlTypes.LkGrLtExIntergreen)
            {
                return new List<SignalTimingBarSegment>() { new SignalTimingBarSegment(cycleTime, extraTime) { Start = 0, End = cycleTime, PhaseTime = cycleTime, Type = SignalTimingBarSegmentType.Green } };
            }

            // get ordered phase group
            var orderedBarSegments = (from s in phaseGroup select new SignalTimingBarSegment(cycleTime, extraTime) { Start = s.Eff_start_time, End = s.Eff_end_time, Type = SignalTimingBarSegmentType.Green }).OrderBy(s => s.Start).ToList();

            var segmentCount = orderedBarSegments.Count;

            // An empty group returns an empty list, and its bar then has no segments.
            if (segmentCount <= 0)
                return orderedBarSegments;

            // add red period wrapping around the end of the cycle
            if (orderedBarSegments.Last().End - cycleTime != orderedBarSegments.First().Start)
            {
                // Red wraps from the last green end back to the first green start. No wrap red is
                // added when the last green ends exactly one cycle after the first starts: with
                // cycle 100, greens 10–40 and 60–110 give 110 - 100 = 10, which equals the first
                // start.
                var newStart = SignalTimingBar.MakeInRange(orderedBarSegments.Last().End, 0, cycleTime, cycleTime);
                var newEnd = orderedBarSegments.First().Start;

                if (newStart != newEnd)
                    orderedBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = newStart % cycleTime, End = newEnd, Type = SignalTimingBarSegmentType.Red });
            }

            // look for gaps in periods
            for (var index = 1; index < segmentCount; index++)
            {
                // The loop stops at the original segmentCount, so reds appended during it,
                // including the wrap red, are never compared. With greens 10–40 and 60–90, one red
                // 40–60 is added. Appended reds stay at the end of the list and are not re-sorted.
                var currentSegment = orderedBarSegments[index - 1];
                var nextSegment = orderedBarSegments[index];

                if (currentSegment.End != nextSegment.Start)
                    orderedBarSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = currentSegment.End, End = nextSegment.Start, Type = SignalTimingBarSegmentType.Red });
            }

            return orderedBarSegments;
        }

        // get displayed segments for timing by movement
        private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, double extraTime, IEnumerable<Output_phase> phases, enumSIMovementClasses movClass, Movement_vehicle_od movement, enumSIMovementControlTypes controlType)
        {
            if (controlType == enumSIMovementControlTypes.LkGrLtExIntergreen)
            {
                return new List<SignalTimingBarSegment>() { new SignalTimingBarSegment(cycleTime, extraTime) { Start = 0, End = cycleTime, PhaseTime = cycleTime, Type = SignalTimingBarSegmentType.Green } };
            }

            // These are the critical green periods of the movement and class;
            // PhasesInSameGreenPeriod uses them to decide whether neighbouring green phases should
            // be merged.
            var odmcs = SiteOutput.GetOutputCriticalMovODMCgps_byODMC(movement.Origin, movement.Destination, (int) movClass);

            var od = SiteOutput.Output_movement_vehicle_ods.FirstOrDefault(m => m.Origin == movement.Origin && m.Destination == movement.Destination);

            // output phases are used to determine whether the movement should be considered partially green, which affects the colour of the bar segment
            var runningOnOutputPhases = od == null ? new List<Output_phase>() : od.RunningOnOutputPhases;

            // A phase in which the movement does not run is shown as red, not as plain green.
            // Phase greens are reduced modulo the cycle before sorting.
            var displayedSegments = (from p in phases select new SignalTimingBarSegment(cycleTime, extraTime) { Start = p.Green_start % cycleTime, End = p.Green_end % cycleTime, PhaseTime = p.Displayed_green_time, Type = runningOnOutputPhases.Any(o => o == p) ? SignalTimingBarSegmentType.Green : SignalTimingBarSegmentType.Red, Phase = p }).OrderBy(s => s.Start).ToList();

            // merge successive segments of the same green period
            for (var index = 1; index < displayedSegments.Count; index++)
            {
                // After a merge, index is stepped back so that the widened segment is compared
                // with its new neighbour. This lets a run of three or more phases in one green
                // period collapse into a single segment.
                var segment = displayedSegments[index - 1];
                var nextSegment = displayedSegments[index];

                if (PhasesInSameGreenPeriod(segment, nextSegment, odmcs))
                {
                    segment.End = nextSegment.End;
                    displayedSegments.Remove(nextSegment);
                    index--;
                }
            }

            var firstSegment = displayedSegments.First();
            var lastSegment = displayedSegments.Last();

            // The last and first segments are merged across the cycle end when they belong to the
            // same green period; the last segment takes over the first one's end.
            if (displayedSegments.Count > 1 && PhasesInSameGreenPeriod(lastSegment, firstSegment, odmcs))
            {
                lastSegment.End = firstSegment.End;
                displayedSegments.Remove(firstSegment);
            }

            // merge successive red segments
            for (var index = 1; index < displayedSegments.Count; index++)
            {
                // Adjacent reds, which are phases the movement does not run in, are joined into
                // one segment, again re-checking after each merge.
                var segment = displayedSegments[index - 1];
                var nextSegment = displayedSegments[index];

                if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red)
                {
                    segment.End = nextSegment.End;
                    displayedSegments.Remove(nextSegment);
                    index--;
                }
            }

            firstSegment = displayedSegments.First();
            lastSegment = displayedSegments.Last();
            if (displayedSegments.Count > 1 && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Type == SignalTimingBarSegmentType.Red)
            {
                lastSegment.End = firstSegment.End;
                displayedSegments.Remove(firstSegment);
            }

            // add back intergreen time segments
            var sortedSegments = displayedSegments.OrderBy(s => s.Start).ToList();
            // sortedSegments holds the same segment objects as displayedSegments, so the Start and
            // End changes made by AddInterGreenSegments show up in both lists.
            var segmentCount = displayedSegments.Count;

            if (segmentCount > 0)
            {
                // Intergreens across the cycle end are added only when the last segment does not
                // end exactly one cycle after the first one starts.
                if (displayedSegments.Last().End - cycleTime != displayedSegments.First().Start)
                {
                    var segment = displayedSegments.Last();
                    var nextSegment = displayedSegments.First();
                    // TakeWhile stops at the phase whose name matches the segment's phase, and
                    // LastOrDefault returns the phase just before it in sorted order. With phases
                    // A, B, C, segment phase B gives A. Segment phase A gives null, and the
                    // fallback then picks C.
                    var nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();

                    if (nextOutputPhase == null)
                        nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    sortedSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }

                for (var index = 1; index < segmentCount; index++)
                {
                    var segment = displayedSegments[index - 1];
                    var nextSegment = displayedSegments[index];
                    var nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();

                    if (nextOutputPhase == null)
                        nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    sortedSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }
            }

            // Sorting again places the newly added yellow, all-red and averaged segments between
            // the segments they separate.
            sortedSegments = sortedSegments.OrderBy(s => s.Start).ToList();

            // a red segment following a green with yellow time is shown as yellow
            for (var index = 1; index < sortedSegments.Count; index++)
            {
                var segment = sortedSegments[index - 1];
                var nextSegment = sortedSegments[index];

                // Only a red directly after a green whose phase has yellow time is recoloured;
                // averaged intergreen segments do not count as red.
                if (segment.Type == SignalTimingBarSegmentType.Green && nextSegment.Type == SignalTimingBarSegmentType.Red && segment.Phase.Yellow_time > 0)
                    nextSegment.Type = SignalTimingBarSegmentType.Yellow;
            }

            firstSegment = sortedSegments.First();
            lastSegment = sortedSegments.Last();

            // The same recolouring is applied across the cycle end, from the last segment to the
            // first.
            if (lastSegment.Type == SignalTimingBarSegmentType.Green && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Phase.Yellow_time > 0)
                firstSegment.Type = SignalTimingBarSegmentType.Yellow;

            // remember red segments directly following a yellow segment
            var followsYellow = new Dictionary<SignalTimingBarSegment, bool>();

            // Each segment gets an entry. The loop covers every segment but the first, and the
            // line after it adds the first, so the lookups during the later merges always find a
            // key.
            for (var index = 1; index < sortedSegments.Count; index++)
            {
                var segment = sortedSegments[index - 1];
                var nextSegment = sortedSegments[index];

                followsYellow[nextSegment] = segment.Type == SignalTimingBarSegmentType.Yellow && nextSegment.Type == SignalTimingBarSegmentType.Red;
            }

            followsYellow[firstSegment] = lastSegment.Type == SignalTimingBarSegmentType.Yellow && firstSegment.Type == SignalTimingBarSegmentType.Red;

            // merge successive red segments unless the first one follows a yellow segment
            for (var index = 1; index < sortedSegments.Count; index++)
            {
                var segment = sortedSegments[index - 1];
                var nextSegment = sortedSegments[index];

                // A red that directly follows a yellow is kept separate from the next red. This
                // keeps the all-red period distinct from the red of phases the movement does not
                // run in.
                if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red && !followsYellow[segment])
                {
                    segment.End = nextSegment.End;
                    sortedSegments.Remove(nextSegment);
                    index--;
                }
            }

            firstSegment = sortedSegments.First();
            lastSegment = sortedSegments.Last();

            // The last red absorbs the first red across the cycle end, unless the last red itself
            // follows a yellow.
            if (lastSegment.Type == SignalTimingBarSegmentType.Red && firstSegment.Type == SignalTimingBarSegmentType.Red && !followsYellow[lastSegment])
            {
                lastSegment.End = firstSegment.End;
                sortedSegments.Remove(firstSegment);
            }

            return sortedSegments;
        }

        /// <summary>
        /// Checks whether two successive green segments fall within the same green period of the movement
        /// </summary>
        /// <param name="firstSegment"></param>
        /// <param name="secondSegment"></param>
        /// <param name="odmcGreenPeriods"></param>
        /// <returns></returns>
        private bool PhasesInSameGreenPeriod(SignalTimingBarSegment firstSegment, SignalTimingBarSegment secondSegment, List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods)
        {
            // no need to examine phase breakdown if movement is always red
            if (firstSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            // first check if second phase is green
            if (secondSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            // Returns true as soon as any critical green period contains both phases. Each
            // comparison allows a tolerance of 1e-5 and uses the phases' raw Green_start and
            // Green_end values, not the segment times reduced by the cycle.
            foreach (var odmcGreenPeriod in odmcGreenPeriods)
            {
                if (odmcGreenPeriod.Displayed_start_time < odmcGreenPeriod.Displayed_end_time)
                {
                    if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end
                        && firstSegment.Phase.Green_start >= odmcGreenPeriod.Displayed_start_time - 1e-5f
                        && secondSegment.Phase.Green_end <= odmcGreenPeriod.Displayed_end_time + 1e-5f)
                        return true;
                }
                // green period wraps around the end of the cycle
                else if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end)
                {
                    if (firstSegment.Phase.Green_start >= odmcGreenPeriod.Displayed_start_time - 1e-5f
                        || secondSegment.Phase.Green_end <= odmcGreenPeriod.Displayed_end_time + 1e-5f)
                        return true;
                }
                else if (firstSegment.Phase.Green_start >= odmcGreenPeriod.Displayed_start_time - 1e-5f
                         && secondSegment.Phase.Green_end <= odmcGreenPeriod.Displayed_end_time + 1e-5f)
                {
                    return true;
                }
            }

            return false;
        }

        // get yellow, all-red or averaged intergreen segments between a segment and the next one
        private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
        {
            // All-red and yellow times come from the phase chosen by the caller, while green time
            // and change time come from the segment's own phase.
            double allRedTime = nextOutputPhase.Phase.All_red_time;
            double greenTime = segment.Phase.Displayed_green_time;
            double yellowTime = nextOutputPhase.Phase.Yellow_time;
            double changeTime = segment.Phase.Change_time;
            double nextChangeTime = nextSegment.Phase.Change_time;

            // A next change time of 0 is treated as the cycle length, so the segment end becomes
            // cycleTime % cycleTime, which is 0.
            if (nextChangeTime == 0)
                nextChangeTime = cycleTime;

            var interGreenSegments = new List<SignalTimingBarSegment>();

            // intergreen not made up of yellow and all-red times: show as averaged intergreen
            if (yellowTime + allRedTime != segment.Phase.Start_intergreen)
            {
                double interGreenTime = segment.Phase.Start_intergreen;
                var interGreenEnd = changeTime + interGreenTime;

                if (interGreenTime > 0)
                    interGreenSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = changeTime % cycleTime, End = interGreenEnd % cycleTime, Type = SignalTimingBarSegmentType.AveragedIntergreen, Phase = segment.Phase });

                return interGreenSegments;
            }

            // Example: change time 30, yellow 3, all-red 2 and next change 60 in a cycle of 100.
            // This gives yellow 30–33, red 33–35, and the segment is reset to run from 35 to 60.
            // When both times are 0 the returned list is empty, but the segment is still reset.
            var yellowEnd = changeTime + yellowTime;
            var allRedEnd = yellowEnd + allRedTime;

            segment.Start = allRedEnd % cycleTime;
            segment.End = nextChangeTime % cycleTime;

            if (yellowTime > 0)
                interGreenSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = changeTime % cycleTime, End = yellowEnd % cycleTime, Type = SignalTimingBarSegmentType.Yellow, Phase = segment.Phase });

            // The all-red segment hides its start label.
            if (allRedTime > 0)
                interGreenSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { ShowStartLabel = false, Start = yellowEnd % cycleTime, End = allRedEnd % cycleTime, Type = SignalTimingBarSegmentType.Red, Phase = segment.Phase });

            // move the title to the next segment when there is no green time to show it
            if (greenTime == 0 && nextSegment.Phase.Phase_time == 0)
            {
                // The titles are joined on the next segment, and this segment's title is cleared,
                // so the label is not lost when neither phase has time to show it.
                nextSegment.Title = segment.Title + " " + nextSegment.Title;
                segment.Title = "";
            }

            return interGreenSegments;
        }
    }
}
