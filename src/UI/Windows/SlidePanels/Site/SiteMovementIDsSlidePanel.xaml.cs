/*
 * A WPF slide panel that shows a site's movements and keeps the shared Site state in step with the
 * QuickInput text box that has focus. It uses one of two site displays, chosen by
 * DisableIDsAndRoadNames, for selection and refresh. Gaining focus sets the current leg, the
 * pedestrian leg, the highlight items and SelectedMovement from the box's DataContext, and losing
 * focus clears most of that again. Each focus change also raises the panel's own event. A key
 * handler moves Tab and F2 focus from leg to leg, keeping boxes with tab index below 100 apart
 * from those at 100 or above.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.SlidePanels.Site
{
    public partial class SiteMovementIDsSlidePanel : SiteBasedSlidePanel
    {

        #region Construction and destruction

        public SiteMovementIDsSlidePanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Only switching editing on changes the display: the centre template becomes the edit
        /// resource. Switching it off leaves that template in place, and FindResource throws if the
        /// resource key cannot be found.
        /// </summary>
        protected override void OnIsEditingChanged(DependencyPropertyChangedEventArgs e)
        {
            if (IsEditing)
            {
                siteDisplay.SiteCentreTemplate = (DataTemplate)FindResource("MovementIDEditSiteTemplate");
            }
        }

        #region SelectedMovement

        /// <summary>
        /// Typed as object because the focus handler stores vehicle OD movements, pedestrian
        /// movements and the diagonal crossing in it, and null on focus loss.
        /// </summary>
        public static readonly DependencyProperty SelectedMovementProperty = DependencyProperty.Register(
          "SelectedMovement", typeof(object), typeof(SiteMovementIDsSlidePanel), new PropertyMetadata((s, e) => (s as SiteMovementIDsSlidePanel).OnSelectedMovementChanged(e)));


        public object SelectedMovement { get => GetValue(SelectedMovementProperty); set => SetValue(SelectedMovementProperty, value); }

        /// <summary>
        /// Only the active display receives the new selection, so the other display keeps whatever
        /// it last had.
        /// </summary>
        private void OnSelectedMovementChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!DisableIDsAndRoadNames)
            {
                siteDisplay.SelectedItem = SelectedMovement;
            }
            else
            {
                siteDisplay2.SelectedItem = SelectedMovement;
            }
        }

        #endregion

        #region IsPedestriansDialog

        // Telling us whether this is a slidepanel for the Pedestrian Dialog

        public static readonly DependencyProperty IsPedestriansDialogProperty = DependencyProperty.Register(
          "IsPedestriansDialog", typeof(bool), typeof(SiteMovementIDsSlidePanel), new PropertyMetadata(false));


        public bool IsPedestriansDialog { get => (bool)GetValue(IsPedestriansDialogProperty); set => SetValue(IsPedestriansDialogProperty, value); }

        #endregion

        #region DisableIDsAndRoadNames

        /// <summary>
        /// There is no change callback, so toggling this does not move the current selection; the
        /// other display is used from the next selection change or Refresh.
        /// </summary>
        public static readonly DependencyProperty DisableIDsAndRoadNamesProperty = DependencyProperty.Register(
          "DisableIDsAndRoadNames", typeof(bool), typeof(SiteMovementIDsSlidePanel), new PropertyMetadata(false));

        public bool DisableIDsAndRoadNames { get => (bool)GetValue(DisableIDsAndRoadNamesProperty); set => SetValue(DisableIDsAndRoadNamesProperty, value); }

        #endregion

        #region ShowMovODNames

        public static readonly DependencyProperty ShowMovODNamesProperty = DependencyProperty.Register(
          "ShowMovODNames", typeof(bool), typeof(SiteMovementIDsSlidePanel), new PropertyMetadata(false));


        public bool ShowMovODNames { get => (bool)GetValue(ShowMovODNamesProperty); set => SetValue(ShowMovODNamesProperty, value); }

        #endregion

        #region MovementClass

        /// <summary>
        /// Defaults to Movement_class.All, and every change runs through OnMovementClassChanged.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register(
          "MovementClass", typeof(Movement_class), typeof(SiteMovementIDsSlidePanel), new PropertyMetadata(Movement_class.All, (s, e) => (s as SiteMovementIDsSlidePanel).OnMovementClassChanged(e)));


        public Movement_class MovementClass { get => (Movement_class)GetValue(MovementClassProperty); set => SetValue(MovementClassProperty, value); }

        /// <summary>
        /// The selector is updated before the refresh so that the regenerated leg items are built
        /// with the new class.
        /// </summary>
        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateTemplateSelectorMC();
            siteDisplay.Refresh();
        }

        /// <summary>
        /// Does nothing unless the display's selector is a PhaseEditorLegTemplateSelector; a null
        /// class is passed on as All.
        /// </summary>
        private void UpdateTemplateSelectorMC()
        {
            if (siteDisplay.ItemTemplateSelector is PhaseEditorLegTemplateSelector selector)
            {
                selector.MC = MovementClass ?? Movement_class.All;
            }
        }

        #endregion

        #region QuickInput support

        /// <summary>
        /// Refreshes only the display that DisableIDsAndRoadNames makes active.
        /// </summary>
        public override void Refresh()
        {
            if (!DisableIDsAndRoadNames)
            {
                siteDisplay.Refresh();
            }
            else
            {
                siteDisplay2.Refresh();
            }
        }

        /// <summary>
        /// Chooses the Site state to set from the focused box's DataContext type, and only the
        /// first matching branch runs.
        /// </summary>
        private void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is Controls.ScalableTextBox tb)
            {
                if (tb.DataContext is Movement_vehicle_od mvod)

                    // Easier to check context of control rather than of event
                    // QuickInput content responds to VCs and PCs

                {
                    Site.CurrentLeg = mvod.OriginLeg;
                    Site.CurrentLegForPed = mvod.OriginLeg;

                    // For an existing movement, highlights the leg items of approach lanes with a
                    // lane movement that points at this OD movement and has some class present; a
                    // movement that does not exist clears the highlight.
                    if (mvod.Exists)
                    {
                        Site.CurrentLegItems_ForHighlight = mvod.OriginLeg.ApproachLanes.Where(l => l.LaneApproach.Lane_approach_movements.Any(la => la.MovementVehOD == mvod && la.AnyMCExists)).Select(l => l.Leg_item).ToArray();
                    }
                    else
                    {
                        Site.CurrentLegItems_ForHighlight = null;
                    }

                    SelectedMovement = mvod;
                }
                else if (tb.DataContext is Movement_vehicle_od_mc)
                {
                    Site.CurrentLeg = ((Movement_vehicle_od_mc)tb.DataContext).Movement_vehicle_od.OriginLeg;
                    Site.CurrentLegForPed = ((Movement_vehicle_od_mc)tb.DataContext).Movement_vehicle_od.OriginLeg;
                }
                else if (tb.DataContext is Movement_ped mped)
                {
                    Site.CurrentLeg = mped.OriginLeg;
                    Site.CurrentLegForPed = mped.OriginLeg;
                    SelectedMovement = mped;
                }
                else if (tb.DataContext is AlroVex.SI.Data.Site)
                {
                    Site.IsDiagonalCrossingSelected = true;
                    Site.CurrentLegForPed = Site.MovementPedDiagonalCrossing;
                    SelectedMovement = Site.MovementPedDiagonalCrossing;
                }
                else if (tb.DataContext is Controls.LegDisplayGrids.CellDataItemSource cds)
                {
                    if (cds.Source is Movement_vehicle_od sourceMvod)
                    {
                        Site.CurrentLeg = sourceMvod.OriginLeg;
                        Site.CurrentLegForPed = Site.CurrentLeg;
                    }
                    else if (cds.Source is Movement_ped sourceMped)
                    {
                        Site.CurrentLeg = sourceMped.OriginLeg;
                        Site.CurrentLegForPed = Site.CurrentLeg;
                    }
                }

                tb.Focus();
            }

            // Raised after the Site state is updated, so listeners see the new current leg;
            // senders that are not ScalableTextBox still raise it.
            QuickInputTargetGotFocus?.Invoke(sender, e);
        }

        /// <summary>
        /// The event is raised before the state is cleared. CurrentLeg and CurrentLegForPed are
        /// left as they were, so a later Tab or F2 can still step from that leg.
        /// </summary>
        private void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            if (QuickInputTargetLostFocus is not null)
            {
                QuickInputTargetLostFocus.Invoke(sender, e);
            }

            Site.CurrentLegItems_ForHighlight = null;
            SelectedMovement = null;
            Site.IsDiagonalCrossingSelected = false;
        }

        public event RoutedEventHandler QuickInputTargetGotFocus;

        public event RoutedEventHandler QuickInputTargetLostFocus;

        /// <summary>
        /// Tab only leaves a leg from the last box of its group (the first when Shift is held), and
        /// otherwise falls through to normal tab order. F2 always jumps to the next or previous
        /// leg.
        /// </summary>
        private void TemplatePart_KeyDown(object sender, KeyEventArgs e)

        {
            // allow keyboard nav through both IDs and road names, but not the QuickInput text boxes for traffic (which
            // cannot have TabStops set, due to graphical issues with slidepanel)

            var eventSource = e.OriginalSource as Controls.ScalableTextBox;

            if (sender is not UIElement container)
            {
                return;
            }

            if (e.Key != Key.Tab && e.Key != Key.F2)
            {
                return;
            }

            // Shift reverses direction for both Tab and F2.
            var forward = (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift;

            // Splits the enabled boxes by tab index into the group below 100 and the group at 100
            // or above, so the two groups never share a boundary.
            var indices = container.FindChildren<Controls.ScalableTextBox>(b => b.IsEnabled, 10, 0)
                .Select(b => KeyboardNavigation.GetTabIndex(b))
                .Where(i => i < 100).ToArray();

            var indices2 = container.FindChildren<Controls.ScalableTextBox>(b => b.IsEnabled, 10, 0)
                .Select(b => KeyboardNavigation.GetTabIndex(b))
                .Where(i => i >= 100).ToArray();

            // An empty group gives 0 for both min and max.
            var indicesMin = indices.Count() != 0 ? indices.Min() : 0;
            var indicesMax = indices.Count() != 0 ? indices.Max() : 0;
            var indices2Min = indices2.Count() != 0 ? indices2.Min() : 0;
            var indices2Max = indices2.Count() != 0 ? indices2.Max() : 0;

            var tabIndex = KeyboardNavigation.GetTabIndex(eventSource);

            Leg currentLeg;
            Controls.ScalableTextBox target;

            // The focused box's own tab index decides which group, and so which legs, the move
            // stays within.
            if (tabIndex < 100)
            {
                if (e.Key != Key.F2 && tabIndex != (forward ? indicesMax : indicesMin))
                {
                    return;
                }

                // Takes the first sorted leg with a larger orientation that is not a one-way exit,
                // and wraps to the first such leg. Example: legs at orientations 0, 90 and 180
                // with the current leg at 180 find nothing larger, so focus goes to the first box
                // of the leg at 0.
                if (forward)
                {
                    currentLeg = Site.SortedLegs.FirstOrDefault(l => (int)l.Orientation > (int)Site.CurrentLeg.Orientation && !l.IsOneWayExit)
                        ?? Site.SortedLegs.FirstOrDefault(l => !l.IsOneWayExit);
                    target = LegTextBoxes(currentLeg, true).FirstOrDefault();
                }
                else if (e.Key == Key.F2)
                {
                    currentLeg = Site.SortedLegs.LastOrDefault(l => (int)l.Orientation < (int)Site.CurrentLeg.Orientation && !l.IsOneWayExit)
                        ?? Site.SortedLegs.LastOrDefault(l => !l.IsOneWayExit);
                    target = LegTextBoxes(currentLeg, true).FirstOrDefault();
                }
                else
                {
                    currentLeg = Site.SortedLegs.LastOrDefault(l => (int)l.Orientation < (int)Site.CurrentLeg.Orientation)
                        ?? Site.SortedLegs.LastOrDefault();
                    target = LegTextBoxes(currentLeg, true).LastOrDefault();
                }
            }
            else
            {
                if (e.Key != Key.F2 && tabIndex != (forward ? indices2Max : indices2Min))
                {
                    return;
                }

                // The second group only visits legs that have a pedestrian movement, wrapping in
                // the same way.
                if (forward)
                {
                    currentLeg = Site.SortedLegs.FirstOrDefault(l => (int)l.Orientation > (int)Site.CurrentLeg.Orientation && l.HasPedMov)
                        ?? Site.SortedLegs.FirstOrDefault(l => l.HasPedMov);
                    target = LegTextBoxes(currentLeg, false).FirstOrDefault();
                }
                else if (e.Key == Key.F2)
                {
                    currentLeg = Site.SortedLegs.LastOrDefault(l => (int)l.Orientation < (int)Site.CurrentLeg.Orientation && l.HasPedMov)
                        ?? Site.SortedLegs.LastOrDefault(l => l.HasPedMov);
                    target = LegTextBoxes(currentLeg, false).FirstOrDefault();
                }
                else
                {
                    currentLeg = Site.SortedLegs.LastOrDefault(l => (int)l.Orientation < (int)Site.CurrentLeg.Orientation)
                        ?? Site.SortedLegs.LastOrDefault();
                    target = LegTextBoxes(currentLeg, false).LastOrDefault();
                }
            }

            // The key is marked handled only when a target box was found; otherwise the default
            // key handling goes on.
            if (target is not null)
            {
                target.Focus();
                e.Handled = true;
            }

            // Finds the leg's item container in siteDisplay, then its first descendant of the same
            // type as the sender, and then that element's enabled boxes in the requested group
            // ordered by tab index. First() throws if no such descendant exists.
            IOrderedEnumerable<Controls.ScalableTextBox> LegTextBoxes(Leg leg, bool ids) =>
                siteDisplay.ItemContainerGenerator.ContainerFromItem(leg)
                .FindChildren<UIElement>(c => c.GetType() == container.GetType(), 3, 0)
                .First()
                .FindChildren<Controls.ScalableTextBox>(b => b.IsEnabled, 10, 0)
                .Where(b => ids ? KeyboardNavigation.GetTabIndex(b) < 100 : KeyboardNavigation.GetTabIndex(b) >= 100)
                .OrderBy(b => KeyboardNavigation.GetTabIndex(b));
        }

        /// <summary>
        /// Scales the view to fit once the panel has loaded.
        /// </summary>
        private void panel_Loaded(object sender, RoutedEventArgs e)
        {
            zoomAndPanControl.ScaleToFit();
        }

        #endregion

        #endregion
    }
}
