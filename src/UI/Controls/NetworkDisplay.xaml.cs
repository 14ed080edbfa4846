/*
 * Draws a network, a single route or a set of routes through the SimpleDisplay base, steered by
 * dependency properties whose change callbacks call Refresh. Changing Network moves the
 * NetworkLayoutChanged subscription from the old network to the new one, so layout edits redraw
 * the control. Refresh hands off to the base only while Network, Route or Routes is set, and
 * clears the canvas otherwise. The control also builds a lane-change legend anchored at its
 * bottom-left and formats worst-lane capacity adjustments, flagging some of them with footnote
 * "2". Dispose nulls the properties first, so their callbacks detach handlers before bindings are
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {

        #region dependency properties

        public static DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(NetworkDisplay),
            new PropertyMetadata(null, (o, e) => { ((NetworkDisplay)o).OnNetworkChanged(e); }));

        public static DependencyProperty AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(NetworkDisplay),
            new PropertyMetadata(null, (o, e) => { ((NetworkDisplay)o).OnAssignSchemeChanged(e); }));

        /// <summary>
        /// Shares the assign-scheme callback, so toggling this flag redraws only when both Network
        /// and AssignScheme are set.
        /// </summary>
        public static DependencyProperty IsAssignDisplayProperty = DependencyProperty.Register("IsAssignDisplay", typeof(bool), typeof(NetworkDisplay),
            new PropertyMetadata(false, (o, e) => { ((NetworkDisplay)o).OnAssignSchemeChanged(e); }));

        public static DependencyProperty SelectedNetworkSiteProperty = DependencyProperty.Register("SelectedNetworkSite", typeof(NetworkSite), typeof(NetworkDisplay),
            new PropertyMetadata(null, (o, e) => { ((NetworkDisplay)o).OnSelectedNetworkSiteChanged(e); }));

        public static DependencyProperty RouteProperty = DependencyProperty.Register("Route", typeof(Route), typeof(NetworkDisplay),
            new PropertyMetadata(null, (o, e) => { ((NetworkDisplay)o).OnRouteChanged(e); }));

        public static DependencyProperty RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(NetworkDisplay),
            new PropertyMetadata(null, (o, e) => { ((NetworkDisplay)o).RoutesChanged(e); }));

        public static DependencyProperty ShowRouteAsPartOfNetworkProperty = DependencyProperty.Register("ShowRouteAsPartOfNetwork", typeof(bool), typeof(NetworkDisplay),
            new PropertyMetadata(false, (o, e) => { ((NetworkDisplay)o).OnShowRouteAsPartOfNetworkChanged(e); }));

        /// <summary>
        /// Has no change callback; setting it does not redraw until some other property triggers
        /// Refresh.
        /// </summary>
        public static DependencyProperty IsAssignOutputProperty = DependencyProperty.Register("IsAssignOutput", typeof(bool), typeof(NetworkDisplay));

        /// <summary>
        /// Like IsAssignOutput, registered without a callback, so a new value takes effect only on
        /// the next refresh.
        /// </summary>
        public static DependencyProperty NetworkSitesSubNetworkProperty = DependencyProperty.Register("NetworkSitesSubNetwork", typeof(IEnumerable<NetworkSite>), typeof(NetworkDisplay));

        /// <summary>
        /// Uses the same callback as ShowRouteAsPartOfNetwork, so either flag changing causes a
        /// full Refresh.
        /// </summary>
        public static DependencyProperty ForceShowRouteAsPartOfNetworkProperty = DependencyProperty.Register("ForceShowRouteAsPartOfNetwork", typeof(bool), typeof(NetworkDisplay),
            new PropertyMetadata(false, (o, e) => { ((NetworkDisplay)o).OnShowRouteAsPartOfNetworkChanged(e); }));

        #endregion

        private bool _isMovementDisplay;

        private RouteNwSite _routeSite1;

        public NetworkDisplay()
        {
            InitializeComponent();
            bHasUserSpecifiedCapacityAdj = false;
            // Starts with the network-level popup option, the same value
            // OnSelectedNetworkSiteChanged picks when no site is selected.
            OpenAllPopups = UserSettingsManager.UserOptions.Is_network_display_popup_opened;
        }
        public void Dispose()
        {
            Graphics.Layout.ExportableDisplay.DisplayExporter.RemoveExportDisplayMouseDownHander(this);
            // Setting null runs OnNetworkChanged with the old network as OldValue, which
            // unsubscribes the layout handler; no refresh follows because Network is now null.
            Network = null;
            // Route and Routes callbacks return early on null, so these assignments detach values
            // without redrawing.
            Route = null;
            Routes = null;
            // With AssignScheme null, OnAssignSchemeChanged skips its refresh.
            AssignScheme = null;
            Clear();
            // Runs last, after the local null values have already driven the callbacks above.
            BindingOperations.ClearAllBindings(this);

        }

        public Network Network
        {
            get { return (Network)GetValue(NetworkProperty); }
            set { SetValue(NetworkProperty, value); }
        }
        private void OnNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            Network cValue = (Network)e.OldValue;
            // Unhooking the old network first keeps a replaced network from triggering redraws on
            // this control.
            if (cValue != null) cValue.NetworkLayoutChanged -= Network_NetworkLayoutChanged;
            if (Network != null)
            {
                Network.NetworkLayoutChanged += Network_NetworkLayoutChanged;
                // A null new value leaves the display as it was; only Dispose or another property
                // change clears it.
                Refresh();
            }
        }

        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        public bool IsAssignDisplay
        {
            get { return (bool)GetValue(IsAssignDisplayProperty); }
            set { SetValue(IsAssignDisplayProperty, value); }
        }

        private void OnAssignSchemeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Network != null && AssignScheme != null)
                Refresh();
        }

        private void Network_NetworkLayoutChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        public NetworkSite SelectedNetworkSite
        {
            get { return (NetworkSite)GetValue(SelectedNetworkSiteProperty); }
            set { SetValue(SelectedNetworkSiteProperty, value); }
        }
        private void OnSelectedNetworkSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            // Chooses the popup option by context: the network option when no site is selected,
            // the site option when one is.
            OpenAllPopups = SelectedNetworkSite == null ?
                UserSettingsManager.UserOptions.Is_network_display_popup_opened :
                UserSettingsManager.UserOptions.Is_site_display_popup_opened;
        }

        public Route Route
        {
            get { return (Route)GetValue(RouteProperty); }
            set { SetValue(RouteProperty, value); }
        }
        private void OnRouteChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null route does not clear the display here, since Network or Routes may still have
            // content to show.
            if (Route == null)
                return;
            Refresh();
        }
        private void Route_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }
        private void RoutesChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Routes == null)
                return;
            Refresh();
        }

        public bool ShowRouteAsPartOfNetwork
        {
            get { return (bool)GetValue(ShowRouteAsPartOfNetworkProperty); }
            set { SetValue(ShowRouteAsPartOfNetworkProperty, value); }
        }

        public bool IsAssignOutput
        {
            get { return (bool)GetValue(IsAssignOutputProperty); }
            set { SetValue(IsAssignOutputProperty, value); }
        }

        public IEnumerable<NetworkSite> NetworkSitesSubNetwork
        {
            get { return (IEnumerable<NetworkSite>)GetValue(NetworkSitesSubNetworkProperty); }
            set { SetValue(NetworkSitesSubNetworkProperty, value); }
        }

        public bool ForceShowRouteAsPartOfNetwork
        {
            get { return (bool)GetValue(ForceShowRouteAsPartOfNetworkProperty); }
            set { SetValue(ForceShowRouteAsPartOfNetworkProperty, value); }
        }

        private void OnShowRouteAsPartOfNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }


        protected override void Refresh()
        {
            // Any one of the three sources is enough to draw; with none set the canvas is emptied
            // instead of rendering a blank layout.
            if (Network != null || Route != null || Routes != null) base.Refresh();
            else Clear();
        }


        private void AddLaneChangeLegendArrowAndText(Canvas legend, double dTop, Brush arrowBrush, string sText)
        {
            // A small, non-selectable west-pointing straight arrow used only as a colour swatch
            // for its legend row.
            Arrow arrow = new Arrow
            {
                UnselectedBrush = arrowBrush,
                Orientation = enumSILegOrientations.West,
                LocalDestination = enumSILocalTurns.STRAIGHT,
                IsSelectable = false,
                IsRunning = true,
                Scale = 0.5,
                Margin = new Thickness(3),
                Visibility = Visibility.Visible
            };
            // Measured at a fixed 12 by 12 so it has a size before being placed on the canvas.
            arrow.Measure(new Size(12, 12));
            legend.Children.Add(arrow);
            // Arrow sits at x 10 and 6 pixels below the row top; the label starts at x 35 on the
            // row top, leaving room for the half-scale arrow.
            Canvas.SetLeft(arrow, 10);
            Canvas.SetTop(arrow, dTop + 6);

            Label labelq = new Label
            {
                Content = sText,
                FontSize = 11
            };
            legend.Children.Add(labelq);
            Canvas.SetLeft(labelq, 35);
            Canvas.SetTop(labelq, dTop);
        }
        /// <summary>
        /// Plain legend text at x 8 plus the optional indent, with a caller-chosen font size.
        /// </summary>
        private void AddLaneChangeLegendText(Canvas legend, double dTop, string sText, double dFontsize, double indent = 0)
        {
            Label labelq = new Label
            {
                Content = sText,
                FontSize = dFontsize
            };
            legend.Children.Add(labelq);
            Canvas.SetLeft(labelq, 8 + indent);
            Canvas.SetTop(labelq, dTop);
        }
        private void AddLaneChangeLegend()
        {
            const int legendLineHeight = 18;

            const double legendWidth = 250;
            const double legendHeight = 120;

            const double smallTextFontSize = 10;

            Canvas legend = new Canvas();
            Children.Add(legend);

            Canvas.SetLeft(legend, 0);
            // Anchors the 120-high legend to the bottom of the control; this depends on Height
            // having a value when the legend is added.
            Canvas.SetTop(legend, Height - legendHeight);

            var rect = new Rectangle
            {
                Stroke = Brushes.LightGray,
                StrokeThickness = 1,
                Width = legendWidth,
                Height = legendHeight
            };
            legend.Children.Add(rect);

            // FindResource throws when a key is missing, so these four brush resources must be
            // reachable from this control. Rows sit 15 pixels apart, at tops 15, 30, 45 and 60.
            AddLaneChangeLegendArrowAndText(legend, 15, (Brush)FindResource("AdjUpstreamFlowArrowLaneChange"), "Adjusted upstream lane flow rates");
            AddLaneChangeLegendArrowAndText(legend, 30, (Brush)FindResource("ToFullLengthFlowArrowLaneChange"), "Lane change to a full length lane");
            AddLaneChangeLegendArrowAndText(legend, 45, (Brush)FindResource("ToShortLaneFlowArrowLaneChange"), "Lane change to a short lane / two-segment lane");
            AddLaneChangeLegendArrowAndText(legend, 60, (Brush)FindResource("ApproachFlowArrowLaneChange"), "Approach (stop line) lane flow rates");

            // One sentence split over two small-font lines at tops 85 and 95, below the arrow
            // rows.
            AddLaneChangeLegendText(legend, 85, "Adjusted upstream lane flow rates include upstream", smallTextFontSize, 0);
            AddLaneChangeLegendText(legend, 95, "exit short lane flows and midblock inflows/outflows", smallTextFontSize, 0);

        }

        /// <summary>
        /// Accepts an Output_leg or else casts to Output_movement_vehicle_od, so any other type
        /// throws InvalidCastException. The out parameters default to 0 and an empty string before
        /// the value is read.
        /// </summary>
        private string OutputLegCapAdjVal(object movementOutput, out int Capacity_adj_flag_worstlane, out string SuperText)
        {
            string CapAdjVal = "";
            float Capacity_adj_worstlane = 0;
            Capacity_adj_flag_worstlane = 0;
            int iCapAdjLegendFlagval = 5;
            SuperText = "";

            if (movementOutput is Output_leg)
            {
                Capacity_adj_worstlane = ((Output_leg)movementOutput).Capacity_adj_worstlane;
                Capacity_adj_flag_worstlane = ((Output_leg)movementOutput).Capacity_adj_flag_worstlane;
            }
            else
            {
                Capacity_adj_worstlane = ((Output_movement_vehicle_od)movementOutput).Capacity_adj_worstlane;
                Capacity_adj_flag_worstlane = ((Output_movement_vehicle_od)movementOutput).Capacity_adj_flag_worstlane;
            }

            // Formats to one decimal with a percent sign, for example 12.5 gives "12.5%" and -3.2
            // gives "-3.2%".
            CapAdjVal = $"{Capacity_adj_worstlane:F1}%";
            // Adds a plus sign only to positive values that do not round to zero. For example 12.5
            // becomes "+12.5%", while 0.04 formats as "0.0%" and stays unsigned.
            if (Capacity_adj_worstlane > 0 && CapAdjVal != "0.0%")
                CapAdjVal = "+" + CapAdjVal;

            // Flag 2 always gets the footnote; flag 4 gets it only when a network or a selected
            // site is present.
            if (Capacity_adj_flag_worstlane == 2 ||
                (Capacity_adj_flag_worstlane == 4 && (Network != null || SelectedNetworkSite != null)))
            {
                SuperText = "2";
                // Records the footnote in fnDict so it can be listed alongside the value marked
                // with superscript "2".
                addFootnote(fnDict, SuperText);
            }
            return CapAdjVal;
        }
    }
}
