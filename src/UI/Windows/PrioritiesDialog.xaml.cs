#region Using directives

using System.Data.SqlTypes;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using AlroVex.SI.UI.Controls;
using Serilog;
using GongSolutions.Wpf.DragDrop;
using System.Windows.Automation.Peers;

#endregion

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// This dialogue sets the parameters that define priorities for a site.
    /// </summary>
    public partial class PrioritiesDialog : MasterSiteBasedDialog
    {
        public static DependencyProperty DisplaySelectionProperty = DependencyProperty.Register("DisplaySelection", typeof(object), typeof(PrioritiesDialog), new PropertyMetadata((s, e) =>
        {
            ((PrioritiesDialog)s).OnDisplaySelectionChanged(e);
        }));

        #region Constructor
        // Runs on: UI (Main) thread
        public PrioritiesDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Override events, methods and functions

        // Runs on: UI (Main) thread
        /// <summary>
        /// This is executed when the site in this instance has changed.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site is null) return;

            // Sign-controlled sites other than AWS, and segments, can select any existing
            // movement. All other sites only offer movements with non-continuous control.
            // GetNextOD and GetLastOD must use this same filter, or stepping could land on a
            // movement the initial pick would skip.
            if ((Site.IsSignControlled && !Site.IsAWS) || Site.IsSegment)
            {
                var legHasMovements = Site.Legs.FirstOrDefault(l => l.SortedExistingMovVehODs.Any());
                // Moves to the first leg that has movements only when the current leg has none. An
                // existing leg choice is kept whenever it can supply a selection.
                if (!Site.CurrentLeg.SortedExistingMovVehODs.Any() && legHasMovements is not null) Site.CurrentLeg = legHasMovements;
                // Selection is null when no leg at all has a movement, so the highlight block
                // below is skipped.
                display.Selection = Site.CurrentLeg.SortedExistingMovVehODs.FirstOrDefault();
            }
            else
            {
                var legHasControlledMovements = Site.Legs.FirstOrDefault(l => l.SortedExistingMovVehODs.Any(mvod => mvod.HasNonContinuousControl));
                // Same leg fallback as above, but it counts only movements with non-continuous
                // control.
                if (!Site.CurrentLeg.SortedExistingMovVehODs.Any(mvod => mvod.HasNonContinuousControl) && legHasControlledMovements is not null) Site.CurrentLeg = legHasControlledMovements;
                display.Selection = Site.CurrentLeg.SortedExistingMovVehODs.Where(mvod => mvod.HasNonContinuousControl).FirstOrDefault();
            }

            if (display.Selection is Movement_vehicle_od movVehOD)
            {
                // Highlights only the approach lanes where this movement has an existing movement
                // class. OnDisplaySelectionChanged builds the same highlight; change both
                // together.
                Site.CurrentLegItems_ForHighlight = movVehOD.OriginLeg.ApproachLanes.Where(l => l.LaneApproach.Lane_approach_movements.Any(la => la.MovementVehOD == movVehOD && la.AnyMCExists)).Select(l => l.Leg_item).ToArray();
                movementIDsSlidePanel.SelectedMovement = movVehOD;
            }

            // This only shows the menu item. Nothing here hides it again when the site changes to
            // one without signals.
            if (Site.IsSignals) MenuItemPhaseSequence.Visibility = Visibility.Visible;
        }

        public object DisplaySelection
        {
            get { return GetValue(DisplaySelectionProperty); }
            set { SetValue(DisplaySelectionProperty, value); }
        }
        private void OnDisplaySelectionChanged(DependencyPropertyChangedEventArgs e)
        {
            // Selections that are not vehicle movements are ignored, and the previous highlight
            // stays.
            var selectedOd = DisplaySelection as Movement_vehicle_od;
            if (selectedOd is null) return;

            // A movement that no longer exists clears the highlight. The ID panel is still pointed
            // at it below.
            if (selectedOd.Exists)
            {
                Site.CurrentLegItems_ForHighlight = selectedOd.OriginLeg.ApproachLanes.Where(l => l.LaneApproach.Lane_approach_movements.Any(la => la.MovementVehOD == selectedOd && la.AnyMCExists)).Select(l => l.Leg_item).ToArray();
            }
            else
            {
                Site.CurrentLegItems_ForHighlight = null;
            }
            movementIDsSlidePanel.SelectedMovement = selectedOd;
        }

        // Runs on: UI (Main) thread
        /// <summary>
        /// Executes when the default implementation of the OnApplyTemplate method is 
        /// called for instances of this control (e.g. when a new Site is selected).
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F2) return;

            // Only exactly Shift steps backwards. Any other modifier combination steps forwards.
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Shift:
                    // The casts assume display.Selection is a Movement_vehicle_od or null. A null
                    // current selection makes both helpers wrap to an end: F2 picks the first OD
                    // and Shift+F2 the last.
                    display.Selection = GetLastOD((Movement_vehicle_od)display.Selection);
                    break;
                default:
                    display.Selection = GetNextOD((Movement_vehicle_od)display.Selection);
                    break;
            }
        }
        private void display_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marked handled so the wheel steps through movements instead of reaching the
            // display's own wheel handling.
            e.Handled = true;
            // Wheel down (negative delta) moves forward and wheel up moves back. A zero delta
            // counts as up.
            switch (e.Delta < 0)
            {
                case true:
                    display.Selection = GetNextOD((Movement_vehicle_od)display.Selection);
                    break;
                default:
                    display.Selection = GetLastOD((Movement_vehicle_od)display.Selection);
                    break;
            }
        }

        /// <summary>
        /// Returns the next OD, cycling to the first after the last.
        /// </summary>
        internal Movement_vehicle_od GetNextOD(Movement_vehicle_od currentOD)
        {
            var allODs = Site.SortedLegs.SelectMany(l => l.SortedExistingMovVehODs).Where(od =>
                (Site.IsSignControlled && !Site.IsAWS) || od.HasNonContinuousControl || Site.IsSegment);
            // Finds the OD after currentOD in leg order, with the same filter as the selection on
            // site change. When currentOD is the last one or is not in the list, SkipWhile leaves
            // nothing and the ?? wraps to the first. Null is returned if no OD passes the filter.
            return allODs.SkipWhile(od => od != currentOD).Skip(1).FirstOrDefault() ?? allODs.FirstOrDefault();
        }
        /// <summary>
        /// Returns the last OD, cycling to the last before the first.
        /// </summary>
        internal Movement_vehicle_od GetLastOD(Movement_vehicle_od currentOD)
        {
            var allODs = Site.SortedLegs.SelectMany(l => l.SortedExistingMovVehODs).Where(od =>
                (Site.IsSignControlled && !Site.IsAWS) || od.HasNonContinuousControl || Site.IsSegment);
            // Takes every OD before currentOD and returns the last of them. When currentOD is the
            // first one, TakeWhile yields nothing and the ?? wraps to the last OD. When currentOD
            // is not in the list, TakeWhile yields the whole list, so the last OD is returned.
            // Null is returned if no OD passes the filter.
            return allODs.TakeWhile(od => od != currentOD).LastOrDefault() ?? allODs.LastOrDefault();
        }

        /// <summary>
        /// Changes the approach leg based on the movement selected.
        /// </summary>
        private void SelectedVehicleMovement_Checked(object sender, RoutedEventArgs e)
        {
            FrameworkElement l = sender as FrameworkElement;
            var currentODs = (Movement_vehicle_od)display.Selection;
            var newOD = l.Tag as Movement_vehicle_od;

            switch (newOD)
            {
                // Re-checking the current movement, or a button with no movement tag, leaves the
                // selection alone. The event is marked handled in every case.
                case not null when currentODs == newOD:
                    e.Handled = true;
                    break;
                case null:
                    e.Handled = true;
                    break;
                default:
                    display.Selection = newOD;
                    e.Handled = true;
                    break;
            }
        }

        // Runs on: UI (Main) thread
        /// <summary>
        /// Sets the DialogEdited property to true so that the changed data will 
        /// be saved when the dialog is closed. This method is executed when any VEHICLE
        /// data has been edited, so that the phase sequences of all connected signal-controlled 
        /// intersections should be updated.
        /// </summary>
        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {
            // Any vehicle data edit marks the dialog as edited, so the changes are saved on close.
            if (DialogEdited == false) DialogEdited = true;

            switch (dataObject)
            {
                // Only changes to opposing movements make the phase sequence panel recompute its
                // opposed data.
                case Opposingmovement_vehicle:
                case Opposingmovement_ped:
                    phaseSequenceSlidePanel.UpdateOpposed();
                    break;
            }
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }
        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            if (PreviousFocusedControl is null)
            {
                IsQuickInputEnabled = false;
                return;
            }
            switch (PreviousFocusedControl)
            {
                // Quick input is enabled only when the last focused control sits in the same tab
                // item as this button. Controls outside any tab both resolve to the same ancestor
                // result.
                case not null when PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>():
                    IsQuickInputEnabled = true;
                    break;
                default:
                    IsQuickInputEnabled = false;
                    break;
            }
        }
        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
            // Clearing the control means a later focus on the button finds nothing and keeps quick
            // input off.
            PreviousFocusedControl = null;
        }


        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl is not null)
            {
                switch (PreviousFocusedControl)
                {
                    case CheckBox:
                        // The binding path is read but never stored. GetBinding returns null for
                        // an unbound control, and then .Path throws.
                        string pathName = BindingOperations.GetBinding(PreviousFocusedControl, CheckBox.IsCheckedProperty).Path.Path;
                        break;

                    case ValidatedNumericBox:
                        pathName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                        break;

                    case ComboBox:
                        pathName = BindingOperations.GetBinding(PreviousFocusedControl, ComboBox.SelectedValueProperty).Path.Path;
                        break;

                    case TextBox:
                        pathName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                        break;
                }
            }
        }

        #endregion Override events, methods and functions

        #region U-turn menu

        // Runs on: UI (Main) thread
        /// <summary>
        /// Sets U-turn priority to left/right-turn movement, set event and refreshes.
        /// </summary>
        private void uTurnGivesWay_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (Site == null)
                return;

            DialogEdited = true;
            // Edited is set before the priorities change, so the change is saved even if the
            // refresh fails.
            Site.SetUTurnPriorities();
            display.ForceRefresh();
        }
        #endregion

        #region Show/hide panel buttons

        // Runs on: UI (Main) thread
        /// <summary>
        /// Closes the slide panels.
        /// </summary>
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected = false;
            phaseSequenceSlidePanel.IsSelected = false;
        }
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = ButtonViewDisplays;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        // Runs on: UI (Main) thread
        /// <summary>
        /// This method shows the movement ID slide panel.
        /// </summary>
        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            // Position the movement ID panel
            movementIDsSlidePanel.IsSelected = true;
            // Fits the content after the panel is selected, so the panel is shown before it is
            // scaled.
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        // Runs on: UI (Main) thread
        /// <summary>
        /// This method shows the site layout slide panel.
        /// </summary>
        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            // Position the site layout panel
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        // Runs on: UI (Main) thread
        /// <summary>
        /// Shows the phase sequence slide panel.
        /// </summary>
        private void MenuItemPhaseSeq_Click(object sender, RoutedEventArgs e)
        {
            // Show the phase sequence panel
            phaseSequenceSlidePanel.IsSelected = true;
        }

        /// <summary>
        /// Hides all panels, or shows the site layout panel when none is visible.
        /// </summary>
        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // With any panel visible, all of them close; otherwise the layout panel opens scaled
            // to fit.
            if (IsSlidePanelVisible == true)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                phaseSequenceSlidePanel.IsSelected = false;

            }
            else
            {
                siteLayoutSlidePanel.IsSelected = true;
                siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
            }
        }

        #endregion
    }
}
