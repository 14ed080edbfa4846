using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Data;
using System.Linq;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.ReportFragments.SiteReportFragments;
using AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments;
using AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments;

namespace AlroVex.SI.UI.Reports

{
    static partial class ReportCommon
    {
        #region --- Frag InsertNetworkSiteFragment

        /// <summary>
        /// Insert Network data summary into documet
        /// </summary>
        public static void InsertNetworkSiteFragment(int fragmentID, NetworkSite nsite, ref FlowDocument document, ref List<System.Object> _objectToDisposeList, int mClass = 0, bool isRouteSite = false, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // Starts a fresh, empty group list on every call, so any group fragment is always
            // added through this overload and is never left out because of an earlier site; the
            // result is not kept between calls.
            var pairedNetworkCCG = new List<Tuple<NetworkCCG, int>>();
            // Receives the omitted flag from the full overload; this overload reads it no further
            // and returns nothing to its caller.
            var showPhases = false;
            InsertNetworkSiteFragment(fragmentID, nsite, ref document, ref _objectToDisposeList, ref pairedNetworkCCG, ref showPhases, mClass, isRouteSite, isUserReport, null);
        }
        /// <summary>
        /// Adds the report section numbered fragmentID for one network site to the end of the
        /// document, as InsertSiteFragment does for a site on its own, with the network site
        /// fragments. A fragment that reports a whole common control group is added once per group:
        /// the first site of the group adds it and records the group and fragment in CCGFragments;
        /// for a later site of the same group it is left out and ccgOmitted is set, so the caller
        /// can say so. An unrecognised number, or one whose site condition fails, adds nothing.
        /// </summary>
        public static void InsertNetworkSiteFragment(int fragmentID, NetworkSite nsite, ref FlowDocument document, ref List<System.Object> _objectToDisposeList,
            ref List<Tuple<NetworkCCG, int>> CCGFragments, ref bool ccgOmitted, int mClass = 0, bool isRouteSite = false, bool isUserReport = false,
            UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // All site type tests below (signals, roundabout, sign control, metering) and the
            // site-level pages read this site, while output pages get the network site itself.
            Site site = nsite.Site;
            // Looks up the movement class whose MC_class equals mClass, 0 by default; gives null
            // when none matches, and SingleOrDefault throws if more than one does.
            Movement_class movementClass = site.IncludedMovementClassesWithAllMC.SingleOrDefault(item => item.MC_class == mClass);
            // Splits the id into a module and an item: for 10603, moduleId is 106 and fragmentID %
            // 100, used below, is 3.
            int moduleId = fragmentID / 100;

            // Input fragments: these show even for a network site that has not been run.
            switch (fragmentID)
            {
                // Site layout input page: it is built from the Site alone and has no group form,
                // so it goes in even for a site in a common control group.
                case 10101:
                    {
                        // A new layout document is built on each call.
                        var report = new SiteLayoutFlowDoc();
                        // The user report heading goes before the document's current last block,
                        // so these calls need the document to already hold at least one block.
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Site Layout", new Paragraph()));
                        // The site is assigned before the layout object is taken for the dispose
                        // list and before the sections are copied.
                        report.Site = site;
                        // The layout object and the report are both added to the dispose list; the
                        // layout goes in as a separate entry.
                        _objectToDisposeList.Add(report.SiteLayout);
                        CopyAllSectionsToReport(report, ref document);
                        // The report is added after its sections have been copied, and is left in
                        // the caller's list instead of being disposed here.
                        _objectToDisposeList.Add(report);
                    }
                    return;
                // Input volumes page; like the layout page it is built from the Site and has no
                // group form.
                case 10203:
                    {
                        // Here the heading is inserted before the report is built, while the
                        // layout case builds first; both place it ahead of the copied sections.
                        if (isUserReport)
                            document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName("Input Volumes", new Paragraph()));
                        // An object initializer sets Site at construction.
                        var report = new SiteInputVolumesFlowDoc { Site = site };
                        CopyAllSectionsToReport(report, ref document);
                        _objectToDisposeList.Add(report);
                    }
                    return;
                // Phase sequence exists only for signalised sites; for any other site type this id
                // adds nothing and returns.
                case 12301:
                    // The site form receives the Movement_class object found above (it may be
                    // null), while the group form receives the raw mClass number.
                    if (site.IsSignals)
                        InsertNetworkSiteOrCCGFragment(fragmentID, nsite, new NetworkSitePhaseSequenceFlowDoc { MovementClass = movementClass },
                            () => new NetworkSiteCCGPhaseSequenceFlowDoc { MovementClass = mClass }, ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted,
                            isUserReport ? userReportTemplateReportFragment : null);
                    // Returns whether or not anything was added, so the output checks below never
                    // see this id.
                    return;
                // Movement ids have no group factory (null), so the site form is used even when
                // the site belongs to a group.
                case 12401:
                    // The template fragment goes on only for user reports; otherwise null is
                    // passed and the helper leaves the document's template unset.
                    InsertNetworkSiteOrCCGFragment(fragmentID, nsite, new NetworkSiteMovementIDsFlowDoc { MovementClass = movementClass }, null,
                        ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
                    return;
                // Diagnostics takes no movement class and, with a null factory, has no group form
                // either.
                case 12501:
                    InsertNetworkSiteOrCCGFragment(fragmentID, nsite, new NetworkSiteDiagnosticsFlowDoc(), null,
                        ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
                    return;
            }

            // Every fragment below reads analysis results.
            if (nsite.SiteOutputset == null)
                return;

            // Module 106: lane displays, by the saved lane display option whose id is the last two
            // digits; module 105: movement displays likewise.
            if (moduleId == 106)
            {
                // Picks the first saved lane display whose id equals the last two digits: 10603
                // looks up lane display id 3. An id with no saved display adds nothing.
                Options_LaneDisplay laneDisplay = UserSettingsManager.Options_LaneDisplays.FirstOrDefault(o => o.ResMovDisplay.Lanedisplay_id == fragmentID % 100);
                if (laneDisplay == null)
                    return;
                // No group factory is passed for these displays, so the helper always adds the
                // site form and the heading never stands over an omitted group page.
                if (isUserReport)
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(laneDisplay.Name, new Paragraph()));
                // The chosen display's resource record configures the document; the display's name
                // was used only for the heading.
                InsertNetworkSiteOrCCGFragment(fragmentID, nsite, new NetworkSiteLaneDisplayFlowDoc { MovementDisplayInfo = laneDisplay.ResMovDisplay }, null,
                    ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
                return;
            }
            if (moduleId == 105)
            {
                // Movement displays follow the same rule against movement display ids: 10512 looks
                // up id 12.
                Options_MovementDisplay movementDisplay = UserSettingsManager.Options_MovementDisplays.FirstOrDefault(o => o.ResMovDisplay.Movementdisplay_id == fragmentID % 100);
                if (movementDisplay == null)
                    return;
                if (isUserReport)
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(movementDisplay.Name, new Paragraph()));
                // Unlike the lane display, this document also gets the movement class number
                // through MCClass.
                InsertNetworkSiteOrCCGFragment(fragmentID, nsite, new NetworkSiteMovementDisplayFlowDoc { MovementDisplayInfo = movementDisplay.ResMovDisplay, MCClass = mClass }, null,
                    ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
                return;
            }

            // The pedestrian actuation analysis has no network site page of its own: a site of a
            // common control group gives the group's page once per group, any other site the site
            // page on the network site's output set.
            if (fragmentID == 13102)
            {
                // This id is handled here and not through the helper, because it builds its own
                // site and group documents.
                NetworkCCG pedNetworkCCG = nsite.NetworkCCG;
                // A site in a common control group gives the group page and never the site page.
                if (pedNetworkCCG != null)
                {
                    // A (group, 13102) pair already recorded means an earlier site of the same
                    // group has added this page; the flag lets the caller report the omission.
                    if (CCGFragments.Any(f => f.Item1 == pedNetworkCCG && f.Item2 == fragmentID))
                    {
                        ccgOmitted = true;
                        return;
                    }
                    // The pair is recorded before the page is built and copied, so every later
                    // site of the group finds it.
                    CCGFragments.Add(Tuple.Create(pedNetworkCCG, fragmentID));
                    // The group page is given the network and the group, not the network site.
                    var ccgPedReport = new NetworkSiteCCGPedActuationAnalysisFlowDoc { Network = nsite.Network, NetworkCCG = pedNetworkCCG };
                    if (isUserReport) ccgPedReport.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                    CopyAllSectionsToReport(ccgPedReport, ref document);
                    _objectToDisposeList.Add(ccgPedReport);
                    return;
                }
                // A site outside any group gets the site page, built on the network site so that
                // it reads the network output.
                var pedReport = new SitePedActuationAnalysisFlowDoc { NetworkSite = nsite };
                if (isUserReport) pedReport.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                CopyAllSectionsToReport(pedReport, ref document);
                _objectToDisposeList.Add(pedReport);
                return;
            }

            // The site displays (roundabout basic parameters, lane flows, movement flows, approach
            // displays, lane utilisation) have no network site page: the site page shows the
            // network site's output, as the site report builds it for a site.
            BaseSiteOutputFlowDocument siteDisplay = null;
            string siteDisplayName = null;
            if (fragmentID == 11701)
            {
                if (site.IsRoundabout)
                    siteDisplay = new SiteRouAnalysisBasicFlowDoc();
            }
            else if (fragmentID == 12801 || fragmentID == 13301 || moduleId == 129 || moduleId == 130)
            {
                // Picks the resource movement display id: 12801 uses 33, 13301 uses 51, every id
                // of module 129 uses 34, and any id of module 130 uses its own last two digits,
                // for example 13007 uses 7.
                int displayID = fragmentID == 12801 ? 33 : fragmentID == 13301 ? 51 : moduleId == 129 ? 34 : fragmentID % 100;
                // An id with no matching resource display adds nothing; SingleOrDefault throws if
                // more than one record shares the id.
                Res_movementdisplay resources = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == displayID);
                if (resources == null)
                    return;
                // Heading text: module 129 names the variant, where 12901 gives Arrival, 12905
                // gives Input and any other id gives Demand. Module 130 uses the resource name,
                // while 12801 and 13301 use its approach name.
                siteDisplayName = moduleId == 129 ? (fragmentID == 12901 ? "Movement Flows - Arrival" : fragmentID == 12905 ? "Movement Flows - Input" : "Movement Flows - Demand")
                    : moduleId == 130 ? resources.Name : resources.Name_Approach;
                // The flags are true only for 12901 and 12905. 13301 always shows movement class
                // 0, whatever mClass was passed, while every other id here uses mClass.
                siteDisplay = new SiteSimpleDisplayFlowDoc
                {
                    MovementDisplayInfo = resources,
                    ShowArrivalValues = fragmentID == 12901,
                    ShowInputValues = fragmentID == 12905,
                    MCClass = fragmentID == 13301 ? 0 : mClass,
                };
            }
            // siteDisplay stays null for ids not matched above and for 11701 at a site that is not
            // a roundabout; 11701 has no case in the switch below, so such a site ends with
            // nothing added.
            if (siteDisplay != null)
            {
                // 11701 sets no heading name, so in a user report it gets the template fragment
                // but no heading paragraph.
                if (isUserReport)
                {
                    if (siteDisplayName != null)
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(siteDisplayName, new Paragraph()));
                    siteDisplay.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                // Assigning the network site makes the site page show this network site's output;
                // there is no group form for these displays.
                siteDisplay.NetworkSite = nsite;
                CopyAllSectionsToReport(siteDisplay, ref document);
                _objectToDisposeList.Add(siteDisplay);
                return;
            }

            // Stays null when the id is unknown or when its site condition fails, which ends the
            // call with nothing added.
            BaseNetworkSiteOutputFlowDocument networkSiteReport = null;
            // A factory rather than an instance, so a group document is built only when the helper
            // actually uses it; a null factory means the id has only a site form.
            Func<BaseNetworkCCGFlowDocument> ccgReport = null;
            switch (fragmentID)
            {
                // Intersection summaries have no group form and are always added per site.
                case 10701:
                    networkSiteReport = new NetworkSiteIntersectionSummaryHourlyFlowDoc();
                    break;
                case 10702:
                    networkSiteReport = new NetworkSiteIntersectionSummaryAnnualFlowDoc();
                    break;
                case 10301:
                    networkSiteReport = new NetworkSiteMovementSummaryVehFlowDoc();
                    ccgReport = () => new NetworkSiteCCGMovementSummaryVehFlowDoc();
                    break;
                case 10302:
                    // Pedestrian movement summary needs a signalised site with running pedestrian
                    // movements.
                    if (site.IsSignals && site.HasRunningMovementPeds)
                    {
                        // The same document class serves 10302 and 13103 and is told apart by
                        // StandardReportID, which equals the module: 10302 / 100 is 103, and 13103
                        // / 100 is 131.
                        networkSiteReport = new NetworkSiteMovementSummaryPedFlowDoc { StandardReportID = 103 };
                        ccgReport = () => new NetworkSiteCCGMovementSummaryPedFlowDoc { StandardReportID = 103 };
                    }
                    break;
                case 10801:
                    networkSiteReport = new NetworkSiteLaneSummaryFlowDoc();
                    ccgReport = () => new NetworkSiteCCGLaneSummaryFlowDoc();
                    break;
                case 10802:
                    networkSiteReport = new NetworkSiteLaneSummaryMergeAnalysisFlowDoc();
                    ccgReport = () => new NetworkSiteCCGLaneSummaryMergeAnalysisFlowDoc();
                    break;
                case 10803:
                    networkSiteReport = new NetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc();
                    ccgReport = () => new NetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc();
                    break;
                case 10901:
                    networkSiteReport = new NetworkSiteLaneFlowsFlowDoc();
                    ccgReport = () => new NetworkSiteCCGLaneFlowsFlowDoc();
                    break;
                case 11001:
                    networkSiteReport = new NetworkSiteLOSSummaryFlowDoc();
                    break;
                case 10201:
                    networkSiteReport = new NetworkSiteODDemandFlowsFlowDoc();
                    break;
                case 10202:
                    networkSiteReport = new NetworkSiteApproachExitFlowsFlowDoc();
                    break;
                // Circulating flows only make sense at a roundabout, so a roundabout test guards
                // them.
                case 10204:
                    if (site.IsRoundabout)
                    {
                        networkSiteReport = new NetworkSiteRouCircFlowsFlowDoc();
                    }
                    break;
                case 10205:
                    networkSiteReport = new NetworkSiteODArrivalFlowsFlowDoc();
                    break;
                case 10401:
                    // The phase timing and phasing summaries hand the movement class object to the
                    // site form only; the group form is built without it.
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSitePhaseTimingSummaryFlowDoc { MovementClass = movementClass };
                        ccgReport = () => new NetworkSiteCCGPhaseTimingSummaryFlowDoc();
                    }
                    break;
                case 10402:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSitePhasingSummaryFlowDoc { MovementClass = movementClass };
                        ccgReport = () => new NetworkSiteCCGPhasingSummaryFlowDoc();
                    }
                    break;
                case 11101:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteTimingAnalysisMovFlowDoc();
                        ccgReport = () => new NetworkSiteCCGTimingAnalysisMovFlowDoc();
                    }
                    break;
                case 11102:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSitePhaseActuationAnalysisFlowDoc();
                        ccgReport = () => new NetworkSiteCCGTimingAnalysisPhaseActuationAnalysisFlowDoc();
                    }
                    break;
                case 11103:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteTimingAnalysisCritMovFlowDoc();
                        ccgReport = () => new NetworkSiteCCGTimingAnalysisCritMovFlowDoc();
                    }
                    break;
                case 11104:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteTimingAnalysisPhaseInfoFlowDoc();
                        ccgReport = () => new NetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc();
                    }
                    break;
                case 11105:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteTimingAnalysisPhaseYRFlowDoc();
                        ccgReport = () => new NetworkSiteCCGTimingAnalysisPhaseYRFlowDoc();
                    }
                    break;
                case 11106:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteTimingAnalysisMovDataFlowDoc();
                        ccgReport = () => new NetworkSiteCCGTimingAnalysisMovDataFlowDoc();
                    }
                    break;
                case 11201:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteMovTimingFlowDoc();
                        ccgReport = () => new NetworkSiteCCGMovTimingFlowDoc();
                    }
                    break;
                case 11202:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteMovTimingEffectiveFlowDoc();
                        ccgReport = () => new NetworkSiteCCGMovTimingEffectiveFlowDoc();
                    }
                    break;
                case 11203:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteMovTimingPedestrianFlowDoc();
                        ccgReport = () => new NetworkSiteCCGMovTimingPedestrianFlowDoc();
                    }
                    break;
                case 11301:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteCriticalMovementFlowDoc();
                        ccgReport = () => new NetworkSiteCCGCriticalMovementFlowDoc();
                    }
                    break;
                case 11302:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteCriticalMovementDiagramFlowDoc();
                        ccgReport = () => new NetworkSiteCCGCriticalMovementDiagramFlowDoc();
                    }
                    break;
                case 11401:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteSaturationFlowsLaneFlowDoc();
                        ccgReport = () => new NetworkSiteCCGSaturationFlowsLaneFlowDoc();
                    }
                    break;
                case 11402:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteSaturationFlowsPCUEquivFlowDoc();
                        ccgReport = () => new NetworkSiteCCGSaturationFlowsPCUEquivFlowDoc();
                    }
                    break;
                case 11403:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteSaturationFlowsMovFlowDoc();
                        ccgReport = () => new NetworkSiteCCGSaturationFlowsMovFlowDoc();
                    }
                    break;
                case 11501:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteSignalCoordinationMovFlowDoc();
                        ccgReport = () => new NetworkSiteCCGSignalCoordinationMovFlowDoc();
                    }
                    break;
                case 11502:
                    if (site.IsSignals)
                    {
                        networkSiteReport = new NetworkSiteSignalCoordinationLaneFlowDoc();
                        ccgReport = () => new NetworkSiteCCGSignalCoordinationLaneFlowDoc();
                    }
                    break;
                case 11601:
                    // Sign control pages are limited to sign controlled sites.
                    if (site.IsSignControlled)
                    {
                        networkSiteReport = new NetworkSiteSignControlBasicFlowDoc();
                    }
                    break;
                case 11602:
                    if (site.IsSignControlled)
                    {
                        networkSiteReport = new NetworkSiteSignControlGapParaFlowDoc();
                    }
                    break;
                case 11603:
                    // The gap cycle lane page is built here without a ReportID, while 13109 builds
                    // the same class with ReportID set.
                    networkSiteReport = new NetworkSiteSignControlGapCycLaneFlowDoc();
                    break;
                case 11604:
                    if (site.IsSignControlled)
                    {
                        networkSiteReport = new NetworkSiteSignControlGapCycMovFlowDoc();
                    }
                    break;
                case 11702:
                    if (site.IsRoundabout)
                    {
                        networkSiteReport = new NetworkSiteRouAnalysisStreamParamFlowDoc();
                    }
                    break;
                case 11703:
                    if (site.IsRoundabout)
                    {
                        networkSiteReport = new NetworkSiteRouAnalysisCircLaneFlowDoc();
                    }
                    break;
                // The gap acceptance pages for roundabouts have no group form and are added for
                // each site.
                case 11704:
                    if (site.IsRoundabout)
                    {
                        networkSiteReport = new NetworkSiteRouAnalysisGapAccLaneFlowDoc();
                    }
                    break;
                case 11705:
                    if (site.IsRoundabout)
                    {
                        networkSiteReport = new NetworkSiteRouAnalysisGapAccMovFlowDoc();
                    }
                    break;
                // The graph is added only when the output set's Analysis_method_flag is 0, and the
                // same test guards both variable run pages.
                case 11801:
                    if (nsite.SiteOutputset.Analysis_method_flag == 0)
                    {
                        networkSiteReport = new NetworkSiteGraphFlowDoc();
                        ccgReport = () => new NetworkSiteCCGGraphFlowDoc();
                    }
                    break;
                case 11901:
                    networkSiteReport = new NetworkSiteLaneBlockageFlowDoc();
                    ccgReport = () => new NetworkSiteCCGLaneBlockageFlowDoc();
                    break;
                case 12001:
                    networkSiteReport = new NetworkSiteLaneChangeFlowDoc();
                    ccgReport = () => new NetworkSiteCCGLaneChangeFlowDoc();
                    break;
                case 12101:
                    // Metering pages need a metered roundabout; a plain roundabout adds nothing.
                    if (site.IsRoundaboutMetered)
                    {
                        networkSiteReport = new NetworkSiteMeteringSettingsFlowDoc();
                    }
                    break;
                case 12102:
                    if (site.IsRoundaboutMetered)
                    {
                        networkSiteReport = new NetworkSiteMeteredApproachFlowDoc();
                    }
                    break;
                // The hourly and annual variable run pages have both site and group forms.
                case 12201:
                    if (nsite.SiteOutputset.Analysis_method_flag == 0)
                    {
                        networkSiteReport = new NetworkSiteVariableRunHourlyFlowDoc();
                        ccgReport = () => new NetworkSiteCCGVariableRunHourlyFlowDoc();
                    }
                    break;
                case 12202:
                    if (nsite.SiteOutputset.Analysis_method_flag == 0)
                    {
                        networkSiteReport = new NetworkSiteVariableRunAnnualFlowDoc();
                        ccgReport = () => new NetworkSiteCCGVariableRunAnnualFlowDoc();
                    }
                    break;
                case 12601:
                    networkSiteReport = new NetworkSiteMultiSequenceAnalysisFlowDoc();
                    ccgReport = () => new NetworkSiteCCGMultiSequenceAnalysisFlowDoc();
                    break;
                case 12701:
                    networkSiteReport = new NetworkSiteQueueAnalysisDistanceFlowDoc();
                    ccgReport = () => new NetworkSiteCCGQueueAnalysisDistanceFlowDoc();
                    break;
                case 12702:
                    networkSiteReport = new NetworkSiteQueueAnalysisVehiclesFlowDoc();
                    ccgReport = () => new NetworkSiteCCGQueueAnalysisVehiclesFlowDoc();
                    break;
                case 12703:
                    networkSiteReport = new NetworkSiteUninterruptedFlowStatsFlowDoc();
                    ccgReport = () => new NetworkSiteCCGUninterruptedFlowStatsFlowDoc();
                    break;
                case 12704:
                    networkSiteReport = new NetworkSiteQueueAnalysisPedestrianFlowDoc();
                    ccgReport = () => new NetworkSiteCCGQueueAnalysisPedestrianFlowDoc();
                    break;
                case 13101:
                    networkSiteReport = new NetworkSitePedTimingInformationFlowDoc();
                    ccgReport = () => new NetworkSiteCCGPedTimingInformationFlowDoc();
                    break;
                case 13103:
                    networkSiteReport = new NetworkSiteMovementSummaryPedFlowDoc { StandardReportID = 131 };
                    ccgReport = () => new NetworkSiteCCGMovementSummaryPedFlowDoc { StandardReportID = 131 };
                    break;
                case 13104:
                    networkSiteReport = new NetworkSitePedTimingDataFlowDoc();
                    ccgReport = () => new NetworkSiteCCGPedTimingDataFlowDoc();
                    break;
                case 13105:
                    networkSiteReport = new NetworkSitePedMovementDataFlowDoc();
                    ccgReport = () => new NetworkSiteCCGPedMovementDataFlowDoc();
                    break;
                case 13106:
                    networkSiteReport = new NetworkSitePedUnsignalisedCrossingFlowDoc();
                    ccgReport = () => new NetworkSiteCCGPedUnsignalisedCrossingFlowDoc();
                    break;
                // Roundabout pedestrian effects carry no site type test and have no group form.
                case 13107:
                    networkSiteReport = new NetworkSitePedestrianRoundaboutEffectsFlowDoc();
                    break;
                case 13108:
                    networkSiteReport = new NetworkSitePedestrianRoundaboutExitEffectsFlowDoc();
                    break;
                case 13109:
                    // Reuses the gap cycle lane document with ReportID set to 13109. It is added
                    // for a sign controlled site, or for any site with at least one leg whose
                    // existing vehicle ODs count for a zebra crossing.
                    if (site.IsSignControlled || site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
                    {
                        networkSiteReport = new NetworkSiteSignControlGapCycLaneFlowDoc { ReportID = fragmentID };
                    }
                    break;
                case 13201:
                    networkSiteReport = new NetworkSiteFuelEmissionsCostTotalFlowDoc();
                    ccgReport = () => new NetworkSiteCCGFuelEmissionsCostTotalFlowDoc();
                    break;
                case 13202:
                    networkSiteReport = new NetworkSiteFuelEmissionsCostAnnualFlowDoc();
                    ccgReport = () => new NetworkSiteCCGFuelEmissionsCostAnnualFlowDoc();
                    break;
                case 13203:
                    networkSiteReport = new NetworkSiteFuelEmissionsCostRateFlowDoc();
                    ccgReport = () => new NetworkSiteCCGFuelEmissionsCostRateFlowDoc();
                    break;
            }

            // Reached with null for an id that is unknown here or whose condition failed; the call
            // then adds nothing to the document.
            if (networkSiteReport == null)
                return;

            // Any remaining id goes to the shared helper, which chooses between the site form and
            // the group form.
            InsertNetworkSiteOrCCGFragment(fragmentID, nsite, networkSiteReport, ccgReport, ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted,
                isUserReport ? userReportTemplateReportFragment : null);
        }

        /// <summary>
        /// Copies the network site fragment into the document, or, when the site belongs to a
        /// common control group and the fragment has a group form, the group fragment the first
        /// time the group asks for it (a later time sets ccgOmitted instead).
        /// </summary>
        private static void InsertNetworkSiteOrCCGFragment(int fragmentID, NetworkSite nsite, BaseNetworkSiteOutputFlowDocument networkSiteReport,
            Func<BaseNetworkCCGFlowDocument> ccgReport, ref FlowDocument document, ref List<System.Object> _objectToDisposeList,
            ref List<Tuple<NetworkCCG, int>> CCGFragments, ref bool ccgOmitted, UserReportTemplateReportFragment userReportTemplateReportFragment)
        {
            // The group of this network site; a site outside any group takes the site branch
            // below.
            NetworkCCG networkCCG = nsite.NetworkCCG;
            // The group form is used only when the site is in a group and the id has a group
            // factory; otherwise the site document is used even for a site in a group.
            if (networkCCG != null && ccgReport != null)
            {
                // The prepared site document is disposed before the duplicate check, so it is
                // released both when the group page is added and when it is left out.
                networkSiteReport.Dispose();
                // The pair is matched on both group and fragment id, so one group can still add
                // different fragments, each once.
                if (CCGFragments.Any(f => f.Item1 == networkCCG && f.Item2 == fragmentID))
                {
                    ccgOmitted = true;
                    return;
                }
                // The record is made before the group page is built, which keeps a later site of
                // the same group from adding it again.
                CCGFragments.Add(Tuple.Create(networkCCG, fragmentID));

                // The factory runs only here, and it is given the network and the group instead of
                // a network site.
                BaseNetworkCCGFlowDocument report = ccgReport();
                report.Network = nsite.Network;
                report.NetworkCCG = networkCCG;
                // A null template means the call did not come from a user report, and the
                // document's own setting is kept.
                if (userReportTemplateReportFragment != null)
                    report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                CopyAllSectionsToReport(report, ref document);
                // The group document is left in the caller's dispose list, in the same way as the
                // site document below.
                _objectToDisposeList.Add(report);
                return;
            }

            // In the site branch the document is given the network site before its sections are
            // copied into the target.
            networkSiteReport.NetworkSite = nsite;
            if (userReportTemplateReportFragment != null)
                networkSiteReport.UserRepTemplateReportFragment = userReportTemplateReportFragment;
            CopyAllSectionsToReport(networkSiteReport, ref document);
            // The site document goes to the caller's list for disposal, since this helper does not
            // dispose documents it has used.
            _objectToDisposeList.Add(networkSiteReport);
        }

        #endregion
    }
}
