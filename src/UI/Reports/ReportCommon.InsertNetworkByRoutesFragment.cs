/*
 * Adds one network-routes report fragment to a WPF FlowDocument, choosing the kind of fragment
 * from a numeric fragment ID. The two route layout fragments are handled first and need only that
 * the network has routes. After that the method stops unless the network has multi-route output,
 * then tests the ID against exact values or decimal prefixes in a fixed order, so at most one
 * fragment is added. Each branch builds a flow-document generator, gives it the network and its
 * display information, and copies its sections into the caller's document. For user reports, a
 * named heading is inserted ahead of the document's last block before the copy. Most branches also
 * add the generator to the caller's object list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        /// <summary>
        /// fragmentID selects the fragment; for the 203, 204 and 213 families its last two digits
        /// also carry a display id. The document and the object list are changed in place. mClass
        /// is passed on to the 205, 206, 207, 208 and 213 generators. isUserReport decides both
        /// whether a heading is inserted and whether userReportTemplateReportFragment is attached
        /// to the generator.
        /// </summary>
        public static void InsertNetworkByRoutesFragment(int fragmentID, Network network, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // Only the two layout fragments are gated by HasRoute. After them, control falls
            // through to the checks below, where no 201xx ID matches any exact value or prefix, so
            // nothing more is added.
            if (network.HasRoute)
            {
                if (fragmentID == 20101)
                {
                    NetworkRoutesLayoutFlowDoc routeLayoutDocumentLayout = new NetworkRoutesLayoutFlowDoc();
                    Paragraph par = new Paragraph();

                    if (isUserReport)
                    {
                        // The heading is inserted before the current last block, so whatever block
                        // the caller placed last stays at the end. Both layout fragments use this
                        // same fixed caption.
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName("Network Routes Layout", par));
                    }

                    routeLayoutDocumentLayout.Network = network;
                    // The generator's NetworkLayout is listed ahead of the generator itself and
                    // before the copy, so it is already in the list even if copying throws.
                    _objectToDisposeList.Add(routeLayoutDocumentLayout.NetworkLayout);
                    CopyAllSectionsToReport(routeLayoutDocumentLayout, ref document);
                    _objectToDisposeList.Add(routeLayoutDocumentLayout);
                }
                else if (fragmentID == 20102)
                {
                    NetworkRoutesLayoutSitesFlowDoc routeLayoutSitesDocumentLayout = new NetworkRoutesLayoutSitesFlowDoc();
                    Paragraph par = new Paragraph();

                    if (isUserReport)
                    {
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName("Network Routes Layout", par));
                    }

                    routeLayoutSitesDocumentLayout.Network = network;
                    CopyAllSectionsToReport(routeLayoutSitesDocumentLayout, ref document);
                    _objectToDisposeList.Add(routeLayoutSitesDocumentLayout);
                }
            }

            // Every fragment below depends on multi-route output, so without it the method ends
            // here; this also ends the 201xx cases handled above.
            if (!network.HasNetworkMultiRoutesOutput)
            {
                return;
            }

            // The hourly and annual summaries match exact IDs and get no heading, even in user
            // reports.
            if (fragmentID == 20201)
            {
                NetworkRoutesSummaryHourlyFlowDoc hourlyDoc = new NetworkRoutesSummaryHourlyFlowDoc
                {
                    Network = network
                };
                CopyAllSectionsToReport(hourlyDoc, ref document);
                _objectToDisposeList.Add(hourlyDoc);
                return;
            }

            if (fragmentID == 20202)
            {
                NetworkRoutesSummaryAnnualFlowDoc annualDoc = new NetworkRoutesSummaryAnnualFlowDoc
                {
                    Network = network
                };
                CopyAllSectionsToReport(annualDoc, ref document);
                _objectToDisposeList.Add(annualDoc);
                return;
            }

            // The prefix tests work on the decimal text of the ID, so a whole family such as 20300
            // to 20399 reaches one branch.
            if (fragmentID.ToString().StartsWith("203"))
            {
                // The last two digits are the display id, as the ribbon numbers it 20300 plus the
                // approach display: 20304 gives display 4. If no display matches, no section is
                // added.
                var _reportApproach = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == fragmentID % 100);

                if (_reportApproach == null)
                {
                    return;
                }

                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    // The caption here is the matched resource's approach name.
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(_reportApproach.Name_Approach, par));
                }

                NetworkRoutesDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesDisplayFlowDoc()
                {
                    MovementDisplayInfo = _reportApproach,
                    Network = network
                };
                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                _objectToDisposeList.Add(routeDisplayDocumentDisplay);
                return;
            }

            if (fragmentID.ToString().StartsWith("204"))
            {
                // Lane displays are matched on Lanedisplay_id against the last two digits, so
                // 20407 picks lane display 7. SingleOrDefault throws if two sorted options share
                // that id.
                Options_LaneDisplay ld = UserSettingsManager.SortedOptions_LaneDisplays.SingleOrDefault(o => o.ResMovDisplay.Lanedisplay_id == fragmentID % 100);

                if (ld == null)
                {
                    return;
                }

                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    // Unlike the 203 branch, the caption comes from the user option's Name rather
                    // than from the resource's approach name.
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(ld.Name, par));
                }

                NetworkRoutesLaneDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesLaneDisplayFlowDoc()
                {
                    Network = network,
                    MovementDisplayInfo = ld.ResMovDisplay
                };
                // As with the route layout, NetworkLayout is listed before the copy and ahead of
                // its generator.
                _objectToDisposeList.Add(routeDisplayDocumentDisplay.NetworkLayout);
                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                _objectToDisposeList.Add(routeDisplayDocumentDisplay);
                return;
            }

            if (fragmentID.ToString().StartsWith("205"))
            {
                // The 205 family ignores the ID's last digits and always looks up display id 31,
                // so every 205xx ID yields the same fragment, differing only by mClass.
                var _reportApproach2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 31);
                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(_reportApproach2.Name_Approach, par));
                }

                NetworkRoutesDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesDisplayFlowDoc()
                {
                    MCClass = mClass,
                    MovementDisplayInfo = _reportApproach2,
                    Network = network
                };

                if (isUserReport)
                {
                    // The template fragment is set only for user reports; otherwise this property
                    // is left unset here.
                    routeDisplayDocumentDisplay.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                _objectToDisposeList.Add(routeDisplayDocumentDisplay);
                return;
            }

            if (fragmentID.ToString().StartsWith("206"))
            {
                // Same as the 205 family, but it looks up display id 33 and does not add the
                // generator to the object list.
                var _reportApproach2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 33);
                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(_reportApproach2.Name_Approach, par));
                }

                NetworkRoutesDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesDisplayFlowDoc()
                {
                    MCClass = mClass,
                    MovementDisplayInfo = _reportApproach2,
                    Network = network
                };

                if (isUserReport)
                {
                    routeDisplayDocumentDisplay.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                return;
            }

            if (fragmentID.ToString().StartsWith("207"))
            {
                bool isArrivalData = false;
                bool isInputData = false;
                string arrInpLbl = "";

                // Only 20701, 20702 and 20705 set a mode. Any other 207xx ID leaves both flags
                // false and the label empty, so it gets the same flags as 20702 but no caption
                // suffix. For 20705, ShowInputValues becomes true and the heading reads the
                // approach name followed by " - Input".
                if (fragmentID == 20701)
                {
                    isArrivalData = true;
                    isInputData = false;
                    arrInpLbl = " - Arrival";
                }
                else if (fragmentID == 20702)
                {
                    isArrivalData = false;
                    isInputData = false;
                    arrInpLbl = " - Demand";
                }
                else if (fragmentID == 20705)
                {
                    isArrivalData = false;
                    isInputData = true;
                    arrInpLbl = " - Input";
                }

                // Every 207xx ID uses display id 34; only the two flags and the caption suffix
                // differ between them.
                var _reportApproach2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 34);
                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    // The mode suffix is appended to the approach name, so 20701 produces the name
                    // plus " - Arrival".
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(_reportApproach2.Name_Approach + arrInpLbl, par));
                }

                NetworkRoutesDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesDisplayFlowDoc()
                {
                    MovementDisplayInfo = _reportApproach2,
                    ShowArrivalValues = isArrivalData,
                    ShowInputValues = isInputData,
                    MCClass = mClass,
                    Network = network
                };

                if (isUserReport)
                {
                    routeDisplayDocumentDisplay.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                return;
            }

            if (fragmentID.ToString().StartsWith("208"))
            {
                bool isArrivalData = false;
                string arrInpLbl = "";

                // Only 20801 turns arrival values on; 20802 and any other 208xx ID leave them off.
                // The label stays empty for IDs other than 20801 and 20802.
                if (fragmentID == 20801)
                {
                    isArrivalData = true;
                    arrInpLbl = " - Arrival";
                }
                else if (fragmentID == 20802)
                {
                    isArrivalData = false;
                    arrInpLbl = " - Demand";
                }

                // The 208 family always uses display id 29, whichever 208xx ID was given.
                var _reportApproach2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 29);
                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(_reportApproach2.Name_Approach + arrInpLbl, par));
                }

                NetworkRoutesDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesDisplayFlowDoc()
                {
                    MovementDisplayInfo = _reportApproach2,
                    ShowArrivalValues = isArrivalData,
                    MCClass = mClass,
                    Network = network
                };

                if (isUserReport)
                {
                    routeDisplayDocumentDisplay.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                _objectToDisposeList.Add(routeDisplayDocumentDisplay);
                return;
            }

            if (fragmentID.ToString().StartsWith("213"))
            {
                // The remainder keeps the last two digits, a value from 0 to 99.
                int fragmentMovDisplayID = fragmentID % 100;

                // The number is the display ID, as the ribbon numbers it 21300 plus the movement
                // display, so 21305 selects display 5 and 21335 display 35. FirstOrDefault
                // returns the first match in settings order.
                Options_MovementDisplay md = UserSettingsManager.Options_MovementDisplays
                                                            .FirstOrDefault(o => o.ResMovDisplay.Movementdisplay_id == fragmentMovDisplayID);

                if (md == null)
                {
                    return;
                }

                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    // The heading takes the option's Name, while the generator receives the
                    // option's ResMovDisplay.
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(md.Name, par));
                }

                // Only this branch sets IsMovementDisplay; the other display branches leave it at
                // its default.
                NetworkRoutesDisplayFlowDoc docMD = new NetworkRoutesDisplayFlowDoc()
                {
                    IsMovementDisplay = true,
                    MovementDisplayInfo = md.ResMovDisplay,
                    MCClass = mClass,
                    Network = network
                };
                CopyAllSectionsToReport(docMD, ref document);
                return;
            }

            if (fragmentID.ToString().StartsWith("217"))
            {
                // The 217 family always uses display id 51.
                var _reportApproach2 = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 51);
                Paragraph par = new Paragraph();

                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(_reportApproach2.Name_Approach, par));
                }

                // MCClass is fixed at 0 here, so the mClass argument has no effect on 217xx
                // fragments.
                NetworkRoutesDisplayFlowDoc routeDisplayDocumentDisplay = new NetworkRoutesDisplayFlowDoc()
                {
                    MCClass = 0,
                    MovementDisplayInfo = _reportApproach2,
                    Network = network
                };

                if (isUserReport)
                {
                    routeDisplayDocumentDisplay.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }

                CopyAllSectionsToReport(routeDisplayDocumentDisplay, ref document);
                // This is the last branch, so an ID that matches none of the tests above returns
                // without changing the document or the list.
                _objectToDisposeList.Add(routeDisplayDocumentDisplay);
            }
        }
    }
}
