/*
 * A user control that shows one phase of a site in an advanced phasing view and keeps the owning
 * dialog's AdvancedSelection on a movement that fits the current site, phase and movement class.
 * Changes to Site or CurrentPhase run Refresh, which rebuilds the AggregatePhase from the current
 * phase and redraws the phaseAdvanced view. A change to MCClass hands the new class to the leg
 * template selector and redraws. After each of these, SetSelectedMovement tries to carry the
 * previous selection over to the matching movement, and SetDefaultDialogSelection picks a first
 * existing movement when nothing fits; clicks on arrows write the clicked movement straight into
 * the dialog.
 */
namespace AlroVex.SI.UI.Controls
{
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Windows.NetworkWindows;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;

    /// <summary>
    /// Interaction logic for Advanced phasing editor
    /// </summary>
    public partial class PhaseAdvancedEditor : UserControl
    {
        /// <summary>
        /// Owning dialog, whose AdvancedSelection and MCClass are read and written here; when null,
        /// the selection logic does nothing and MCClass falls back to 0.
        /// </summary>
        private CommonControlPhasingTimingDialog dialog;

        // properties
        public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(PhaseAdvancedEditor), new PropertyMetadata((s, e) => ((PhaseAdvancedEditor)s).SiteChanged(e)));
        public static readonly DependencyProperty CurrentPhaseProperty = DependencyProperty.Register("CurrentPhase", typeof(Phase), typeof(PhaseAdvancedEditor), new PropertyMetadata((s, e) => ((PhaseAdvancedEditor)s).CurrentPhaseChanged(e)));
        /// <summary>
        /// Defaults to -1 so MCClassChanged can tell the first assignment made on Loaded (old value
        /// -1) from later class switches; SetDefaultDialogSelection ignores any value of -1 or
        /// below.
        /// </summary>
        public static readonly DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(PhaseAdvancedEditor), new PropertyMetadata(-1, (s, e) => ((PhaseAdvancedEditor)s).MCClassChanged(e)));
        public static readonly DependencyProperty SelectionProperty = DependencyProperty.Register("Selection", typeof(object), typeof(PhaseAdvancedEditor), new PropertyMetadata((s, e) => ((PhaseAdvancedEditor)s).SelectionChanged(e)));
        public static readonly DependencyProperty AggregatePhaseProperty = DependencyProperty.Register("AggregatePhase", typeof(AggregatePhase), typeof(PhaseAdvancedEditor), new PropertyMetadata((s, e) => ((PhaseAdvancedEditor)s).OnAggregatePhaseChanged(e)));

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dialog">Reference to the dialogue window</param>
        public PhaseAdvancedEditor(CommonControlPhasingTimingDialog dialog)
        {
            this.dialog = dialog;
            InitializeComponent();
        }

        /// <summary>
        /// Attach to main data
        /// </summary>
        private void phaseAdvancedEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting the class here raises MCClassChanged with old value -1, which forces a
            // default selection; without a dialog the class is 0, which MCClassChanged treats as
            // All.
            if (dialog != null) MCClass = dialog.MCClass;
            else MCClass = 0;
            // Left unhandled so the Loaded event keeps routing.
            e.Handled = false;
        }

        /// <summary>
        /// Site being displayed in advanced phasing editor
        /// </summary>
        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        private void SiteChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Phase being displayed in advanced phasing editor
        /// </summary>
        public Phase CurrentPhase
        {
            get { return (Phase)GetValue(CurrentPhaseProperty); }
            set { SetValue(CurrentPhaseProperty, value); }
        }

        private void CurrentPhaseChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
            // Only the first phase assigned (old value null) forces a default here; on later phase
            // switches Refresh keeps whatever SetSelectedMovement carried over and only falls back
            // to the default when the selection is null.
            if (e.OldValue == null)
            {
                SetDefaultDialogSelection();
            }
        }

        /// <summary>
        /// Chooses a default selection. It returns early unless the class is set, a phase and
        /// dialog exist and this control shows the first site in the phase's sorted network sites;
        /// if any link in that chain is null the comparison is against null, so it also returns
        /// unless Site is null too.
        /// </summary>
        private void SetDefaultDialogSelection()
        {
            if (MCClass <= -1) return;
            if (CurrentPhase == null) return;
            if (dialog == null) return;

            if (Site != CurrentPhase.Sequence?.NetworkCCG?.SortedNetworkSites?.First()?.Site) return;

            if (MCClass == Movement_class.All.MC_class)
            {
                if (AggregatePhase != null)
                {
                    // For the All class the first aggregate movement with Exists true is taken;
                    // when none exists FirstOrDefault writes null into the dialog.
                    dialog.AdvancedSelection = AggregatePhase.CurrentVersionPhaseMovementVehicles.FirstOrDefault(apmv => apmv.Exists);
                }
            }
            else
            {
                // For one class, movements are ordered by LocalDestinationForSorting and the first
                // is taken whose origin-destination pair is possible and existing, whose
                // class-specific record exists and whose class equals MCClass; null when none
                // matches.
                dialog.AdvancedSelection = CurrentPhase.CurrentVersionPhaseMovementVehicles.OrderBy(pmv => pmv.LocalDestinationForSorting).FirstOrDefault(pmv => (pmv.MovementVehOD?.IsPossibleAndExisting ?? false) && (pmv.MovementVehOD_MC?.Exists ?? false) && pmv.MC_class == MCClass);
            }
        }

        #region movement class
        /// <summary>
        /// Movement class i.e. All or HV
        /// </summary>
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        private void MCClassChanged(DependencyPropertyChangedEventArgs e)
        {
            // The selector resource is looked up by key and given the class, so the view draws
            // legs for that class.
            PhaseEditorLegTemplateSelector selector = (PhaseEditorLegTemplateSelector)TryFindResource("PhaseEditorAdvancedLegTemplateSelector");
            if (MCClass == 0)
            {
                selector.MC = Movement_class.All;
            }
            else
            {
                // Any value other than 0 is matched against the site's sorted movement classes;
                // SingleOrDefault gives null when no class has that number and throws if two share
                // it.
                selector.MC = phaseAdvanced.Site.SortedMovementClasses.SingleOrDefault(mc => mc.MC_class == MCClass);
            }
            // The redraw follows the selector change, and SetSelectedMovement then remaps the old
            // selection to the new class.
            phaseAdvanced.ForceRefresh(); // re-draw
            SetSelectedMovement();

            // A default is also forced on the first assignment from Loaded (old value -1), even if
            // SetSelectedMovement has just kept a selection.
            if ((dialog?.AdvancedSelection == null) || ((int)e.OldValue == -1))
            {
                SetDefaultDialogSelection();
            }
        }

        /// <summary>
        /// Carries the dialog's selection over to the equivalent movement of the current phase and
        /// class. A vehicle movement is matched by origin and destination, in the All class against
        /// the aggregate phase and otherwise against the phase's movements of class MCClass whose
        /// class OD exists; with no match the default is chosen instead. A pedestrian movement is
        /// matched by origin, type and stage number and replaces the selection only when it exists.
        /// </summary>
        private void SetSelectedMovement()
        {
            // if have a ped movement find it in advanced movements
            Phasemovement_ped phasePedMov = null;
            Phasemovement_vehicle phaseVehicMove = null;
            IPhaseMovement_Vehicle phaseMov;
            AggregatePhaseMovement_Vehicle aggPhaseVehMove = null;

            var selection = dialog?.AdvancedSelection;
            if (selection != null)
            {
                if (dialog.AdvancedSelection is IPhaseMovement_Vehicle oldPhaseMov)
                {
                    // A vehicle selection from another site, or one made before the class is set,
                    // is left as it is.
                    if ((oldPhaseMov.Phase.Sequence.Site == Site) && (MCClass >= 0))
                    {
                        phaseMov = oldPhaseMov;
                        if (MCClass == Movement_class.All.MC_class)
                        {   // if all, find old movement
                            // For example, a movement from origin 1 to destination 3 chosen under
                            // another class becomes the aggregate movement from 1 to 3;
                            // SingleOrDefault throws if two aggregate movements share that pair.
                            aggPhaseVehMove = AggregatePhase?.CurrentVersionPhaseMovementVehicles.SingleOrDefault(apmv => apmv.Movement_vehicle_origin == phaseMov.Movement_vehicle_origin && apmv.Movement_vehicle_destination == phaseMov.Movement_vehicle_destination);
                            if (aggPhaseVehMove != null)
                            {
                                dialog.AdvancedSelection = aggPhaseVehMove;
                            }
                            else
                            {
                                SetDefaultDialogSelection();
                            }
                        }
                        else
                        {
                            // if HV, find old movement if has HV too
                            phaseVehicMove = CurrentPhase?.CurrentVersionPhaseMovementVehicles.SingleOrDefault(pm => pm.Movement_vehicle_origin == phaseMov.Movement_vehicle_origin && pm.Movement_vehicle_destination == phaseMov.Movement_vehicle_destination && pm.MC_class == MCClass && pm.IsMovODMCExisting);
                            if (phaseVehicMove != null)
                            {
                                dialog.AdvancedSelection = phaseVehicMove;
                            }
                            else
                            {
                                SetDefaultDialogSelection();
                            }
                        }
                    }
                }
                else if (dialog.AdvancedSelection is Phasemovement_ped oldPhasePedMov)
                {
                    if (oldPhasePedMov.Phase.Sequence.Site == Site)
                    {
                        phasePedMov = CurrentPhase?.CurrentVersionPhaseMovementPeds.SingleOrDefault(pm => pm.Movement_ped_origin == oldPhasePedMov.Movement_ped_origin && 
                                                                                                                                                pm.Movement_ped_type == oldPhasePedMov.Movement_ped_type && 
                                                                                                                                                        pm.Movement_ped_stage_no == oldPhasePedMov.Movement_ped_stage_no); // just find an ecisting ped movement with the same origin
                        // With no existing pedestrian match the old selection stays as it was.
                        if ((phasePedMov != null) && phasePedMov.IsMovementPedExisting)
                        {
                            dialog.AdvancedSelection = phasePedMov;
                        }
                    }
                }
            }
        }

        #endregion
        #region selection

        /// <summary>
        /// Property used to reference either phase move (or whole phase not supported) or site ped loop move (or entire site entire site)
        /// </summary>
        public object Selection
        {
            get { return GetValue(SelectionProperty); }
            set { SetValue(SelectionProperty, value); }
        }

        private void SelectionChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region aggregate phase

        /// <summary>
        /// Aggregate phase being displayed in advanced phasing editor
        /// </summary>
        public AggregatePhase AggregatePhase
        {
            get { return (AggregatePhase)GetValue(AggregatePhaseProperty); }
            set { SetValue(AggregatePhaseProperty, value); }
        }

        private void OnAggregatePhaseChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        private void SelectedVehicleMovement_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void phaseAdvancedPedestrianArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The arrow's Tag carries the bound movement; each cast yields null unless the Tag is
            // that type, so only the matching branch below applies.
            Phasemovement_ped phaseMov = (sender as PedestrianArrow).Tag as Phasemovement_ped;
            AggregatePhaseMovement_Vehicle apMov = (sender as PedestrianArrow).Tag as AggregatePhaseMovement_Vehicle;
            if ((phaseMov != null) && phaseMov.IsMovementPedExisting)
            {
                dialog.AdvancedSelection = phaseMov;
            }
            if (apMov != null)
            {
                dialog.AdvancedSelection = apMov;
            }
            UpdateAdvancedControlState();
        }

        private void phaseAdvancedArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Phasemovement_vehicle phaseMov = (sender as Arrow).Tag as Phasemovement_vehicle;
            AggregatePhaseMovement_Vehicle aggPhaseMov = (sender as Arrow).Tag as AggregatePhaseMovement_Vehicle;

            // A vehicle movement is selectable only when its class-specific OD exists; a null
            // anywhere in the chain counts as not existing.
            bool? HVMovementExists = phaseMov?.MovementVehOD_MC?.Exists;
            if (HVMovementExists ?? false)
            {
                dialog.AdvancedSelection = phaseMov;
            }
            if (aggPhaseMov != null)
            {
                // An aggregate movement is taken without an existence check.
                dialog.AdvancedSelection = aggPhaseMov;
            }
            UpdateAdvancedControlState();
        }

        /// <summary>
        /// Reads the selection from the phaseAdvanced view and works out whether the selected
        /// vehicle, aggregate or pedestrian movement exists; any other selection, including null,
        /// counts as not existing.
        /// </summary>
        private void UpdateAdvancedControlState()
        {
            bool exists;

            var selection = (phaseAdvanced.Selection as Phasemovement_vehicle);
            var aggmov = (phaseAdvanced.Selection as AggregatePhaseMovement_Vehicle);
            var peddMov = (phaseAdvanced.Selection as Phasemovement_ped);
            if (selection?.MovementVehOD_MC?.Exists ?? false)
            {
                exists = true;
            }
            else if ((aggmov != null) && aggmov.MCExists)
            {
                exists = true;
            }
            else if (peddMov != null)
            {
                exists = peddMov.IsMovementPedExisting;
            }
            else
            {
                exists = false;
            }
        }

        /// <summary>
        /// Update selected site(s)
        /// </summary>
        private void Refresh()
        {
            // The old aggregate phase is detached and cleared before any new one is built; an
            // exception while detaching is swallowed so the rebuild still goes ahead.
            if (AggregatePhase != null)
            {
                // alert what we are destorying (to clear bindings etc.)
                try
                {
                    AggregatePhase.RemoveEventHandlers();
                    AggregatePhase = null;
                }
                catch {};
            }
            if ((Site != null) && (CurrentPhase != null))
            {
                // A new aggregate phase is built only while both a site and a phase are set;
                // otherwise AggregatePhase stays null, which the All-class paths check for.
                AggregatePhase = new AggregatePhase(CurrentPhase);
                SetSelectedMovement();
            }
            // SetSelectedMovement runs again after the redraw, and a selection that is still null
            // falls back to the default.
            phaseAdvanced.ForceRefresh();
            SetSelectedMovement();

            var selection = dialog?.AdvancedSelection;
            if (selection == null)
            {
                SetDefaultDialogSelection();
            }
        }
    }
}
