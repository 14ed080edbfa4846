/*
 * Builds a flow-document report fragment and rebuilds its content whenever a relevant input
 * changes. The constructor caches three styles from resources. While a scheme is assigned, three
 * user-settings events share one handler that calls CreateDocumentContent. A change of report
 * template fragment also triggers a rebuild, and a change of site output option restyles the
 * vehicle-movement row and paragraph.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteMovementSummaryVehFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        public AssignNetworkSiteMovementSummaryVehFlowDoc()
        {
            InitializeComponent();
            // TryFindResource yields null for a missing key, and the `as` cast yields null for a
            // non-Style resource, so each cached style may be null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // Unhooking on the old value before hooking on the new one keeps one subscription per
            // event when one scheme replaces another, so each settings change rebuilds the
            // document only once.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds after the base handler has processed the new template fragment value.
            CreateDocumentContent();
        }
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        protected override void SiteOutputOptionPropertyChanged(
            DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Brush and paragraph style are read after the base handler runs, so they reflect the
            // new option value.
            trVehMov.Background = GetSiteOutputOptionBrush();
            paraVehMov.Style = GetSiteOutputOptionParaStyle();
        }
    }
}
