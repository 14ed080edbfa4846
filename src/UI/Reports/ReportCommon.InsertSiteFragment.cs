/*
 * Builds one site report fragment, chosen by a numeric fragment ID, and appends its content to a
 * shared FlowDocument. A first switch handles the input-side fragments, and it runs before the
 * HasOutputset check, so those fragments appear even when the site has no results. Every later
 * stage needs an output set. Modules 106 and 105 (fragmentID / 100) map the last two digits to a
 * lane or movement display defined in user settings. All other IDs go through a second switch,
 * whose default branch covers the 129xx and 130xx families. Each case creates a FlowDoc object and
 * sets Site and any extra properties, then CopyAllSectionsToReport moves its sections into the
 * document. Many cases then add the object, or a part of it, to _objectToDisposeList so the caller
 * can dispose it later. When isUserReport is true, a fragment-name heading is inserted before the
 * document's last block and the template fragment is handed to the report.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.ReportFragments.SiteReportFragments;
using AlroVex.SI.UI.UserSettings;
using static AlroVex.SI.Resources.SIResourceManager;

namespace AlroVex.SI.UI.Reports
{
    static partial class ReportCommon
    {
        #region Methods

        /// <summary>
        /// Adds the fragment identified by fragmentID for the given site to document. mClass
        /// selects the movement class passed to some fragments; its default of 0 also sets MCClass
        /// on the display fragments. userReportTemplateReportFragment is only read when
        /// isUserReport is true. The method never reassigns document or the list. It only adds
        /// blocks and items to them, and forwards document by ref to CopyAllSectionsToReport. An ID
        /// that matches no case and no module rule leaves both unchanged.
        /// </summary>
        public static void InsertSiteFragment(int fragmentID, SI.Data.Site site, ref FlowDocument document, 
            ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, 
            UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // SingleOrDefault yields null when the site has no movement class equal to mClass, and
            // throws if more than one matches. The result is used only by the phase sequence,
            // movement ID, phase timing and phasing summary fragments, which receive it as
            // MovementClass, so they can receive null.
            SI.Data.Movement_class movementClass = site.IncludedMovementClassesWithAllMC.SingleOrDefault(item => item.MC_class == mClass);
            // Integer division drops the last two digits and leaves the module number, e.g. 10607
            // / 100 = 106 and 12905 / 100 = 129. The module number drives the 105, 106 and 130
            // branches below and also gives the StandardReportID values 103 and 131 used for the
            // pedestrian summary.
            int moduleId = fragmentID / 100;

            // Fragments that need no analysis results. None of these IDs has a case in the second
            // switch, and their modules are not 105, 106 or 130 and do not start with 129. After
            // the break, control therefore passes through the later stages without adding anything
            // more.
            switch (fragmentID)
            {
                case 10101:
                    // The layout fragment is disposed when this using block ends. Its SiteLayout
                    // is queued separately in _objectToDisposeList, so the caller, not this block,
                    // disposes it.
                    using (var report = new SiteLayoutFlowDoc())
                    {
                        // InsertBefore places the heading ahead of the block that currently ends
                        // the document, not at the very end. The document is therefore expected to
                        // hold at least one block when a user report is built.
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Site Layout", new Paragraph()));
                        report.Site = site;
                        _objectToDisposeList.Add(report.SiteLayout);
                        // Copying happens inside the using block, so the sections are moved into
                        // the document before the fragment object is disposed.
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 10203:
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Input Volumes", new Paragraph()));
                        // Unlike the layout fragment, this object is created without using, and
                        // the whole report is queued for the caller to dispose once its sections
                        // have been copied.
                        var report = new SiteInputVolumesFlowDoc();
                        report.Site = site;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 12301:
                    // The phase sequence is only produced for signalised sites. For any other site
                    // type the heading is skipped as well, because it sits inside the same check.
                    if (site.IsSignals)
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Input Phase Sequence", new Paragraph()));
                        // The movement class found at the top is passed here, so it is null when
                        // no class matches mClass. The object is disposed as soon as its sections
                        // have been copied.
                        using (var report = new SitePhaseSequenceFlowDoc())
                        { report.MovementClass = movementClass; report.Site = site; CopyAllSectionsToReport(report, ref document); }
                    }
                    break;
                case 12401:
                    // Movement IDs and Diagnostics have no site-type check. They are always added,
                    // with a heading in user reports.
                    if (isUserReport)
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Movement IDs", new Paragraph()));
                    using (var report = new SiteMovementIDsFlowDoc())
                    { report.Site = site; report.MovementClass = movementClass; CopyAllSectionsToReport(report, ref document); }
                    break;
                case 12501:
                    if (isUserReport)
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Diagnostics", new Paragraph()));
                    using (var report = new SiteDiagnosticsFlowDoc())
                    { report.Site = site; CopyAllSectionsToReport(report, ref document); }
                    break;
            }

            // Every fragment from here on reads analysis output. Without an output set the method
            // stops after the first switch, so an ID such as 10301 adds nothing at all, not even a
            // heading.
            if (!site.HasOutputset)
                return;

            // Module 106 covers a range of lane displays rather than fixed cases. Any 106xx ID is
            // handled here and returns before the second switch.
            if (moduleId == 106)
            {
                // The last two digits are the lane display ID. For example, 10607 % 100 = 7, which
                // is matched against ResMovDisplay.Lanedisplay_id in the user's lane display
                // options.
                int fragmentLaneDisplayID = fragmentID % 100;
                Options_LaneDisplay laneDisplay = UserSettingsManager.Options_LaneDisplays.FirstOrDefault(o => o.ResMovDisplay.Lanedisplay_id == fragmentLaneDisplayID);
                // An unknown lane display ID adds nothing, with no heading, and also skips the
                // second switch.
                if (laneDisplay == null)
                    return;

                // User report headings for this module use the name from the matching options
                // entry, not a fixed string.
                if (isUserReport)
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(laneDisplay.Name, new Paragraph()));
                var report = new SiteLaneDisplayFlowDoc();
                report.Site = site;
                report.MovementDisplayInfo = laneDisplay.ResMovDisplay;
                // The template fragment is only passed on for user reports. Otherwise the report
                // keeps whatever default that property has.
                if (isUserReport)
                    report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                // Only the SiteLayout of this fragment is queued for disposal, and it is queued
                // before the sections are copied.
                _objectToDisposeList.Add(report.SiteLayout);
                CopyAllSectionsToReport(report, ref document);
                return;
            }

            // Module 105 handles movement displays the same way: the last two digits choose an
            // entry from the user's movement display options.
            if (moduleId == 105)
            {
                // For example, 10512 % 100 = 12, which is compared with
                // ResMovDisplay.Movementdisplay_id. FirstOrDefault takes the first match if
                // several options share that ID.
                int fragmentMovDisplayID = fragmentID % 100;
                Options_MovementDisplay movementDisplay = UserSettingsManager.Options_MovementDisplays.FirstOrDefault(o => o.ResMovDisplay.Movementdisplay_id == fragmentMovDisplayID);
                // With no matching option nothing is added, not even the heading.
                if (movementDisplay == null)
                    return;

                if (isUserReport)
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(movementDisplay.Name, new Paragraph()));

                // A user option picks the layout. The classic format uses
                // SiteMovementDisplayFlowDoc; otherwise a SiteSimpleDisplayFlowDoc is built from
                // the same display info and class.
                if (UserSettingsManager.UserOptions.Is_movement_display_in_classic_format)
                {
                    var report = new SiteMovementDisplayFlowDoc();
                    report.Site = site;
                    report.MovementDisplayInfo = movementDisplay.ResMovDisplay;
                    report.MCClass = mClass;
                    if (isUserReport)
                        report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                    // The classic report is refreshed explicitly after all its properties are set
                    // and before its sections are copied. Without this call the copy would take
                    // whatever content the report held before these properties were applied.
                    report.Refresh();
                    CopyAllSectionsToReport(report, ref document);
                    _objectToDisposeList.Add(report);
                }
                else
                {
                    // IsMovementDisplay is set to true here. The 130xx branch at the end builds
                    // the same type with false, and that flag is the only initializer difference
                    // between the two.
                    var report = new SiteSimpleDisplayFlowDoc
                    {
                        IsMovementDisplay = true,
                        MovementDisplayInfo = movementDisplay.ResMovDisplay,
                        MCClass = mClass
                    };
                    // Site is assigned after the initializer, so the display info, class and flag
                    // are already in place when Site is set.
                    report.Site = site;
                    if (isUserReport)
                        report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                    CopyAllSectionsToReport(report, ref document);
                    _objectToDisposeList.Add(report);
                }
                return;
            }

            // Second switch for fragments that need analysis output. Many cases are gated by the
            // site's control type (IsSignals, IsSignControlled, IsRoundabout, IsRoundaboutMetered)
            // or by Analysis_method_flag. When a gate is false, the case adds nothing, and no
            // heading either.
            switch (fragmentID)
            {
                // The intersection summaries, the vehicle movement summary and the lane summaries
                // have no site-type check. They only set the template fragment, and add no heading
                // of their own.
                case 10701:
                    {
                        var report = new SiteIntersectionSummaryHourlyFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10702:
                    {
                        var report = new SiteIntersectionSummaryAnnualFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10301:
                    {
                        // Vehicle movement summary, added for every site with output.
                        var report = new SiteMovementSummaryVehFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10302:
                    // The pedestrian movement summary here needs both signals and running
                    // pedestrian movements. The same class is reused by 13103 without that check.
                    if (site.IsSignals && site.HasRunningMovementPeds)
                    {
                        var report = new SiteMovementSummaryPedFlowDoc();
                        // The module number is passed as StandardReportID: 10302 / 100 = 103,
                        // while case 13103 sets 131.
                        report.StandardReportID = 103;
                        report.Site = site;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10801:
                    {
                        // Lane summary, followed by its merge analysis (10802) and variable demand
                        // analysis (10803) variants, all ungated.
                        var report = new SiteLaneSummaryFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10802:
                    {
                        var report = new SiteLaneSummaryMergeAnalysisFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10803:
                    {
                        var report = new SiteLaneSummaryVariableDemandAnalysisFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10901:
                    {
                        // Lane flows, ungated and without a heading.
                        var report = new SiteLaneFlowsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // LOS Summary inserts its own heading and queues both its SiteLayout and the
                // report itself. Both are queued before copying, not after.
                case 11001:
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("LOS Summary", new Paragraph()));
                        var report = new SiteLOSSummaryFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        _objectToDisposeList.Add(report.SiteLayout);
                        _objectToDisposeList.Add(report);
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                // These demand and flow fragments (10201, 10202, 10205) add a fixed heading in
                // user reports. Unlike the input volumes case (10203), they sit after the output
                // set check.
                case 10201:
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Approach Movement Demand Flows", new Paragraph()));
                        var report = new SiteODDemandFlowsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10202:
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Approach and Exit Flows", new Paragraph()));
                        var report = new SiteApproachExitFlowFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10204:
                    // Circulating flows are only produced for roundabout sites.
                    if (site.IsRoundabout)
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Roundabout Circulating Flows", new Paragraph()));
                        var report = new SiteRouCircFlowsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 10205:
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Approach Movement Arrival Flows", new Paragraph()));
                        var report = new SiteODArrivalFlowsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // The phase timing and phasing summaries are signalised-only and receive the
                // movement class chosen by mClass, which may be null.
                case 10401:
                    if (site.IsSignals)
                    {
                        var report = new SitePhaseTimingSummaryFlowDoc();
                        report.Site = site;
                        report.MovementClass = movementClass;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 10402:
                    if (site.IsSignals)
                    {
                        var report = new SitePhasingSummaryFlowDoc();
                        report.Site = site;
                        report.MovementClass = movementClass;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        // The report's phase displays are queued right after Site and
                        // MovementClass are set, before copying. List.AddRange throws if
                        // PhaseDisplayList is null.
                        _objectToDisposeList.AddRange(report.PhaseDisplayList);
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                // Fragments 11101 to 11106 are all signalised-only timing and actuation analyses.
                // They differ only in the FlowDoc type they create.
                case 11101:
                    if (site.IsSignals)
                    {
                        var report = new SiteTimingAnalysisMovFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11102:
                    if (site.IsSignals)
                    {
                        var report = new SitePhaseActuationAnalysisFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11103:
                    if (site.IsSignals)
                    {
                        var report = new SiteTimingAnalysisCritMovFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 11104:
                    if (site.IsSignals)
                    {
                        var report = new SiteTimingAnalysisPhaseInfoFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 11105:
                    if (site.IsSignals)
                    {
                        var report = new SiteTimingAnalysisPhaseYRFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 11106:
                    if (site.IsSignals)
                    {
                        var report = new SiteTimingAnalysisMovDataFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                // The 112xx movement timing fragments are likewise limited to signalised sites.
                case 11201:
                    if (site.IsSignals)
                    {
                        var report = new SiteMovementTimingFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 11202:
                    if (site.IsSignals)
                    {
                        var report = new SiteMovementTimingEffectiveFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11203:
                    if (site.IsSignals)
                    {
                        var report = new SiteMovementTimingPedestrianFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                // Critical movement table and diagram, both signalised-only.
                case 11301:
                    if (site.IsSignals)
                    {
                        var report = new SiteCriticalMovementFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 11302:
                    if (site.IsSignals)
                    {
                        var report = new SiteCriticalMovementDiagramFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                // The 114xx saturation flow fragments by lane, PCU equivalent and movement are
                // signalised-only.
                case 11401:
                    if (site.IsSignals)
                    {
                        var report = new SiteSaturationFlowsLaneFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11402:
                    if (site.IsSignals)
                    {
                        var report = new SiteSaturationFlowsPCUEquivFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                    }
                    break;
                case 11403:
                    if (site.IsSignals)
                    {
                        var report = new SiteSaturationFlowsMovFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Signal coordination by movement and by lane, signalised-only.
                case 11501:
                    if (site.IsSignals)
                    {
                        var report = new SiteSignalCoordinationMovFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11502:
                    if (site.IsSignals)
                    {
                        var report = new SiteSignalCoordinationLaneFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // The 116xx sign control fragments need IsSignControlled.
                case 11601:
                    if (site.IsSignControlled)
                    {
                        var report = new SiteSignControlBasicFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11602:
                    if (site.IsSignControlled)
                    {
                        var report = new SiteSignControlGapParaFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Unlike 11601, 11602 and 11604, this case has no IsSignControlled check, so it is
                // added for any site with output.
                case 11603:
                    {
                        var report = new SiteSignControlGapCycLaneFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11604:
                    if (site.IsSignControlled)
                    {
                        var report = new SiteSignControlGapCycMovFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Fragments 11701 to 11705 are roundabout-only analyses.
                case 11701:
                    if (site.IsRoundabout)
                    {
                        var report = new SiteRouAnalysisBasicFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11702:
                    if (site.IsRoundabout)
                    {
                        var report = new SiteRouAnalysisStreamParamFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11703:
                    if (site.IsRoundabout)
                    {
                        var report = new SiteRouAnalysisCircLaneFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11704:
                    if (site.IsRoundabout)
                    {
                        var report = new SiteRouAnalysisGapAccLaneFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11705:
                    if (site.IsRoundabout)
                    {
                        var report = new SiteRouAnalysisGapAccMovFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 11801:
                    // Site graphs are only produced when the most recent output set's
                    // Analysis_method_flag is 0. The same test gates the variable run fragments
                    // 12201 and 12202.
                    if (site.Outputset_Mostrecent.Analysis_method_flag == 0)
                    {
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Site Graphs", new Paragraph()));
                        var report = new SiteGraphFlowDoc { Site = site };
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);

                        // Standalone graph reports also rewrite two named Runs in the host
                        // document. FindName returns null for a missing name, and the as cast
                        // yields null for an element that is not a Run, so each update is simply
                        // skipped in those cases. For example, a GraphsTitle of "X" gives the
                        // title "SITE GRAPHS - X".
                        if (!isUserReport)
                        {
                            var runDisplaySubtitle = document.FindName("runDisplaySubtitle") as Run;
                            if (runDisplaySubtitle != null)
                                runDisplaySubtitle.Text = report.GraphSubtitle;
                            var runReportTitle = document.FindName("runReportTitle") as Run;
                            if (runReportTitle != null)
                                runReportTitle.Text = "SITE GRAPHS - " + report.GraphsTitle;
                        }
                    }
                    break;
                case 12101:
                    // Metering fragments need a metered roundabout. The settings fragment is
                    // disposed at the end of its using block, while the metered approach report is
                    // queued for the caller.
                    if (site.IsRoundaboutMetered)
                    {
                        using (var report = new SiteMeteringSettingsFlowDoc())
                        { report.Site = site; CopyAllSectionsToReport(report, ref document); }
                    }
                    break;
                case 12102:
                    if (site.IsRoundaboutMetered)
                    {
                        var report = new SiteMeteredApproachFlowDoc { Site = site };
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Variable run fragments share the Analysis_method_flag gate of the site graphs
                // and also pass the template fragment.
                case 12201:
                    if (site.Outputset_Mostrecent.Analysis_method_flag == 0)
                    {
                        var report = new SiteVariableRunHourlyFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 12202:
                    if (site.Outputset_Mostrecent.Analysis_method_flag == 0)
                    {
                        var report = new SiteVariableRunAnnualFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Multi-sequence analysis and the 127xx queue and flow statistics fragments have
                // no site-type check.
                case 12601:
                    {
                        var report = new SiteMultiSequenceAnalysis { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 12701:
                    {
                        var report = new SiteQueueAnalysisFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 12702:
                    {
                        var report = new SiteLaneQueueVehiclesFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 12703:
                    {
                        var report = new SiteUninterruptedFlowStatsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 12704:
                    {
                        var report = new SitePedestrianQueuesFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Uses the shared display resource with ID 33 from ResMovementDisplays. The user
                // report heading comes from its Name_Approach, not its Name, and the caller's
                // mClass is passed as MCClass.
                case 12801:
                    {
                        // SingleOrDefault throws if more than one resource carries ID 33.
                        Res_movementdisplay resources = ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 33);
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(resources.Name_Approach, new Paragraph()));
                        var report = new SiteSimpleDisplayFlowDoc();
                        report.MovementDisplayInfo = resources;
                        report.MCClass = mClass;
                        report.Site = site;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Pedestrian fragments 13101 to 13108 are added without site-type checks.
                case 13101:
                    {
                        var report = new SitePedTimingInformationFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13102:
                    {
                        var report = new SitePedActuationAnalysisFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13103:
                    {
                        // Reuses the pedestrian movement summary with StandardReportID 131 (13103
                        // / 100). Unlike 10302, this case does not require signals or running
                        // pedestrian movements.
                        var report = new SiteMovementSummaryPedFlowDoc();
                        report.Site = site;
                        report.StandardReportID = 131;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13104:
                    {
                        var report = new SitePedTimingDataFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13105:
                    {
                        var report = new SitePedMovementDataFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13106:
                    {
                        var report = new SitePedUnsignalisedCrossingFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13107:
                    {
                        var report = new SitePedestrianRoundaboutEffectsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13108:
                    {
                        var report = new SitePedestrianRoundaboutExitEffectsFlowDoc { Site = site };
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Reuses the sign control gap/cycle lane report and passes fragmentID as ReportID
                // to tell it apart from 11603. It is added for sign-controlled sites, or for any
                // site where at least one leg has vehicle movements for a zebra crossing.
                case 13109:
                    if (site.IsSignControlled || site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
                    {
                        var report = new SiteSignControlGapCycLaneFlowDoc();
                        report.Site = site;
                        report.ReportID = fragmentID;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // The three fuel, emissions and cost fragments (total, annual, rate) take only
                // Site. They get neither a heading nor the template fragment.
                case 13201:
                    {
                        var report = new SiteFuelEmissionsCostTotalFlowDoc { Site = site };
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13202:
                    {
                        var report = new SiteFuelEmissionsCostAnnualFlowDoc { Site = site };
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                case 13203:
                    {
                        var report = new SiteFuelEmissionsCostRateFlowDoc { Site = site };
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Like 12801 but with display resource 51. MCClass is always 0 here, whatever
                // mClass was passed.
                case 13301:
                    {
                        Res_movementdisplay resources = ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 51);
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(resources.Name_Approach, new Paragraph()));
                        var report = new SiteSimpleDisplayFlowDoc();
                        report.MovementDisplayInfo = resources;
                        report.MCClass = 0;
                        report.Site = site;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    break;
                // Default handles ID families without explicit cases. The 129 test works on the
                // decimal text, so it matches any ID whose digits begin with 129.
                default:
                    if (fragmentID.ToString().StartsWith("129"))
                    {
                        // 12901 shows arrival values and 12905 shows input values. Any other
                        // 129-prefixed ID, e.g. 12903, leaves both flags false and gets the
                        // "Movement Flows - Demand" heading.
                        bool showArrival = fragmentID == 12901;
                        bool showInput = fragmentID == 12905;
                        // Every 129 variant uses display resource 34 and the caller's mClass. The
                        // two flags alone decide which values the report shows.
                        Res_movementdisplay movDisplayInfo = ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 34);
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock,
                                AddSiteReportFragmentName(showArrival ? "Movement Flows - Arrival" : showInput ? "Movement Flows - Input" : "Movement Flows - Demand", new Paragraph()));
                        var report = new SiteSimpleDisplayFlowDoc();
                        report.MovementDisplayInfo = movDisplayInfo;
                        report.ShowArrivalValues = showArrival;
                        report.ShowInputValues = showInput;
                        report.MCClass = mClass;
                        report.Site = site;
                        if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    else if (moduleId == 130)
                    {
                        // Module 130 picks a shared display resource by its last two digits, e.g.
                        // 13007 % 100 = 7. An ID with no matching resource adds nothing. Unlike
                        // module 105, this path reads ResMovementDisplays, not the user's options,
                        // and sets IsMovementDisplay to false.
                        int fragmentMovDisplayID = fragmentID % 100;
                        Res_movementdisplay res_movementDisplay = ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == fragmentMovDisplayID);
                        if (res_movementDisplay != null)
                        {
                            if (isUserReport)
                                document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(res_movementDisplay.Name, new Paragraph()));
                            var report = new SiteSimpleDisplayFlowDoc
                            {
                                IsMovementDisplay = false,
                                MovementDisplayInfo = res_movementDisplay,
                                MCClass = mClass
                            };
                            // As in the 105 simple display path, Site is set after the
                            // initializer, and the report is queued for the caller to dispose.
                            report.Site = site;
                            if (isUserReport) report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                            CopyAllSectionsToReport(report, ref document);
                            _objectToDisposeList.Add(report);
                        }
                    }
                    // Any other ID reaches this point having added nothing.
                    break;
            }
        }
        #endregion
    }
}
