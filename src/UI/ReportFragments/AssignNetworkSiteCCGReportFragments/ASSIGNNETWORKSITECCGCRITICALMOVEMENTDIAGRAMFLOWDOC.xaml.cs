/*
 * Builds a report fragment that shows a critical movements diagram for a network CCG, with an
 * optional legend, note and diagnostic messages. CreateDocumentContent is the entry point. It
 * returns early unless the CCG, the assign scheme and its network output are all set. It then
 * rebuilds the diagram and legend through populateContent. The footnote flag comes from the user
 * report template fragment when one is set, otherwise from the standard report settings. That flag
 * decides whether the note and diagnostics are filled or cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGCriticalMovementDiagramFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public AssignNetworkSiteCCGCriticalMovementDiagramFlowDoc()
        {

            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            var oldValue = args.OldValue as AssignScheme;
            var newValue = args.NewValue as AssignScheme;

            base.AssignSchemePropertyChanged(args);

        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds after the base class has handled the change, so the template's footnote
            // flag is read from the new fragment.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {

            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            if (NetworkCCG == null || AssignScheme == null || AssignScheme.NetworkOutput == null)
            {
                return;
            }

            populateContent(NetworkCCG);

            bool? useCriticalFlows;
            if (UserRepTemplateReportFragment != null)
            {
                useCriticalFlows = UserRepTemplateReportFragment.FootnotesVisible;
            }
            else
            {
                // With no user template, the flag comes from the standard settings entry for this
                // report and fragment.
                useCriticalFlows = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11302)
.FootnotesVisible;
            }

            if (useCriticalFlows.Value)
            {
                runCriticalMovementComment.Text = TryFindResource("reportCriticalMovementsDiagramNote") as string;
                generateReportDescription();
            }
            else
            {
                // Clearing both the note and the diagnostic rows removes any output left by an
                // earlier build with the flag on.
                runCriticalMovementComment.Text = "";
                rowgroupDiagnosticMessages.Rows.Clear();
            }
        }


        private void populateContent(SI.Data.NetworkCCG networkCCG)
        {
            List<MovTimingInfo> movements = CriticalMovementsHelper.GenerateCriticalMovementDisplay(networkCCG, AssignScheme);

            if (contentCritMovParagraph != null)
            {
                // Inlines are cleared first so that each rebuild replaces the diagram instead of
                // appending a second copy.
                contentCritMovParagraph.Inlines.Clear();

                // With StretchDirection DownOnly, a diagram wider than 900 is scaled down to fit,
                // while a smaller one keeps its natural size.
                Viewbox criticalMovementsDisplay = new Viewbox()
                {
                    Width = 900,
                    Margin = new Thickness(5, 0, 0, 0),
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = new CriticalMovementsDiagram(movements, true)
                    {
                        Outputset = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First())
                    }
                };

                // Measuring with unbounded space gives the natural size, and arranging sets
                // ActualHeight, which is read below.
                criticalMovementsDisplay.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                criticalMovementsDisplay.Arrange(new Rect(0, 0, criticalMovementsDisplay.DesiredSize.Width, criticalMovementsDisplay.DesiredSize.Width));
                contentCritMovParagraph.Inlines.Add(new BitmappableInlineUIContainer(criticalMovementsDisplay)
                {
                    PreferredCopySourceWidth = criticalMovementsDisplay.Width * 2,
                    PreferredCopySourceHeight = criticalMovementsDisplay.ActualHeight * 2,
                });
            }

            if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11302)
.LegendVisible)
            {
                CriticalMovementsHelper.PopulateLegendTable(CriticalMovementsDiagramLegend);
            }
            else
            {
                // Clearing columns and row groups empties a legend that an earlier build with the
                // legend visible had filled.
                CriticalMovementsDiagramLegend.Columns.Clear();
               CriticalMovementsDiagramLegend.RowGroups.Clear();
            }
        }

       
        private void generateReportDescription()
        {
            if (rowgroupDiagnosticMessages == null) { return; }
            // Rows are cleared before the notes are added, so repeated builds do not stack
            // duplicate messages.
            rowgroupDiagnosticMessages.Rows.Clear();


            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG.SortedNetworkSites.First(), rowgroupDiagnosticMessages, AssignScheme);
        }
    }
}
