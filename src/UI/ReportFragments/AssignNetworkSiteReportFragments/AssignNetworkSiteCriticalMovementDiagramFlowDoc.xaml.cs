/*
 * Builds a report fragment that draws the critical movements diagram for the current site output,
 * with an optional legend and optional footnotes. CreateDocumentContent is the single rebuild
 * path, run when the template fragment or the standard fragment settings change. It draws the
 * diagram and legend first, then fills or clears the footnote area. Footnote visibility comes from
 * the user template fragment when one is set, otherwise from the standard settings entry for
 * report 113, fragment 11302. Legend visibility is always read from that standard entry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteCriticalMovementDiagramFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        public AssignNetworkSiteCriticalMovementDiagramFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Overridden inherited members

        /// <summary>
        /// Only forwards to the base class, so a scheme change alone does not rebuild the diagram
        /// here.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// The rebuild runs after the base handler so that it reads the newly assigned template
        /// fragment's footnote setting.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Triggers the same rebuild when standard fragment settings change; those settings decide
        /// legend visibility, and footnote visibility when no template fragment is set.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the paragraph style follows the output option; the diagram content is left as
            // built.
            paraCrit.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion Overridden inherited members

        protected override void CreateDocumentContent()
        {
            // Without site output nothing is drawn and existing content stays as it was.
            if (this.SiteOutput == null)
            {
                return;
            }

            this.populateContent(this.SiteOutput);

            if (this.UserRepTemplateReportFragment != null)
            {
                if (this.UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    this.runCriticalMovementComment.Text = this.TryFindResource("reportCriticalMovementsDiagramNote") as string;
                    this.generateReportDescription(this.SiteOutput);
                }
                else
                {
                    // Hiding footnotes also clears the diagnostic rows, so messages from an
                    // earlier build do not linger.
                    this.runCriticalMovementComment.Text = "";
                    this.rowgroupDiagnosticMessages.Rows.Clear();
                }
            }
            else
            {
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault((StandardReportSetting s) => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault((StandardReportFragmentSetting s) => s.ReportFragmentID == 11302).FootnotesVisible)
                {
                    this.runCriticalMovementComment.Text = this.TryFindResource("reportCriticalMovementsDiagramNote") as string;
                    this.generateReportDescription(this.SiteOutput);
                }
                else
                {
                    this.runCriticalMovementComment.Text = "";
                    this.rowgroupDiagnosticMessages.Rows.Clear();
                }
            }
        }

        private void populateContent(Outputset outputset)
        {
            List<MovTimingInfo> cds = CriticalMovementsHelper.GenerateCriticalMovementDisplay(outputset);
            if (this.contentCritMovParagraph != null)
            {
                this.contentCritMovParagraph.Inlines.Clear();
                // With StretchDirection.DownOnly, a diagram wider than 900 is scaled down to fit,
                // while a narrower one keeps its natural size.
                Viewbox viewbox = new Viewbox
                {
                    Width = 900.0,
                    Margin = new Thickness(5.0, 0.0, 0.0, 0.0),
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                viewbox.Child = new CriticalMovementsDiagram(cds, false)
                {
                    Outputset = outputset
                };
                // Measure and Arrange are called by hand because the viewbox is not yet in a
                // visual tree; this gives it an ActualHeight for the copy size below.
                viewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                viewbox.Arrange(new Rect(0.0, 0.0, viewbox.DesiredSize.Width, viewbox.DesiredSize.Width));
                // The copy source is twice the on-screen size, so a 900-wide viewbox gives a
                // preferred copy width of 1800.
                this.contentCritMovParagraph.Inlines.Add(new BitmappableInlineUIContainer(viewbox)
                {
                    PreferredCopySourceWidth = viewbox.Width * 2.0,
                    PreferredCopySourceHeight = viewbox.ActualHeight * 2.0
                });
            }

            // The legend switch always comes from the standard settings, even when a template
            // fragment controls the footnotes.
            if (UserSettingsManager.StandardReportSettings.FirstOrDefault((StandardReportSetting s) => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault((StandardReportFragmentSetting s) => s.ReportFragmentID == 11302).LegendVisible)
            {
                CriticalMovementsHelper.PopulateLegendTable(this.CriticalMovementsDiagramLegend);
            }
            else
            {
                // Removing both columns and row groups leaves the legend table empty, which hides
                // any legend from an earlier build.
                this.CriticalMovementsDiagramLegend.Columns.Clear();
                this.CriticalMovementsDiagramLegend.RowGroups.Clear();
            }
        }

        private void generateReportDescription(Outputset outputset)
        {
            // Rows are cleared before the null check, so a null outputset leaves an empty message
            // group.
            this.rowgroupDiagnosticMessages.Rows.Clear();
            if (outputset == null)
            {
                return;
            }

            ReportCommon.AddAWSCAndUnsettledResultNote(outputset, this.rowgroupDiagnosticMessages);
        }
    }
}
