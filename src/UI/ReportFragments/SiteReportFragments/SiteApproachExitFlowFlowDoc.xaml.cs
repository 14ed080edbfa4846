/*
 * Draws a site's approach and exit flow diagram into a flow-document paragraph and shows or hides
 * a note about the arrival capacity constraint. A change of site unsubscribes from volume-display
 * option events, drops the old display, sets the drive-side converter, then resubscribes and
 * rebuilds. Template changes and option changes also rebuild. A rebuild wraps a new SiteDisplay2
 * in a size-capped Viewbox and then adds or removes the note section.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

/// <summary>
///     Interaction logic for SiteApproachExitFlowFlowDoc.xaml
/// </summary>
public partial class SiteApproachExitFlowFlowDoc : BaseSiteOutputFlowDocument
{
    private SiteDisplay2 flowDisplay;


    public SiteApproachExitFlowFlowDoc()
    {
        InitializeComponent();
    }

    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        if (args.OldValue is not null)
            //Remove event handler
            UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;

        //Remove display that uses old site
        DisposeSiteDisplay();

        if (Site is not null)
        {
            ((OrientationToReverseConverter_InOutFlow)TryFindResource("OrientationToReverseConverter_DriveRule")).Invert =
                Site.Driveonleft;

            //Handle events for new site
            UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;

            //Display
            CreateDocumentContent();
        }

        base.SitePropertyChanged(args);
    }


    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.UserReportTemplateReportFragmentPropertyChanged(args);

        // Rebuilds because footnote visibility may now come from the new template fragment.
        if (Site is not null)
            CreateDocumentContent();
    }

    /// <summary>
    /// Removes bindings and sets display to null
    /// </summary>
    private void DisposeSiteDisplay()
    {
        // The finally block nulls the field whether or not clearing succeeds, so the body runs at
        // most once and any exception from clearing is swallowed.
        while (flowDisplay is not null)
            try
            {
                BindingOperations.ClearAllBindings(flowDisplay);
                break;
            }
            catch
            {
            }
            finally
            {
                flowDisplay = null;
            }
    }

    /// <summary>
    /// Recreate diagram when options are changed which may cause display of diagram to change but not site properties.
    /// </summary>
    private void UserSettingsManager_Options_Volume_Displays_Changed(object sender, EventArgs e)
    {
        CreateDocumentContent();
    }

    protected override void CreateDocumentContent()
    {
        paragraphContainer.Inlines.Clear();
        // Drops the previous display before the early return, so a site without outputs leaves no
        // diagram bound to it.
        DisposeSiteDisplay();

        //Only proceed if Output set is available. No Values and Quantities display if no Site is provided.
        if (Site?.Outputset_Mostrecent is null)
            return;

        var standardFootnotesVisible =
            UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings
                .FirstOrDefault(s => s.ReportFragmentID == 10202).FootnotesVisible;
        var templateFootnotesVisible =
            UserRepTemplateReportFragment is not null && UserRepTemplateReportFragment.FootnotesVisible.Value;

        flowDisplay =
            new SiteDisplay2 { ItemTemplate = (DataTemplate)TryFindResource("AppExitDemandLegTemplate"), IsForApproachExitDisplay = true };
        // Binds to this document's Site rather than copying it, so the display follows later Site
        // changes.
        flowDisplay.SetBinding(SiteDisplay2.SiteProperty, new Binding("Site") { Source = this });

        // Scales the diagram to fit within 810 by 540 while keeping its proportions.
        var viewbox = new Viewbox { MaxWidth = 810, MaxHeight = 540, Child = flowDisplay };

        var inlineUiContainer = new BitmappableInlineUIContainer(viewbox);

        paragraphContainer.Inlines.Add(inlineUiContainer);

        // A template fragment's setting takes precedence over the standard report setting.
        var isFootnotesVisible = UserRepTemplateReportFragment is not null ? templateFootnotesVisible : standardFootnotesVisible;

        // Display note for arrival capacity constraint
        if (isFootnotesVisible)
        {
            var sectionFlow = (FlowDocument)sectionContainer.Parent;

            // The Contains check keeps repeated rebuilds from inserting the note twice. The note
            // is placed directly after sectionContainer.
            if (sectionFlow is not null && !sectionFlow.Blocks.Contains(ArrivalCapConstNoteSection))
                sectionFlow.Blocks.InsertAfter(FindName("sectionContainer") as Block, ArrivalCapConstNoteSection);
        }
        else
        {
            var sectionFlow = (FlowDocument)sectionContainer.Parent;

            // Removal happens only when the note is present, so hiding it repeatedly is harmless.
            if (sectionFlow is not null && sectionFlow.Blocks.Contains(ArrivalCapConstNoteSection))
                sectionFlow.Blocks.Remove(ArrivalCapConstNoteSection);
        }
    }
}
