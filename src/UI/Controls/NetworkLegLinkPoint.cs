/*
 * Draws a small clickable marker for one end of a connection between network legs: an approach
 * block and an exit block, each with a thin underline, plus a delete button that starts hidden.
 * The marker is given either a ConfigurationLink or a ConfigurationZoneConnection, and the Leg it
 * stands for. Changes to the two connection properties set the delete button's visibility, and
 * changes to Leg or the zone connection redraw through Refresh. Refresh hides or outlines the
 * blocks by one-way rules and mirrors their horizontal order by the site's Driveonleft flag; for
 * links it also turns the validation result into tooltips. Clicking any shape raises a bubbling
 * Clicked event, and the delete button removes the link or the zone connection, asking the user
 * first when routes use the link.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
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

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Canvas lets the children sit at fixed offsets. As an IAcceptsDropData&lt;Leg&gt; target it
    /// never accepts a dropped leg, but it switches its own hit testing off while a leg is being
    /// dragged.
    /// </summary>
    public class NetworkLegLinkPoint : Canvas, IAcceptsDropData<Leg>
    {
        /// <summary>
        /// The event bubbles, so an ancestor element can handle Clicked for every marker it
        /// contains without subscribing to each one.
        /// </summary>
        public static readonly RoutedEvent ClickedEvent = System.Windows.EventManager.RegisterRoutedEvent("Clicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NetworkLegLinkPoint));

        /// <summary>
        /// The four shapes are the approach block and its underline (rectangle, line) and the exit
        /// block and its underline (exitRectangle, exitLine); Refresh hides, outlines and places
        /// them.
        /// </summary>
        private Rectangle rectangle;
        private Rectangle line;
        private Rectangle exitRectangle;
        private Rectangle exitLine;

        /// <summary>
        /// ApproachOnly and ExitOnly force the exit or approach shapes to be hidden in Refresh, on
        /// top of what the legs' one-way flags decide. They have no change callback, so a new value
        /// shows only after the next Refresh.
        /// </summary>
        public static DependencyProperty ApproachOnlyProperty = DependencyProperty.Register("ApproachOnly", typeof(bool), typeof(NetworkLegLinkPoint));
        public static DependencyProperty ExitOnlyProperty = DependencyProperty.Register("ExitOnly", typeof(bool), typeof(NetworkLegLinkPoint));
        /// <summary>
        /// Foreground colours the approach block and its underline, and ExitForeground colours the
        /// exit pair, through bindings set up in the constructor.
        /// </summary>
        public static DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(NetworkLegLinkPoint));
        public static DependencyProperty ExitForegroundProperty = DependencyProperty.Register("ExitForeground", typeof(Brush), typeof(NetworkLegLinkPoint));

        Button deleteButton;
        /// <summary>
        /// Both change callbacks cast the sender back to NetworkLegLinkPoint and forward to
        /// instance handlers that set the delete button's visibility.
        /// </summary>
        internal static DependencyProperty ConfigurationLinkProperty = DependencyProperty.Register("ConfigurationLink", typeof(NetworkConfigurationLink), typeof(NetworkLegLinkPoint), new FrameworkPropertyMetadata((s, e) => ((NetworkLegLinkPoint)s).OnConfigurationLinkChanged(e)));
        internal static DependencyProperty ConfigurationZoneConnectionProperty = DependencyProperty.Register("ConfigurationZoneConnection", typeof(AssignConfigurationZoneConnection), typeof(NetworkLegLinkPoint), new FrameworkPropertyMetadata((s, e) => ((NetworkLegLinkPoint)s).OnConfigurationZoneConnectionChanged(e)));

        /// <summary>
        /// Changing Leg calls Refresh because which link leg counts as this marker's leg, and which
        /// as the other end, depends on it.
        /// </summary>
        public static DependencyProperty LegProperty = DependencyProperty.Register("Leg", typeof(Leg), typeof(NetworkLegLinkPoint), new PropertyMetadata((s, e) => ((NetworkLegLinkPoint)s).OnLegChanged(e)));  

        /// <summary>
        /// Builds the four shapes and the delete button once. Everything that depends on the
        /// connection data is applied later by the property callbacks and by Refresh.
        /// </summary>
        public NetworkLegLinkPoint()
        {
            // A transparent background, rather than none, lets the empty parts of the canvas
            // receive mouse input too.
            Background = Brushes.Transparent;

            // The approach and exit blocks are both 17 by 12; Refresh sets their horizontal
            // offsets (6 or 23), not the constructor.
            rectangle = new Rectangle() { Width = 17, Height = 12, IsHitTestVisible = true };
            // A binding with Source = this ties the fill to the Foreground dependency property, so
            // setting Foreground later recolours the block with no further code.
            rectangle.SetBinding(Rectangle.FillProperty, new Binding("Foreground") { Source = this });
            Children.Add(rectangle);

            exitRectangle = new Rectangle() { Width = 17, Height = 12, IsHitTestVisible = true };
            exitRectangle.SetBinding(Rectangle.FillProperty, new Binding("ExitForeground") { Source = this });
            Children.Add(exitRectangle);

            line = new Rectangle() { Width = 17, Height = 1, IsHitTestVisible = true };
            line.SetBinding(Rectangle.FillProperty, new Binding("Foreground") { Source = this });
            // Top 13 places the 1-high underline one unit below the bottom edge of the 12-high
            // block, leaving a one-unit gap.
            SetTop(line, 13);
            Children.Add(line);

            exitLine = new Rectangle() { Width = 17, Height = 1, IsHitTestVisible = true };
            exitLine.SetBinding(Rectangle.FillProperty, new Binding("ExitForeground") { Source = this });
            SetTop(exitLine, 13);
            Children.Add(exitLine);

            Width = 34;
            Height = 13;

            // The delete button starts hidden and is shown only by the change callbacks or by
            // EnableDeleteButton. Its template is looked up by resource key when the marker is
            // built.
            deleteButton = new Button() { Width = 12, Height = 12, Content = "X", Visibility = Visibility.Hidden, Template = (ControlTemplate)TryFindResource("plainTextButtonControlTemplate"), Foreground = System.Windows.Media.Brushes.White, FontSize = 10, Margin = new Thickness(2, 0, 0, 0), Padding = new Thickness(0, 2, 0, 2) };
            deleteButton.Click += new RoutedEventHandler(deleteButton_Click);

            // All four shapes share one handler, so a press on any block or underline counts as a
            // click on the whole marker.
            this.rectangle.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
            this.line.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
            this.exitRectangle.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
            this.exitLine.MouseLeftButtonDown += rectangle_MouseLeftButtonDown;
            // The button is added last, so it is drawn above the shapes when Refresh places it
            // over one of the blocks.
            this.Children.Add(deleteButton);
        }

        public event RoutedEventHandler Clicked
        {
            add { AddHandler(ClickedEvent, value); }
            remove { RemoveHandler(ClickedEvent, value); }
        }

        void rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Source is set to the marker itself, so handlers see the NetworkLegLinkPoint rather
            // than whichever shape was pressed.
            RaiseEvent(new RoutedEventArgs(ClickedEvent) { Source = this });
        }

        public bool ApproachOnly
        {
            get { return (bool)GetValue(ApproachOnlyProperty); }
            set { SetValue(ApproachOnlyProperty, value); }
        }

        public bool ExitOnly
        {
            get { return (bool)GetValue(ExitOnlyProperty); }
            set { SetValue(ExitOnlyProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public Brush ExitForeground
        {
            get { return (Brush)GetValue(ExitForegroundProperty); }
            set { SetValue(ExitForegroundProperty, value); }
        }
        
        public NetworkConfigurationLink ConfigurationLink
        {
            get { return (NetworkConfigurationLink)GetValue(ConfigurationLinkProperty); }
            set { SetValue(ConfigurationLinkProperty, value); }
        }
        
        public AssignConfigurationZoneConnection ConfigurationZoneConnection
        {
            get { return (AssignConfigurationZoneConnection)GetValue(ConfigurationZoneConnectionProperty); }
            set { SetValue(ConfigurationZoneConnectionProperty, value); }
        }

        /// <summary>
        /// Shows the delete button only when a link is set and that link has a Configuration; a
        /// null link or a null Configuration hides it. It changes only the button; the shapes and
        /// tooltips are redrawn when Refresh runs.
        /// </summary>
        private void OnConfigurationLinkChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ConfigurationLink != null)
            {
                if (ConfigurationLink.Configuration != null)
                    deleteButton.Visibility = Visibility.Visible;
                else
                    deleteButton.Visibility = Visibility.Hidden;
            }
            else
                deleteButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Applies the same visibility rule to the zone connection, then calls Refresh so the
        /// shapes match the new connection.
        /// </summary>
        private void OnConfigurationZoneConnectionChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ConfigurationZoneConnection != null)
            {
                if (ConfigurationZoneConnection.Configuration != null)
                    deleteButton.Visibility = Visibility.Visible;
                else
                    deleteButton.Visibility = Visibility.Hidden;
            }
            else
                deleteButton.Visibility = Visibility.Hidden;

            Refresh();
        }

        /// <summary>
        /// Removes whichever of the two connections is set, with ConfigurationLink checked first;
        /// when neither is set the click does nothing. For a link it first collects the routes in
        /// the configuration's network that pass through the linked pair of legs, because removing
        /// the link affects them.
        /// </summary>
        internal void deleteButton_Click(object sender, RoutedEventArgs e)
        {   // Delete the link and any Routes that include it
            if (ConfigurationLink != null)
            {
                // Collects the routes found to pass through this link; the found flag below keeps
                // each route in the list at most once.
                var routes = new List<Route>();
                foreach (var r in ConfigurationLink.Configuration.Network.Routes)
                {
                    // Routes already queued for deletion are skipped, so they are neither listed
                    // in the prompt nor queued a second time.
                    if (ConfigurationLink.Configuration.RoutesToDeleteOnSave.Contains(r))
                        continue;

                    // The sorted sites are checked in consecutive pairs; with sites A, B and C the
                    // pairs are (A,B) and (B,C). A route with fewer than two sites gives no pairs
                    // and never matches.
                    var rns = r.SortedRouteNwSites.ToList();
                    for (var i = 0; i < rns.Count - 1; i++)
                    {
                        var site1 = rns[i];
                        var site2 = rns[i + 1];
                        // Takes the network leg at site1 whose Orientation equals
                        // site1.Destination. Single throws if no leg, or more than one leg, has
                        // that orientation.
                        var nl = site1.NetworkSite.NetworkLegs.Single(networkLeg => networkLeg.Orientation == site1.Destination);
                        var found = false;
                        foreach (var nl2 in nl.ConnectedLegs)
                        {
                            // The link matches in either direction: the leg from site1 may be Leg1
                            // with Leg2 among its connected legs, or Leg2 with Leg1 among them.
                            if ((nl.Leg == ConfigurationLink.Leg1 && nl2.Leg == ConfigurationLink.Leg2) || (nl.Leg == ConfigurationLink.Leg2 && nl2.Leg == ConfigurationLink.Leg1))
                            {
                                routes.Add(r);
                                found = true;
                                break;
                            }
                        }
                        // Once a route matches, its remaining site pairs are not examined, which
                        // keeps the route from being added again.
                        if (found)
                            break;
                    }
                }
                if (routes.Any())
                {
                    string s;
                    // A single route gets a sentence naming it; several routes are listed one name
                    // per line between blank lines.
                    if (routes.Count == 1)
                        s = string.Format("This link is used in the Route \"{0}\".  If you remove this link, the route will be deleted.  Delete link?", routes.Single().Name);
                    else
                        s = string.Format("This link is used in the following Routes: \n\n{0}\n\nIf you remove this link, the routes will be deleted.  Delete link?", string.Join(Environment.NewLine, (routes.Select(r => r.Name).ToArray())));
                    // Answering No leaves both the link and its routes untouched.
                    if (MessageBox.Show(s, "Delete link?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Deleted link and any routes

                        foreach (var r in routes)
                            ConfigurationLink.Configuration.RoutesToDeleteOnSave.Add(r);

                        // The routes are only queued in RoutesToDeleteOnSave, while the link is
                        // removed from Links at once.
                        ConfigurationLink.Configuration.Links.Remove(ConfigurationLink);
                    }
                }
                else
                {
                    // No route passes through the link, so it is removed without asking.
                    ConfigurationLink.Configuration.Links.Remove(ConfigurationLink);
                }
            }
            else if (ConfigurationZoneConnection != null)
            {
                // A zone connection is removed at once, with no route check and no prompt.
                ConfigurationZoneConnection.Configuration.ZoneConnections.Remove(ConfigurationZoneConnection);
            }

        }

        public Leg Leg
        {
            get { return (Leg)GetValue(LegProperty); }
            set { SetValue(LegProperty, value); }
        }

        private void OnLegChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        #region IAcceptsDropData<Leg> Members

        /// <summary>
        /// Always refuses a dropped leg; OnDrop below does nothing.
        /// </summary>
        public bool CanDrop(Leg data, Point dropPoint)
        {
            return false;
        }

        public void OnDrop(Leg data, Point dropPoint)
        {
        }

        /// <summary>
        /// While a leg is dragged, the marker turns hit testing off for itself and its children, so
        /// mouse input passes to the elements underneath. OnDragLeave leaves it off; only
        /// OnDragEnded turns it back on.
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
        }

        /// <summary>
        /// Restores the hit testing that the drag handlers above turned off.
        /// </summary>
        public void OnDragEnded()
        {
            IsHitTestVisible = true;
        }

        #endregion

        /// <summary>
        /// These set the button directly. A later change of ConfigurationLink or
        /// ConfigurationZoneConnection recomputes the visibility and overrides them, while Refresh
        /// never touches it.
        /// </summary>
        public void DisableDeleteButton()
        {
            deleteButton.Visibility = Visibility.Hidden;
        }

        public void EnableDeleteButton()
        {
            deleteButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Redraws the marker from the current properties. It first resets all shapes to visible
        /// and unoutlined, so hiding or outlining from an earlier call does not persist, then
        /// applies the zone-connection rules or the link rules. With neither connection set it
        /// stops after the reset, leaving positions and tooltips as they were.
        /// </summary>
        internal void Refresh()
        {
            rectangle.Visibility = Visibility.Visible;
            line.Visibility = Visibility.Visible;
            exitRectangle.Visibility = Visibility.Visible;
            exitLine.Visibility = Visibility.Visible;
            rectangle.Stroke = null;
            exitRectangle.Stroke = null;

            // The zone-connection branch returns early and never clears or sets tooltips; only
            // links are validated.
            if (ConfigurationLink == null)
            {
                if (ConfigurationZoneConnection == null)
                    return;

                // Hiding the exit side is tested first and wins. If the zone connection's leg is
                // one-way approach and ExitOnly is also true, only the exit shapes are hidden.
                if (ConfigurationZoneConnection.Leg.IsOneWayApproach || ApproachOnly)
                {   // Hide the exit solid rectangle
                    exitRectangle.Visibility = Visibility.Hidden;
                    exitLine.Visibility = Visibility.Hidden;
                }
                else if (Leg.IsOneWayExit || ExitOnly)
                {   // Hide the approach solid rectangle
                    rectangle.Visibility = Visibility.Hidden;
                    line.Visibility = Visibility.Hidden;
                }
                else
                {   // Outline both rectangles
                    // When neither side is hidden, each block gets a thin white outline of 0.5.
                    rectangle.StrokeThickness = 0.5;
                    rectangle.Stroke = Brushes.White;
                    exitRectangle.StrokeThickness = 0.5;
                    exitRectangle.Stroke = Brushes.White;
                }

                // Driveonleft puts the approach pair at x 6 and the exit pair at x 23; otherwise
                // the order is mirrored. In both layouts the delete button goes to x 6 when the
                // block in that slot is visible, and to x 23 otherwise.
                if (ConfigurationZoneConnection.Leg.Site.Driveonleft)
                {
                    Canvas.SetLeft(rectangle, 6);
                    Canvas.SetLeft(line, 6);
                    Canvas.SetLeft(exitRectangle, 23);
                    Canvas.SetLeft(exitLine, 23);

                    if (this.rectangle.Visibility == Visibility.Visible)
                    {
                        Canvas.SetLeft(deleteButton, 6);
                        // Binding the button's ToolTip to the ToolTip of the block it covers means
                        // hovering the button shows the same text as the block beneath.
                        deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = rectangle });
                    }
                    else
                    {
                        Canvas.SetLeft(deleteButton, 23);
                        deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = exitRectangle });
                    }
                }
                else
                {
                    Canvas.SetLeft(rectangle, 23);
                    Canvas.SetLeft(line, 23);
                    Canvas.SetLeft(exitRectangle, 6);
                    Canvas.SetLeft(exitLine, 6);

                    if (this.exitRectangle.Visibility == Visibility.Visible)
                    {
                        Canvas.SetLeft(deleteButton, 6);
                        deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = exitRectangle });
                    }
                    else
                    {
                        Canvas.SetLeft(deleteButton, 23);
                        deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = rectangle });
                    }
                }
                return;
            }

            // Picks the other end of the link: Leg2 when this marker's Leg is Leg1, otherwise
            // Leg1, which also covers a Leg that matches neither.
            var otherLeg = ConfigurationLink.Leg1 == Leg ? ConfigurationLink.Leg2 : ConfigurationLink.Leg1;
            // Any of these three conditions hides the exit shapes. This test comes first and wins
            // over the next, so Leg.IsOneWayApproach true with ExitOnly true hides only the exit
            // pair.
            if (Leg.IsOneWayApproach || otherLeg.IsOneWayExit || ApproachOnly)
            {   // Hide the exit solid rectangle
                exitRectangle.Visibility = Visibility.Hidden;
                exitLine.Visibility = Visibility.Hidden;
            }
            else if (Leg.IsOneWayExit || otherLeg.IsOneWayApproach || ExitOnly)
            {   // Hide the approach solid rectangle
                rectangle.Visibility = Visibility.Hidden;
                line.Visibility = Visibility.Hidden;
            }
            else
            {   // Outline both rectangles
                rectangle.StrokeThickness = 0.5;
                rectangle.Stroke = Brushes.White;
                exitRectangle.StrokeThickness = 0.5;
                exitRectangle.Stroke = Brushes.White;
            }

            // The layout is chosen from Leg1's site even when this marker's Leg is Leg2.
            if (ConfigurationLink.Leg1.Site.Driveonleft)
            {
                Canvas.SetLeft(rectangle, 6);
                Canvas.SetLeft(line, 6);
                Canvas.SetLeft(exitRectangle, 23);
                Canvas.SetLeft(exitLine, 23);

                if (this.rectangle.Visibility == Visibility.Visible)
                {
                    Canvas.SetLeft(deleteButton, 6);
                    deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = rectangle });
                }
                else
                {
                    Canvas.SetLeft(deleteButton, 23);
                    deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = exitRectangle });
                }
            }
            else
            {
                Canvas.SetLeft(rectangle, 23);
                Canvas.SetLeft(line, 23);
                Canvas.SetLeft(exitRectangle, 6);
                Canvas.SetLeft(exitLine, 6);

                if (this.exitRectangle.Visibility == Visibility.Visible)
                {
                    Canvas.SetLeft(deleteButton, 6);
                    deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = exitRectangle });
                }
                else
                {
                    Canvas.SetLeft(deleteButton, 23);
                    deleteButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip") { Source = rectangle });
                }
            }

            // Tooltips from an earlier validation are cleared first, so a connection that now
            // falls to the default case shows none.
            this.ToolTip = null;
            this.rectangle.ToolTip = null;
            this.exitRectangle.ToolTip = null;

            // The validation state decides which tooltips appear and where. Lane-count errors and
            // contra-flow mismatch go on the whole marker; distance warnings go on a block, and
            // sometimes on the marker too. Show durations are in milliseconds, so 12000 keeps a
            // tooltip up for 12 seconds.
            var enumSINetworkLegConnectionValidationState = ConfigurationLink.ValidateConnection();
            switch (enumSINetworkLegConnectionValidationState)
            {
                // Any state not listed adds no tooltip, so the marker keeps the cleared tooltips.
                default:
                    break;
                case enumSINetworkLegConnectionValidationState.LaneConnectionErrorExitOnly:
                    // Compares Leg1's approach lanes with Leg2's exit lanes. Format items 6 and 7
                    // add "s" unless the count is 1, so counts of 1 and 3 read "1 approach lane"
                    // and "3 exit lanes".
                    this.ToolTip = new ToolTip { Content = string.Format("Network Connection Error:\r\n\r\n{0} {1} leg has {2} approach lane{6}\r\nbut {3} {4} leg has {5} exit lane{7}\r\nat the midblock connection point.", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.numLeg1Approaches, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.numLeg2Exits, ConfigurationLink.numLeg1Approaches == 1 ? "" : "s", ConfigurationLink.numLeg2Exits == 1 ? "" : "s") };
                    ToolTipService.SetShowDuration(this, 12000);
                    break;
                case enumSINetworkLegConnectionValidationState.LaneConnectionErrorApproachOnly:
                    // Gives the same message with the legs swapped: Leg2's approach lanes against
                    // Leg1's exit lanes.
                    this.ToolTip = new ToolTip { Content = string.Format("Network Connection Error:\r\n\r\n{0} {1} leg has {2} approach lane{6}\r\nbut {3} {4} leg has {5} exit lane{7}\r\nat the midblock connection point.", ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.numLeg2Approaches, ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.numLeg1Exits, ConfigurationLink.numLeg2Approaches == 1 ? "" : "s", ConfigurationLink.numLeg1Exits == 1 ? "" : "s") };
                    ToolTipService.SetShowDuration(this, 12000);
                    break;
                case enumSINetworkLegConnectionValidationState.LaneConnectionError:
                    // Reports both directions in one message, with format items 8 to 11
                    // pluralising the four counts. The longer text gets a 20000 ms display time.
                    this.ToolTip = new ToolTip { Content = string.Format("Network Connection Error:\r\n\r\n{0} {1} leg has {2} approach lane{8}\r\nbut {4} {5} leg has {6} exit lane{9}\r\nat the midblock connection point.\r\n{4} {5} leg has {7} approach lane{10}\r\nbut {0} {1} leg has {3} exit lane{11}\r\nat the midblock connection point.", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.numLeg1Approaches, ConfigurationLink.numLeg1Exits, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.numLeg2Exits, ConfigurationLink.numLeg2Approaches, ConfigurationLink.numLeg1Approaches == 1 ? "" : "s", ConfigurationLink.numLeg2Exits == 1 ? "" : "s", ConfigurationLink.numLeg2Approaches == 1 ? "" : "s", ConfigurationLink.numLeg1Exits == 1 ? "" : "s") };
                    ToolTipService.SetShowDuration(this, 20000);
                    break;
                // Compares Leg1's approach distance with Leg2's exit distance. The exit figure is
                // Leg2.Exit_distance when Exit_distance_user is set and Leg2.Approach_distance
                // otherwise, and the closing note says which; the units come from Leg1's site.
                case enumSINetworkLegConnectionValidationState.InboundApproachDistanceGreaterThanOutBoundExitDistance:
                    // On the marker whose Leg is Leg1, the warning sits on the approach block and
                    // is copied to the whole marker. On any other marker it sits only on the exit
                    // block.
                    if (ConfigurationLink.Leg1 == Leg)
                    {
                        rectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has an Approach Distance of {2}{6}\r\nbut {3} {4} leg has an Exit Distance of {5}{6}\r\n({7}).", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg2.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        // A new ToolTip carrying the same content is created rather than reusing
                        // the block's ToolTip object, so each element has its own.
                        this.ToolTip = new ToolTip { Content = ((ToolTip)rectangle.ToolTip).Content };
                        ToolTipService.SetShowDuration(this, 12000);
                        ToolTipService.SetShowDuration(rectangle, 12000);
                    }
                    else
                    {
                        exitRectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has an Approach Distance of {2}{6}\r\nbut {3} {4} leg has an Exit Distance of {5}{6}\r\n({7}).", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg2.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        ToolTipService.SetShowDuration(exitRectangle, 12000);
                    }
                    break;
                // Mirrors the previous case: Leg2's approach distance against Leg1's exit
                // distance, with Leg1's Exit_distance_user choosing the figure and the note. On
                // Leg1's marker it goes on the exit block and the whole marker; otherwise it goes
                // on the approach block only.
                case enumSINetworkLegConnectionValidationState.OutBoundApproachDistanceGreaterThanInBoundExitDistance:
                    if (ConfigurationLink.Leg1 == Leg)
                    {
                        exitRectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has Approach Distance = {2}{6}\r\nbut {3} {4} leg has Exit Distance = {5}{6}\r\n({7}).", ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Exit_distance_user ? ConfigurationLink.Leg1.Exit_distance : ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg1.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        this.ToolTip = new ToolTip { Content = ((ToolTip)exitRectangle.ToolTip).Content };
                        ToolTipService.SetShowDuration(this, 12000);
                        ToolTipService.SetShowDuration(exitRectangle, 12000);
                    }
                    else
                    {
                        rectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has Approach Distance = {2}{6}\r\nbut {3} {4} leg has Exit Distance = {5}{6}\r\n({7}).", ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Exit_distance_user ? ConfigurationLink.Leg1.Exit_distance : ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg1.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        ToolTipService.SetShowDuration(rectangle, 12000);
                    }
                    break;
                // Warns in both directions on either marker. The approach block gets the text for
                // Leg1's approach against Leg2's exit, and the exit block gets the text for Leg2's
                // approach against Leg1's exit. The whole marker copies the approach block's text
                // on Leg1's marker and the exit block's text otherwise.
                case enumSINetworkLegConnectionValidationState.ConflictingValuesError:
                    if (ConfigurationLink.Leg1 == Leg)
                    {
                        rectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has Approach Distance = {2}{6}\r\nbut {3} {4} leg has Exit Distance = {5}{6}\r\n({7}).", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg2.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        ToolTipService.SetShowDuration(rectangle, 12000);

                        exitRectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has Approach Distance = {2}{6}\r\nbut {3} {4} leg has Exit Distance = {5}{6}\r\n({7}).", ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Exit_distance_user ? ConfigurationLink.Leg1.Exit_distance : ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg1.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        this.ToolTip = new ToolTip { Content = ((ToolTip)rectangle.ToolTip).Content };
                        ToolTipService.SetShowDuration(this, 12000);
                        ToolTipService.SetShowDuration(exitRectangle, 12000);
                    }
                    else
                    {
                        rectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has Approach Distance = {2}{6}\r\nbut {3} {4} leg has Exit Distance = {5}{6}.", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Exit_distance_user ? ConfigurationLink.Leg2.Exit_distance : ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg2.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        ToolTipService.SetShowDuration(rectangle, 12000);

                        exitRectangle.ToolTip = new ToolTip { Content = string.Format("Network Connection Warning:\r\n\r\n{0} {1} leg has Approach Distance = {2}{6}\r\nbut {3} {4} leg has Exit Distance = {5}{6}\r\n({7}).", ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName, ConfigurationLink.Leg2.Approach_distance, ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg1.Exit_distance_user ? ConfigurationLink.Leg1.Exit_distance : ConfigurationLink.Leg1.Approach_distance, ConfigurationLink.Leg1.Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh"), ConfigurationLink.Leg1.Exit_distance_user ? "Input by the user" : "Program determined, i.e. same as the Approach Distance") };
                        this.ToolTip = new ToolTip { Content = ((ToolTip)exitRectangle.ToolTip).Content };
                        ToolTipService.SetShowDuration(this, 12000);
                        ToolTipService.SetShowDuration(exitRectangle, 12000);
                    }
                    break;
                case enumSINetworkLegConnectionValidationState.MismatchNumInandOut:
                    // A contra-flow mismatch names both legs and shows on the whole marker only.
                    var tt = new ToolTip { Content = string.Format("Network Connection Error:\r\n\r\n{0} {1} and {2} {3} contra-flow lanes do not match.", ConfigurationLink.Leg1.Site.Name, ConfigurationLink.Leg1.OrientationName, ConfigurationLink.Leg2.Site.Name, ConfigurationLink.Leg2.OrientationName) };
                    this.ToolTip = tt;
                    ToolTipService.SetShowDuration(this, 12000);
                    break;
            }
        }
    }
}
