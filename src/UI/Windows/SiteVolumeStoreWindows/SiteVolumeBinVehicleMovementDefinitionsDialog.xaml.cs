/*
 * Lets the user choose which origin-to-destination vehicle movements exist for each approach of
 * the dialog's site volume bin, and shows them on a slide panel. The panel draws from a separate
 * Site object that is rebuilt from the volume bin on load, whenever a movement's Exists value
 * changes, and whenever a movement item gets focus. The flag _manuallyClicked is raised around
 * every code-driven change to the approach checkbox, so that the checkbox handlers only act on the
 * user's own ticks. Acceptance is refused unless at least two volume legs exist.
 */
#region Using Directive

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

using AlroVex.SI.UI.Windows.SlidePanels.Site;

#endregion

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    /// <summary>
    /// Interaction logic for SiteVolumeBinVehicleMovementDefinitionsDialog.xaml
    /// </summary>
    public partial class SiteVolumeBinVehicleMovementDefinitionsDialog : MasterVolumeStoreBasedDialog
    {
        #region Fields
        private StructMovVehODControlDataForPriorities[,] _movControls;
        private bool _isDialogLoaded;
        private bool _manuallyClicked;

        /// <summary>
        /// Backs SiteInternal, which stays null until UpdateInternalSite first runs.
        /// </summary>
        public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register("SiteInternal", typeof(Site), typeof(SiteVolumeBinVehicleMovementDefinitionsDialog), new UIPropertyMetadata(null));

        private bool[,] _oldMovVehODExists;
        private bool[] _oldLegIsUTurnBeforeIntersections;
        private bool[] _oldMovClassIncludeds;


        private List<Route> _routesToDelete = new();
        #endregion Fields

        #region Constructor
        public SiteVolumeBinVehicleMovementDefinitionsDialog()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Properties
        public Site SiteInternal
        {
            get => (Site)GetValue(SiteInternalProperty);
            private set => SetValue(SiteInternalProperty, value);
        }
        #endregion Properties

        #region Event-handlers

        #region Overrides
        /// <summary>
        /// Only changes to a movement's Exists value matter here; other property updates just pass
        /// to the base class.
        /// </summary>
        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {
            base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);
            if (propertyName != "Exists") return;

            // The site must be rebuilt before the refresh, or the panel would redraw the old set
            // of movements.
            UpdateInternalSite();


            movementsSlidePanel.Refresh();

        }
        /// <summary>
        /// Builds a new planned/design Site from the volume bin and the user's chosen model, then
        /// copies drive side, units and volume data method across, with all movement classes
        /// current. Each call replaces the whole object, so movements taken from an earlier Site
        /// belong to that old instance.
        /// </summary>
        private void UpdateInternalSite()
        {
            var site = new Site(enumSIIntersectionTypes.SI_PLANNED_OR_DESIGN, SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature), SiteVolumeBin, true);


            site.Driveonleft = SiteVolumeBin.DriveOnLeft;
            site.Units = SiteVolumeBin.Units;
            site.CurrentMC = Movement_class.All;
            site.Volume_data_method = SiteVolumeBin.VolumeDataMethod;
            SiteInternal = site;
        }

        private void RefreshOldDialogData()
        {
        }

        protected override bool DoValidateChanges()
        {
            return MovementsExistCheck();
        }

        /// <summary>
        /// Needs at least two existing volume legs, because a movement has to run between two
        /// approaches. With only one, the movement definitions tab gets focus, a warning is shown
        /// and false is returned, which blocks acceptance.
        /// </summary>
        private bool MovementsExistCheck()
        {
            if (SiteVolumeBin.ExistingVolumeLegs.Count() < 2)
            {
                tabitemMovementDefs.Focus();
                MessageBox.Show(string.Format(Application.Current.TryFindResource("dialogtextMovementDefinitionsNoMovsinApproachesMessage") as string), string.Format(Application.Current.TryFindResource("dialogtextNoMovDefsVolumeBinError") as string, ""), MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }
        protected override void DoAcceptChanges()
        {
            base.DoAcceptChanges();
        }
        #endregion Overrides

        /// <summary>
        /// Shift+F2 alone steps to the previous leg. F2 with no modifier, or with any other mix of
        /// modifiers, steps to the next leg.
        /// </summary>
        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.F2)
            {
                selectorLeg.MoveToPrevious();
                ResetFocusAfterUsingF2();
            }

            else if (e.Key == Key.F2)
            {
                selectorLeg.MoveToNext();
                ResetFocusAfterUsingF2();
            }
        }

        /// <summary>
        /// Puts keyboard focus back on the first movement of the newly selected leg so entry can
        /// carry on without the mouse.
        /// </summary>
        private void ResetFocusAfterUsingF2()
        {
            listbox_MovementExists.Focus();
            listbox_MovementExists.Items.MoveCurrentToFirst();
        }

        /// <summary>
        /// Only a change that replaced an earlier selection counts as an edit, so filling the combo
        /// box for the first time does not mark the dialog as edited.
        /// </summary>
        private void comboboxTurnDestination_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }
        }

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        protected override void QuickInputTarget_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        /// <summary>
        /// The flag is raised before the checkbox is set, so the approach handlers ignore it. The
        /// site must exist before UpdateCheckboxVolumeLeg reads its current leg.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _manuallyClicked = true;

            ResetFocusAfterUsingF2();

            UpdateInternalSite();

            _isDialogLoaded = true;

            UpdateCheckboxVolumeLeg();
            
            _manuallyClicked = false;
        }

        /// <summary>
        /// Finds the volume leg whose orientation matches the internal site's current leg. It ticks
        /// the approach checkbox when that leg's geometry is non-zero.
        /// </summary>
        private void UpdateCheckboxVolumeLeg()
        {
            if (SiteVolumeBin == null) return;
            if (SiteInternal == null) return;

            checkboxApproachExists.IsChecked = SiteVolumeBin.VolumeLegs.FirstOrDefault(v => v.Orientation == SiteInternal.CurrentLeg.Orientation).LegGeometry != 0;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementsSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// The same menu is placed under whichever view-displays button belongs to the active tab:
        /// ButtonViewDisplays on the movement classes tab, ButtonViewDisplays1 otherwise.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            ((sender as Button).ContextMenu).PlacementTarget = tabitemMovementClasses.IsSelected? ButtonViewDisplays : ButtonViewDisplays1;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemMovs_Click(object sender, RoutedEventArgs e)
        {
            movementsSlidePanel.IsSelected = true;
            movementsSlidePanel.zoomAndPanControl.ScaleToFit();


        }
        /// <summary>
        /// When the focused element is bound to a movement, the site is rebuilt and the matching
        /// movement is found in it by origin and destination, then selected in the panel. The
        /// checkbox update is guarded so it does not switch movements on or off.
        /// </summary>
        private void ODItem_GotFocus(object sender, RoutedEventArgs e)
        {

            var oditem = (sender as FrameworkElement).DataContext;

            _manuallyClicked = true;

            if (oditem is SiteVolumeMovVehOD mvod)
            {
                UpdateInternalSite();

                var mv = SiteInternal.SortedMovVehODs.FirstOrDefault(s => s.Origin == mvod.Origin && s.Destination == mvod.Destination);

                // A movement that does not exist has nothing to highlight, so any leg highlight is
                // cleared.
                if (!mvod.Exists)
                {
                    SiteInternal.CurrentLegItems_ForHighlight = null;
                }

                checkboxApproachExists.IsChecked = mvod.VolumeLeg.LegGeometry != 0;

                movementsSlidePanel.SelectedMovement = mv;
            }

            _manuallyClicked = false;
        }
        /// <summary>
        /// Clears the highlight and the panel selection so nothing stays marked once focus leaves a
        /// movement.
        /// </summary>
        private void ODItem_LostFocus(object sender, RoutedEventArgs e)
        {
            SiteInternal.CurrentLegItems_ForHighlight = null;
            movementsSlidePanel.SelectedMovement = null;
        }

        #endregion Event-handlers

        /// <summary>
        /// The three filters split movement classes into lists. This first one takes classes whose
        /// inclusion cannot be edited, whether or not they are user classes.
        /// </summary>
        private void cvsMovClasses_AlwaysIncluded_Filter(object sender, FilterEventArgs e)
        {
            var mc = e.Item as SiteVolumeMC;

            e.Accepted = !mc.Is_included_editable;
        }

        private void cvsMovClasses_Includable_Filter(object sender, FilterEventArgs e)
        {
            var mc = e.Item as SiteVolumeMC;

            // Only editable built-in classes; user classes go to their own list.
            e.Accepted = mc.Is_included_editable && !mc.IsUserClass;
        }
        private void cvsMovClasses_UserClass_Filter(object sender, FilterEventArgs e)
        {
            var mc = e.Item as SiteVolumeMC;

            e.Accepted = mc.IsUserClass;
        }

        /// <summary>
        /// Acts only on a user tick after load. It switches on each possible movement from this leg
        /// whose destination is an existing leg. For example, with legs N and S existing, ticking E
        /// enables E→N and E→S, and movements to non-existing legs stay off.
        /// </summary>
        private void chkBoxApproach_Checked(object sender, RoutedEventArgs e)
        {
            if (_manuallyClicked) return;

            if (_isDialogLoaded)
            {
                var leg = (sender as CheckBox).DataContext as SiteVolumeLeg;

                if (leg is not null)
                {
                    var vehods = leg.SortedPossibleVolVehODs;

                    foreach (var leg1 in SiteVolumeBin.ExistingVolumeLegs)
                        foreach (var vehod in vehods.Where(m => m.Destination == leg1.Orientation))
                            vehod.Exists = true;

                    DialogEdited = true;
                }
            }
        }

        /// <summary>
        /// Like the checked handler, code-driven changes are skipped; only a user's untick clears
        /// every visible movement from this leg.
        /// </summary>
        private void chkBoxApproach_UnChecked(object sender, RoutedEventArgs e)
        {
            if (_manuallyClicked) return;

            if (_isDialogLoaded)
            {
                var leg = (sender as CheckBox).DataContext as SiteVolumeLeg;

                if (leg is not null)
                {
                    // Unlike the checked handler, no destination filter is applied here.
                    var vehods = leg.SortedVisibleVolVehODs;

                    foreach (var leg1 in vehods)
                        leg1.Exists = false;

                    DialogEdited = true;
                }
            }
        }

        /// <summary>
        /// Keeps the internal site's current leg matched, by orientation, to the volume bin's
        /// current leg. The guarded checkbox refresh then reflects the new leg without changing any
        /// movements.
        /// </summary>
        private void selectorLeg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SiteInternal != null && SiteVolumeBin != null)
                SiteInternal.CurrentLeg = SiteInternal.Legs.FirstOrDefault(v=>v.Orientation==SiteVolumeBin.CurrentLeg.Orientation);

            _manuallyClicked = true;

            UpdateCheckboxVolumeLeg();

            _manuallyClicked = false;

        }

        /// <summary>
        /// Toggles the panel: hides it if it is visible, otherwise shows it and fits the drawing to
        /// the view.
        /// </summary>
        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            if(IsSlidePanelVisible)
            {
                movementsSlidePanel.IsSelected =  false ;
            }
            else
            { 
                movementsSlidePanel.IsSelected = true;
                movementsSlidePanel.zoomAndPanControl.ScaleToFit();
            }
        }
    }

}
