/*
 * Copies vehicle and/or pedestrian volume data from one chosen source, either a site or a site
 * volume bin, into the target Site, the target SiteVolumeBin, or both when both are set.
 * SiteVolumeBinPropertyChanged picks the project source option, and SourceProjectPropertyChanged
 * fills the two combo lists from the chosen project and preselects their first entries.
 * commandOk_Executed reads the selected combo item and radio button and dispatches to one of eight
 * copy routines, one per source kind, target kind and vehicle or pedestrian data.
 * CheckUnitTimesMatch runs again after each selection, check box or source-type change to show or
 * hide a parameter mismatch warning.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CopyVolumeDataDialog.xaml
    /// </summary>
    public partial class CopyVolumeDataDialog : BaseImportSiteDataDialog
    {       
        /// <summary>
        /// Builds the controls declared in the XAML, such as the combo boxes, radio buttons, check
        /// boxes and txtErrorMessage, which the copy and warning methods below read directly.
        /// </summary>
        public CopyVolumeDataDialog()
        {
            InitializeComponent();
        }        

        /// <summary>
        /// Registers the target bin with no default, so it starts as null; each change runs
        /// SiteVolumeBinPropertyChanged on the owning dialog, which chooses where source data is
        /// drawn from.
        /// </summary>
        public static readonly DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register(nameof(SiteVolumeBin), typeof(SiteVolumeBin), typeof(CopyVolumeDataDialog), new PropertyMetadata((s, e) => (s as CopyVolumeDataDialog).SiteVolumeBinPropertyChanged(e)));

        /// <summary>
        /// Target volume bin to copy into. It may be set alongside Site, in which case
        /// commandOk_Executed writes the same source data to both; when null, only Site receives
        /// data.
        /// </summary>
        public SiteVolumeBin SiteVolumeBin
        {
            get { return (SiteVolumeBin)GetValue(SiteVolumeBinProperty); }
            set { SetValue(SiteVolumeBinProperty, value); }
        }

        /// <summary>
        /// Source type used by CheckUnitTimesMatch: 0, the default, compares against the selected
        /// site, 1 against the selected volume bin, and any other value leaves the warning
        /// untouched. Each change re-runs that check.
        /// </summary>
        public static readonly DependencyProperty TypeSourceOptionsProperty = DependencyProperty.Register(nameof(TypeSourceOptions), typeof(int), typeof(CopyVolumeDataDialog), new PropertyMetadata(0, (s, e) => (s as CopyVolumeDataDialog).TypeSourceOptionsPropertyChanged(e)));

        public int TypeSourceOptions
        {
            get { return (int)GetValue(TypeSourceOptionsProperty); }
            set { SetValue(TypeSourceOptionsProperty, value); }
        }

        /// <summary>
        /// Candidate source bins for comboboxVolumes, set by SourceProjectPropertyChanged; null
        /// before a source project is known and whenever it is cleared.
        /// </summary>
        public static readonly DependencyProperty SourceVolumesProperty = DependencyProperty.Register(nameof(SourceVolumes), typeof(IEnumerable<SiteVolumeBin>), typeof(CopyVolumeDataDialog), new PropertyMetadata(null));

        public IEnumerable<SiteVolumeBin> SourceVolumes
        {
            get { return (IEnumerable<SiteVolumeBin>)GetValue(SourceVolumesProperty); }
            set { SetValue(SourceVolumesProperty, value); }
        }

        /// <summary>
        /// Counts every site in the target site's project plus every bin across its bin folders, so
        /// Site must be set. For example, 3 sites and two folders holding 2 and 1 bins give 6.
        /// </summary>
        protected override int SiteCount() => Site.Project.AllSites.Count() + Site.Project.SiteVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).Count();

        /// <summary>
        /// Option 1 takes the project owning the target bin's folder and any other option takes the
        /// target site's project; the null-conditional chain yields null rather than throwing when
        /// the bin, its folder or the site is missing.
        /// </summary>
        protected override Project GetSourceProject() => ProjectSourceOptions == 1 ? SiteVolumeBin?.VolumeBinFolder?.Project : Site?.Project;

        /// <summary>
        /// Chooses the project source when a target bin is assigned. If the bin's project holds
        /// more than one site or bin in total, the option goes to 0; if it holds just one item,
        /// option 1 is chosen.
        /// </summary>
        protected virtual void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Nothing is chosen when no bin is set or its folder has no project.
            if (SiteVolumeBin?.VolumeBinFolder.Project == null) return;

            try
            {
                // Raised while the option and project below are being set, and cleared in the
                // finally block even if one of those setters throws.
                _isInitialisingProjectSource = true;

                // Sums the bins in the sorted bin folders and the sites in the site folders of the
                // bin's own project. For example, one bin and no sites give 1 and take option 1,
                // while two bins and one site give 3 and take option 0.
                if (SiteVolumeBin.VolumeBinFolder.Project.SortedSiteVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).Count() + SiteVolumeBin.VolumeBinFolder.Project.SiteFolders.SelectMany(f => f.Sites).Count() > 1)
                {
                    // When the option is already 0, reassigning 0 would not alter it, so the bin's
                    // project is written straight into SourceProject instead.
                    if (ProjectSourceOptions != 0) ProjectSourceOptions = 0;
                    else SourceProject = SiteVolumeBin.VolumeBinFolder.Project;
                }
                else
                    ProjectSourceOptions = 1;
            }
            finally
            {
                _isInitialisingProjectSource = false;
            }
        }

        /// <summary>
        /// A switch between site and bin sources needs the mismatch warning recomputed against the
        /// other combo's selection.
        /// </summary>
        protected virtual void TypeSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e) => CheckUnitTimesMatch();

        /// <summary>
        /// Rebuilds the candidate lists whenever the source project changes and preselects the
        /// first candidate in each combo.
        /// </summary>
        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Both lists are cleared first, so a null project leaves them null and the method
            // returns before touching the combos.
            SourceSites = null;
            SourceVolumes = null;

            if (SourceProject == null) return;

            // When the source project is the target's own project, the target site and bin are
            // filtered out so neither can be copied onto itself; a different project offers all
            // its input-compatible sites and bins.
            if (Site?.Project == SourceProject || SiteVolumeBin?.VolumeBinFolder.Project == SourceProject)
            {
                // Where is lazy, so the filter runs each time the list is enumerated and compares
                // against the Site value at that moment.
                SourceSites = SourceProject.SortedInputCompatibleSites.Where(s => s != Site);
                SourceVolumes = SourceProject.SortedInputCompatibleSiteVolumeBins.Where(b => b != SiteVolumeBin);
            }
            else
            {
                SourceSites = SourceProject.SortedInputCompatibleSites;
                SourceVolumes = SourceProject.SortedInputCompatibleSiteVolumeBins;
            }

            // Index 0 picks the first candidate; -1 clears the selection when a list is empty, so
            // commandOk_Executed then finds no source of that kind.
            comboboxSites.SelectedIndex = SourceSites.Any() ? 0 : -1;
            comboboxVolumes.SelectedIndex = SourceVolumes.Any() ? 0 : -1;
        }

        /// <summary>
        /// Copies vehicle volumes from a site into the target Site. Origin-destination pairs are
        /// matched by origin and destination, and within a pair, movement classes by MC_class;
        /// target pairs or classes without a match keep their values.
        /// </summary>
        private void CopyVehVolumes(Site sourceSite)
        {
            // An unset radio button counts as unchecked, so only Volume is copied unless 'all
            // data' is selected; peak flow factor, occupancy, flow scale and growth rate follow
            // only when it is.
            bool copyAllData = radioVehVolumeAllData.IsChecked ?? false;

            // set main site parameters
            Site.Unittimeforvolumes = sourceSite.Unittimeforvolumes;
            // These site-level parameters are overwritten even if no movement below finds a match.
            Site.Peakflowperiod = sourceSite.Peakflowperiod;
            Site.Volume_data_method = sourceSite.Volume_data_method;

            // targetMovOD holds the source site's pairs, materialised once so every lookup in the
            // loop scans the same list.
            var targetMovOD = sourceSite.SortedExistingMovVehODs.ToList();
            // Each existing target pair takes the first source pair with equal Origin and
            // Destination.
            foreach (var targetMovOD_curr in Site.SortedExistingMovVehODs)
            {
                var sourceMovOD = targetMovOD.FirstOrDefault(i => i.Origin == targetMovOD_curr.Origin && i.Destination == targetMovOD_curr.Destination);

                if (sourceMovOD != null)
                {
                    // Only target classes that exist and whose movement class is included are
                    // written; the source side applies the same two conditions, so a class missing
                    // or excluded on either side is skipped.
                    foreach (var targetMovODMC in targetMovOD_curr.CurrentVersionMovementVehicleODMCs.Where(i => i.Exists && i.Movement_class.Is_included))
                    {
                        var sourceMovODMC = sourceMovOD.CurrentVersionMovementVehicleODMCs.FirstOrDefault(i => i.Exists && i.MC_class == targetMovODMC.MC_class && i.Movement_class.Is_included);
                        if (sourceMovODMC != null)
                        {
                            targetMovODMC.Volume = sourceMovODMC.Volume;
                            if (copyAllData)
                            {
                                targetMovODMC.Peak_flow_factor = sourceMovODMC.Peak_flow_factor;
                                targetMovODMC.Occupancy = sourceMovODMC.Occupancy;
                                targetMovODMC.Flow_scale = sourceMovODMC.Flow_scale;
                                targetMovODMC.Growth_rate = sourceMovODMC.Growth_rate;
                            }
                        }
                    }

                    // Total volume is recalculated only for matched pairs, after all their classes
                    // have been written.
                    targetMovOD_curr.CalculateTotalVolume();
                }
            }
        }

        /// <summary>
        /// Copies vehicle volumes from a volume bin into the target Site, with the same pair
        /// matching as the site overload. The bin also supplies HoursPerYear, which goes into the
        /// site's model settings.
        /// </summary>
        private void CopyVehVolumes(SiteVolumeBin sourceSiteVolumeBin)
        {
            bool copyAllData = radioVehVolumeAllData.IsChecked ?? false;

            // set main site parameters
            Site.Unittimeforvolumes = sourceSiteVolumeBin.UnitTimeForVolumes;
            Site.Peakflowperiod = sourceSiteVolumeBin.PeakFlowPeriod;
            Site.Volume_data_method = sourceSiteVolumeBin.VolumeDataMethod;

            Site.ModelSetting.Hours_per_year = sourceSiteVolumeBin.HoursPerYear;

            var targetMovOD = sourceSiteVolumeBin.SortedExistingMovVehODs.ToList();
            foreach (var targetMovOD_curr in Site.SortedExistingMovVehODs)
            {
                var sourceMovOD = targetMovOD.FirstOrDefault(i => i.Origin == targetMovOD_curr.Origin && i.Destination == targetMovOD_curr.Destination);
                if (sourceMovOD != null)
                {
                    foreach (var targetMovODMC in targetMovOD_curr.CurrentVersionMovementVehicleODMCs.Where(i => i.Exists && i.Movement_class.Is_included))
                    {
                        // Bin classes are matched by MCClass alone, with no existence or inclusion
                        // test on the source side; the target side is still filtered.
                        var sourceMovODMC = sourceMovOD.ExistingMovVehODMCs.FirstOrDefault(i => i.MCClass == targetMovODMC.MC_class);
                        if (sourceMovODMC != null)
                        {
                            targetMovODMC.Volume = sourceMovODMC.Volume;
                            if (copyAllData)
                            {
                                targetMovODMC.Peak_flow_factor = sourceMovODMC.PeakFlowFactor;
                                targetMovODMC.Occupancy = sourceMovODMC.Occupancy;
                                targetMovODMC.Flow_scale = sourceMovODMC.FlowScale;
                                targetMovODMC.Growth_rate = sourceMovODMC.GrowthRate;
                            }
                        }
                    }

                    // Recalculated per matched pair so the pair's total reflects the class volumes
                    // just copied.
                    targetMovOD_curr.CalculateTotalVolume();
                }
            }
        }

        /// <summary>
        /// Copies vehicle volumes from a site into the target bin. Every existing bin class is a
        /// candidate, while the source site's classes must exist and be included; hours per year is
        /// not copied here.
        /// </summary>
        private void CopyVehVolumesToBin(Site sourceSite)
        {
            bool copyAllData = radioVehVolumeAllData.IsChecked ?? false;

            // set main site parameters
            SiteVolumeBin.UnitTimeForVolumes = sourceSite.Unittimeforvolumes;
            SiteVolumeBin.PeakFlowPeriod = sourceSite.Peakflowperiod;
            SiteVolumeBin.VolumeDataMethod = sourceSite.Volume_data_method;

            var targetMovOD = sourceSite.SortedExistingMovVehODs.ToList();
            // Loops over the bin's sorted existing pairs and matches each by origin and
            // destination, as the site-target overloads do.
            foreach (var targetMovOD_curr in SiteVolumeBin.SortedExistingMovVehODs)
            {
                var sourceMovOD = targetMovOD.FirstOrDefault(i => i.Origin == targetMovOD_curr.Origin && i.Destination == targetMovOD_curr.Destination);
                if (sourceMovOD != null)
                {
                    foreach (var targetMovODMC in targetMovOD_curr.ExistingMovVehODMCs)
                    {
                        // The source class must exist, be included and carry an MC_class equal to
                        // the bin class's MCClass.
                        var sourceMovODMC = sourceMovOD.CurrentVersionMovementVehicleODMCs.FirstOrDefault(i => i.Exists && i.MC_class == targetMovODMC.MCClass && i.Movement_class.Is_included);
                        if (sourceMovODMC != null)
                        {
                            targetMovODMC.Volume = sourceMovODMC.Volume;
                            if (copyAllData)
                            {
                                targetMovODMC.PeakFlowFactor = sourceMovODMC.Peak_flow_factor;
                                targetMovODMC.Occupancy = sourceMovODMC.Occupancy;
                                targetMovODMC.FlowScale = sourceMovODMC.Flow_scale;
                                targetMovODMC.GrowthRate = sourceMovODMC.Growth_rate;
                            }
                        }
                    }

                    // Bin pair totals are recalculated after their class values change.
                    targetMovOD_curr.CalculateTotalVolume();
                }
            }
        }

        /// <summary>
        /// Copies vehicle volumes from one bin into the target bin, including HoursPerYear. Neither
        /// side filters classes; they match by MCClass only.
        /// </summary>
        private void CopyVehVolumesToBin(SiteVolumeBin sourceSiteVolumeBin)
        {
            bool copyAllData = radioVehVolumeAllData.IsChecked ?? false;

            // set main site parameters
            SiteVolumeBin.UnitTimeForVolumes = sourceSiteVolumeBin.UnitTimeForVolumes;
            SiteVolumeBin.PeakFlowPeriod = sourceSiteVolumeBin.PeakFlowPeriod;
            SiteVolumeBin.VolumeDataMethod = sourceSiteVolumeBin.VolumeDataMethod;

            // Hours per year is copied here but not in CopyVehVolumesToBin(Site).
            SiteVolumeBin.HoursPerYear = sourceSiteVolumeBin.HoursPerYear;

            var targetMovOD = sourceSiteVolumeBin.SortedExistingMovVehODs.ToList();
            foreach (var targetMovOD_curr in SiteVolumeBin.SortedExistingMovVehODs)
            {
                var sourceMovOD = targetMovOD.FirstOrDefault(i => i.Origin == targetMovOD_curr.Origin && i.Destination == targetMovOD_curr.Destination);
                if (sourceMovOD != null)
                {
                    foreach (var targetMovODMC in targetMovOD_curr.ExistingMovVehODMCs)
                    {
                        var sourceMovODMC = sourceMovOD.ExistingMovVehODMCs.FirstOrDefault(i => i.MCClass == targetMovODMC.MCClass);
                        if (sourceMovODMC != null)
                        {
                            targetMovODMC.Volume = sourceMovODMC.Volume;
                            if (copyAllData)
                            {
                                targetMovODMC.PeakFlowFactor = sourceMovODMC.PeakFlowFactor;
                                targetMovODMC.Occupancy = sourceMovODMC.Occupancy;
                                targetMovODMC.FlowScale = sourceMovODMC.FlowScale;
                                targetMovODMC.GrowthRate = sourceMovODMC.GrowthRate;
                            }
                        }
                    }

                    targetMovOD_curr.CalculateTotalVolume();
                }
            }
        }

        /// <summary>
        /// Copies pedestrian volumes from a site into the target Site leg by leg, matching legs by
        /// Orientation. Each leg handles its full crossing, its two crossing stages and its slip
        /// lane; the site-wide diagonal crossing follows after the leg loop.
        /// </summary>
        private void CopyPedVolumes(Site sourceSite)
        {
            // Pedestrian copies read their own 'all data' radio button, independent of the vehicle
            // one, with null counting as unchecked. The extra fields here are peak flow factor,
            // flow scale and growth rate, without occupancy.
            bool copyAllData = radioPedVolumeAllData.IsChecked ?? false;

            // set main site parameters
            Site.Unittimeforvolumes = sourceSite.Unittimeforvolumes;
            Site.Peakflowperiod = sourceSite.Peakflowperiod;
            // Unlike the vehicle copy from a site, this copies hours per year from the source
            // model settings, while volume data method is left alone.
            Site.ModelSetting.Hours_per_year = sourceSite.ModelSetting.Hours_per_year;

            var sourceLegs = sourceSite.SortedLegsWithPedMovs.ToList();
            foreach (Leg targetLeg in Site.SortedLegsWithPedMovs)
            {
                // First source leg with the same orientation; target legs without one keep all
                // their pedestrian values.
                var sourceLeg = sourceLegs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);
                if (sourceLeg != null)
                {
                    // Full crossing movements
                    // -----------------------

                    Movement_ped targetMovement = targetLeg.MovementPedFullCrossing;
                    Movement_ped sourceMovement = sourceLeg.MovementPedFullCrossing;
                    // The leg's main crossing volume is copied even when one side lacks a
                    // full-crossing movement.
                    targetLeg.PedMainCrossingVolume = sourceLeg.PedMainCrossingVolume;
                    if (targetMovement != null && sourceMovement != null)
                    {
                        targetMovement.Volume = sourceMovement.Volume;

                        if (copyAllData)
                        {
                            targetMovement.Peak_flow_factor = sourceMovement.Peak_flow_factor;
                            targetMovement.Flow_scale = sourceMovement.Flow_scale;
                            targetMovement.Growth_rate = sourceMovement.Growth_rate;
                        }
                    }

                    // Stage 1 and 2 movements
                    Movement_ped targetStage1Movement = targetLeg.MovementPedStage1;
                    Movement_ped targetStage2Movement = targetLeg.MovementPedStage2;
                    // A missing stage on the source falls back to the other stage. For example, a
                    // source leg with no stage 1 and a stage 2 volume of 40 gives both target
                    // stages a volume of 40; with both missing, neither target stage changes.
                    Movement_ped sourceStage1Movement = sourceLeg.MovementPedStage1 ?? sourceLeg.MovementPedStage2;
                    Movement_ped sourceStage2Movement = sourceLeg.MovementPedStage2 ?? sourceLeg.MovementPedStage1;

                    if (targetStage1Movement != null && sourceStage1Movement != null)
                    {
                        targetStage1Movement.Volume = sourceStage1Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage1Movement.Peak_flow_factor = sourceStage1Movement.Peak_flow_factor;
                            targetStage1Movement.Flow_scale = sourceStage1Movement.Flow_scale;
                            targetStage1Movement.Growth_rate = sourceStage1Movement.Growth_rate;
                        }
                    }

                    if (targetStage2Movement != null && sourceStage2Movement != null)
                    {
                        targetStage2Movement.Volume = sourceStage2Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage2Movement.Peak_flow_factor = sourceStage2Movement.Peak_flow_factor;
                            targetStage2Movement.Flow_scale = sourceStage2Movement.Flow_scale;
                            targetStage2Movement.Growth_rate = sourceStage2Movement.Growth_rate;
                        }
                    }

                    // Slip lane movement
                    targetMovement = targetLeg.MovementPedSlipLane_Existing;
                    // A target slip lane takes the source slip lane or, when the source leg has
                    // none, the first of its SortedExistingMovementPeds_ForDialog; with no source
                    // movement at all it is left unchanged.
                    if (targetMovement != null)
                    {
                        sourceMovement = sourceLeg.MovementPedSlipLane_Existing ?? sourceLeg.SortedExistingMovementPeds_ForDialog.FirstOrDefault();
                        if (sourceMovement != null)
                        {
                            targetMovement.Volume = sourceMovement.Volume;

                            if (copyAllData)
                            {
                                targetMovement.Peak_flow_factor = sourceMovement.Peak_flow_factor;
                                targetMovement.Flow_scale = sourceMovement.Flow_scale;
                                targetMovement.Growth_rate = sourceMovement.Growth_rate;
                            }
                        }
                    }
                }
            }

            // Pedestrians 'diagonal crossing' movements
            // -----------------------------------------

            if (sourceSite.IsPedDiagonalCrossing)
            {
                // The diagonal crossing is copied only when the source site reports one and both
                // sites hold the movement.
                Movement_ped targetMovementDi = Site.MovementPedDiagonalCrossing;
                Movement_ped sourceMovementDi = sourceSite.MovementPedDiagonalCrossing;

                if (targetMovementDi != null && sourceMovementDi != null)
                {
                    targetMovementDi.Volume = sourceMovementDi.Volume;

                    if (copyAllData)
                    {
                        targetMovementDi.Peak_flow_factor = sourceMovementDi.Peak_flow_factor;
                        targetMovementDi.Flow_scale = sourceMovementDi.Flow_scale;
                        targetMovementDi.Growth_rate = sourceMovementDi.Growth_rate;
                    }
                }
            }
        }

        /// <summary>
        /// Copies pedestrian volumes from a volume bin into the target Site, with the same leg
        /// matching and stage fallback as the site overload, apart from the slip lane and diagonal
        /// crossing noted below.
        /// </summary>
        private void CopyPedVolumes(SiteVolumeBin sourceVolumeBin)
        {
            bool copyAllData = radioPedVolumeAllData.IsChecked ?? false;

            // set main site parameters
            Site.Unittimeforvolumes = sourceVolumeBin.UnitTimeForVolumes;
            Site.Peakflowperiod = sourceVolumeBin.PeakFlowPeriod;
            Site.ModelSetting.Hours_per_year = sourceVolumeBin.HoursPerYear;

            // Source legs exclude the diagonal crossing, which is handled separately after the
            // loop.
            var sourceLegs = sourceVolumeBin.SortedLegsWithExistingPedsExcludeDiagonalCrossing.ToList();
            foreach (Leg targetLeg in Site.SortedLegsWithPedMovs)
            {
                var sourceLeg = sourceLegs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);
                if (sourceLeg != null)
                {
                    // Full crossing movements
                    // -----------------------

                    Movement_ped targetMovement = targetLeg.MovementPedFullCrossing;
                    targetLeg.PedMainCrossingVolume = sourceLeg.PedMainCrossingVolume;
                    SiteVolumeMovPed sourceMovement = sourceLeg.MovementPedFullCrossing;

                    if (targetMovement != null && sourceMovement != null)
                    {
                        targetMovement.Volume = sourceMovement.Volume;

                        if (copyAllData)
                        {
                            targetMovement.Peak_flow_factor = sourceMovement.Peak_flow_factor;
                            targetMovement.Flow_scale = sourceMovement.Flow_scale;
                            targetMovement.Growth_rate = sourceMovement.Growth_rate;
                        }
                    }

                    // Stage 1 and PedestrianStage 2 movements
                    Movement_ped targetStage1Movement = targetLeg.MovementPedStage1;
                    Movement_ped targetStage2Movement = targetLeg.MovementPedStage2;

                    // Each missing source stage borrows the other one, as in the site overload.
                    SiteVolumeMovPed sourceStage1Movement = sourceLeg.MovementPedStage1 ?? sourceLeg.MovementPedStage2;
                    SiteVolumeMovPed sourceStage2Movement = sourceLeg.MovementPedStage2 ?? sourceLeg.MovementPedStage1;

                    if (targetStage1Movement != null && sourceStage1Movement != null)
                    {
                        targetStage1Movement.Volume = sourceStage1Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage1Movement.Peak_flow_factor = sourceStage1Movement.Peak_flow_factor;
                            targetStage1Movement.Flow_scale = sourceStage1Movement.Flow_scale;
                            targetStage1Movement.Growth_rate = sourceStage1Movement.Growth_rate;
                        }
                    }

                    if (targetStage2Movement != null && sourceStage2Movement != null)
                    {
                        targetStage2Movement.Volume = sourceStage2Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage2Movement.Peak_flow_factor = sourceStage2Movement.Peak_flow_factor;
                            targetStage2Movement.Flow_scale = sourceStage2Movement.Flow_scale;
                            targetStage2Movement.Growth_rate = sourceStage2Movement.Growth_rate;
                        }
                    }

                    // Slip lane movement
                    targetMovement = targetLeg.MovementPedSlipLane_Existing;
                    if (targetMovement != null)
                    {
                        // A bin leg offers only its own slip lane, with no fallback to another
                        // movement.
                        sourceMovement = sourceLeg.MovementPedSlipLane;
                        if (sourceMovement != null)
                        {
                            targetMovement.Volume = sourceMovement.Volume;
                            if (copyAllData)
                            {
                                targetMovement.Peak_flow_factor = sourceMovement.Peak_flow_factor;
                                targetMovement.Flow_scale = sourceMovement.Flow_scale;
                                targetMovement.Growth_rate = sourceMovement.Growth_rate;
                            }
                        }
                    }
                }
            }

            // Pedestrians 'diagonal crossing' movements
            // -----------------------------------------

            Movement_ped targetMovementDi = Site.MovementPedDiagonalCrossing;
            // No diagonal-crossing flag is tested here; the movement is copied whenever both the
            // target site and the bin have one.
            SiteVolumeMovPed sourceMovementDi = sourceVolumeBin.MovementPedDiagonalCrossing;

            if (targetMovementDi != null && sourceMovementDi != null)
            {
                targetMovementDi.Volume = sourceMovementDi.Volume;
                if (copyAllData)
                {
                    targetMovementDi.Peak_flow_factor = sourceMovementDi.Peak_flow_factor;
                    targetMovementDi.Flow_scale = sourceMovementDi.Flow_scale;
                    targetMovementDi.Growth_rate = sourceMovementDi.Growth_rate;
                }
            }
        }

        /// <summary>
        /// Copies pedestrian volumes from a site into the target bin, writing PeakFlowFactor,
        /// FlowScale and GrowthRate on the bin side when 'all data' is chosen.
        /// </summary>
        private void CopyPedVolumesToBin(Site sourceSite)
        {
            bool copyAllData = radioPedVolumeAllData.IsChecked ?? false;

            // set main site parameters
            SiteVolumeBin.UnitTimeForVolumes = sourceSite.Unittimeforvolumes;
            SiteVolumeBin.PeakFlowPeriod = sourceSite.Peakflowperiod;
            // Hours per year goes to the bin from the site's model settings, alongside unit time
            // and peak flow period.
            SiteVolumeBin.HoursPerYear = sourceSite.ModelSetting.Hours_per_year;

            var sourceLegs = sourceSite.SortedLegsWithPedMovs.ToList();
            // OfType keeps only SiteVolumeLeg entries, so any other leg type in the sorted list is
            // skipped rather than failing the loop's cast.
            foreach (SiteVolumeLeg targetLeg in SiteVolumeBin.SortedLegsWithExistingPeds.OfType<SiteVolumeLeg>())
            {
                var sourceLeg = sourceLegs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);
                if (sourceLeg != null)
                {
                    // Full crossing movements
                    // -----------------------

                    SiteVolumeMovPed targetMovementPedFullCrossing = targetLeg.MovementPedFullCrossing;
                    Movement_ped sourceMovementPedFullCrossing = sourceLeg.MovementPedFullCrossing;

                    targetLeg.PedMainCrossingVolume = sourceLeg.PedMainCrossingVolume;
                    if (targetMovementPedFullCrossing != null && sourceMovementPedFullCrossing != null)
                    {
                        targetMovementPedFullCrossing.Volume = sourceMovementPedFullCrossing.Volume;

                        if (copyAllData)
                        {
                            targetMovementPedFullCrossing.PeakFlowFactor = sourceMovementPedFullCrossing.Peak_flow_factor;
                            targetMovementPedFullCrossing.FlowScale = sourceMovementPedFullCrossing.Flow_scale;
                            targetMovementPedFullCrossing.GrowthRate = sourceMovementPedFullCrossing.Growth_rate;
                        }
                    }

                    // Stage 1 and PedestrianStage 2 movements
                    SiteVolumeMovPed targetStage1Movement = targetLeg.MovementPedStage1;
                    SiteVolumeMovPed targetStage2Movement = targetLeg.MovementPedStage2;

                    // Same stage fallback as the other pedestrian copies.
                    Movement_ped sourceStage1Movement = sourceLeg.MovementPedStage1 ?? sourceLeg.MovementPedStage2;
                    Movement_ped sourceStage2Movement = sourceLeg.MovementPedStage2 ?? sourceLeg.MovementPedStage1;

                    if (targetStage1Movement != null && sourceStage1Movement != null)
                    {
                        targetStage1Movement.Volume = sourceStage1Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage1Movement.PeakFlowFactor = sourceStage1Movement.Peak_flow_factor;
                            targetStage1Movement.FlowScale = sourceStage1Movement.Flow_scale;
                            targetStage1Movement.GrowthRate = sourceStage1Movement.Growth_rate;
                        }
                    }

                    if (targetStage2Movement != null && sourceStage2Movement != null)
                    {
                        targetStage2Movement.Volume = sourceStage2Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage2Movement.PeakFlowFactor = sourceStage2Movement.Peak_flow_factor;
                            targetStage2Movement.FlowScale = sourceStage2Movement.Flow_scale;
                            targetStage2Movement.GrowthRate = sourceStage2Movement.Growth_rate;
                        }
                    }

                    // Slip lane movement
                    var targetMovement = targetLeg.MovementPedSlipLane;
                    if (targetMovement != null)
                    {
                        // The slip-lane source falls back to the site leg's first dialog movement,
                        // as in CopyPedVolumes(Site).
                        var sourceMovement = sourceLeg.MovementPedSlipLane_Existing ?? sourceLeg.SortedExistingMovementPeds_ForDialog.FirstOrDefault();
                        if (sourceMovement != null)
                        {
                            targetMovement.Volume = sourceMovement.Volume;
                            if (copyAllData)
                            {
                                targetMovement.PeakFlowFactor = sourceMovement.Peak_flow_factor;
                                targetMovement.FlowScale = sourceMovement.Flow_scale;
                                targetMovement.GrowthRate = sourceMovement.Growth_rate;
                            }
                        }
                    }
                }
            }


            // Pedestrians 'diagonal crossing' movements
            // -----------------------------------------

            if (sourceSite.IsPedDiagonalCrossing)
            {
                // Copied only when the source site reports a diagonal crossing and both sides hold
                // the movement.
                SiteVolumeMovPed targetMovementPedDiagonalCrossing = SiteVolumeBin.MovementPedDiagonalCrossing;
                Movement_ped sourceMovementPedDiagonalCrossing = sourceSite.MovementPedDiagonalCrossing;

                if (targetMovementPedDiagonalCrossing != null && sourceMovementPedDiagonalCrossing != null)
                {
                    targetMovementPedDiagonalCrossing.Volume = sourceMovementPedDiagonalCrossing.Volume;

                    if (copyAllData)
                    {
                        targetMovementPedDiagonalCrossing.PeakFlowFactor = sourceMovementPedDiagonalCrossing.Peak_flow_factor;
                        targetMovementPedDiagonalCrossing.FlowScale = sourceMovementPedDiagonalCrossing.Flow_scale;
                        targetMovementPedDiagonalCrossing.GrowthRate = sourceMovementPedDiagonalCrossing.Growth_rate;
                    }
                }
            }
        }

        /// <summary>
        /// Copies pedestrian volumes from one bin into the target bin, with bin fields on both
        /// sides.
        /// </summary>
        private void CopyPedVolumesToBin(SiteVolumeBin sourceVolumeBin)
        {
            bool copyAllData = radioPedVolumeAllData.IsChecked ?? false;

            // set main site parameters
            SiteVolumeBin.UnitTimeForVolumes = sourceVolumeBin.UnitTimeForVolumes;
            SiteVolumeBin.PeakFlowPeriod = sourceVolumeBin.PeakFlowPeriod;
            SiteVolumeBin.HoursPerYear = sourceVolumeBin.HoursPerYear;

            // Source legs exclude the diagonal crossing, while the target legs are
            // SortedLegsWithExistingPeds filtered to SiteVolumeLeg.
            var sourceLegs = sourceVolumeBin.SortedLegsWithExistingPedsExcludeDiagonalCrossing.ToList();
            foreach (SiteVolumeLeg targetLeg in SiteVolumeBin.SortedLegsWithExistingPeds.OfType<SiteVolumeLeg>())
            {
                var sourceLeg = sourceLegs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);

                if (sourceLeg != null)
                {
                    // Full crossing movements
                    // -----------------------

                    SiteVolumeMovPed targetMovementPedFullCrossing = targetLeg.MovementPedFullCrossing;
                    targetLeg.PedMainCrossingVolume = sourceLeg.PedMainCrossingVolume;
                    SiteVolumeMovPed sourceMovementPedFullCrossing = sourceLeg.MovementPedFullCrossing;

                    if (targetMovementPedFullCrossing != null && sourceMovementPedFullCrossing != null)
                    {
                        targetMovementPedFullCrossing.Volume = sourceMovementPedFullCrossing.Volume;

                        if (copyAllData)
                        {
                            targetMovementPedFullCrossing.PeakFlowFactor = sourceMovementPedFullCrossing.PeakFlowFactor;
                            targetMovementPedFullCrossing.FlowScale = sourceMovementPedFullCrossing.FlowScale;
                            targetMovementPedFullCrossing.GrowthRate = sourceMovementPedFullCrossing.GrowthRate;
                        }
                    }

                    // Stage 1 and PedestrianStage 2 movements
                    SiteVolumeMovPed targetStage1Movement = targetLeg.MovementPedStage1;
                    SiteVolumeMovPed targetStage2Movement = targetLeg.MovementPedStage2;

                    SiteVolumeMovPed sourceStage1Movement = sourceLeg.MovementPedStage1 ?? sourceLeg.MovementPedStage2;
                    SiteVolumeMovPed sourceStage2Movement = sourceLeg.MovementPedStage2 ?? sourceLeg.MovementPedStage1;

                    if (targetStage1Movement != null && sourceStage1Movement != null)
                    {
                        targetStage1Movement.Volume = sourceStage1Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage1Movement.PeakFlowFactor = sourceStage1Movement.PeakFlowFactor;
                            targetStage1Movement.FlowScale = sourceStage1Movement.FlowScale;
                            targetStage1Movement.GrowthRate = sourceStage1Movement.GrowthRate;
                        }
                    }

                    if (targetStage2Movement != null && sourceStage2Movement != null)
                    {
                        targetStage2Movement.Volume = sourceStage2Movement.Volume;
                        if (copyAllData)
                        {
                            targetStage2Movement.PeakFlowFactor = sourceStage2Movement.PeakFlowFactor;
                            targetStage2Movement.FlowScale = sourceStage2Movement.FlowScale;
                            targetStage2Movement.GrowthRate = sourceStage2Movement.GrowthRate;
                        }
                    }

                    // Slip lane movement
                    var targetMovement = targetLeg.MovementPedSlipLane;
                    if (targetMovement != null)
                    {
                        // No slip-lane fallback between bins.
                        var sourceMovement = sourceLeg.MovementPedSlipLane;
                        if (sourceMovement != null)
                        {
                            targetMovement.Volume = sourceMovement.Volume;
                            if (copyAllData)
                            {
                                targetMovement.PeakFlowFactor = sourceMovement.PeakFlowFactor;
                                targetMovement.FlowScale = sourceMovement.FlowScale;
                                targetMovement.GrowthRate = sourceMovement.GrowthRate;
                            }
                        }
                    }
                }
            }


            // Pedestrians 'diagonal crossing' movements
            // -----------------------------------------

            SiteVolumeMovPed targetMovementPedDiagonalCrossing = SiteVolumeBin.MovementPedDiagonalCrossing;
            // Copied whenever both bins hold a diagonal-crossing movement, with no flag test.
            SiteVolumeMovPed sourceMovementPedDiagonalCrossing = sourceVolumeBin.MovementPedDiagonalCrossing;

            if (targetMovementPedDiagonalCrossing != null && sourceMovementPedDiagonalCrossing != null)
            {
                targetMovementPedDiagonalCrossing.Volume = sourceMovementPedDiagonalCrossing.Volume;

                if (copyAllData)
                {
                    targetMovementPedDiagonalCrossing.PeakFlowFactor = sourceMovementPedDiagonalCrossing.PeakFlowFactor;
                    targetMovementPedDiagonalCrossing.FlowScale = sourceMovementPedDiagonalCrossing.FlowScale;
                    targetMovementPedDiagonalCrossing.GrowthRate = sourceMovementPedDiagonalCrossing.GrowthRate;
                }
            }
        }

        /// <summary>
        /// Runs the copy chosen in the dialog. With the site radio button true and a site selected,
        /// the source's selected scenario decides: volume type Volume copies from the site itself,
        /// type Bin copies from the VolumeBin of its first scenario bin, and any other or missing
        /// scenario copies nothing. With the button false and a bin selected, the bin is copied
        /// directly. Each branch writes to Site and then to SiteVolumeBin, whichever of them are
        /// set.
        /// </summary>
        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The as cast yields null when nothing, or something other than a Site, is selected.
            Site sourceSite = comboboxSites.SelectedItem as Site;
            // Both selections are read up front; the radio button decides which one is used.
            SiteVolumeBin sourceVolumeBin = comboboxVolumes.SelectedItem as SiteVolumeBin;

            // copy from a site
            if (sourceSite != null && radioBtnSelectionTypeSite.IsChecked == true)
            {
                // copy to site
                if (Site != null)
                {
                    // copy veh volumes if required
                    if (checkBoxVehVolume.IsChecked == true)
                    {
                        // vol Volumes only
                        if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Volume)
                            CopyVehVolumes(sourceSite);
                        // bin volumes only
                        else if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Bin)
                            CopyVehVolumes(System.Linq.Enumerable.FirstOrDefault(sourceSite.SelectedSiteScenario.SortedSiteScenarioVolumeBins).VolumeBin);
                    }

                    // copy ped volumes if required
                    if (checkBoxPedVolume.IsChecked == true)
                    {
                        // vol Volumes only
                        if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Volume)
                            CopyPedVolumes(sourceSite);
                        // bin volumes only
                        else if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Bin)
                            CopyPedVolumes(System.Linq.Enumerable.FirstOrDefault(sourceSite.SelectedSiteScenario.SortedSiteScenarioVolumeBins).VolumeBin);
                    }
                }

                // copy to site volume bin
                if (SiteVolumeBin != null)
                {
                    // copy veh volumes if required
                    if (checkBoxVehVolume.IsChecked == true)
                    {
                        // vol Volumes only
                        if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Volume)
                            CopyVehVolumesToBin(sourceSite);
                        // bin volumes only
                        else if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Bin)
                            CopyVehVolumesToBin(System.Linq.Enumerable.FirstOrDefault(sourceSite.SelectedSiteScenario.SortedSiteScenarioVolumeBins).VolumeBin);
                    }

                    // copy ped volumes if required
                    if (checkBoxPedVolume.IsChecked == true)
                    {
                        // vol Volumes only
                        if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Volume)
                            CopyPedVolumesToBin(sourceSite);
                        // bin volumes only
                        else if (sourceSite.SelectedSiteScenario?.VolumeType == enumSISiteScenarioVolumeTypes.Bin)
                            CopyPedVolumesToBin(System.Linq.Enumerable.FirstOrDefault(sourceSite.SelectedSiteScenario.SortedSiteScenarioVolumeBins).VolumeBin);
                    }
                }
            }

            // copy from a site volume bin
            else if (sourceVolumeBin != null && radioBtnSelectionTypeSite.IsChecked == false)
            {
                // copy to site
                if (Site != null)
                {
                    // Vehicle and pedestrian data are independent: each check box that is true
                    // runs its own copy, and a false or null box skips it.
                    if (checkBoxVehVolume.IsChecked == true)
                        CopyVehVolumes(sourceVolumeBin);

                    if (checkBoxPedVolume.IsChecked == true)
                        CopyPedVolumes(sourceVolumeBin);
                }

                // copy to site volume bin
                if (SiteVolumeBin != null)
                {
                    // The same bin source is then written to the target bin, so with both targets
                    // set they receive identical data.
                    if (checkBoxVehVolume.IsChecked == true)
                        CopyVehVolumesToBin(sourceVolumeBin);

                    if (checkBoxPedVolume.IsChecked == true)
                        CopyPedVolumesToBin(sourceVolumeBin);
                }
            }

            // The dialog closes with a true result even when no branch ran, for example when the
            // chosen combo has no selection.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Changing the source bin re-runs the parameter check.
        /// </summary>
        private void comboboxVolumes_SelectionChanged(object sender, SelectionChangedEventArgs e) => CheckUnitTimesMatch();

        /// <summary>
        /// Compares unit time for volumes and peak flow period between the selected source and the
        /// target, the target being SiteVolumeBin when set and Site otherwise. TypeSourceOptions
        /// picks the source combo; with no selection the warning is hidden, and with neither target
        /// set nothing changes.
        /// </summary>
        private void CheckUnitTimesMatch()
        {
            if (TypeSourceOptions == 1)
            {
                // The null-conditional lets the check run while the combo field is still null; the
                // as cast gives null when nothing is selected.
                SiteVolumeBin sourceVolumeBin = comboboxVolumes?.SelectedItem as SiteVolumeBin;

                if (sourceVolumeBin == null)
                    txtErrorMessage.Visibility = Visibility.Hidden;
                else if (SiteVolumeBin != null)
                    SetWarningMessage(SiteVolumeBin.UnitTimeForVolumes == sourceVolumeBin.UnitTimeForVolumes, SiteVolumeBin.PeakFlowPeriod == sourceVolumeBin.PeakFlowPeriod);
                else if (Site != null)
                    SetWarningMessage(Site.Unittimeforvolumes == sourceVolumeBin.UnitTimeForVolumes, Site.Peakflowperiod == sourceVolumeBin.PeakFlowPeriod);
            }
            else if (TypeSourceOptions == 0)
            {
                // Mirrors the bin path, reading the site's own unit time and peak flow period
                // properties.
                Site sourceSite = comboboxSites?.SelectedItem as Site;

                if (sourceSite == null)
                    txtErrorMessage.Visibility = Visibility.Hidden;
                else if (SiteVolumeBin != null)
                    SetWarningMessage(SiteVolumeBin.UnitTimeForVolumes == sourceSite.Unittimeforvolumes, SiteVolumeBin.PeakFlowPeriod == sourceSite.Peakflowperiod);
                else if (Site != null)
                    SetWarningMessage(Site.Unittimeforvolumes == sourceSite.Unittimeforvolumes, Site.Peakflowperiod == sourceSite.Peakflowperiod);
            }
        }

        /// <summary>
        /// Shows or hides txtErrorMessage. The warning appears only when at least one parameter
        /// differs and the vehicle and pedestrian boxes are not both true or both false, such as
        /// exactly one of them checked.
        /// </summary>
        private void SetWarningMessage(bool doesUnitTimeMatch, bool doesPeakFlowMatch)
        {
            bool? vehVolume = checkBoxVehVolume.IsChecked;
            bool? pedVolume = checkBoxPedVolume.IsChecked;

            // Matching parameters hide the message whatever the check boxes say.
            if (doesUnitTimeMatch && doesPeakFlowMatch)
                txtErrorMessage.Visibility = Visibility.Hidden;

            else if ((vehVolume == true && pedVolume == true) || (vehVolume == false && pedVolume == false))
                txtErrorMessage.Visibility = Visibility.Hidden;

            else
            {
                bool selectSites = radioBtnSelectionTypeSite.IsChecked == true;
                // True when both parameters differ; it adds the joining ' and ' and switches the
                // sentence to plural.
                bool bothMismatch = !doesUnitTimeMatch && !doesPeakFlowMatch;
                // A site target reads 'Sites' for a site source and 'Site and Bin' for a bin
                // source; a bin target reads 'Site and Bin' for a site source and 'Bins' for a bin
                // source.
                var level = SiteVolumeBin == null ? (selectSites ? "Sites" : "Site and Bin") : (selectSites ? "Site and Bin" : "Bins");

                // For example, only unit time differing with a site target and site source gives
                // 'Unit Time for Volumes parameter does not match between Sites.'; both differing
                // with a bin target and bin source gives 'Unit Time for Volumes and Peak Flow
                // (Analysis) Period parameters do not match between Bins.'
                txtErrorMessage.Text =
                    $"{(doesUnitTimeMatch ? "" : "Unit Time for Volumes")}" +
                    $"{(bothMismatch ? " and " : "")}" +
                    $"{(doesPeakFlowMatch ? "" : "Peak Flow (Analysis) Period")}" +
                    $" parameter{(bothMismatch ? "s do" : " does")} not match between {level}.";

                txtErrorMessage.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggling either data box can show or hide the warning, since SetWarningMessage depends
        /// on which boxes are checked.
        /// </summary>
        private void checkBoxPedVolume_Click(object sender, RoutedEventArgs e) => CheckUnitTimesMatch();

        private void checkBoxVehVolume_Click(object sender, RoutedEventArgs e) => CheckUnitTimesMatch();

        /// <summary>
        /// The source-type radio button changes the warning's wording, while the combo compared
        /// still follows TypeSourceOptions.
        /// </summary>
        private void radioBtnSelectionType_Click(object sender, RoutedEventArgs e) => CheckUnitTimesMatch();
    }
}
