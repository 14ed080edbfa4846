/*
 * Builds an assignment report in the flow document. It styles the title and subtitle runs from
 * network resources, fills in the site, scheme and zone subtitle information, then inserts each
 * entry of FragmentList in list order. Finally it appends route or path tables chosen by the tab's
 * ReportID. The static helpers read user settings: the route display options for each trip type,
 * and whether a fragment's summary is visible. FragmentList.First() throws on an empty list, so
 * FragmentList must hold at least one fragment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.TabItems;

public partial class StandardReportTabItem
{
    private void createAssignReportFragments()
    {
        runReportTitle.Style = TryFindResource("outputReportStyleParagraphReportTitleNetwork") as Style;
        paraDisplaySubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
        runDisplaySubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
        paraMovementClassSubtitle.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
        runMovementClassSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
        runVersionNumberSubtitle.Foreground = TryFindResource("outputReportBrushSuperscriptForegroundNetwork") as Brush;
        // The subtitle is chosen from the first fragment's ID alone.
        AddSubtitleToReport(FragmentList.First().ReportFragmentID);
        paraSiteName.Margin = new Thickness(0);
        AlroVex.SI.UI.Reports.ReportCommon.AddNetworkInfo(AssignScheme.Network, paraSiteName, false, false, true);

        // Keeps fragments whose ID text begins with "205" (for example 20501) or that equal 12001;
        // only whether any match is used, as the flag passed on the next call.
        IEnumerable<AlroVex.SI.UI.UserSettings.StandardReportFragmentSetting> fragments = FragmentList.Where(r => r.ReportFragmentID.ToString().StartsWith("205") || r.ReportFragmentID == 12001);

        AlroVex.SI.UI.Reports.ReportCommon.AddSchemeSubtitleInfo(AssignScheme, paragSiteSubtitleInfo, fragments.Any() ? true : false, IsInputReport);

        if (FragmentList.FirstOrDefault() != null)
        {
            // Zone information is added when the first fragment's ReportID is 406, or when the
            // tab's own ReportID is 407, 408, 409 or 411.
            if (FragmentList.FirstOrDefault().ReportID == 406 || ReportID == 407 || ReportID == 408 || ReportID == 409 || ReportID == 411)
                AlroVex.SI.UI.Reports.ReportCommon.AddZonesInfoFromSelection(AssignScheme, ODSelection, paragSiteSubtitleInfo, false);
        }

        foreach (var reportFragment in FragmentList)
        {
            // A fragment's page break is skipped when it is the first fragment (compared by
            // reference), so the report never opens with a break.
            if (reportFragment.HasReportFragmentPageBreak && reportFragment.PageBreakAllowed && !ReferenceEquals(reportFragment, FragmentList.First())) AddPageBreak();

            // Arguments depend on the fragment's ReportID. 407, 408, 409 and 411 pass the OD
            // selection. 406 and 410 also pass the multiple-class table. 413 passes that table and
            // TripMatrixType, but only when the table has rows. Any other fragment, including 413
            // with a null or empty table, passes TripMatrixType and ReportOption.
            if (reportFragment.ReportID == 408 || reportFragment.ReportID == 407 || reportFragment.ReportID == 409 || reportFragment.ReportID == 411) AlroVex.SI.UI.Reports.ReportCommon.InsertAssignFragment(reportFragment.ReportFragmentID, AssignScheme, ref document, ref _objectToDisposeList,
    MovementClass, false, ODSelection, null, null, null, 0, 0, null); // There is no matrix for these reports, so pass in 0 as no matrix is being built...
            else if (reportFragment.ReportID == 406 || reportFragment.ReportID == 410) AlroVex.SI.UI.Reports.ReportCommon.InsertAssignFragment(reportFragment.ReportFragmentID, AssignScheme, ref document, ref _objectToDisposeList,
    MovementClass, false, ODSelection, null, null, MultipleMCCLassesTableForReport, 0, 0, null); // There is no matrix for these reports, so pass in 0 as no matrix is being built...
            else if (reportFragment.ReportID == 413 && MultipleMCCLassesTableForReport != null && MultipleMCCLassesTableForReport.Any()) AlroVex.SI.UI.Reports.ReportCommon.InsertAssignFragment(reportFragment.ReportFragmentID, AssignScheme, ref document, ref _objectToDisposeList,
    MovementClass, false, null, null, null, MultipleMCCLassesTableForReport, TripMatrixType, 0, null);
            else AlroVex.SI.UI.Reports.ReportCommon.InsertAssignFragment(reportFragment.ReportFragmentID, AssignScheme, ref document, ref _objectToDisposeList,
    MovementClass, false, null, null, null, null, TripMatrixType, ReportOption, null);
        }

        // After all fragments are in, the tab's ReportID picks the trailing tables.
        switch (ReportID)
        {
            case 407 :
                // The option for each trip type is used without a null check, so both Assigned and
                // Fixed must have a setting entry.
                InsertRoutePathTables(GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Assigned).IsSelected_Approach, GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Fixed).IsSelected_Approach);
                break;
            case 408 :
                InsertRoutePathTables(GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Assigned).IsSelected_Lane, GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Fixed).IsSelected_Lane);
                break;
            case 409 :
                // For 409 to 412, the trailing content appears only when the summary of that
                // report's fragment ending in 01 is visible in settings.
                if (IsFragmentSummaryVisible(409, 40901))
                    InsertRoutePathTables(GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Assigned).IsSelected_Movement, GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Fixed).IsSelected_Movement);
                break;
            case 410 :
                if (IsFragmentSummaryVisible(410, 41001)) InsertFixedRoutesByODMCTable(AssignScheme, [MovementClass]);
                break;
            case 411 :
                if (IsFragmentSummaryVisible(411, 41101))
                    InsertRoutePathTables(GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Assigned).IsSelected_Flow, GetAssignDisplayRouteOptions(enumSIAssignTripTypes.Fixed).IsSelected_Flow);
                break;
            case 412 :
                if (IsFragmentSummaryVisible(412, 41201)) InsertFixedPathsByRoutesTable();
                break;
            default :
                // Reports without trailing tables drop extraParagraph3 from the title block.
                // Report 406 gets a note when the OD selection has neither fixed nor assigned
                // paths.
                tcReportTitleRight.Blocks.Remove(extraParagraph3);
                if (ReportID == 406 &&
                    !AlroVex.SI.UI.Reports.ReportCommon.CheckExistsFixedPathsInODSelection(AssignScheme, ODSelection) &&
                    !AlroVex.SI.UI.Reports.ReportCommon.CheckExistsAssignedPathsInODSelection(AssignScheme, ODSelection))
                    InsertEmptyPathsNote();
                break;
        }
    }

    /// <summary>
    /// Fixed paths go before assigned paths. A selected kind always yields either its table or its
    /// empty note, so a chosen section never just vanishes.
    /// </summary>
    private void InsertRoutePathTables(bool showAssignedPaths, bool showFixedPaths)
    {
        if (showFixedPaths)
        {
            if (AlroVex.SI.UI.Reports.ReportCommon.CheckExistsFixedPathsInODSelection(AssignScheme, ODSelection)) InsertFixedPathsTable();
            else InsertEmptyFixedPathsNote();
        }

        if (showAssignedPaths)
        {
            if (AlroVex.SI.UI.Reports.ReportCommon.CheckExistsAssignedPathsInODSelection(AssignScheme, ODSelection)) InsertAssignedPathsTable();
            else InsertEmptyAssignedPathsNote();
        }
    }

    private static AlroVex.SI.UI.UserSettings.Options_AssignDisplayRouteOptions GetAssignDisplayRouteOptions(enumSIAssignTripTypes type)
    {
        // Returns the first option whose Type matches, or null when none does.
        return AlroVex.SI.UI.Classes.UserSettingsManager.Options_AssignDisplayRouteOptions.FirstOrDefault(t => t.Type == type);
    }

    private static bool IsFragmentSummaryVisible(int reportID, int reportFragmentID)
    {
        // A missing report setting or fragment setting counts as not visible; otherwise the
        // fragment's SummaryVisible flag decides.
        AlroVex.SI.UI.UserSettings.StandardReportSetting reportSetting = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == reportID);
        if (reportSetting == null) return false;

        AlroVex.SI.UI.UserSettings.StandardReportFragmentSetting fragmentSetting = reportSetting.StandardReportFragmentSettings.FirstOrDefault(f => f.ReportFragmentID == reportFragmentID);
        return fragmentSetting != null && fragmentSetting.SummaryVisible;
    }
}
