using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {
    /// --------------------------------------------------------------------------------
    /// <summary>
    /// Flow document showing the network site critical movements diagram
    /// </summary>
    /// --------------------------------------------------------------------------------
    public partial class NetworkSiteCCGCriticalMovementDiagramFlowDoc :
           Controls.BaseNetworkCCGOutputFlowDocument {

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Creates an instance of a Network Critical Movement Report</summary>
        /// ----------------------------------------------------------------------------
        public NetworkSiteCCGCriticalMovementDiagramFlowDoc() { InitializeComponent(); }

        /// --------------------------------------------------------------------------------
        /// <summary>
        /// Sets the network property. This method is called when the network property is changed.</summary>
        ///
        /// <param name="args">Dependency property changed event arguments</param>
        /// --------------------------------------------------------------------------------
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.NetworkCCGPropertyChanged(args);
        }

        /// --------------------------------------------------------------------------------
        /// <summary>
        /// Sets the user report template. This method is called when the user report template is changed.</summary>
        ///
        /// <param name="args">Dependency property changed event arguments</param>
        ///
        /// <remarks>
        /// Override is used to populate content when user report template is initialized. </remarks>
        /// --------------------------------------------------------------------------------
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The template can arrive before the network is set. In that case content is built
            // later, once the network is available.
            if (Network != null) {
                CreateDocumentContent();
            }
        }

        /// --------------------------------------------------------------------------------
        /// <summary>
        /// User Settings Manager Standard Report Related Settings Changed
        /// This event is raised if the report column related settings are changed</summary>
        ///
        /// <param name="sender">An object representing the sender of the event</param>
        /// <param name="e">The event arguments</param>
        /// --------------------------------------------------------------------------------
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            // Any change to the standard report settings rebuilds the whole fragment, including
            // the diagram, legend and footnote.
            CreateDocumentContent();
        }

        /// ----------------------------------------------------------------------------------
        /// <summary>
        /// Generates and outputs report</summary>
        /// ----------------------------------------------------------------------------------
        protected override void CreateDocumentContent() {
            // Nothing is drawn until network output exists; any earlier content stays as it was.
            if (NetworkCCG != null && NetworkCCG.Network.NetworkOutput != null) {
                populateContent(NetworkCCG);

                bool footnotesVisible;
                if (UserRepTemplateReportFragment != null) {
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                } else {
                    // With no user report template, the footnote flag falls back to the same
                    // standard settings entry used for the legend. A null flag counts as hidden.
                    footnotesVisible = UserSettingsManager.StandardReportSettings
                                                          .FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings
                                                          .FirstOrDefault(s => s.ReportFragmentID == 11302).FootnotesVisible == true;
                }

                if (footnotesVisible) {
                    // fill in the footnote and the report description
                    runCriticalMovementComment.Text = this.TryFindResource("reportCriticalMovementsDiagramNote") as string;
                    generateReportDescription();
                } else {
                    // These are cleared, not left alone, so that switching footnotes off removes
                    // text and messages written by an earlier pass.
                    runCriticalMovementComment.Text = "";
                    rowgroupDiagnosticMessages.Rows.Clear();
                }
            }
        }

        /// <summary>
        ///     Populates the diagram and its legend for the given network.
        /// </summary>
        private void populateContent(SI.Data.NetworkCCG networkCCG) {
            var critMovs = CriticalMovementsHelper.GenerateCriticalMovementDisplay(networkCCG);

            if (contentCritMovParagraph != null) {
                // The content is rebuilt in place on every settings or template change, so the old
                // diagram is cleared first to avoid stacking copies.
                contentCritMovParagraph.Inlines.Clear();

                // DownOnly lets a wide diagram shrink to fit 900 units but never enlarges a small
                // one. The diagram shows the output set of the first sorted network site only.
                Viewbox viewbox = new Viewbox {
                    Width = 900,
                    Margin = new Thickness(5, 0, 0, 0),
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = new Controls.CriticalMovementsDiagram(critMovs, true) {
                        Outputset = NetworkCCG.SortedNetworkSites.First().SiteOutputset
                    }
                };
                viewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // The viewbox is never added to a visual tree before it is copied, so it is
                // measured and arranged here by hand. Without this, ActualHeight would still be
                // zero when the inline container is built below.
                viewbox.Arrange(new Rect(0, 0, viewbox.DesiredSize.Width, viewbox.DesiredSize.Width));


                // The copy source is twice the on-screen size, so a 900-wide diagram copies at
                // 1800 wide.
                contentCritMovParagraph.Inlines.Add(new Controls.BitmappableInlineUIContainer(viewbox) {
                    PreferredCopySourceWidth = viewbox.Width * 2,
                    PreferredCopySourceHeight = viewbox.ActualHeight * 2,
                });
            }

            // The legend setting is always read from the standard report settings (report 113,
            // fragment 11302), even when a user report template is set, unlike the footnote flag
            // above.
            var legendVisible = UserSettingsManager.StandardReportSettings
                                                    .FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings
                                                    .FirstOrDefault(s => s.ReportFragmentID == 11302).LegendVisible;

            if (legendVisible == true) {
                //now populate the legend
                CriticalMovementsHelper.PopulateLegendTable(this.CriticalMovementsDiagramLegend);
            } else {
                //If we don't want to see the legend, remove the content
                this.CriticalMovementsDiagramLegend.Columns.Clear();
                // Both columns and row groups are cleared so that a legend filled in an earlier
                // pass leaves nothing behind when it is turned off.
                this.CriticalMovementsDiagramLegend.RowGroups.Clear();
            }
        }

        /// --------------------------------------------------------------------------------
        /// <summary>
        /// Generates report description containing AWSC and Unsettled Results messages.</summary>
        /// --------------------------------------------------------------------------------
        private void generateReportDescription() {
            if (rowgroupDiagnosticMessages != null) {
                // Cleared first because this runs on every rebuild and the note call adds rows.
                rowgroupDiagnosticMessages.Rows.Clear();
                Reports.ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG.SortedNetworkSites.First(), rowgroupDiagnosticMessages);}
        }
    }
}
