using System;
using System.Collections.Generic;
#if !NET48
#endif
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using static AlroVex.SI.UI.Reports.ReportCommon;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
    {
    public partial class AssignNetworkSiteMovementSummaryVehFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region addFootnote
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
            {
                // skip this key
            }
            else if (key.Equals("11") || key.Equals("12"))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
            }
            else
            {
                fnDict.Add(key, TryFindResource(string.Format("reportMovementSummaryFootnote_{0}", key)) as string);
            }
        } // end addFootnote
        #endregion

        void generateReportDescription()
        {
            rowgroupLOSMethodDescrip.Rows.Clear();

            AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);

            AddRowMovementLOS(NetworkSite, rowgroupLOSMethodDescrip);
            AddRowMovementLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
            AddRowMovementMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
            AddRowMovementLOSValuesNA(NetworkSite, rowgroupLOSMethodDescrip);

            AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);

            AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            AddRowQueueEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);

            AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
            AddRowHVPercentNote(rowgroupLOSMethodDescrip);

            AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupLOSMethodDescrip, AssignScheme);
            AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }
    }
}
