/*
 * Keeps the standard report tab's content and its visibility flags in step with project data and
 * option settings. The OnDataChanged handlers check the sender's type and the current
 * StandardReportOption, then either call CreateReport or switch between the document viewer and a
 * message text. The completors read option settings from ProjectAccess and recompute the Visible
 * flags of reports and fragments from the matching display settings. For drawn displays they
 * redraw through ReportDocument: Visit the display in the body, clear its drawing, and, if it is
 * visible, Generate it between Begin and End calls that use the same ID. Fragment IDs are stored
 * as text and parsed to int, and their last two digits (ID mod 100) usually name the display they
 * belong to.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Graphics.Layout.Drawing;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// This class handle operations on tab items with standard reports.
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
    /// <summary>
    /// The report is rebuilt only when report option 3 is shown and the sender is a Route. Any
    /// other sender or option is ignored.
    /// </summary>
    private void OnDataChanged_Edit_Route(object sender)
        {
            SI.Data.Route r = sender as SI.Data.Route;

            switch (StandardReportOption)
            {
                case 3:
                    if (r != null)
                        CreateReport();
                    break;
            }
        }

        /// <summary>
        /// To handle the message that user input data is changed, but have not been made output
        /// </summary>
        /// <param name="sender"></param>
        private void OnDataChanged_OutputRequired_Route(object sender)
        {
            SI.Data.Route r = sender as SI.Data.Route;

            if ((r != null) && (StandardReportOption == 3))
            {
                // A route that has output gets the document viewer and a fresh report. Without
                // output, the viewer is hidden and a styled message takes its place.
                if (r.RouteOutput != null)
                {
                    DocumentViewer.Visibility = Visibility.Visible;
                    ProcessMessage.Visibility = Visibility.Collapsed;

                    CreateReport();
                }
                else
                {
                    DocumentViewer.Visibility = Visibility.Collapsed;
                    ProcessMessage.Visibility = Visibility.Visible;
                    ProcessMessage.Style = TryFindResource("styleTextBlockMessageRoute") as Style;
                    // When the route's network has no output, the input-data-changes message is
                    // shown. When network output exists, the wait message is shown instead.
                    ProcessMessage.Text = r.Network.NetworkOutput == null ? TryFindResource("stringSiteInputDataChangesMessage_Route") as string : TryFindResource("stringSiteInputDataChangesMessageWait_Route") as string;
                }
            }
        }

        /// <summary>
        /// To notify the class there are change of input data for assignment
        /// </summary>
        /// <param name="sender"></param>
        private void OnDataChanged_Edit_Assign(object sender)
        {
            // Options 7 and 9 rebuild the report when the sender is an AssignScheme. Every other
            // option does nothing here.
            switch(StandardReportOption)
            {
                case 7:
                case 9:
                    if (sender is AssignScheme)
                        CreateReport();
                    break;
            }
        }

        private void OnDataChanged_Edit_AssignSum(object sender)
        {
            // Only AssignVolumeBin senders are handled, and only report option 13 is rebuilt from
            // them.
            if (!(sender is AssignVolumeBin))
                return;

            switch (StandardReportOption)
            {
                case 13:
                    CreateReport();
                    break;
            }
        }

        /// <summary>
        /// To handle the message that assignment output is required for the scheme
        /// </summary>
        /// <param name="sender"></param>
        private void OnDataChanged_OutputRequired_Assign(object sender)
        {
            // The as cast yields null when the sender is not an AssignScheme, and that null is
            // passed on as it is.
            UpdateSchemeOutputBasedReport(sender as AssignScheme);
        }

        #region Completors : Completor to handle update of input data
        /// <summary>
        /// Completor for update of assignment report when route option setting change.
        /// </summary>
        /// <param name="tempID"></param>
        public void OnUpdateRouteOptions_Fragment(int tempID)
        {
            // First throws InvalidOperationException if no route report setting has this tempID,
            // so the caller must pass an existing report ID.
            StandardReportSetting s = ProjectAccess.CurrentOptionSetting.StandardRouteReportSettings.
                First(r => r.ReportID == tempID);

            // Update the status of settings per report fragment
            foreach (StandardReportFragmentSetting f in s.FragmentSettings)
            {
                switch (StandardReportOption)
                {
                    // Under option 5 only fragment IDs 1, 2 and 4 are updated, and all other
                    // fragments keep their current flag. Fragment 1 follows route display 1 (1 mod
                    // 100), fragment 2 follows display 3, and fragment 4 follows display 6.
                    case 5:
                        switch (int.Parse(f.FragmentIDText))
                        {
                            case 1:
                                f.Visible = ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.Any(o =>
                                    (int.Parse(f.FragmentIDText) % 100 == o.AssignmentDisplay_id) && o.Visible);
                                break;

                            case 2:
                                f.Visible = ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.Any(o =>
                                    (o.AssignmentDisplay_id == 3) && o.Visible);
                                break;

                            case 4:
                                f.Visible = ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.Any(o =>
                                    (o.AssignmentDisplay_id == 6) && o.Visible);
                                break;
                        }
                        break;

                    default:
                        // For every other option, fragment 100 follows route display 20 and each
                        // remaining fragment follows display ID mod 100. For example, fragment 105
                        // becomes visible only when display 5 is visible.
                        if (int.Parse(f.FragmentIDText) == 100)
                            f.Visible = ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.Any(o =>
                                (o.AssignmentDisplay_id == 20) && o.Visible);
                        else
                            f.Visible = ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.Any(o =>
                                (int.Parse(f.FragmentIDText) % 100 == o.AssignmentDisplay_id) && o.Visible);
                        break;
                }
            }

            // Update the status of all report fragment in the standard report
            switch (StandardReportOption)
            {
                // Report 3 is shown only if at least one of its fragments is visible and the route
                // display its ID maps to (ID mod 100, fragment 100 to display 20) is also visible.
                case 3:
                    s.Visible = s.FragmentSettings.Any(f =>
                        ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.
                        Any(o => f.Visible && ((int.Parse(f.FragmentIDText) == 100 ? 20 : int.Parse(f.FragmentIDText) % 100) == o.AssignmentDisplay_id) && o.Visible));
                    break;

                case 5:
                    // Option 5 uses the same mapping as the fragment loop above: 2 checks display
                    // 3, 4 checks display 6, and any other ID checks ID mod 100.
                    s.Visible = s.FragmentSettings.Any(f =>
                        ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.
                        Any(o => f.Visible && ((int.Parse(f.FragmentIDText) == 2 ? 3 : int.Parse(f.FragmentIDText) == 4 ? 6 : int.Parse(f.FragmentIDText) % 100) == o.AssignmentDisplay_id) && o.Visible));
                    break;

                case 9:
                    // Option 9 uses plain ID mod 100 with no special cases. Options not listed
                    // leave the report's Visible flag unchanged.
                    s.Visible = s.FragmentSettings.Any(f =>
                        ProjectAccess.CurrentOptionSetting.AssignDisplayRouteSettings.
                        Any(o => f.Visible && (int.Parse(f.FragmentIDText) % 100 == o.AssignmentDisplay_id) && o.Visible));
                    break;
            }
        }

        /// <summary>
        /// Completor for update of site-based report when lane option setting change.
        /// </summary>
        /// <param name="fragmentID"></param>
        public void OnUpdateLaneOptions_Fragment(int fragmentID)
        {
            // Determine the report fragment that is set
            switch (fragmentID % 100)
            {
                // A fragment ending in 01 sets the section document's flag directly from lane
                // display 1, and no report setting is touched.
                case 1:
                    sectionDoc.Visible = ProjectAccess.CurrentOptionSetting.LaneDisplaySettings.
                        Any(o => o.Visible && (o.LaneDisplay_id == fragmentID % 100));
                    break;

                default:
                    // Any other fragment looks up the lane display whose ID is fragmentID mod 100.
                    // For example, fragment 203 maps to lane display 3.
                    var laneDisp = ProjectAccess.CurrentOptionSetting.LaneDisplaySettings.
                        FirstOrDefault(md => md.LaneDisplay_id == fragmentID % 100);

                    foreach (StandardReportSetting x in ProjectAccess.CurrentOptionSetting.StandardLaneReportSettings)
                    {
                        // First requires every lane report to contain a fragment whose parsed ID
                        // equals the full fragmentID, not just its last two digits, and throws
                        // otherwise.
                        StandardReportFragmentSetting fr = x.FragmentSettings.
                            First(f => int.Parse(f.FragmentIDText) == fragmentID);
                        fr.Visible = laneDisp.Visible;
                        // Each lane report's visibility then simply follows this one fragment.
                        x.Visible = fr.Visible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Completor for update of site-based report when movement options setting change.
        /// </summary>
        /// <param name="displayID"></param>
        public void OnUpdateMovementOptions_Fragment(int displayID)
        {
            // Only the first site report setting gates the redraw. When that report is hidden, no
            // movement display is redrawn.
            StandardReportSetting sr = ProjectAccess.CurrentOptionSetting.StandardSiteReportSettings[0];

            if (sr.Visible)
            {
                foreach (var x in ProjectAccess.CurrentOptionSetting.MovementDisplaySettings.Where(md => md.ResMovDisplay.Movementdisplay_id == displayID))
                {
                    // The display is visited in the body and its drawing cleared before anything
                    // is generated. A display that is now hidden is therefore left cleared, and a
                    // visible one is drawn again.
                    ReportDocument.Body.Visit(x.ResMovDisplay);
                    x.ResMovDisplay.ClearDrawing();
                    if (x.Visible)
                    {
                        // Begin and End bracket the generation with the same displayID.
                        ReportDocument.Begin(displayID);
                        x.ResMovDisplay.Generate(ReportDocument);
                        ReportDocument.End(displayID);
                    }
                }
            }
        }

        /// <summary>
        /// Completor for update of site-based report when OD trip option setting change.
        /// </summary>
        /// <param name="displayID"></param>
        public void OnUpdateODTripOptions_Fragment(int displayID)
        {
            StandardReportFragmentSetting fr;

            // SingleOrDefault throws if the first sum report holds more than one fragment with ID
            // 102.
            fr = ProjectAccess.CurrentOptionSetting.StandardSumReportSettings[0].FragmentSettings.SingleOrDefault(f => int.Parse(f.FragmentIDText) == 102);

            // Unlike the movement completor, no report-level visibility flag gates this loop. If
            // several OD trip displays share the ID, fragment 102 ends with the visibility of the
            // last one.
            foreach (var x in ProjectAccess.CurrentOptionSetting.ODTripDisplaySettings.Where(td => td.ODPerformance_id == displayID))
            {
                fr.Visible = x.Visible;

                ReportDocument.Body.Visit(x);
                x.ClearDrawing();

                if (x.Visible)
                {
                    ReportDocument.Begin(displayID);
                    x.Generate(ReportDocument);
                    ReportDocument.End(displayID);
                }
            }
        }

        /// <summary>
        /// Completor for update of site-based report when assignment display option settings change.
        /// </summary>
        /// <param name="displayID"></param>
        public void OnUpdateAssignmentOptions_Fragment(int displayID)
        {
            // This follows the same steps as the movement completor but uses the first assignment
            // report setting as the gate and iterates approach display settings.
            StandardReportSetting sr = ProjectAccess.CurrentOptionSetting.StandardAssignmentReportSettings[0];

            if (sr.Visible)
            {
                foreach (var x in ProjectAccess.CurrentOptionSetting.ApproachDisplaySettings.Where(md => md.ResMovDisplay.Movementdisplay_id == displayID))
                {
                    ReportDocument.Body.Visit(x.ResMovDisplay);
                    x.ResMovDisplay.ClearDrawing();
                    if (x.Visible)
                    {
                        ReportDocument.Begin(displayID);
                        x.ResMovDisplay.Generate(ReportDocument);
                        ReportDocument.End(displayID);
                    }
                }
            }
        }

        public void OnUpdateUnitTimeForVol_Fragment(int unitTimeForVol)
        {
            StandardReportFragmentSetting fr;
            Site s;

            // This finds fragment 131 inside site report 13. A report ID that appears twice makes
            // SingleOrDefault throw.
            fr = ProjectAccess.CurrentOptionSetting.StandardSiteReportSettings.SingleOrDefault(f => f.ReportID == 13).
                FragmentSettings.SingleOrDefault(f => int.Parse(f.FragmentIDText) == 131);

            s = ProjectAccess.Site.Data.Sites.Values.SingleOrDefault(s => s.Unittimeforvolumes == unitTimeForVol);

            // When fragment 131 is already visible, the selector owned by 13 is regenerated under
            // ID 131 and no display is cleared. Otherwise the movement displays with ID 30 decide
            // the outcome.
            if (fr.Visible)
            {
                ReportDocument.Begin(131);
                ReportDocument.Selectors.SingleOrDefault(g => g.OwnerID == 13).Generate(ReportDocument);
                ReportDocument.End(131);
            }
            else
            {
                foreach (var x in ProjectAccess.CurrentOptionSetting.MovementDisplaySettings.Where(md => md.ResMovDisplay.Movementdisplay_id == 30))
                {
                    ReportDocument.Body.Visit(x.ResMovDisplay);
                    x.ResMovDisplay.ClearDrawing();

                    if (x.Visible)
                    {
                        ReportDocument.Begin(131);
                        // Here the selector owned by 131 is generated, not the one owned by 13
                        // used in the branch above.
                        ReportDocument.Selectors.SingleOrDefault(g => g.OwnerID == 131).Generate(ReportDocument);
                        ReportDocument.End(131);
                        // The fragment's flag follows each display with ID 30 in turn, so with
                        // several matches the last one decides whether fragment 131 stays visible.
                        fr.Visible = true;
                    }
                    else
                        fr.Visible = false;
                }
            }
        }
        #endregion Completor
   }
}
