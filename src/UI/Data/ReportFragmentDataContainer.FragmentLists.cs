/*
 * Holds a pair of static lists for each of four report areas (site, network, route and assign):
 * one of fragment groups and one of fragment data items. Each list is exposed through a get-only
 * static property, so the state is shared application-wide rather than per instance.
 */
using AlroVex.SI.UI.Data;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace AlroVex.SI.UI.Data;

public partial class ReportFragmentDataContainer
{
    #region Private fields

    /// <summary>
    /// Being static, these fields are shared by every instance of the partial class and by every
    /// caller of the properties below.
    /// </summary>
    static List<ReportFragmentGroup> _siteReportFragmentGroupList;
    static List<ReportFragmentGroup> _networkReportFragmentGroupList;
    static List<ReportFragmentGroup> _routeReportFragmentGroupList;
    static List<ReportFragmentGroup> _assignReportFragmentGroupList;

    static List<ReportFragmentDataItem> _siteReportFragmentDataItemList;
    static List<ReportFragmentDataItem> _networkReportFragmentDataItemList;
    static List<ReportFragmentDataItem> _routeReportFragmentDataItemList;
    static List<ReportFragmentDataItem> _assignReportFragmentDataItemList;

    #endregion

    #region Public fields

    /// <summary>
    /// Each property returns the stored list itself, not a copy. Callers can add or remove entries,
    /// but they cannot assign a different list. Only code inside the class can replace the backing
    /// field.
    /// </summary>
    public static List<ReportFragmentGroup> SiteReportFragmentGroupList => _siteReportFragmentGroupList;
    public static List<ReportFragmentGroup> NetworkReportFragmentGroupList => _networkReportFragmentGroupList;
    public static List<ReportFragmentGroup> RouteReportFragmentGroupList => _routeReportFragmentGroupList;
    public static List<ReportFragmentGroup> AssignReportFragmentGroupList => _assignReportFragmentGroupList;

    public static List<ReportFragmentDataItem> SiteReportFragmentDataItemList => _siteReportFragmentDataItemList;
    public static List<ReportFragmentDataItem> NetworkReportFragmentDataItemList => _networkReportFragmentDataItemList;
    public static List<ReportFragmentDataItem> RouteReportFragmentDataItemList => _routeReportFragmentDataItemList;
    public static List<ReportFragmentDataItem> AssignReportFragmentDataItemList => _assignReportFragmentDataItemList;

    #endregion
}
