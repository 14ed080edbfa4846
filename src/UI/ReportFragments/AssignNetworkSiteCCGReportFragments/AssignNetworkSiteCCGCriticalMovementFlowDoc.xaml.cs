/*
 * Builds a report fragment that shows a critical-movement phase timing diagram for a network CCG,
 * with optional footnotes. CreateDocumentContent first checks that the CCG, the assign scheme and
 * its network output all exist. It then draws the diagram into a paragraph, and either clears the
 * footnote text and diagnostic rows or fills them. Both the diagram's output set and the
 * diagnostic notes come from the first of the CCG's sorted network sites.
 */
using Serilog;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGCriticalMovementFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public AssignNetworkSiteCCGCriticalMovementFlowDoc() => InitializeComponent();
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild runs after the base handler, so the new template fragment's footnote
            // setting is what gets read.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();
        protected override void CreateDocumentContent()
        {
            switch (true)
            {
                // If any input is missing, the method returns and whatever content is already
                // shown stays unchanged.
                case var _ when NetworkCCG == null:
                case var _ when AssignScheme == null:
                case var _ when AssignScheme.NetworkOutput == null:
                    return;
            }

            populateContent(NetworkCCG);

            switch (true)
            {
                // The template fragment's FootnotesVisible wins when it is non-null. Otherwise the
                // value falls back to the standard settings for report 113, fragment 11301.
                case var _ when !(UserRepTemplateReportFragment?.FootnotesVisible
                                  ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113)
                                                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11301).FootnotesVisible):
                    runPhaseMovementTimingComment.Text = "";
                    // Clearing the rows removes notes left over from an earlier render that had
                    // footnotes on.
                    rowgroupDiagnosticMessages.Rows.Clear();
                    break;

                default:
                    // The note text comes from a resource lookup. If the key is not found, the
                    // text becomes null.
                    runPhaseMovementTimingComment.Text = TryFindResource("reportCriticalMovementsPhaseMovementNote") as string;
                    generateReportDescription();
                    break;
            }
        }

        private void populateContent(NetworkCCG networkCCG)
        {
            var critMovement = CriticalMovementsHelper.GenerateCriticalMovementDisplay(networkCCG, AssignScheme);

            switch (true)
            {
                case var _ when contentPhaseTimingParagraph == null:
                    return;

                default:
                    // Clearing the inlines first stops repeated rebuilds from stacking several
                    // diagrams.
                    contentPhaseTimingParagraph.Inlines.Clear();
                    var phaseTimingDiagram = new Viewbox
                    {
                        Width = 900,
                        Margin = new Thickness(5, 0, 0, 0),
                        StretchDirection = StretchDirection.DownOnly,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Child = new CriticalMovementsPhaseTimingDiagram(critMovement, true)
                        {
                            Outputset = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First())
                        }
                    };
                    // The diagram is measured with unbounded space and arranged at its desired
                    // size, so ActualHeight is set before the copy size is taken. DownOnly lets
                    // the 900-wide Viewbox shrink its content but never enlarge it.
                    phaseTimingDiagram.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    phaseTimingDiagram.Arrange(new Rect(0, 0, phaseTimingDiagram.DesiredSize.Width, phaseTimingDiagram.DesiredSize.Height));
                    // The preferred copy size is twice the laid-out size; for example, a width of
                    // 900 gives 1800.
                    contentPhaseTimingParagraph.Inlines.Add(new BitmappableInlineUIContainer(phaseTimingDiagram)
                    { 
                        PreferredCopySourceWidth = phaseTimingDiagram.Width * 2,
                        PreferredCopySourceHeight = phaseTimingDiagram.ActualHeight * 2
                    });
                    break;
            }
        }

        private void generateReportDescription()
        {
            switch (true)
            {
                case var _ when rowgroupDiagnosticMessages == null:
                    return;

                default:
                    rowgroupDiagnosticMessages.Rows.Clear();
                    // The notes cover only the first sorted site, and First throws if the CCG has
                    // no sites.
                    ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG.SortedNetworkSites.First(), rowgroupDiagnosticMessages, AssignScheme);
                    break;
            }
        }
    }
}
