/*
 * Builds the critical-movement section of a network-site report from the site's output set. The
 * section has a phase-timing diagram and, when footnotes are enabled, a phase-movement note plus
 * diagnostic rows. CreateDocumentContent runs when the report fragment changes (only once a
 * network is set) or when standard fragment settings change. A change of site output option only
 * restyles the paragraph and does not rebuild anything.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.ReportFragments;
using Outputset = AlroVex.SI.Data.Outputset;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// This is the user control for the critical movement flow diagram FlowDocument. 
    /// </summary>
    public partial class NetworkSiteCriticalMovementFlowDoc
    {
        #region Constructor and destructor

        /// <summary>
        /// Constructor for <see cref="NetworkSiteCriticalMovementFlowDoc"/>
        /// </summary>
        public NetworkSiteCriticalMovementFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Network changed
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // This override only calls the base and does no rebuild of its own.
            base.NetworkPropertyChanged(args);
        }

        /// <summary>
        /// User report fragment changed
        /// </summary>
        /// <param name="args"></param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // With no network there is nothing to report, so the content is left untouched.
            if (Network == null) return;

            CreateDocumentContent();
        }

        /// <summary>
        /// Site output option changed
        /// </summary>
        /// <param name="args"></param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            paraCrit.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Standard report fragment setting changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilding here means the standard-settings fallback for footnote visibility is read
            // again.
            CreateDocumentContent();
        }

        #endregion

        #region Create document content

        /// <summary>
        /// Create document content
        /// </summary>
        protected override void CreateDocumentContent()
        {
            var targetSite = NetworkSite.Site;
            var outputset = NetworkSite.SiteOutputset;

            // A missing output set leaves whatever content was built before in place.
            if (outputset == null) return;

            populateContent(outputset);

            // A user template fragment's FootnotesVisible is used when one is present; otherwise
            // the value comes from the standard settings entry with ReportID 113 and
            // ReportFragmentID 11301.
            if (UserRepTemplateReportFragment?.FootnotesVisible ??
                UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11301).FootnotesVisible)
            {
                // If the resource is not found, TryFindResource returns null and the run gets null
                // text.
                runPhaseMovementTimingComment.Text = TryFindResource("reportCriticalMovementsPhaseMovementNote") as string;
                generateReportDescription(outputset);
            }
            else
            {
                runPhaseMovementTimingComment.Text = String.Empty;
                // Clearing the rows keeps diagnostics from an earlier build from showing once
                // footnotes are hidden.
                rowgroupDiagnosticMessages.Rows.Clear();
            }
        }

        /// <summary>
        /// Populate the content for the document
        /// </summary>
        /// <param name="outputset"></param>
        private void populateContent(SI.Data.Outputset outputset)
        {
            // The display data is built before the paragraph null check, so it is computed even
            // when there is nowhere to place it.
            var criticalMovements = CriticalMovementsHelper.GenerateCriticalMovementDisplay(outputset);
            if (contentPhaseTimingParagraph != null)
            {
                // Clearing first stops repeated rebuilds from stacking several diagrams in the
                // paragraph.
                contentPhaseTimingParagraph.Inlines.Clear();
                var movementDiagram = new CriticalMovementsPhaseTimingDiagram(criticalMovements, false) { Outputset = outputset };
                // StretchDirection DownOnly lets the Viewbox shrink a wide diagram to 900 units
                // but never enlarge a smaller one.
                var viewbox = new Viewbox
                {
                    Width = 900,
                    Margin = new Thickness(5, 0, 0, 0),
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                viewbox.Child = movementDiagram;
                // The Viewbox is not yet in a visual tree, so measure and arrange are called by
                // hand to give it a real ActualHeight before it is used below.
                viewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                viewbox.Arrange(new Rect(0, 0, viewbox.DesiredSize.Width, viewbox.DesiredSize.Height));
                // The copy source is sized at twice the layout size: a width of 900 gives a
                // preferred copy width of 1800.
                contentPhaseTimingParagraph.Inlines.Add(new BitmappableInlineUIContainer(viewbox)
                { PreferredCopySourceWidth = viewbox.Width * 2, PreferredCopySourceHeight = viewbox.ActualHeight * 2 });
            }
        }

        /// <summary>
        /// General the report description
        /// </summary>
        /// <param name="outputset"></param>
        private void generateReportDescription(Outputset outputset)
        {
            // Rows are cleared before the null check, so a null output set leaves the table empty.
            rowgroupDiagnosticMessages.Rows.Clear();

            if (outputset == null) return;

            ReportCommon.AddAWSCAndUnsettledResultNote(outputset, rowgroupDiagnosticMessages);
        }
        #endregion
    }
}
