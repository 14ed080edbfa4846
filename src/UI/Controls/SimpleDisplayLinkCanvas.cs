/*
 * Draws one link of a network display between two nodes: a thin arrow line, a thicker data line
 * beneath it, and a text or icon button beside the line that opens an information popup. Node
 * centres reach the link through bindings, and any change to a centre, an orientation or the
 * stroke thickness calls the abstract UpdateLineEnds, whose LineStart and LineEnd then drive both
 * lines through bindings. The arrow line's text point and angle flow back as AnchorPoint and
 * TextPointAngle, which LayoutTextButton, OpenPopup and the Loaded handler use to place the
 * button, the popup and an optional flow direction arrow. Buttons are created only once the
 * control has loaded, and saved popups are restored only after every link with text and a saved
 * popup position in the parent display has its button.
 */
namespace AlroVex.SI.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using AlroVex.SI.Data;
    using AlroVex.SI.Graphics.Layout.Network;
    using AlroVex.SI.Resources;

    /// <summary>
    /// Subclasses supply UpdateLineEnds; this class owns the shared drawing children, the button
    /// and popup handling, and the flow arrow placement.
    /// </summary>
    public abstract class SimpleDisplayLinkCanvas : PopupCreatorCanvas, INetworkLayoutLinkControl
    {
        #region Data fields

        /// <summary>
        /// Thin arrow drawn on top; its TextPoint and TextPointAngle are the source of this
        /// control's AnchorPoint and TextPointAngle.
        /// </summary>
        protected ArrowLine line;
        /// <summary>
        /// Created only when bShowMovement changes to true.
        /// </summary>
        protected Polygon arrowhead;
        /// <summary>
        /// Thick line drawn under the arrow line and shifted sideways by its own stroke thickness;
        /// it takes Stroke and StrokeThickness from this control.
        /// </summary>
        protected OffsetArrowLine dataLine;
        /// <summary>
        /// Not assigned anywhere in this class; LayoutTextButton skips the arrow placement while it
        /// is null or not visible.
        /// </summary>
        protected Arrow FlowArrow;
        /// <summary>
        /// Holds the Text run followed by a superscript SuperRunText run; it becomes the text
        /// button's content and is positioned with it.
        /// </summary>
        protected TextBlock textBlock;
        /// <summary>
        /// Content of the icon button, used when the link is not a text button or is a dummy arrow.
        /// </summary>
        protected Image buttonImage;

        /// <summary>
        /// These three fields back IsTextButton, DisplayButton and IsDummyArrow.
        /// </summary>
        private bool _isTextButton;
        private bool _displayButton;
        private bool forceIconButton;

        #endregion

        #region Dependency properties

        /// <summary>
        /// Start, end and plain orientation changes all go through OnOrientationChanged to
        /// UpdateLineEnds.
        /// </summary>
        public static DependencyProperty StartOrientationProperty = DependencyProperty.Register("StartOrientation", typeof(enumSILegOrientations), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnOrientationChanged(e); }));

        public static DependencyProperty EndOrientationProperty = DependencyProperty.Register("EndOrientation", typeof(enumSILegOrientations), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnOrientationChanged(e); }));

        /// <summary>
        /// Text and SuperRunText changes go to OnAnchorPointChanged, which is empty in this class.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnTextChanged(e); }));

        public static DependencyProperty SuperRunTextProperty = DependencyProperty.Register("SuperRunText", typeof(string), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnSuperRunTextChanged(e); }));

        /// <summary>
        /// No callback on the node properties themselves; the StartNode.Centre and EndNode.Centre
        /// bindings follow a new node and so still reach UpdateLineEnds.
        /// </summary>
        public static DependencyProperty StartNodeProperty = DependencyProperty.Register("StartNode", typeof(SimpleNode), typeof(SimpleDisplayLinkCanvas), null);

        public static DependencyProperty EndNodeProperty = DependencyProperty.Register("EndNode", typeof(SimpleNode), typeof(SimpleDisplayLinkCanvas), null);

        /// <summary>
        /// Bound from the arrow line in the constructor; held in degrees and converted to radians
        /// wherever it is used.
        /// </summary>
        public static DependencyProperty TextPointAngleProperty = DependencyProperty.Register("TextPointAngle", typeof(double), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnAnchorPointChanged(e); }));

        /// <summary>
        /// Bound to StartNode.Centre, so a moving start node redraws the line ends.
        /// </summary>
        public static DependencyProperty StartNodeCentreProperty = DependencyProperty.Register("StartNodeCentre", typeof(Point), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnStartNodeCentreChanged(e); }));

        public static DependencyProperty EndNodeCentreProperty = DependencyProperty.Register("EndNodeCentre", typeof(Point), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnEndNodeCentreChanged(e); }));

        /// <summary>
        /// Default 14.1; the data line's thickness and sideways offset both follow this value, and
        /// LayoutTextButton uses it as the button's clearance when colour coding is on.
        /// </summary>
        public static DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(14.1, delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnStrokeThicknessChanged(e); }));

        /// <summary>
        /// LineStart and LineEnd are bound to the end points of both the arrow line and the data
        /// line; nothing in this class assigns them.
        /// </summary>
        public static DependencyProperty LineStartProperty = DependencyProperty.Register("LineStart", typeof(Point), typeof(SimpleDisplayLinkCanvas), null);

        public static DependencyProperty LineEndProperty = DependencyProperty.Register("LineEnd", typeof(Point), typeof(SimpleDisplayLinkCanvas), null);

        public static DependencyProperty DataLineStartProperty = DependencyProperty.Register("DataLineStart", typeof(Point), typeof(SimpleDisplayLinkCanvas), null);

        public static DependencyProperty DataLineEndProperty = DependencyProperty.Register("DataLineEnd", typeof(Point), typeof(SimpleDisplayLinkCanvas), null);

        public static DependencyProperty NotInRouteProperty = DependencyProperty.Register("NotInRoute", typeof(bool), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).NotInRouteChanged(e); }));

        public static DependencyProperty bShowMovementProperty = DependencyProperty.Register("bShowMovement", typeof(bool), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).bShowMovementChanged(e); }));

        public static DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(enumSILegOrientations), typeof(SimpleDisplayLinkCanvas),
            new PropertyMetadata(delegate (DependencyObject s, DependencyPropertyChangedEventArgs e) { ((SimpleDisplayLinkCanvas)s).OnOrientationChanged(e); }));

        /// <summary>
        /// Bound into the data line's Stroke with no default, so the Black set in the constructor
        /// is replaced and the data line has no brush until Stroke is set.
        /// </summary>
        public static DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(SimpleDisplayLinkCanvas), null);

        #endregion

        private Rect bounds;

        /// <summary>
        /// Builds the children and wires every binding before assigning the nodes and orientations,
        /// so those assignments already run through the centre bindings and the orientation
        /// callbacks into UpdateLineEnds. parentDisplayParam must not be null, because its
        /// PopupsEnabled and MovementDisplayInfo are read here.
        /// </summary>
        public SimpleDisplayLinkCanvas(SimpleNode startNode, enumSILegOrientations startOrientation, SimpleNode endNode, enumSILegOrientations endOrientation, SimpleDisplay parentDisplayParam)
        {
            line = new ArrowLine();

            dataLine = new OffsetArrowLine
            {
                Stroke = Brushes.Black,
                StrokeThickness = 14.0
            };

            textBlock = new TextBlock
            {
                Margin = new Thickness(2.0),
                Width = double.NaN,
                TextTrimming = TextTrimming.None,
                TextWrapping = TextWrapping.NoWrap,
            };

            buttonImage = new Image();

            _displayButton = true; // always display button unless changed otherwise

            // Binding through the path StartNode.Centre means that replacing StartNode
            // re-evaluates the centre as well.
            SetBinding(StartNodeCentreProperty, new Binding("StartNode.Centre") { Source = this });

            SetBinding(EndNodeCentreProperty, new Binding("EndNode.Centre") { Source = this });

            line.HeadHeight = 3;

            line.HeadWidth = 3;

            line.FillHead = true;

            line.Stroke = Brushes.Black;

            line.StrokeThickness = 2;

            line.Fill = Brushes.Black;

            // AnchorPoint and TextPointAngle are read from the arrow line, so the button and popup
            // follow wherever the line puts its text point.
            SetBinding(AnchorPointProperty, new Binding("TextPoint") { Source = line });

            SetBinding(TextPointAngleProperty, new Binding("TextPointAngle") { Source = line });

            line.SetBinding(ArrowLine.X1Property, new Binding("LineStart.X") { Source = this });

            line.SetBinding(ArrowLine.Y1Property, new Binding("LineStart.Y") { Source = this });

            line.SetBinding(ArrowLine.X2Property, new Binding("LineEnd.X") { Source = this });

            line.SetBinding(ArrowLine.Y2Property, new Binding("LineEnd.Y") { Source = this });

            // The Offset binding set below replaces this -10 with the data line's own stroke
            // thickness, so the offset equals StrokeThickness, 14.1 by default.
            dataLine.Offset = -10;

            dataLine.SetBinding(OffsetArrowLine.X1Property, new Binding("LineStart.X") { Source = this });

            dataLine.SetBinding(OffsetArrowLine.Y1Property, new Binding("LineStart.Y") { Source = this });

            dataLine.SetBinding(OffsetArrowLine.X2Property, new Binding("LineEnd.X") { Source = this });

            dataLine.SetBinding(OffsetArrowLine.Y2Property, new Binding("LineEnd.Y") { Source = this });

            // These bindings replace the Black stroke and 14.0 thickness set in the initializer
            // with this control's Stroke and StrokeThickness.
            dataLine.SetBinding(OffsetArrowLine.StrokeProperty, new Binding("Stroke") { Source = this });

            dataLine.SetBinding(OffsetArrowLine.StrokeThicknessProperty, new Binding("StrokeThickness") { Source = this });

            dataLine.SetBinding(OffsetArrowLine.OffsetProperty, new Binding("StrokeThickness") { Source = dataLine });

            Children.Add(line);

            Children.Add(dataLine);

            // The negative z-index keeps the thick data line under the thin arrow line.
            Panel.SetZIndex(dataLine, -1);

            Run run = new();

            run.SetBinding(Run.TextProperty, new Binding("Text") { Source = this });

            // The superscript style is looked up by key; if none is found the run gets no style.
            var run2 = new Run
            {
                Style = TryFindResource("outputReportStyleRunSuperscript") as Style
            };

            run2.SetBinding(Run.TextProperty, new Binding("SuperRunText") { Source = this });

            textBlock.Inlines.Add(run);

            textBlock.Inlines.Add(run2);

            parentDisplay = parentDisplayParam;

            PopupButtonEnabled = parentDisplay.PopupsEnabled(); // assume that it will be displayed, unless later
            // data shows that it will not be displayed

            StartNode = startNode;

            EndNode = endNode;

            StartOrientation = startOrientation;

            EndOrientation = endOrientation;

            // to put the text box further away from the stopline (a constant 60 metres from centrepoint of stopline)

            if (parentDisplay.MovementDisplayInfo.Movementdisplay_id != 29 &&
                parentDisplay.MovementDisplayInfo.Movementdisplay_id != 30 &&
                parentDisplay.MovementDisplayInfo.Movementdisplay_id != 40 &&
                parentDisplay.MovementDisplayInfo.Movementdisplay_id != 42 &&
                parentDisplay.MovementDisplayInfo.Movementdisplay_id != 41 &&
                parentDisplay.MovementDisplayInfo.Movementdisplay_id != 43)
            {
                // Movement displays 29, 30 and 40 to 43 keep the arrow line's own text point
                // distance; every other display puts the text point 60 from the line end.
                line.TextPointDistFromEnd = 60;
            }

            // Both Loaded events are needed: buttons are created in
            // NetworkDisplayLinkCanvas_Loaded, and LayoutTextButton waits for the text block to
            // load when the link uses a text button.
            textBlock.Loaded += textBlock_Loaded;

            Loaded += NetworkDisplayLinkCanvas_Loaded;
        }

        /// <summary>
        /// Creates the text button once; later calls return at once because popupButton is already
        /// set. Text must not be null here, since it is compared with NA; the Loaded handler calls
        /// this only for non-empty Text. A saved popup position relative to the anchor is turned
        /// into an absolute canvas location and the popup reopened, but only when AnchorPoint.X is
        /// non-zero, which is taken to mean the anchor has been computed.
        /// </summary>
        public void SetUpTextButton(RoutedEventArgs e)
        {
            if (popupButton != null)
            {
                return;
            }

            popupButton = new Button();

            // Z-index 500 keeps the button above the lines and the arrowhead.
            Panel.SetZIndex(popupButton, 500);

            textBlock.Padding = new Thickness(3, 0, 3, 0);

            textBlock.Margin = new Thickness(-2, -2, -2, -2);

            popupButton.Content = textBlock;

            popupButton.Style = Application.Current.Resources["LinkTextButton"] as Style;

            popupButton.Loaded += popupButton_Loaded;

            // NA with no superscript text: the button is shown grey at size 14, ignores hits, and
            // PopupButtonEnabled is cleared.
            if (Text.Equals("NA") && (SuperRunText == null || SuperRunText.Equals("")))
            {
                popupButton.IsHitTestVisible = false;

                PopupButtonEnabled = false;

                popupButton.FontSize = 14.0;
                popupButton.Foreground = new SolidColorBrush(Colors.DarkGray);
            }
            // Do not want button to react to clicks if not enabled, so controls do not need to checks PopupsEnabled
            else if (!PopupButtonEnabled)
                popupButton.IsHitTestVisible = false;
            else
                popupButton.Click += popupButton_Click;

            Children.Add(popupButton);

            // The button may not have loaded yet; LayoutTextButton then returns early and runs
            // again from popupButton_Loaded.
            LayoutTextButton();

            // OpenPopup recomputes the location only when X is negative, so this restored location
            // is used as given unless the sum is negative.
            if (PopupLocRelToAnchor.HasValue && AnchorPoint.X != 0)
            {
                persistCanvasLocation.X = AnchorPoint.X + PopupLocRelToAnchor.Value.X;

                persistCanvasLocation.Y = AnchorPoint.Y + PopupLocRelToAnchor.Value.Y;

                OpenPopup();
            }
        }

        /// <summary>
        /// Same flow as SetUpTextButton but with a 25 by 25 image button and no NA case. The icon
        /// path comes from the simpleDisplayPopupIcon resource and must be an absolute URI string;
        /// a missing resource gives a null string, and the Uri constructor throws on it.
        /// </summary>
        public void SetUpIconButton(RoutedEventArgs e)
        {
            if (popupButton != null)
            {
                return;
            }

            popupButton = new Button();

            Panel.SetZIndex(popupButton, 500);

            string file = TryFindResource("simpleDisplayPopupIcon") as string;

            BitmapImage bmp = new();

            bmp.BeginInit();

            bmp.UriSource = new Uri(file, UriKind.Absolute);

            bmp.EndInit();

            buttonImage.Source = bmp;

            popupButton.Content = buttonImage;

            popupButton.Style = Application.Current.Resources["LinkTextButton"] as Style;

            popupButton.Width = 25.0;
            popupButton.Height = 25.0;

            popupButton.Loaded += popupButton_Loaded;

            // Do not want button to react to clicks if not enabled, so controls do not need to checks PopupsEnabled
            if (!PopupButtonEnabled)
                popupButton.IsHitTestVisible = false;
            else
                popupButton.Click += popupButton_Click;

            Children.Add(popupButton);

            LayoutTextButton();

            if (PopupLocRelToAnchor.HasValue && AnchorPoint.X != 0)
            {
                persistCanvasLocation.X = AnchorPoint.X + PopupLocRelToAnchor.Value.X;

                persistCanvasLocation.Y = AnchorPoint.Y + PopupLocRelToAnchor.Value.Y;

                OpenPopup();
            }
        }

        /// <summary>
        /// Creates this link's button, then, if popups are enabled and this link still has a saved
        /// popup position, tries to restore the saved popups of all links in the parent display
        /// together.
        /// </summary>
        private void NetworkDisplayLinkCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            bool popupsEnabled = parentDisplay.PopupsEnabled();

            // Null or empty text means no button and PopupButtonEnabled is cleared; with
            // DisplayButton false no button is made, but PopupButtonEnabled keeps the value set in
            // the constructor.
            if (Text != null && Text != "")
            {
                if (DisplayButton)
                {
                    // A dummy arrow always gets the icon button, even when IsTextButton is set.
                    if (IsTextButton && !IsDummyArrow)
                    {
                        if (IsTextButton)
                        {
                            SetUpTextButton(e);
                        }
                    }
                    else
                    {
                        SetUpIconButton(e);
                    }
                }
            }
            else
            {
                PopupButtonEnabled = false;
            }

            if (!popupsEnabled)
            {
                return;
            }

            // No saved position means nothing to restore. CreatePopup clears this value, so a link
            // whose popup was already opened, for example by SetUpTextButton, stops here.
            if (!PopupLocRelToAnchor.HasValue)
            {
                return;
            }

            // Get array of all NetworkDisplayLinkCanvasses, in order of popup zindex
            var links = new List<SimpleDisplayLinkCanvas>();
            // The whole restore stops if any link with text and a saved position has no button
            // yet; the last such link to load then finds every button present and restores for all
            // links. Links with empty text lose their saved position instead.
            foreach (UIElement uiElement in parentDisplay.Children)
            {
                SimpleDisplayLinkCanvas linkCanvas = uiElement as SimpleDisplayLinkCanvas;

                if (linkCanvas != null && linkCanvas.PopupLocRelToAnchor.HasValue)
                {
                    if (linkCanvas.Text != null && linkCanvas.Text != "")
                    {
                        if (linkCanvas.popupButton == null)
                        {
                            return;
                        }

                        links.Add(linkCanvas);
                    }
                    else
                    {
                        linkCanvas.PopupLocRelToAnchor = null;
                    }
                }
            }

            // Popups are created in ascending PopupZIndex order and so are added to the parent's
            // children in that order too.
            var sortedLinks = links.OrderBy(l => l.PopupZIndex);

            foreach (var link in sortedLinks)
            {
                Point p = link.AnchorPoint;

                // A zero anchor X means that link's anchor is not computed yet, so it is skipped
                // and keeps its saved position.
                if (p.X != 0 && link.PopupLocRelToAnchor.HasValue)
                {
                    link.persistCanvasLocation.X = link.AnchorPoint.X + link.PopupLocRelToAnchor.Value.X;
                    link.persistCanvasLocation.Y = link.AnchorPoint.Y + link.PopupLocRelToAnchor.Value.Y;
                    // CreatePopup is called directly rather than OpenPopup, so the saved location
                    // is never recomputed, even when negative.
                    link.CreatePopup();
                }
            }
        }

        /// <summary>
        /// Chooses the popup kind from the movement display id: 27, 28 and 30 get none, 31, 33 and
        /// 51 get the lane change popup, and any other id from 1 to 53 gets the in/out flow popup;
        /// ids outside 1 to 53 also get none. In every case PopupLocRelToAnchor is cleared, marking
        /// the saved position as used. popupButton must exist when a popup is created, because its
        /// style is changed.
        /// </summary>
        public void CreatePopup()
        {
            int value = parentDisplay.MovementDisplayInfo.Movementdisplay_id;

            switch (value)
            {
                case 27:
                case 28:
                case 30:
                    break;
                case 31:
                case 33:
                case 51:
                    {
                        popup = new CanvasInfoPopupLaneChanges(this, new Point(persistCanvasLocation.X, persistCanvasLocation.Y), parentDisplay);
                        break;
                    }
                default:
                    {
                        if (value >= 1 && value <= 53)
                        {
                            popup = new CanvasInfoPopupInOutFlows(this, new Point(persistCanvasLocation.X, persistCanvasLocation.Y), parentDisplay);
                        }
                        break;
                    }
            }

            if (popup != null)
            {
                // The popup becomes a child of the parent display, not of this canvas, at the
                // popup's own z-index.
                Panel.SetZIndex(popup, popup.CanvasInfoPopUpZIndex);

                parentDisplay.Children.Add(popup);

                // The button switches to the bordered style while a popup exists.
                popupButton.Style = Application.Current.Resources["LinkTextButtonBorder"] as Style;
            }

            PopupLocRelToAnchor = null;
        }

        /// <summary>
        /// Does nothing while a popup exists. A negative persistCanvasLocation.X is treated as no
        /// saved location, and a position is then derived from the anchor and the line angle before
        /// CreatePopup runs.
        /// </summary>
        public override void OpenPopup()
        {
            if (popup != null)
            {
                return;
            }

            if (persistCanvasLocation.X < 0)
            {
                // Degrees to radians; for drive-on-right displays the direction is turned by half
                // a turn, which puts the popup on the other side of the line.
                double angle = TextPointAngle * Math.PI / 180;

                if (parentDisplay != null && !parentDisplay.DriveOnLeft)
                {
                    angle += Math.PI;
                }

                Vector anchorPoint;

                // The popup is moved 130 to 160 to the button's side of the line, more when the
                // line runs up and down, and then 20 up. Example: anchor (500, 300) at angle 0 gives
                // (340, 280), and the stored location becomes (240, 230).
                anchorPoint = new Vector(AnchorPoint.X, AnchorPoint.Y) +
                    Vector.Multiply
                    (
                        new Vector(-Math.Cos(angle), -Math.Sin(angle))
                        , 130 + 30 * Math.Abs(Math.Cos(angle))
                    )
                    + new Vector(0, -20);

                // Without a start node the position moves further: with sideAngle 0 it shifts by
                // (0, 120) and then 40 to the right, so the example above becomes (380, 400) and
                // the stored location (280, 350).
                if (StartNode == null)
                {
                    double sideAngle = angle;

                    // Subtracting the half turn undoes the drive-on-right flip above, so this side
                    // shift is the same for both driving sides.
                    if (parentDisplay != null && !parentDisplay.DriveOnLeft)
                    {
                        sideAngle -= Math.PI;
                    }

                    anchorPoint += Vector.Multiply
                    (
                        new Vector(-Math.Sin(sideAngle), 1.5 * Math.Cos(sideAngle))
                        , 80
                    );

                    anchorPoint.X += (1.0 + Math.Cos(sideAngle)) * 20;
                }

                // The stored location is the computed point moved 100 left and 50 up.
                persistCanvasLocation.X = anchorPoint.X - 100;
                persistCanvasLocation.Y = anchorPoint.Y - 50;
            }

            CreatePopup();
        }

        /// <summary>
        /// Toggles the popup: it opens one when there is none, otherwise it hands the click to the
        /// popup's close button handler.
        /// </summary>
        public void popupButton_Click(object sender, RoutedEventArgs e)
        {
            if (popup == null)
            {
                OpenPopup();
            }
            else
            {
                popup.closeButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Lays out again now that the button has an actual size, then tells the parent display
        /// that a button has loaded.
        /// </summary>
        public void popupButton_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutTextButton();

            parentDisplay.OnButtonLoaded();
        }

        /// <summary>
        /// For text buttons, layout waits for the text block as well, so this second trigger covers
        /// a text block that loads after the button.
        /// </summary>
        public void textBlock_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutTextButton();
        }

        #region Dependency properties

        /// <summary>
        /// Plain CLR properties backed by fields rather than dependency properties: setting them
        /// raises no callback, so they must be set before the Loaded event to affect which button
        /// is built.
        /// </summary>
        public bool IsTextButton
        {
            get
            {
                return _isTextButton;
            }
            set
            {
                _isTextButton = value;
            }
        }

        public bool DisplayButton
        {
            get
            {
                return _displayButton;
            }
            set
            {
                _displayButton = value;
            }
        }

        public enumSILegOrientations StartOrientation
        {
            get
            {
                return (enumSILegOrientations)GetValue(StartOrientationProperty);
            }
            set
            {
                SetValue(StartOrientationProperty, value);
            }
        }

        public enumSILegOrientations EndOrientation
        {
            get
            {
                return (enumSILegOrientations)GetValue(EndOrientationProperty);
            }
            set
            {
                SetValue(EndOrientationProperty, value);
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// OnAnchorPointChanged is empty in this class, so text changes take effect here only
        /// through a subclass override.
        /// </summary>
        private void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            OnAnchorPointChanged(e);
        }

        public string SuperRunText
        {
            get
            {
                return (string)GetValue(SuperRunTextProperty);
            }
            set
            {
                SetValue(SuperRunTextProperty, value);
            }
        }

        private void OnSuperRunTextChanged(DependencyPropertyChangedEventArgs e)
        {
            OnAnchorPointChanged(e);
        }

        public SimpleNode StartNode
        {
            get
            {
                return (SimpleNode)GetValue(StartNodeProperty);
            }
            set
            {
                SetValue(StartNodeProperty, value);
            }
        }

        public SimpleNode EndNode
        {
            get
            {
                return (SimpleNode)GetValue(EndNodeProperty);
            }
            set
            {
                SetValue(EndNodeProperty, value);
            }
        }

        public double TextPointAngle
        {
            get
            {
                return (double)GetValue(TextPointAngleProperty);
            }
            set
            {
                SetValue(TextPointAngleProperty, value);
            }
        }

        public Point StartNodeCentre
        {
            get
            {
                return (Point)GetValue(StartNodeCentreProperty);
            }
            set
            {
                SetValue(StartNodeCentreProperty, value);
            }
        }

        /// <summary>
        /// Either node centre moving recomputes the line ends.
        /// </summary>
        private void OnStartNodeCentreChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateLineEnds();
        }

        public Point EndNodeCentre
        {
            get
            {
                return (Point)GetValue(EndNodeCentreProperty);
            }
            set
            {
                SetValue(EndNodeCentreProperty, value);
            }
        }

        private void OnEndNodeCentreChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateLineEnds();
        }

        public double StrokeThickness
        {
            get
            {
                return (double)GetValue(StrokeThicknessProperty);
            }
            set
            {
                SetValue(StrokeThicknessProperty, value);
            }
        }

        /// <summary>
        /// A new thickness also changes the data line's offset, so both the line ends and the
        /// anchor are refreshed.
        /// </summary>
        private void OnStrokeThicknessChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateLineEnds();

            OnAnchorPointChanged(e);
        }

        public Point LineStart
        {
            get
            {
                return (Point)GetValue(LineStartProperty);
            }
            set
            {
                SetValue(LineStartProperty, value);
            }
        }

        public Point LineEnd
        {
            get
            {
                return (Point)GetValue(LineEndProperty);
            }
            set
            {
                SetValue(LineEndProperty, value);
            }
        }

        public Point DataLineStart
        {
            get
            {
                return (Point)GetValue(DataLineStartProperty);
            }
            set
            {
                SetValue(DataLineStartProperty, value);
            }
        }

        public Point DataLineEnd
        {
            get
            {
                return (Point)GetValue(DataLineEndProperty);
            }
            set
            {
                SetValue(DataLineEndProperty, value);
            }
        }

        public bool NotInRoute
        {
            get
            {
                return (bool)GetValue(NotInRouteProperty);
            }
            set
            {
                SetValue(NotInRouteProperty, value);
            }
        }

        /// <summary>
        /// Only a change to true acts: the data line is made transparent and the arrow line greyed;
        /// nothing is restored when the value turns false.
        /// </summary>
        private void NotInRouteChanged(DependencyPropertyChangedEventArgs e)
        {
            if (NotInRoute)
            {
                dataLine.Stroke = Brushes.Transparent;

                line.Stroke = Brushes.DarkGray;

                line.Fill = Brushes.DarkGray;
            }
        }

        public bool bShowMovement
        {
            get
            {
                return (bool)GetValue(bShowMovementProperty);
            }
            set
            {
                SetValue(bShowMovementProperty, value);
            }
        }

        /// <summary>
        /// When set to true, dashes the arrow line with dashes and gaps of two stroke widths and
        /// adds a filled polygon arrowhead whose points come from one DrawCalc call on the line.
        /// Each change to true adds another polygon, and a change to false removes nothing.
        /// </summary>
        private void bShowMovementChanged(DependencyPropertyChangedEventArgs e)
        {
            if (bShowMovement)
            {
                line.StrokeDashArray = new DoubleCollection() { 2 };

                line.StrokeDashCap = PenLineCap.Flat;

                line.Stroke = Brushes.Black;

                line.StrokeDashOffset = 0;

                line.StrokeLineJoin = PenLineJoin.Miter;

                line.StrokeMiterLimit = 1.0;

                arrowhead = new Polygon();
                PointCollection pc = new PointCollection();

                line.DrawCalc(null, pc);

                arrowhead.Points = pc;

                arrowhead.Stroke = Brushes.Black;

                arrowhead.Fill = Brushes.Black;

                arrowhead.StrokeThickness = line.StrokeThickness;

                this.Children.Add(arrowhead);
            }
        }

        public enumSILegOrientations Orientation
        {
            get
            {
                return (enumSILegOrientations)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        private void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateLineEnds();
        }

        public Brush Stroke
        {
            get
            {
                return (Brush)GetValue(StrokeProperty);
            }
            set
            {
                SetValue(StrokeProperty, value);
            }
        }

        #endregion

        #region INetWorkLayoutLinkControl

        /// <summary>
        /// Not supported by this link type; both getting and setting throw NotSupportedException.
        /// </summary>
        public NetworkConfigurationLink ConfigurationLink
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Rect Bounds
        {
            get
            {
                return bounds;
            }
            private set
            {
                bounds = value;
            }
        }

        /// <summary>
        /// Widens the bounds to take in the lines of this link.
        /// </summary>
        public void UpdateBounds(ref Rect bounds)
        {
            // The parameter shadows the field; Bounds here is this link's property, and Union
            // widens the caller's rectangle in place through ref.
            bounds.Union(Bounds);
        }

        #endregion

        public ArrowLine ArrowLine
        {
            get
            {
                return line;
            }
        }

        /// <summary>
        /// Backed by forceIconButton: a dummy arrow always gets the icon button, and
        /// LayoutTextButton centres it on the offset point instead of pushing it clear of the line.
        /// </summary>
        public bool IsDummyArrow
        {
            get
            {
                return forceIconButton;
            }
            set
            {
                forceIconButton = value;
            }
        }

        /// <summary>
        /// Empty here, so the text, superscript and stroke thickness changes that are routed to it
        /// do nothing in this class; subclasses may override it again.
        /// </summary>
        protected override void OnAnchorPointChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called when either node centre, any orientation or the stroke thickness changes; the
        /// arrow and data lines follow LineStart and LineEnd through bindings.
        /// </summary>
        protected abstract void UpdateLineEnds();

        /// <summary>
        /// Places the button, and the text block with it, just beside the line at the anchor point.
        /// When FlowArrow is visible, it then points that arrow according to whether more traffic
        /// leaves at the start leg than arrives at the end leg. It returns early until the button
        /// has loaded and, for text buttons, until the text block has loaded too, so it can be
        /// called from each Loaded handler and does its work on the last one.
        /// </summary>
        protected void LayoutTextButton()
        {
            if (popupButton == null)
            {
                return;
            }

            if (!popupButton.IsLoaded)
            {
                return;
            }

            if (!textBlock.IsLoaded && IsTextButton && !IsDummyArrow)
            {
                return;
            }

            // Arrow rotation in degrees: the line angle turned a quarter turn, minus 90 for
            // drive-on-left and plus 90 otherwise.
            double arrowAngle = TextPointAngle - (parentDisplay.DriveOnLeft ? 90 : -90);

            // Net inflow displays show the flow arrow when Text parses as a non-zero integer;
            // nothing here hides it again.
            if (parentDisplay.MovementDisplayInfo.Property_arrowtext_vehicle.Equals("Net_inflow") &&
                Text != null && !Text.Equals("NA") && int.TryParse(Text, out int netInflow) && netInflow != 0)
            {
                FlowArrow.Visibility = Visibility.Visible;
            }

            double lineOffset = 0;

            // With colour coding on, the button is also pushed out by the full stroke thickness,
            // clearing the thick data line.
            if (parentDisplay.MovementDisplayInfo.Property_arrowcolor_vehicle != null &&
                parentDisplay.HighlightsEnabled() &&
                parentDisplay.MovementDisplayInfo.Property_arrowcolor_vehicle != "NoColorCode")
            {
                lineOffset = StrokeThickness;
            }

            double angle = TextPointAngle * Math.PI / 180;

            if (!parentDisplay.DriveOnLeft)
            {
                angle += Math.PI;
            }

            Vector direction = new Vector(-Math.Cos(angle), -Math.Sin(angle));

            // Worked example at angle 0, drive on left, anchor (200, 100), offset 14.1 and a 40 by
            // 20 button: the direction is (-1, 0), the centre starts at (183.9, 100), the half
            // extent (-20, 0) moves it to (163.9, 100), and the top left becomes (143.9, 90).
            Vector buttonCentre = new Vector(AnchorPoint.X, AnchorPoint.Y) + Vector.Multiply(direction, lineOffset + 2);

            // Half the button's size measured along the direction, so the button's near edge, not
            // its centre, sits at the offset point.
            Vector halfExtent = Vector.Multiply(direction, 0.5 * (Math.Abs(popupButton.ActualWidth * Math.Cos(angle)) + Math.Abs(popupButton.ActualHeight * Math.Sin(angle))));

            if (IsDummyArrow)
            {
                halfExtent *= 0;
            }

            buttonCentre += halfExtent;

            Vector topLeft = buttonCentre - new Vector(popupButton.ActualWidth / 2, popupButton.ActualHeight / 2);

            // The text block and the button share one top-left corner.
            Canvas.SetLeft(textBlock, topLeft.X);

            Canvas.SetTop(textBlock, topLeft.Y);

            Canvas.SetLeft(popupButton, topLeft.X);

            Canvas.SetTop(popupButton, topLeft.Y);

            SimpleDisplayNode startNode = StartNode as SimpleDisplayNode;

            SimpleDisplayNode endNode = EndNode as SimpleDisplayNode;

            Outputset startOutputset = startNode == null ? null : startNode.SiteOutputset;

            Outputset endOutputset = endNode == null ? null : endNode.SiteOutputset;

            // Everything below only places the flow arrow.
            if (FlowArrow == null)
            {
                return;
            }

            if (FlowArrow.Visibility != Visibility.Visible)
            {
                return;
            }

            Vector arrowPoint = new Vector(AnchorPoint.X, AnchorPoint.Y);

            // The arrow starts 17 units out from the line, in the same direction as the button.
            arrowPoint += Vector.Multiply(new Vector(-Math.Cos(angle), -Math.Sin(angle)), 17);

            // Perpendicular shift of 0.6 of the button's extent across the line; the sign test
            // picks the side. At angle 0 with a 20 high button the shift is (0, 12); 12 is not at
            // most 1.01 × 0, so it is subtracted and the example anchor gives (183, 88).
            Vector arrowOffset = Vector.Multiply(new Vector(-Math.Sin(angle), Math.Cos(angle)), 0.6 * Math.Sqrt(Math.Pow(Math.Sin(angle) * popupButton.ActualWidth, 2.0) + Math.Pow(Math.Cos(angle) * popupButton.ActualHeight, 2.0)));

            if (arrowOffset.Y <= 1.01 * arrowOffset.X)
            {
                arrowPoint += arrowOffset;
            }
            else
            {
                arrowPoint -= arrowOffset;
            }

            // Both start at 0; exitingFlow becomes null when the start leg is missing or, for a
            // movement class, when its class output is missing or the class is not included at the
            // site.
            double? exitingFlow = 0;

            double? arrivingFlow = 0;

            // Class 0 uses the all-vehicle figures; any other MCClass uses that class's figures.
            if (parentDisplay.MCClass == 0)
            {
                Output_leg startLeg = startNode == null ? null : (from l in startOutputset.Output_legs where l.Orientation == StartOrientation select l).FirstOrDefault();

                if (startLeg != null)
                {
                    // Arrival values use Exiting_flow_capconstr, otherwise Exiting_flow.
                    exitingFlow = parentDisplay.ShowArrivalValues ? startLeg.Exiting_flow_capconstr : startLeg.Exiting_flow;
                }
                else
                {
                    exitingFlow = null;
                }

                Output_leg endLeg = endNode == null ? null : (from l in endOutputset.Output_legs where l.Orientation == EndOrientation select l).FirstOrDefault();

                // The arriving flow sums every possible and existing movement at the end node that
                // starts from EndOrientation; without an end node the list is empty and
                // arrivingFlow stays 0.
                List<Output_movement_vehicle_od> movements = endNode == null
                    ? new List<Output_movement_vehicle_od>()
                    : endOutputset.Output_movement_vehicle_ods.Where(m => m.Origin == EndOrientation && m.IsPossibleAndExisting).ToList();

                // Ordering by (Destination + 8 - Origin) % 8 walks the turns in one rotational
                // order, e.g. origin 6 to destination 1 sorts as 3; only the order of summing
                // depends on it.
                foreach (Output_movement_vehicle_od od in movements.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                {
                    double flow = 0;

                    // The source of each movement's flow follows the display mode:
                    // Flow_total_capconstr for arrival values, input volumes for input values,
                    // otherwise Flow_total.
                    if (parentDisplay.ShowArrivalValues)
                    {
                        flow = od.Flow_total_capconstr;
                    }
                    else if (parentDisplay.ShowInputValues)
                    {
                        // Input volumes come from the first volume bin of the selected scenario
                        // when its VolumeType is not the default, otherwise from the leg's
                        // existing movement volumes; a movement with no match adds 0.
                        if (endLeg.Leg.Site.SelectedSiteScenario != null &&
                            endLeg.Leg.Site.SelectedSiteScenario.VolumeType != default(enumSISiteScenarioVolumeTypes))
                        {
                            SiteVolumeMovVehOD volumeOD = endLeg.Leg.Site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.VolumeMovVehODs
                                .FirstOrDefault(mov => mov.Origin == od.Origin && mov.Destination == od.Destination);

                            if (volumeOD != null)
                            {
                                flow = volumeOD.Total_volume;
                            }
                        }
                        else
                        {
                            Movement_vehicle_od movementOD = endLeg.Leg.SortedExistingMovVehODs
                                .FirstOrDefault(mov => mov.Origin == od.Origin && mov.Destination == od.Destination);

                            if (movementOD != null)
                            {
                                flow = movementOD.Total_volume;
                            }
                        }
                    }
                    else
                    {
                        flow = od.Flow_total;
                    }

                    arrivingFlow += flow;
                }
            }
            else
            {
                // For a movement class, exiting flow counts only when that class is included at
                // the start node's site.
                bool isIncludedInSite = startNode != null &&
                    (from m in startNode.Site.SortedMovementClasses where m.MC_class == parentDisplay.MCClass select m).FirstOrDefault().Is_included;

                Output_leg startLeg = startNode == null ? null : (from l in startOutputset.Output_legs where l.Orientation == StartOrientation select l).FirstOrDefault();

                Output_leg_mc startLegMC = startLeg == null ? null : (from m in startLeg.CurrentVersionOutputLegMCs where m.MC_class == parentDisplay.MCClass select m).FirstOrDefault();

                if (startLegMC != null && isIncludedInSite)
                {
                    exitingFlow = parentDisplay.ShowArrivalValues ? startLegMC.Exiting_flow_capconstr : startLegMC.Exiting_flow;
                }
                else
                {
                    exitingFlow = null;
                }

                Output_leg endLeg = endNode == null ? null : (from l in endOutputset.Output_legs where l.Orientation == EndOrientation select l).FirstOrDefault();

                List<Output_movement_vehicle_od> movements = endNode == null
                    ? new List<Output_movement_vehicle_od>()
                    : endOutputset.Output_movement_vehicle_ods.Where(m => m.Origin == EndOrientation && m.IsPossibleAndExisting).ToList();

                foreach (Output_movement_vehicle_od od in movements.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                {
                    IEnumerable<Output_movement_vehicle_od_mc> odMCs = od.CurrentVersionOutputMovementVehicleODMCs.Where(od_mc => od_mc.MC_class == parentDisplay.MCClass);

                    // Movements with no figure for this class are skipped.
                    if (odMCs.Count() <= 0)
                    {
                        continue;
                    }

                    double flow = 0;

                    if (parentDisplay.ShowArrivalValues)
                    {
                        flow = odMCs.Sum(m => m.Flow_capconstr);
                    }
                    else if (parentDisplay.ShowInputValues)
                    {
                        // Any null met along the input volume lookup chain makes this movement add
                        // 0 instead of failing.
                        try
                        {
                            if (endLeg.Leg.Site.SelectedSiteScenario != null &&
                                endLeg.Leg.Site.SelectedSiteScenario.VolumeType != default(enumSISiteScenarioVolumeTypes))
                            {
                                SiteVolumeMovVehOD volumeOD = endLeg.Leg.Site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.VolumeMovVehODs
                                    .FirstOrDefault(mov => mov.Origin == od.Origin && mov.Destination == od.Destination);

                                SiteVolumeMovVehODMC volumeODMC = volumeOD.CurrentVersionVolumeMovVehODMCs.FirstOrDefault(o => o.MCClass == parentDisplay.MCClass);

                                if (volumeOD != null)
                                {
                                    flow = volumeODMC.Volume;
                                }
                            }
                            else
                            {
                                Movement_vehicle_od_mc movementODMC = endLeg.Leg.SortedExistingMovVehODs
                                    .FirstOrDefault(mov => mov.Origin == od.Origin && mov.Destination == od.Destination)
                                    .CurrentVersionMovementVehicleODMCs.Where(movmc => movmc.Exists)
                                    .FirstOrDefault(o => o.MC_class == parentDisplay.MCClass);

                                if (movementODMC != null)
                                {
                                    flow = movementODMC.Volume;
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                            flow = 0;
                        }
                    }
                    else
                    {
                        flow = odMCs.Sum(m => m.Flow);
                    }

                    arrivingFlow += flow;
                }
            }

            // The translate comes before the rotation, so the arrow's own point (3, 12.5) is moved
            // to the origin and the arrow turns about the canvas point set below.
            TransformGroup transformGroup = new TransformGroup();

            transformGroup.Children.Add(new TranslateTransform(-3.0, -12.5));

            // The arrow points the arrowAngle way only when exiting exceeds arriving by more than
            // 0.1, e.g. 120 against 100; equal flows or a null exitingFlow, for which the lifted
            // comparison is false, turn it by 180.
            transformGroup.Children.Add(new RotateTransform(arrowAngle + (exitingFlow - arrivingFlow > 0.1 ? 0 : 180)));

            FlowArrow.RenderTransform = transformGroup;

            Canvas.SetLeft(FlowArrow, arrowPoint.X);

            Canvas.SetTop(FlowArrow, arrowPoint.Y);
        }
    }
}
