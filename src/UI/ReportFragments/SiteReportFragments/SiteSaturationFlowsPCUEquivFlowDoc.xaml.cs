using AlroVex.SI.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
	/// <summary>
	/// Interaction logic for SiteSaturationFlowsPCUEquivFlowDoc.xaml
	/// </summary>
	public partial class SiteSaturationFlowsPCUEquivFlowDoc
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public SiteSaturationFlowsPCUEquivFlowDoc()
		{
			InitializeComponent();
		}

		/// <summary>
		/// When the site changes, listen for settings changes so the report can be regenerated
		/// </summary>
		/// <param name="args"></param>
		protected override void SitePropertyChanged( DependencyPropertyChangedEventArgs args )
		{

			base.SitePropertyChanged( args );

			// Removing before adding keeps a single handler when the site is replaced; without it
			// each change would add another subscription and regenerate the table once per
			// handler.
			if( args.OldValue != null )
				UI.Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;

			if( args.NewValue != null )
				UI.Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;

		}

		void UserSettingsManager_Options_Signal_Timing_Output_Changed( object sender, EventArgs e )
		{

			GenerateOrUpdateReport();

		}

		/// <summary>
		/// Implements BaseSiteOutputFlowDocument.CreateDocumentContent
		/// </summary>
		protected override void CreateDocumentContent()
		{

			GenerateOrUpdateReport();

		}

		private void GenerateOrUpdateReport()
		{

			// The name must match the XAML row group, or the cast gives null. Rows are cleared
			// first because this runs again on every settings change.
			TableRowGroup pceTable = FindName( "tableRowGroupPassengerCarEquivalents" ) as TableRowGroup;

			//clear our existing values
			pceTable.Rows.Clear();

			// Add in our movements, in the order they are defined.
			foreach( Movement_class mov in Site.IncludedMovementClasses )
			{

				var tableRow = new TableRow();

				tableRow.Cells.Add( createValueCell( mov.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript ) );
				// Two decimals, for example 1.5 shows as "1.50".
				tableRow.Cells.Add( createValueCell( mov.Pc_equivalent.ToString( "F2" ), TextAlignment.Left, enumSITableCellSuperscript.Superscript ) );

				pceTable.Rows.Add( tableRow );

			}

		}

	}

}
