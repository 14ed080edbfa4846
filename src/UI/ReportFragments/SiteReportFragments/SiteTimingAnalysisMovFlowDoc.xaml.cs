using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Report Fragment Class for the Standard "Timing Analysis" section shown on the output report.
    /// </summary>
    public partial class SiteTimingAnalysisMovFlowDoc : BaseSiteOutputFlowDocument
    {
        SortedDictionary<string, string> fnDict;          // A dictionary of nodes and any footnotes they each need to attach.

        //--------
        // Text to be used in certain situations.
        string _valueDummyStr = "Dummy";
        string _valueHighPriorityStr = "H";
        string _valueUndetectedStr = "U";
        string _valueOpposedStr = "Y";
        /// <summary>
        /// The opposed, RAD and TOR columns all print the same "Y" text.
        /// </summary>
        string _valueRADStr = "Y";
        string _valueTORStr = "Y";
        string _valueShortPedStr = "Ped";
        string _valueShortMinStr = "Min";
        string _valueShortMaxStr = "Max";
        string _valueShortMinPStr = "MinP";
        string _valueShortMinUStr = "MinU";
        string _valueShortMinXStr = "MinX";
        string _valueShortMinVStr = "MinV";
        string _valueShortMinDStr = "MinD";
        string _valueShortMinAStr = "MinA";
        string _valueSlipStr = "";                         // Only used by UM/US Models.
        //--------

        // Number Format string for cycle and stage times.
        string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        // Flag for whether we need to add the TOR footnote to any output list.
        bool _showTORfootnote = false;


        #region Constructor And Overrides

        /// <summary>
        /// Constructor - load initial component and settings.
        /// </summary>
        public SiteTimingAnalysisMovFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called whenever the Site property changes.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // If there was a previous Site, stop watching for user settings changes.
            if (args.OldValue != null)
            {
                // Unsubscribing from the old Site's handlers before subscribing again keeps a Site
                // change from stacking duplicate handlers on the static events.
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg-order changes are routed to the same handler as timing-output changes, so
                // either one regenerates the report. This removal must use that same handler to
                // match the subscription made below.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.SitePropertyChanged(args);

            // If the new value of Site is not null...
            if (args.NewValue != null)
            {
                // Watch for new user settings changes...
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Subscriptions on the static manager last until the Site becomes null, so a
                // fragment that keeps a Site stays reachable through these events.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

        }


        // STANDARD REPORT SETTINGS

        /// <summary>
        /// Called whenever the User Report Template or Report Fragment Properties change.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Content is built only when there is a Site, since building it reads Site.Model.
            if (Site != null)
                CreateDocumentContent();
        }


        /// <summary>
        /// Watch for changes to one of the timing options - we'll just recreate the document in that situation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // Unlike CreateDocumentContent, this path leaves the footnote dictionary, slip text
            // and TOR flag at their existing values.
            GenerateOrUpdateReport();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion


        #region Core Spectrum Output Report Creation methods and in support

        /// <summary>
        /// Create the FlowDocument content for the report.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // The footnote dictionary is rebuilt on every pass so footnotes from an earlier build
            // are not carried into this one. The SortedDictionary keeps them ordered by key.
            fnDict = new SortedDictionary<string, string>();

            // Site must be non-null here, because Site.Model is read without a check.
            _valueSlipStr = Site.Model.Is_UM_US_Model ? "Bypass" : "Slip";
            // The TOR footnote flag is reset on every pass, so it only reflects what this build
            // sets.
            _showTORfootnote = false;

            GenerateOrUpdateReport();
        }

        #endregion
    }
}
