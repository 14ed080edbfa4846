/*
 * Keeps static lists of report fragment groups and report fragment data items, one of each for the
 * site, network, route and assign categories, shared by every instance of the class.
 */
namespace AlroVex.SI.UI.Data
{
    public partial class ReportFragmentDataContainer
    {
        #region GROUP LISTS

        /// <summary>
        /// These fields have no initializer, so each stays null until something assigns it, and
        /// once assigned the list is visible to all instances.
        /// </summary>
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentGroup> _siteReportFragmentGroupList;
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentGroup> _networkReportFragmentGroupList;
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentGroup> _routeReportFragmentGroupList;
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentGroup> _assignReportFragmentGroupList;

        #endregion GROUP LISTS

        #region DATA ITEM LISTS

        /// <summary>
        /// These cover the same four categories as the group lists and likewise start out null.
        /// </summary>
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentDataItem> _siteReportFragmentDataItemList;
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentDataItem> _networkReportFragmentDataItemList;
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentDataItem> _routeReportFragmentDataItemList;
        private static System.Collections.Generic.List<AlroVex.SI.UI.Data.ReportFragmentDataItem> _assignReportFragmentDataItemList;

        #endregion DATA ITEM LISTS
    }
}
