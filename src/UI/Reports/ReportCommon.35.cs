using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.Reports

{
    static partial class ReportCommon
    {
        #region --- Frag InsertNetworkSiteFragment

        /// <summary>
        /// Insert Network data summary into documet
        /// </summary>
        public static void InsertNetworkSiteFragment(int fragmentID, NetworkSite nsite, ref FlowDocument document, ref List<System.Object> _objectToDisposeList, int mClass = 0, bool isRouteSite = false, bool isUserReport = false, UserReportTemplateReportFragment userReportTemplateReportFragment = null)
        {
            // Starts empty, so the builder sees no paired coordination groups.
            var pairedNetworkCCG = new List<Tuple<NetworkCCG, int>>();
            var showPhases = false;
            // The caller's userReportTemplateReportFragment is never forwarded; null always goes
            // to the full builder. pairedNetworkCCG and showPhases are locals passed by ref, so
            // anything the builder writes to them is dropped on return.
            InsertNetworkSiteFragment(fragmentID, nsite, ref document, ref _objectToDisposeList, ref pairedNetworkCCG, ref showPhases, mClass, isRouteSite, isUserReport, null);
        }
        #endregion
    }
}
