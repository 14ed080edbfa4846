using System.Windows;
using System.Windows.Controls;
using System.Linq;
using AlroVex.SI.Data;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Control for manipulating traffic phases (including pedestrian phases).
    /// </summary>
    public class PhaseSelector : MovementVehicleLTRSelector
    {
        /// <summary>
        /// The phase.
        /// </summary>
        public Phase Phase
        {
            get => (Phase)GetValue(PhaseProperty);
            set => SetValue(PhaseProperty, value);
        }

        /// <summary>
        /// "Phase" dependency property.
        /// </summary>
        public static readonly DependencyProperty PhaseProperty = DependencyProperty.Register("Phase", typeof(Phase), typeof(PhaseSelector),
            new UIPropertyMetadata(null,
                new PropertyChangedCallback(PhasePropertyChanged)));
        
        /// <summary>
        /// Handler for the dependency property change event.
        /// </summary>
        /// <param name="obj">The object to which the property belongs.</param>
        /// <param name="args">Event arguments.</param>
        private static void PhasePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as PhaseSelector).PhasePropertyChanged(args);
        
        /// <summary>
        /// Handler for the dependency property change event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void PhasePropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        /// <summary>
        /// Makes WPF look up the default style keyed by this class instead of the base class style.
        /// </summary>
        static PhaseSelector() => DefaultStyleKeyProperty.OverrideMetadata(typeof(PhaseSelector), new FrameworkPropertyMetadata(typeof(PhaseSelector)));
        
        /// <summary>
        /// Event handler for when one of the selector elements has been clicked.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSelectorElementClicked(RoutedEventArgs e)
        {
            // The base handler runs first, so the toggle below happens after any work it does for
            // the click.
            base.OnSelectorElementClicked(e);
            SelectorElement se = e.Source as SelectorElement;

            // The element's DataContext decides the action. A vehicle movement, a pedestrian
            // movement, or this selector itself (which flips the dummy flag) each toggle their own
            // flag, and any other data context is ignored.
            switch (se.DataContext)
            {
                case Phasemovement_vehicle mvtData:
                    mvtData.Running = !mvtData.Running;

                    // Toggling one vehicle movement can change which other movements of the same
                    // phase count as opposed, so every movement that is not a possible and
                    // existing OD movement is refreshed afterwards.
                    var probablyInvalidated = mvtData.Phase.CurrentVersionPhaseMovementVehicles.Where(i => !i.IsMovODPossibleAndExisting);
                    foreach (Phasemovement_vehicle item in probablyInvalidated)
                    {
                        item.InvalidateIsOpposed();
                    }
                    break;
                case Phasemovement_ped pedMovementData:
                    pedMovementData.Running = !pedMovementData.Running;
                    break;
                case PhaseSelector selectorData:
                    Phase phaseData = selectorData.Phase;
                    phaseData.Has_dummy = !phaseData.Has_dummy;
                    break;
            }
        }

        /// <summary>
        /// Event handler.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = e.GetPosition(this);
            // Each mouse move runs a fresh hit test at the pointer, which sets or clears the
            // control's tooltip.
            VisualTreeHelper.HitTest(this, null, HitTestPedMovementDetector, new PointHitTestParameters(p));
        }

        /// <summary>
        /// Un-pure function which sets the tooltip according to hit target. Additionally it also sets the <see cref="ToolTipService.IsEnabledProperty"/> accorgingly.
        /// </summary>
        /// <param name="result">Conveys HitTest result.</param>
        /// <returns><see cref="HitTestResultBehavior"/> responsible for filtering multiple Hit results, as well as providing visual information
        /// that considers an element has been hit.</returns>
        public HitTestResultBehavior HitTestPedMovementDetector(HitTestResult result)
        {
            // The hit visual is walked up to its selector element so that a hit on any child of a
            // pedestrian movement still counts.
            var parent = GetSelectorElementParent(result.VisualHit);
            if (parent is PhasemovementPed)
            {
                var hitTarget = parent as PhasemovementPed;
                // A zero delay shows the tooltip as soon as the pointer reaches the pedestrian
                // movement.
                ToolTipService.SetInitialShowDelay(this, 0);
                ToolTip = hitTarget.ToolTip;
                ToolTipService.SetIsEnabled(this, true);
                // Stop ends the hit test at the first pedestrian movement found, so the tooltip of
                // a deeper or overlapping element cannot overwrite it.
                return HitTestResultBehavior.Stop;
            }
            // When nothing under the pointer is a pedestrian movement, the tooltip is disabled and
            // cleared so that none stays from an earlier hover.
            ToolTipService.SetIsEnabled(this, false);
            ToolTip = null;
            return HitTestResultBehavior.Continue;
        }
    }
}
