/*
 * Keeps a WPF flow document fragment for a network site in step with its inputs: changes to the
 * user report template fragment and to three user settings each call CreateDocumentContent, while
 * site output option changes restyle the trVehMov row and the paraVehMov paragraph. Subscriptions
 * to the static UserSettingsManager events follow the Network property, so they are added when a
 * network is set and removed when it is replaced or cleared.
 */
using System;
using System.Windows;

using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteMovementSummaryVehFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;

        private Style _styleBlockValue;

        private Style _styleBlockUnit;

        public NetworkSiteMovementSummaryVehFlowDoc()
        {

            InitializeComponent();

            // TryFindResource returns null when a key is missing, and the as cast then leaves the
            // field null instead of throwing.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            // Detaching from the old network first keeps each handler subscribed at most once;
            // otherwise swapping networks would stack duplicate handlers on the static events and
            // keep this document referenced by them.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkPropertyChanged(args);

            if ( args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // While Network is null no content is built, so a template set before the network has
            // no effect until later.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }


        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)  
            => CreateDocumentContent();

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) 
            => CreateDocumentContent();

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trVehMov.Background = GetSiteOutputOptionBrush();
            paraVehMov.Style = GetSiteOutputOptionParaStyle();
        }
    }
}
