/*
 * Builds a report fragment that shows origin-destination arrival flows for the bound site. The
 * fragment has a SiteDisplay2 diagram in a size-capped Viewbox, an optional movement volumes table
 * and an optional note section. A change of site or of the assigned template fragment rebuilds the
 * content, and while a site is set, a volume-display settings event also triggers a rebuild. Each
 * rebuild disposes the previous diagram before it creates a new one. It then adds or removes the
 * table and note blocks in the parent FlowDocument, following the template when one is assigned
 * and the standard report settings otherwise.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteODArrivalFlowsFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteODArrivalFlowsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the diagram now shown in the paragraph; it is null before the first populate and
        /// after disposal.
        /// </summary>
        private SiteDisplay2 flowDisplay;
        public SiteDisplay2 SiteDisplay
        {
            get
            {
                return flowDisplay;
            }
        }

        protected override void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            // The handler is removed only when an old site existed and added only when a new site
            // exists, so a switch between sites leaves it attached once.
            if (args.OldValue != null)
                Classes.UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
            // When Site becomes null, PopulateReport is not called, so the old diagram is disposed
            // only here.
            DisposeSiteDisplay();
            if (Site != null)
            {
                Classes.UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;
                PopulateReport();
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Site != null) PopulateReport();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void DisposeSiteDisplay()
        {
            if (flowDisplay != null)
            {
                // Any exception from Dispose is swallowed, and the finally block still clears the
                // field so that the next populate starts from null.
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

        void UserSettingsManager_Options_Volume_Displays_Changed(object sender, System.EventArgs e)
        {
            PopulateReport();
        }

        public bool IsPercentage
        {
            get
            {
                // The global display method is used when there is no site or when the display
                // method differs from the entry method; otherwise the site's own entry method
                // decides. For example, a site entered as Percentage with a matching display
                // method gives true.
                return (Site == null || !UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod) ?
                    (UserSettingsManager.Options_VolumeDisplay.Volume_display_method == AlroVex.SI.Resources.enumSIVolumeDataMethods.Percentage) :
                    (Site.Volume_data_method == AlroVex.SI.Resources.enumSIVolumeDataMethods.Percentage);
            }
        }

        private void PopulateReport()
        {
            // The old diagram's inline is removed before disposal, so the disposed control leaves
            // the paragraph.
            paragraphContainer.Inlines.Clear();

            DisposeSiteDisplay();

            // When there is no site or no most recent output set, the paragraph stays empty and
            // the table and note blocks keep their current state.
            if (Site == null || Site.Outputset_Mostrecent == null)
                return;

            // These standard-settings flags are used only when no template fragment is assigned.
            var showNotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10205).SummaryVisible;
            var showFootnotesAndTitle = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 102).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10205).FootnotesVisible;

            var template = UserRepTemplateReportFragment;
            var templateShowNotes = template?.SummaryVisible ?? false;
            var templateShowFootnotes = template?.FootnotesVisible ?? false;

            // A leg template is picked for percentage or absolute values, and the centre template
            // is set only when pedestrians are included. The id and site type icon are hidden when
            // the site has a running pedestrian diagonal.
            flowDisplay = new SiteDisplay2
            {
                ItemTemplate = (System.Windows.DataTemplate)TryFindResource(IsPercentage ? "ODArrivalLegTemplate_Percent" : "ODArrivalLegTemplate"),
                SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (System.Windows.DataTemplate)TryFindResource("ODArrivalCentreTemplate") : null,
                ShowIntersectionId = !Site.HasRunningPedDiagonal,
                ShowSiteTypeIcon = !Site.HasRunningPedDiagonal,
                Site = Site
            };
            // Scales the diagram to fit within 810 by 540, and the copy container gets the same
            // limits for bitmap copies.
            System.Windows.Controls.Viewbox viewBox = new System.Windows.Controls.Viewbox() { MaxWidth = 810, MaxHeight = 540 };

            viewBox.Child = flowDisplay;
            BitmappableInlineUIContainer flowDisplayContainer = new BitmappableInlineUIContainer(viewBox)
            {
                PreferredCopyMaxWidth = viewBox.MaxWidth,
                PreferredCopyMaxHeight = viewBox.MaxHeight
            };
            paragraphContainer.Inlines.Add(flowDisplayContainer);

            var tableVisible = template != null ? templateShowNotes : showNotes;
            // The parent is null until the fragment sits in a FlowDocument; the table is still
            // populated then, but its block is not inserted.
            var parent = (FlowDocument)sectionContainer.Parent;

            if (tableVisible)
            {
                // The table is inserted only once, directly after the diagram section.
                if (parent != null && !parent.Blocks.Contains(sectionTable))
                    parent.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionTable);

                // Create table
                Reports.ReportCommon.PopulateAllMCVolumesTable(movementTable, Site, Site.Outputset_Mostrecent);
            }
            else
            {
                if (parent != null && parent.Blocks.Contains(sectionTable))
                    parent.Blocks.Remove(sectionTable);
            }

            var notesVisible = template != null ? templateShowFootnotes : showFootnotesAndTitle;
            parent = (FlowDocument)sectionContainer.Parent;
            if (parent == null)
                return;

            if (notesVisible)
            {
                // The note goes after the table when the table is present and after the diagram
                // section otherwise, so the order stays diagram, table, note.
                if (!parent.Blocks.Contains(ArrivalCapConstNoteSection))
                    parent.Blocks.InsertAfter(FindName(parent.Blocks.Contains(sectionTable) ? "sectionTable" : "sectionContainer") as Block, ArrivalCapConstNoteSection);
            }
            else
            {
                if (parent.Blocks.Contains(ArrivalCapConstNoteSection))
                    parent.Blocks.Remove(ArrivalCapConstNoteSection);
            }
        }

        private void PopulateReport_FromThread()
        {
            // Call on the UI thread the text population function
            try
            {
                // Dispatcher.Invoke runs PopulateReport synchronously on the UI thread, and the
                // empty catch swallows any exception from it.
                Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Action(delegate ()
                    {
                        PopulateReport();
                    }));
            }
            catch { }
        }
    }
}
