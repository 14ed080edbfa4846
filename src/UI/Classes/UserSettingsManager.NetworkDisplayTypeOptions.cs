/*
 * Each property returns the display-type choices for one network report by filtering the shared
 * _context.Options_StandardReports table to a single ReportID and to particular Option values,
 * then sorting by Option. The query is rebuilt on every property access and is not run until
 * enumerated, so each use reflects the table's contents at that moment. Apart from _context, the
 * properties share no state, and they can be read in any order.
 */
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        /// <summary>
        /// Only rows with Option 3 or 4 pass, so a report with both yields two entries in the order
        /// 3 then 4.
        /// </summary>
        public static IEnumerable<Options_StandardReport> SortedNetworkSummaryDisplayTypeOptions => 
            _context.Options_StandardReports.Where(o => new int[] { 202 }.Contains(o.ReportID) 
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        public static IEnumerable<Options_StandardReport> SortedNetworkApproachDisplayTypeOptions => 
            _context.Options_StandardReports.Where(o => new int[] { 203 }.Contains(o.ReportID) 
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        public static IEnumerable<Options_StandardReport> SortedNetworkLaneDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 204 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        public static IEnumerable<Options_StandardReport> SortedNetworkMovementDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 213 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        /// <summary>
        /// Only rows with Option 2 pass, so the descending sort compares equal keys and leaves no
        /// ordering by Option to apply.
        /// </summary>
        public static IEnumerable<Options_StandardReport> SortedNetworkMidblockFlowDisplayOptions =>
            _context.Options_StandardReports.Where(o => (new int[] { 208 }.Contains(o.ReportID)
            && o.Option == 2)).OrderByDescending(o => o.Option);

        /// <summary>
        /// This uses the same ReportID 208 as the property above, but takes Options 3 and 4 instead
        /// of 2.
        /// </summary>
        public static IEnumerable<Options_StandardReport> SortedNetworkMidblockFlowDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 208 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        public static IEnumerable<Options_StandardReport> SortedNetworkLaneChangesDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 205 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        /// <summary>
        /// This has the same filter and sort as the lane-changes property above, so both return the
        /// same rows.
        /// </summary>
        public static IEnumerable<Options_StandardReport> SortedNetworkLaneFlowsDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 205 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        public static IEnumerable<Options_StandardReport> SortedNetworkLaneUtilisationDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 217 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);

        public static IEnumerable<Options_StandardReport> SortedNetworkMovementInputsDisplayTypeOptions =>
            _context.Options_StandardReports.Where(o => new int[] { 216 }.Contains(o.ReportID)
            && (o.Option == 3 || o.Option == 4))
            .OrderBy(o => o.Option);
    }
}
