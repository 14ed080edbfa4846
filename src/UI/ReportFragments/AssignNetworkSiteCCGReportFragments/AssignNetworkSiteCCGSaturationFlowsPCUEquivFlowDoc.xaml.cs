/*
 * Builds a report table that lists each network site in sorted order. Each site gets a heading row
 * with its name, followed by one row per included movement class showing the class's display name
 * and its passenger-car equivalent. The table is rebuilt when the assigned scheme changes and when
 * the signal timing output options change. The handler for the options change is attached only
 * while a scheme is assigned.
 */
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGSaturationFlowsPCUEquivFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGSaturationFlowsPCUEquivFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public AssignNetworkSiteCCGSaturationFlowsPCUEquivFlowDoc()
        {
            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Removing the handler before the base call and adding it afterwards stops repeated
            // scheme reassignments from stacking duplicate handlers, each of which would rebuild
            // the table again.
            if (args.OldValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Returning here leaves any rows from an earlier build in place, since the clear below
            // is never reached.
            if (AssignScheme == null)
                return;

            if (AssignScheme.NetworkOutput == null)
                return;

            // Clearing first lets the settings event call this repeatedly without appending
            // duplicate rows.
            tableRowGroupPassengerCarEquivalents.Rows.Clear();
            foreach (var singleSiteId in NetworkCCG.SortedNetworkSites)
            {
                var nwSite = singleSiteId.Site;

                var row = new TableRow();
                var cell = createSiteNameCell(nwSite);
                // The site heading cell spans every column, so it reads as a group header above
                // that site's movement-class rows.
                cell.ColumnSpan = tablePassengerCarEquivalentsContainer.Columns.Count;
                cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                row.Cells.Add(cell);
                tableRowGroupPassengerCarEquivalents.Rows.Add(row);

                // A site without an output set still gets its heading row but no movement-class
                // rows.
                if (AssignScheme.GetNetworkSiteOutputset(singleSiteId) == null)
                    continue;


                // Get movement classes for this NetworkSite
                var lstMovClasses = nwSite.IncludedMovementClasses;

                // create row for each Movement class

                foreach (var movementClass in lstMovClasses)
                {

                    row = new TableRow();
                    row.Cells.Add(createValueCell(movementClass.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    float thisElement = movementClass.Pc_equivalent;
                    // "F2" gives two decimals in the current culture, so 1.5 shows as "1.50".
                    row.Cells.Add(createValueCell(thisElement.ToString("F2"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tableRowGroupPassengerCarEquivalents.Rows.Add(row);
                }                                              
            }
      
            // Padding is applied once, after all rows exist, so it covers every row added in this
            // pass.
            applyRowLeftRightPadding(tableRowGroupPassengerCarEquivalents);
        }
    }
}
