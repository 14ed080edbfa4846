/*
 * Builds a report fragment for one network site's origin-destination arrival flows: a scaled site
 * diagram, an optional movement table and an optional arrival capacity constraint note.
 * CreateDocumentContent rebuilds all of it. It runs whenever the user report template fragment
 * changes, and also on volume display option changes while an assign scheme is set, because the
 * handler is hooked only then. Each rebuild disposes the previous diagram before creating a new
 * one. Table and note visibility come from the standard report settings unless a user template
 * fragment overrides them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteODArrivalFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        /// <summary>
        /// Holds the diagram from the latest rebuild, exposed through SiteDisplay; it is null
        /// before the first rebuild and after disposal.
        /// </summary>
        private SiteDisplay2 flowDisplay;

        public AssignNetworkSiteODArrivalFlowsFlowDoc()
        {
            // Runs first so that resources declared in the XAML exist before the lookups below;
            // any style not found is left null.
            InitializeComponent();

            //Set styles
            _styleOutputReportParagraphHeader = this.TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = this.TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = this.TryFindResource("styleBlockUnit") as Style;
        }

        /// <summary>
        /// Rebuilds everything because IsPercentage and the centre template both read the volume
        /// display options.
        /// </summary>
        private void UserSettingsManager_Options_Volume_Displays_Changed(object? sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unhooking before hooking keeps at most one subscription from this handler, so one
            // option change causes only one rebuild.
            if (args.OldValue != null)
            {
                // Unhook old property changed handler
                UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
            }

            // The old diagram was built against the previous scheme, so it is discarded at once
            // rather than waiting for the next rebuild.
            DisposeSiteDisplay();

            if (AssignScheme != null)
            {
                // Hook up new property changed handler
                UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;
            }

            base.AssignSchemePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base call comes first so the rebuild reads the updated
            // UserRepTemplateReportFragment.
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        public SiteDisplay2 SiteDisplay => flowDisplay;

        /// <summary>
        /// Exceptions from Dispose are swallowed, and the finally block always clears the field, so
        /// each diagram is disposed at most once.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (flowDisplay != null)
            {
                try
                {
                    flowDisplay.Dispose();
                }
                catch { }
                finally
                {
                    flowDisplay = null;
                }
            }
        }

        protected override void CreateDocumentContent()
        {
            // Clear existing content
            paragraphContainer.Inlines.Clear();

            // Remove and clean up any site display
            DisposeSiteDisplay();

            // Returning here leaves the paragraph empty, and the table and note blocks stay as the
            // last rebuild left them.
            if (NetworkSite == null || SiteOutput == null || AssignScheme == null)
                return;

            #region "Should table be added?"

            // Get all user report template setting
            var allReportTemplateSettings = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10205);

            bool templateShowFootnotes = allReportTemplateSettings.FootnotesVisible;
            bool templateShowSummary = allReportTemplateSettings.SummaryVisible;

            // A user report template fragment overrides the standard report settings
            bool showFootnotes = UserRepTemplateReportFragment != null ? (UserRepTemplateReportFragment?.FootnotesVisible ?? false) : templateShowFootnotes;
            // A user fragment's flags win even when false: standard SummaryVisible true with a
            // fragment whose SummaryVisible is false gives showSummary false; with no fragment the
            // standard value is used.
            bool showSummary = UserRepTemplateReportFragment != null ? (UserRepTemplateReportFragment?.SummaryVisible ?? false) : templateShowSummary;
            #endregion

            #region "Create site display"

            //Reserve space for the site diagram to occupy
            flowDisplay = new SiteDisplay2()
            {
                NetworkSite = NetworkSite,
                AssignScheme = AssignScheme,
                ItemTemplate = (DataTemplate)this.TryFindResource(IsPercentage ? "ODArrivalLegTemplate_Percent" : "ODArrivalLegTemplate"),
                SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (DataTemplate)this.TryFindResource("ODArrivalCentreTemplate") : null,
                ShowIntersectionId = !NetworkSite.Site.HasRunningPedDiagonal,
                ShowSiteTypeIcon = !NetworkSite.Site.HasRunningPedDiagonal,
                Site = NetworkSite.Site
            };

            // The Viewbox scales the diagram to fit within 810 by 540, so a large site never grows
            // past that size.
            var flowDisplayViewBox = new System.Windows.Controls.Viewbox
            {
                MaxWidth = 810d,
                MaxHeight = 540d
            };

            flowDisplayViewBox.Child = flowDisplay;

            var flowDisplayContainer = new BitmappableInlineUIContainer(flowDisplayViewBox);

            paragraphContainer.Inlines.Add(flowDisplayContainer);
            #endregion

            #region "Was table content added?"

            if (showSummary)
            {
                // Insertion happens only when the section container sits directly in a
                // FlowDocument, and the Contains check stops repeated rebuilds from adding the
                // table twice.
                if (sectionContainer.Parent is FlowDocument flowDoc1
                 && flowDoc1.Blocks.Contains(sectionTable) == false)
                {
                    // Flow document exists but table not in it, so add it
                    flowDoc1.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionTable);
                }

                //Populate the table with movement data
                ReportCommon.PopulateAllMCVolumesTable(movementTable, NetworkSite, SiteOutput, false);
            }
            else if (sectionContainer.Parent is FlowDocument flowDoc2
                && flowDoc2.Blocks.Contains(sectionTable))
            {
                //Summary should NOT be visible, so remove table
                flowDoc2.Blocks.Remove(sectionTable);
            }

            if (showFootnotes)
            {
                // The summary step runs first, so whether the table is present already reflects
                // showSummary when the note's position is chosen here.
                if (sectionContainer.Parent is FlowDocument flowDocArCapConst
                 && flowDocArCapConst.Blocks.Contains(ArrivalCapConstNoteSection) == false)
                {
                    // Place the note after the table when it is shown, otherwise after the site display
                    var precedingBlock = flowDocArCapConst.Blocks.Contains(sectionTable)
                        ? FindName("sectionTable") as Block
                        : FindName("sectionContainer") as Block;

                    flowDocArCapConst.Blocks.InsertAfter(precedingBlock, ArrivalCapConstNoteSection);
                }
            }
            else if (sectionContainer.Parent is FlowDocument flowDocOD3
                && flowDocOD3.Blocks.Contains(ArrivalCapConstNoteSection))
            {
                //Footnotes should NOT be visible, so remove arrival cap const note
                flowDocOD3.Blocks.Remove(ArrivalCapConstNoteSection);
            }
            #endregion
        }

        /// <summary>
        /// Fills the note only when at least one site in the network has an output leg with
        /// Arrival_flow_flag equal to 1. Otherwise the note's existing inlines stay unchanged,
        /// though the brush is still applied.
        /// </summary>
        public void CreateArrivalCapacityConstraintBlueText()
        {
            if (Network?.NetworkSites == null || AssignScheme == null)
                return;

            ArrivalCapConstNotePara.Foreground = this.FindResource("brushTextBlockNote") as Brush;

            // Any stops at the first site that has a flagged leg, so later sites are not scanned.
            var containsArrivalFlowConstriants = Network.NetworkSites.Any(i => AssignScheme.GetNetworkSiteOutputset(i).Output_legs.Any(m => m.Arrival_flow_flag == 1));

            if (containsArrivalFlowConstriants && ArrivalCapConstNotePara != null)
            {
                // Clear existing content
                ArrivalCapConstNotePara.Inlines.Clear();

                //Create run for text
                Run arrivalCapConstAppliedRun = new Run((string)this.TryFindResource("movementDisplayArrivalCapacityConstraintApplied"));
                // Clearing the inlines first means repeated calls leave a single run in the note.
                ArrivalCapConstNotePara.Inlines.Add(arrivalCapConstAppliedRun);
            }
        }

        /// <summary>
        /// With a site present and the display method set to follow the entry method, the site's
        /// own data method decides; otherwise the global display method does. For example, a site
        /// entered as MovementClassAsPercentage returns true under the follow option even if the
        /// global display method differs.
        /// </summary>
        public bool IsPercentage =>
            NetworkSite?.Site != null && UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod
            ? NetworkSite.Site.Volume_data_method == enumSIVolumeDataMethods.MovementClassAsPercentage
            : UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.MovementClassAsPercentage;
    }
}
