/*
 * Rebuilds a site movement summary flow document whenever the bound site, the report template
 * fragment or certain user settings change. SitePropertyChanged moves the subscriptions to three
 * static settings events from the old site to the new one, and all three events go to one handler
 * that calls CreateDocumentContent. Template changes rebuild content only when a site is set.
 */
using AlroVex.SI.UI.ReportFragments.SiteReportFragments;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class SiteMovementSummaryVehFlowDoc : Controls.BaseSiteOutputFlowDocument
    {
        private bool _showFootnoteX;

        public SiteMovementSummaryVehFlowDoc()
        {
            InitializeComponent();
        }


        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Detaching first when a previous site existed stops repeated site swaps from stacking
            // duplicate handlers on the static events, which would rebuild the document several
            // times per change.
            if (args.OldValue != null)
            {
                Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;

                Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

                Classes.UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // With the site cleared, no handlers are reattached, so settings changes stop
            // rebuilding this document.
            if (args.NewValue == null) return;

            Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;

            Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;

            Classes.UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

       
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a site there is no data to build content from, so the rebuild is skipped.
            if (Site == null) return;

            CreateDocumentContent();
        }



        /// <summary>
        /// Handles all three settings events, despite its name.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {

            CreateDocumentContent();
        }
    }
}
