namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSaturationFlowsMovFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region Fields

        string _valueShortPedStr;

        #endregion

        #region Constructors

        public NetworkSiteSaturationFlowsMovFlowDoc()
        {
            // Short label used for pedestrian movements in the table.
            _valueShortPedStr = "Ped";

            InitializeComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Subscriptions are static events, so they must be removed from the old network before
        /// being added for the new one; otherwise each network change would add another handler and
        /// rebuild the document repeatedly.
        /// </summary>
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is object)
            {
                Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg order changes share the signal timing handler because both only require a
                // full rebuild.
                Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue is object)
            {
                Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Rebuilding needs a network; a template change before one is assigned is ignored.
            if (Network is object)
                CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only styling depends on the output option, so no content rebuild happens here.
            trSatFlows.Background = GetSiteOutputOptionBrush();
            paraSatFlows.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion

        #region Event Processing

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion
    }
}
