using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {
    /// <summary>
    /// Interaction logic for NetworkSiteCCGCriticalMovementFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGCriticalMovementFlowDoc : BaseNetworkCCGOutputFlowDocument {
        /// <summary>
        /// Constructor;
        /// </summary>
        public NetworkSiteCCGCriticalMovementFlowDoc() {

            InitializeComponent();

        }

        /// <summary>
        /// This method is called when the value of the <see cref="BaseNetworkCCGOutputFlowDocument.NetworkCCGProperty"/>
        /// property value changes.
        /// </summary>
        /// <param name="args">The event arguments for this change.</param>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args) {

            base.NetworkCCGPropertyChanged(args);
        }

        /// <summary>
        /// Constructs the content parts of the document.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // To cater for design-time

            if (Network == null) {
                // Content depends on Network, so a template change without one leaves the document
                // as it is.
                return;
            }

            CreateDocumentContent();
        }

        /// <summary>
        /// Handles the StandardReportFragmentSettingsChanged event of the UserSettingsManager control.
        /// Rebuilds the contents of the flow doc if need be.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {

            // This method is called only when the user has actually changed a setting, and the setting
            // causes a refresh in the doc.

            CreateDocumentContent();

        }

        /// <summary>
        /// Creates the content of the flow document. Creates and populates
        /// section and paragraphs, as appropriate for the relevant report
        /// </summary>
        protected override void CreateDocumentContent() {

            // Design time, or no output available
            if (NetworkCCG == null || NetworkCCG.Network.NetworkOutput == null) {
                // Nothing is built until the network has output, which also covers design time.
                return;
            }

            // Populate the content

            populateContent(NetworkCCG);

            // Determine the display of footnotes for this fragment

            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings
                                     .FirstOrDefault(s => s.ReportID == 113)
                                     .StandardReportFragmentSettings
                                     .FirstOrDefault(s => s.ReportFragmentID == 11301)
                                     .FootnotesVisible;

            // Footnote choice uses the template fragment setting when one is set, otherwise the
            // standard settings entry for this report and fragment; either lookup must exist or
            // this throws.
            if (footnotesVisible) {
                // If the resource is missing the cast yields null and the run shows no text.
                runPhaseMovementTimingComment.Text = TryFindResource("reportCriticalMovementsPhaseMovementNote") as string;

                generateReportDescription();
            } else {
                // Clear some content as footnotes not to be included
                runPhaseMovementTimingComment.Text = "";
                // Rows are emptied when footnotes are off so a previous rebuild with footnotes on
                // leaves no stale warnings.
                rowgroupDiagnosticMessages.Rows.Clear();
            }

        }

        /// <summary>
        /// Populates the content. An extract from the output file that that is relevant to this flowdoc.
        /// </summary>
        /// <param name="networkCCG">Report object from which the data is extracted.</param>
        private void populateContent(NetworkCCG networkCCG) {

            #region Phase timing diagram

            // Built before the paragraph null check, so the timing list is generated even when
            // there is no paragraph to show it in.
            List<MovTimingInfo> movementTimingInfoList = CriticalMovementsHelper.GenerateCriticalMovementDisplay(networkCCG);

            if (contentPhaseTimingParagraph != null) {

                // Cleared first so repeated rebuilds replace the diagram instead of appending
                // another copy.
                contentPhaseTimingParagraph.Inlines.Clear();

                // UpOnly lets the diagram grow to fill the 900 width but never shrinks it, so a
                // wider diagram keeps its natural size.
                Viewbox viewbox = new Viewbox() {
                    Width = 900,
                    Margin = new Thickness(5, 0, 0, 0),
                    StretchDirection = StretchDirection.UpOnly,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = new CriticalMovementsPhaseTimingDiagram(movementTimingInfoList, true) {
                        // Assumes the same phasing for all sites present one intersection
                        Outputset = NetworkCCG.SortedNetworkSites.First().SiteOutputset
                    }
                };

                // The Viewbox is never placed in a live visual tree here, so it is measured with
                // unbounded space and arranged at its desired size; without this pass ActualHeight
                // stays zero and the copy height below would be zero.
                viewbox.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                viewbox.Arrange(new Rect(0, 0, viewbox.DesiredSize.Width, viewbox.DesiredSize.Height));

                // Copy size is twice the laid-out size, e.g. a 900 wide Viewbox with 300 actual
                // height gives a 1800 by 600 copy source.
                contentPhaseTimingParagraph.Inlines.Add(new BitmappableInlineUIContainer(viewbox) {
                    PreferredCopySourceWidth = viewbox.Width * 2,
                    PreferredCopySourceHeight = viewbox.ActualHeight * 2
                });
            }

            #endregion
        }

        /// <summary>
        /// Generate a Note to be displayed in the critical movements table;
        /// i.e at the end of the critical movement data table
        /// </summary>
        private void generateReportDescription() {

            if (rowgroupDiagnosticMessages == null) {
                return;
            }

            // Cleared before adding so each rebuild shows the note once, taken from the first
            // sorted site only.
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG.SortedNetworkSites.First(), rowgroupDiagnosticMessages);
        }
    }
}
