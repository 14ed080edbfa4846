/*
 * Renders a site's OD demand flows as a scaled diagram, followed by an all-movement volume table
 * when the summary is visible. Setting a site, changing the report template fragment and changing
 * the volume display options all lead to PopulateReport, which rebuilds everything from scratch.
 * The previous diagram is disposed before each rebuild, and the options subscription is moved
 * along with the site.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
public partial class SiteODDemandFlowsFlowDoc : BaseSiteOutputFlowDocument
{
private SiteDisplay2 flowDisplay;

public SiteODDemandFlowsFlowDoc()
{
InitializeComponent();
}

#region Public Properties
public SiteDisplay2 SiteDisplay { get { return flowDisplay; } }
#endregion

#region Control and Data Change Event Handlers
protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
{
base.SitePropertyChanged(args);
// Unhooking from the old site first keeps handlers from stacking up; a null new site leaves no
// subscription at all.
if (args.OldValue != null)
{
UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
}
// Runs even when the new site is null, so a cleared site leaves no diagram behind.
DisposeSiteDisplay();
if (Site != null)
{
UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;
PopulateReport();
}
}
protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
{
base.UserReportTemplateReportFragmentPropertyChanged(args);
if (Site != null)
PopulateReport();
}
private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
{
CreateDocumentContent();
}
#endregion

#region Private Methods
private void DisposeSiteDisplay()
{
if (flowDisplay != null)
{
try
{
// Disposal errors are swallowed so the field is always reset to null.
flowDisplay.Dispose();
}
catch
{ }

flowDisplay = null;
}
}
private void UserSettingsManager_Options_Volume_Displays_Changed(object sender, System.EventArgs e)
{
PopulateReport();
}
#endregion

#region Public Properties
public bool IsPercentage
{
get
{
// When display follows entry, the site's own entry method decides; otherwise the global display
// method does, and PCU selects the percentage templates.
if (Site != null && UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod) return Site.Volume_data_method == enumSIVolumeDataMethods.vmPCU;

return UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.vmPCU;
}
}
#endregion

#region Private Methods
private void PopulateReport()
{
// Clearing happens before the null checks, so an early return leaves no diagram.
paragraphContainer.Inlines.Clear();
DisposeSiteDisplay();

if (Site == null)
return;
if (Site.Outputset_Mostrecent == null)
return;

var reportFragmentSummaryVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10201).SummaryVisible;

var summaryVisible = UserRepTemplateReportFragment == null ? false : UserRepTemplateReportFragment.SummaryVisible.Value;

flowDisplay = new SiteDisplay2
{
ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "ODDemandLegTemplate_Percent" : "ODDemandLegTemplate"),
SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (DataTemplate)TryFindResource("ODDemandCentreTemplate") : null,
ShowIntersectionId = !Site.HasRunningPedDiagonal,
ShowSiteTypeIcon = !Site.HasRunningPedDiagonal,
Site = Site
};

// Scales the diagram to fit within 810 by 540, and the bitmap copy uses the same limits.
var viewbox = new Viewbox
{
Child = flowDisplay,
MaxWidth = 810,
MaxHeight = 540,
};

var uiContainer = new BitmappableInlineUIContainer(viewbox)
{
PreferredCopyMaxWidth = 810,
PreferredCopyMaxHeight = 540,
};

paragraphContainer.Inlines.Add(uiContainer);

// A template fragment's setting overrides the standard report setting, so a template with summary
// off clears the table even if the standard setting is on.
var reportFragmentVisible = UserRepTemplateReportFragment != null ? summaryVisible : reportFragmentSummaryVisible;

if (reportFragmentVisible)
{
AlroVex.SI.UI.Reports.ReportCommon.PopulateAllMCVolumesTable(movementTable, Site, Site.Outputset_Mostrecent);
}
else
{
movementTable.RowGroups.Clear();
movementTable.Columns.Clear();
}
}
private void PopulateReport_FromThread()
{
try
{
Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, delegate()
{
PopulateReport();
});
}
catch
{ }
}
#endregion
// END Methods
}
}
