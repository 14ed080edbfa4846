/*
 * Builds a report fragment that shows a site's OD demand flows as a scaled SiteDisplay2 diagram
 * inside a flow-document paragraph, optionally followed by a movement volumes table. The content
 * is rebuilt when the report template fragment changes while a network is set, and when volume
 * display options change. A handler for those options is attached while a site is assigned. Only
 * one diagram is held at a time, and the old one is disposed before each rebuild. The IsPercentage
 * property decides whether legs show percentages or volumes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.Resources;
using Serilog;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Volume Flows for a Site, for display in the Flow Document.
    /// </summary>
    public partial class NetworkSiteODDemandFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Holds the diagram now in the document. It is disposed and replaced on each rebuild and
        /// exposed read-only through SiteDisplay.
        /// </summary>
        private SiteDisplay2 flowDisplay;

        public NetworkSiteODDemandFlowsFlowDoc()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds all content so that templates chosen from volume display options, such as
        /// percentage legs or the pedestrian centre, take effect.
        /// </summary>
        private void UserSettingsManager_Options_Volume_Displays_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        /// <summary>
        /// Unsubscribes when there was an old site and resubscribes when there is a new one, so the
        /// options handler follows the assigned site. The old diagram is disposed before the base
        /// class runs.
        /// </summary>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
            }
            DisposeSiteDisplay();
            if (NetworkSite != null)
            {
                UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;
            }
            base.NetworkSitePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        public SiteDisplay2 SiteDisplay => flowDisplay;

        /// <summary>
        /// Exceptions from Dispose are swallowed and the field is cleared in every case, so a
        /// failing dispose cannot block the next rebuild.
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
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            if (NetworkSite == null || NetworkSite.SiteOutputset == null)
            {
                return;
            }

            // Takes the value stored on the report template fragment, or false when there is no
            // fragment.
            bool storedSummaryVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.SummaryVisible.Value : false;

            // Reads the global standard report setting, which is used only when no template
            // fragment is set.
            bool summaryVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10201).SummaryVisible;

            // Leg template follows IsPercentage. The centre template is set only when pedestrians
            // are included, and the intersection id and type icon are hidden for sites with a
            // running pedestrian diagonal.
            flowDisplay = new SiteDisplay2
            {
                ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "ODDemandLegTemplate_Percent" : "ODDemandLegTemplate"),
                SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (DataTemplate)TryFindResource("ODDemandCentreTemplate") : null,
                ShowIntersectionId = NetworkSite.Site.HasRunningPedDiagonal ? false : true,
                ShowSiteTypeIcon = NetworkSite.Site.HasRunningPedDiagonal ? false : true,
                NetworkSite = NetworkSite,
                Site = NetworkSite.Site
            };
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            // Viewbox scales the diagram down to fit within 810 by 540. The bitmappable container
            // lets it sit inline in the paragraph.
            Viewbox viewbox = new Viewbox { MaxWidth = 810,  MaxHeight = 540,  Child = flowDisplay };
            BitmappableInlineUIContainer uiContainer = new BitmappableInlineUIContainer(viewbox);
            paragraphContainer.Inlines.Add(uiContainer);

            // The fragment's setting overrides the global one. For example, a fragment with
            // SummaryVisible false hides the table even when the global setting is true.
            summaryVisible = UserRepTemplateReportFragment != null ? storedSummaryVisible : summaryVisible;

            if (summaryVisible)
            {
                ReportCommon.PopulateAllMCVolumesTable(movementTable, NetworkSite, NetworkSite.SiteOutputset, true);
                return;
            }

            // Without a summary, rows and columns are cleared so a table from an earlier rebuild
            // does not remain.
            movementTable.RowGroups.Clear();
            movementTable.Columns.Clear();
        }

        /// <summary>
        /// Uses the site's own entry method only when the display is set to match entry and a site
        /// with Site is present. For example, a Percent site with a Volume global display gives
        /// true. Otherwise the global display method decides.
        /// </summary>
        public bool IsPercentage {
            get {
                if (NetworkSite != null)
                {
                    if (UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod)
                    {
                        if (NetworkSite.Site != null)
                        {
                            return NetworkSite.Site.Volume_data_method == AlroVex.SI.Resources.enumSIVolumeDataMethods.Percent;
                        }
                    }
                }
                return UserSettingsManager.Options_VolumeDisplay.Volume_display_method == AlroVex.SI.Resources.enumSIVolumeDataMethods.Percent;
            }
        }
    }
}
