/*
 * Builds a vehicle flow movement summary report fragment as a WPF flow document and rebuilds its
 * content whenever its network, its report template fragment or certain user options change. Three
 * styles are looked up once at construction for later use when building content. While a network
 * is assigned, the document stays subscribed to three user settings events, all routed to one
 * rebuild handler.
 */
using System;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    #region NETWORK SITE CCG REPORT FRAGMENTS

    public partial class NetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        public NetworkSiteCCGMovementSummaryVehFlowDoc()
        {
            InitializeComponent();

            // TryFindResource returns null when the key is not found, and the as cast gives null
            // for a non-Style resource, so these fields may be null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching before re-attaching keeps exactly one subscription per event when one
            // network replaces another, so a settings change triggers one rebuild, not several.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkPropertyChanged(args);

            // Setting the network to null leaves the document detached from the settings events.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // A template change before any network is assigned skips the rebuild.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
    }

    #endregion
}
