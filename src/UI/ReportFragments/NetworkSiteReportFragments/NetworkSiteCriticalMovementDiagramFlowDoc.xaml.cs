/*
 * Builds a report fragment for a network site that shows a critical-movements diagram for the
 * site's output set, with an optional legend table and optional footnotes. Changes to the
 * report-template fragment property rebuild the whole content, but only once a network is set. A
 * change to the site output option only restyles the existing paragraph. The legend follows the
 * standard report settings, while the footnotes follow the template fragment when one is set.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    /// <summary>
    /// Interaction logic for NetworkSiteCriticalMovementDiagramFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCriticalMovementDiagramFlowDoc : BaseNetworkSiteOutputFlowDocument {

        public NetworkSiteCriticalMovementDiagramFlowDoc() {
            InitializeComponent();
        }

        #region Event Handlers

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.NetworkPropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Without a network there is nothing to render, so the rebuild is skipped and any
            // earlier content stays as it was.
            if (Network is not null) {
                CreateDocumentContent();
            }
        }

        #endregion

        #region Event Handling Methods

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            // Reinstate data-bindings
            CreateDocumentContent();
        }

        #endregion

        #region Event Trigger Methods

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.SiteOutputOptionPropertyChanged(args);
            // Only the paragraph style changes here, and the content is not rebuilt.
            paraCrit.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns early, leaving the earlier content in place, when the site has no output set.
        /// The diagram and legend are refreshed before the footnote decision, so they update even
        /// when footnotes are hidden.
        /// </summary>
        protected override void CreateDocumentContent() {
            Outputset outputset;
            bool footnotesVisible;

            outputset = NetworkSite.SiteOutputset;
            if (outputset is null) {
                return;
            }
            populateContent(outputset);

            if (UserRepTemplateReportFragment is not null) {
                // A template fragment takes priority over the standard settings, and its
                // FootnotesVisible must hold a value because .Value is read.
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else {
                // With no template fragment, the choice comes from the standard settings entry
                // with report ID 113 and fragment ID 11302.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 113)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11302)
                    .FootnotesVisible;
            }

            if (footnotesVisible) {
                runCriticalMovementComment.Text = TryFindResource("reportCriticalMovementsDiagramNote") as string;
                generateReportDescription(outputset);
            }
            else {
                // The comment and the diagnostic rows are both emptied so that footnotes from an
                // earlier build do not linger after they are switched off.
                runCriticalMovementComment.Text = "";
                rowgroupDiagnosticMessages.Rows.Clear();
            }
        }

        private void populateContent(Outputset outputset) {
            // The display list is built even when the target paragraph is absent.
            var displayList = CriticalMovementsHelper.GenerateCriticalMovementDisplay(outputset);

            // The paragraph is cleared before the diagram is added, so a rebuild replaces the
            // diagram instead of adding a second one. The inline container asks for a copy source
            // at twice the viewbox size, for example 1800 wide for the 900-wide box.
            if (contentCritMovParagraph is not null) {
                contentCritMovParagraph.Inlines.Clear();
                // Treemap is within ViewBox to transform it for screen display but as it's not elsewhere managed in WPF,
                // we need to call Measure(...) and Arrange(...) on it to get it to be rendered correctly.
                Viewbox viewboxTreeMap = new() {
                    Width = 900,
                    Margin = new Thickness(5, 0, 0, 0),
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = new CriticalMovementsDiagram(displayList, false) {
                        Outputset = outputset
                    }
                };
                // Important - this needs to be done or when the document is printed, the elements are not all positioned correctly.
                viewboxTreeMap.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                viewboxTreeMap.Arrange(new Rect(0, 0, viewboxTreeMap.DesiredSize.Width, viewboxTreeMap.DesiredSize.Width));
                // PreferredCopySourceWidth/Height needed to provide printing sharpness.
                contentCritMovParagraph.Inlines.Add(
                    new BitmappableInlineUIContainer(viewboxTreeMap) {
                        PreferredCopySourceWidth = viewboxTreeMap.Width * 2,
                        PreferredCopySourceHeight = viewboxTreeMap.ActualHeight * 2
                    }
                );
            }

            // Unlike the footnotes, legend visibility is read only from the standard settings,
            // even when a template fragment is set.
            if (UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 113)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11302)
                    .LegendVisible is false) {
                // Emptying both the columns and the row groups leaves the legend table blank
                // instead of removing it from the document.
                CriticalMovementsDiagramLegend.Columns.Clear();
                CriticalMovementsDiagramLegend.RowGroups.Clear();
            }
            else {
                CriticalMovementsHelper.PopulateLegendTable(CriticalMovementsDiagramLegend);
            }
        }

        private void generateReportDescription(Outputset outputset) {
            // Rows are cleared first so that repeated calls do not duplicate the notes.
            this.rowgroupDiagnosticMessages.Rows.Clear();
            if (outputset is not null) {
                ReportCommon.AddAWSCAndUnsettledResultNote(outputset, rowgroupDiagnosticMessages);
            }
        }
        #endregion

    }
}
