/*
 * Rebuilds a flow-document report whenever its sort field, sort direction, template fragment, the
 * variable-run options or the site's output set change, and restyles the variable row when the
 * output option changes. It subscribes to the variable-run options event only while a scheme is
 * assigned. ClearReport empties the header, unit, sort, body, footnote and footer content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	public partial class AssignNetworkSiteVariableRunHourlyFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		public AssignNetworkSiteVariableRunHourlyFlowDoc()
		{
			InitializeComponent();

			// Starts sorted ascending on the first field.
			SortField = 0;
			SortAscending = true;
		}


		#region Property changes

		protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args) { CreateReport(); }

		protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args) { CreateReport(); }

		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);

			// The brush and paragraph style are applied after the base handler has processed the
			// new option.
			trVariable.Background = GetSiteOutputOptionBrush();
			paraVariable.Style = GetSiteOutputOptionParaStyle();
		}

		private void UserSettingsManager_Options_Variable_Run_Changed(object sender, System.EventArgs e) { CreateReport(); }

		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.AssignSchemePropertyChanged(args);

			// Detaching from the old scheme before attaching for the new one keeps at most one
			// subscription, and a null scheme leaves none.
			if (args.OldValue != null)
				UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
			if (args.NewValue != null)
				UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			CreateDocumentContent();
		}

		private void NwSite_OutputsetChanged(object sender, System.EventArgs e)
		{
			// Invoke runs the rebuild synchronously on the UI thread, and any exception it raises
			// is discarded.
			try { Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() => CreateReport() )); }
			catch (System.Exception) { }
		}

		#endregion

		
		#region Report

		protected override void CreateDocumentContent() { CreateReport(); }

		public void ClearReport()
		{
			rowTableHeader.Cells.Clear();
			rowTableHeaderUnit.Cells.Clear();
			rowTableHeaderSort.Cells.Clear();
			tablerowgroupHourly.Rows.Clear();
			paragHourlyTableFootNote.Inlines.Clear();
			rowHourlyFooter.Cells.Clear();
		}

		#endregion

	}
}
