/*
 * Draws one site on the network layout canvas as an intersection image with a link control for
 * each leg placed around its edge, and keeps the site model and the on-screen position in step.
 * Setting ConfigurationSite builds the visuals, hooks the model's IsSelected change and places the
 * control. Location is written back to the model's Position, while ScreenLocation moves the
 * control and its leg links on the parent canvas. The mouse and key handlers find the enclosing
 * ConfigurationControl through the logical tree and use it to update the selection. A drag or
 * arrow-key nudge moves this control and every other selected site's control by the same offset,
 * and while dragging the site snaps to a connected leg's angle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Graphics.Layout.Network;
using System.Windows.Input;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{

    /// <summary>
    /// A draggable site on the network layout diagram.
    /// </summary>
    internal class SiteControl : Canvas
    {
        /// <summary>
        /// One converter is shared by all instances; it turns a sitetype and subtype pair into the
        /// small icon shown beside the title.
        /// </summary>
        private static SitetypeToImageSourceConverter siteImageConverter = new();
        /// <summary>
        /// Mouse position relative to the parent canvas when the drag began.
        /// </summary>
        private Point dragStartPoint;
        private Point currentMousePoint;
        /// <summary>
        /// The previous mouse position; each move applies only the change since this point, so the
        /// drag builds up step by step rather than being measured from the start.
        /// </summary>
        private Point lastMousePoint;
        private Point dragStartLocation;
        /// <summary>
        /// Read when the leg links are built, so it has to be set before ConfigurationSite; the
        /// full constructor does this.
        /// </summary>
        public static readonly DependencyProperty IsDisableNewZoneLinksProperty =
            DependencyProperty.Register("IsDisableNewZoneLinks", typeof(bool), typeof(SiteControl), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public static readonly DependencyProperty ZIndexSiteControlProperty =
            DependencyProperty.Register("ZIndexSiteControl", typeof(int), typeof(SiteControl), new PropertyMetadata(0));

        /// <summary>
        /// Registered without metadata, so it defaults to false; when true the mouse and key
        /// handlers only change the selection and never move the site.
        /// </summary>
        public static readonly DependencyProperty IsSelectionOnlyModeProperty =
            DependencyProperty.Register("IsSelectionOnlyMode", typeof(bool), typeof(SiteControl));

        public static readonly DependencyProperty IsNetworkSelectionModeProperty =
            DependencyProperty.Register("IsNetworkSelectionMode", typeof(bool), typeof(SiteControl));

        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.Register("IsDragging", typeof(bool), typeof(SiteControl));

        /// <summary>
        /// Every change is copied to ConfigurationSite.Position, so ConfigurationSite has to be set
        /// before Location changes from its (0,0) default.
        /// </summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.Register("Location", typeof(Point), typeof(SiteControl), new FrameworkPropertyMetadata((s, e) => ((SiteControl)s).OnLocationChanged(e)));

        /// <summary>
        /// Every change moves this control on the parent canvas and moves the staging links that
        /// belong to it.
        /// </summary>
        public static readonly DependencyProperty ScreenLocationProperty =
            DependencyProperty.Register("ScreenLocation", typeof(Point), typeof(SiteControl), new PropertyMetadata((s, e) => ((SiteControl)s).OnScreenLocationChanged(e)));

        private Grid titleBar;
        private Image siteIcon;
        private TextBlock siteTitle;
        /// <summary>
        /// The road drawing; the icon, title and delete button are kept separately in titleBar.
        /// </summary>
        public SimpleSite_Smaller siteImage;

        /// <summary>
        /// Creates a <see cref="SiteControl"/>.
        /// </summary>
        public SiteControl()
        {
            // Create and configure site image
            siteImage = new SimpleSite_Smaller
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                RoadBrush = Brushes.White,
                LineBrush = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                LaneWidth = 17,
                ShowLegArrows = true,
                Size = 120,
                Width = 120,
                Height = 120
            };
            // The image is the first child and is 120 by 120, so the control takes the same size
            // until a site is assigned and it is measured again.
            Children.Add(siteImage);

            Width = siteImage.Size;
            Height = siteImage.Size;

            // The title strip is shifted 14 units to the right by its render transform and has a
            // fixed height of 16.
            titleBar = new Grid()
            {
                Height = 16,
                HorizontalAlignment = HorizontalAlignment.Center,
                RenderTransform = new TranslateTransform(14, 0)
            };

            // The columns hold, in order, the 16-wide icon, the 75-wide name and the auto-width
            // delete button.
            titleBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(16) });
            titleBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(75) });
            titleBar.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            // The title strip's top edge sits 20 below the image, at 120 + 20 = 140.
            SetRight(titleBar, 0);
            SetTop(titleBar, siteImage.Height + 20);

            siteIcon = new Image() { Width = 16, Height = 16, };
            Grid.SetColumn(siteIcon, 0);
            titleBar.Children.Add(siteIcon);

            // MaxWidth 70 keeps the text inside its 75-wide column, and longer names are cut off
            // with an ellipsis.
            siteTitle = new TextBlock()
            {
                Foreground = new SolidColorBrush(Color.FromRgb(157, 157, 157)),
                FontSize = 10,
                FontWeight = FontWeights.Bold,
                VerticalAlignment = VerticalAlignment.Center,
                MaxWidth = 70,
                TextTrimming = TextTrimming.CharacterEllipsis,
            };
            Grid.SetColumn(siteTitle, 1);
            titleBar.Children.Add(siteTitle);

            var deleteButton = new Button()
            {
                Content = "[X]",
                Padding = new Thickness(0),
                Template = (ControlTemplate)TryFindResource("plainTextButtonControlTemplate"),
                Foreground = new SolidColorBrush(Color.FromRgb(157, 157, 157)),
                FontSize = 10,
                FontWeight = FontWeights.Bold,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(3, 0, 0, 0)
            };
            Grid.SetColumn(deleteButton, 2);
            titleBar.Children.Add(deleteButton);


            // A click removes only the model entry; it does not remove this control.
            deleteButton.Click += deleteButton_Click;

            // Left press starts selection or a drag, move carries the drag, and release ends it.
            MouseLeftButtonDown += SiteControl_MouseLeftButtonDown;
            MouseRightButtonDown += SiteControl_MouseRightButtonDown;
            MouseMove += SiteControl_MouseMove;
            MouseLeftButtonUp += SiteControl_MouseLeftButtonUp;
            // If capture is lost without a button release, the drag simply stops, and Location is
            // not copied back from the canvas position as it is on release.
            LostMouseCapture += (s, e) => IsDragging = false;

            // Focusable lets the arrow-key handler receive keys; the control takes focus when a
            // drag starts and when its site becomes selected.
            Focusable = true;
            KeyDown += SiteControl_KeyDown;

        }

        /// <summary>
        /// Creates a <see cref="SiteControl"/>.
        /// </summary>
        public SiteControl(NetworkConfigurationSite configurationSite, bool subNetworkConfigMode = false, bool isMergeNetworksConfigMode = false, bool isDisableNewZoneLinks = false) : this()
        {

            // The flags are assigned before ConfigurationSite because setting ConfigurationSite
            // builds the leg links straight away and reads IsDisableNewZoneLinks.
            IsDisableNewZoneLinks = isDisableNewZoneLinks;
            IsNetworkSelectionMode = isMergeNetworksConfigMode;
            IsSelectionOnlyMode = subNetworkConfigMode;
            ConfigurationSite = configurationSite;

            // The site is added only if a list is present and does not already hold it, so the
            // list gets no duplicates.
            if (ConfigurationSites != null && !ConfigurationSites.Contains(configurationSite))
            {
                ConfigurationSites.Add(configurationSite);
            }
        }

        /// <summary>
        /// Removes the site from the network.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the model changes here, by removing the site from its configuration's Sites
            // collection.
            ConfigurationSite.Configuration.Sites.Remove(ConfigurationSite);
        }

        /// <summary>
        /// Gets or sets whether the new entry/exit zone links is disabled, by setting aside buttons.
        /// </summary>
        public bool IsDisableNewZoneLinks
        {
            get { return (bool)GetValue(IsDisableNewZoneLinksProperty); }
            set { SetValue(IsDisableNewZoneLinksProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ZIndex of this <see cref="SiteControl"/> and its links.
        /// </summary>
        public int ZIndexSiteControl
        {
            get { return (int)GetValue(ZIndexSiteControlProperty); }
            set { SetValue(ZIndexSiteControlProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the site can only be selected
        /// </summary>
        private bool IsSelectionOnlyMode
        {
            get { return (bool)GetValue(IsSelectionOnlyModeProperty); }
            set { SetValue(IsSelectionOnlyModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the site is being selected for editing network node configuration.
        /// </summary>
        public bool IsNetworkSelectionMode
        {
            get { return (bool)GetValue(IsNetworkSelectionModeProperty); }
            set { SetValue(IsNetworkSelectionModeProperty, value); }
        }
        /// <summary>
        /// Gets or sets whether the Site is being dragged about the network.
        /// </summary>
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        /// <summary>
        /// Gets/sets position of this network node within the SiteControl.
        /// </summary>
        /// <remarks>
        /// This position is not a screen coordinates, but a value within the SiteControl. This was
        /// decided because of the problem of using the ScreenLocation to set the absolute value of the position of the node
        /// within the canvas. The value that would need to be used for location each time the site was moved would be complicated
        /// due to the need to recompute the nodeset each time (which might be complicated). Conversely, the simplest thing to do
        /// is to use the SiteControl location within the canvas (extracted by canvas.GetLeft(siteControl));
        /// </remarks>
        public Point Location
        {
            get { return (Point)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }
        /// <summary>
        /// Keeps the model position equal to Location, so a drag or nudge that changes Location
        /// changes the stored site position at once.
        /// </summary>
        private void OnLocationChanged(DependencyPropertyChangedEventArgs e)
        {
            ConfigurationSite.Position = Location;
        }

        /// <summary>
        /// Gets/sets position of this network node within the Application Sketch Space. This is the top left corner of the network node.
        /// </summary>
        public Point ScreenLocation
        {
            get { return (Point)GetValue(ScreenLocationProperty); }
            set { SetValue(ScreenLocationProperty, value); }
        }
        /// <summary>
        /// Places the control's top-left corner at ScreenLocation on the parent canvas, then moves
        /// each leg link so it follows.
        /// </summary>
        private void OnScreenLocationChanged(DependencyPropertyChangedEventArgs e)
        {
            SetLeft(this, ScreenLocation.X);
            SetTop(this, ScreenLocation.Y);

            // moves the site's staging links (if it has any)
            foreach (SimpleNetworkLayoutLinkControl_Smaller link in Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>())
            {
                // The link's Centre is the control's new top-left plus its stored offset; for
                // example, top-left (200,100) with offset (60,-21) gives (260,79).
                link.Centre = new Point(Canvas.GetLeft(this), Canvas.GetTop(this)) + link.OffsetFromParentCentre;
            }
        }

        /// <summary>
        /// A Ctrl-click toggles this site's selection. A plain click on a site that is not yet
        /// selected clears the zones, subnetworks and sites and selects only this one. A plain
        /// click on a site that is already selected keeps the existing multi-selection, so the drag
        /// that follows moves the whole group.
        /// </summary>
        private void SiteControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var configurationControl = GetParent();

            // Selection is changed only when a ConfigurationControl is found above this control;
            // the drag can still start without one.
            if (!(configurationControl is null))
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ConfigurationSite.IsSelected = !ConfigurationSite.IsSelected;
                }
                else if (!ConfigurationSite.IsSelected)
                {
                    if (configurationControl.Configuration.Zones != null)
                    {
                        foreach (var zone in configurationControl.Configuration.Zones)
                        {
                            zone.IsSelected = false;
                        }
                    }

                    if (configurationControl.Configuration.Subnetworks != null)
                    {
                        foreach (var subnetwork in configurationControl.Configuration.Subnetworks)
                        {
                            subnetwork.IsSelected = false;
                        }
                    }

                    foreach (NetworkConfigurationSite node in configurationControl.Configuration.Sites)
                    {
                        node.IsSelected = false;
                    }

                    ConfigurationSite.IsSelected = true;
                }

                // In network selection mode the parent also extends the selection around this site
                // before the view is refreshed.
                if (IsNetworkSelectionMode)
                {
                    configurationControl.performGroupSelection(ConfigurationSite);
                }

                configurationControl.refreshSelection(false, false);
            }

            // In selection-only mode the click is consumed and no drag starts; the site is
            // selected alone unless Ctrl is held or the parent already lists it among
            // SelectedSites.
            if (IsSelectionOnlyMode)
            {
                if (!(configurationControl is null))
                {
                    if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) &&
                        !configurationControl.SelectedSites.Contains(ConfigurationSite))
                    {
                        foreach (NetworkConfigurationSite site in configurationControl.Configuration.Sites)
                        {
                            site.IsSelected = false;
                        }

                        ConfigurationSite.IsSelected = true;
                    }

                    if (IsNetworkSelectionMode)
                    {
                        configurationControl.performGroupSelection(ConfigurationSite);
                    }
                }

                e.Handled = true;
            }
            else if (!IsDragging)
            {
                // The event is handled here so the press does not also reach the canvas
                // underneath.
                e.Handled = true;
                Focus();
                // Capturing the mouse keeps move and release events coming to this control even
                // when the pointer leaves it during a fast drag.
                CaptureMouse();
                IsDragging = true;
                // Positions are taken relative to the direct parent, which must be a Canvas or
                // this cast throws.
                dragStartPoint = e.GetPosition((Canvas)Parent);
                dragStartLocation = Location;
                currentMousePoint = dragStartPoint;
                lastMousePoint = currentMousePoint;
            }
        }

        /// <summary>
        /// Runs the same selection steps as a left click but never starts a drag, and always marks
        /// the event handled so the right click stops here.
        /// </summary>
        private void SiteControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var configurationControl = GetParent();

            if (!(configurationControl is null))
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ConfigurationSite.IsSelected = !ConfigurationSite.IsSelected;
                }
                else if (!ConfigurationSite.IsSelected)
                {
                    if (configurationControl.Configuration.Zones != null)
                    {
                        foreach (var zone in configurationControl.Configuration.Zones)
                        {
                            zone.IsSelected = false;
                        }
                    }

                    if (configurationControl.Configuration.Subnetworks != null)
                    {
                        foreach (var subnetwork in configurationControl.Configuration.Subnetworks)
                        {
                            subnetwork.IsSelected = false;
                        }
                    }

                    foreach (NetworkConfigurationSite node in configurationControl.Configuration.Sites)
                    {
                        node.IsSelected = false;
                    }

                    ConfigurationSite.IsSelected = true;
                }

                if (IsNetworkSelectionMode)
                {
                    configurationControl.performGroupSelection(ConfigurationSite);
                }

                configurationControl.refreshSelection(false, false);
            }

            if (IsSelectionOnlyMode && !(configurationControl is null))
            {
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) &&
                    !configurationControl.SelectedSites.Contains(ConfigurationSite))
                {
                    foreach (NetworkConfigurationSite node in configurationControl.Configuration.Sites)
                    {
                        node.IsSelected = false;
                    }

                    ConfigurationSite.IsSelected = true;
                }

                if (IsNetworkSelectionMode)
                {
                    configurationControl.performGroupSelection(ConfigurationSite);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Moves the site by the mouse change since the last event, moves the other selected sites
        /// by the same amount, then may snap only this site's displayed position onto a connected
        /// leg's angle.
        /// </summary>
        private void SiteControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsSelectionOnlyMode)
            {
                e.Handled = true;
                return;
            }

            if (!IsDragging)
            {
                return;
            }

            // The other selected sites' controls are collected so they can follow this one.
            var selectedControls = new List<SiteControl>();
            var configurationControl = GetParent();

            if (!(configurationControl is null))
            {
                // Dragging a site that is not selected, for example right after a Ctrl-click
                // turned it off, selects it again without clearing the others.
                if (!ConfigurationSite.IsSelected)
                {
                    ConfigurationSite.IsSelected = true;

                    if (IsNetworkSelectionMode)
                    {
                        configurationControl.performGroupSelection(ConfigurationSite);
                    }

                    configurationControl.refreshSelection(false, false);
                }

                // Each other selected site is matched to its control by comparing Site references;
                // the list check keeps one control from being moved twice.
                foreach (NetworkConfigurationSite node in configurationControl.Configuration.Sites.Where(s => s.IsSelected && s != ConfigurationSite))
                {
                    var control = configurationControl.canvas.Children.OfType<SiteControl>().
                        Where(c => c.ConfigurationSite.Site == node.Site).
                        FirstOrDefault();

                    if (!(control is null) && !selectedControls.Contains(control))
                    {
                        selectedControls.Add(control);
                    }
                }
            }

            // Holds Location before this move so the applied offset can be found afterwards.
            var mouselocation = Location;
            currentMousePoint = e.GetPosition((Canvas)Parent);

            // If the pointer has not moved, nothing changes and lastMousePoint stays as it was.
            if (currentMousePoint == lastMousePoint)
            {
                return;
            }

            var vector = currentMousePoint - lastMousePoint;

            e.Handled = true;

            // For example, with Location (100,50) and the mouse going from (200,80) to (205,77),
            // the change is (5,-3) and Location becomes (105,47).
            Location = new Point(Location.X + vector.X, Location.Y + vector.Y);
            // ScreenLocation is first set to the unsnapped Location so the offset below equals the
            // mouse change.
            ScreenLocation = Location;

            // The other selected sites move by this unsnapped offset and are never snapped
            // themselves.
            var difference = ScreenLocation - mouselocation;

            foreach (SiteControl control in selectedControls)
            {
                control.Location += difference;
                control.ScreenLocation += difference;
            }

            bool primaryNodeChanged = false;

            // Connected legs are kept only when the two legs have opposite orientations, and are
            // sorted so the neighbour nearest to this site's Location comes first.
            var angledt = from t in ConfigurationSite.Configuration.GetConnectedLegs(ConfigurationSite)
                          where t.Item2.Orientation == t.Item3.Orientation.Opposite()
                          orderby (t.Item1.Position - Location).Length
                          select t;

            foreach (Tuple<NetworkConfigurationSite, Leg, Leg> t in angledt)
            {
                var site = t.Item1;
                AngleVector angleVector = (site.Position - Location).ToAngleVector();
                var currentangle = angleVector.Angle;
                var finalangle = t.Item3.Angle;
                // Snapping happens when the bearing to the neighbour is within 2 degrees of the
                // leg angle and Shift is not held; for example, a target of 90 and a bearing of
                // 91.5 differ by 1.5 and snap.
                if (Math.Abs(finalangle - currentangle) % 360 < 2 &&
                    !Keyboard.IsKeyDown(Key.LeftShift) &&
                    !Keyboard.IsKeyDown(Key.RightShift))
                {
                    // The bearing is forced onto the leg angle and the distance is rounded to the
                    // nearest 10; for example, 143 becomes 140, and 145 becomes 140 because
                    // Math.Round rounds halves to the even number by default.
                    angleVector.Angle = finalangle;
                    angleVector.Length = Math.Round(angleVector.Length / 10) * 10;
                    var finalpoint = site.Position - (Vector)angleVector;
                    // Only ScreenLocation takes the snapped point, while Location and the model
                    // keep the unsnapped one; the next move therefore carries on from the
                    // unsnapped point and the snap is checked again.
                    ScreenLocation = finalpoint;
                    primaryNodeChanged = true;
                    // Only the nearest qualifying neighbour is used.
                    break;
                }
            }

            if (!primaryNodeChanged)
            {
                // Without a snap, the displayed position is the unsnapped Location.
                ScreenLocation = Location;
            }

            // Updated only after a real move, so the next change is measured from this point.
            lastMousePoint = currentMousePoint;
        }

        /// <summary>
        /// Ends the drag and commits the displayed position: the canvas left and top hold the
        /// possibly snapped ScreenLocation, so Location and the model's Position take the snapped
        /// value.
        /// </summary>
        private void SiteControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsSelectionOnlyMode)
            {
                e.Handled = true;
                return;
            }

            // A release that did not end a drag this control started is left for other handlers.
            if (!IsMouseCaptured || !IsDragging)
            {
                return;
            }

            e.Handled = true;
            IsDragging = false;
            ReleaseMouseCapture();
            // Copying from the canvas position is what turns a snap seen during the drag into the
            // stored position.
            Location = new Point(GetLeft(this), GetTop(this));
            ScreenLocation = Location;
            SetLeft(this, Location.X);
            SetTop(this, Location.Y);
        }

        /// <summary>
        /// Each arrow key moves the site by one unit and moves the other selected sites by the same
        /// amount without snapping; other keys return unhandled so they can reach other handlers.
        /// </summary>
        private void SiteControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsSelectionOnlyMode)
            {
                e.Handled = true;
                return;
            }

            // Key nudges are ignored while a mouse drag is in progress.
            if (IsDragging)
            {
                return;
            }

            var location = Location;

            switch (e.Key)
            {
                case Key.Left:
                    Location += new Vector(-1, 0);
                    break;
                case Key.Up:
                    Location += new Vector(0, -1);
                    break;
                case Key.Right:
                    Location += new Vector(1, 0);
                    break;
                case Key.Down:
                    Location += new Vector(0, 1);
                    break;
                default:
                    return;
            }

            ScreenLocation = Location;
            // The change is the one-unit step just applied, for example (-1,0) for Left, and it is
            // added to every other selected site's control.
            var change = Location - location;

            var configurationControl = GetParent();

            if (!(configurationControl is null))
            {
                foreach (var node in configurationControl.Configuration.Sites.Where(s => s.IsSelected && s != ConfigurationSite))
                {
                    var control = configurationControl.canvas.Children.OfType<SiteControl>().
                        Where(c => c.ConfigurationSite.Site == node.Site).
                        FirstOrDefault();

                    if (control is null)
                    {
                        continue;
                    }

                    control.Location += change;
                    // Each follower's ScreenLocation is set straight from its Location, which also
                    // clears any offset left from an earlier snap.
                    control.ScreenLocation = control.Location;
                }
            }

            e.Handled = true;
        }


        /// <summary>
        /// Gets the parent <see cref="ConfigurationControl"/>.
        /// </summary>
        private ConfigurationControl GetParent()
        {
            // Starts at this control's logical parent and walks up until a ConfigurationControl is
            // found, returning null when the top of the tree is reached first.
            DependencyObject node = this;
            do
            {
                node = LogicalTreeHelper.GetParent(node);
            } while (!(node is null) && !(node is ConfigurationControl));

            return node as ConfigurationControl;
        }

        /// <summary>
        /// Gets/sets the site this definition is for.
        /// </summary>
        public NetworkConfigurationSite ConfigurationSite
        {
            get { return (NetworkConfigurationSite)GetValue(ConfigurationSiteProperty); }
            set { SetValue(ConfigurationSiteProperty, value); }
        }
        /// <summary>
        /// The change callback rebuilds the control whenever a different site is assigned.
        /// </summary>
        public static readonly DependencyProperty ConfigurationSiteProperty =
            DependencyProperty.Register("ConfigurationSite", typeof(NetworkConfigurationSite), typeof(SiteControl), new PropertyMetadata((t, e) => ((SiteControl)t).OnConfigurationSiteChanged(e)));


        /// <summary>
        /// Called when the <see cref="ConfigurationSite"/> property has been changed.
        /// </summary>
        private void OnConfigurationSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            // Force a size measurement
            Measure(new Size(300, 300));
            // Width and Height are taken from the measured size, and the centre used below to
            // place the leg links depends on them.
            Width = DesiredSize.Width;
            Height = DesiredSize.Height;

            // Remove IsSelectedChanged event handler
            var descriptor = DependencyPropertyDescriptor.FromProperty(NetworkConfigurationSite.IsSelectedProperty, typeof(NetworkConfigurationSite));

            // Unhooking the old site stops its selection changes from recolouring or focusing this
            // control.
            if (e.OldValue is NetworkConfigurationSite oldSite)
                descriptor.RemoveValueChanged(oldSite, NetworkSiteIsSelectedChanged);

            // The path goes through this control, so the image text follows whichever site is
            // assigned later.
            siteImage.SetBinding(SimpleSite_Smaller.TextProperty, new Binding("ConfigurationSite.Site.Intersectionid") { Source = this });

            if (e.NewValue is NetworkConfigurationSite newSite)
            {
                // The new site must have a non-null Site, since its name, legs and type are read
                // here.
                siteTitle.Text = newSite.Site.Name;
                // From now on, changes to the site's IsSelected update the road colour and focus.
                descriptor.AddValueChanged(newSite, NetworkSiteIsSelectedChanged);
                siteImage.Site = ConfigurationSite.Site;

                var siteToRotationBinding = new Binding("Rotation");
                siteToRotationBinding.Source = ConfigurationSite.Configuration;
                // Rotation is bound to the configuration, so rotating the whole network also
                // rotates this image.
                siteImage.SetBinding(SimpleSite_Smaller.RotationProperty, siteToRotationBinding);

                var downloadParams = new object[] { ConfigurationSite.Site.Sitetype, ConfigurationSite.Site.Sitesubtype };
                siteIcon.Source = (ImageSource)siteImageConverter.Convert(downloadParams, typeof(ImageSource), null, System.Globalization.CultureInfo.CurrentCulture);

                // The centre in this control's own coordinates; the leg links are placed outwards
                // from it.
                Point centre = new Point(Width / 2, Height / 2);

                foreach (Leg leg in ConfigurationSite.Site.Legs)
                {
                    // One link control is created for each leg of the site.
                    var link = new SimpleNetworkLayoutLinkControl_Smaller(ConfigurationSite.Configuration, leg, isDisableNewZoneLinks: IsDisableNewZoneLinks);
                    link.Measure(new Size(50, 50));

                    // The first shift centres the link on its anchor point; for example, a 20 by
                    // 20 link gets (-10,-10).
                    TranslateTransform translate = new TranslateTransform(
                        -link.DesiredSize.Width / 2,
                        -link.DesiredSize.Height / 2);

                    // One-way legs are also shifted sideways by half their width, mirrored for
                    // drive-on-left; for example, with right-hand traffic and width 20, an
                    // approach gets X -20 and an exit gets X 0.
                    if (leg.IsOneWayApproach)
                    {
                        translate.X = translate.X + (!leg.Site.Driveonleft ? -link.DesiredSize.Width / 2 : link.DesiredSize.Width / 2);
                    }
                    else if (leg.IsOneWayExit)
                    {
                        translate.X = translate.X - (!leg.Site.Driveonleft ? -link.DesiredSize.Width / 2 : link.DesiredSize.Width / 2);
                    }


                    // The shift is applied before rotating by the leg angle, so the link turns
                    // with the leg.
                    link.RenderTransform = new TransformGroup
                    {
                        Children = new TransformCollection
                        {
                            translate,
                            new RotateTransform(leg.Angle)
                        }
                    };
                    // Leg links consume their own left presses, so pressing one neither selects
                    // nor drags the site.
                    link.MouseLeftButtonDown += legCircle_MouseLeftButtonDown; // open dialog for angle settings

                    var legnormal = new UnitVectorSet(leg.Orientation.Angle(), leg.Site.Driveonleft);

                    // The anchor lies half the control's height plus half the link's height plus 1
                    // outwards from the centre; for example, heights 120 and 20 put it 71 from the
                    // centre.
                    var legCircleLocation = centre + (((Height + link.Height) / 2) + 1) * legnormal.Outwards;
                    SetLeft(link, legCircleLocation.X);
                    SetTop(link, legCircleLocation.Y);

                    // The stored offset is a further half link height outwards and is measured
                    // from the control's top-left, because OnScreenLocationChanged adds it to the
                    // canvas left and top; for example, centre (60,60) and outwards (0,-1) give
                    // (60,-21).
                    link.OffsetFromParentCentre = (Vector)(legCircleLocation + (link.Height / 2) * legnormal.Outwards);

                    Children.Add(link);
                }

                // Location is taken from the model, which writes the same value back, and
                // ScreenLocation then places the control and its links on the canvas.
                Location = ConfigurationSite.Position;
                ScreenLocation = Location;
            }
            else
            {
                // Without a site, the image and title are cleared.
                siteImage.Site = null;
                siteTitle.Text = string.Empty;
            }

        }

        /// <summary>
        /// The road turns light grey while the site is selected and white otherwise; selection also
        /// gives this control keyboard focus so the arrow keys move it.
        /// </summary>
        private void NetworkSiteIsSelectedChanged(object sender, EventArgs e)
        {
            siteImage.RoadBrush = ConfigurationSite.IsSelected
                ? new SolidColorBrush(Color.FromRgb(204, 204, 204))
                : Brushes.White;

            if (ConfigurationSite.IsSelected)
            {
                Keyboard.Focus(this);
            }
        }

        /// <summary>
        /// Gets/sets the sites this definition is for.
        /// </summary>
        /// <remarks> This network node could need to refer to multiple sites at same time (see network editor) </remarks>
        public List<NetworkConfigurationSite> ConfigurationSites
        {
            get { return (List<NetworkConfigurationSite>)GetValue(ConfigurationSitesProperty); }
            set { SetValue(ConfigurationSitesProperty, value); }
        }
        public static readonly DependencyProperty ConfigurationSitesProperty =
            DependencyProperty.Register("ConfigurationSites", typeof(List<NetworkConfigurationSite>), typeof(SiteControl), new PropertyMetadata((t, e) => ((SiteControl)t).OnConfigurationSitesChanged(e)));


        /// <summary>
        /// Called when the <see cref="ConfigurationSites"/> property has been changed.
        /// </summary>
        private void OnConfigurationSitesChanged(DependencyPropertyChangedEventArgs e)
        {
            // Force a size measurement
            Measure(new Size(300, 300));
            // Follows the same steps as OnConfigurationSiteChanged, but uses the
            // NetworkSitesSelectedChanged handler.
            Width = DesiredSize.Width;
            Height = DesiredSize.Height;

            // Remove IsSelectedChanged event handler
            var descriptor = DependencyPropertyDescriptor.FromProperty(NetworkConfigurationSite.IsSelectedProperty, typeof(NetworkConfigurationSite));

            if (e.OldValue is NetworkConfigurationSite oldSite)
                descriptor.RemoveValueChanged(oldSite, NetworkSitesSelectedChanged);

            siteImage.SetBinding(SimpleSite_Smaller.TextProperty, new Binding("ConfigurationSite.Site.Intersectionid") { Source = this });

            if (e.NewValue is NetworkConfigurationSite newSite)
            {
                siteTitle.Text = newSite.Site.Name;

                // Add IsSelected changed event handler
                descriptor.AddValueChanged(newSite, NetworkSitesSelectedChanged);

                siteImage.Site = ConfigurationSite.Site;

                var siteToRotationBinding = new Binding("Rotation");
                siteToRotationBinding.Source = ConfigurationSite.Configuration;
                siteImage.SetBinding(SimpleSite_Smaller.RotationProperty, siteToRotationBinding);

                var downloadParams = new object[] { ConfigurationSite.Site.Sitetype, ConfigurationSite.Site.Sitesubtype };
                siteIcon.Source = (ImageSource)siteImageConverter.Convert(downloadParams, typeof(ImageSource), null, System.Globalization.CultureInfo.CurrentCulture);

                Point centre = new Point(Width / 2, Height / 2);

                foreach (Leg leg in ConfigurationSite.Site.Legs)
                {
                    var link = new SimpleNetworkLayoutLinkControl_Smaller(ConfigurationSite.Configuration, leg, isDisableNewZoneLinks: IsDisableNewZoneLinks);
                    link.Measure(new Size(50, 50));

                    TranslateTransform translate = new TranslateTransform(
                        -link.DesiredSize.Width / 2,
                        -link.DesiredSize.Height / 2);

                    if (leg.IsOneWayApproach)
                    {
                        translate.X = translate.X + (!leg.Site.Driveonleft ? -link.DesiredSize.Width / 2 : link.DesiredSize.Width / 2);
                    }
                    else if (leg.IsOneWayExit)
                    {
                        translate.X = translate.X - (!leg.Site.Driveonleft ? -link.DesiredSize.Width / 2 : link.DesiredSize.Width / 2);
                    }

                    link.RenderTransform = new TransformGroup
                    {
                        Children = new TransformCollection
                        {
                            translate,
                            new RotateTransform(leg.Angle)
                        }
                    };
                    link.MouseLeftButtonDown += legCircle_MouseLeftButtonDown; // open dialog for angle settings

                    var legnormal = new UnitVectorSet(leg.Orientation.Angle(), leg.Site.Driveonleft);

                    var legCircleLocation = centre + (((Height + link.Height) / 2) + 1) * legnormal.Outwards;
                    SetLeft(link, legCircleLocation.X);
                    SetTop(link, legCircleLocation.Y);

                    link.OffsetFromParentCentre = (Vector)(legCircleLocation + (link.Height / 2) * legnormal.Outwards);

                    Children.Add(link);
                }

                Location = ConfigurationSite.Position;
                ScreenLocation = Location;
            }
            else
            {
                siteImage.Site = null;
                siteTitle.Text = string.Empty;
            }

        }

        private void NetworkSitesSelectedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles the leg circle being clicked.
        /// </summary>
        /// <remarks>Currently there no function specified for when user clicks leg connection</remarks>
        private void legCircle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled keeps it from bubbling up to this control's own left-press
            // handler.
            e.Handled = true;
        }

        /// <summary>
        /// Gets the leg definition from this site with a specific orientation. Returns null if no leg with the
        /// orientation exists.
        /// </summary>
        internal SimpleNetworkLayoutLinkControl_Smaller this[enumSILegOrientations orientation]
        {
            // Returns null when no leg link has the orientation, and SingleOrDefault throws if
            // more than one does.
            get
            {
                // Search all children, looking for a link with the correct orientation
                return Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>().Where(c => c.DragData.Orientation == orientation).SingleOrDefault();
            }
        }

    }
}
