/*
 * A WPF selector control that holds a site or site volume bin, two leg collections and outline
 * brush settings, and asks for a repaint when most of these change. Setting ItemsSource routes its
 * items into OutlineLegs when they are Leg objects or into OutlineSiteVolumeLegs when they are
 * SiteVolumeLeg objects. Setting OutlineSiteVolumeLegs also swaps the control's Style for one of
 * three named resources, picked by ShowAllApproaches and IsForPedVolumeBinDialog.
 * RefreshOutlineLegs re-runs the default collection views of both sources and keeps the current
 * selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public class ApproachSelector : SelectorBase
    {
        /// <summary>
        /// Every dependency property is registered here rather than in its field initializer, so a
        /// new property must be added here too. Site and SiteVolumeBin share one change callback.
        /// ShowAllApproaches and IsForPedVolumeBinDialog have no metadata: they default to false
        /// and fire no callback, so a change to them only takes effect the next time
        /// OutlineSiteVolumeLegs changes.
        /// </summary>
        static ApproachSelector()
        {
            SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(ApproachSelector), new UIPropertyMetadata(null, (o, a) => { (o as ApproachSelector).SitePropertyChanged(a); }));
            SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(ApproachSelector), new UIPropertyMetadata(null, (o, a) => { (o as ApproachSelector).SitePropertyChanged(a); }));
            // The default fill brush is created once here, so every instance that keeps the
            // default shares this same brush object.
            SiteOutlineFillProperty = DependencyProperty.Register("SiteOutlineFill", typeof(Brush), typeof(ApproachSelector), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(231, 205, 162)), (o, a) => { (o as ApproachSelector).SiteOutlineFillPropertyChanged(a); }));
            SiteOutlineStrokeProperty = DependencyProperty.Register("SiteOutlineStroke", typeof(Brush), typeof(ApproachSelector), new UIPropertyMetadata(Brushes.Black, (o, a) => { (o as ApproachSelector).SiteOutlineStrokePropertyChanged(a); }));
            SiteOutlineStrokeThicknessProperty = DependencyProperty.Register("SiteOutlineStrokeThickness", typeof(double), typeof(ApproachSelector), new UIPropertyMetadata(1.0, (o, a) => { (o as ApproachSelector).SiteOutlineStrokeThicknessPropertyChanged(a); }));
            OutlineLegsProperty = DependencyProperty.Register("OutlineLegs", typeof(IEnumerable<Leg>), typeof(ApproachSelector), new UIPropertyMetadata(null, (o, a) => { (o as ApproachSelector).OutlineLegsPropertyChanged(a); }));
            OutlineSiteVolumeLegsProperty = DependencyProperty.Register("OutlineSiteVolumeLegs", typeof(IEnumerable<SiteVolumeLeg>), typeof(ApproachSelector), new UIPropertyMetadata(null, (o, a) => { (o as ApproachSelector).OutlineSiteVolumeLegsPropertyChanged(a); }));
            ShowAllApproachesProperty = DependencyProperty.Register("ShowAllApproaches", typeof(bool), typeof(ApproachSelector), null);
            IsForPedVolumeBinDialogProperty = DependencyProperty.Register("IsForPedVolumeBinDialog", typeof(bool), typeof(ApproachSelector), null);
            // Undefined legs are shown unless this is set to false.
            ShowUndefinedLegsProperty = DependencyProperty.Register("ShowUndefinedLegs", typeof(bool), typeof(ApproachSelector), new UIPropertyMetadata(true, (o, a) => { (o as ApproachSelector).ShowUndefinedLegsPropertyChanged(a); }));

            // Makes WPF look up the theme style keyed by this type instead of the base class's
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ApproachSelector), new FrameworkPropertyMetadata(typeof(ApproachSelector)));
        }


        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }
        public static readonly DependencyProperty SiteProperty;

        public SiteVolumeBin SiteVolumeBin
        {
            get { return (SiteVolumeBin)GetValue(SiteVolumeBinProperty); }
            set { SetValue(SiteVolumeBinProperty, value); }
        }
        public static readonly DependencyProperty SiteVolumeBinProperty;

        public Brush SiteOutlineFill
        {
            get { return (Brush)GetValue(SiteOutlineFillProperty); }
            set { SetValue(SiteOutlineFillProperty, value); }
        }
        public static readonly DependencyProperty SiteOutlineFillProperty;

        public Brush SiteOutlineStroke
        {
            get { return (Brush)GetValue(SiteOutlineStrokeProperty); }
            set { SetValue(SiteOutlineStrokeProperty, value); }
        }
        public static readonly DependencyProperty SiteOutlineStrokeProperty;

        public double SiteOutlineStrokeThickness
        {
            get { return (double)GetValue(SiteOutlineStrokeThicknessProperty); }
            set { SetValue(SiteOutlineStrokeThicknessProperty, value); }
        }
        public static readonly DependencyProperty SiteOutlineStrokeThicknessProperty;

        public IEnumerable<Leg> OutlineLegs
        {
            get { return (IEnumerable<Leg>)GetValue(OutlineLegsProperty); }
            set { SetValue(OutlineLegsProperty, value); }
        }
        public static readonly DependencyProperty OutlineLegsProperty;

        public IEnumerable<SiteVolumeLeg> OutlineSiteVolumeLegs
        {
            get { return (IEnumerable<SiteVolumeLeg>)GetValue(OutlineSiteVolumeLegsProperty); }
            set { SetValue(OutlineSiteVolumeLegsProperty, value); }
        }
        public static readonly DependencyProperty OutlineSiteVolumeLegsProperty;

        public bool ShowAllApproaches
        {
            get { return (bool)GetValue(ShowAllApproachesProperty); }
            set { SetValue(ShowAllApproachesProperty, value); }
        }
        public static readonly DependencyProperty ShowAllApproachesProperty;

        public bool IsForPedVolumeBinDialog
        {
            get { return (bool)GetValue(IsForPedVolumeBinDialogProperty); }
            set { SetValue(IsForPedVolumeBinDialogProperty, value); }
        }
        public static readonly DependencyProperty IsForPedVolumeBinDialogProperty;

        public bool ShowUndefinedLegs
        {
            get { return (bool)GetValue(ShowUndefinedLegsProperty); }
            set { SetValue(ShowUndefinedLegsProperty, value); }
        }
        public static readonly DependencyProperty ShowUndefinedLegsProperty;


        /// <summary>
        /// Re-runs the filter and sort of the ItemsSource view and, when it is a different
        /// collection, the OutlineLegs view. OutlineSiteVolumeLegs is not refreshed here.
        /// </summary>
        public virtual void RefreshOutlineLegs()
        {
            // Refreshing a view can move or drop the current item, so the selection is saved here
            // and put back at the end.
            var selectedItem = SelectedItem;

            ICollectionView legs = null;

            // GetDefaultView returns null for a null source, so Refresh would throw. The empty
            // catch swallows that and any other failure, and the method goes on.
            try {
                legs = CollectionViewSource.GetDefaultView(ItemsSource);
                legs.Refresh();
            }
            catch { }

            try
            {
                var legs2 = CollectionViewSource.GetDefaultView(OutlineLegs);

                // When ItemsSource was itself an IEnumerable<Leg>, OutlineLegs is the same
                // collection and has the same default view, so refreshing it a second time is
                // skipped.
                if ((legs2 != null) && (legs2 != legs))
                    legs2.Refresh();
            }
            catch { }

            SelectedItem = selectedItem;

        }


        /// <summary>
        /// Hook for derived classes, called when either Site or SiteVolumeBin changes. It does
        /// nothing here.
        /// </summary>
        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }


        protected virtual void SiteOutlineFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }


        protected virtual void SiteOutlineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }


        protected virtual void SiteOutlineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }


        protected virtual void SiteOutlineStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }


        protected virtual void OutlineLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }


        protected virtual void OutlineSiteVolumeLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // ShowAllApproaches true picks the pedestrian or the plain volume bin style by
            // IsForPedVolumeBinDialog. When it is false, the transparent style is used whatever
            // the dialog flag is. A resource that is not found gives null, and null is assigned as
            // the Style.
            Style = ShowAllApproaches
                        ? IsForPedVolumeBinDialog
                            ? TryFindResource("approachSelectorPedVolumeBinShowAllApproaches") as Style
                            : TryFindResource("approachSelectorVolumeBinShowAllApproaches") as Style
                        : TryFindResource("approachSelectorVolumeBinSetTransparentApproachesWithNoMovements") as Style;


            InvalidateVisual();
        }


        protected virtual void ShowUndefinedLegsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }


        /// <summary>
        /// The base handler runs first. The checks then go in order: Leg before SiteVolumeLeg, and
        /// typed collections before filtered ones.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // A null source leaves both outline collections as they were.
            if (newValue == null) return;

            // A typed collection is kept by reference, so items added to it later appear after a
            // refresh. The filtered branches below store a snapshot list instead. For example, an
            // ArrayList holding two Legs and one SiteVolumeLeg gives OutlineLegs a new list of the
            // two Legs, and OutlineSiteVolumeLegs is left unchanged.
            if      (newValue is IEnumerable<Leg> newLegs)
            {
                OutlineLegs = newLegs;
            }
            else if (newValue.OfType<Leg>().Any())
            {
                OutlineLegs = newValue.OfType<Leg>().ToList();
            }
            else if (newValue is IEnumerable<SiteVolumeLeg> newLegs2)
            {
                OutlineSiteVolumeLegs = newLegs2;
            }
            else if (newValue.OfType<SiteVolumeLeg>().Any())
            {
                OutlineSiteVolumeLegs = newValue.OfType<SiteVolumeLeg>().ToList();
            }
            else
            {
                // Items of neither kind clear OutlineSiteVolumeLegs, while OutlineLegs keeps its
                // old value. The style swap only runs if the old value was not already null,
                // because the callback fires only when the value changes.
                OutlineSiteVolumeLegs = null;
            }
        }


        /// <summary>
        /// Requests a repaint without refreshing any collection view, unlike RefreshOutlineLegs.
        /// </summary>
        public void ForceRefreh()
        {
            InvalidateVisual();
        }
    }
}
