/*
 * Draws a site as a square diagram: a SimpleSite image in a 500-unit Viewbox at the middle of a
 * 1000×1000 canvas, with one templated presenter per leg placed around it by compass orientation.
 * Most property callbacks rebuild the canvas, choosing RefreshForSiteVolumeBin when both Site and
 * SiteVolumeBin are set and Refresh otherwise; OverrideBounds, AssignScheme, the selection
 * callbacks and ForceRefresh call Refresh directly. Each rebuild clears the children and lays the
 * legs out synchronously. It then takes the union of their rectangles (or OverrideBounds), crops
 * the canvas to it and translates the drawing so that rectangle's top-left corner sits at the
 * origin. AddMCTextBlock separately writes a movement class caption into a report FlowDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.ExportableDisplay;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments;
using AlroVex.SI.UI.ReportFragments.SiteReportFragments;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Every offset and rectangle inside this class is expressed in the 1000×1000 design space;
    /// Width and Height are shrunk to the computed bounds only at the end of a completed refresh.
    /// </summary>
    public class SiteDisplay : Canvas, IExportableDisplay
    {
        /// <summary>
        /// Created once in the constructor and re-added as the first child on every refresh; the
        /// bounds pass skips it.
        /// </summary>
        private Viewbox centreImageBox;
        /// <summary>
        /// Its Site follows the Site property through OnSiteChanged, and its icon, road-name and
        /// text properties are bound to this control.
        /// </summary>
        public SimpleSite centreImage;
        /// <summary>
        /// Rebuilt on each refresh that has a SiteTemplate and stretched over the whole cropped
        /// area.
        /// </summary>
        private ContentPresenter sitePresenter;
        /// <summary>
        /// Overlays the centre Viewbox at the same 250,250 offset and 500 size; it shows Site in
        /// Refresh and SiteVolumeBin in RefreshForSiteVolumeBin.
        /// </summary>
        private ContentPresenter siteCentrePresenter;
        public SiteDisplay()
            : base()
        {
            // The 1000×1000 size is the design space every leg offset below assumes; a refresh
            // later replaces it with the computed bounds size.
            this.Width = 1000.0;
            this.Height = 1000.0;
            
            // Grey lines on white roads with a lane width of 20 in the SimpleSite's own units; the
            // Viewbox scales the result to 500×500.
            this.centreImage = new SimpleSite() {
                LineBrush = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                RoadBrush = Brushes.White,
                LaneWidth = 20.0,
            };
            // Binding with Source = this makes the centre image follow this control's
            // ShowSiteTypeIcon and ShowRoadNames, both true by default, without any refresh.
            this.centreImage.SetBinding(SimpleSite.ShowSiteTypeIconProperty, new Binding("ShowSiteTypeIcon") {
                Source = this,
            });
            this.centreImage.SetBinding(SimpleSite.ShowRoadNamesProperty, new Binding("ShowRoadNames") {
                Source = this,
            });
            // The property's default is false, so setting true here fires
            // OnShowIntersectionIdChanged, which binds the centre image text; this must come after
            // centreImage is created.
            this.ShowIntersectionId = true;
            // 500 units at 250,250 centres the image exactly in the 1000 square, leaving a
            // 250-unit ring on every side where the legs are placed.
            this.centreImageBox = new Viewbox() {
                Width = 500,
                Height = 500,
                Child = this.centreImage,
            };
            SetLeft(this.centreImageBox, 250);
            SetTop(this.centreImageBox, 250);
            Children.Add(this.centreImageBox);
            // The property callbacks already rebuild on each change; Loaded repeats the rebuild
            // once the control is in the visual tree.
            this.Loaded += new RoutedEventHandler(this.SiteDisplay_Loaded);
        }

        public void ExportDisplay()
        {
            DisplayExporter.ExportDisplay(this, "SiteDisplay");
        }

        /// <summary>
        /// Uses the same rule as the property callbacks: the volume-bin layout only when both Site
        /// and SiteVolumeBin are set.
        /// </summary>
        private void SiteDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Default 25. In Refresh an East or West leg narrower than this, or any other leg shorter
        /// than it, starts Hidden; RefreshForSiteVolumeBin does not use it.
        /// </summary>
        public static DependencyProperty HidingSizeToleranceProperty = DependencyProperty.Register("HidingSizeTolerance", typeof(double), typeof(SiteDisplay), new PropertyMetadata(25.0, (s, e) => {
            ((SiteDisplay)s).HidingSizeToleranceChanged(e);
        }));

        public double HidingSizeTolerance
        {
            get => (double)GetValue(HidingSizeToleranceProperty);
            set => SetValue(HidingSizeToleranceProperty, value);
        }

        /// <summary>
        /// Any change rebuilds the layout so the new threshold is applied to freshly measured legs.
        /// </summary>
        private void HidingSizeToleranceChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Set by AddMovClassNAMessage during Refresh; within this class it is only ever set to
        /// true.
        /// </summary>
        private bool hasNAMovClass;

        public bool HasNAMovClass
        {
            get => this.hasNAMovClass;
            set => this.hasNAMovClass = value;
        }

        private void AddMovClassNAMessage()
        {
            this.HasNAMovClass = true;          
        }

        /// <summary>
        /// Rebuilds the children for Site.Legs in stages: place each leg presenter, force layout,
        /// compute bounds, re-anchor and crop, then add the optional site and centre presenters and
        /// translate. Legs must be laid out before the bounds pass and the site presenter added
        /// after it, or the bounds would be measured on stale sizes or include the full-area
        /// presenter.
        /// </summary>
        private void Refresh()
        {
            // Clear previous contents
            this.Children.OfType<Border>()
                .Select(b => (ContentPresenter)b.Child)
                .ToList()
                .ForEach(p => p.Content = null);

            // Clear drops every element from the previous pass, so the centre Viewbox, which lives
            // for the whole life of the control, has to be added back each time.
            this.Children.Clear();
            this.Children.Add(this.centreImageBox);

            // With no Site only the centre image remains, and Width, Height, Bounds and
            // RenderTransform keep the values from the last completed pass.
            if (this.Site == null)
            {
                return;
            }

            // With no template of any kind nothing can be drawn for the legs, so the pass stops
            // before any layout work.
            if (this.SiteTemplate == null && this.SiteCentreTemplate == null && this.LegTemplate == null && this.LegTemplateSelector == null)
            {
                return;
            }

            foreach (var leg in this.Site.Legs)
            {
                // The selector, when set, wins over LegTemplate and chooses a template per leg.
                var template = this.LegTemplateSelector == null ? this.LegTemplate : this.LegTemplateSelector.SelectTemplate(leg, this);

                Size desiredSize;

                // Runs only when the site has a most recent output set and MCClass is non-zero.
                // For each vehicle OD whose origin is this leg's orientation, a missing entry for
                // MCClass flags HasNAMovClass; MCClass 0 skips the check entirely.
                if (leg.Site.Outputset_Mostrecent != null && this.MCClass != 0)
                {
                    var outputMovVehODs = leg.Site.Outputset_Mostrecent.SortedOutput_movement_vehicle_ods_exists
                        .Where(o_od => o_od.Origin == leg.Orientation);

                    foreach (Output_movement_vehicle_od outputMovVehOD in outputMovVehODs)
                    {
                        if (outputMovVehOD.SortedExistingOutputMovVehODMCs.FirstOrDefault(s => s.MC_class == this.MCClass) == null)
                        {
                            AddMovClassNAMessage();
                            // One miss is enough for this leg; the outer loop still goes on to the
                            // next leg.
                            break;
                        }
                    }
                }

                var legPresenter = new ContentPresenter() {
                    Content = leg,
                    ContentTemplate = template,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                };
                // Measuring against a 200×200 limit yields DesiredSize before the presenter is in
                // the tree, so the hiding test below works on real numbers.
                legPresenter.Measure(new Size(200, 200));

                desiredSize = legPresenter.DesiredSize;

                // Tests the dimension that points away from the centre: width for East and West
                // legs, height for all others. With the default 25, an East presenter measuring
                // 20×150 is Hidden while a North one measuring 150×30 stays visible; Hidden keeps
                // its layout slot, unlike Collapsed.
                if (leg.Orientation == enumSILegOrientations.East || leg.Orientation == enumSILegOrientations.West)
                {
                    if (desiredSize.Width < this.HidingSizeTolerance)
                    {
                        // Item too small to show.
                        legPresenter.Visibility = Visibility.Hidden;
                    }
                }
                else if (desiredSize.Height < this.HidingSizeTolerance)
                {
                    // Item too small to show.
                    legPresenter.Visibility = Visibility.Hidden;
                }

                // legPresenter_SizeChanged can later reverse this hiding with its own fixed
                // threshold of 28.
                legPresenter.SizeChanged += new SizeChangedEventHandler(this.legPresenter_SizeChanged);

                // The Border lets LegBackground paint behind each leg through a binding, so the
                // brush can change without a rebuild.
                Border presenterHolder = new Border() {
                    Child = legPresenter,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                };

                presenterHolder.SetBinding(Border.BackgroundProperty, new Binding("LegBackground") {
                    Source = this,
                });

                // DataContext is the leg, so bindings inside the item resolve against the leg
                // rather than against this control.
                SiteDisplayItem item = new SiteDisplayItem() {
                    Content = presenterHolder,
                    DataContext = leg,
                };

                // Straight legs sit 790 from an edge (780 for North) and span 414 centred on 500,
                // i.e. 293 to 707; diagonals sit at the 707 corners. Left and Top anchors make an
                // item grow rightward or downward, Right and Bottom anchors leftward or upward, so
                // each leg extends away from the centre whatever its size.
                switch (leg.Orientation)
                {
                    default:
                        break;
                    case enumSILegOrientations.North:
                        SetLeft(item, 293);
                        SetBottom(item, 780);
                        item.Width = 414;
                        break;
                    case enumSILegOrientations.NorthEast:
                        SetLeft(item, 707);
                        // North-side and West placements use Bottom or Right anchors. Their Top or
                        // Left stays NaN, which the bounds pass below relies on to tell the two
                        // cases apart.
                        SetBottom(item, 707);
                        break;
                    case enumSILegOrientations.East:
                        SetLeft(item, 790);
                        SetTop(item, 293);
                        item.Height = 414;
                        break;
                    case enumSILegOrientations.SouthEast:
                        SetLeft(item, 707);
                        SetTop(item, 707);
                        break;
                    case enumSILegOrientations.South:
                        SetLeft(item, 293);
                        SetTop(item, 790);
                        item.Width = 414;
                        break;
                    case enumSILegOrientations.SouthWest:
                        SetRight(item, 707);
                        SetTop(item, 707);
                        break;
                    case enumSILegOrientations.West:
                        SetRight(item, 790);
                        SetTop(item, 293);
                        item.Height = 414;
                        break;
                    case enumSILegOrientations.NorthWest:
                        SetRight(item, 707);
                        SetBottom(item, 707);
                        break;
                }

                item.Tag = leg.OrientationName;
                this.Children.Add(item);
            }

            // Forces a synchronous measure, arrange and layout in the full 1000 space so every
            // child's DesiredSize is current before the bounds pass reads it.
            this.Measure(new Size(1000.0, 1000.0));
            this.Arrange(new Rect(new Point(0, 0), this.DesiredSize));
            this.UpdateLayout();

            // The zero rectangle doubles as the marker for "nothing collected yet" in the loop
            // below.
            Rect bounds = new Rect();

            if (!this.OverrideBounds.HasValue)
            {
                // Go through elements and check dimensions

                foreach (FrameworkElement element in this.Children.Cast<FrameworkElement>())
                {
                    // Canvas offsets that were never set read back as NaN; that is how each
                    // element's anchor side is recognised.
                    double top = GetTop(element);
                    double left = GetLeft(element);
                    double bottom = GetBottom(element);
                    double right = GetRight(element);

                    if (element == this.centreImageBox)
                    {
                        // Don't calculate relative to sizes, since the
                        // Viewboxes are 10x too big
                        continue;
                    }

                    // Converts the item to top-left coordinates in the 1000 square. A
                    // Bottom-anchored item works back from the bottom edge: a North leg 100 tall
                    // with Bottom 780 gets top 1000 − 780 − 100 = 120.
                    if (!double.IsNaN(top))
                    {
                        bottom = top + element.DesiredSize.Height;
                    }
                    else
                    {
                        top = 1000.0 - bottom - element.DesiredSize.Height;
                    }

                    // Same on the horizontal axis: a West leg 150 wide with Right 790 gets left
                    // 1000 − 790 − 150 = 60.
                    if (!double.IsNaN(left))
                    {
                        right = left + element.DesiredSize.Width;
                    }
                    else
                    {
                        left = 1000.0 - right - element.DesiredSize.Width;
                    }

                    // Math.Max keeps a width or height from going negative, which the Rect
                    // constructor would not accept.
                    Rect current = new Rect(
                        left, 
                        top,
                        Math.Max(0.0, right - left), 
                        Math.Max(0.0, bottom - top)
                    );

                    // The first rectangle seeds bounds, because a union with the zero rectangle
                    // would stretch the result to include the origin.
                    if (bounds != new Rect())
                    {
                        bounds.Union(current);
                    }
                    else
                    {
                        bounds = current;
                    }
                }

                // Adds a 30-unit margin on every side, e.g. a horizontal span of 60..940 becomes
                // 30..970.
                bounds.Inflate(30, 30);
            }
            else
            {
                // An override is used exactly as given, with no margin added.
                bounds = this.OverrideBounds.Value;
            }

            // Covers every child, the centre Viewbox included; the site and centre presenters are
            // not added yet.
            foreach (FrameworkElement element in this.Children.Cast<FrameworkElement>())
            {
                Size size = element.DesiredSize;
                // Collapses anything whose measured size is at most 12 in both directions, such as
                // a leg whose template rendered next to nothing.
                if (size.Width <= 12 && size.Height <= 12)
                {
                    element.Visibility = Visibility.Collapsed;
                }

                // The canvas is about to shrink from 1000 to bounds.Width, and Right is measured
                // from the new right edge, so Right anchors drop by bounds.Left + (1000 −
                // bounds.Right), which equals 1000 − bounds.Width. With bounds 100..900 the shift
                // is 200, so Right 707 becomes 507 and the right edge stays at x = 293, in line
                // with Left-anchored items before the translation below.
                double right = GetRight(element);
                if (!double.IsNaN(right))
                {
                    SetRight(element, right - (bounds.Left + (1000.0 - bounds.Right)));
                }

                // The same correction vertically: with bounds 150..850 each Bottom offset drops by
                // 300.
                double bottom = GetBottom(element);
                if (!double.IsNaN(bottom))
                {
                    SetBottom(element, bottom - (bounds.Top + (1000.0 - bounds.Bottom)));
                }
            }

            // Bounds keeps the rectangle in design-space coordinates; Width and Height then crop
            // the canvas to its size.
            this.Bounds = bounds;
            this.Width = bounds.Width;
            this.Height = bounds.Height;

            if (this.SiteTemplate != null)
            {
                // Width and Height are bound to this control so the site template covers the whole
                // cropped area; with no Canvas offsets it starts at 0,0.
                this.sitePresenter = new ContentPresenter() {
                    Content = this.Site,
                    ContentTemplate = this.SiteTemplate,                    
                };

                // Set presenter size using this' size
                this.sitePresenter.SetBinding(ContentPresenter.WidthProperty, new Binding("Width") {
                    Source = this,
                });
                this.sitePresenter.SetBinding(ContentPresenter.HeightProperty, new Binding("Height") {
                    Source = this,
                });

                // Added after the bounds pass, so its full-area size never feeds back into the
                // bounds.
                this.Children.Add(this.sitePresenter);
            }

            if (this.SiteCentreTemplate != null)
            {
                // Sits exactly over the centre Viewbox and draws above it because it is added
                // later.
                this.siteCentrePresenter = new ContentPresenter() {
                    Content = this.Site,
                    ContentTemplate = this.SiteCentreTemplate,
                    Width = 500,
                    Height = 500,
                };
                SetLeft(this.siteCentrePresenter, 250);
                SetTop(this.siteCentrePresenter, 250);
                this.Children.Add(this.siteCentrePresenter);                    
            }

            // Moves the whole drawing so bounds.Left,bounds.Top lands at the canvas origin; bounds
            // starting at 100,150 shift everything by −100,−150.
            this.RenderTransform = new TranslateTransform(-bounds.Left, -bounds.Top);

            if (this.sitePresenter != null)
            {
                // Cancels the canvas shift for the site presenter so it stays aligned with the
                // visible cropped area.
                this.sitePresenter.RenderTransform = new TranslateTransform(bounds.Left, bounds.Top);
            }
        }

        /// <summary>
        /// The same pass as Refresh but over SiteVolumeBin.VolumeLegs. It skips the MCClass check
        /// and the HidingSizeTolerance test, and its centre presenter shows the bin; placement,
        /// bounds, cropping and translation match Refresh, so a geometry change in one pass needs
        /// the same change in the other to keep both layouts aligned.
        /// </summary>
        private void RefreshForSiteVolumeBin()
        {
            // Clear previous contents
            this.Children.OfType<Border>()
                .Select(b => (ContentPresenter)b.Child)
                .ToList()
                .ForEach(p => p.Content = null);

            this.Children.Clear();
            this.Children.Add(this.centreImageBox);

            // Needs both inputs; a call with either missing leaves only the centre image.
            if (this.Site == null || this.SiteVolumeBin == null)
            {
                return;
            }

            if (this.SiteTemplate == null && this.SiteCentreTemplate == null && this.LegTemplate == null && this.LegTemplateSelector == null)
            {
                return;
            }

            // Each bin leg still needs Orientation and OrientationName for placement and tagging.
            foreach (var leg in this.SiteVolumeBin.VolumeLegs)
            {
                var template = this.LegTemplateSelector == null ? this.LegTemplate : this.LegTemplateSelector.SelectTemplate(leg, this);

                var legPresenter = new ContentPresenter() {
                    Content = leg,
                    ContentTemplate = template,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                };
                // Measured as in Refresh, but no tolerance test follows; only
                // legPresenter_SizeChanged and the 12-unit collapse can hide a leg here.
                legPresenter.Measure(new Size(200, 200));

                legPresenter.SizeChanged += new SizeChangedEventHandler(this.legPresenter_SizeChanged);

                Border presenterHolder = new Border() {
                    Child = legPresenter,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                };
                presenterHolder.SetBinding(Border.BackgroundProperty, new Binding("LegBackground") {
                    Source = this,
                });

                SiteDisplayItem item = new SiteDisplayItem() {
                    Content = presenterHolder,
                    DataContext = leg,
                };

                // Same offset table as Refresh; the two must match for both layouts to sit around
                // the same centre image.
                switch (leg.Orientation)
                {
                    default:
                        break;
                    case enumSILegOrientations.North:
                        Canvas.SetLeft(item, 293);
                        Canvas.SetBottom(item, 780);
                        item.Width = 414;
                        break;
                    case enumSILegOrientations.NorthEast:
                        Canvas.SetLeft(item, 707);
                        Canvas.SetBottom(item, 707);
                        break;
                    case enumSILegOrientations.East:
                        Canvas.SetLeft(item, 790);
                        Canvas.SetTop(item, 293);
                        item.Height = 414;
                        break;
                    case enumSILegOrientations.SouthEast:
                        Canvas.SetLeft(item, 707);
                        Canvas.SetTop(item, 707);
                        break;
                    case enumSILegOrientations.South:
                        Canvas.SetLeft(item, 293);
                        Canvas.SetTop(item, 790);
                        item.Width = 414;
                        break;
                    case enumSILegOrientations.SouthWest:
                        Canvas.SetRight(item, 707);
                        Canvas.SetTop(item, 707);
                        break;
                    case enumSILegOrientations.West:
                        Canvas.SetRight(item, 790);
                        Canvas.SetTop(item, 293);
                        item.Height = 414;
                        break;
                    case enumSILegOrientations.NorthWest:
                        Canvas.SetRight(item, 707);
                        Canvas.SetBottom(item, 707);
                        break;
                }

                item.Tag = leg.OrientationName;
                this.Children.Add(item);
            }

            // Forces layout so DesiredSize is current before the bounds are read.
            this.Measure(new Size(1000.0, 1000.0));
            this.Arrange(new Rect(new Point(0, 0), this.DesiredSize));
            this.UpdateLayout();

            Rect bounds = new Rect();

            // Same bounds computation as Refresh, including the skip of the centre Viewbox and the
            // 30-unit margin.
            if (!this.OverrideBounds.HasValue)
            {
                foreach (FrameworkElement element in this.Children.Cast<FrameworkElement>())
                {
                    var top = GetTop(element);
                    var left = GetLeft(element);
                    var bottom = GetBottom(element);
                    var right = GetRight(element);

                    if (element == this.centreImageBox)
                    {
                        // Don't calculate relative to sizes, since the Viewboxes are 10x too big
                        continue;
                    }

                    if (!double.IsNaN(top))
                    {
                        bottom = top + element.DesiredSize.Height;
                    }
                    else
                    {
                        top = 1000.0 - bottom - element.DesiredSize.Height;
                    }

                    if (!double.IsNaN(left))
                    {
                        right = left + element.DesiredSize.Width;
                    }
                    else
                    {
                        left = 1000.0 - right - element.DesiredSize.Width;
                    }

                    Rect current = new Rect(left, top, Math.Max(0.0, right - left), Math.Max(0.0, bottom - top));
                    if (bounds != new Rect())
                    {
                        bounds.Union(current);
                    }
                    else
                    {
                        bounds = current;
                    }
                }

                bounds.Inflate(30, 30);
            }
            else
            {
                bounds = this.OverrideBounds.Value;
            }

            // Collapses tiny elements and re-anchors Right and Bottom offsets for the cropped
            // size, exactly as in Refresh.
            foreach (FrameworkElement element in this.Children.Cast<FrameworkElement>())
            {
                Size size = element.DesiredSize;
                if (size.Width <= 12 && size.Height <= 12)
                {
                    element.Visibility = Visibility.Collapsed;
                }

                var right = GetRight(element);
                if (!double.IsNaN(right))
                {
                    SetRight(element, right - (bounds.Left + (1000.0 - bounds.Right)));
                }

                var bottom = GetBottom(element);
                if (!double.IsNaN(bottom))
                {
                    SetBottom(element, bottom - (bounds.Top + (1000.0 - bounds.Bottom)));
                }
            }

            this.Bounds = bounds;
            this.Width = bounds.Width;
            this.Height = bounds.Height;

            if (this.SiteTemplate != null)
            {
                // The full-area template still receives the Site, not the bin.
                this.sitePresenter = new ContentPresenter() {
                    Content = this.Site,
                    ContentTemplate = this.SiteTemplate,
                };
                this.sitePresenter.SetBinding(ContentPresenter.WidthProperty, new Binding("Width") {
                    Source = this,
                });
                this.sitePresenter.SetBinding(ContentPresenter.HeightProperty, new Binding("Height") {
                    Source = this,
                });
                this.Children.Add(this.sitePresenter);
            }

            if (this.SiteCentreTemplate != null)
            {
                // Here the centre template's content is the bin, so a SiteCentreTemplate used in
                // both modes receives either a Site or a SiteVolumeBin.
                this.siteCentrePresenter = new ContentPresenter() {
                    Content = this.SiteVolumeBin,
                    ContentTemplate = this.SiteCentreTemplate,
                    Width = 500,
                    Height = 500,
                };
                Canvas.SetLeft(this.siteCentrePresenter, 250);
                Canvas.SetTop(this.siteCentrePresenter, 250);
                this.Children.Add(this.siteCentrePresenter);                    
            }

            // Same translation as Refresh, placing the bounds' top-left corner at the origin.
            this.RenderTransform = new TranslateTransform(-bounds.Left, -bounds.Top);

            if (this.sitePresenter != null)
            {
                this.sitePresenter.RenderTransform = new TranslateTransform(bounds.Left, bounds.Top);
            }
        }

        /// <summary>
        /// Rectangle used by the last completed pass, in design-space coordinates; an early return
        /// leaves it unchanged.
        /// </summary>
        public Rect Bounds { get; private set; }

        /// <summary>
        /// No default value, so null means the bounds are measured from the legs; any non-null
        /// rectangle replaces them.
        /// </summary>
        public static DependencyProperty OverrideBoundsProperty = DependencyProperty.Register(
            "OverrideBounds", typeof(Rect?), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnOverrideBoundsChanged(e);
                })
            )
        );

        public Rect? OverrideBounds
        {
            get => (Rect?)GetValue(OverrideBoundsProperty);
            set => SetValue(OverrideBoundsProperty, value);
        }
        
        /// <summary>
        /// Always rebuilds through Refresh, the Site path, even when SiteVolumeBin is set.
        /// </summary>
        private void OnOverrideBoundsChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Runs when a leg presenter's rendered size changes and sets visibility from DesiredSize
        /// alone: at most 28 wide or at most 28 high gives Hidden, anything else Visible. This can
        /// reveal a leg that Refresh hid; with HidingSizeTolerance 50, an East leg 40 wide starts
        /// Hidden and becomes Visible here.
        /// </summary>
        private void legPresenter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only ContentPresenter senders are handled; anything else is ignored.
            var presenter = sender as ContentPresenter;
            if (presenter == null)
                return;

            Size size = presenter.DesiredSize;
            if (size.Width <= 28)
            {
                presenter.Visibility = Visibility.Hidden;
                return;
            }

            size = presenter.DesiredSize;
            if (size.Height <= 28)
            {
                presenter.Visibility = Visibility.Hidden;
                return;
            }

            presenter.Visibility = Visibility.Visible;
        }


        // Property for the SiteVolumeBin
        public static DependencyProperty SiteVolumeBinProperty = DependencyProperty.Register(
            "SiteVolumeBin", typeof(SiteVolumeBin), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnSiteVolumeBinChanged(e);
                })
            )
        );

        /// <summary>
        /// A non-null bin while Site is set switches the following refreshes to
        /// RefreshForSiteVolumeBin; setting it back to null returns to Refresh.
        /// </summary>
        public SiteVolumeBin SiteVolumeBin
        {
            get => (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
            set => SetValue(SiteVolumeBinProperty, value);
        }

        // Property for the Site
        public static DependencyProperty SiteProperty = DependencyProperty.Register(
            "Site", typeof(Site), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnSiteChanged(e);
                })
            )
        );

        /// <summary>
        /// The main input; a change updates the centre image's Site before the layout is rebuilt.
        /// </summary>
        public Site Site
        {
            get => (Site)GetValue(SiteProperty);
            set => SetValue(SiteProperty, value);
        }

        // Property for the NetworkSite
        public static DependencyProperty NetworkSiteProperty = DependencyProperty.Register(
            "NetworkSite", typeof(NetworkSite), typeof(SiteDisplay), new PropertyMetadata(
                null
            )
        );

        /// <summary>
        /// Has no change callback: setting it alone neither rebuilds nor recomputes
        /// AssignSchemeNetworkSiteOutputSet, so it has to be set before AssignScheme. DisplayMC
        /// also reads it to choose the network caption.
        /// </summary>
        public NetworkSite NetworkSite
        {
            get => (NetworkSite)GetValue(NetworkSiteProperty);
            set => SetValue(NetworkSiteProperty, value);
        }
        
        private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            // Updated first so the centre image already shows the new site when the legs are laid
            // out around it.
            this.centreImage.Site = this.Site;

            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }

        private void OnSiteVolumeBinChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }

        // Property for the AssignScheme
        public static DependencyProperty AssignSchemeProperty = DependencyProperty.Register(
            "AssignScheme", typeof(AssignScheme), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnAssignSchemeChanged(e);
                })
            )
        );

        public AssignScheme AssignScheme
        {
            get => (AssignScheme)GetValue(AssignSchemeProperty);
            set => SetValue(AssignSchemeProperty, value);
        }

        private void OnAssignSchemeChanged(DependencyPropertyChangedEventArgs e)
        {
            // Needs both values; otherwise AssignSchemeNetworkSiteOutputSet keeps whatever it held
            // before.
            if ((this.AssignScheme != null && this.NetworkSite != null))
            {
                this.AssignSchemeNetworkSiteOutputSet = this.AssignScheme.GetNetworkSiteOutputset(this.NetworkSite);
            }

            // Rebuilds through Refresh even when SiteVolumeBin is set.
            this.Refresh();
        }

        // Property for the Outputset
        public static DependencyProperty AssignSchemeNetworkSiteOutputSetProperty = DependencyProperty.Register(
            "AssignSchemeNetworkSiteOutputSet", typeof(Outputset), typeof(SiteDisplay), new PropertyMetadata(
                null
            )
        );

        /// <summary>
        /// Written only by OnAssignSchemeChanged within this class.
        /// </summary>
        public Outputset AssignSchemeNetworkSiteOutputSet
        {
            get => (Outputset)GetValue(AssignSchemeNetworkSiteOutputSetProperty);
            set => SetValue(AssignSchemeNetworkSiteOutputSetProperty, value);
        }

        // Property for MovementClassDisplayInfo
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register(
            "MovementDisplayInfo", typeof(Res_movementdisplay), typeof(SiteDisplay), new PropertyMetadata(
                null
            )
        );

        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }

        // Property for MC
        public static DependencyProperty MCClassProperty = DependencyProperty.Register(
            "MCClass", typeof(int), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnMCChanged(e);
                })
            )
        );

        /// <summary>
        /// Default 0. A non-zero value turns on the per-leg output check in Refresh and chooses
        /// which class AddMCTextBlock names; 0 selects the mc_name_0_special resource text.
        /// </summary>
        public int MCClass
        {
            get => (int)GetValue(MCClassProperty);
            set => SetValue(MCClassProperty, value);
        }

        private void OnMCChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }
        
        // Property for the SiteTemplate
        public static DependencyProperty SiteTemplateProperty = DependencyProperty.Register(
            "SiteTemplate", typeof(DataTemplate), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnSiteTemplateChanged(e);
                })
            )
        );

        public DataTemplate SiteTemplate
        {
            get => (DataTemplate)GetValue(SiteTemplateProperty);
            set => SetValue(SiteTemplateProperty, value);
        }

        private void OnSiteTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }
        
        // Property for the SiteCentreTemplate
        public static DependencyProperty SiteCentreTemplateProperty = DependencyProperty.Register(
            "SiteCentreTemplate", typeof(DataTemplate), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnSiteCentreTemplateChanged(e);
                })
            )
        );

        public DataTemplate SiteCentreTemplate
        {
            get => (DataTemplate)GetValue(SiteCentreTemplateProperty);
            set => SetValue(SiteCentreTemplateProperty, value);
        }

        private void OnSiteCentreTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }

        // Property for the LegTemplate
        public static DependencyProperty LegTemplateProperty = DependencyProperty.Register(
            "LegTemplate", typeof(DataTemplate), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnLegTemplateChanged(e);
                })
            )
        );

        public DataTemplate LegTemplate
        {
            get => (DataTemplate)GetValue(LegTemplateProperty);
            set => SetValue(LegTemplateProperty, value);
        }

        private void OnLegTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }
        
        // Property for the LegTemplateSelector
        public static DependencyProperty LegTemplateSelectorProperty = DependencyProperty.Register(
            "LegTemplateSelector", typeof(DataTemplateSelector), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnLegTemplateSelectorChanged(e);
                })
            )
        );

        /// <summary>
        /// Takes priority over LegTemplate whenever it is set.
        /// </summary>
        public DataTemplateSelector LegTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(LegTemplateSelectorProperty);
            set => SetValue(LegTemplateSelectorProperty, value);
        }

        private void OnLegTemplateSelectorChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((this.Site != null && this.SiteVolumeBin != null))
            {
                this.RefreshForSiteVolumeBin();
            }
            else
            {
                this.Refresh();
            }
        }

        // Property for the LegBackground
        public static DependencyProperty LegBackgroundProperty = DependencyProperty.Register(
            "LegBackground", typeof(Brush), typeof(SiteDisplay)    
        );

        /// <summary>
        /// Has no change callback; each leg's Border background is bound to it, so a new brush
        /// applies without a rebuild.
        /// </summary>
        public Brush LegBackground
        {
            get => (Brush)GetValue(LegBackgroundProperty);
            set => SetValue(LegBackgroundProperty, value);
        }

        public static DependencyProperty ShowIntersectionIdProperty = DependencyProperty.Register(
            "ShowIntersectionId", typeof(bool), typeof(SiteDisplay), new PropertyMetadata(
                new PropertyChangedCallback(
                    delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((SiteDisplay)s).OnShowIntersectionIdChanged(e);
                    }
                )
            )
        );

        public bool ShowIntersectionId
        {
            get => (bool)GetValue(ShowIntersectionIdProperty);
            set => SetValue(ShowIntersectionIdProperty, value);
        }
        
        /// <summary>
        /// Assigning a local value in the false branch replaces the binding, so switching the
        /// option back on creates a fresh binding to Site.Intersectionid.
        /// </summary>
        private void OnShowIntersectionIdChanged(DependencyPropertyChangedEventArgs e)
        {
            if (this.ShowIntersectionId)
            {
                this.centreImage.SetBinding(SimpleSite.TextProperty, new Binding("Site.Intersectionid") {
                    Source = this,
                });
            }
            else
            {
                this.centreImage.Text = "";
            }
        }

        // Property for the IsCirculatingDisplay
        public static DependencyProperty IsCirculatingDisplayProperty = DependencyProperty.Register(
            "IsCirculatingDisplay", typeof(bool), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                    delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((SiteDisplay)s).OnIsCirculatingDisplayChanged(e);
                    }
                )
            )
        );

        public bool IsCirculatingDisplay
        {
            get => (bool)GetValue(IsCirculatingDisplayProperty);
            set => SetValue(IsCirculatingDisplayProperty, value);
        }

        private void OnIsCirculatingDisplayChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        // Property for the Element selected by the user.
        public static DependencyProperty SelectionProperty = DependencyProperty.Register(
            "Selection", typeof(object), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnSelectionChanged(e);
                })
            )
        );

        /// <summary>
        /// Any object is accepted; only an exact Phasemovement_ped type sets IsSelectionPed.
        /// </summary>
        public object Selection
        {
            get => GetValue(SelectionProperty);
            set => SetValue(SelectionProperty, value);
        }

        public static DependencyProperty SelectionsProperty = DependencyProperty.Register(
            "Selections", typeof(IEnumerable<object>), typeof(SiteDisplay), new PropertyMetadata(new PropertyChangedCallback(
                delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((SiteDisplay)s).OnSelectionsChanged(e);
                }
            )
        ));

        public IEnumerable<object> Selections
        {
            get => (IEnumerable<object>)GetValue(SelectionsProperty);
            set => SetValue(SelectionsProperty, value);
        }

        /// <summary>
        /// A new Selections value rebuilds the layout only when RefreshOnSelectionChanged is true.
        /// </summary>
        private void OnSelectionsChanged(DependencyPropertyChangedEventArgs e)
        {
            if (this.RefreshOnSelectionChanged)
            {
                this.Refresh();
            }
        }

        public static DependencyProperty IsSelectionPedProperty = DependencyProperty.Register(
            "IsSelectionPed", typeof(bool), typeof(SiteDisplay), null
        );

        /// <summary>
        /// Derived from Selection by OnSelectionChanged; it is registered with no metadata, so
        /// setting it directly triggers nothing.
        /// </summary>
        public bool IsSelectionPed
        {
            get => (bool)GetValue(IsSelectionPedProperty);
            set => SetValue(IsSelectionPedProperty, value);
        }

        private void OnSelectionChanged(DependencyPropertyChangedEventArgs e)
        {
            if (this.RefreshOnSelectionChanged)
            {
                this.Refresh();                
            }
            // The GetType() comparison means a subclass of Phasemovement_ped leaves IsSelectionPed
            // false.
            if (this.Selection != null && this.Selection.GetType() == typeof(Phasemovement_ped))
            {
                this.IsSelectionPed = true;
            }
            else
            {
                this.IsSelectionPed = false;
            }
        }

        /// <summary>
        /// Plain field, false by default, so selection changes do not rebuild the layout unless a
        /// caller turns this on.
        /// </summary>
        private bool refreshOnSelectionChanged;

        public bool RefreshOnSelectionChanged
        {
            get => refreshOnSelectionChanged;
            set => refreshOnSelectionChanged = value;
        }

        /// <summary>
        /// Default true; bound one-way into the centre image in the constructor.
        /// </summary>
        public static DependencyProperty ShowSiteTypeIconProperty = DependencyProperty.Register(
            "ShowSiteTypeIcon", typeof(bool), typeof(SiteDisplay), new PropertyMetadata(true)
        );

        public bool ShowSiteTypeIcon
        {
            get => (bool)GetValue(ShowSiteTypeIconProperty);
            set => SetValue(ShowSiteTypeIconProperty, value);
        }

        public static DependencyProperty ShowRoadNamesProperty = DependencyProperty.Register(
            "ShowRoadNames", typeof(bool), typeof(SiteDisplay), new PropertyMetadata(true)
        );

        public bool ShowRoadNames
        {
            get => (bool)GetValue(ShowRoadNamesProperty);
            set => SetValue(ShowRoadNamesProperty, value);
        }

        /// <summary>
        /// Picks the caption variant: 1 when NetworkSite is set, 0 otherwise.
        /// </summary>
        public void DisplayMC(FlowDocument doc)
        {
            if (NetworkSite != null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(0, doc);
            }
        }

        /// <summary>
        /// Fills the Run named movementClassName. Type 0 reads the class name from a
        /// SiteMovementDisplayFlowDoc's Site, type 1 from a NetworkSiteMovementDisplayFlowDoc's
        /// NetworkSite.Site, and any other value runs only the resource fallback.
        /// </summary>
        protected void AddMCTextBlock(int type, FlowDocument flowdoc)
        {
            // At most one of these casts succeeds; for a document of neither type both are null
            // and only the fallback text below applies.
            SiteMovementDisplayFlowDoc  siteReportDoc = flowdoc as SiteMovementDisplayFlowDoc;
            NetworkSiteMovementDisplayFlowDoc networkSiteReportDoc = flowdoc as NetworkSiteMovementDisplayFlowDoc;
            string textToAdd = "";

            // Without a Run of that name in the document's name scope there is nowhere to write,
            // so the document is left unchanged.
            Run childRun = flowdoc.FindName("movementClassName") as Run;

            if (childRun == null)
            {
                return;
            }

            if (type == 0)
            {
                if (siteReportDoc != null)
                {
                    if (MCClass != 0)
                    {
                        // Looks up the class by MC_class among the site's included classes; no
                        // match leaves the text empty so the resource fallback below takes over.
                        textToAdd = siteReportDoc.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass) is var siteMC && siteMC != null ? "Movement Class: " + siteMC.Name_ForDisplay : "";
                    }
                    else
                    {
                        textToAdd = TryFindResource("mc_name_0_special") as String;
                    }
                }

                // The style is applied even when the document is not a SiteMovementDisplayFlowDoc.
                childRun.Style = TryFindResource("outputReportStyleParagraphSiteName") as Style;
            }
            else if (type == 1)
            {
                if (networkSiteReportDoc != null && networkSiteReportDoc.NetworkSite != null)
                {
                    if (MCClass != 0)
                    {
                        // The same lookup through the network site's own Site.
                        textToAdd = networkSiteReportDoc.NetworkSite.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass) is var networkMC && networkMC != null ? "Movement Class: " + networkMC.Name_ForDisplay : "";
                    }
                    else
                    {
                        textToAdd = TryFindResource("mc_name_0_special") as String;
                    }
                }

                childRun.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
            }

            // Fallback when no name was found: MCClass 3 becomes "Movement Class: " plus the
            // mc_name_3 resource, and a missing resource leaves just the prefix because
            // concatenating null adds nothing.
            if (textToAdd.Equals(""))
            {
                if (MCClass != 0)
                {
                    textToAdd = "Movement Class: " + TryFindResource("mc_name_" + MCClass);
                }
                else
                {
                    textToAdd = TryFindResource("mc_name_0_special") as String;
                }
            }

            // The two leading line breaks set the caption apart from the text before the Run.
            childRun.Text = "\n\n" + textToAdd;
        }

        /// <summary>
        ///      Force refresh
        /// </summary>
        internal void ForceRefresh()
        {
            // Dispatcher.Invoke runs Refresh synchronously on the control's thread, so a caller on
            // another thread waits until the rebuild finishes; it always takes the Site path.
            this.Dispatcher.Invoke(delegate () { this.Refresh(); });
        }
    }
}
