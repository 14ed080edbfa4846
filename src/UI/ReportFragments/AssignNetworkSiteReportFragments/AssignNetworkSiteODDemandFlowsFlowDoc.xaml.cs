/*
 * Builds a report fragment that shows a site diagram of origin-destination demand flows and, when
 * enabled, a table of movement volumes below it. CreateDocumentContent rebuilds everything from
 * scratch. It runs when the assign scheme changes (through the base class), when the user report
 * template fragment changes, and when the volume display options change. The flowDisplay field
 * holds the only live diagram, and it is disposed before each rebuild. IsPercentage chooses
 * between the percent and absolute leg templates.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteODDemandFlowsFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteODDemandFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Null until a rebuild succeeds, and reset to null whenever the scheme changes or content
        /// is rebuilt.
        /// </summary>
        private SiteDisplay2 flowDisplay;

        public AssignNetworkSiteODDemandFlowsFlowDoc()
        {
            InitializeComponent();
        }

        private void UserSettingsManager_Options_Volume_Displays_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// The handler is removed for an old scheme and added back only for a non-null new one, so
        /// repeated scheme changes do not stack subscriptions.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
            }
            // The diagram is tied to the old scheme, so it is dropped before the base class reacts
            // to the new one.
            DisposeSiteDisplay();
            if (AssignScheme != null)
            {
                UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;
            }
            base.AssignSchemePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        public SiteDisplay2 SiteDisplay
        {
            get { return flowDisplay; }
        }

        /// <summary>
        /// Any exception from Dispose is swallowed, and the field is still cleared, so a failed
        /// dispose is never retried.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (flowDisplay != null)
            {
                try
                {
                    flowDisplay.Dispose();
                }
                catch
                {
                }
                finally
                {
                    flowDisplay = null;
                }
            }
        }

        protected override void CreateDocumentContent()
        {
            // Clearing comes first so that the early return below leaves an empty fragment rather
            // than a stale diagram.
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            if (NetworkSite == null || SiteOutput == null || AssignScheme == null) return;

            // The standard report setting is the fallback for table visibility when no user
            // template fragment is set.
            var populateIntersectionDemandFlowsTable = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10201).SummaryVisible;

            var summaryVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.SummaryVisible.Value;

            var includePeds = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays;

            // The pedestrian centre template is used only when pedestrians are included in volume
            // displays, and the ID and icon are hidden for sites with a running pedestrian
            // diagonal.
            flowDisplay = new SiteDisplay2
            {
                ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "ODDemandLegTemplate_Percent" : "ODDemandLegTemplate"),
                SiteCentreTemplate = includePeds ? (DataTemplate)TryFindResource("ODDemandCentreTemplate") : null,
                ShowIntersectionId = !NetworkSite.Site.HasRunningPedDiagonal,
                ShowSiteTypeIcon = !NetworkSite.Site.HasRunningPedDiagonal,
                NetworkSite = NetworkSite,
                AssignScheme = AssignScheme,
                Site = NetworkSite.Site
            };

            // The Viewbox scales the diagram to fit within 810 by 540 while keeping its aspect
            // ratio.
            var container = new Viewbox
            {
                Child = flowDisplay,
                MaxWidth = 810,
                MaxHeight = 540
            };

            paragraphContainer.Inlines.Add(new BitmappableInlineUIContainer(container));

            // A template fragment overrides the standard setting; for example, a fragment with its
            // summary hidden suppresses the table even when the standard setting shows it.
            if (UserRepTemplateReportFragment != null ? summaryVisible : populateIntersectionDemandFlowsTable)
            {
                // Table
                ReportCommon.PopulateAllMCVolumesTable(movementTable, NetworkSite, SiteOutput, true);
            }
            else
            {
                // Both columns and rows are cleared so that no table from an earlier build
                // remains.
                movementTable.RowGroups.Clear();
                movementTable.Columns.Clear();
            }
        }

        public bool IsPercentage
        {
            get
            {
                var site = NetworkSite?.Site;

                // When display follows entry, the site's own entry method decides; with no site,
                // the global display method is used.
                if (site != null && UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod)
                {
                    return site.Volume_data_method == enumSIVolumeDataMethods.VolumeDataAsPercent;
                }
                return UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.VolumeDataAsPercent;
            }
        }
    }
}
