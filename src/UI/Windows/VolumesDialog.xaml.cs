/*
 * Keeps one site scenario selected and, on each change, flags only that scenario for analysis. It
 * then switches the volume view between the live Site's own volumes and a cloned working site
 * filled from the scenario's first volume bin. The change handler carries the current leg and the
 * diagonal pedestrian leg selection across the switch, and rebuilds the one-entry diagonal
 * crossing list for whichever site is shown. It also sets the slide panel's pedestrian and vehicle
 * flags from the selected tab and queues panel refreshes on the dispatcher. SiteInternal and
 * IsShowLocalVolumes together record the mode: null and true for local volumes, a clone and false
 * for bin-based volumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Dialog to enter comprehensive Site volume data
    /// </summary>
    public partial class VolumesDialog : MasterSiteBasedDialog
    {
        #region Commands

        #endregion
        #region Fields


        private int previousSelectionIndex;
        private bool moved;
        private bool isProgrmaticallySet;
        private bool itemSourceChanged;

        private SiteScenario _initialScenario;

        #endregion
        #region Dependency Properties

        /// <summary>
        /// Holds a single entry, the diagonal crossing movement of the site currently shown; the
        /// handler assigns a new list on each scenario change rather than editing the bound one.
        /// </summary>
        public static readonly DependencyProperty DiagonalCrossingListProperty =
            DependencyProperty.Register("DiagonalCrossingList", typeof(List<Movement_ped>), typeof(VolumesDialog));
        public List<Movement_ped> DiagonalCrossingList
        {
            get { return (List<Movement_ped>)GetValue(DiagonalCrossingListProperty); }
            set { SetValue(DiagonalCrossingListProperty, value); }
        }

        /// <summary>
        /// Working copy cloned from the live Site and filled from a volume bin; it is null while
        /// local volumes are shown, and the handler reads it to carry the leg selection back to the
        /// live Site.
        /// </summary>
        public static readonly DependencyProperty SiteInternalProperty =
            DependencyProperty.Register("SiteInternal", typeof(Site), typeof(VolumesDialog));
        public Site SiteInternal
        {
            get { return (Site)GetValue(SiteInternalProperty); }
            private set { SetValue(SiteInternalProperty, value); }
        }

        /// <summary>
        /// True when the view edits the live Site's own volumes, false when it shows the bin-based
        /// clone in SiteInternal.
        /// </summary>
        public static readonly DependencyProperty IsShowLocalVolumesProperty =
            DependencyProperty.Register("IsShowLocalVolumes", typeof(bool), typeof(VolumesDialog));
        public bool IsShowLocalVolumes
        {
            get { return (bool)GetValue(IsShowLocalVolumesProperty); }
            private set { SetValue(IsShowLocalVolumesProperty, value); }
        }
        public static readonly DependencyProperty IsCurrentMCStandardOrUserProperty =
           DependencyProperty.Register("IsCurrentMCStandardOrUser", typeof(bool), typeof(VolumesDialog));
        public bool IsCurrentMCStandardOrUser
        {
            get { return (bool)GetValue(IsCurrentMCStandardOrUserProperty); }
            private set { SetValue(IsCurrentMCStandardOrUserProperty, value); }
        }

        /// <summary>
        /// Get the selected Site Scenario.
        /// </summary>
        public SiteScenario SelectedSiteScenario
        {
            get { return (SiteScenario)GetValue(SelectedSiteScenarioProperty); }
            set { SetValue(SelectedSiteScenarioProperty, value); }
        }

        /// <summary>
        /// Reads both the old and new scenario from the event args, because where the leg selection
        /// is taken from depends on what kind of scenario was selected before.
        /// </summary>
        private void SelectedSiteScenarioChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null selection changes nothing, so the previous flags, SiteInternal and panels
            // stay as they were.
            if (e.NewValue != null)
            {
                // Afterwards only the scenario equal to the selection has Analyse set; every other
                // scenario in the site is cleared.
                foreach (SiteScenario siteScenario in Site.SortedSiteScenarios)
                {
                    if (siteScenario == SelectedSiteScenario)
                    {
                        siteScenario.Analyse = true;
                    }
                    else
                    {
                        siteScenario.Analyse = false;
                    }
                }
                Site.NotifySelectedSiteScenarioChanged();

                if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.ConnectedFromLocalVolumes)
                {
                    if (DiagonalCrossingList != null)
                    {
                        // The old list is emptied for anything still holding it, then replaced so
                        // the property change is raised.
                        DiagonalCrossingList.Clear();
                    }
                    DiagonalCrossingList = new List<Movement_ped>();
                    DiagonalCrossingList.Add(Site.MovementPedDiagonalCrossing);

                    SiteScenario oldValue = e.OldValue as SiteScenario;

                    // The leg selection is copied back only when leaving a bin-based scenario.
                    // Coming from another local scenario, the live Site's own leg selection is
                    // already correct.
                    if (oldValue != null && oldValue.VolumeType != enumSISiteScenarioVolumeTypes.ConnectedFromLocalVolumes)
                    {
                        Site tempSite = SiteInternal;
                        if (tempSite != null)
                        {
                            // Matches by orientation because the clone's legs are different
                            // objects; if the clone's current leg faces a given way, the live
                            // Site's leg with that orientation becomes current, or null if none
                            // matches.
                            Site.CurrentLeg = Site.Legs.FirstOrDefault(o => o.Orientation == tempSite.CurrentLeg.Orientation);
                            if (tempSite.IsCurrentLegForPedDiagonal)
                            {
                                Site.CurrentLegForPed = Site.MovementPedDiagonalCrossing;
                            }
                        }
                    }

                    // Cleared only after the carry-over above, which still needs the clone.
                    SiteInternal = null;
                    IsShowLocalVolumes = true;
                    // Both local-volume flags are reset first so exactly one is turned on,
                    // depending on whether the pedestrian tab is selected.
                    volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = false;
                    volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;

                    if (tabitemPedVolumes.IsSelected)
                    {
                        volumesSlidePanel.IsPedestriansDialog = true;
                        volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = true;
                    }
                    else
                    {
                        volumesSlidePanel.IsPedestriansDialog = false;
                        volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
                    }

                    // Queued at Loaded priority, so the refresh runs after this handler returns
                    // and after higher-priority work already queued.
                    Dispatcher.BeginInvoke(new System.Action(() => { volumesSlidePanel.Refresh(); }), System.Windows.Threading.DispatcherPriority.Loaded);
                }
                else
                {
                    // Only the scenario's first bin is used; with no bins, SiteInternal and the
                    // panels are left unchanged and only the linked scenarios panel refreshes.
                    var site_temp = SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault();

                    SiteVolumeBin siteVolumeBin = site_temp == null ? null : site_temp.VolumeBin;

                    if (siteVolumeBin != null)
                    {
                        if (DiagonalCrossingList != null)
                        {
                            DiagonalCrossingList.Clear();
                        }

                        // Defaults come from the live Site but are replaced by the previous
                        // clone's values when the old scenario was bin-based. The diagonal flag
                        // can only be raised there, never cleared.
                        var currentLegOrientation = Site.CurrentLeg.Orientation;

                        bool isCurrentLegForPedDiagonal = Site.IsCurrentLegForPedDiagonal;

                        SiteScenario oldValue = e.OldValue as SiteScenario;

                        if (oldValue != null && oldValue.VolumeType != enumSISiteScenarioVolumeTypes.ConnectedFromLocalVolumes)
                        {
                            Site previousSite = SiteInternal;
                            if (previousSite != null)
                            {
                                currentLegOrientation = previousSite.CurrentLeg.Orientation;
                                if (previousSite.IsCurrentLegForPedDiagonal)
                                {
                                    isCurrentLegForPedDiagonal = true;
                                }
                            }
                        }

                        // The clone receives every volume bin in all of the project's folders,
                        // keyed by id; duplicate ids would make ToDictionary throw.
                        Site tempSite = Site.Clone(Site.Project.SiteVolumeBinFolders.SelectMany(o => o.VolumeBins).ToDictionary(b => b.SiteVolumeBin_id));

                        tempSite.Model = Site.Model;
                        // Working at the All movement class, the clone's volumes and factors are
                        // then filled from the chosen bin.
                        tempSite.CurrentMC = Movement_class.All;

                        // Populate VehicleVolumes and VehicleVolumeFactors from VolumeBin
                        Site.UpdateInternalSiteVolumesAndFactorsFromVolumeBin(tempSite, siteVolumeBin);

                        // Assigned only once fully populated, so bindings see a finished site.
                        SiteInternal = tempSite;
                        IsShowLocalVolumes = false;
                        DiagonalCrossingList = new List<Movement_ped>();
                        DiagonalCrossingList.Add(SiteInternal.MovementPedDiagonalCrossing);

                        // Restores the same leg orientation on the new clone, giving null if it
                        // has no leg facing that way.
                        SiteInternal.CurrentLeg = SiteInternal.Legs.FirstOrDefault(o => o.Orientation == currentLegOrientation);

                        if (isCurrentLegForPedDiagonal)
                        {
                            SiteInternal.CurrentLegForPed = SiteInternal.MovementPedDiagonalCrossing;
                        }

                        volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = false;
                        volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;

                        // Unlike the local branch, the vehicle case leaves IsPedestriansDialog
                        // unchanged and both local-volume flags stay false.
                        if (tabitemPedVolumes.IsSelected)
                        {
                            volumesSlidePanel.IsPedestriansDialog = true;
                            volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = false;
                        }
                        else
                        {
                            volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
                        }

                        Dispatcher.BeginInvoke(new System.Action(() => { volumesSlidePanel.Refresh(); }), System.Windows.Threading.DispatcherPriority.Loaded);
                    }

                    // Runs for every non-local selection, whether or not a bin was found.
                    Dispatcher.BeginInvoke(new System.Action(() => { linkedScenariosSlidePanel.Refresh(); }), System.Windows.Threading.DispatcherPriority.Loaded);
                }
            }
        }

        /// <summary>
        /// Registered without metadata, so its default is null and no change callback is attached.
        /// </summary>
        public static DependencyProperty SelectedSiteVolumeBinProperty = DependencyProperty.Register("SelectedSiteVolumeBin", typeof(SiteVolumeBin), typeof(VolumesDialog));
        #endregion

    }
}
