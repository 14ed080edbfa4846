/*
 * Builds the critical movement diagram section of a site report as a flow document: a diagram
 * image, an optional legend table and optional footnotes. CreateDocumentContent is the single
 * rebuild path, and it does nothing until an output set is available. It first calls
 * populateContent, which draws the diagram and fills or empties the legend. It then either writes
 * the footnote text and diagnostic rows through generateReportDescription, or clears them. Changes
 * to the template fragment trigger a rebuild when a site is set.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

/// <summary>
/// Interaction logic for SiteCriticalMovementDiagramFlowDoc.xaml
/// </summary>
public partial class SiteCriticalMovementDiagramFlowDoc: BaseSiteOutputFlowDocument
{
    public SiteCriticalMovementDiagramFlowDoc()
    {
        InitializeComponent();
    }

    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        var oldValue = args.OldValue;
        base.SitePropertyChanged(args);
        var newValue = args.NewValue;
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.UserReportTemplateReportFragmentPropertyChanged(args);
        // The document is rebuilt only when a site is present.
        if (Site != null)
        {
            CreateDocumentContent();
        }
    }

    protected override void CreateDocumentContent()
    {
        if (Outputset == null)
            return;

        populateContent();

        // A user template fragment's flag takes priority. Otherwise the flag comes from the
        // standard settings entry that matches both IDs below.
        var footnotesVisible = UserRepTemplateReportFragment?.FootnotesVisible
            ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11302).FootnotesVisible;
        if (footnotesVisible)
        {
            runCriticalMovementComment.Text = TryFindResource("reportCriticalMovementsDiagramNote") as string;
            generateReportDescription();
        }
        else
        {
            // Removing the rows drops notes left over from an earlier build in which footnotes
            // were visible.
            rowgroupDiagnosticMessages.Rows.Clear();
            runCriticalMovementComment.Text = "";
        }
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object? sender, EventArgs e)
    {
        // Rebuilds all content so that the current flag values are read again.
        CreateDocumentContent();
    }


    private void populateContent()
    {
        var critMovDiagramData = CriticalMovementsHelper.GenerateCriticalMovementDisplay(Outputset);

        if (contentCritMovParagraph != null)
        {
            // Clearing first keeps repeated rebuilds from stacking several diagrams in the
            // paragraph.
            contentCritMovParagraph.Inlines.Clear();
            var viewbox =  new Viewbox { Width = 900, Margin = new Thickness(5, 0, 0, 0), StretchDirection = StretchDirection.DownOnly, HorizontalAlignment =  HorizontalAlignment.Left };
            viewbox.Child = new CriticalMovementsDiagram(critMovDiagramData, false) { Outputset = Outputset };
            // Measuring and arranging lay out the viewbox before it is wrapped, so ActualHeight is
            // available for the copy size. That copy size is twice the displayed size, so a width
            // of 900 gives 1800.
            viewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            viewbox.Arrange(new Rect(0, 0, viewbox.DesiredSize.Width, viewbox.DesiredSize.Width));

            contentCritMovParagraph.Inlines.Add(new BitmappableInlineUIContainer(viewbox) { PreferredCopySourceWidth = viewbox.Width * 2, PreferredCopySourceHeight = viewbox.ActualHeight * 2 });
        }

        // Uses the same fallback rule as the footnote flag.
        var legendVisible = UserRepTemplateReportFragment?.LegendVisible
            ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 113).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11302).LegendVisible;
        if (legendVisible)
            CriticalMovementsHelper.PopulateLegendTable(CriticalMovementsDiagramLegend);
        else
        {
            // Removing the columns and row groups leaves the legend table empty while it is
            // hidden.
            CriticalMovementsDiagramLegend.Columns.Clear();
            CriticalMovementsDiagramLegend.RowGroups.Clear();
        }
    }

    private void generateReportDescription()
    {
        //Clear existing text before building text again.
        rowgroupDiagnosticMessages.Rows.Clear();

        if (Outputset == null)
            return;

        // Adds note rows to the row group based on the output set.
        ReportCommon.AddAWSCAndUnsettledResultNote(Outputset, rowgroupDiagnosticMessages);
    }
}
