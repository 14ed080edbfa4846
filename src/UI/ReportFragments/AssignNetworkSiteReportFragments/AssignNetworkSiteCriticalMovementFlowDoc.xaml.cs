/*
 * Builds the critical-movements section of a network site report. When the report template
 * fragment or the standard settings change, CreateDocumentContent redraws the phase timing diagram
 * and then fills or clears the notes, depending on footnote visibility. Footnote visibility comes
 * from the template fragment when one is set; otherwise it comes from the standard settings entry
 * with report ID 113 and fragment ID 11301. A change of site output option only restyles paraCrit.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteCriticalMovementFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteCriticalMovementFlowDoc()
        {
            InitializeComponent();
        }
        
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldVal = args.OldValue;
            base.AssignSchemePropertyChanged(args);
            var newVal = args.NewValue;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Runs after the base handler, so the content is rebuilt only once the base has
            // handled the change.
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            paraCrit.Style = GetSiteOutputOptionParaStyle();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            // Rebuilds the content so that a changed standard footnote setting takes effect.
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // With no SiteOutput, nothing is rebuilt or cleared, and the earlier content stays in
            // place.
            if (SiteOutput is not null)
            {
                populateContent(SiteOutput);

                // Show/hide the report notes
                bool footnotesVisible = UserRepTemplateReportFragment is not null
                    ? UserRepTemplateReportFragment.FootnotesVisible.Value
                    : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11301).FootnotesVisible;

                // Both branches set the note run and the diagnostic rows, so turning footnotes off
                // removes notes left by an earlier build.
                if (footnotesVisible)
                {
                    // TryFindResource returns null for a missing key, and the cast gives null for
                    // a value that is not a string.
                    runPhaseMovementTimingComment.Text = TryFindResource("reportCriticalMovementsPhaseMovementNote") as string;
                    generateReportDescription(SiteOutput);
                }
                else
                {
                    runPhaseMovementTimingComment.Text = "";
                    rowgroupDiagnosticMessages.Rows.Clear();
                }
            }
        }

        private void populateContent(Outputset outputset)
        {
            var criticalMovements = CriticalMovementsHelper.GenerateCriticalMovementDisplay(outputset);

            // The movement display is computed before this check, so an absent paragraph leaves
            // the document unchanged.
            if (contentPhaseTimingParagraph is null)
            {
                return;
            }

            // Clear previous results
            contentPhaseTimingParagraph.Inlines.Clear();

            // Critical movements phase timing diagram
            var viewbox = new Viewbox
            {
                Width = 900,
                Margin = new Thickness(5, 0, 0, 0),
                StretchDirection = StretchDirection.DownOnly,
                HorizontalAlignment = HorizontalAlignment.Left,
                Child = new CriticalMovementsPhaseTimingDiagram(criticalMovements, false)
                {
                    Outputset = outputset
                }
            };
            // Laying out the viewbox here, outside the visual tree, gives it a real ActualHeight.
            // Without this step, ActualHeight would be 0 when the copy size is read below.
            viewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            viewbox.Arrange(new Rect(0, 0, viewbox.DesiredSize.Width, viewbox.DesiredSize.Height));

            // The copy source is twice the laid-out size, so a width of 900 gives 1800.
            contentPhaseTimingParagraph.Inlines.Add(new BitmappableInlineUIContainer(viewbox)
            {
                PreferredCopySourceWidth = viewbox.Width * 2,
                PreferredCopySourceHeight = viewbox.ActualHeight * 2
            });
        }

        private void generateReportDescription(Outputset outputset)
        {
            // Clearing first stops repeated rebuilds from adding the same notes more than once.
            rowgroupDiagnosticMessages.Rows.Clear();

            if (outputset is not null)
            {
                ReportCommon.AddAWSCAndUnsettledResultNote(outputset, rowgroupDiagnosticMessages);
            }
        }

    }
}
