using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The network, scheme, routes and drawing options the layout is drawn from: a change of any
    /// of them draws the layout again (Refresh).
    /// </summary>
    public partial class NetworkConfigurationLayout
    {
        public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register(nameof(Network), typeof(Network),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(null, OnLayoutSourceChanged));

        public static readonly DependencyProperty AssignSchemeProperty = DependencyProperty.Register(nameof(AssignScheme), typeof(AssignScheme),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(null, OnLayoutSourceChanged));

        public static readonly DependencyProperty RouteProperty = DependencyProperty.Register(nameof(Route), typeof(Route),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(null, OnLayoutSourceChanged));

        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register(nameof(Routes), typeof(IEnumerable<Route>),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(null, OnLayoutSourceChanged));

        public static readonly DependencyProperty ShowHighlightsProperty = DependencyProperty.Register(nameof(ShowHighlights), typeof(bool),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(false, OnLayoutSourceChanged));

        public static readonly DependencyProperty ShowRouteArrowsProperty = DependencyProperty.Register(nameof(ShowRouteArrows), typeof(bool),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(false, OnLayoutSourceChanged));

        /// <summary>
        /// The link controls of the layout follow these three (they are bound to them).
        /// </summary>
        public static readonly DependencyProperty AllowSelectionProperty = DependencyProperty.Register(nameof(AllowSelection), typeof(bool),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(true));

        public static readonly DependencyProperty AllowDragOverProperty = DependencyProperty.Register(nameof(AllowDragOver), typeof(bool),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(false));

        public static readonly DependencyProperty IsUsedForLaneChangesSelectionProperty = DependencyProperty.Register(nameof(IsUsedForLaneChangesSelection), typeof(bool),
            typeof(NetworkConfigurationLayout), new PropertyMetadata(false));

        private NetworkLayoutStyle style = NetworkLayoutStyle.Classic;

        /// <summary>
        /// Whether a drawing selects the link end nearest the top left corner.
        /// </summary>
        public bool bSelectDefaultLeg;

        public Network Network
        {
            get { return (Network)GetValue(NetworkProperty); }
            set { SetValue(NetworkProperty, value); }
        }

        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        /// <summary>
        /// A single route: only its sites (and the links touching them) are drawn.
        /// </summary>
        public Route Route
        {
            get { return (Route)GetValue(RouteProperty); }
            set { SetValue(RouteProperty, value); }
        }

        /// <summary>
        /// A list of routes: only the sites on one of them are drawn.
        /// </summary>
        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        public bool ShowHighlights
        {
            get { return (bool)GetValue(ShowHighlightsProperty); }
            set { SetValue(ShowHighlightsProperty, value); }
        }

        public bool ShowRouteArrows
        {
            get { return (bool)GetValue(ShowRouteArrowsProperty); }
            set { SetValue(ShowRouteArrowsProperty, value); }
        }

        public bool AllowSelection
        {
            get { return (bool)GetValue(AllowSelectionProperty); }
            set { SetValue(AllowSelectionProperty, value); }
        }

        public bool AllowDragOver
        {
            get { return (bool)GetValue(AllowDragOverProperty); }
            set { SetValue(AllowDragOverProperty, value); }
        }

        public bool IsUsedForLaneChangesSelection
        {
            get { return (bool)GetValue(IsUsedForLaneChangesSelectionProperty); }
            set { SetValue(IsUsedForLaneChangesSelectionProperty, value); }
        }

        /// <summary>
        /// How the sites are drawn (the layout style of the network drawings, not a WPF style).
        /// </summary>
        public new NetworkLayoutStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                Refresh();
            }
        }

        private static void OnLayoutSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((NetworkConfigurationLayout)sender).Refresh();
        }
    }
}
