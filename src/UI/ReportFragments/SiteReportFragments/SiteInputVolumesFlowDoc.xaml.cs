/*
 * Builds a printable flow-document view of a site's input volumes: a diagram of leg volumes, a
 * table of movement volumes and the name of the volume data method being shown. When the Site
 * property changes, change handlers move from the old site to the new one, and for non-standard
 * scenarios also to the first volume bin of the selected scenario. Then the content is rebuilt. It
 * is rebuilt again whenever the site or that bin submits changes, or the volume display options
 * change. The diagram is a SiteDisplay2 bound to this document's Site and SiteVolumeBin, scaled
 * into at most 810 by 540 and placed in paragraphContainer.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteInputVolumesFlowDoc.xaml
    /// </summary>
    public partial class SiteInputVolumesFlowDoc : BaseSiteFlowDocument
    {
        // Fields

        private SiteDisplay2 volumeDisplay;

        // Constructor

        /// <summary>
        /// SiteInputVolumesFlowDoc constructor
        /// </summary>
        public SiteInputVolumesFlowDoc()
        {
            InitializeComponent();
        }

        // Property-changed methods
        /// <summary>
        /// When Site property is changed
        /// </summary>
        /// <param name="args"></param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Let base class do its job

            base.SitePropertyChanged(args);

            #region Unsubscribe event handlers
            // If the old value is not a Site, the cast gives null and nothing is unsubscribed.
            var oldSite = args.OldValue as SI.Data.Site;

            // Unsubscribe old handlers

            if (oldSite != null)
            {
                oldSite.ChangesSubmitted -= Site_ChangesSubmitted;

                // This repeats the condition used when subscribing, because only non-standard
                // scenarios have a volume bin handler attached.
                if (oldSite.SelectedSiteScenario != null)
                    if (oldSite.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.Standard)
                        oldSite.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.ChangesSubmitted -= Site_ChangesSubmitted;

                UserSettingsManager.Options_Volume_Display_Changed -= UserSettingsManager_Options_Volume_Displays_Changed;
            }

            // Clears the previous diagram's bindings before any new content is built.
            DisposeSiteDisplay();
            #endregion

            #region Subscribe event handlers
            // Subscribe new handlers

            if (Site != null)
            {
                Site.ChangesSubmitted += Site_ChangesSubmitted;

                if (Site.SelectedSiteScenario != null && Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.Standard)
                {
                    SiteVolumeBin = Site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin;
                    SiteVolumeBin.ChangesSubmitted += Site_ChangesSubmitted;
                }

                UserSettingsManager.Options_Volume_Display_Changed += UserSettingsManager_Options_Volume_Displays_Changed;

                // Content is built as soon as a site is assigned, without waiting for a change
                // event.
                CreateDocumentContent();
            }

            #endregion
        }

        /// <summary>
        /// Rebuilds directly on whatever thread raised the settings event.
        /// </summary>
        private void UserSettingsManager_Options_Volume_Displays_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Async version
        /// </summary>
        protected override void CreateDocumentContent_Thread()
        {
            try
            {
                // Invoke blocks until the rebuild finishes on the dispatcher's thread. Any
                // exception is swallowed, so a failed rebuild leaves the previous content in
                // place.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CreateDocumentContent()));
            }
            catch { }
        }

        /// <summary>
        /// Both site and volume bin submissions arrive here and go through the dispatcher.
        /// </summary>
        private void Site_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContent_Thread();
        }

        /// <summary>
        /// Create Document Content for Printing and PDF
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no site, the existing content is left untouched.
            if (Site == null)
                return;

            // Volume data method shown in the info table

            if (Site.SelectedSiteScenario != null)
            {
                enumSIVolumeDataMethods displayMethod;

                // When the display method follows the entry method, a standard scenario uses the
                // site's own entry method. Otherwise the user's chosen display method wins.
                if (Site.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Standard)
                {
                    displayMethod = UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod
                        ? Site.Volume_data_method
                        : UserSettingsManager.Options_VolumeDisplay.Volume_display_method;
                }
                else
                {
                    // Non-standard scenarios take the entry method from the first volume bin
                    // instead of the site.
                    displayMethod = UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod
                        ? Site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.VolumeDataMethod
                        : UserSettingsManager.Options_VolumeDisplay.Volume_display_method;
                }

                // The resource key is built from the enum's integer value, so a method whose value
                // is 2 looks up "dialogtextSettingsVolDataMethodForDisplays_2". A missing resource
                // yields null text.
                runDisplayMethod.Text = Application.Current.TryFindResource($"dialogtextSettingsVolDataMethodForDisplays_{(int)displayMethod}") as string;
            }

            // This runs even when no scenario is selected. In that case no diagram is created and
            // the paragraph is left empty.
            populateVolumesDisplay();

            // Movement volumes table

            if (movementTable != null && Site.SelectedSiteScenario != null)
            {
                // The standard helper reads the site's volumes, while the other helper reads them
                // from the scenario's volume bin.
                if (Site.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Standard)
                    ReportCommon.PopulateAllMCVolumesTable(movementTable, Site, null);
                else
                    ReportCommon.PopulateAllMCVolumesFromVolumeBinTable(movementTable, Site);
            }
        }

        /// <summary>
        /// Is the display showing percentages?
        /// </summary>
        public bool IsPercentage
        {
            get
            {
                // Uses the same decision as the display method in CreateDocumentContent, reduced
                // to a percent test. With no site or scenario it falls back to the user's display
                // method.
                if (Site != null && Site.SelectedSiteScenario != null && UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod)
                {
                    if (Site.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Standard)
                        return Site.Volume_data_method == enumSIVolumeDataMethods.Percent;

                    return Site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.Percent;
                }

                return UserSettingsManager.Options_VolumeDisplay.Volume_display_method == enumSIVolumeDataMethods.Percent;
            }
        }

        /// <summary>
        /// Clearing the bindings detaches the discarded diagram from this document's properties.
        /// The finally block nulls the field even if clearing throws.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (volumeDisplay == null)
                return;

            try
            {
                BindingOperations.ClearAllBindings(volumeDisplay);
            }
            catch { }
            finally
            {
                volumeDisplay = null;
            }
        }

        private void populateVolumesDisplay()
        {
            // Removes the old diagram from the paragraph before a replacement is built.
            paragraphContainer.Inlines.Clear();
            DisposeSiteDisplay();

            if (Site.SelectedSiteScenario != null)
            {
                if (Site.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Standard)
                {
                    // Standard scenarios pick the percent or absolute leg template from
                    // IsPercentage. The centre template appears only when pedestrians are
                    // included. The intersection id and site-type icon are hidden only when the
                    // site has a running pedestrian diagonal and pedestrians are included.
                    volumeDisplay = new SiteDisplay2
                    {
                        ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "inputVolumesAllMCLegTemplate_Percent" : "inputVolumesAllMCLegTemplate"),
                        SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (DataTemplate)TryFindResource("inputVolumesAllMCCentreTemplate") : null,
                        ShowIntersectionId = !Site.HasRunningPedDiagonal || !UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays,
                        ShowSiteTypeIcon = !Site.HasRunningPedDiagonal || !UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays,
                    };
                }
                else
                {
                    // The volume-bin variant uses its own templates and flag, and also needs the
                    // bin binding below.
                    volumeDisplay = new SiteDisplay2
                    {
                        ItemTemplate = (DataTemplate)TryFindResource(IsPercentage ? "inputVolumesAllMCSiteVolumeLegTemplate_Percent" : "inputVolumesAllMCSiteVolumeLegTemplate"),
                        SiteCentreTemplate = UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays ? (DataTemplate)TryFindResource("inputVolumesAllMCCentreVolumeBinTemplate") : null,
                        ShowIntersectionId = !Site.HasRunningPedDiagonal || !UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays,
                        ShowSiteTypeIcon = !Site.HasRunningPedDiagonal || !UserSettingsManager.Options_VolumeDisplay.IsPedIncludedForVolDisplays,
                        IsForVolumeBinSiteVolumeInputDisplay = true,
                    };

                    volumeDisplay.SetBinding(SiteDisplay2.SiteVolumeBinProperty, new Binding("SiteVolumeBin") { Source = this });
                }
            }

            // No selected scenario means no diagram, so nothing is added.
            if (volumeDisplay == null)
                return;

            // Binding rather than assigning keeps the diagram in step with later Site changes on
            // this document.
            volumeDisplay.SetBinding(SiteDisplay2.SiteProperty, new Binding("Site") { Source = this });

            // The Viewbox scales the diagram down to fit within 810 by 540. The container's copy
            // limits repeat the same bounds.
            var viewbox = new Viewbox
            {
                MaxWidth = 810,
                MaxHeight = 540,
                Child = volumeDisplay,
            };

            var container = new BitmappableInlineUIContainer(viewbox)
            {
                PreferredCopyMaxWidth = 810,
                PreferredCopyMaxHeight = 540,
            };

            paragraphContainer.Inlines.Add(container);
        }
    }
}
