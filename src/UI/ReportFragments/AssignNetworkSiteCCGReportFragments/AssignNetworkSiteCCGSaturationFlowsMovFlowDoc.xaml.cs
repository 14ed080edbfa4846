/*
 * Rebuilds this saturation-flow report document by calling CreateDocumentContent whenever the
 * report template fragment changes or one of two user-settings events fires. Those settings events
 * are hooked only while an assign scheme is set: the handler is detached for the old scheme before
 * the base class handles the change, and attached for the new scheme after it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGSaturationFlowsMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        private string _valueShortPedStr;

        public AssignNetworkSiteCCGSaturationFlowsMovFlowDoc()
        {
            _valueShortPedStr = "Ped";
            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching for the old scheme keeps a scheme swap from leaving the handler attached
            // twice, which would rebuild the document twice per settings change.
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue is not null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg-order changes reuse the signal-timing handler, because both only need a full
                // rebuild of the content.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The rebuild comes after the base call, so any base-class handling of the new
            // fragment runs first.
            CreateDocumentContent();
        }

        #region Property Changed / eventHandling

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion Property Changed / eventHandling

    }
}
