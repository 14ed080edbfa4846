/*
 * Draws one end of a network configuration link as two side-by-side bars, one for the approach
 * direction (filled with Foreground) and one for the exit direction (filled with ExitForeground),
 * each with a thin underline. Setting Leg runs Refresh. Refresh reads ConfigurationLink and uses
 * the one-way flags of both legs plus ApproachOnly/ExitOnly to decide which bars show. It then
 * places them by Leg1's site drive side and attaches error or warning tooltips from
 * ConfigurationLink.ValidateConnection. Clicking any bar raises the bubbling Clicked event, and
 * the small X button removes the link from its configuration after queuing every route that runs
 * through the two linked legs. During a leg drag the control turns off its own hit testing and
 * never accepts the drop.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// Canvas holding four shapes and a delete button at fixed pixel offsets; the layout relies on the
/// 17-pixel bar width used throughout.
/// </summary>
public class AssignNetworkZoneConnectorLinkPoint : Canvas, IAcceptsDropData<Leg>
{
    /// <summary>
    /// Bubbling routed event raised with this control as Source, whichever of the four shapes was
    /// pressed.
    /// </summary>
    public static readonly RoutedEvent ClickedEvent = EventManager.RegisterRoutedEvent("Clicked",
        RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AssignNetworkZoneConnectorLinkPoint));

    /// <summary>
    /// Approach bar and its underline; both take their fill from Foreground.
    /// </summary>
    private Rectangle rectangle;
    private Rectangle line;

    /// <summary>
    /// Exit bar and its underline; both take their fill from ExitForeground.
    /// </summary>
    private Rectangle exitRectangle;
    private Rectangle exitLine;


    /// <summary>
    /// Builds the shapes with no horizontal position; all of them sit at x = 0 until Refresh sets
    /// their Canvas.Left values. Width 34 is two 17-pixel bars laid end to end.
    /// </summary>
    public AssignNetworkZoneConnectorLinkPoint()
    {
        // A transparent brush rather than none lets the canvas itself be hit-tested across its
        // whole area.
        Background = Brushes.Transparent;

        rectangle = new Rectangle { Width = 17, Height = 12, IsHitTestVisible = true };
        // The binding source is this control, so the bar follows the Foreground dependency
        // property declared below rather than any inherited value.
        rectangle.SetBinding(Rectangle.FillProperty, new Binding("Foreground") {Source = this});
        Children.Add(rectangle);
           
        exitRectangle = new Rectangle { Width = 17, Height = 12, IsHitTestVisible = true };
        exitRectangle.SetBinding(Rectangle.FillProperty, new Binding("ExitForeground") { Source = this });
        Children.Add(exitRectangle);

        line =  new Rectangle { Width = 17, Height = 1, IsHitTestVisible = true };
        line.SetBinding(Rectangle.FillProperty, new Binding("Foreground") { Source = this });
        // Bars are 12 high from top 0, so the underline at 13 leaves a one-pixel gap and falls
        // just outside the declared Height of 13.
        SetTop(line, 13);
        Children.Add(line);
           
        exitLine = new Rectangle { Width = 17, Height = 1, IsHitTestVisible = true };
        exitLine.SetBinding(Rectangle.FillProperty, new Binding("ExitForeground") { Source = this });
        SetTop(exitLine, 13);
        Children.Add(exitLine);

        Width = 34;
        Height = 13;

        // Collapsed until OnConfigurationLinkChanged finds a link with a configuration; Refresh
        // later moves it over one of the bars.
        deleteButton = new Button
        {
            Width = 12,
            Height = 12,
            Content = "X",
            Visibility = Visibility.Collapsed,
            Template = (ControlTemplate) TryFindResource("plainTextButtonControlTemplate"),
            Foreground = Brushes.White,
            FontFamily = new FontFamily("Calibri"),
            FontSize = 10,
            Margin = new Thickness(2, 0, 0, 0),
            Padding = new Thickness(0, 2, 0, 2)

        };
        deleteButton.Click += deleteButton_Click;

        // All four shapes share one handler, so approach and exit clicks cannot be told apart from
        // the Clicked event alone.
        rectangle.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
        line.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;

        exitRectangle.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
        exitLine.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;

        Children.Add(deleteButton);
    }

    public event RoutedEventHandler Clicked
    {
        add => AddHandler(ClickedEvent, value);
        remove => RemoveHandler(ClickedEvent, value);
    }

    /// <summary>
    /// Leaves e.Handled untouched, so the original mouse event keeps routing after Clicked is
    /// raised.
    /// </summary>
    private void rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        RaiseEvent(new RoutedEventArgs(ClickedEvent)
        {
            Source = this
        });
    }

    /// <summary>
    /// Read only inside Refresh and registered without a change callback, so setting it has no
    /// visible effect until Refresh runs again.
    /// </summary>
    public bool ApproachOnly
    {
        get => (bool)GetValue(ApproachOnlyProperty);
        set => SetValue(ApproachOnlyProperty, value);
    }

    public static DependencyProperty ApproachOnlyProperty =
        DependencyProperty.Register("ApproachOnly", typeof(bool), typeof(AssignNetworkZoneConnectorLinkPoint));

    public bool ExitOnly
    {
        get => (bool)GetValue(ExitOnlyProperty);
        set => SetValue(ExitOnlyProperty, value);
    }

    public static DependencyProperty ExitOnlyProperty =
        DependencyProperty.Register("ExitOnly", typeof(bool), typeof(AssignNetworkZoneConnectorLinkPoint));

    /// <summary>
    /// A new dependency property on this control; the approach bar and underline bind to it through
    /// the constructor bindings.
    /// </summary>
    public Brush Foreground
    {
        get => (Brush)GetValue(ForegroundProperty);
        set => SetValue(ForegroundProperty, value);
    }

    public static DependencyProperty ForegroundProperty =
        DependencyProperty.Register("Foreground", typeof(Brush), typeof(AssignNetworkZoneConnectorLinkPoint));

    public Brush ExitForeground
    {
        get => (Brush)GetValue(ExitForegroundProperty);
        set => SetValue(ExitForegroundProperty, value);
    }

    public static DependencyProperty ExitForegroundProperty =
        DependencyProperty.Register("ExitForeground", typeof(Brush), typeof(AssignNetworkZoneConnectorLinkPoint));


    private readonly Button deleteButton;

    /// <summary>
    /// Internal registration with a change callback that only updates the delete button's
    /// visibility; it does not call Refresh.
    /// </summary>
    internal static DependencyProperty ConfigurationLinkProperty = DependencyProperty.Register("ConfigurationLink",
        typeof(NetworkConfigurationLink),
        typeof(AssignNetworkZoneConnectorLinkPoint),
        new FrameworkPropertyMetadata(
            (s, e) =>
            {
                ((AssignNetworkZoneConnectorLinkPoint)s).OnConfigurationLinkChanged(e);
            }));

    public NetworkConfigurationLink ConfigurationLink
    {
        get => (NetworkConfigurationLink)GetValue(ConfigurationLinkProperty);
        set => SetValue(ConfigurationLinkProperty, value);
    }

    /// <summary>
    /// Past the first guard the button ends up visible in either branch, so visibility comes down
    /// to whether both ConfigurationLink and its Configuration are set.
    /// </summary>
    private void OnConfigurationLinkChanged(DependencyPropertyChangedEventArgs e)
    {
        if (ConfigurationLink == null || ConfigurationLink.Configuration == null)
        {
            deleteButton.Visibility = Visibility.Collapsed;
            return;
        }

        if (BindingOperations.GetBinding(this, ForegroundProperty) == null)
        {
            deleteButton.Visibility = Visibility.Visible;
        }
        else
        {
            if (ConfigurationLink == null || ConfigurationLink.Configuration == null)
                deleteButton.Visibility = Visibility.Collapsed;
            else
                deleteButton.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Finds every route of the configuration's network, not already queued for deletion, that
    /// passes directly between Leg1 and Leg2 in either direction. It asks for confirmation when any
    /// are found, queues them in RoutesToDeleteOnSave and removes this link from Links.
    /// </summary>
    internal void deleteButton_Click(object sender, RoutedEventArgs e)
    {
        string message;
        var routes = new List<Route>();
            
        foreach (var route in ConfigurationLink.Configuration.Network.Routes)
        {
            // Routes already queued are left out of both the search and the confirmation message.
            if (ConfigurationLink.Configuration.RoutesToDeleteOnSave.Contains(route)) continue; // Already marked for deletion.

            var sites = route.SortedRouteNwSites.ToList();
            var i = 0;

            // Walks consecutive site pairs, so the last site is never used as a start; a route
            // with three sites checks indexes 0 and 1, and one with zero or one site checks
            // nothing.
            while (i < sites.Count - 1)
            {
                var site1 = sites[i];
                // Picks the leg of this site that faces the route's next destination; Single
                // throws if no leg or more than one leg has that orientation.
                var leg = site1.NetworkSite.NetworkLegs.Single(nl => nl.Orientation == site1.Destination);
                var done = false;

                foreach (var rl in leg.ConnectedLegs)
                {
                    // The link counts as used whether the route goes from Leg1 into Leg2 or from
                    // Leg2 into Leg1.
                    if (leg.Leg == ConfigurationLink.Leg1 && rl.Leg == ConfigurationLink.Leg2)
                    {
                        routes.Add(route);
                        done = true;
                    }
                    else if (rl.Leg == ConfigurationLink.Leg1 && leg.Leg == ConfigurationLink.Leg2)
                    {
                        routes.Add(route);
                        done = true;
                    }

                    if (done)
                        break;
                }

                // Stops walking this route after the first match, so each route is added to the
                // list at most once.
                if (done) break;

                i++;
            }
        }
            
        // A link used by no route is removed at once without any prompt.
        if (routes.Any())
        {
            // Singular wording for one route, otherwise a list with one route name per line.
            if (routes.Count == 1)
                message =
                    string.Format(
                        "This link is used in the Route \"{0}\".  If you remove this link, the route will be deleted.  Delete link?",
                        routes.Single().Name);
            else
                message =
                    string.Format(
                        "This link is used in the following Routes: \n\n{0}\n\nIf you remove this link, the routes will be deleted.  Delete link?",
                        string.Join(Environment.NewLine, routes.Select(r => r.Name).ToArray()));

            // Choosing No returns before anything is changed; routes are queued and the link
            // removed only after Yes or when no route matched.
            if (MessageBox.Show(message, "Delete link?", MessageBoxButton.YesNo) == MessageBoxResult.No) return;
        }

        // Routes are only marked here; their actual removal is left to whatever handles
        // RoutesToDeleteOnSave on save.
        foreach (var route in routes)
            ConfigurationLink.Configuration.RoutesToDeleteOnSave.Add(route);

        ConfigurationLink.Configuration.Links.Remove(ConfigurationLink);
    }

    public Leg Leg
    {
        get => (Leg)GetValue(LegProperty);
        set => SetValue(LegProperty, value);
    }

    /// <summary>
    /// Any change of Leg, including the first assignment, calls Refresh.
    /// </summary>
    public static DependencyProperty LegProperty = DependencyProperty.Register("Leg", typeof(Leg), typeof(AssignNetworkZoneConnectorLinkPoint),
        new PropertyMetadata((s, e) =>
        {
            ((AssignNetworkZoneConnectorLinkPoint) s).OnLegChanged(e);
        }));

    /// <summary>
    /// Refresh dereferences ConfigurationLink and Leg without checks, so ConfigurationLink must
    /// already be set when Leg is assigned.
    /// </summary>
    private void OnLegChanged(DependencyPropertyChangedEventArgs e)
    {
        Refresh();
    }
       

    #region IAcceptsDropData methods

    /// <summary>
    /// This point never accepts a dropped leg; the remaining members only manage hit testing during
    /// a drag.
    /// </summary>
    public bool CanDrop(Leg data, Point dropPoint)
    {
        return false;
    }

    public void OnDrop(Leg data, Point dropPoint)
    {
        return;
    }

    /// <summary>
    /// Turning off hit testing while a leg is dragged lets the pointer reach the elements beneath
    /// this control.
    /// </summary>
    public void OnDragStarted(Leg data)
    {
        IsHitTestVisible = false;
    }

    public void OnDragEnter(Leg data)
    {
        IsHitTestVisible = false;
    }

    public void OnDragOver(Leg data)
    {
        IsHitTestVisible = false;
    }

    public void OnDragLeave(Leg data)
    {
        return;
    }

    /// <summary>
    /// Restores hit testing once the drag finishes, whatever the outcome.
    /// </summary>
    public void OnDragEnded()
    {
        IsHitTestVisible = true;
    }

    #endregion


    /// <summary>
    /// Lays out the bars for the current Leg and ConfigurationLink and rebuilds all validation
    /// tooltips from scratch.
    /// </summary>
    internal void Refresh()
    {
        // When Leg is Leg1 the other end is Leg2; in every other case, including a Leg that
        // matches neither, it is Leg1.
        var otherLeg = ConfigurationLink.Leg1 == Leg ? ConfigurationLink.Leg2 : ConfigurationLink.Leg1;

        // Starts from all shapes visible so that a bar hidden by an earlier Refresh can reappear.
        rectangle.Visibility = Visibility.Visible;
        line.Visibility = Visibility.Visible;
        exitRectangle.Visibility = Visibility.Visible;
        exitLine.Visibility = Visibility.Visible;

        // The approach-only test runs first. If ApproachOnly and ExitOnly are both true, only the
        // exit bar is hidden and the approach bar stays.
        if (Leg.IsOneWayApproach || otherLeg.IsOneWayExit || ApproachOnly)
        {
            exitRectangle.Visibility = Visibility.Collapsed;
            exitLine.Visibility = Visibility.Collapsed;
        }
        else if (Leg.IsOneWayExit || otherLeg.IsOneWayApproach || ExitOnly)
        {
            rectangle.Visibility = Visibility.Collapsed;
            line.Visibility = Visibility.Collapsed;
        }
        else
        {
            // The white outline is applied only when both bars are shown.
            rectangle.StrokeThickness = 0.5;
            rectangle.Stroke = Brushes.White;

            exitRectangle.StrokeThickness = 0.5;
            exitRectangle.Stroke = Brushes.White;
        }

        // Drive side is taken from Leg1's site alone. Bars sit at x = 6 and x = 23 (6 + 17), so
        // they touch.
        if (ConfigurationLink.Leg1.Site.Driveonleft)
        {
            SetLeft(rectangle, 6);
            SetLeft(line, 6);

            SetLeft(exitRectangle, 23);
            SetLeft(exitLine, 23);

            // With driving on the left, the button covers the approach bar when it is shown and
            // otherwise the exit bar. Its tooltip is bound to the bar beneath it.
            if (rectangle.Visibility == Visibility.Visible)
            {
                SetLeft(deleteButton, 6);
                deleteButton.SetBinding(ToolTipProperty, new Binding("ToolTip") { Source = rectangle });
            }
            else
            {
                SetLeft(deleteButton, 23);
                deleteButton.SetBinding(ToolTipProperty, new Binding("ToolTip") { Source = exitRectangle });
            }
        }
        else
        {
            SetLeft(rectangle, 23);
            SetLeft(line, 23);

            SetLeft(exitRectangle, 6);
            SetLeft(exitLine, 6);

            // With driving on the right, the button prefers the exit bar. In both layouts, when
            // both bars show, it ends up at x = 6 over the left-hand bar.
            if (exitRectangle.Visibility == Visibility.Visible)
            {
                SetLeft(deleteButton, 6);
                deleteButton.SetBinding(ToolTipProperty, new Binding("ToolTip") {Source = exitRectangle});
            }
            else
            {
                SetLeft(deleteButton, 23);
                deleteButton.SetBinding(ToolTipProperty, new Binding("ToolTip") { Source = rectangle });
            }
        }

        // Clears tooltips from the previous Refresh so that a link that now validates shows none.
        ToolTip = null;
        rectangle.ToolTip = null;
        exitRectangle.ToolTip = null;
            
        // Any state not listed in the switch leaves all three tooltips null.
        var connection = ConfigurationLink.ValidateConnection();

        switch (connection)
        {
            // Lane-count errors go on the whole control rather than on one bar.
            case enumSINetworkLegConnectionValidationState.LeftConnectionInvalid:

                ToolTip = new ToolTip
                {
                    Content = $"Network Connection Error:\r\n\r\n" +
                              $"{ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has {ConfigurationLink.numLeg1Approaches} approach lanes\r\nbut {ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg\r\n" + 
                              $"has {ConfigurationLink.numLeg2Exits} exit lanes at the midblock connection point."
                };
                ToolTipService.SetShowDuration(this, 12000);
                break;

            case enumSINetworkLegConnectionValidationState.RightConnectionInvalid:
                ToolTip = new ToolTip
                {
                    Content = $"Network Connection Error:\r\n\r\n" +
                              $"{ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has {ConfigurationLink.numLeg2Approaches} approach lane\r\nbut {ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg\r\n" +
                              $"has {ConfigurationLink.numLeg1Exits} exit lanes at the midblock connection point."
                };
                ToolTipService.SetShowDuration(this, 12000);
                break;

            case enumSINetworkLegConnectionValidationState.BothConnectionsInvalid:
                ToolTip = new ToolTip
                {
                    Content = $"Network Connection Error:\r\n\r\n" +
                              $"{ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has {ConfigurationLink.numLeg1Approaches} approach lanes\r\nbut {ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg\r\n" +
                              $"has {ConfigurationLink.numLeg2Exits} exit lanes at the connection point.\r\n{ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has {ConfigurationLink.numLeg2Approaches} approach lanes\r\nbut {ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg\r\n" +
                              $"has {ConfigurationLink.numLeg1Exits} exit lanes at the midblock connection point."
                };
                // The two-part message gets a longer display time, 20000 ms, than the 12000 ms
                // used elsewhere.
                ToolTipService.SetShowDuration(this, 20000);
                break;

            case enumSINetworkLegConnectionValidationState.ContraFlowConnectionInvalid:
                ToolTip = new ToolTip
                {
                    Content = $"Network Connection Error:\r\n\r\n{ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} and {ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} contra-flow lanes do not match.",
                };
                ToolTipService.SetShowDuration(this, 12000);
                break;

            // Compares Leg1's approach distance with Leg2's exit distance. On Leg1's own point
            // that concerns the approach bar, and on the other end it concerns the exit bar.
            case enumSINetworkLegConnectionValidationState.LeftConnectionDistanceWarning:
                var leftTarget = ConfigurationLink.Leg1 == Leg ? rectangle : exitRectangle;

                // Leg2's exit distance shown is Exit_distance only when Exit_distance_user is
                // true, otherwise its Approach_distance. Units come from Leg1's site for both
                // figures.
                leftTarget.ToolTip = new ToolTip
                {
                    Content = $"Network Connection Warning:\r\n\r\n" +
                              $"{ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has an Approach Distance of {ConfigurationLink.Leg1.Approach_distance}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                              $"but {ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has an Exit Distance of {(ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance)}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                              $"({(ConfigurationLink.Leg2.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance")}).",
                };

                ToolTipService.SetShowDuration(leftTarget, 12000);
                break;

            case enumSINetworkLegConnectionValidationState.RightConnectionDistanceWarning:
                // Mirror of the left case: Leg2's approach against Leg1's exit, placed on the exit
                // bar when this point shows Leg1.
                var rightTarget = ConfigurationLink.Leg1 == Leg ? exitRectangle : rectangle;

                rightTarget.ToolTip = new ToolTip
                {
                    Content = $"Network Connection Warning:\r\n\r\n" +
                              $"{ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has Approach Distance = {ConfigurationLink.Leg2.Approach_distance}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                              $"but {ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has Exit Distance = {(ConfigurationLink.Leg1.Exit_distance_user ? ConfigurationLink.Leg1.Exit_distance : ConfigurationLink.Leg1.Approach_distance)}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                              $"({(ConfigurationLink.Leg1.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance")}).",
                };

                ToolTipService.SetShowDuration(rightTarget, 12000);
                break;

            case enumSINetworkLegConnectionValidationState.BothConnectionsDistanceWarning:
                // Whichever leg this point shows, the approach bar gets the Leg1-approach warning
                // and the exit bar the Leg2-approach warning. Only on Leg1's point does the first
                // message add the note on where the exit distance came from.
                if (ConfigurationLink.Leg1 == Leg)
                {
                    rectangle.ToolTip = new ToolTip
                    {
                        Content = $"Network Connection Warning:\r\n\r\n" +
                                  $"{ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has Approach Distance = {ConfigurationLink.Leg1.Approach_distance}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                                  $"but {ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has Exit Distance = {(ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance)}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                                  $"({(ConfigurationLink.Leg2.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance")}).",
                    };
                }
                else
                {
                    rectangle.ToolTip = new ToolTip
                    {
                        Content = $"Network Connection Warning:\r\n\r\n" +
                                  $"{ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has Approach Distance = {ConfigurationLink.Leg1.Approach_distance}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                                  $"but {ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has Exit Distance = {(ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance)}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}.",
                    };
                }

                ToolTipService.SetShowDuration(rectangle, 12000);

                // Set in both branches, so the exit bar always carries this warning in the
                // both-warning state.
                exitRectangle.ToolTip = new ToolTip
                {
                    Content = $"Network Connection Warning:\r\n\r\n" +
                              $"{ConfigurationLink.Leg2.Site.Name} {ConfigurationLink.Leg2.OrientationName} leg has Approach Distance = {ConfigurationLink.Leg2.Approach_distance}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                              $"but {ConfigurationLink.Leg1.Site.Name} {ConfigurationLink.Leg1.OrientationName} leg has Exit Distance = {(ConfigurationLink.Leg1.Exit_distance_user ? ConfigurationLink.Leg1.Exit_distance : ConfigurationLink.Leg1.Approach_distance)}{ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh")}\r\n" +
                              $"({(ConfigurationLink.Leg1.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance")}).",
                };

                ToolTipService.SetShowDuration(exitRectangle, 12000);
                break;
        }
    }
}
