/*
 * Rebuilds the report's description row group for the network site, adding a delay-equation row
 * and a LOS-method row depending on user variable-run visibility settings.
 */
using System.Windows;
using System.Linq;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

using Xceed.Wpf.Toolkit;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
	public partial class NetworkSiteVariableRunHourlyFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Clears the row group first, so repeated calls replace rows instead of appending
		/// duplicates.
		/// </summary>
		private void generateReportDescription()
		{
			// Delay Equations used
			rowgroupLOSMethodDescrip.Rows.Clear();

			if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
				ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);

			// This check is independent of the one above, so the group can hold either row, both
			// rows in this order, or neither.
			if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
				ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
		}
	}
}
