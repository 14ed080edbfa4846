/*
 * Provides a WPF selector for the approaches of an intersection that can be rotated in 45-degree
 * steps and that exposes the existing legs of its items for display. Two routed commands, bound
 * once for the class, call Rotate with +1 or -1. Rotate remaps each outline leg's orientation
 * through the Site, updates the freeway angle for SPUI or freeway sites, changes the Rotation
 * counter, refreshes the views and raises a bubbling IntersectionGeometryChanged event.
 * RefreshOutlineLegs and changes to the outline properties recompute ExistingLegs or
 * ExistingSiteVolumeLegs from Items. Property callbacks forward to protected virtual hooks that
 * are empty here, so any reaction comes from a subclass.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class IntersectionSelector : ApproachSelector
    {
        /// <summary>
        /// ExistingLegs and ExistingSiteVolumeLegs are filled from Items by RefreshExistingLegs,
        /// and each refresh sets at most one of them, depending on which leg type Items holds.
        /// </summary>
        public static readonly DependencyProperty ExistingLegsProperty = DependencyProperty.Register("ExistingLegs", typeof(IEnumerable<Leg>), typeof(IntersectionSelector), new UIPropertyMetadata(null, ExistingLegsPropertyChanged));
        public static readonly DependencyProperty ExistingSiteVolumeLegsProperty = DependencyProperty.Register("ExistingSiteVolumeLegs", typeof(IEnumerable<SiteVolumeLeg>), typeof(IntersectionSelector), new UIPropertyMetadata(null, ExistingSiteVolumeLegsPropertyChanged));
        public static readonly DependencyProperty ShowFreewayProperty = DependencyProperty.Register("ShowFreeway", typeof(bool), typeof(IntersectionSelector), new UIPropertyMetadata(false));
        /// <summary>
        /// Rotation counts net steps, not degrees: a left rotation adds 1 and a right rotation
        /// subtracts 1. For example, two lefts and one right leave it at 1, with the legs turned a
        /// net 45 degrees.
        /// </summary>
        public static readonly DependencyProperty RotationProperty = DependencyProperty.Register("Rotation", typeof(int), typeof(IntersectionSelector), new UIPropertyMetadata(0, RotationPropertyChanged));
        public static readonly DependencyProperty IsRotatableProperty = DependencyProperty.Register("IsRotatable", typeof(bool), typeof(IntersectionSelector), new UIPropertyMetadata(true, IsRotatablePropertyChanged));
        public static readonly DependencyProperty ShowRotateProperty = DependencyProperty.Register("ShowRotate", typeof(bool), typeof(IntersectionSelector), new UIPropertyMetadata(true, ShowRotatePropertyChanged));
        /// <summary>
        /// Holds the Angle, truncated to int, of the sorted leg whose Orientation equals the site's
        /// freeway orientation. It is set only when such a leg is found, so otherwise it keeps its
        /// previous value.
        /// </summary>
        public static readonly DependencyProperty FreewayRotationAngleProperty = DependencyProperty.Register("FreewayRotationAngle", typeof(int), typeof(IntersectionSelector), new UIPropertyMetadata(0));

        private static RoutedCommand _rotateLeftCommand;

        public static RoutedCommand RotateLeftCommand
        {
            get { return _rotateLeftCommand; }
        }

        private static RoutedCommand _rotateRightCommand;

        public static RoutedCommand RotateRightCommand
        {
            get { return _rotateRightCommand; }
        }

        /// <summary>
        /// Bubbling, so an ancestor element can handle geometry changes from any selector below it.
        /// </summary>
        public static readonly RoutedEvent IntersectionGeometryChangedEvent = EventManager.RegisterRoutedEvent("IntersectionGeometryChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntersectionSelector));

        /// <summary>
        /// Each static callback casts the sender and forwards to the protected instance hook of the
        /// same name.
        /// </summary>
        private static void ExistingLegsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as IntersectionSelector).ExistingLegsPropertyChanged(args);
        }

        private static void ExistingSiteVolumeLegsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as IntersectionSelector).ExistingSiteVolumeLegsPropertyChanged(args);
        }

        private static void RotationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as IntersectionSelector).RotationPropertyChanged(args);
        }

        private static void IsRotatablePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as IntersectionSelector).IsRotatablePropertyChanged(args);
        }

        private static void ShowRotatePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as IntersectionSelector).ShowRotatePropertyChanged(args);
        }

        static IntersectionSelector()
        {
            // Makes the control look up a default style keyed to this type, not to
            // ApproachSelector.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IntersectionSelector), new FrameworkPropertyMetadata(typeof(IntersectionSelector)));

            // Runs in the static constructor, so both command properties are non-null once the
            // type is initialised.
            InitialiseCommands();
        }

        private static void InitialiseCommands()
        {
            _rotateLeftCommand = new RoutedCommand("RotateLeft", typeof(IntersectionSelector));

            // Class bindings apply to every instance. Both commands share one CanExecute handler,
            // so IsRotatable enables or disables them together.
            CommandManager.RegisterClassCommandBinding(typeof(IntersectionSelector), new CommandBinding(_rotateLeftCommand, OnRotateLeftExecuted, commandRotate_CanExecute));

            _rotateRightCommand = new RoutedCommand("RotateRight", typeof(IntersectionSelector));

            CommandManager.RegisterClassCommandBinding(typeof(IntersectionSelector), new CommandBinding(_rotateRightCommand, OnRotateRightExecuted, commandRotate_CanExecute));
        }

        /// <summary>
        /// Left is a positive step (+45 degrees into LegRemap), and right is a negative one.
        /// </summary>
        private static void OnRotateLeftExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            (sender as IntersectionSelector).Rotate(1);
        }

        private static void OnRotateRightExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            (sender as IntersectionSelector).Rotate(-1);
        }

        private static void commandRotate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            (sender as IntersectionSelector).commandRotate_CanExecute(e);
        }

        /// <summary>
        /// Does nothing without a Site. The order matters: leg orientations are remapped first, so
        /// the freeway lookup and the refresh both see the rotated legs, and the event is raised
        /// only after the views are refreshed.
        /// </summary>
        private void Rotate(int step)
        {
            if (Site == null)
            {
                return;
            }

            foreach (var l in OutlineLegs)
            {
                // The step becomes degrees before remapping: step 1 passes 45 and step -1 passes
                // -45.
                l.Orientation = Site.LegRemap(l.Orientation, step * 45);
                // LayoutAngle is set to the opposite direction of Angle. For example, Angle 90
                // gives 270.
                l.LayoutAngle = l.Angle + 180.0;
            }

            if (Site != null)
            {
                // Freeway and SPUI sites also rotate the freeway orientation by the same step,
                // then look for the leg now at that orientation to update FreewayRotationAngle.
                if (Site.IsSPUI || Site.IsFreeway)
                {
                    Site.Freeway_orientation = Site.LegRemap(Site.Freeway_orientation, step * 45);

                    var leg = Site.SortedLegs.FirstOrDefault(l => l.Orientation == Site.Freeway_orientation);

                    if (leg != null)
                    {
                        // The cast truncates toward zero, so an Angle of 45.7 gives 45.
                        FreewayRotationAngle = (int)leg.Angle;
                    }
                }
            }

            // Setting Rotation fires RotationPropertyChanged, so a subclass sees the new count
            // before the views refresh.
            Rotation += step;

            RefreshOutlineLegs();

            RaiseEvent(new RoutedEventArgs(IntersectionGeometryChangedEvent, this));
        }

        /// <summary>
        /// Checks for Leg items first. A mixed collection therefore updates only ExistingLegs, and
        /// an empty or null Items changes neither property.
        /// </summary>
        private void RefreshExistingLegs()
        {
            if (Items != null)
            {
                if (Items.OfType<Leg>().Any())
                {
                    // Freeway-aligned legs are left out. Where is deferred, so the filter runs
                    // again whenever the result is enumerated.
                    ExistingLegs = Items.OfType<Leg>().Where(l => !l.IsFreewayAlignedLeg);
                }
                else if (Items.OfType<SiteVolumeLeg>().Any())
                {
                    ExistingSiteVolumeLegs = Items.OfType<SiteVolumeLeg>();
                }
            }
        }

        public IEnumerable<Leg> ExistingLegs
        {
            get
            {
                return (IEnumerable<Leg>)GetValue(ExistingLegsProperty);
            }
            set
            {
                SetValue(ExistingLegsProperty, value);
            }
        }

        public IEnumerable<SiteVolumeLeg> ExistingSiteVolumeLegs
        {
            get
            {
                return (IEnumerable<SiteVolumeLeg>)GetValue(ExistingSiteVolumeLegsProperty);
            }
            set
            {
                SetValue(ExistingSiteVolumeLegsProperty, value);
            }
        }

        public bool ShowFreeway
        {
            get
            {
                return (bool)GetValue(ShowFreewayProperty);
            }
            set
            {
                SetValue(ShowFreewayProperty, value);
            }
        }

        public int Rotation
        {
            get
            {
                return (int)GetValue(RotationProperty);
            }
            set
            {
                SetValue(RotationProperty, value);
            }
        }

        public bool IsRotatable
        {
            get
            {
                return (bool)GetValue(IsRotatableProperty);
            }
            set
            {
                SetValue(IsRotatableProperty, value);
            }
        }

        public bool ShowRotate
        {
            get
            {
                return (bool)GetValue(ShowRotateProperty);
            }
            set
            {
                SetValue(ShowRotateProperty, value);
            }
        }

        public int FreewayRotationAngle
        {
            get
            {
                return (int)GetValue(FreewayRotationAngleProperty);
            }
            set
            {
                SetValue(FreewayRotationAngleProperty, value);
            }
        }

        public event RoutedEventHandler IntersectionGeometryChanged
        {
            add { AddHandler(IntersectionGeometryChangedEvent, value); }
            remove { RemoveHandler(IntersectionGeometryChangedEvent, value); }
        }

        public override void RefreshOutlineLegs()
        {
            // Refreshing a collection view can reset the selection, so it is saved here and
            // restored at the end.
            var item = SelectedItem;

            ICollectionView collectionView = null;

            try
            {
                // Any exception while getting or refreshing the items view is swallowed, so the
                // outline refresh and the existing-leg update still run.
                collectionView = CollectionViewSource.GetDefaultView(ItemsSource);
                collectionView.Refresh();
            }
            catch { }

            try
            {
                var outlineView = CollectionViewSource.GetDefaultView(OutlineLegs);
                // Skips the outline view when it is the same view as the items view, so one view
                // is not refreshed twice.
                if (outlineView != null && outlineView != collectionView)
                {
                    outlineView.Refresh();
                }
            }
            catch { }

            RefreshExistingLegs();

            // Assigned after RefreshExistingLegs, so the restored selection is the last change
            // made.
            SelectedItem = item;
        }

        protected virtual void ExistingLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        { }

        protected virtual void ExistingSiteVolumeLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        { }

        protected virtual void RotationPropertyChanged(DependencyPropertyChangedEventArgs args)
        { }

        protected virtual void IsRotatablePropertyChanged(DependencyPropertyChangedEventArgs args)
        { }

        protected virtual void ShowRotatePropertyChanged(DependencyPropertyChangedEventArgs args)
        { }

        private void commandRotate_CanExecute(CanExecuteRoutedEventArgs e)
        {
            // Both rotate commands are enabled only while IsRotatable is true. This does not check
            // Site; Rotate handles a null Site itself.
            e.CanExecute = IsRotatable;
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site != null)
            {
                // Only SPUI sites get their angle set when the site changes, while Rotate handles
                // both SPUI and freeway sites.
                if (Site.IsSPUI)
                {
                    var leg = Site.SortedLegs.FirstOrDefault(l => l.Orientation == Site.Freeway_orientation);
                    
                    if (leg != null)
                    {
                        FreewayRotationAngle = (int)leg.Angle;
                    }
                }
            }
        }

        protected override void OutlineLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.OutlineLegsPropertyChanged(args);

            // A new outline collection may change the items, so the existing-leg lists are
            // rebuilt.
            RefreshExistingLegs();
        }

        protected override void OutlineSiteVolumeLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.OutlineSiteVolumeLegsPropertyChanged(args);

            // Rebuilds the existing-leg lists the same way for site-volume outline changes.
            RefreshExistingLegs();
        }
    }
}
