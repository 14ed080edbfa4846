/*
 * Builds a report section that draws a critical-movement phase timing diagram for an output set,
 * with optional footnotes and diagnostic notes. The static methods turn vehicle critical
 * movements, pedestrian movements and dummy phases into MovTimingInfo rows. FilterList then sorts
 * them, keeps one row per start/end phase pair and numbers the diagram paths.
 * CreateDocumentContent rebuilds the diagram from a list supplied by CriticalMovementsHelper, then
 * shows or clears footnotes based on either the attached template fragment or the standard report
 * settings. Leg-order setting changes and template fragment changes both trigger a rebuild while a
 * site is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Linq;
using AlroVex.SI.UI.Reports;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteCriticalMovementFlowDoc.xaml
    /// </summary>
    public partial class SiteCriticalMovementFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Constructors

        public SiteCriticalMovementFlowDoc()
        {
            // Creates the XAML elements that CreateDocumentContent fills, including
            // contentPhaseTimingParagraph, runPhaseMovementTimingComment and
            // rowgroupDiagnosticMessages.
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Subscribes to leg order changes for the current site.
        /// </summary>
        /// <param name="args"></param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching on the old site and attaching on the new one keeps the leg-order handler
            // attached once while a site is set, so a site switch does not stack duplicate
            // rebuilds.
            if (args.OldValue != null)
            {
                Classes.UserSettingsManager.Options_LegOrder_Changed -=
                    UserSettingsManager_StandardReportFragmentSettingsChanged;
            }

            base.SitePropertyChanged(args);

            if (args.NewValue != null)
            {
                Classes.UserSettingsManager.Options_LegOrder_Changed +=
                    UserSettingsManager_StandardReportFragmentSettingsChanged;
            }
        }

        /// <summary>
        /// A template fragment change can flip footnote visibility, so content is rebuilt, but only
        /// once a site is present.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Any leg-order option change rebuilds the whole document rather than patching it.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion
        /// <summary>
        /// To gather critical movement information of vehicles and pedestrians.
        /// </summary>
        /// <param name="outputset"></param>
        /// <returns></returns>

        public static System.Collections.Generic.List<MovTimingInfo> GetSiteMovements ( Outputset outputset )
        {
            var movList = new List<MovTimingInfo> ();

            // Flattens each current-version pedestrian movement into its per-green-period records,
            // so one crossing can yield several rows.
            var movs = outputset.CurrentVersionOutputMovementPeds.SelectMany ( m => m.Output_movement_ped_gps );

            // Legs come in the user's report order, which fixes the order of vehicle rows, and
            // only legs whose orientation is the origin of at least one existing vehicle OD on the
            // leg's site are kept.
            var legs = outputset.Site
                .SortedLegs_Sort_By_User_Settings ( Classes.UserSettingsManager.Options_Interface.LegOrderInReports,
                                        Classes.UserSettingsManager.Options_Interface.StartingLegInReports,
                                        Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports )
                                        .Where ( leg => leg.Site.SortedExistingMovVehODs.Any ( o => o.Origin == leg.Orientation ) );

            foreach ( var leg in legs )
            {
                // Gather critical movements of this leg
                foreach( var mov in outputset.GetOutputCriticalMovODMCgps_byOrigin ( leg.Orientation ) )
                {
                    MovTimingInfo sMovTimingInfo;
                    // Undetected movements and those needing under 0.05 of required time are
                    // treated as absent and produce no row.
                    if ( mov.Undetected || mov.Reqd_time < 0.05) continue;

                    sMovTimingInfo = new MovTimingInfo ();
                    sMovTimingInfo.iMovTimingInfoType = Classes.MovTimingInfoType.IsCriticalMovement;
                    sMovTimingInfo.iPedCrossingType = Classes.PedCrossingType.IsNotPedestrian;
                    sMovTimingInfo.site_id = outputset.Site.Intersectionid;
                    sMovTimingInfo.mov = mov;
                    sMovTimingInfo.mov_display_id = mov.MovementDisplayID;
                    sMovTimingInfo.GreenperiodNum = mov.Greenperiod;
                    // Zero marks the maximum green period as not yet computed; FilterList fills it
                    // for every row.
                    sMovTimingInfo.MaxGreenPeriodForOD = 0;

                    sMovTimingInfo.MC = mov.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay;
                    sMovTimingInfo.Critical = mov.Critical_mov;

                    var FirstPhase = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault ( p => p.Position == mov.Start_phase );
                    var EndPhase = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault ( p => p.Position == mov.End_phase );

                    sMovTimingInfo.FromPhPos = mov.Start_phase;
                    sMovTimingInfo.FromPhaseName = FirstPhase.Phase.Name;
                    // The index in the sorted phase list, not the stored Position, is what
                    // FilterList uses to order rows and build paths.
                    sMovTimingInfo.FromPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList ().IndexOf ( FirstPhase );

                    sMovTimingInfo.ToPhPos = mov.End_phase;
                    sMovTimingInfo.ToPhaseName = EndPhase.Phase.Name;
                    sMovTimingInfo.ToPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList ().IndexOf ( EndPhase );

                    sMovTimingInfo.ReqMovTime = mov.Reqd_time;
                    sMovTimingInfo.EffGreenTime = mov.Eff_green;
                    // When green ends before it starts in the cycle, the span wraps. Example:
                    // start 50, end 10, cycle 90 gives -40, then 50 after the correction. Equal
                    // start and end give 0, which becomes a full cycle.
                    sMovTimingInfo.DisplayedGreenTime = ( mov.Displayed_end_time - mov.Displayed_start_time );

                    // Normally the Green Start Time is less than Green End Time, but sometimes it is opposite
                    // We need to display the rest green time in the next circle
                    if ( sMovTimingInfo.DisplayedGreenTime <= 0d ) 
                        sMovTimingInfo.DisplayedGreenTime += outputset.CurrentOutputSequence.Cycle_time;

                    sMovTimingInfo.Origin = (int)mov.Output_movement_vehicle_od_mc.MovVehOD.Origin;
                    // Converts the origin/destination pair into a local turn; together with Origin
                    // and site_id this forms the OD key FilterList groups on.
                    sMovTimingInfo.LocalDestination = Movement_vehicle_od.CovertODToLocalTurn ( (int)mov.Output_movement_vehicle_od_mc.MovVehOD.Origin, (int)mov.Output_movement_vehicle_od_mc.MovVehOD.Destination );
                    sMovTimingInfo.sOrientation = (int)leg.Orientation;
                    // A negative Path means unassigned; FilterList's path loop runs until no row
                    // has one.
                    sMovTimingInfo.Path = -1;
                    sMovTimingInfo.iCCGSitePosition = 0;

                    movList.Add ( sMovTimingInfo );
                }
            }
            // Gather critical movements of pedestrian
            foreach (var mov_ped_gps in movs)
            {
                // Same 0.05 cut-off as for vehicles; pedestrians have no Undetected check here.
                if (mov_ped_gps.Reqd_time < 0.05) continue;

                var sMovTimingInfoPed = new MovTimingInfo();
                sMovTimingInfoPed.iMovTimingInfoType = Classes.MovTimingInfoType.IsPedestrianMovement;
                // The pedestrian crossing type is carried as its integer value.
                sMovTimingInfoPed.iPedCrossingType = (int)mov_ped_gps.Output_movement_ped.Type;

                sMovTimingInfoPed.mov = mov_ped_gps;
                sMovTimingInfoPed.mov_display_id = mov_ped_gps.MovementDisplayID;

                sMovTimingInfoPed.site_id = outputset.Site.Intersectionid;
                sMovTimingInfoPed.GreenperiodNum = mov_ped_gps.Greenperiod;
                sMovTimingInfoPed.MaxGreenPeriodForOD = 0;

                // Pedestrian rows have no movement class. Their LocalDestination is 0, so in
                // FilterList all pedestrian rows with the same origin and site share one OD group.
                sMovTimingInfoPed.MC = "";
                sMovTimingInfoPed.Critical = mov_ped_gps.Critical_mov;

                var FirstPhase = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == mov_ped_gps.Start_phase);
                var EndPhase = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == mov_ped_gps.End_phase);

                sMovTimingInfoPed.FromPhPos = mov_ped_gps.Start_phase;
                sMovTimingInfoPed.FromPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(FirstPhase);
                sMovTimingInfoPed.FromPhaseName = FirstPhase.Phase.Name;

                sMovTimingInfoPed.ToPhPos = mov_ped_gps.End_phase;
                sMovTimingInfoPed.ToPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(EndPhase);
                sMovTimingInfoPed.ToPhaseName = EndPhase.Phase.Name;

                sMovTimingInfoPed.ReqMovTime = mov_ped_gps.Reqd_time;
                sMovTimingInfoPed.EffGreenTime = mov_ped_gps.Eff_green;
                sMovTimingInfoPed.DisplayedGreenTime = (mov_ped_gps.Displayed_end_time - mov_ped_gps.Displayed_start_time);

                // Normally the Green Start Time is less than Green End Time, but sometimes it is opposite
                // We need to display the rest green time in the next circle
                if ( sMovTimingInfoPed.DisplayedGreenTime <= 0d )
                    sMovTimingInfoPed.DisplayedGreenTime += outputset.CurrentOutputSequence.Cycle_time;

                sMovTimingInfoPed.Origin = (int)mov_ped_gps.Output_movement_ped.Origin;
                sMovTimingInfoPed.LocalDestination = 0;
                sMovTimingInfoPed.sOrientation = 0;
                sMovTimingInfoPed.Path = -1;
                sMovTimingInfoPed.iCCGSitePosition = 0;

                movList.Add(sMovTimingInfoPed);
            }
            return movList;
        }

        /// <summary>
        /// Gathers info of dummy movements.
        /// </summary>
        /// <param name="outputset"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<MovTimingInfo> GetDummyMovements ( Outputset outputset )
        {
            var movList = new List<MovTimingInfo>();
            //Go through all dummy phases
            var dummyPhases = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Has_dummy);
            // Numbers the dummy rows D1, D2 and so on in sorted phase order.
            int counter = 1;
            foreach (var phase in dummyPhases)
            {
                var record = new MovTimingInfo();
                record.iMovTimingInfoType = Classes.MovTimingInfoType.IsDummyPhase;
                record.iPedCrossingType = Classes.PedCrossingType.IsNotPedestrian;
                // Dummy rows all share an empty site_id and zero Origin and LocalDestination.
                // FilterList therefore treats them as one OD group with any other row that has
                // those values.
                record.site_id = "";
                record.mov = null;
                record.mov_display_id = "D" + counter;
                // Post-increment: the first dummy gets green period 1 and leaves counter at 2,
                // matching its D1 label.
                record.GreenperiodNum = counter++;
                record.MaxGreenPeriodForOD = 0;
                record.MC = "Dummy";
                record.FromPhPos = phase.Position;
                record.FromPhaseName = phase.Phase.Name;
                record.FromPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(phase);
                // The next phase position wraps with the phase count; with four phases, position 3
                // maps to 0. If no phase holds the computed position, ToPhaseName and ToPhaseIdx
                // keep their MovTimingInfo defaults.
                record.ToPhPos = (phase.Position + 1) % outputset.CurrentOutputSequence.Output_phases.Count();
                // SingleOrDefault throws if two output phases share this position.
                var ToPhase = outputset.CurrentOutputSequence.Output_phases.SingleOrDefault(p => p.Position == record.ToPhPos);
                record.ReqMovTime = phase.Dummy_reqd_time;
                record.EffGreenTime = phase.Dummy_eff_green;
                record.DisplayedGreenTime = phase.Displayed_green_time;
                if (ToPhase != null)
                {
                    record.ToPhaseName = ToPhase.Phase.Name;
                    record.ToPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(ToPhase);
                }
                // Dummy phases always count as critical, which ranks them ahead of non-critical
                // rows with the same phases in the sort.
                record.Critical = true;
                record.Path = -1;
                record.sOrientation = 0;
                record.Origin = 0;
                record.LocalDestination = 0;
                record.iCCGSitePosition = 0;
                movList.Add(record);
            }
            return movList;
        }

        /// <summary>
        /// Filter the temporary critical movements list with phase coloring paths generated. 
        /// It accepts a list of MovTimingInfo and return a filtered list.
        /// MovTimingInfo is a public class containing all information that Diagramming function needs, please see 
        /// the MovTimingInfo class definition for details.
        /// </summary>
        /// <param name="sMovTimingInfoList"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<MovTimingInfo> FilterList ( System.Collections.Generic.List<MovTimingInfo> sMovTimingInfoList )
        {
            // Set the maximum green period number of each origin / destination
            for (int i = 0; i < sMovTimingInfoList.Count(); i++)
            {
                // A row already set was reached by the forward pass of an earlier row with the
                // same OD key, so its group is done.
                if (sMovTimingInfoList[i].MaxGreenPeriodForOD != 0) continue;

                // Max green period over rows with the same origin, local destination and site.
                // Example: rows for one OD at green periods 1 and 2 both get 2.
                var maxValue = sMovTimingInfoList.Where(od => od.Origin == sMovTimingInfoList[i].Origin &&
                                                              od.LocalDestination == sMovTimingInfoList[i].LocalDestination &&
                                                              od.site_id == sMovTimingInfoList[i].site_id).Max(od => od.GreenperiodNum);

                // The scan can start at i because any matching row before i would already have set
                // this group's value.
                for (int idxMaxGreenPeriodForOD = i; idxMaxGreenPeriodForOD < sMovTimingInfoList.Count(); idxMaxGreenPeriodForOD++)
                {
                    if (sMovTimingInfoList[i].Origin == sMovTimingInfoList[idxMaxGreenPeriodForOD].Origin &&
                        sMovTimingInfoList[i].LocalDestination == sMovTimingInfoList[idxMaxGreenPeriodForOD].LocalDestination &&
                        sMovTimingInfoList[i].site_id == sMovTimingInfoList[idxMaxGreenPeriodForOD].site_id)
                    {
                        sMovTimingInfoList[idxMaxGreenPeriodForOD].MaxGreenPeriodForOD = maxValue;
                    }
                }
            }

            // Orders rows by start phase index, then non-wrapping before wrapping, then end phase,
            // critical first, longest required time first, and finally a type-specific tie-break.
            sMovTimingInfoList.Sort ( delegate (MovTimingInfo s1, MovTimingInfo s2 )
            {
                // sort by Start Time of each movement
                var num = s1.FromPhaseIdx.CompareTo ( s2.FromPhaseIdx );

                if ( num != 0 ) return ( num );

                // a movement ending within the cycle goes before one continuing into the next cycle
                if ( s1.ToPhaseIdx > s1.FromPhaseIdx && s2.ToPhaseIdx < s2.FromPhaseIdx ) return -1;

                // Mirror of the previous case. Example: two rows starting at index 2, one ending
                // at 3 and one ending at 0; the one ending at 3 comes first.
                if ( s1.ToPhaseIdx < s1.FromPhaseIdx && s2.ToPhaseIdx > s2.FromPhaseIdx ) return 1;

                // E.g. P1 starts all red ( k ) and then continues ( k ) - keep them together, 
                // otherwise red portions become separated by another starting phase
                num = s1.ToPhaseIdx.CompareTo ( s2.ToPhaseIdx );

                if ( num != 0 ) return ( num );

                // bool.CompareTo puts false before true, so negating it puts critical rows first.
                num = -1 * s1.Critical.CompareTo ( s2.Critical );

                if ( num != 0 ) return ( num );

                // sort by Length of each movement
                num = -1 * s1.ReqMovTime.CompareTo ( s2.ReqMovTime );

                // The required-time comparison is negated so longer movements sort first.
                if ( num != 0 ) return ( num );

                // Ties between two timing-path movements fall back to their Position.
                if ( s1.mov is Output_phase_mov_timing_path_mov && s2.mov is Output_phase_mov_timing_path_mov )
                {
                    return ( s1.mov as Output_phase_mov_timing_path_mov ).Position.CompareTo (
                        ( s2.mov as Output_phase_mov_timing_path_mov ).Position );
                }

                // Ties between two vehicle green-period movements fall back to their green period.
                if ( s1.mov is Output_movement_vehicle_od_mc_gp && s2.mov is Output_movement_vehicle_od_mc_gp )
                {
                    return ( ( s1.mov as Output_movement_vehicle_od_mc_gp ).Greenperiod.CompareTo (
                        ( s2.mov as Output_movement_vehicle_od_mc_gp ).Greenperiod ) );
                }

                // Remaining ties, including dummy rows whose mov is null and counts as 0, are
                // broken by hash code.
                return ( s1.mov?.GetHashCode () ?? 0 ).CompareTo ( s2.mov?.GetHashCode () ?? 0 );
            } );

            // Keep one movement for each pair of start and end phases
            var filteredList = sMovTimingInfoList
                .GroupBy ( ph => new { ph.FromPhaseIdx, ph.ToPhaseIdx } )
                .Select ( g => g.First () )
                .ToList ();

            // Assign the phase coloring paths
            var path = 1;
            // GroupBy keeps groups in first-seen order and items in source order, so each kept row
            // is the one the sort ranked highest for its start/end pair. Each pass starts a new
            // path at the first unassigned row. Example: sorted rows A 0→2, B 1→3, C 2→4, D 4→0.
            // Path 1 takes A, skips B because it starts inside A, takes C, then closes with D.
            // Path 2 is B alone.
            while ( filteredList.Count ( s => s.Path < 0 ) > 0 )
            {
                // The 0 that FirstOrDefault would return if nothing matched is never used, because
                // the loop condition guarantees an unassigned row exists.
                var idx = filteredList
                    .Select ( ( info, index ) => new { info, index } )
                    .Where ( pair => pair.info.Path < 0 )
                    .Select ( pair => pair.index )
                    .FirstOrDefault ();

                filteredList[idx].Path = path;
                var endPhaseIdx = filteredList[idx].ToPhaseIdx;
                var startPhaseIdx = filteredList[idx].FromPhaseIdx;

                // Only a seed that ends after it starts is extended; a wrapping or single-phase
                // seed stays alone on its path.
                if ( endPhaseIdx > startPhaseIdx )
                {
                    for ( idx = idx + 1; idx < filteredList.Count (); idx++ )
                    {
                        var item = filteredList[idx];

                        // Rows already on a path are skipped, as are rows that start before the
                        // current path end; a row may start exactly at the end phase.
                        if ( item.Path >= 0 || item.FromPhaseIdx < endPhaseIdx ) continue;

                        // a movement continuing into the next cycle must end before the path starts
                        if ( item.ToPhaseIdx <= item.FromPhaseIdx &&
                             ( item.ToPhaseIdx == item.FromPhaseIdx || item.ToPhaseIdx > startPhaseIdx ) ) continue;

                        // The row has passed the checks: it either ends after it starts, or it
                        // wraps and ends at or before the path's start phase.
                        item.Path = path;

                        // Only a wrapping row can end at or before the current end, because a
                        // non-wrapping row here starts at or after it. Such a row closes the path
                        // around the cycle.
                        if ( item.ToPhaseIdx <= endPhaseIdx ) break;

                        // A non-wrapping row extends the path, so the next row must start at or
                        // after its end.
                        endPhaseIdx = item.ToPhaseIdx;
                    }
                }

                path++;
            }

            return filteredList;
        }


        /// <summary>
        /// generates the sorted critical movement list based on timing.
        /// </summary>
        /// <param name="outputset"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<MovTimingInfo> GenerateCriticalMovementDisplay ( Outputset outputset )
        {
            var temp = GetSiteMovements(outputset);
            temp.AddRange(GetDummyMovements(outputset));
            // Vehicle and pedestrian rows are added before dummy rows, but FilterList reorders
            // them all by its sort.
            return FilterList(temp);
        }

        /// <summary>
        /// Method to set drawing output
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without an output set, nothing is rebuilt and the existing content stays.
            if (Outputset == null)
            {
                return;
            }

            // The diagram is rebuilt before the footnotes are decided.
            populateContent();

            // An attached template fragment decides footnote visibility and takes precedence over
            // the standard report settings below.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    runPhaseMovementTimingComment.Text =
                        TryFindResource ( "reportCriticalMovementsPhaseMovementNote" ) as string;
                    generateReportDescription();
                }
                else
                {
                    runPhaseMovementTimingComment.Text = "";
                    // Hiding footnotes also clears the diagnostic rows, so notes from an earlier
                    // rebuild do not remain.
                    rowgroupDiagnosticMessages.Rows.Clear();
                }
                return;
            }

            // Without a template fragment, footnote visibility comes from the standard report
            // settings entry with these report and fragment IDs.
            var flag = (
                from s in (
                    from s in AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings
                    where s.ReportID == 113
                    select s).FirstOrDefault().StandardReportFragmentSettings
                where s.ReportFragmentID == 11301
                select s).FirstOrDefault().FootnotesVisible;

            if (!flag)
            {
                runPhaseMovementTimingComment.Text = "";
                rowgroupDiagnosticMessages.Rows.Clear();
            }
            else
            {
                runPhaseMovementTimingComment.Text = TryFindResource("reportCriticalMovementsPhaseMovementNote") as string;
                generateReportDescription();
            }
        }


        /// <summary>
        /// populate content in the document
        /// </summary>
        private void populateContent()
        {
            //generates critical movement and phase timing diagram data 
            List<MovTimingInfo> sMovTimingInfoList = CriticalMovementsHelper.GenerateCriticalMovementDisplay(Outputset);

            if (contentPhaseTimingParagraph != null)
            {
                // Removes the previous diagram so each rebuild replaces it rather than adding
                // another.
                contentPhaseTimingParagraph.Inlines.Clear();
                // With StretchDirection DownOnly, the diagram shrinks to fit the 900-unit width
                // but is never enlarged.
                var timingViewbox = new Viewbox
                {
                    Width = 900.0,
                    Margin = new Thickness(5, 0, 0, 0),
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = new CriticalMovementsPhaseTimingDiagram(sMovTimingInfoList, false) {Outputset = Outputset}
                };

                // Measuring and arranging by hand sets DesiredSize and ActualHeight before the
                // element is in a visual tree, so the copy size below can be computed.
                timingViewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                timingViewbox.Arrange(new Rect(0, 0, timingViewbox.DesiredSize.Width,
                                               timingViewbox.DesiredSize.Height));
                // The preferred copy-source size is set to twice the laid-out width and height.
                contentPhaseTimingParagraph.Inlines.Add(
                    new BitmappableInlineUIContainer(timingViewbox)
                        {
                            PreferredCopySourceWidth = timingViewbox.Width*2,
                            PreferredCopySourceHeight = timingViewbox.ActualHeight*2,
                        }
                    );
            }
        }

        /// <summary>
        /// Clears the rows first so repeated rebuilds do not pile up notes, then lets ReportCommon
        /// add its notes for the current output set.
        /// </summary>
        void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear();

            if (Outputset != null)
            {
                ReportCommon.AddAWSCAndUnsettledResultNote(Outputset, rowgroupDiagnosticMessages);
            }
        }
    }
}
