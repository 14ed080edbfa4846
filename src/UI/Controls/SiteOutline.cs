/*
 * Draws a site outline as one filled, stroked, closed polygon in a WPF control, made by rotating a
 * fixed four-point leg shape about the control's centre once for each leg. The legs come from
 * either OutlinedLegs or OutlinedSiteVolumeLegs. Every dependency property's change callback calls
 * InvalidateVisual. Both collection properties also subscribe to their new value's default
 * collection view, so adding or removing items forces a redraw. OnRender then rebuilds the whole
 * geometry from the current properties on each pass.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using AlroVex.SI.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Controls
{
    public class SiteOutline : Control
    {
        /// <summary>
        /// Absolute pixel coordinates for one leg at angle 0. They are not scaled to the control's
        /// size, and x runs from 129 to 171, centred on 150. The array is static and shared, so
        /// every instance and every leg reads this same array.
        /// </summary>
        protected static Point[] pointsLeg =
        [
            new Point(129, 205),
            new Point(129, 264),
            new Point(171, 264),
            new Point(171, 205)
        ];

        /// <summary>
        /// A non-null default view for the new value raises CollectionChanged on item changes,
        /// which redraws the control. A null value gives no view and simply clears the legs.
        /// </summary>
        public static readonly DependencyProperty OutlinedLegsProperty = DependencyProperty.Register("OutlinedLegs", typeof(IEnumerable<Leg>), typeof(SiteOutline), new UIPropertyMetadata(null, OutlinedLegsPropertyChanged));
        public static readonly DependencyProperty OutlinedSiteVolumeLegsProperty = DependencyProperty.Register("OutlinedSiteVolumeLegs", typeof(IEnumerable<SiteVolumeLeg>), typeof(SiteOutline), new UIPropertyMetadata(null, OutlinedSiteVolumeLegsPropertyChanged));
        public static readonly DependencyProperty OutlineFillProperty = DependencyProperty.Register("OutlineFill", typeof(Brush), typeof(SiteOutline), new UIPropertyMetadata(Brushes.Transparent, OutlineFillPropertyChanged));
        public static readonly DependencyProperty OutlineStrokeProperty = DependencyProperty.Register("OutlineStroke", typeof(Brush), typeof(SiteOutline), new UIPropertyMetadata(Brushes.Black, OutlineStrokePropertyChanged));
        public static readonly DependencyProperty OutlineStrokeThicknessProperty = DependencyProperty.Register("OutlineStrokeThickness", typeof(double), typeof(SiteOutline), new UIPropertyMetadata(1.0, OutlineStrokeThicknessPropertyChanged));
        /// <summary>
        /// The rendering in this class reads only ShowUndefinedLegs among the Show flags. ShowText,
        /// ShowCompass, ShowLegSelector and ShowApproachArrow only trigger a redraw here.
        /// </summary>
        public static readonly DependencyProperty ShowTextProperty = DependencyProperty.Register("ShowText", typeof(bool), typeof(SiteOutline), new UIPropertyMetadata(true, ShowTextPropertyChanged));
        public static readonly DependencyProperty ShowCompassProperty = DependencyProperty.Register("ShowCompass", typeof(bool), typeof(SiteOutline), new UIPropertyMetadata(true, ShowCompassPropertyChanged));
        public static readonly DependencyProperty ShowLegSelectorProperty = DependencyProperty.Register("ShowLegSelector", typeof(bool), typeof(SiteOutline), new UIPropertyMetadata(true, ShowLegSelectorPropertyChanged));
        public static readonly DependencyProperty ShowApproachArrowProperty = DependencyProperty.Register("ShowApproachArrow", typeof(bool), typeof(SiteOutline), new UIPropertyMetadata(true, ShowApproachArrowPropertyChanged));
        public static readonly DependencyProperty ShowUndefinedLegsProperty = DependencyProperty.Register("ShowUndefinedLegs", typeof(bool), typeof(SiteOutline), new UIPropertyMetadata(true, ShowUndefinedLegsPropertyChanged));

        public IEnumerable<Leg> OutlinedLegs
        {
            get { return (IEnumerable<Leg>)GetValue(OutlinedLegsProperty); }
            set { SetValue(OutlinedLegsProperty, value); }
        }

        public IEnumerable<SiteVolumeLeg> OutlinedSiteVolumeLegs
        {
            get { return (IEnumerable<SiteVolumeLeg>)GetValue(OutlinedSiteVolumeLegsProperty); }
            set { SetValue(OutlinedSiteVolumeLegsProperty, value); }
        }

        public Brush OutlineFill
        {
            get { return (Brush)GetValue(OutlineFillProperty); }
            set { SetValue(OutlineFillProperty, value); }
        }

        public Brush OutlineStroke
        {
            get { return (Brush)GetValue(OutlineStrokeProperty); }
            set { SetValue(OutlineStrokeProperty, value); }
        }

        public double OutlineStrokeThickness
        {
            get { return (double)GetValue(OutlineStrokeThicknessProperty); }
            set { SetValue(OutlineStrokeThicknessProperty, value); }
        }

        public bool ShowText
        {
            get { return (bool)GetValue(ShowTextProperty);}
            set { SetValue(ShowTextProperty, value); }
        }

        public bool ShowCompass
        {
            get { return (bool)GetValue(ShowCompassProperty); }
            set { SetValue(ShowCompassProperty, value); }
        }

        public bool ShowLegSelector
        {
            get { return (bool)GetValue(ShowLegSelectorProperty); }
            set { SetValue(ShowLegSelectorProperty, value); }
        }

        public bool ShowApproachArrow
        {
            get { return (bool)GetValue(ShowApproachArrowProperty); }
            set { SetValue(ShowApproachArrowProperty, value); }
        }

        public bool ShowUndefinedLegs
        {
            get { return (bool)GetValue(ShowUndefinedLegsProperty); }
            set { SetValue(ShowUndefinedLegsProperty, value); }
        }

        /// <summary>
        /// Overrides the default style key so WPF looks up a default style keyed on SiteOutline
        /// rather than on Control.
        /// </summary>
        static SiteOutline()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiteOutline), new FrameworkPropertyMetadata(typeof(SiteOutline)));
        }

        /// <summary>
        /// Each static callback forwards to an instance method, so a subclass can override how a
        /// change is handled.
        /// </summary>
        private static void OutlinedLegsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).OutlinedLegsPropertyChanged(args);
        }

        protected virtual void OutlinedLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // GetDefaultView returns null for a null collection, so clearing the property skips
            // the subscription.
            var view = CollectionViewSource.GetDefaultView(args.NewValue);
            if (view != null)
            {
                view.CollectionChanged += view_CollectionChanged;
            }
            InvalidateVisual();
        }

        private static void OutlinedSiteVolumeLegsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).OutlinedSiteVolumeLegsPropertyChanged(args);
        }

        protected virtual void OutlinedSiteVolumeLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Same subscription as for OutlinedLegs, using the shared view_CollectionChanged
            // handler.
            var view = CollectionViewSource.GetDefaultView(args.NewValue);
            if (view != null)
            {
                view.CollectionChanged += view_CollectionChanged;
            }
            InvalidateVisual();
        }

        private static void OutlineFillPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).OutlineFillPropertyChanged(args);
        }

        protected virtual void OutlineFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void OutlineStrokePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).OutlineStrokePropertyChanged(args);
        }

        protected virtual void OutlineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void OutlineStrokeThicknessPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).OutlineStrokeThicknessPropertyChanged(args);
        }

        protected virtual void OutlineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void ShowTextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).ShowTextPropertyChanged(args);
        }

        protected virtual void ShowTextPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void ShowCompassPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).ShowCompassPropertyChanged(args);
        }

        protected virtual void ShowCompassPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void ShowLegSelectorPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).ShowLegSelectorPropertyChanged(args);
        }

        protected virtual void ShowLegSelectorPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void ShowApproachArrowPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).ShowApproachArrowPropertyChanged(args);
        }

        protected virtual void ShowApproachArrowPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        private static void ShowUndefinedLegsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteOutline).ShowUndefinedLegsPropertyChanged(args);
        }

        protected virtual void ShowUndefinedLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        protected virtual void CountPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The outline is drawn before base.OnRender, so anything the base draws comes after
            // it.
            RenderSiteOutline(drawingContext);
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Handles changes for both collection properties; the render pass re-reads whichever
        /// collection is current.
        /// </summary>
        private void view_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Builds one list of line segments from every visible leg, in enumeration order. Each leg
        /// adds its four rotated corners. Because all the legs share one figure, the last corner of
        /// one leg connects straight to the first corner of the next, and the figure closes back to
        /// the start.
        /// </summary>
        private void RenderSiteOutline(DrawingContext dc)
        {
            PathGeometry pg;
            List<PathSegment> psegs = null;
            // && binds tighter than ||, so drawing proceeds when either collection is non-null and
            // non-empty. Enumerable.Count enumerates the sequence once here, and the loops below
            // enumerate it again.
            if (OutlinedLegs != null && (Enumerable.Count(OutlinedLegs) != 0) || OutlinedSiteVolumeLegs != null && (Enumerable.Count(OutlinedSiteVolumeLegs) != 0))
            {
                psegs = new List<PathSegment>();

                // OutlinedLegs takes precedence whenever it is non-null. OutlinedSiteVolumeLegs is
                // read only when OutlinedLegs is null.
                if (OutlinedLegs != null)
                {
                    foreach (var leg in OutlinedLegs)
                    {
                        // Rotates about the control's centre by leg.Angle, in degrees. For a
                        // 300x300 control at angle 0 the leg hangs below the centre. At 90, corner
                        // (129,205) is (-21,55) from the centre (150,150) and maps to (150-55,
                        // 150-21) = (95,129), so the leg points left.
                        var rotateTranformLeg = new RotateTransform(leg.Angle, ActualWidth / 2, ActualHeight / 2);

                        Point[] points = pointsLeg;

                        int i = 0;

                        // A LegGeometry of 0 marks the leg as undefined. Such a leg is drawn only
                        // when ShowUndefinedLegs is true.
                        if (leg.LegGeometry != 0)
                        {
                            while (i < points.Length)
                            {
                                var p  = points[i];
                                // The true argument strokes the segment, so the pen in
                                // DrawGeometry outlines it.
                                psegs.Add(new LineSegment(rotateTranformLeg.Transform(p), true));
                                i++;
                            }
                        }
                        else
                        {
                            if (ShowUndefinedLegs)
                            {
                                while (i < points.Length)
                                {
                                    var p  = points[i];
                                    psegs.Add(new LineSegment(rotateTranformLeg.Transform(p), true));
                                    i++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (var leg in OutlinedSiteVolumeLegs)
                    {
                        // Same filter as the OutlinedLegs branch, written as one condition: the
                        // leg is skipped only when it is undefined and ShowUndefinedLegs is false.
                        if (ShowUndefinedLegs || leg.LegGeometry != 0)
                        {
                            var rotateTranformLeg = new RotateTransform(leg.Angle, ActualWidth / 2, ActualHeight / 2);

                            Point[] points = pointsLeg;

                            int i = 0;

                            while (i < points.Length)
                            {
                                var p = points[i];
                                psegs.Add(new LineSegment(rotateTranformLeg.Transform(p), true));
                                i++;
                            }
                        }
                    }
                }

                // If the filter removed every leg, nothing is drawn, not even an empty path.
                if (psegs.Count == 0)
                {
                    return;
                }

                // The figure starts at the first corner of the first leg, and that same point is
                // also the first segment, giving a zero-length line. The closed flag adds the
                // final edge from the last corner back to the start.
                pg = new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure((psegs.First() as LineSegment).Point, psegs, true)
                });

                // A new Pen is built on each render from the current stroke brush and thickness.
                // OutlineFill fills the whole closed polygon and defaults to Transparent.
                dc.DrawGeometry(OutlineFill, new Pen(OutlineStroke, OutlineStrokeThickness), pg);
            }
        }
    }
}
