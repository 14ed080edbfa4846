/*
 * Adds one route report fragment to a WPF FlowDocument, picked by a numeric fragment ID. Each
 * branch builds a route flow-document object, gives it the route and its display settings, and has
 * CopyAllSectionsToReport move its content into the shared document. The two layout fragments are
 * built first. If the route's network has no output, the method returns before any branch that
 * needs output data. When isUserReport is true, a heading paragraph is also inserted and the user
 * template fragment is passed on. The caller's dispose list collects the objects it must dispose
 * after the report is used.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.ReportFragments.RouteReportFragments;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        /// <summary>
        /// The document and list are passed by reference and changed in place. mClass only affects
        /// the branches that set MCClass, and the 306 branch may replace it with a class the route
        /// has. userReportTemplateReportFragment is only read when isUserReport is true.
        /// </summary>
        public static void InsertRouteFragment(int fragmentID, Route route, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // The layout and site-list fragments come before the network-output check, so they are
            // added even when the network has no output. Their IDs match none of the later
            // branches, so nothing else is added for them.
            if (fragmentID == 30101)
            {
                // The using block disposes the layout fragment once its sections are copied. Its
                // NetworkLayout is first added to the caller's list, so disposing it is left to
                // the caller.
                using (var routeLayoutFrag = new RouteLayoutFlowDoc())
                {
                    var para = new Paragraph();

                    if (isUserReport)
                    {
                        // Each heading goes in front of the document's current last block. So the
                        // document must already hold at least one block, because
                        // BlockCollection.InsertBefore throws when given a null sibling.
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName("Route Layout", para));
                    }

                    routeLayoutFrag.Route = route;
                    _objectToDisposeList.Add(routeLayoutFrag.NetworkLayout);
                    CopyAllSectionsToReport(routeLayoutFrag, ref document);
                }
            }
            else if (fragmentID == 30102)
            {
                using (var routeLayoutSitesFrag = new RouteLayoutSitesFlowDoc())
                {
                    var para6 = new Paragraph();

                    if (isUserReport)
                    {
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName("Sites in Route", para6));
                    }

                    routeLayoutSitesFrag.Route = route;
                    CopyAllSectionsToReport(routeLayoutSitesFrag, ref document);
                }
            }

            // Every branch below reads output data. With no output, a call for any of those IDs
            // leaves the document unchanged.
            if (!route.Network.HasNetworkOutput) { return; }

            // The exact ID checks run first, then the three-digit prefix checks. A prefix check
            // compares the ID's decimal text, so any ID starting with those digits, of any length,
            // takes that branch.
            if (fragmentID == 30201)
            {
                var para1 = new Paragraph();
                var routeSummaryHourlyFrag = new RouteSummaryHourlyFlowDoc();
                routeSummaryHourlyFrag.Route = route;

                if (isUserReport)
                {
                    // The template fragment is only assigned for user reports, so in a standard
                    // report the flow document keeps its own default for that property.
                    routeSummaryHourlyFrag.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeSummaryHourlyFrag, ref document);
                // Unlike the layout fragments, these objects are not disposed here. They go whole
                // into the caller's list, after their sections have been copied.
                _objectToDisposeList.Add(routeSummaryHourlyFrag);
            }
            else if (fragmentID == 30202)
            {
                var para2 = new Paragraph();
                var routeSummaryAnnualOnsFrag = new RouteSummaryAnnualFlowDoc();
                routeSummaryAnnualOnsFrag.Route = route;

                if (isUserReport)
                {
                    routeSummaryAnnualOnsFrag.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeSummaryAnnualOnsFrag, ref document);
                _objectToDisposeList.Add(routeSummaryAnnualOnsFrag);
            }
            else if (fragmentID == 30301)
            {
                var para3 = new Paragraph();
                var routeTravelPerformanceFlowDoc = new RouteTravelPerformanceFlowDoc();
                routeTravelPerformanceFlowDoc.Route = route;

                if (isUserReport)
                {
                    routeTravelPerformanceFlowDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeTravelPerformanceFlowDoc, ref document);
                _objectToDisposeList.Add(routeTravelPerformanceFlowDoc);
            }
            else if (fragmentID == 30302)
            {
                var para4 = new Paragraph();
                var routeTravelMovementPerformanceFlowDoc = new RouteTravelMovementPerformanceFlowDoc();
                routeTravelMovementPerformanceFlowDoc.Route = route;

                if (isUserReport)
                {
                    routeTravelMovementPerformanceFlowDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeTravelMovementPerformanceFlowDoc, ref document);
                _objectToDisposeList.Add(routeTravelMovementPerformanceFlowDoc);
            }
            else if (fragmentID.ToString().StartsWith("304"))
            {
                // The last two digits are the display id, as the ribbon numbers it 30400 plus the
                // approach display: 30404 gives display 4. If no display matches, nothing is
                // added, not even the heading.
                var res_md = SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == fragmentID % 100);

                // SingleOrDefault returns null when nothing matches, and it throws if two displays
                // share the id.
                if (res_md == null) { return; }

                var para7 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(res_md.Name_Approach, para7));
                }

                var routeDisplayFlowDoc = new RouteDisplayFlowDoc();
                // The generic display flow document shows whatever display it is given. Here that
                // is the one chosen from the last two ID digits, while other branches pass a fixed
                // display id.
                routeDisplayFlowDoc.MovementDisplayInfo = res_md;
                routeDisplayFlowDoc.Route = route;

                if (isUserReport)
                {
                    routeDisplayFlowDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayFlowDoc, ref document);
                _objectToDisposeList.Add(routeDisplayFlowDoc);
            }
            else if (fragmentID.ToString().StartsWith("305"))
            {
                // The last two digits are the lane display id: 30504 gives lane display 4.
                var laneDisplay = UserSettingsManager.SortedOptions_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == fragmentID % 100);

                // The lane display comes from the user settings list, not the resource list. An id
                // missing from the settings adds nothing, not even the heading.
                if (laneDisplay == null) { return; }

                var para8 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(laneDisplay.Name, para8));
                }

                var routeLaneDisplayFlowDoc = new RouteLaneDisplayFlowDoc();
                routeLaneDisplayFlowDoc.Route = route;
                // The flow document gets the resource display linked to the lane display, not the
                // settings entry itself.
                routeLaneDisplayFlowDoc.MovementDisplayInfo = laneDisplay.ResMovDisplay;

                if (isUserReport)
                {
                    routeLaneDisplayFlowDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                // The NetworkLayout is put on the list before the copy, and the flow document
                // after it. So both objects are on the list even though only the flow document is
                // created here.
                _objectToDisposeList.Add(routeLaneDisplayFlowDoc.NetworkLayout);
                CopyAllSectionsToReport(routeLaneDisplayFlowDoc, ref document);
                _objectToDisposeList.Add(routeLaneDisplayFlowDoc);
            }
            else if (fragmentID.ToString().StartsWith("306"))
            {
                var para5 = new Paragraph();

                // If the requested class exists on every path it is used. If not, the first class
                // in the list is used, and 0 if the list is empty. For example, mClass 0 with
                // classes {1, 3} gives mc = 1.
                int mc = route.MCClasses_ExistInAllPath.Contains(mClass) ? mClass : route.MCClasses_ExistInAllPath.FirstOrDefault();
                // With mc = 1 the resource key is "mc_name_1". If TryFindResource finds nothing,
                // or the resource is not a string, mcName is null and the heading reads
                // "Time-Distance Diagram ()".
                string mcName = Application.Current.TryFindResource("mc_name_" + mc.ToString()) as string;

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName("Time-Distance Diagram (" + mcName + ")", para5));
                }

                var routeTimeDistance = new RouteTimeDistanceDiagramFlowDoc();
                routeTimeDistance.MCClass = mc;
                routeTimeDistance.Route = route;

                if (isUserReport)
                {
                    routeTimeDistance.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeTimeDistance, ref document);
                _objectToDisposeList.Add(routeTimeDistance);
            }
            else if (fragmentID.ToString().StartsWith("307"))
            {
                // Of the 307 IDs, only 30701, 30702 and 30705 set flags and a suffix. Any other
                // 307 ID keeps both flags false and an empty suffix, so it shows like 30702 but
                // with no " - Demand" on the heading.
                bool showArrivalValues = false;
                bool showInputValues = false;
                string reportTypeSuffix = "";

                if (fragmentID == 30701)
                {
                    showArrivalValues = true;
                    showInputValues = false;
                    reportTypeSuffix = " - Arrival";
                }
                else if (fragmentID == 30702)
                {
                    showArrivalValues = false;
                    showInputValues = false;
                    reportTypeSuffix = " - Demand";
                }
                else if (fragmentID == 30705)
                {
                    showArrivalValues = false;
                    showInputValues = true;
                    reportTypeSuffix = " - Input";
                }

                // All variants in this branch share display id 34 and differ only in the arrival
                // and input flags and the heading suffix.
                var resMovementDisplay3 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 34);

                var para9 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(resMovementDisplay3.Name_Approach + reportTypeSuffix, para9));
                }

                var routeDemandOutputFlowDoc = new RouteDisplayFlowDoc();
                routeDemandOutputFlowDoc.MovementDisplayInfo = resMovementDisplay3;
                routeDemandOutputFlowDoc.ShowArrivalValues = showArrivalValues;
                routeDemandOutputFlowDoc.ShowInputValues = showInputValues;
                // This branch passes the caller's mClass through unchanged, with no check against
                // the route's classes as in the 306 branch.
                routeDemandOutputFlowDoc.MCClass = mClass;
                routeDemandOutputFlowDoc.Route = route;

                if (isUserReport)
                {
                    routeDemandOutputFlowDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDemandOutputFlowDoc, ref document);
                _objectToDisposeList.Add(routeDemandOutputFlowDoc);
            }
            else if (fragmentID.ToString().StartsWith("308"))
            {
                // Of the 308 IDs, only 30801 and 30802 set anything. Any other 308 ID keeps the
                // arrival flag false and has no suffix. ShowInputValues is never assigned in this
                // branch.
                bool showArrivalValues2 = false;
                string reportTypeSuffix2 = "";

                if (fragmentID == 30801)
                {
                    showArrivalValues2 = true;
                    reportTypeSuffix2 = " - Arrival";
                }
                else if (fragmentID == 30802)
                {
                    showArrivalValues2 = false;
                    reportTypeSuffix2 = " - Demand";
                }

                // The 308 variants all use display id 29. Only the arrival flag and the heading
                // suffix change.
                var resMovementDisplay2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 29);

                var para10 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(resMovementDisplay2.Name_Approach + reportTypeSuffix2, para10));
                }

                var routeArrivalFlowDoc2 = new RouteDisplayFlowDoc();
                routeArrivalFlowDoc2.MovementDisplayInfo = resMovementDisplay2;
                routeArrivalFlowDoc2.ShowArrivalValues = showArrivalValues2;
                routeArrivalFlowDoc2.MCClass = mClass;
                routeArrivalFlowDoc2.Route = route;

                if (isUserReport)
                {
                    routeArrivalFlowDoc2.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeArrivalFlowDoc2, ref document);
                _objectToDisposeList.Add(routeArrivalFlowDoc2);
            }
            else if (fragmentID.ToString().StartsWith("309"))
            {
                // The last two digits are the movement display id, as the ribbon numbers it 30900
                // plus the movement display: 30913 gives movement display 13.
                var movementDisplay = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == fragmentID % 100);

                // Unlike the 304 branch, the id is matched in the user settings list of movement
                // displays, so the settings decide which ids exist.
                if (movementDisplay == null) { return; }

                var para13 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(movementDisplay.Name_Approach, para13));
                }

                var routeDisplayFDoc = new RouteDisplayFlowDoc();
                // This is the only branch that sets IsMovementDisplay. The flow document gets the
                // resource display linked to the settings entry.
                routeDisplayFDoc.IsMovementDisplay = true;
                routeDisplayFDoc.MovementDisplayInfo = movementDisplay.ResMovDisplay;
                routeDisplayFDoc.MCClass = mClass;
                routeDisplayFDoc.Route = route;

                if (isUserReport)
                {
                    routeDisplayFDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayFDoc, ref document);
                _objectToDisposeList.Add(routeDisplayFDoc);
            }
            else if (fragmentID.ToString().StartsWith("310"))
            {
                // Every 310 ID shows the same display, id 31, so the digits after the prefix do
                // not change the output.
                var res_md2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == 31);

                var para11 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(res_md2.Name_Approach, para11));
                }

                var routeDisplayFlowDoc2 = new RouteDisplayFlowDoc();
                routeDisplayFlowDoc2.MovementDisplayInfo = res_md2;
                routeDisplayFlowDoc2.MCClass = mClass;
                routeDisplayFlowDoc2.Route = route;

                if (isUserReport)
                {
                    routeDisplayFlowDoc2.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayFlowDoc2, ref document);
                _objectToDisposeList.Add(routeDisplayFlowDoc2);
            }
            else if (fragmentID.ToString().StartsWith("311"))
            {
                // Every 311 ID shows display id 33, whatever digits follow the prefix.
                var resMovementDisplay = SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == 33);

                var para12 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(resMovementDisplay.Name_Approach, para12));
                }

                var routeDisplayFlowDoc3 = new RouteDisplayFlowDoc();
                routeDisplayFlowDoc3.MovementDisplayInfo = resMovementDisplay;
                routeDisplayFlowDoc3.MCClass = mClass;
                routeDisplayFlowDoc3.Route = route;

                if (isUserReport)
                {
                    routeDisplayFlowDoc3.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayFlowDoc3, ref document);
                _objectToDisposeList.Add(routeDisplayFlowDoc3);
            }
            else if (fragmentID.ToString().StartsWith("312"))
            {
                // Every 312 ID shows display id 51, whatever digits follow the prefix.
                var res_md3 = SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == 51);

                var para14 = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(res_md3.Name_Approach, para14));
                }

                var routeMovPerformFlowDoc = new RouteDisplayFlowDoc();
                routeMovPerformFlowDoc.MovementDisplayInfo = res_md3;
                // This branch sets the class to 0 whatever mClass the caller passed.
                routeMovPerformFlowDoc.MCClass = 0;
                routeMovPerformFlowDoc.Route = route;

                if (isUserReport)
                {
                    routeMovPerformFlowDoc.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeMovPerformFlowDoc, ref document);
                _objectToDisposeList.Add(routeMovPerformFlowDoc);
            }
        }
    }
}
