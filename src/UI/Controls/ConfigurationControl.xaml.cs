/*
 * A WPF user control that draws a network configuration on a canvas and accepts dropped sites,
 * networks and assign-scheme zones. Most of its state sits in static dependency properties behind
 * instance wrappers, while drag and mouse tracking use plain fields. When the Configuration value
 * changes, OnConfigurationChanged stops listening to the old configuration's collection events,
 * removes its site, zone and link elements from the canvas, and starts listening to the new one.
 * ZoomToFit walks the canvas children to build a bounding rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using AlroVex.SI.UI.Classes;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.AssignNetwork;

using Tenduke.Client;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Annotations;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for ConfigurationControl.xaml
    /// </summary>
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<AlroVex.SI.Data.Site>, IAcceptsDropData<AlroVex.SI.Data.Network>, IAcceptsDropData<AlroVex.SI.Data.AssignSchemeZone>
    {
        /// <summary>
        /// Backing fields for the lazily created brushes below; each stays null until its getter
        /// first runs.
        /// </summary>
        private SolidColorBrush _selectedBrush;
        private SolidColorBrush _unSelectedBrush;
        private SolidColorBrush _unSelectedZoneBrush;

        /// <summary>
        /// One preview adorner each for site, connection, network and zone drops, matching the
        /// kinds of data this control accepts.
        /// </summary>
        private DropPreviewAdorner siteAdorner;
        private DropPreviewAdorner connectionAdorner;
        private DropPreviewAdorner networkAdorner;
        private DropPreviewAdorner zoneAdorner;

        public static DependencyProperty ScaleProperty;
        public static DependencyProperty NewAddedSitesProperty;
        public static DependencyProperty NewAddedLinksProperty;
        public static DependencyProperty NewAddedZoneConnectionsProperty;
        public static DependencyProperty NewAddedZonesProperty;
        public static DependencyProperty AssignSchemeProperty;
        public static DependencyProperty ConfigurationProperty;
        public static DependencyProperty IsSelectionOnlyModeProperty;
        public static DependencyProperty IsNetworkSelectionModeProperty;
        public static DependencyProperty IsStaticNetworkModeProperty;
        public static DependencyProperty IsDisableNewZoneLinksProperty;

        /// <summary>
        /// Mouse and drag tracking state; the constructor sets only the stroke thickness, so the
        /// points, brushes and flags start at their default values.
        /// </summary>
        Point dragStartPoint;
        Point currentMousePoint;
        Point lastMousePoint;
        double currentStrokeThickness;
        Brush currentApproachBrush;
        Brush currentExitBrush;
        bool dragMouseMoved;
        bool isDragging;

        public static DependencyProperty SelectedSiteProperty;
        public static DependencyProperty SelectedZoneProperty;

        private List<NetworkConfigurationSite> _selectedSites;
        public static readonly DependencyProperty SelectedSitesProperty;

        private List<AssignConfigurationZone> _selectedZones;
        public static readonly DependencyProperty SelectedZonesProperty;

        public ConfigurationControl()
        {
            // Assigned ahead of InitializeComponent, so the field already holds 3.0 before any
            // element built from the XAML exists.
            currentStrokeThickness = 3.0;
            InitializeComponent();

            // Written after InitializeComponent through the dependency property, so the view
            // starts at a 1:1 zoom.
            Scale = 1.0;
        }

        public SolidColorBrush SelectedBrush
        {
            get
            {
                // The red, green and blue components are equal, so the brush is a neutral grey.
                if (_selectedBrush == null)
                    _selectedBrush = new SolidColorBrush(Color.FromRgb(0xCC, 0xCC, 0xCC));
                return _selectedBrush;
            }
        }

        public SolidColorBrush UnSelectedBrush
        {
            get
            {
                // Brushes.White is a shared frozen brush, so callers can read it, but setting its
                // Color throws.
                if (_unSelectedBrush == null)
                    _unSelectedBrush = Brushes.White;
                return _unSelectedBrush;
            }
        }

        public SolidColorBrush UnSelectedZoneBrush
        {
            get
            {
                // Brushes.Transparent is also frozen and shared, so treat it as read-only, as with
                // the white brush.
                if (_unSelectedZoneBrush == null)
                    _unSelectedZoneBrush = Brushes.Transparent;
                return _unSelectedZoneBrush;
            }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public List<NetworkConfigurationSite> NewAddedSites
        {
            get { return (List<NetworkConfigurationSite>)GetValue(NewAddedSitesProperty); }
            set { SetValue(NewAddedSitesProperty, value); }
        }

        public List<NetworkConfigurationLink> NewAddedLinks
        {
            get { return (List<NetworkConfigurationLink>)GetValue(NewAddedLinksProperty); }
            set { SetValue(NewAddedLinksProperty, value); }
        }

        public List<AssignConfigurationZoneConnection> NewAddedZoneConnections
        {
            get { return (List<AssignConfigurationZoneConnection>)GetValue(NewAddedZoneConnectionsProperty); }
            set { SetValue(NewAddedZoneConnectionsProperty, value); }
        }

        public List<AssignConfigurationZone> NewAddedZones
        {
            get { return (List<AssignConfigurationZone>)GetValue(NewAddedZonesProperty); }
            set { SetValue(NewAddedZonesProperty, value); }
        }

        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        /// <summary>
        /// Configuration for this layout
        /// </summary>
        public NetworkConfiguration Configuration
        {
            get { return (NetworkConfiguration)GetValue(ConfigurationProperty); }
            set { SetValue(ConfigurationProperty, value); }
        }

        public bool IsSelectionOnlyMode
        {
            get { return (bool)GetValue(IsSelectionOnlyModeProperty); }
            set { SetValue(IsSelectionOnlyModeProperty, value); }
        }

        public bool IsNetworkSelectionMode
        {
            get { return (bool)GetValue(IsNetworkSelectionModeProperty); }
            set { SetValue(IsNetworkSelectionModeProperty, value); }
        }

        public bool IsStaticNetworkMode
        {
            get { return (bool)GetValue(IsStaticNetworkModeProperty); }
            set { SetValue(IsStaticNetworkModeProperty, value); }
        }

        public bool IsDisableNewZoneLinks
        {
            get { return (bool)GetValue(IsDisableNewZoneLinksProperty); }
            set { SetValue(IsDisableNewZoneLinksProperty, value); }
        }

        /// <summary>
        /// Handle a change of configuration. Clears old elements, makes sure
        /// we are subscribed to the new configuration elements' events.
        /// </summary>
        /// <param name="e"></param>
        private void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
        {
            // OldValue is null on the first assignment, and in that case the cleanup block is
            // skipped.
            NetworkConfiguration oldConfig = (NetworkConfiguration)e.OldValue;

            if (oldConfig != null)
            {
                // Unsubscribe first so that collection changes in the replaced configuration no
                // longer reach this control.
                oldConfig.CollectionChanged -= Configuration_CollectionChanged;

                // ToList takes a snapshot because removing from canvas.Children while enumerating
                // it directly would throw InvalidOperationException.
                foreach (FrameworkElement child in canvas.Children.OfType<FrameworkElement>().ToList())
                {
                    // Only these six element kinds are removed, and any other canvas child stays
                    // in place.
                    if (child is AssignNetworkZoneConnection ||
                        child is SiteControl ||
                        child is ZoneControl ||
                        child is NetworkLink ||
                        child is NetworkLinkPoint1 ||
                        child is NetworkLinkPoint2)
                    {
                        canvas.Children.Remove(child);
                    }
                }
            }
            // Reads the new value through the property, and a null configuration leaves the
            // control with no subscription.
            if (Configuration != null)
            {
                Configuration.CollectionChanged += Configuration_CollectionChanged;
            }
        }

        private void ZoomToFit()
        {
            // The box starts inverted, with the minimum at the canvas size and the maximum at
            // zero, so the first child replaces both; for example, on an 800-wide canvas a child
            // with Left 100 and Right 300 gives bboxX1 100 and bboxX2 300.
            double bboxX1 = canvas.Width;
            double bboxY1 = canvas.Height;
            double bboxX2 = 0;
            double bboxY2 = 0;

            foreach (UIElement _el in canvas.Children)
            {
                bboxX1 = Math.Min(Canvas.GetLeft(_el), bboxX1);
                // Canvas.GetRight reads the attached Right value, not Left plus the element's
                // width, and Canvas.GetBottom likewise reads Bottom.
                bboxX2 = Math.Max(Canvas.GetRight(_el), bboxX2);
                bboxY1 = Math.Min(Canvas.GetTop(_el), bboxY1);
                bboxY2 = Math.Max(Canvas.GetBottom(_el), bboxY2);
            }

            // Converts the two corners into a Rect, with width and height taken as the differences
            // between the maximum and minimum edges.
            Rect bbox = new Rect(bboxX1, bboxY1, bboxX2 - bboxX1, bboxY2 - bboxY1);
        }
    }
}
