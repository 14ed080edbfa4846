/*
 * Appends one network report section to a WPF FlowDocument, chosen by a numeric fragment ID. For
 * each recognised ID the method builds a fragment flow-document object, gives it the network and
 * any display settings, and copies its sections into the target document through
 * CopyAllSectionsToReport. For user reports, a title paragraph from AddNetworkReportFragmentName
 * is inserted in front of the document's last block, and the template fragment settings are handed
 * to the fragment. The IDs matched before the HasNetworkOutput check are written for any network.
 * The IDs matched after it are written only when the network has output. Each fragment is either
 * disposed right away in a finally block or added to the caller's dispose list, and the caller
 * then owns its cleanup.
 */
using AlroVex.SI.UI.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments;
using AlroVex.SI.UI.ReportFragments.NetworkReportFragments;
using System;
using System.Windows;
using AlroVex.SI.UI.UserSettings;


namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        #region  Functions for Network Office Results
        /// <summary>
        /// The ID encodes a family and a member. The leading digits pick the family, and for
        /// option-driven families the last two digits pick the entry. For example, 21305 starts
        /// with "213", and 21305 % 100 = 5, so it selects the movement display option whose
        /// MovementDisplay_id % 100 is 5. The network must not be null, because HasNetworkOutput is
        /// read for every ID. An unknown ID adds nothing. The document and the dispose list are
        /// never reassigned in this method; only their contents change.
        /// </summary>
        public static void InsertNetworkFragment(int fragmentID, Network network, ref FlowDocument document, ref  List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            #region Network Layout

            // Network Layout
            if (fragmentID == 20101)
            {
                // Only the fragment is disposed in the finally block after its sections are
                // copied. Its NetworkLayout is put on the caller's dispose list instead, so the
                // layout outlives this call.
                AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkLayoutFlowDoc fragment = new AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkLayoutFlowDoc();
                try
                {
                    // The empty paragraph is filled by AddNetworkReportFragmentName, and the
                    // result goes before LastBlock. This needs the document to already hold a
                    // block to insert in front of, so the title lands ahead of the trailing block.
                    Paragraph paraReportTitle = new Paragraph();
                    if (isUserReport)
                    {
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Network Layout", paraReportTitle));
                    }

                    fragment.Network = network;
                    _objectToDisposeList.Add(fragment.NetworkLayout);
                    CopyAllSectionsToReport(fragment, ref document);
                }
                finally
                {
                    // Because this runs in finally, the fragment is disposed even if copying its
                    // sections throws.
                    if (fragment != null) fragment.Dispose();
                }
            }
            #endregion
            #region Network Layout Network Sites

            // Network Layout Network Sites
            else if (fragmentID == 20102)
            {
                // Same pattern as the layout branch, but nothing from this fragment is kept on the
                // dispose list; it is fully disposed here.
                AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkLayoutSitesFlowDoc fragment = new AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkLayoutSitesFlowDoc();
                try
                {
                    Paragraph paraReportTitle = new Paragraph();
                    if (isUserReport)
                    {
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Sites in Network", paraReportTitle));
                    }

                    fragment.Network = network;
                    CopyAllSectionsToReport(fragment, ref document);
                }
                finally
                {
                    if (fragment != null) fragment.Dispose();
                }
            }
            #endregion
            #region Network Approach Distances

            else if (fragmentID == 21201)
            {
                // SingleOrDefault returns null when no resource has id 30 and throws if more than
                // one does. The result is handed to the fragment unchanged.
                Res_movementdisplay movementDisplayInfo = AlroVex.SI.Resources.SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == 30);
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Network Approach Distances", paraReportTitle));
                }

                AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkApproachDistancesFlowDoc fragment = new AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkApproachDistancesFlowDoc();
                fragment.MovementDisplayInfo = movementDisplayInfo;
                fragment.Network = network;
                CopyAllSectionsToReport(fragment, ref document);
                // This fragment is not disposed here. It joins the dispose list only after its
                // sections have been copied, leaving disposal to the caller.
                _objectToDisposeList.Add(fragment);
            }
            #endregion
            #region Movement Inputs

            // Movement inputs
            else if (fragmentID.ToString().StartsWith("216"))
            {
                // For example, 21607 gives 7, and the first entry of SortedOptions_MovementInputs
                // whose MovementDisplay_id % 100 is 7 is used. FirstOrDefault means that, with
                // duplicates, the earliest entry in the sorted order wins.
                int fragmentMovDisplayID = fragmentID % 100;
                AlroVex.SI.UI.UserSettings.Options_MovementDisplay options_MovementDisplay = AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_MovementInputs.FirstOrDefault(opt => opt.MovementDisplay_id % 100 == fragmentMovDisplayID);
                // When no option matches, nothing is written. Control still continues to the
                // output check, where no later branch matches a 216 ID.
                if (options_MovementDisplay != null)
                {
                    Paragraph paraReportTitle = new Paragraph();
                    if (isUserReport)
                    {
                        document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(options_MovementDisplay.Name, paraReportTitle));
                    }

                    NetworkMovementInputsFlowDoc fragment = new NetworkMovementInputsFlowDoc();
                    // The display definition comes from the matched option's ResMovDisplay, and
                    // the option's Name is what titled the section above.
                    fragment.MovementDisplayInfo = options_MovementDisplay.ResMovDisplay;
                    fragment.MCClass = mClass;
                    fragment.Network = network;
                    // The template fragment is only passed on for user reports. Otherwise the
                    // fragment keeps whatever default it has.
                    if (isUserReport)
                    {
                        fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                    }
                    CopyAllSectionsToReport(fragment, ref document);
                    _objectToDisposeList.Add(fragment);
                }
            }
            #endregion
            #region Diagnostics

            else if (fragmentID == 21501)
            {
                // Here the title is inserted before the fragment is created, so a title can be
                // present even if constructing the fragment fails.
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Diagnostics", paraReportTitle));
                }

                // Disposed in the finally block below, like the layout and sites fragments, rather
                // than kept on the dispose list.
                NetworkDiagnosticsFlowDoc fragment = new NetworkDiagnosticsFlowDoc();
                try
                {
                    fragment.Network = network;
                    CopyAllSectionsToReport(fragment, ref document);
                }
                finally
                {
                    if (fragment != null) fragment.Dispose();
                }
            }
            #endregion

            // Every ID handled by the branches above also reaches this check. None of them matches
            // a branch below, so for those IDs this only decides whether the method returns early.
            if (!network.HasNetworkOutput)
            {
                return;
            }

            #region Network Summary

            if (fragmentID == 20201)
            {
                new System.Windows.Documents.Paragraph();
                // The summary fragments get no title paragraph, even for user reports, unlike most
                // other branches.
                NetworkSummaryHourlyFlowDoc fragment = new NetworkSummaryHourlyFlowDoc();
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            else if (fragmentID == 20202)
            {
                new System.Windows.Documents.Paragraph();
                // Annual counterpart of the hourly summary above, with the same setup and
                // ownership.
                NetworkSummaryAnnualFlowDoc fragment = new NetworkSummaryAnnualFlowDoc();
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion

            #region Network Approach Results

            else if (fragmentID.ToString().StartsWith("203"))
            {
                // For example, 20304 selects the approach option whose ApproachDisplay_id % 100 is
                // 4. SingleOrDefault throws if two options share that remainder. The method
                // returns with nothing written if none does.
                Options_ApproachDisplay options_ApproachDisplay = AlroVex.SI.UI.Classes.UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(opt => opt.ApproachDisplay_id % 100 == fragmentID % 100);
                if (options_ApproachDisplay == null)
                {
                    return;
                }

                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(options_ApproachDisplay.Name, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                // NetworkDisplayFlowDoc serves several families. The approach branch sets
                // IsMovementDisplay false and the 213 movement branch sets it true, while the
                // fixed-resource branches leave it at the fragment's own default.
                fragment.IsMovementDisplay = false;
                fragment.MovementDisplayInfo = options_ApproachDisplay.ResMovDisplay;
                fragment.MCClass = mClass;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion

            #region Network Lane Results

            else if (fragmentID.ToString().StartsWith("204"))
            {
                // Lane options are matched on LaneDisplay_id % 100 in the same way as approach
                // options, with the same throw-on-duplicate and return-on-missing behaviour.
                Options_LaneDisplay options_LaneDisplay = AlroVex.SI.UI.Classes.UserSettingsManager.Options_LaneDisplays.SingleOrDefault(opt => opt.LaneDisplay_id % 100 == fragmentID % 100);
                if (options_LaneDisplay == null)
                {
                    return;
                }

                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(options_LaneDisplay.Name, paraReportTitle));
                }

                AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkLaneDisplayFlowDoc fragment = new AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkLaneDisplayFlowDoc();
                fragment.Network = network;
                fragment.MovementDisplayInfo = options_LaneDisplay.ResMovDisplay;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                // Unlike the other branches, both the layout and the fragment go on the dispose
                // list before copying. They are therefore listed for disposal even if the copy
                // throws.
                _objectToDisposeList.Add(fragment.NetworkLayout);
                _objectToDisposeList.Add(fragment);
                CopyAllSectionsToReport(fragment, ref document);
            }
            #endregion

            #region Network Movement Displays

            else if (fragmentID.ToString().StartsWith("205"))
            {
                // Every ID starting with "205" maps to the same resource, id 31; the last two
                // digits are ignored. For user reports that resource must exist, because its
                // Name_Approach is read for the title.
                AlroVex.SI.Resources.Res_movementdisplay res_MovementDisplay = AlroVex.SI.Resources.SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 31);
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(res_MovementDisplay.Name_Approach, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                fragment.MCClass = mClass;
                fragment.MovementDisplayInfo = res_MovementDisplay;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            else if (fragmentID.ToString().StartsWith("206"))
            {
                // Same shape as the 205 branch, but every "206" ID uses resource 33.
                AlroVex.SI.Resources.Res_movementdisplay res_MovementDisplay = AlroVex.SI.Resources.SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 33);
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(res_MovementDisplay.Name_Approach, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                fragment.MCClass = mClass;
                fragment.MovementDisplayInfo = res_MovementDisplay;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            else if (fragmentID.ToString().StartsWith("207"))
            {
                // The flags depend on the exact ID. 20701 shows arrival values, 20702 shows
                // neither (demand), and 20705 shows input values. Any other 207 ID, such as 20703,
                // leaves both flags false and the title without a suffix.
                bool showArrivalValues = false;
                bool showInputValues = false;
                string titleSuffix = "";
                if (fragmentID == 20701)
                {
                    showArrivalValues = true;
                    showInputValues = false;
                    titleSuffix = " - Arrival";
                }
                else if (fragmentID == 20702)
                {
                    showArrivalValues = false;
                    showInputValues = false;
                    titleSuffix = " - Demand";
                }
                else if (fragmentID == 20705)
                {
                    showArrivalValues = false;
                    showInputValues = true;
                    titleSuffix = " - Input";
                }

                // All 207 IDs share resource 34. The title joins its Name_Approach with the
                // suffix, for example the name followed by " - Arrival" for 20701.
                AlroVex.SI.Resources.Res_movementdisplay res_MovementDisplay = AlroVex.SI.Resources.SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 34);
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(res_MovementDisplay.Name_Approach + titleSuffix, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                fragment.MovementDisplayInfo = res_MovementDisplay;
                fragment.ShowArrivalValues = showArrivalValues;
                fragment.ShowInputValues = showInputValues;
                fragment.MCClass = mClass;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            else if (fragmentID.ToString().StartsWith("208"))
            {
                // This family only toggles arrival values. ShowInputValues is never set here and
                // stays at the fragment's default.
                bool showArrivalValues = false;
                string titleSuffix = "";
                if (fragmentID == 20801)
                {
                    showArrivalValues = true;
                    titleSuffix = " - Arrival";
                }
                else if (fragmentID == 20802)
                {
                    showArrivalValues = false;
                    titleSuffix = " - Demand";
                }

                // All 208 IDs use resource 29. 20801 and 20802 differ only in the arrival flag and
                // the title suffix.
                AlroVex.SI.Resources.Res_movementdisplay res_MovementDisplay = AlroVex.SI.Resources.SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 29);
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(res_MovementDisplay.Name_Approach + titleSuffix, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                fragment.MovementDisplayInfo = res_MovementDisplay;
                fragment.ShowArrivalValues = showArrivalValues;
                fragment.MCClass = mClass;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion

            #region Signal Offsets

            else if (fragmentID == 20901)
            {
                // Site offsets (20901) and route offsets (20902) use different fragment types but
                // the same title, template and ownership handling.
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Site Signal Offsets", paraReportTitle));
                }

                NetworkSignalOffsetsFlowDoc fragment = new NetworkSignalOffsetsFlowDoc();
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            else if (fragmentID == 20902)
            {
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Route Signal Offsets", paraReportTitle));
                }

                NetworkSignalOffsetsRouteFlowDoc fragment = new NetworkSignalOffsetsRouteFlowDoc();
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion

            #region Network Graphs

            else if (fragmentID == 21001)
            {
                // Graphs are produced only when Analysis_method_flag is 0. For any other value the
                // method returns without adding a title or content.
                if (network.NetworkOutput.Analysis_method_flag != 0)
                {
                    return;
                }

                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName("Network Graphs", paraReportTitle));
                }

                AlroVex.SI.UI.ReportFragments.NetworkReportFragments.NetworkGraphFlowDoc fragment5 = new NetworkGraphFlowDoc();
                fragment5.Network = network;
                CopyAllSectionsToReport(fragment5, ref document);
                _objectToDisposeList.Add(fragment5);

                // In user reports the graph section keeps the title inserted above. The header
                // runs below are only updated for standalone reports.
                if (isUserReport)
                {
                    return;
                }

                // FindName looks up the named runs in the document. A missing name yields null and
                // is skipped, so a document without these runs still gets the graph content. The
                // title becomes "NETWORK GRAPHS - " followed by the fragment's GraphsTitle.
                System.Windows.Documents.Run docRun1 = document.FindName("runDisplaySubtitle") as Run;
                if (docRun1 != null) docRun1.Text = fragment5.GraphSubtitle;
                System.Windows.Documents.Run docRun = document.FindName("runReportTitle") as Run;
                if (docRun != null) docRun.Text = "NETWORK GRAPHS - " + fragment5.GraphsTitle;
            }
            #endregion

            #region Run Results

            // Network Run Results (Variable Demand)
            else if (fragmentID == 21101)
            {
                // Variable-demand run results have the same Analysis_method_flag of 0 requirement
                // as the graphs. They add no title paragraph, even for user reports.
                if (network.NetworkOutput.Analysis_method_flag != 0)
                {
                    return;
                }

                new System.Windows.Documents.Paragraph();
                NetworkVariableRunHourlyFlowDoc fragment3 = new NetworkVariableRunHourlyFlowDoc();
                fragment3.Network = network;
                if (isUserReport)
                {
                    fragment3.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment3, ref document);
                _objectToDisposeList.Add(fragment3);
            }
            else if (fragmentID == 21102)
            {
                if (network.NetworkOutput.Analysis_method_flag != 0)
                {
                    return;
                }

                new System.Windows.Documents.Paragraph();
                // Annual counterpart of the hourly run results, gated by the same flag check.
                NetworkVariableRunAnnualFlowDoc fragment4 = new NetworkVariableRunAnnualFlowDoc();
                fragment4.Network = network;
                if (isUserReport)
                {
                    fragment4.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment4, ref document);
                _objectToDisposeList.Add(fragment4);
            }
            #endregion

            #region Network Movement Results

            else if (fragmentID.ToString().StartsWith("213"))
            {
                // For example, 21312 gives 12. Unlike the 216 branch, this one searches
                // Options_MovementDisplays rather than the sorted input list. It returns with
                // nothing written when no option matches.
                int fragmentMovDisplayID = fragmentID % 100;
                AlroVex.SI.UI.UserSettings.Options_MovementDisplay options_MovementDisplay = AlroVex.SI.UI.Classes.UserSettingsManager.Options_MovementDisplays.FirstOrDefault(opt => opt.MovementDisplay_id % 100 == fragmentMovDisplayID);
                if (options_MovementDisplay == null)
                {
                    return;
                }

                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(options_MovementDisplay.Name, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                // Marks the shared display fragment as a movement display, the counterpart of the
                // false set in the approach branch.
                fragment.IsMovementDisplay = true;
                fragment.MovementDisplayInfo = options_MovementDisplay.ResMovDisplay;
                fragment.MCClass = mClass;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion

            #region Signal Phase Time Diagrams

            else if (fragmentID == 21401)
            {
                // Phase time diagrams get no title paragraph. For user reports only the template
                // fragment is passed on.
                NetworkSignalPhaseTimeDisplayFlowDoc fragment = new NetworkSignalPhaseTimeDisplayFlowDoc();
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion

            #region Movement Display 51

            else if (fragmentID.ToString().StartsWith("217"))
            {
                // Every "217" ID maps to resource 51 regardless of its last two digits. As in the
                // 205 branch, its Name_Approach must be readable for user-report titles.
                AlroVex.SI.Resources.Res_movementdisplay res_MovementDisplay = AlroVex.SI.Resources.SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == 51);
                Paragraph paraReportTitle = new Paragraph();
                if (isUserReport)
                {
                    document.Blocks.InsertBefore(document.Blocks.LastBlock, ReportCommon.AddNetworkReportFragmentName(res_MovementDisplay.Name_Approach, paraReportTitle));
                }

                ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc fragment = new ReportFragments.NetworkReportFragments.NetworkDisplayFlowDoc();
                fragment.MCClass = mClass;
                fragment.MovementDisplayInfo = res_MovementDisplay;
                fragment.Network = network;
                if (isUserReport)
                {
                    fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
                }
                CopyAllSectionsToReport(fragment, ref document);
                _objectToDisposeList.Add(fragment);
            }
            #endregion
        }

        #endregion
    }
}
