/*
 * Builds a report fragment that draws a signal timing bar for each movement and movement class of
 * the current site output, followed by an optional legend. Each bar shows either effective green
 * and red periods, or displayed phase timing with yellow, all-red or averaged intergreen parts.
 * Setting a non-null site subscribes to user-option events that rerun CreateDocumentContent, as a
 * template fragment change also does. populateTimingTable gathers green periods, groups them by
 * origin, turn and class, and orders them by leg. It then builds each bar's segments with
 * GetEffectivePhaseSegments or GetDisplayedBarSegments, the latter relying on
 * PhasesInSameGreenPeriod and AddInterGreenSegments.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{ 
  public partial class SiteMovementTimingEffectiveFlowDoc : BaseSiteOutputFlowDocument
  {
    public SiteMovementTimingEffectiveFlowDoc() : base()
    {
      InitializeComponent();
    }




    /// <summary>
    /// Handlers are removed for the old site before being added for the new one, so switching sites
    /// keeps one subscription per event instead of stacking them, and clearing the site removes
    /// them. Both events use the same handler, so a leg order change rebuilds the diagrams just as
    /// a timing output change does.
    /// </summary>
    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      if (args.OldValue != null)
      {
        UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
        UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
      }

      base.SitePropertyChanged(args);

      if (args.NewValue != null)
      {
        UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
      }
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.UserReportTemplateReportFragmentPropertyChanged(args);
      // The legend visibility read by CreateDocumentContent depends on the template fragment, so a
      // change here triggers a rebuild, but only once a site is set.
      if (Site != null)
        CreateDocumentContent();
    }

    void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e) { CreateDocumentContent(); }
    void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) { CreateDocumentContent(); }

    protected override void CreateDocumentContent()
    {
      populateTimingTable();

      // Legend visibility comes from the user template fragment when one is set, otherwise from
      // the stored standard report settings for the fixed report and fragment IDs. The second
      // argument to CreateSignalTimingLegend is true only in Realistic display mode.
      if(UserRepTemplateReportFragment?.LegendVisible ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 112).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11202).LegendVisible)
        ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
      else
      {
        // Create an empty table
        tableLegend.Columns.Clear();
        tableLegend.RowGroups.Clear();
      }
    }

    private void populateTimingTable()
    {
      // Layout box of each rendered bar. The bar gets width 620 and is scaled by 2, so it fills
      // 1240 by 160 when laid out.
      double totalWidth = 1240;
      double totalHeight = 160;

      TableRowGroup trgDiagram = new TableRowGroup();
      // The table is reset to one star-sized column before the null check, so with no output set
      // or site it ends up with no rows.
      tableTimingDiagrams.Columns.Clear();
      tableTimingDiagrams.RowGroups.Clear();
      tableTimingDiagrams.Columns.Add(new TableColumn() { Width = new GridLength(1, GridUnitType.Star) });

      if (Outputset == null || Site == null)
        return;

      // Cycle length of the current output sequence; most segment boundaries below are reduced
      // modulo this value.
      double cycleTime = Outputset.CurrentOutputSequence.Cycle_time;
      double extraTime = 15;

      // Heading
      TableRow trHeading = new TableRow();
      Paragraph paraHeading;
      // Any display option other than Effective gets the displayed-movements heading, matching the
      // branch taken for each bar below.
      if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
        paraHeading = new Paragraph(new Run((String)base.TryFindResource("reportMovementTimingEffectiveSignalTiming")));
      else
        paraHeading = new Paragraph(new Run((String)base.TryFindResource("reportMovementTimingDisplayedSignalTimingMovements")));
      paraHeading.FontWeight = System.Windows.FontWeights.Bold;
      paraHeading.Style = TryFindResource("outputReportStyleParagraphTitle") as Style;
      TableCell cellHeading = createCell(paraHeading);
      trHeading.Cells.Add(cellHeading);
      trgDiagram.Rows.Add(trHeading);

      // Extra row to add space at top of every page 
      trgDiagram.Rows.Add(new TableRow());

      // Green periods of all movement classes
      IEnumerable<Output_movement_vehicle_od_mc_gp> greenPeriods;
      // With option value 0, only light-vehicle green periods are kept, plus periods of any class
      // whose timing data type is 1. Any other value keeps every class.
      if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
        greenPeriods = Outputset.Output_movement_vehicle_ods
          .SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs)
          .SelectMany(od => od.Output_movement_vehicle_od_mc_gps.Where(mc_gp => mc_gp.Output_movement_vehicle_od_mc.MC_class == (int)enumSIMovementClasses.LightVehicles || mc_gp.Timing_data_type == 1));
      else
        greenPeriods = Outputset.Output_movement_vehicle_ods
          .SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs)
          .SelectMany(od => od.Output_movement_vehicle_od_mc_gps);

      // Each group holds the green periods of one origin, turn designation and movement class, as
      // judged by OriginDesignationComparer, so one group can hold several periods of the cycle.
      IEnumerable<IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp>> phaseGroups = greenPeriods.GroupBy(
        s => new OriginDesignation(s.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin, (enumSILocalTurnsWithDriveRule)s.Output_movement_vehicle_od_mc.LocalDestinationForSorting, (enumSIMovementClasses)s.Output_movement_vehicle_od_mc.MC_class),
        new OriginDesignationComparer());
      enumSILegOrientations firstLeg = UserSettingsManager.Options_Interface.StartingLegInReports;
      int legOrder = UserSettingsManager.Options_Interface.LegOrderInReports;

      // Sort the movements by leg and turn designation
      if (UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
      {
        // When a leg has an opposite leg, the primary key is the smaller (in reverse order, the
        // larger) of its own position and the position four orientations on. Opposite legs thus
        // share a key and sit together, and the secondary key orders them by their own position.
        // Example with firstLeg 0 and ascending order: origin 6 gets min((6+4+8)%8, (6+8)%8) =
        // min(2, 6) = 2, so it follows origin 2, which also has key 2 but wins on the secondary
        // key 2 < 6.
        if (legOrder == 1)
          phaseGroups = phaseGroups
            .OrderByDescending(g => Outputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null ?
              Math.Max(((int)g.Key.Origin + 4 - (int)firstLeg + 7) % 8, ((int)g.Key.Origin - (int)firstLeg + 7) % 8) :
              ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
            .ThenByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
            .ThenBy(g => g.Key.TurnDesignation);
        else
          phaseGroups = phaseGroups
            .OrderBy(g => Outputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null ?
              Math.Min(((int)g.Key.Origin + 4 - (int)firstLeg + 8) % 8, ((int)g.Key.Origin - (int)firstLeg + 8) % 8) :
              ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
            .ThenBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
            .ThenBy(g => g.Key.TurnDesignation);
      }
      else
      {
        // A leg's position is counted from firstLeg. Ascending order uses (origin - firstLeg + 8)
        // % 8, so firstLeg gets 0. Descending order uses +7, so firstLeg gets 7 and sorts first,
        // followed by lower orientations. Example with firstLeg 2: origin 1 gives 6 and origin 3
        // gives 0, so in reverse order 1 comes before 3. Adding 7 or 8 keeps the % operand from
        // going negative for differences down to -7.
        if (legOrder == 1)
          phaseGroups = phaseGroups
            .OrderByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
            .ThenBy(g => g.Key.TurnDesignation);
        else
          phaseGroups = phaseGroups
            .OrderBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
            .ThenBy(g => g.Key.TurnDesignation);
      }

      foreach(var phaseGroup in phaseGroups)
      {
        // Skip single green periods without any timing
        if (phaseGroup.Count() == 1 && phaseGroup.First().End_gain == 0 && phaseGroup.First().Eff_end_time == 0 &&
          phaseGroup.First().Start_loss == 0 && phaseGroup.First().Eff_start_time == 0)
          continue;

        var originDesignation = phaseGroup.Key;
        // The site movement is matched by origin and by a local destination equal to the turn
        // designation modulo 8. SingleOrDefault throws if two movements match, and groups with no
        // match get no bar.
        var movement = Site.SortedExistingMovVehODs.Where(m => m.Origin == originDesignation.Origin).SingleOrDefault(m => (int)m.LocalDestination == (int)originDesignation.TurnDesignation % 8);
        if (movement == null)
          continue;

        bool transparentIntergreen = false;
        // Control type is read from the output movement with the same origin, destination and
        // class. It decides the continuous shortcut in both segment builders.
        enumSIMovementControlTypes controlType = (enumSIMovementControlTypes)Outputset.Output_movement_vehicle_ods.FirstOrDefault(od => (od.Origin == movement.Origin && od.Destination == movement.Destination)).CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == (int)phaseGroup.Key.MovementClass).Effective_control;
        List<SignalTimingBarSegment> displayedSegments;
        if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
        {
          // EFFECTIVE signal timing diagrams
          displayedSegments = GetEffectivePhaseSegments(cycleTime, extraTime, phaseGroup, controlType);
        }
        else
        {
          // DISPLAYING SELECTED MOVEMENT SIGNAL TIMING
          var displayedOutputPhases = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(op => op.Phase != null).ToList();
          // Only opposed and permitted movements get transparent intergreens, and only in
          // displayed mode; in effective mode the flag stays false.
          transparentIntergreen = controlType == enumSIMovementControlTypes.Opposed || controlType == enumSIMovementControlTypes.Permitted;
          displayedSegments = GetDisplayedBarSegments(cycleTime, extraTime, displayedOutputPhases, phaseGroup.Key.MovementClass, movement, controlType);
        }

        var rowDiagram = new TableRow();
        // With an id X, origin O and turn T the title is "X (O T)". The class display name is
        // appended for classes other than light vehicles, or for every class when the option value
        // is 1.
        string title = $"{movement.Display_od_id} ({phaseGroup.Key.Origin} {phaseGroup.Key.TurnDesignation})";
        if (phaseGroup.Key.MovementClass != enumSIMovementClasses.LightVehicles || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
          title += " " + Site.IncludedMovementClasses.Single(mc => mc.MC_class == (int)phaseGroup.Key.MovementClass).Name_ForDisplay;

        var sizingBar = new SignalTimingBar()
        {
          ShowCycleTime = false,
          Title = title,
          CycleTime = cycleTime,
          TransparentIntergreen = transparentIntergreen,
          ExtraTime = extraTime,
          Segments = displayedSegments,
        };
        // Measure, Arrange and UpdateLayout run straight away so the bar's layout is computed
        // before it is placed in the Viewbox.
        sizingBar.Width = 620;
        sizingBar.LayoutTransform = new ScaleTransform(2, 2);
        sizingBar.Measure(new Size(totalWidth, totalHeight));
        sizingBar.Arrange(new Rect(0, 0, totalWidth, totalHeight));
        sizingBar.UpdateLayout();
        // The Viewbox shows the bar at half size, 620 by 80, with a 5-unit left margin. The inline
        // container asks for a copy source of 2480 by 320, four times the shown size in each
        // direction.
        var timingViewBox = new System.Windows.Controls.Viewbox() { Child = sizingBar, Width = totalWidth / 2, Height = totalHeight / 2, Margin = new Thickness(5, 0, 0, 0) };
        var barInline = new BitmappableInlineUIContainer(timingViewBox) { PreferredCopySourceWidth = totalWidth * 2, PreferredCopySourceHeight = totalHeight * 2 };

        TableCell rowDiagram_cell = createCell(new System.Windows.Documents.Paragraph(barInline));
        rowDiagram_cell.BorderThickness = new Thickness(0);
        rowDiagram.Cells.Add(rowDiagram_cell);
        trgDiagram.Rows.Add(rowDiagram);
      }

      // All rows, including the heading and spacer, go into one row group that is added after the
      // loop.
      tableTimingDiagrams.RowGroups.Add(trgDiagram);
    }



    /// <summary>
    /// Recursively copies an inline tree. Each Span is recreated through its runtime type's
    /// parameterless constructor and filled with copies of its children. Each Run becomes a new Run
    /// with the same text only, and any other inline type is left out. Formatting properties are
    /// not carried over.
    /// </summary>
    private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
    {
      foreach(Inline inline in inlines)
      {
        Inline newInline = null;
        if(inline is Span span)
        {
          var spanWithoutReferences = (Span)Activator.CreateInstance(inline.GetType());
          foreach(Inline childInline in CloneInlines(span.Inlines))
          {
            spanWithoutReferences.Inlines.Add(childInline);
          }
          newInline = spanWithoutReferences;
        }
        else if(inline is Run)
        {
          newInline = new Run(((Run)inline).Text);
        }
        if (newInline != null)
          yield return newInline;
      }
    }

    /// <summary>
    /// Effective mode: greens come straight from each period's effective start and end times, and
    /// reds fill the gaps between them. The reds are appended after the sorted greens, so the
    /// returned list is not in time order.
    /// </summary>
    private List<SignalTimingBarSegment> GetEffectivePhaseSegments(double cycleTime, double extraTime, IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup, enumSIMovementControlTypes controlType)
    {
      // Continuous movements are green for the whole cycle
      if (controlType == enumSIMovementControlTypes.Continuous)
      {
        return new List<SignalTimingBarSegment>()
              {
                  new SignalTimingBarSegment(cycleTime, extraTime)
                  {
                      Start = 0,
                      End = cycleTime,
                      PhaseTime = cycleTime,
                      Type = SignalTimingBarSegmentType.Green
                  },
              };
      }

      var segments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
      {
        Start = p.Eff_start_time,
        End = p.Eff_end_time,
        Type = SignalTimingBarSegmentType.Green,
      }).OrderBy(s => s.Start).ToList();

      // The count is taken before any red is appended, so the gap loop below compares only the
      // original sorted greens.
      var segmentCount = segments.Count;
      if (segmentCount <= 0)
        return segments;

      // Red period between the last and the first green period, unless the green wraps around the cycle
      if (segments.Last().End - cycleTime != segments.First().Start)
      {
        // Example with cycle 90 and greens 10–40 and 50–80: 80 - 90 is not 10, so a red from 80 to
        // 10 is added across the cycle end. Had the last green ended at 100, 100 - 90 = 10 would
        // match the first start and no red would be added. A zero-length gap is also skipped.
        var start = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
        var end = segments.First().Start;
        if (start != end)
        {
          segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
          {
            Start = start % cycleTime,
            End = end,
            Type = SignalTimingBarSegmentType.Red,
          });
        }
      }

      // Red periods between the green periods
      for(int i = 1; i < segmentCount; i++)
      {
        var currentSegment = segments[i - 1];
        var nextSegment = segments[i];

        // Touching greens leave no gap; otherwise, in the example above, a red from 40 to 50 is
        // added.
        if (currentSegment.End == nextSegment.Start)
          continue;

        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
        {
          Start = currentSegment.End,
          End = nextSegment.Start,
          Type = SignalTimingBarSegmentType.Red,
        });
      }

      return segments;
    }

    /// <summary>
    /// Displayed mode starts with one segment per phase, green when the movement runs on that phase
    /// and red otherwise. Adjacent greens inside one reference green period are merged, then runs
    /// of reds are merged. Intergreens are then inserted before segments, and reds are merged again
    /// except after a yellow.
    /// </summary>
    private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, double extraTime, IEnumerable<Output_phase> phases, enumSIMovementClasses movClass, Movement_vehicle_od movement, enumSIMovementControlTypes controlType)
    {
      // Continuous movements are green for the whole cycle
      if (controlType == enumSIMovementControlTypes.Continuous)
      {
        return new List<SignalTimingBarSegment>()
                    {
                        new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = 0,
                            End = cycleTime,
                            PhaseTime = cycleTime,
                            Type = SignalTimingBarSegmentType.Green
                        },
                    };
      }

      // The green periods returned for this origin, destination and class are the reference
      // periods that PhasesInSameGreenPeriod checks merges against.
      List<Output_movement_vehicle_od_mc_gp> minMovClassScootCategories = Outputset.GetOutputCriticalMovODMCgps_byODMC(movement.Origin, movement.Destination, (int)movClass);
      var outputMovement = Outputset.Output_movement_vehicle_ods.FirstOrDefault(m => m.Origin == movement.Origin && m.Destination == movement.Destination);
      var outputMovementMC = outputMovement?.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == (int)movClass);
      // Without an output record for the class this list is empty, so every phase segment becomes
      // red.
      List<Output_phase> runningOnOutputPhases = outputMovementMC == null ? new List<Output_phase>() : outputMovementMC.RunningOnOutputPhases;

      // Each segment keeps its phase, which the merge test and the intergreen step read later.
      // Start and end are reduced modulo the cycle, so a phase ending at 95 in a cycle of 90 ends
      // at 5.
      var segments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
      {
        Start = p.Green_start % cycleTime,
        End = p.Green_end % cycleTime,
        PhaseTime = p.Displayed_green_time,
        Type = runningOnOutputPhases.Any(o => o == p) ? SignalTimingBarSegmentType.Green : SignalTimingBarSegmentType.Red,
        Phase = p
      }).OrderBy(s => s.Start).ToList();

      // Merge adjacent phases which are in the same green period
      for (int i = 1; i < segments.Count; i++)
      {
        var first = segments[i - 1];
        var second = segments[i];
        // On a merge, the first segment takes the second's end and i steps back, so the grown
        // segment is compared with its new neighbour. It keeps the first phase, whose Green_start
        // the next test uses.
        if (PhasesInSameGreenPeriod(first, second, minMovClassScootCategories))
        {
          first.End = second.End;
          segments.Remove(second);
          i--;
        }
      }
      var firstSegment = segments.First();
      var lastSegment = segments.Last();
      // The last and first segments are tested across the cycle end. When they join, the last
      // segment absorbs the first and the list then starts with the former second segment.
      if (segments.Count > 1 && PhasesInSameGreenPeriod(lastSegment, firstSegment, minMovClassScootCategories))
      {
        lastSegment.End = firstSegment.End;
        segments.Remove(firstSegment);
      }

      // Merge contiguous red segments
      for (int i = 1; i < segments.Count; i++)
      {
        var first = segments[i - 1];
        var second = segments[i];
        // Any two consecutive reds are joined whatever their phases, with the same step-back as
        // above; the check across the cycle end follows.
        if (first.Type == SignalTimingBarSegmentType.Red && second.Type == SignalTimingBarSegmentType.Red)
        {
          first.End = second.End;
          segments.Remove(second);
          i--;
        }
      }
      firstSegment = segments.First();
      lastSegment = segments.Last();
      if (segments.Count > 1 && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Type == SignalTimingBarSegmentType.Red)
      {
        lastSegment.End = firstSegment.End;
        segments.Remove(firstSegment);
      }

      // Add the intergreens in front of each phase
      var displayedSegments = segments.OrderBy(s => s.Start).ToList();
      var segmentCount = segments.Count;
      if (segmentCount > 0)
      {
        if (segments.Last().End - cycleTime != segments.First().Start)
        {
          var segment = segments.Last();
          var nextSegment = segments.First();
          // nextOutputPhase is the phase sorted just before the segment's own phase. With phases
          // A, B, C and a segment on B, TakeWhile yields A. For a segment on A it yields nothing,
          // so the last phase, C, is used. Its yellow and all-red times shape the intergreen.
          var nextOutputPhase = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault()
            ?? Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
          displayedSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
        }

        for (int i = 1; i < segmentCount; i++)
        {
          var segment = segments[i - 1];
          var nextSegment = segments[i];
          var nextOutputPhase = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault()
            ?? Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
          displayedSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
        }
      }

      // Mark the red segments which directly follow a yellow segment
      displayedSegments = displayedSegments.OrderBy(s => s.Start).ToList();
      // Maps each segment to whether it is a red directly after a yellow, that is, the all-red
      // part of an intergreen. The first segment is checked against lastSegment as left by the red
      // merging above.
      var sameIntergreenPair = new Dictionary<SignalTimingBarSegment, bool>();
      for (var k = 1; k < displayedSegments.Count; k++)
      {
        var first = displayedSegments[k - 1];
        var second = displayedSegments[k];
        sameIntergreenPair[second] = first.Type == SignalTimingBarSegmentType.Yellow && second.Type == SignalTimingBarSegmentType.Red;
      }
      firstSegment = displayedSegments.First();
      sameIntergreenPair[firstSegment] = lastSegment.Type == SignalTimingBarSegmentType.Yellow && firstSegment.Type == SignalTimingBarSegmentType.Red;

      // Merge contiguous red segments which are not part of an intergreen
      for (var k = 1; k < displayedSegments.Count; k++)
      {
        var first = displayedSegments[k - 1];
        var second = displayedSegments[k];
        // A red that is an intergreen all-red never absorbs the next red, so the all-red stays
        // visible. After a merge, k steps back so the grown segment, which keeps its own flag, is
        // compared again.
        if (first.Type == SignalTimingBarSegmentType.Red && second.Type == SignalTimingBarSegmentType.Red && !sameIntergreenPair[first])
        {
          first.End = second.End;
          displayedSegments.Remove(second);
          k--;
        }
      }
      firstSegment = displayedSegments.First();
      lastSegment = displayedSegments.Last();
      // The same rule applies across the cycle end: the last red absorbs the first unless the last
      // is an intergreen all-red.
      if (lastSegment.Type == SignalTimingBarSegmentType.Red && firstSegment.Type == SignalTimingBarSegmentType.Red && !sameIntergreenPair[lastSegment])
      {
        lastSegment.End = firstSegment.End;
        displayedSegments.Remove(firstSegment);
      }

      return displayedSegments;
    }

    /// <summary>
    /// Two green phase segments belong together when some reference period covers them, with a 1e-5
    /// tolerance on both bounds. A period that does not wrap needs the pair not to wrap and both
    /// bounds inside; for example, a period of 10–50 accepts a first phase starting at 10 and a
    /// second ending at 45. A period crossing the cycle end accepts a pair that does not wrap if
    /// either bound lies in it, and a wrapping pair only if both do.
    /// </summary>
    private bool PhasesInSameGreenPeriod(SignalTimingBarSegment firstSegment, SignalTimingBarSegment secondSegment, List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods)
    {
      if(firstSegment.Type != SignalTimingBarSegmentType.Green)
        return false;
      if(secondSegment.Type != SignalTimingBarSegmentType.Green)
        return false;
      foreach(var mcGreenPeriod in odmcGreenPeriods)
      {
        bool startsInGreenPeriod = firstSegment.Phase.Green_start >= mcGreenPeriod.Displayed_start_time - 1e-5f;
        bool endsInGreenPeriod = secondSegment.Phase.Green_end <= mcGreenPeriod.Displayed_end_time + 1e-5f;
        if (mcGreenPeriod.Displayed_start_time < mcGreenPeriod.Displayed_end_time)
        {
          if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end && startsInGreenPeriod && endsInGreenPeriod)
            return true;
        }
        // The green period runs over the end of the cycle
        else if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end)
        {
          if (startsInGreenPeriod || endsInGreenPeriod)
            return true;
        }
        else if (startsInGreenPeriod && endsInGreenPeriod)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Builds the transition shown before a segment from the segment phase's change time and
    /// intergreen, plus the yellow and all-red times of nextOutputPhase. When yellow plus all-red
    /// equals the intergreen exactly, the segment itself is moved to start after them and to end at
    /// nextSegment's change time.
    /// </summary>
    private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase,
        double cycleTime, double extraTime)
    {
      double allRed = nextOutputPhase.Phase.All_red_time;
      double greenTime = segment.Phase.Displayed_green_time;
      double yellowTime = nextOutputPhase.Phase.Yellow_time;
      double changeTime = segment.Phase.Change_time;
      double nextChangeTime = nextSegment.Phase.Change_time;
      // A change time of 0 for the next phase is taken as the cycle end, so the segment ends at
      // cycleTime, which % cycleTime then reports as 0.
      if (nextChangeTime == 0)
        nextChangeTime = cycleTime;

      var transitionSegments = new List<SignalTimingBarSegment>();

      // The intergreen does not consist of the yellow and all-red times: display it averaged
      if (yellowTime + allRed != segment.Phase.Start_intergreen)
      {
        // Only one averaged segment is made, running from the change time to the change time plus
        // the intergreen. The segment's own start and end are left unchanged, and a zero
        // intergreen adds nothing.
        double intergreen = segment.Phase.Start_intergreen;
        double intergreenEnd = changeTime + intergreen;
        if (intergreen > 0)
        {
          transitionSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
          {
            Start = changeTime % cycleTime,
            End = intergreenEnd % cycleTime,
            Type = SignalTimingBarSegmentType.AveragedIntergreen,
            Phase = segment.Phase
          });
        }
        return transitionSegments;
      }

      // Example with change 30, yellow 3, all-red 2 and cycle 90: yellow runs 30–33, red runs
      // 33–35, and the segment starts at 35.
      double yellowStart = changeTime;
      double allRedStart = yellowStart + yellowTime;
      double greenStart = allRedStart + allRed;
      segment.Start = greenStart % cycleTime;
      segment.End = nextChangeTime % cycleTime;

      if (yellowTime > 0)
      {
        transitionSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
        {
          Start = yellowStart % cycleTime,
          End = allRedStart % cycleTime,
          Type = SignalTimingBarSegmentType.Yellow,
          Phase = segment.Phase
        });
      }

      if (allRed > 0)
      {
        // Unlike the yellow segment, the all-red segment is created with its start label turned
        // off.
        transitionSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
        {
          ShowStartLabel = false,
          Start = allRedStart % cycleTime,
          End = greenStart % cycleTime,
          Type = SignalTimingBarSegmentType.Red,
          Phase = segment.Phase
        });
      }

      // A phase without green time shares its title with the following phase
      if (greenTime == 0 && nextSegment.Phase.Phase_time == 0)
      {
        // Example: titles "A" and "B" become "" and "A B".
        nextSegment.Title = segment.Title + " " + nextSegment.Title;
        segment.Title = "";
      }

      return transitionSegments;
    }
  }
}
