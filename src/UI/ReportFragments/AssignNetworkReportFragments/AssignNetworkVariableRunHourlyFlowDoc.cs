using System;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments;

/// <summary>
///     Interaction logic for the control to view a Variable Run Hourly Flow Flow Document.
/// </summary>
public partial class AssignNetworkVariableRunHourlyFlowDoc : BaseNetworkOutputFlowDocument
{
    #region Constructor(s)

    /// <summary>
    ///     Initializes a new instance of the <see cref="AssignNetworkVariableRunHourlyFlowDoc" /> class.
    /// </summary>
    public AssignNetworkVariableRunHourlyFlowDoc()
    {
        InitializeComponent();

        // Defaults to sorting on the first column in ascending order.
        SortField = 0;
        SortAscending = true;
    }

    #endregion

    #region Private methods

    /// <summary>
    ///     Changes to property <see cref="BaseNetworkOutputFlowDocument.SortField" />.
    /// </summary>
    /// <param name="args"></param>
    protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // Changing the sort column rebuilds the whole report rather than reordering the existing
        // rows.
        CreateReport();
    }

    /// <summary>
    ///     Changes to property <see cref="BaseNetworkOutputFlowDocument.SortAscending" />.
    /// </summary>
    /// <param name="args"></param>
    protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        CreateReport();
    }

    #endregion

    #region Event handlers

    /// <summary>
    ///     Triggered when the variable run options or the network output change.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
    {
        CreateReport();
    }


    #endregion

    #region Protected methods

    /// <summary>
    ///     Changes to property <see cref="AssignmentSchemeBaseDocument.AssignScheme" />.
    /// </summary>
    /// <param name="args"></param>
    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // Let the base class handle the scheme change before the handlers are rewired.
        base.AssignSchemePropertyChanged(args);

        // Remove the events involving the old AssignScheme
        if (args.OldValue is AssignScheme { Network: not null } old)
        {
            // Unsubscribe here, before the new scheme subscribes below, so that switching schemes
            // never leaves two subscriptions to the static options event and the report is not
            // rebuilt twice per change.
            UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;

            // Detach from the old network so that output changes on a scheme no longer shown do
            // not rebuild this report.
            old.Network.NetworkOutputChanged -=
                UserSettingsManager_Options_Variable_Run_Changed;
        }

        // Add event handlers for the variable run options and the network output
        if (AssignScheme != null)
        {
            // Handlers are attached only when a network exists, which matches the removal above
            // that also requires a non-null network.
            if (AssignScheme.Network != null)
            {
                // The same handler serves both the options event and the network output event, so
                // either change triggers a full rebuild.
                UserSettingsManager.Options_Variable_Runs_Changed +=
                    UserSettingsManager_Options_Variable_Run_Changed;

                AssignScheme.Network.NetworkOutputChanged += UserSettingsManager_Options_Variable_Run_Changed;
            }
        }
    }

    /// <summary>
    ///     Changes to property <see cref="BaseReportFragmentDocument.UserReportTemplateReportFragment" />.
    /// </summary>
    /// <param name="args"></param>
    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // run parent code first
        base.UserReportTemplateReportFragmentPropertyChanged(args);

        // and then create the report
        CreateDocumentContent();
    }

    /// <summary>
    ///     Create the Document content (fill the <see cref="FlowDocument" />).
    /// </summary>
    protected override void CreateDocumentContent()
    {
        CreateReport();
    }

    #endregion

    #region Other private methods

    /// <summary>
    ///     Clear all controls that are filled when creating the report.
    /// </summary>
    private void ClearReport()
    {
        // All three header rows are emptied so that a rebuild does not append duplicate header
        // cells.
        rowTableHeader.Cells.Clear();
        rowTableHeaderUnit.Cells.Clear();
        rowTableHeaderSort.Cells.Clear();

        // Body rows, footnotes and the footer are also cleared, since every one of them is filled
        // again on each rebuild.
        tablerowgroupHourly.Rows.Clear();

        paragHourlyTableFootNote.Inlines.Clear();

        // Inner Columns Footer
        rowHourlyFooter.Cells.Clear();
    }

    #endregion
}
