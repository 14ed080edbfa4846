/*
 * Builds the header of a standard report in a WPF flow document: the title, the display subtitle,
 * the movement-class subtitle, a units extension and a demand/sensitivity line. The text is picked
 * from ReportID, StandardReportOption or ReportOption, and display ids encoded in fragmentID. Most
 * text comes from resource-dictionary strings looked up by composed keys. The method first sets a
 * default title, then runs several if/else-if chains in which the first matching test wins, then
 * independent passes for report 129, units and demand or sensitivity variants. Later passes can
 * overwrite runs set earlier. The final layout step reads the finished texts to add or remove
 * header paragraphs and spacers, so it has to stay last.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using Xceed.Wpf.Toolkit;

namespace AlroVex.SI.UI.TabItems
{
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Fills the title cells for one report fragment. fragmentID holds the display choice in
        /// its low digits, read with % 100, % 1000 or % 10000 depending on the branch. For example,
        /// fragmentID 12307 gives display id 7 under % 100 and 2307 under % 10000. Results go into
        /// runReportTitle, runDisplaySubtitle, runMovementClassSubtitle and a few other runs. Most
        /// lookups expect their resource key and their display-list entry to exist, because the
        /// results are used directly.
        /// </summary>
        private void AddSubtitleToReport(Int32 fragmentID)
        {
            // Add subtitle to the title

            { 
                // The surrounding braces keep s and strRunReportTitle local to this block. Later
                // branches can then declare their own s and strRunReportTitle, which C# would
                // reject if a variable with the same name were declared in the enclosing method
                // scope.
                var s = fragmentID;

                // Shifts the resource key so each standard report option can have its own fragment
                // name. Example: fragmentID 1205 with option 9 gives s = 1405 and key
                // reportStandardFragmentName_1405. Option 11 would give 1305 and option 8 would
                // give 1505. Any other option leaves s at 1205.
                if (StandardReportOption == 11) // Zero demand
                {
                    s += 100;
                }
                else if (StandardReportOption == 9) // Capacity
                {
                    s += 200;
                }
                else if (StandardReportOption == 8) // No delay
                {
                    s += 300;
                }

                // Message-list reports get the fixed heading MESSAGE LIST and report 632 gets
                // INPUT DATA LIST. Every other report takes the string stored under this key,
                // upper-cased. TryFindResource returns null for a missing key, so the key must
                // exist for that last case.
                string strRunReportTitle = "reportStandardFragmentName_" + s;

                // All Message Lists
                if (ReportID == 93 || ReportID == 291    ||              ReportID == 214        || ReportID == 563             || ReportID == 626             || ReportID == 623 || ReportID == 259 || ReportID == 329) runReportTitle.Text = "MESSAGE LIST";
                else if (ReportID == 632)                                                                                               runReportTitle.Text = "INPUT DATA LIST";
                else runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
            }

            // Subtitle Sep approach / network flow profiles=======================================

            if (ReportID == 87  || 
                ReportID == 317 ||  
                ReportID == 92  || 
                ReportID == 287)
            {
                // For these four reports the movement-class subtitle paragraph is collapsed rather
                // than removed, so it stays in the block collection but takes no space.
                paraDisplayMovementClassSubtitle.Visibility = Visibility.Collapsed;

                // Only the last two digits choose the movement display; fragmentID 8703 gives 3.
                // This default subtitle is kept unless one of the CCG resources below is found.
                var fi = fragmentID % 100;
                // Default subtitle for recognised Sep approace / network site reports
                var displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(fi);

                // Repeats the option offset used by the opening block, so the title written here
                // comes from the same key as the one already set there. The two copies have to
                // change together.
                var s = fragmentID;                    

                if (StandardReportOption == 11) // Zero demand
                {
                    s += 100;
                }
                else if (StandardReportOption == 9) // Capacity
                {
                    s += 200;
                }
                else if (StandardReportOption == 8) // No delay
                {
                    s += 300;
                }

                string strRunReportTitle = "reportStandardFragmentName_" + s;
                runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                // For these ids the subtitle becomes "Results for " plus the CCG_1 text. The null
                // check leaves the default subtitle in place when that resource is missing.
                if (ReportID == 512 || ReportID == 350 || ReportID == 87 || ReportID == 351 || ReportID == 92)
                {
                    if (TryFindResource("dialogtextDemandAndSensitivityAnalysisForCCG_" + 1) != null)
                    {
                        // string.Format receives only the finished key and no arguments, so it
                        // returns the key unchanged as long as it has no braces. The lookup is
                        // therefore for dialogtextDemandAndSensitivityAnalysisForCCG_1.
                        displaySubtitle = "Results for " + TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_" + 1));
                    }
                }

                // Report 287 uses the CCG_2 text in the same way, with the same fallback to the
                // default subtitle.
                if (ReportID == 287)
                {
                    if (TryFindResource("dialogtextDemandAndSensitivityAnalysisForCCG_" + 2) != null)
                    {
                        displaySubtitle = "Results for " + TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_" + 2));
                    }
                }

                runDisplaySubtitle.Text = displaySubtitle;

            }

            // Demand and sensitivity subtitle=======================================

            else if (ReportID == 28802 || ReportID == 28901 || ReportID == 28902 || ReportID == 28903 || ReportID == 28904)
            {
                runReportTitle.Text = "DEMAND AND SENSITIVITY RESULTS";

                // With no current output sequence, the analysis method chooses the text placed
                // into the first placeholder of the per-report title. Degree of saturation uses
                // the plain demand-and-sensitivity text; any other method uses the CCG_0 text.
                // Example: report 28901 reads reportStandardUppercaseTitle_28901. ToUpper runs on
                // the template before formatting, so the inserted text keeps its own case.
                if (Site.Outputset_Mostrecent.CurrentOutputSequence == null)
                {
                    if (Site.Outputset_Mostrecent.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation)
                    {
                        runReportTitle.Text = String.Format((TryFindResource("reportStandardUppercaseTitle" + "_" + ReportID) as string).ToUpper(), TryFindResource("dialogtextDemandAndSensitivityAnalysis"));
                    }
                    else
                    {
                        runReportTitle.Text = String.Format((TryFindResource("reportStandardUppercaseTitle" + "_" + ReportID) as string).ToUpper(), TryFindResource("dialogtextDemandAndSensitivityAnalysisForCCG_0"));
                    }
                }
                else
                {
                    // With an output sequence present, the choice depends on the report instead:
                    // 28802 takes the CCG_0 text and the other four reports take the plain
                    // demand-and-sensitivity text.
                    if (ReportID == 28802)
                    {
                        runReportTitle.Text = String.Format((TryFindResource("reportStandardUppercaseTitle" + "_" + ReportID) as string).ToUpper(), TryFindResource("dialogtextDemandAndSensitivityAnalysisForCCG_" + 0));
                    }
                    else
                    {
                        runReportTitle.Text = String.Format((TryFindResource("reportStandardUppercaseTitle" + "_" + ReportID) as string).ToUpper(), TryFindResource("dialogtextDemandAndSensitivityAnalysis"));
                    }
                }

                // The subtitle is built by the shared report helper from the current Site,
                // independent of fragmentID.
                string displaySubtitle = ReportCommon.GetDemandSensititySubtitle(Site);

                runDisplaySubtitle.Text = displaySubtitle;

            }

            // Net flow profile subtitle =======================================

            else if (ReportID == 203 || ReportID == 213 || ReportID == 215 || ReportID == 205 || ReportID == 206)
            {
                // The object is first built with 0 and then replaced by one with the same property
                // name and type. C# treats both as one anonymous type, so the reassignment
                // compiles. The lambda below reads displayID when SingleOrDefault runs, which
                // happens immediately.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // SingleOrDefault expects at most one display entry per id; two entries with the
                // same id make it throw. The result's Name is read straight away, so an entry for
                // the id must exist.
                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                string strRunReportTitle1 = displayMovementClass.Name.ToUpper();

                var s = fragmentID;
                string strRunReportTitle = "reportStandardFragmentName_" + s;


                // Format for standard reports that don't have any other additional fragments to define the header
                Boolean UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"
                // Repeats the lookup above, so displayFlowProfile and displayMovementClass refer
                // to the same entry. The branch tests Name_Approach on one and reads it from the
                // other.
                var displayFlowProfile = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                // Display id 1 skips the approach-name logic and uses the fragment resource.
                // Otherwise, when the entry has an approach name, 203 embeds it: a name "Light
                // vehicles" gives "NETWORK FLOW PROFILE (INPUT VOLUMES) FOR APPROACHES (LIGHT
                // VEHICLES)". Reports 205 and 206 get fixed headings, and the other ids fall back
                // to the fragment resource.
                if (UseMovementFlowNoClassTitles == false) // Default
                {
                    if (displayFlowProfile.Name_Approach != null)
                    {
                        strRunReportTitle1 = displayMovementClass.Name_Approach.ToUpper();
                        if (ReportID == 203)
                        {
                            runReportTitle.Text = "NETWORK FLOW PROFILE (INPUT VOLUMES) FOR APPROACHES (" + strRunReportTitle1 + ")";
                        }
                        else if (ReportID == 205)
                        {
                            runReportTitle.Text = "NETWORK U-TURNS PROFILE (INPUT VOLUMES) FOR APPROACHES";

                        }
                        else if (ReportID == 206)
                        {
                            runReportTitle.Text = "NETWORK FLOW TURN PROFILE (INPUT VOLUMES) FOR APPROACHES";
                        }
                        else
                        {
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                        }


                    }
                    else
                    {
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }
                }
                else
                {
                    runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                }

                // The subtitle comes from the approach formatter, given the id taken from the
                // movement display list.
                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;

            }
            else if (ReportID == 301 || ReportID == 405)
            {
                // The movement-class subtitle paragraph is collapsed, as in the first branch. The
                // title uses the fragment key with no option offset.
                paraDisplayMovementClassSubtitle.Visibility = Visibility.Collapsed;

                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // The last two digits index the approach display list here, not the movement list.
                var displayMovementClass = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                var s = fragmentID;
                string strRunReportTitle = "reportStandardFragmentName_" + s;

                runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();


                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Forward link reports  ============================================================================


            else if (ReportID == 331 || ReportID == 304 || ReportID == 301 || ReportID == 501 || ReportID == 528 || ReportID == 40301 || ReportID == 40302 || ReportID == 40401 || ReportID == 432 || ReportID == 41501 || ReportID == 41601 || ReportID == 41701 || ReportID == 43202)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };
                // Takes the display-subtitle paragraph out of the left title cell while its text
                // is still written below. The layout step at the end inserts the paragraph again
                // after paraProjectTitle whenever any title run has text.
                tcReportTitle.Blocks.Remove(paraDisplaySubtitle);

                // Within one else-if chain only the first matching test runs. An id listed here
                // that was already caught by an earlier branch, such as 301, never reaches this
                // block.
                var displayApproach = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                // Format for standard reports that don't have any other additional fragments to define the header
                var s = fragmentID;
                string strRunReportTitle = "reportStandardFragmentName_" + s;

                runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                // Repeats the lookup from above with the same key, so it yields the same entry.
                displayApproach = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);
                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayApproach.ApproachDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;

            }

            // Reverse link reports  ============================================================================

            else if (ReportID == 332 || ReportID == 305 || ReportID == 302 || ReportID == 502 || ReportID == 529 || ReportID == 40302 || ReportID == 40702 || ReportID == 40801 || ReportID == 433 || ReportID == 41502 || ReportID == 41602 || ReportID == 303 || ReportID == 43302)                                                    
            {
                // Reverse link reports follow the forward-link pattern exactly: the subtitle
                // paragraph is removed, the title comes from the fragment key with no option
                // offset, and the approach display gives the subtitle.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };
                tcReportTitle.Blocks.Remove(paraDisplaySubtitle);

                var displayApproach = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                var s = fragmentID;
                string strRunReportTitle = "reportStandardFragmentName_" + s;

                runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                 // Same lookup as above, repeated before the subtitle is formatted.
                 displayApproach = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);
                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayApproach.ApproachDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }
            else if (ReportID == 60 || ReportID == 166 || ReportID == 203 || (ReportID >= 300 && ReportID <= 307) || ReportID == 342 || ReportID == 601 || ReportID == 618)
            {
                // Movement-display reports that also honour the option offset. Example: fragmentID
                // 6002 with option 8 reads reportStandardFragmentName_6302 for the title and
                // movement display 2 for the subtitle.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                var s = fragmentID;                    

                if (StandardReportOption == 11) // Zero demand
                {
                    s += 100;
                }
                else if (StandardReportOption == 9) // Capacity
                {
                    s += 200;
                }
                else if (StandardReportOption == 8) // No delay
                {
                    s += 300;
                }

                string strRunReportTitle = "reportStandardFragmentName_" + s;
                runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                string displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }
            else if (ReportID == 11000 || ReportID == 10602 || ReportID == 10500)
            {
                // Lane-display reports take both title and subtitle from the network object, using
                // the current multi-route summary option and the lane display id. The title is
                // upper-cased.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                runReportTitle.Text = Network.GetNetworkLaneDisplayByRoutesTitle(Network.MultiRoutesSummaryOption, displayMovementClass.LaneDisplay_id, false).ToUpper();
                string displaySubtitle = Network.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            else if (ReportID == 350 || ReportID == 512)
            {
                // Same remove-then-fill pattern as the link reports, but it uses the lane display
                // list and the network lane formatter.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };
                // As in the link branches, the subtitle paragraph removed here can be restored by
                // the layout step at the end.
                tcReportTitle.Blocks.Remove(paraDisplaySubtitle);

                var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                var s = fragmentID;
                string strRunReportTitle = "reportStandardFragmentName_" + s;

                runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                // Repeats the lane lookup with the same id, giving the same entry.
                displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);
                string displaySubtitle = Network.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Movement class subtitle for selected reports
            if (ReportID == 602 || ReportID == 97 || ReportID == 90 || ReportID == 460 || ReportID == 461 || ReportID == 496 || ReportID == 342 || ReportID == 243 || ReportID == 44 || 
                ReportID == 96 || ReportID == 461 || ReportID == 223 || ReportID == 367 || ReportID == 96 || ReportID == 894 || ReportID == 895)
            {
                // This if is independent of the chain above, so these reports can gain a
                // movement-class subtitle on top of what that chain wrote. Membership in
                // ShowMovementClassSubtitle decides between filling the subtitle and removing its
                // paragraph.
                if (ShowMovementClassSubtitle.Contains(ReportID))
                {
                    // Integer division turns the hundreds into the key suffix. Report 97 gives 1 +
                    // 0 = 1 and key ChevronPayoffReportMovementClassTitle_1; report 460 gives 1 +
                    // 4 = 5 and suffix _5.
                    int mc = 1 + ReportID / 100;
                    runMovementClassSubtitle.Text = (TryFindResource("ChevronPayoffReportMovementClassTitle" + (mc == 0 ? "" : "_" + mc)) as string);
                }
                else
                {
                    // The paragraph and its right-hand spacer are removed together, so the left
                    // and right title cells keep the same number of lines.
                    tcReportTitle.Blocks.Remove(paraMovementClassSubtitle);
                    tcReportTitleRight.Blocks.Remove(paraDisplayMovementClassSpacer);
                }
            }

            // Movement class subtitle
            // Title for each reports with DisplayID

            if (ReportID == 211 || ReportID == 208 ||
                ReportID == 121 || ReportID == 238 || ReportID == 129 || ReportID == 128 || ReportID == 216 || ReportID == 130 || ReportID == 47 || ReportID == 119 || ReportID == 127 || ReportID == 135 || 
                ReportID == 209 || ReportID == 210 || ReportID == 238 || 
                ReportID == 232 || ReportID == 237 ||
                ReportID == 410 || ReportID == 413 || ReportID == 33 || ReportID == 436 || ReportID == 442)
            {
                // A new if/else-if chain starts at this test, independent of the ones above. Ids
                // listed here are handled by this branch before any later else-if that names them
                // too. Under options other than 5, 2, 4 and 1 nothing in this branch runs, and the
                // title from the opening block stays.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // Options 5 and 2 share the movement-display path. Options 4 and 1 below differ
                // only in the display list and the subtitle formatter.
                if (StandardReportOption == 5 || StandardReportOption == 2) // Sep approach results and input volumes
                {
                    var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);
                    var UseMovementFlowNoClassTitles = container.displayID == 1;

                    var s = fragmentID;

                    string strRunReportTitle = "reportStandardFragmentName_" + s;

                    // Format for standard reports that don't have any other additional fragments to define the header
                    var similarReports = "121 121 122 124 128 130 211 208 238 121 454 455 456 127 129 238 135 208 238 216 47 209 210 232 237 411 412 426 426 427 433 452 453 383 384 385 386 387 455 456";
                    UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"

                    // For a named class, or for display id 1, the title is reset from the fragment
                    // key without the option offset. An unnamed class with any other id keeps the
                    // title set by the opening block.
                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            string Title2 = displayMovementClass.Name.ToUpper();

                            // string.Contains is a substring test on the space-separated list, so
                            // an id matches when its digits appear anywhere in it. For example, 21
                            // would match inside 121. For 121 with class name "Light", the
                            // subtitle becomes "Results for LIGHT".
                            if (similarReports.Contains(ReportID.ToString()))
                            {
                                runMovementClassSubtitle.Text = "Results for " + Title2;
                            }

                            s = fragmentID;

                            strRunReportTitle = "reportStandardFragmentName_" + s;
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {

                        s = fragmentID;

                        strRunReportTitle = "reportStandardFragmentName_" + s;
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }

                    // The subtitle is computed before the lane-by-lane title block below, so that
                    // block never alters it.
                    var displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                    // For Approach variable results titles and subtitles
                    // Used for (38	Approach Variable Titles: Delay and Production)

                    if (ReportID == 121 || ReportID == 238 || ReportID == 208)
                    {
                        // The approach title number is 42 for 121, 200 for 208 and 128 for 238.
                        // The if chain that follows picks the same 200 and 128 again, so only
                        // report 121 can have its lead text changed, through the class name.
                        var titleNumber = 42;
                        if (ReportID == 208)
                        {
                            titleNumber = 200;
                        }
                        else if (ReportID == 238)
                        {
                            titleNumber = 128;
                        }

                        string strRunReportTitleLead = NetworkSite.GetApproachDisplayTitle(titleNumber, true).ToUpper();
                        if (ReportID == 208)
                        {
                            strRunReportTitleLead = NetworkSite.GetApproachDisplayTitle(200, true).ToUpper();
                        }
                        else if (ReportID == 238)
                        {
                            strRunReportTitleLead = NetworkSite.GetApproachDisplayTitle(128, true).ToUpper();
                        }
                        else
                        {
                            if (displayMovementClass.Name != null)
                            {
                                var Title2 = displayMovementClass.Name.ToUpper();

                                if (similarReports.Contains(ReportID.ToString()))
                                {
                                    strRunReportTitleLead = "Results for " + Title2;
                                }
                            }
                        }

                        // Example: report 208 yields "APPROACH LANE-BY-LANE RESULTS (" plus the
                        // upper-cased approach title 200 plus ")". Report 121 with class "Light"
                        // yields "APPROACH LANE-BY-LANE RESULTS (Results for LIGHT)".
                        runReportTitle.Text = "APPROACH LANE-BY-LANE RESULTS (" + strRunReportTitleLead + ")";
                    }

                    runDisplaySubtitle.Text = displaySubtitle;
                }
                else if (StandardReportOption == 4) // Downstream queue
                {
                    // Option 4 reads the lane display list. The subtitle comes from the
                    // network-site lane formatter; the title follows the same rules as options 5
                    // and 2.
                    var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                    var s = fragmentID;

                    string strRunReportTitle = "reportStandardFragmentName_" + s;

                    // Format for standard reports that don't have any other additional fragments to define the header
                    var UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"

                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            s = fragmentID;

                            strRunReportTitle = "reportStandardFragmentName_" + s;
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {

                        s = fragmentID;

                        strRunReportTitle = "reportStandardFragmentName_" + s;
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }

                    var displaySubtitle = NetworkSite.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);

                    runDisplaySubtitle.Text = displaySubtitle;

                }
                else if (StandardReportOption == 1) // Sep input
                {
                    // Option 1 reads movement displays but formats the subtitle with the Site
                    // formatter instead of the NetworkSite one.
                    var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                    var s = fragmentID;

                    string strRunReportTitle = "reportStandardFragmentName_" + s;

                    // Format for standard reports that don't have any other additional fragments to define the header
                    var UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"

                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            s = fragmentID;

                            strRunReportTitle = "reportStandardFragmentName_" + s;
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {

                        s = fragmentID;

                        strRunReportTitle = "reportStandardFragmentName_" + s;
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }

                    var displaySubtitle = Site.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                    runDisplaySubtitle.Text = displaySubtitle;

                }
            }

            // Route and multi-route reports =========================
            else if (ReportID == 342 ||
                         ReportID == 201 ||
                         ReportID == 331 ||
                         ReportID == 308 ||
                         ReportID == 309 ||
                         ReportID == 310 ||
                         ReportID == 312 ||
                         ReportID == 317 ||
                         ReportID == 405 ||
                         ReportID == 407 ||
                         ReportID == 411 ||
                         ReportID == 412 ||
                         ReportID == 413 ||
                         ReportID == 431 ||
                         ReportID == 433 ||
                         ReportID == 501 ||
                         ReportID == 505 ||
                         ReportID == 528 ||
                         ReportID == 529 ||
                         ReportID == 601 ||
                         ReportID == 609 ||
                         ReportID == 619)
            {

                // Route reports keep four digits: fragmentID 34205 gives display id 4205. If no
                // approach display matches, the first one in the list is used instead. First
                // throws when the list is empty, so at least one entry is required.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };

                var displayMovementClass = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                if (displayMovementClass == null)
                {
                    displayMovementClass = UserSettingsManager.Options_ApproachDisplays.First();
                }
                // Report 413 wraps the multi-route title in a net flow profile heading. 431/433,
                // 609 and 619 use the single-route summary option and append a fixed suffix. Every
                // other route report shows the multi-route title alone.
                if(ReportID == 413)
                {
                    runReportTitle.Text = "NET FLOW PROFILE (INPUT VOLUMES) FOR ROUTES (" + Network.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, displayMovementClass.ApproachDisplay_id) + ")";
                }
                else if (ReportID == 431 || ReportID == 433)
                {
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Route.RouteSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper() + " INPUT VOLUMES";
                }
                else if (ReportID == 609)
                {
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Route.RouteSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper() + " CAPACITY";
                }
                else if (ReportID == 619)
                {
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Route.RouteSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper() + " DEGREE OF SATURATION";
                }
                else
                {
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper();
                }

                // The approach subtitle uses whichever display entry the lookup or the fallback
                // above chose.
                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if(ReportID == 312 ||
                        ReportID == 327 ||
                        ReportID == 331 ||
                        ReportID == 333 ||
                        ReportID == 407 ||
                        ReportID == 408 ||
                        ReportID == 431 ||
                        ReportID == 505 ||
                        ReportID == 506 ||
                        ReportID == 528 ||
                        ReportID == 602 ||
                        ReportID == 603 ||
                        ReportID == 609 ||
                        ReportID == 617 ||
                        ReportID == 619 ||
                        ReportID == 621)
            {
                // Four digits again. Ids that the route branch above also lists are handled there,
                // so this block sees only the remaining ones.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };

                // Report 408 gets the extended-results heading. Reports 407 and 408 format their
                // subtitle with the movement formatter, passing the approach display id.
                if (ReportID == 403 || ReportID == 404 || ReportID == 407 || ReportID == 408)
                {                          
                    var displayMovementClass = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                    if (ReportID == 405 || ReportID == 406 || ReportID == 408)
                    {
                        runReportTitle.Text = "NETWORK, EXTENDED RESULTS FOR APPROACHES";
                    }

                    string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                    if (ReportID == 407 || ReportID == 408)
                    {
                        displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                    }

                    runDisplaySubtitle.Text = displaySubtitle;
                }

                // Subtitle for each reports with display ID
                else if (ReportID == 327)
                {
                    // Report 327 reads three digits: fragmentID 12705 gives lane display 705.
                    runReportTitle.Text = "APPROACH LANES SCHEDULED ANALYSIS LOS";

                    var container1 = new { displayID = 0 };
                    container1 = new { displayID = fragmentID % 1000 };

                    var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container1.displayID);
                    string displaySubtitle = Network.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);
                    runDisplaySubtitle.Text = displaySubtitle;
                }

                // Subtitle for each reports with display ID
                else if (ReportID == 333)
                {
                    runReportTitle.Text = "APPROACHES SCHEDULED ANALYSIS LOS";

                    var container1 = new { displayID = 0 };
                    // Report 333 reads three digits, like 327, but looks up the movement display
                    // list.
                    container1 = new { displayID = fragmentID % 1000 };

                    var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container1.displayID);
                    string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);
                    runDisplaySubtitle.Text = displaySubtitle;
                }
                else
                {
                    // The remaining reports use the multi-route title; 617 appends GEOMETRIC
                    // DELAY. Report 603 swaps the approach subtitle for the movement formatter,
                    // which is given the approach display id.
                    var displayMovementClass = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper();

                    if (ReportID == 617)
                    {
                        runReportTitle.Text = Network.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper() + " GEOMETRIC DELAY";
                    }

                    string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                    if (ReportID == 603)
                    {
                        displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                    }

                    runDisplaySubtitle.Text = displaySubtitle;
                }
            }
            else if (ReportID == 11011 || ReportID == 10502)
            {
                var container1 = new { displayID = 0 };
                // Three digits pick the lane display. The title formatter depends on whether the
                // network summarises all routes together or route by route.
                container1 = new { displayID = fragmentID % 1000 };

                var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container1.displayID);
                if (Network.MultiRoutesSummaryOption == MultiRouteSummaryOptions.SummaryOfAllRoutes)
                {
                    runReportTitle.Text = Network.GetRouteLaneDisplayTitle(Network.MultiRoutesSummaryOption, displayMovementClass.LaneDisplay_id).ToUpper();
                }
                else
                {
                    runReportTitle.Text = Network.GetNetworkLaneDisplayByRoutesTitle(Network.MultiRoutesSummaryOption, displayMovementClass.LaneDisplay_id).ToUpper();
                }
                string displaySubtitle = Network.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if(ReportID == 404)
            {
                // Four digits pick the movement display; the heading is fixed.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };                        
                runReportTitle.Text = "TRIP END VOLUMES BEFORE ASSIGNMENT";

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);
                string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if (ReportID == 432 || ReportID == 602)
            {
                runReportTitle.Text = "ROUTE SUMMARY";

                // Without an assignment scheme the desire-line paragraph is collapsed. The
                // subtitle always uses approach display 31, whatever fragmentID holds.
                if (AssignScheme == null)
                {
                    paraDesireLineSubtitle.Visibility = Visibility.Collapsed;
                }

                var displayApproach = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == 31);
                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayApproach.ApproachDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if (ReportID == 309 || ReportID == 406)
            {
                // Four digits pick the approach display; the heading is fixed.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };
                runReportTitle.Text = "EXTENDED SUMMARY RESULTS FOR NETWORK APPROACHES";

                var displayMovementClass = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);
                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if (ReportID == 344)
            {
                // Same shape as report 404, with the after-assignment heading.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };
                runReportTitle.Text = "TRIP END VOLUMES AFTER ASSIGNMENT";

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);
                string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if (ReportID == 608 || ReportID == 618)
            {
                // Both reports use the single-route summary option for the title and add a
                // CAPACITY or DEGREE OF SATURATION suffix.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };

                var displayMovementClass = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                if (ReportID == 608)
                {
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Route.RouteSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper() + " CAPACITY";
                }
                else if (ReportID == 618)
                {
                    runReportTitle.Text = Network.GetRouteDisplayTitle(Route.RouteSummaryOption, displayMovementClass.ApproachDisplay_id).ToUpper() + " DEGREE OF SATURATION";
                }

                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayMovementClass.ApproachDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if(ReportID >= 310 && ReportID <= 326)
            {
                // The range test covers 310 to 326 inclusive. Ids in that range already caught by
                // an earlier else-if never get here. The subtitle comes from the network-site lane
                // formatter.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };
                
                runReportTitle.Text = "RESULTS FOR APPROACH LANES";

                var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);                
                var displaySubtitle = NetworkSite.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;

            }

            // Movement network approach reports

            else if (ReportID == 129 || // Movement ASSIGNED TRIP results
                       ReportID == 141 || // Movement EXPLCIT OD TRIP details
                       ReportID == 142 || // Movemement ASSIGNED TRIP details
                       ReportID == 143 || // Movement SYNTHETIC OD TRIP details
                       ReportID == 144 || // Movement RANDOMIZED EXPLCIT OD TRIP details
                       ReportID == 145 || // Movement RANDOMIZED ASSIGNED TRIP details
                       ReportID == 146    // Movement RANDOMIZED SYNTHETIC OD TRIP details
               )
            {
                // For these trip-detail reports the upper-cased class name goes into
                // runDisplayMovementClassTitle. ToUpper runs before the Name null check below, so
                // the matching display must have a name.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                string Title2 = displayMovementClass.Name.ToUpper();
                runDisplayMovementClassTitle.Text = Title2;

                // Format for standard reports that don't have any other additional fragments to define the header
                var similarReports = "121 121 122 124 128 130 211 208 238 121 454 455 456 127 129 238 135 208 238 216 47 209 210 232 237 411 412 426 426 427 433 452 453 383 384 385 386 387 455 456";
                // Same substring test on the report list as in the approach branch. When it
                // matches, the movement-class subtitle reads "Results for " plus the class name.
                if (similarReports.Contains(ReportID.ToString()))
                {
                    if (displayMovementClass.Name != null)
                    {
                        runMovementClassSubtitle.Text = "Results for " + Title2;
                    }
                }

                string displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if (ReportID == 304 || ReportID == 305 || ReportID == 306 || ReportID == 307 || ReportID == 308 || ReportID == 407 || ReportID == 408)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };
                // The nested conditional maps each listed id to a fixed heading. An id outside the
                // mapping would get an empty title.
                runReportTitle.Text = ReportID == 304 ?
                    "TRIP END VOLUMES AFTER ASSIGNMENT" :
                    (ReportID == 305 ?
                            "TRIP END VOLUMES BEFORE ASSIGNMENT" :
                            ReportID == 306 ?
                                 "NETWORK APPROACHES PERFORMANCE" :
                            ReportID == 307 ?
                                 "NETWORK APPROACHES INPUT VOLUMES" :
                            ReportID == 308 ?
                                 "MOVEMENT APPROACH RESULTS" :
                            ReportID == 407 ?
                                 "NETWORK APPROACHES INPUT VOLUMES" :
                            ReportID == 408 ?
                                 "NETWORK MOVEMENT DEMAND ANALYSIS" :
                                    "");

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);
                string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            else if (ReportID == 401)
            {
                runReportTitle.Text = "TRIP END VOLUMES AFTER ASSIGNMENT";

                // Reports 401 and 402 ignore fragmentID and always use movement display 31.
                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == 31);
                string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            else if (ReportID == 402)
            {
                runReportTitle.Text = "TRIP END VOLUMES BEFORE ASSIGNMENT";

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == 31);
                string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);
                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if(ReportID == 203 || ReportID == 213)
            {
                // Four digits pick the approach display; the heading is fixed.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };
                runReportTitle.Text = "INPUT NETWORK FLOW OVERALL PROFILE";

                var displayApproach = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(o => o.ApproachDisplay_id == container.displayID);

                string displaySubtitle = Network.GetApproachDisplayFormattedSubtitle(displayApproach.ApproachDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each reports with display ID
            else if (ReportID == 214)
            {
                // Four digits pick the movement display for the desire-lines subtitle.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 10000 };
                runReportTitle.Text = "DESIRE LINES";

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Subtitle for each report with DisplayID

            else if (ReportID == 113 || ReportID == 114 || ReportID == 61 || ReportID == 30 || ReportID == 31 || ReportID == 114 || ReportID == 223 || ReportID == 252 || 
                     ReportID == 283 || ReportID == 284 || ReportID == 316 || ReportID == 470 || ReportID == 401 || ReportID == 402 || ReportID == 403 || 
                     ReportID == 445 || ReportID == 406 || ReportID == 405 || ReportID == 532 || ReportID == 570 || ReportID == 571 || ReportID == 572 ||
                     ReportID == 117 || ReportID == 112 || ReportID == 118 || ReportID == 115 || ReportID == 222 || ReportID == 121 || ReportID == 54 || ReportID == 53 || ReportID == 246 ||
                     ReportID == 244 || ReportID == 129 || ReportID == 502 || ReportID == 401 || ReportID == 402 || ReportID == 403 || ReportID == 404 || ReportID == 405 || ReportID == 406 ||
                     ReportID == 407 || ReportID == 412 || ReportID == 413 || ReportID == 426 || ReportID == 528 || ReportID == 531 || ReportID == 445 ||
                     ReportID == 533)

            {
                // This group removes the display-subtitle paragraph and empties the
                // STApproachDisplayMessages panel before filling text. The three option paths that
                // follow mirror those of the earlier movement-class chain.
                tcReportTitle.Blocks.Remove(paraDisplaySubtitle);
                STApproachDisplayMessages.Children.Clear();

                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // Option 1 uses the Site movement formatter; the title comes from the fragment key
                // without option offset.
                if (StandardReportOption == 1) // Sep input
                {
                    var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                    var s = fragmentID;

                    string strRunReportTitle = "reportStandardFragmentName_" + s;

                    // Format for standard reports that don't have any other additional fragments to define the header
                    var UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"

                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            s = fragmentID;

                            strRunReportTitle = "reportStandardFragmentName_" + s;
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {

                        s = fragmentID;

                        strRunReportTitle = "reportStandardFragmentName_" + s;
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }

                    var displaySubtitle = Site.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                    runDisplaySubtitle.Text = displaySubtitle;

                }

                else if (StandardReportOption == 2) // Sep approach output
                {
                    var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                    var s = fragmentID;

                    string strRunReportTitle = "reportStandardFragmentName_" + s;

                    // Format for standard reports that don't have any other additional fragments to define the header
                    var similarReports = "121 121 122 124 128 130 211 208 238 121 454 455 456 127 129 238 135 208 238 216 47 209 210 232 237 411 412 426 426 427 433 452 453 383 384 385 386 387 455 456";
                    var UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"

                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            string Title2 = displayMovementClass.Name.ToUpper();

                            if (similarReports.Contains(ReportID.ToString()))
                            {
                                runMovementClassSubtitle.Text = "Results for " + Title2;
                            }

                            s = fragmentID;

                            strRunReportTitle = "reportStandardFragmentName_" + s;
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {

                        s = fragmentID;

                        strRunReportTitle = "reportStandardFragmentName_" + s;
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }

                    var displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                    runDisplaySubtitle.Text = displaySubtitle;

                }

                else if (StandardReportOption == 4) // Downstream queue
                {
                    // Option 4 switches to the lane display list and the network-site lane
                    // formatter.
                    var displayMovementClass = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                    var s = fragmentID;

                    string strRunReportTitle = "reportStandardFragmentName_" + s;

                    // Format for standard reports that don't have any other additional fragments to define the header
                    var UseMovementFlowNoClassTitles = container.displayID == 1;  // Display ID 1 =  "Use movement flow with no movement class titles"

                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            s = fragmentID;

                            strRunReportTitle = "reportStandardFragmentName_" + s;
                            runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();

                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {

                        s = fragmentID;

                        strRunReportTitle = "reportStandardFragmentName_" + s;
                        runReportTitle.Text = (TryFindResource(strRunReportTitle) as string).ToUpper();
                    }

                    var displaySubtitle = NetworkSite.GetLaneDisplayFormattedSubtitle(displayMovementClass.LaneDisplay_id);

                    runDisplaySubtitle.Text = displaySubtitle;

                }                
            }


            // Subtitle for each report with DisplayID

            else if (ReportID == 45)
            {
                // Only the subtitle is set here, from the Site lane formatter; the title from the
                // opening block is kept.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                var displayLaneSummary = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                var displaySubtitle = Site.GetLaneDisplayFormattedSubtitle(displayLaneSummary.LaneDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Trip class subtitle
            // Title for each reports with DisplayID
            else if (ReportID == 204 || ReportID == 211 || ReportID == 212 || ReportID == 234)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // These reports index the origin-destination trip display list by the last two
                // digits. 204 and 234 show a trip matrix heading with the raw display name as
                // class title. 212 shows a performance heading with an upper-cased "Results for"
                // subtitle.
                var displayMovementClass = UserSettingsManager.Options_AssignODTripDisplay.SingleOrDefault(o => o.ODPerformance_id == container.displayID);

                if (ReportID == 204 || ReportID == 234)
                {
                    runReportTitle.Text = "TRIP VOLUME MATRIX";
                    runDisplayMovementClassTitle.Text = displayMovementClass.Name;
                }
                else if (ReportID == 212)
                {
                    runReportTitle.Text = "PERFORMANCE (BY ORIGIN-DESTINATION)";
                    runMovementClassSubtitle.Text = "Results for " + displayMovementClass.Name.ToUpper();
                }

                // Every report in this branch gets its subtitle from the trip-table formatter,
                // including those whose title was not changed above.
                var displaySubtitle = NetworkSite.GetTriptableFormattedSubtitle(displayMovementClass.ODPerformance_id);

                runDisplaySubtitle.Text = displaySubtitle;

            }
            
            // Make subtitles for each movement report with DisplayID            
            else if (ReportID == 231)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // Option 7 treats the display id as a route display. It passes the id straight to
                // the title and subtitle formatters, and the choice between formatters depends on
                // whether all routes are summarised together.
                if(StandardReportOption == 7)
                {
                    tcReportTitle.Blocks.Remove(paraMovementClassSubtitle);
                    tcReportTitleRight.Blocks.Remove(paraDisplayMovementClassSpacer);

                    if (Network.MultiRoutesSummaryOption == MultiRouteSummaryOptions.SummaryOfAllRoutes)
                    {
                        runReportTitle.Text = Network.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, container.displayID).ToUpper();
                        string displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(container.displayID);
                        runDisplaySubtitle.Text = displaySubtitle;
                    }
                       
                    else
                    {
                        runReportTitle.Text = Network.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, container.displayID, false).ToUpper();
                        string displaySubtitle = Network.GetMovementDisplayFormattedSubtitle(container.displayID);
                        runDisplaySubtitle.Text = displaySubtitle;
                    }
                }

                else
                {
                    // Other options look up the movement display. The class subtitle paragraph and
                    // its spacer are removed before any text is written to them, and the title
                    // comes from the fixed key reportStandardFragmentName_231.
                    var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);
                    var UseMovementFlowNoClassTitles = container.displayID == 1;

                    tcReportTitle.Blocks.Remove(paraMovementClassSubtitle);
                    tcReportTitleRight.Blocks.Remove(paraDisplayMovementClassSpacer);

                    if (UseMovementFlowNoClassTitles == false) // Default
                    {
                        if (displayMovementClass.Name != null)
                        {
                            string Title2 = displayMovementClass.Name.ToUpper();
                            runMovementClassSubtitle.Text = "Results for " + Title2;
                            runReportTitle.Text = (TryFindResource("reportStandardFragmentName_" + "231") as string).ToUpper();
                        }
                    }

                    else if (UseMovementFlowNoClassTitles == true)
                    {
                        runReportTitle.Text = (TryFindResource("reportStandardFragmentName_" + "231") as string).ToUpper();
                    }


                    string displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                    runDisplaySubtitle.Text = displaySubtitle;
                }
            }

            // Make subtitles for each report with DisplayID   
            else if (ReportID == 218)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };
                // The long heading and the "Origin-destination by NAME approaching SITE" subtitle
                // are only set when the trip display has a name. The subtitle from the trip-table
                // formatter is set in either case.
                string Title1 = "ANALYSIS OF DESTINATION-BASED NETWORK PERFORMANCE BY ORIGIN-DESTINATION, MOVEMENT CLASS AND LANE";

                var displayTrip = UserSettingsManager.Options_AssignODTripDisplay.SingleOrDefault(o => o.ODPerformance_id == container.displayID);
                
                if (displayTrip.Name != null)
                {
                    string Title2 = displayTrip.Name.ToUpper();
                    runMovementClassSubtitle.Text = "Origin-destination by " + Title2 + " approaching " + Site.Name.ToUpper();
                    runReportTitle.Text = Title1;
                }
                

                string displaySubtitle = NetworkSite.GetTriptableFormattedSubtitle(displayTrip.ODPerformance_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Make subtitles for each lane report with sequence            
            else if (ReportID == 439)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };
                // The lane display's upper-cased name becomes the class subtitle, so the matching
                // entry must have a name.
                runReportTitle.Text = "ORIGIN-DESTINATION-BASED NETWORK PERFORMANCE BY Lane";

                var displayLane = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                string Title2 = displayLane.Name.ToUpper();
                runMovementClassSubtitle.Text = Title2;

                string displaySubtitle = NetworkSite.GetLaneDisplayFormattedSubtitle(displayLane.LaneDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }

            // Make subtitles for each movement report with sequence            
            else if (ReportID == 440)
            {
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };
                runReportTitle.Text = "ORIGIN-DESTINATION-BASED NETWORK PERFORMANCE BY MOVEMENT CLASS";

                var displayMovementClass = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == container.displayID);

                // Display id 0 first takes the subtitle from reportApproachTitle_440. A named
                // entry then replaces it with its upper-cased name.
                if (container.displayID == 0)
                {
                    runMovementClassSubtitle.Text = TryFindResource("reportApproachTitle" + "_" + ReportID) as string;
                }
                if (displayMovementClass.Name != null)
                {
                    string Title2 =  displayMovementClass.Name.ToUpper();
                    runMovementClassSubtitle.Text = Title2;
                }

                string displaySubtitle = NetworkSite.GetMovementDisplayFormattedSubtitle(displayMovementClass.MovementDisplay_id);

                runDisplaySubtitle.Text = displaySubtitle;
            }
            
            else if (ReportOption == 10201)
            {
                // This test and the next two are keyed on ReportOption, not ReportID. Route
                // summary option 2 uses a fixed per-report subtitle. Option 3 formats the
                // per-display template with the weighted-routes text and the route distance, for
                // example "(3.2 km)". Any other value uses the network-weighted template with the
                // network path distance.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                if (Route.RouteSummaryOption == 2)
                {
                    runDisplaySubtitle.Text = (TryFindResource("reportApproachSubtitle" + "_" + ReportID) as string);
                }
                else if (Route.RouteSummaryOption == 3)
                {

                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + container.displayID) as string, TryFindResource("ODPerformance_subtitle_weighted_routes"), "(" + Route.PathDistance + " " + Network.stringDistanceUnitWord + ")");

                }
                else 
                {
                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_network_weighted") as string, "(" + Network.PathDistance + " " + Network.stringDistanceUnitWord + ")");
                }

            }

            
            else if (ReportOption == 10202)
            {
                // Travel-time variant of the branch above: the quantity is path travel time, and a
                // trailing "s" is appended to the time unit text.
                if (Route.RouteSummaryOption == 2)
                {
                    runDisplaySubtitle.Text = (TryFindResource("reportApproachSubtitle" + "_" + ReportID) as string);
                }
                else if (Route.RouteSummaryOption == 3)
                {

                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_trip_sites") as string, "(" + Route.PathTravelTime + " " + Network.TimeUnitDisplay + "s)");

                }
                else
                {
                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_network_travel_time") as string, "(" + Network.PathTravelTime + " " + Network.TimeUnitDisplay + "s)");
                }
            }


            // Network Travel Time by route

            else if (ReportID == 10701)
            {
                // Report 10701 reads a fixed subtitle from reportTimeDistanceSubtitle_10701.
                runDisplaySubtitle.Text = (TryFindResource("reportTimeDistanceSubtitle" + "_" + ReportID) as string);       
            }

            else if (ReportOption == 10203)
            {
                // Stops variant with the same three-way split on the route summary option. The
                // stop count is formatted alongside the time unit text.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                if (Route.RouteSummaryOption == 2)
                {
                    runDisplaySubtitle.Text = (TryFindResource("reportApproachSubtitle" + "_" + ReportID) as string);
                }
                else if (Route.RouteSummaryOption == 3)
                {

                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + container.displayID) as string, TryFindResource("ODPerformance_subtitle_weighted_routes"), "(" + Route.PathStops + " " + Network.TimeUnitDisplay + "s)");

                }
                else
                {
                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_network_weighted") as string, "(" + Network.PathStops + " " + Network.TimeUnitDisplay + "s)");
                }

            }

            // Subtitle for each report with DisplayID

            else if (ReportID == 244)
            {
                // Only the movement-class subtitle is written, from the MovementClass value; title
                // and display subtitle stay as set earlier.
                string movementClassTitle = "Movement class " + MovementClass;
                runMovementClassSubtitle.Text = movementClassTitle;
            }

            //Subtitle for each report with DisplayID

            else if(ReportID == 137)
            {
                // The lane display name, when present, becomes a "Results for" subtitle; the
                // heading is fixed.
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                var displayLaneSummary = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == container.displayID);

                if (displayLaneSummary.Name != null)
                {
                    runMovementClassSubtitle.Text = "Results for "+displayLaneSummary.Name.ToUpper();
                }                
                runReportTitle.Text = "INTERSECTION LANE-BY-LANE ANALYSIS SUMMARY";
            }


            // Network Travel Time no division

            else if (ReportID == 10501 || (ReportID >= 11001 && ReportID <= 11011))
            {
                // Only coordinated option 2 changes the title; every other value keeps the earlier
                // title.
                if (NetworkSite.CoordinatedOption == 2)
                {
                    runReportTitle.Text = "GENERAL INFORMATION ON NOT-COORDINATED SITES";
                }
            }

            // Network Travel Time

            else if (ReportID == 40701)
            {
                runMovementClassSubtitle.Text = "(" + Site.Name + ")";
            }
            else if (ReportID >= 10801 && ReportID <= 10810)
            {
                // The template for 40702 is reused for the whole 10801–10810 range, filled with
                // the time unit text.
                runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + "40702") as string, "(" + Network.TimeUnitDisplay + "s)");
            }

            // Make subtitles for each report with sequence            

            else if (ReportID == 145 || ReportID == 415 || ReportID == 416 || ReportID == 437 || ReportID == 512 || 
                ReportID == 419 || ReportID == 420 || ReportID == 421)
            {
                var container = new { displayID = 0 };
                // Four digits choose the ODPerformance_subtitle_ template. Without an assignment
                // scheme, the subtitle uses the fixed-trip wording.
                container = new { displayID = fragmentID % 10000 };                
                Output_sequence Output_Sequence;

                if (AssignScheme == null)
                {
                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + container.displayID) as string, TryFindResource("ODPerformance_subtitle_trip_fixed"), TryFindResource("ODPerformance_subtitle_as_fixed"));
                }
                else
                {
                    // The cycle time option of the first sorted network site's current output
                    // sequence chooses the wording. Values 0, 1 and 4 each fill the template when
                    // it exists; any other value leaves the subtitle as it was.
                    Output_Sequence = AssignScheme.GetNetworkSiteOutputset(NetworkSite.NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence;
                    switch (Output_Sequence.Sequence.Cycle_time_option)
                    {
                        case 0:
                            if (TryFindResource("ODPerformance_subtitle_" + container.displayID) != null)
                            {
                                runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + container.displayID) as string, TryFindResource("ODPerformance_subtitle_best_cycle"), "(TRIP ASSIGNED)");
                            }
                            break;
                        case 1:
                            if (TryFindResource("ODPerformance_subtitle_" + container.displayID) != null)
                            {
                                runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + container.displayID) as string, TryFindResource("ODPerformance_subtitle_fixed_cycle"), "(ASSIGN TRIPS)");
                            }
                            break;
                        case 4:
                            if (TryFindResource("ODPerformance_subtitle_" + container.displayID) != null)
                            {
                                runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_" + container.displayID) as string, TryFindResource("ODPerformance_subtitle_optimal_cycle"), "(ASSIGN TRIPS)");
                            }
                            break;
                    }

                    // A second cycle time option is read from the route's first distinct site.
                    // First throws on an empty sequence, so the route must hold at least one site.
                    // Option 4 replaces the display subtitle with the 5a template. It sets the
                    // class subtitle only when GetOptimalCycleTime returns true.
                    int ODSequence = Route.SortedNwSites_Distinct.First().SiteOutputset.CurrentOutputSequence.Sequence.Cycle_time_option;

                    if (ODSequence == 4)
                    {
                        if (NetworkSite.NetworkCCG.GetOptimalCycleTime(NetworkSite.NetworkCCG.GetNetworkSite(NetworkSite.NetworkCCG.Site))) runMovementClassSubtitle.Text = (TryFindResource("ODPerformance_subtitle_" + container.displayID) as string) + " (ASSIGN TRIPS)";
                        runDisplaySubtitle.Text = String.Format((TryFindResource("ODPerformance_subtitle_" + "5a") as string), TryFindResource("ODPerformance_subtitle_optimal_cycle"), "(ASSIGN TRIPS)");
                    }
                }
            }

            else if (ReportID == 11014)
            {
                runReportTitle.Text = "RESULTS FOR ORIGIN-DESTINATION (O-D) ROUTES";
            }

            else if (ReportID == 556 || ReportID == 589 || ReportID == 590)
            {
                // The title inserts the site's analysis method description into a template and
                // upper-cases the whole result. The subtitle depends on whether geometric delay is
                // excluded from the network results.
                runReportTitle.Text = String.Format((TryFindResource("reportSiteVariableRunTitleUpperCase") as string), Site.AnalysisData.AnalysisMethodDescription).ToUpper();

                if (Network.Is_geometric_delay_excluded == false)
                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_3") as string, TryFindResource("ODPerformance_subtitle_assigned_geometric"));
                else
                    runDisplaySubtitle.Text = String.Format(TryFindResource("ODPerformance_subtitle_3") as string, TryFindResource("ODPerformance_subtitle_assigned_simple"));
            }

            // Runs after every chain. If nothing gave report 129 a display subtitle, its
            // upper-cased standard title is used.
            if (ReportID == 129)
            {
                if(runDisplaySubtitle.Text == "")
                {
                    runDisplaySubtitle.Text = (TryFindResource("reportStandardUppercaseTitle" + "_" + ReportID) as string).ToUpper();
                }
            }

            // Add extension stuff

            string extension = "";
            // Only one extension applies per report, chosen by the first matching test; ids named
            // in two tests get the first one. For 449, Units 1 picks the gallons-per-vehicle
            // string and any other value picks litres per vehicle.
            if (ReportID == 449)
            {
                switch (AssignScheme.Network.Units)
                {
                    case 1:
                        extension = TryFindResource("unitstring_Gal_Veh") as string;
                        break;
                    default:
                        extension = TryFindResource("unitstring_L_Veh") as string;
                        break;
                }
            }
            else if (ReportID == 445 || ReportID == 455)
            {
                extension = "(%)";
            }
            else if (ReportID == 416)
            {
                extension = "(%)";
            }
            else if (ReportID == 115)
            {
                extension = "(veh/h)";
            }
            else if (ReportID == 426)
            {
                extension = "(%)";
            }
            else if (ReportID == 408)
            {
                extension = "(%)";
            }
            else if (ReportID == 428)
            {
                // Distance unit: Units 1 picks feet and anything else picks metres. Report 429
                // below repeats the same choice.
                switch (AssignScheme.Network.Units)
                {
                    case 1:
                        extension = TryFindResource("unitstring_Ft") as string;
                        break;
                    default:
                        extension = TryFindResource("unitstring_M") as string;
                        break;
                }
            }
            else if (ReportID == 429)
            {
                switch (AssignScheme.Network.Units)
                {
                    case 1:
                        extension = TryFindResource("unitstring_Ft") as string;
                        break;
                    default:
                        extension = TryFindResource("unitstring_M") as string;
                        break;
                }
            }
            else if (ReportID == 442)
            {
                // Speed unit: Units 1 picks miles per hour and anything else picks kilometres per
                // hour.
                switch (AssignScheme.Network.Units)
                {
                    case 1:
                        extension = TryFindResource("unitstring_Mph") as string;
                        break;
                    default:
                        extension = TryFindResource("unitstring_Km_H") as string;
                        break;
                }
            }
            else if (ReportID == 510 || ReportID == 440)
            {
                extension = "(sec)";
            }
            else if (ReportID == 452)
            {
                extension = "(%)";
            }

            else if (ReportID == 455 || ReportID == 411 || ReportID == 412)
            {
                extension = "(%)";
            }
            else if (ReportID == 456)
            {
                extension = "(%)";
            }

            else if (ReportID == 511)
            {
                // The resource string is wrapped in parentheses here, while the other unit
                // resources above are used as stored.
                extension = "(" + (TryFindResource("unitstring_Kg_Veh") as string) + ")";
            }

            // With no extension, the spacer run receives a line break and the extension run is
            // left untouched.
            if (extension == "")
            {
                runDisplaySubtitleSpacer.Text = System.Environment.NewLine;
            }
            else
            {
                runDisplaySubtitleExtension.Text = extension;
            }

            // Add variable title fragment

            var analysisType = (enumSINetworkAnalysisResultOptions)Network.NetworkResultTarget_DemandSensitivity.Option;

            #region 2. Subtitle variants for demand and sensitivity analysis
            // Only the demand and sensitivity result options change the header. Every other option
            // leaves it as built above.
            switch (analysisType)
            {
                case enumSINetworkAnalysisResultOptions.Demand:
                case enumSINetworkAnalysisResultOptions.Sensitivity:
                var container = new { displayID = 0 };
                container = new { displayID = fragmentID % 100 };

                // The last two digits of fragmentID choose the desire-line wording. 0 adds
                // nothing, 1 inserts the sensitivity parameter name into extension 1, 2 uses
                // extension 2, and any larger value uses extension 3. Every case other than 0
                // makes the paragraph visible.
                switch (container.displayID)
                {
                    case 0:
                        break;
                    case 1:
                        paraDesireLineSubtitle.Visibility = Visibility.Visible;
                        runDesireLineSubtitle.Text = String.Format(TryFindResource("reportVariableRunTitleExtension1") as string, Site.AnalysisData.SensitivityGeneralGroup.ParameterName);
                        break;
                    case 2:
                        paraDesireLineSubtitle.Visibility = Visibility.Visible;
                        runDesireLineSubtitle.Text = TryFindResource("reportVariableRunTitleExtension2") as string;
                        break;
                    default:
                        paraDesireLineSubtitle.Visibility = Visibility.Visible;
                        runDesireLineSubtitle.Text = TryFindResource("reportVariableRunTitleExtension3") as string;
                        break;
                }


                // subValueExtension is empty here, so the class subtitle reads "Movement class "
                // plus MovementClass followed by three spaces. It replaces any class subtitle set
                // earlier, and its text decorations are cleared first.
                string subValueExtension = "";
                string movementClassTitle3 = "Movement class " + MovementClass;
                runMovementClassSubtitle.TextDecorations.Clear();
                runMovementClassSubtitle.Text = movementClassTitle3+"   " + subValueExtension;
                
                break;
            }
            #endregion

            // Remove subtitle if empty
            if (runDisplaySubtitle.Text.Trim() == "")
            {
                // Trim makes a whitespace-only subtitle count as empty. The paragraph and its
                // right-hand spacer are removed together.
                tcReportTitle.Blocks.Remove(paraDisplaySubtitle);
                tcReportTitleRight.Blocks.Remove(paraDisplaySubtitleSpacer);
            }
            else if (!tcReportTitleRight.Blocks.Contains(paraDisplaySubtitleSpacer))
            {
                // Add spacer for vertical centring, if there's a subtitle
                tcReportTitleRight.Blocks.InsertAfter(tcReportTitleRight.Blocks.FirstBlock, paraDisplaySubtitleSpacer);
            }

            // Checks the raw title, class subtitle and display subtitle texts. A non-empty title
            // alone is enough to insert the display-subtitle paragraph after paraProjectTitle,
            // which is found by name, so a paragraph removed just above comes back when the title
            // has text.
            if (((runReportTitle.Text != ""  || runMovementClassSubtitle.Text != "") || runDisplaySubtitle.Text != "") && (!tcReportTitle.Blocks.Contains(paraDisplaySubtitle)))
            {
                tcReportTitle.Blocks.InsertAfter(FindName("paraProjectTitle") as Block, paraDisplaySubtitle);
            }

            // Remove subtitle if empty
            if (runMovementClassSubtitle.Text.Trim() == "")
            {
                // A blank class subtitle removes its paragraph and spacer. Otherwise,
                // paraDisplaySubtitleSpacer is inserted after the first block of the right cell if
                // that cell lacks it.
                tcReportTitle.Blocks.Remove(paraMovementClassSubtitle);
                tcReportTitleRight.Blocks.Remove(paraDisplayMovementClassSpacer);
            }
            else if (!tcReportTitleRight.Blocks.Contains(paraDisplaySubtitleSpacer))
            {
                // Add spacer for vertical centring, if there's a subtitle
                tcReportTitleRight.Blocks.InsertAfter(tcReportTitleRight.Blocks.FirstBlock, paraDisplaySubtitleSpacer);
            }
        }
    }
}
