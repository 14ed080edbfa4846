using System;
using System.Collections.Generic;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteTimingAnalysisMovDataFlowDoc.xaml
    /// </summary>
    public partial class SiteTimingAnalysisMovDataFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Local variables

        // Contains all footnotes
        private SortedDictionary<string, string> fnDict;

        // Strings used in several places
        private string _valueDummyStr;
        private string _valueHighPriorityStr;
        private string _valueUndetectedStr;
        private string _valueShortPedStr;
        private string _valueShortMinStr;
        private string _valueShortMaxStr;
        private string _valueShortMinPStr;
        private string _valueShortMinUStr;
        private string _valueShortMinXStr;
        private string _valueShortMinVStr;
        private string _valueShortMinDStr;
        private string _valueShortMinAStr;
        private string _valueSlipStr;
        private string _formatTimingResults;
        private string _formatPracticalDegSat;
        private bool _showTORfootnote;

        #endregion

        #region Constructors

        public SiteTimingAnalysisMovDataFlowDoc()
        {
            _valueDummyStr = "Dummy";
            // "Y" marks a high-priority movement, and an undetected one below. Any other value
            // means no.
            _valueHighPriorityStr = "Y";
            _valueUndetectedStr = "Y";
            _valueShortPedStr = "Ped";
            _valueShortMinStr = "Min";
            _valueShortMaxStr = "Max";
            _valueShortMinPStr = "MinP";
            _valueShortMinUStr = "MinU";
            _valueShortMinXStr = "MinX";
            _valueShortMinVStr = "MinV";
            _valueShortMinDStr = "MinD";
            _valueShortMinAStr = "MinA";
            // This stays empty until CreateDocumentContent picks "Bypass" or "Slip" from the site
            // model.
            _valueSlipStr = "";
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            _formatPracticalDegSat = "F2";

            // This call is required by the designer.
            InitializeComponent();
        }

        #endregion

        #region Dependency properites and associated code

        // Swaps out the event handlers when the site changes
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Was there an existing site? If so, disconnect events
            if (args.OldValue != null)
            {
                // Both settings events share one handler, so both are detached here. The static
                // manager would otherwise keep this document alive and keep regenerating it for a
                // site it no longer shows.
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }

            // The base class runs after the old handlers are detached and before the new ones are
            // attached, so a settings event can never reach it mid-swap.
            base.SitePropertyChanged(args);

            // Is there a new site? If so, connect events and do any initialisation
            if (args.NewValue != null)
            {
                // This runs only for a non-null new site, and every site change detaches first, so
                // each event holds at most one subscription.
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }
        }

        #endregion

        #region Event handlers

        // Regenerates the report when the template's report fragment changes
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The template can change before a site is assigned, and CreateDocumentContent
            // dereferences Site.
            if (Site != null)
                CreateDocumentContent();
        }

        // Regenerates the report if settings it's dependent on are changed in the UI
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // This calls GenerateOrUpdateReport directly, so the footnotes and slip label keep the
            // values from the last CreateDocumentContent.
            GenerateOrUpdateReport();
        }

        // Redraws content when report fragment settings are changed
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Core methods used to create new Flow Documents

        // Create flowDocument contents
        protected override void CreateDocumentContent()
        {
            // Initialise variables
            fnDict = new SortedDictionary<string, string>();
            // These are reset on every rebuild so footnotes from an earlier build do not carry
            // over.
            _showTORfootnote = false;
            // This needs a non-null Site. It is set before GenerateOrUpdateReport so every row
            // uses the model's slip-lane label.
            _valueSlipStr = Site.Model.Is_UM_US_Model ? "Bypass" : "Slip";

            GenerateOrUpdateReport();
        }

        #endregion
    }
}
