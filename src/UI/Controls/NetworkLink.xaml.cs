using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Extension;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// Interaction logic for NetworkLink.xaml
/// </summary>
public partial class NetworkLink : UserControl, INotifyPropertyChanged, INetworkLayoutLinkControl
{
    #region Public RoutedEvents
    /// <summary>
    /// Event triggered when the network link is selected
    /// </summary>
    public static readonly RoutedEvent SelectedEvent = EventManager.RegisterRoutedEvent(nameof(Selected), RoutingStrategy.Bubble,
        typeof(RoutedEventHandler), typeof(NetworkLink));

    /// <summary>
    /// Event triggered when network link is selected
    /// </summary>
    public event RoutedEventHandler Selected
    {
        add => AddHandler(SelectedEvent, value);
        remove => RemoveHandler(SelectedEvent, value);
    }
    #endregion

    #region Public dependency properties
    /// <summary>
    /// Property for determining whether a network leg connection link is selectable
    /// </summary>
    public static DependencyProperty AllowSelectionProperty = DependencyProperty.Register(nameof(AllowSelection), typeof(bool),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnAllowSelectionChanged(e)));
    /// <summary>
    /// Controls whether the user can select network leg connection links
    /// </summary>
    public bool AllowSelection
    {
        get => (bool)GetValue(AllowSelectionProperty);
        set => SetValue(AllowSelectionProperty, value);
    }
    private void OnAllowSelectionChanged(DependencyPropertyChangedEventArgs e)
    {
        if (AllowSelection)
        {
            // Both arrow lines bind their StrokeThickness to this property in the XAML. Until
            // AllowSelection first changes, they keep the default of 2.
            StrokeThickness = 4;

            // A dependency property callback only runs when the value actually changes. So true
            // and false alternate here, and the handlers are never attached twice.
            approachLine.MouseLeftButtonDown += NetworkLink_MouseDown;
            exitLine.MouseLeftButtonDown += NetworkLink_MouseDown;

            // OnIsSelectedChanged ignores its argument and reads IsSelected directly. These
            // placeholder args only force the colours to be re-applied for the current selection
            // state once clicks are wired up.
            OnIsSelectedChanged(new DependencyPropertyChangedEventArgs(IsSelectedProperty, false, false));
        }
        else
        {
            StrokeThickness = 3;

            approachLine.MouseLeftButtonDown -= NetworkLink_MouseDown;
            exitLine.MouseLeftButtonDown -= NetworkLink_MouseDown;
        }
    }

    /// <summary>
    /// Network link point representing the 'from' leg in the configuration link to connect
    /// </summary>
    public static DependencyProperty NetworkLinkPoint1Property = DependencyProperty.Register(nameof(NetworkLinkPoint1), typeof(NetworkLinkPoint1),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnNetworkLinkPointsChanged(e)));
    /// <summary>
    /// Network link point representing the 'from' leg in the configuration link to connect
    /// </summary>
    public NetworkLinkPoint1 NetworkLinkPoint1
    {
        get => (NetworkLinkPoint1)GetValue(NetworkLinkPoint1Property);
        set => SetValue(NetworkLinkPoint1Property, value);
    }

    /// <summary>
    /// Network link point representing the 'to' leg in the configuration link to connect
    /// </summary>
    public static DependencyProperty NetworkLinkPoint2Property = DependencyProperty.Register(nameof(NetworkLinkPoint2), typeof(NetworkLinkPoint2),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnNetworkLinkPointsChanged(e)));
    /// <summary>
    ///  Network link point representing the 'to' leg in the configuration link to connect
    /// </summary>
    public NetworkLinkPoint2 NetworkLinkPoint2
    {
        get => (NetworkLinkPoint2)GetValue(NetworkLinkPoint2Property);
        set => SetValue(NetworkLinkPoint2Property, value);
    }
    private void OnNetworkLinkPointsChanged(DependencyPropertyChangedEventArgs e)
    {
        // This control's own link points are kept disabled, non-hittable and transparent whenever
        // either leg point changes. Clicks therefore land on the arrow lines or on the leg link
        // points inside NetworkLinkPoint1 and NetworkLinkPoint2.
        linkPoint1.IsEnabled = false;
        linkPoint2.IsEnabled = false;
        linkPoint1.IsHitTestVisible = false;
        linkPoint2.IsHitTestVisible = false;
        linkPoint1.Foreground = Brushes.Transparent;
        linkPoint2.Foreground = Brushes.Transparent;

        if (NetworkLinkPoint1 != null)
        {
            // A newly assigned point does not inherit the current AllowDragOver value, so it is
            // copied here. OnAllowDragOverChanged covers later changes.
            NetworkLinkPoint1.AllowDragOver = AllowDragOver;
        }
        if (NetworkLinkPoint2 != null)
        {
            NetworkLinkPoint2.AllowDragOver = AllowDragOver;
        }

        OnIsSelectedChanged(e);
    }

    /// <summary>
    /// Controls whether to do different operations if the link point is used for lane changes selections
    /// </summary>
    public static DependencyProperty IsUsedForLaneChangesSelectionProperty = DependencyProperty.Register(nameof(IsUsedForLaneChangesSelection),
        typeof(bool), typeof(NetworkLink), new PropertyMetadata(false));
    /// <summary>
    /// Controls whether the network link is used for lane changes selections, true if it is, else false
    /// </summary>
    public bool IsUsedForLaneChangesSelection
    {
        get => (bool)GetValue(IsUsedForLaneChangesSelectionProperty);
        set => SetValue(IsUsedForLaneChangesSelectionProperty, value);
    }
    /// <summary>
    /// Controls whether to allow to drop a leg on the linkpoint
    /// </summary>
    public static DependencyProperty AllowDragOverProperty = DependencyProperty.Register(nameof(AllowDragOver), typeof(bool),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnAllowDragOverChanged(e)));
    /// <summary>
    /// Controls whether to allow the linkpoint to accept a leg dragging as a drop
    /// </summary> 
    public bool AllowDragOver
    {
        get => (bool)GetValue(AllowDragOverProperty);
        set => SetValue(AllowDragOverProperty, value);
    }
    private void OnAllowDragOverChanged(DependencyPropertyChangedEventArgs e)
    {
        if (NetworkLinkPoint1 != null)
        { NetworkLinkPoint1.AllowDragOver = (bool)e.NewValue; }
        if (NetworkLinkPoint2 != null)
        { NetworkLinkPoint2.AllowDragOver = (bool)e.NewValue; }
    }

    /// <summary>
    /// Dependency property for controlling the z-index of the control
    /// </summary>
    public static DependencyProperty ZIndexProperty = DependencyProperty.Register(nameof(ZIndex), typeof(int), typeof(NetworkLink),
        new PropertyMetadata(0));
    /// <summary>
    /// Controls the z-index of the control
    /// </summary>
    public int ZIndex
    {
        get => (int)GetValue(ZIndexProperty);
        set => SetValue(ZIndexProperty, value);
    }
    /// <summary>
    /// Determines whether the network section is too short to run a simulation or not
    /// </summary>
    public static DependencyProperty IsShortNetworkSectionProperty = DependencyProperty.Register(nameof(IsShortNetworkSection), typeof(bool),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnIsShortNetworkSectionChanged(e)));
    /// <summary>
    /// Controls whether there is a short network section in the ConfigurationLink for the NetworkLink
    /// </summary>
    public bool IsShortNetworkSection
    {
        get => (bool)GetValue(IsShortNetworkSectionProperty);
        set => SetValue(IsShortNetworkSectionProperty, value);
    }
    /// <summary>
    /// This callback reruns the full configuration-link update. Like the brush properties, it has
    /// no visible effect while ConfigurationLink is null.
    /// </summary>
    private void OnIsShortNetworkSectionChanged(DependencyPropertyChangedEventArgs e)
    => OnConfigurationLinkChanged(e);

    /// <summary>
    /// Property for checking whether the NetworkLink is selected or not
    /// </summary>
    public static DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnIsSelectedChanged(e)));
    /// <summary>
    /// Controls whether the NetworkLink is selected or not
    /// </summary>
    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }
    private void NetworkLink_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Both NetworkLinkPoint1 and NetworkLinkPoint2 must be set before a click reaches this
        // handler, since neither is null-checked here. Their canvas's first child is taken as the
        // leg link point; any other element type yields null.
        NetworkLegLinkPoint Approach = NetworkLinkPoint1.canvas.Children[0] as NetworkLegLinkPoint;
        NetworkLegLinkPoint Exit = NetworkLinkPoint2.canvas.Children[0] as NetworkLegLinkPoint;

        // A click on either arrow line picks an end by which line was hit: the approach line maps
        // to the 'from' leg point and the exit line to the 'to' leg point. A click anywhere else
        // uses the NetworkLegLinkPoint found through FindAncestor on the clicked element. If none
        // is found, SelectedEnd becomes null and the link is deselected.
        SelectedEnd = e.Source as ArrowLine != null ?
                     (e.Source == approachLine ? Approach : Exit) :
                     ((DependencyObject)e.Source).FindAncestor<NetworkLegLinkPoint>();

        // SelectedEnd is assigned before IsSelected so that handlers of the Selected event raised
        // by the IsSelected callback already see the new end. While IsSelected is still false, the
        // SelectedEnd callback only greys the lines and returns without raising anything. If
        // IsSelected was already true, no IsSelected callback runs, and the SelectedEnd callback
        // does the repaint and raises the event.
        IsSelected = SelectedEnd != null;
    }
    private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
    {
        NetworkLegLinkPoint Approach = null;
        NetworkLegLinkPoint Exit = null;

        if (NetworkLinkPoint1 != null)
        {
            Approach = NetworkLinkPoint1.canvas.Children[0] as NetworkLegLinkPoint;
        }
        if (NetworkLinkPoint2 != null)
        {
            Exit = NetworkLinkPoint2.canvas.Children[0] as NetworkLegLinkPoint;
        }

        // With selection disabled, stroke colours are left to OnConfigurationLinkChanged, and no
        // Selected event is raised.
        if (!AllowSelection)
        {
            return;
        }

        // Deselection only greys the lines and raises no event.
        if (!IsSelected)
        {
            approachLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
            exitLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
            return;
        }

        if (IsUsedForLaneChangesSelection)
        {
            approachLine.Stroke = Brushes.Green;
            exitLine.Stroke = Brushes.Green;

            // Other links are only updated when this control's direct parent is the layout. Inside
            // any other container, only this link's colours change.
            if (Parent is NetworkConfigurationLayout layout)
            {
                //  Look at all of the other lines on the ConfigurationLayout and update the colours of approach & exit lines
                //  so that only the link running the opposite way appears selected
                var lineList =
                    layout.Children.OfType<NetworkLink>().ToList().Where(l => l != this);

                foreach (var line in lineList)
                {
                    // The reverse link is the one whose legs are this link's legs swapped, e.g.
                    // this link runs A to B and the other runs B to A. It is painted green and
                    // stops taking hits, so it cannot be clicked while shown as the partner. Every
                    // other link is greyed and made hittable again, which undoes an earlier
                    // pairing.
                    if (line.ApproachLeg == ExitLeg && line.ExitLeg == ApproachLeg)
                    {
                        line.approachLine.Stroke = Brushes.Green;
                        line.exitLine.Stroke = Brushes.Green;

                        line.IsHitTestVisible = false;
                    }
                    else
                    {
                        line.approachLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
                        line.exitLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));

                        line.IsHitTestVisible = true;
                    }
                }
            }
        }
        else if (SelectedEnd == Approach && Approach != null)
        {
            //  Update the approach leg colour
            approachLine.Stroke = Brushes.Green;
            exitLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
        }
        else if (SelectedEnd == Exit && Exit != null)
        {
            //  Update the exit leg colour
            exitLine.Stroke = Brushes.Green;
            approachLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
        }

        // Selected is raised every time this method runs while selection is allowed and IsSelected
        // is true. Changes to SelectedEnd or to either link point raise it again, so handlers can
        // receive repeated events for the same selection.
        RaiseIsSelectedEvent();
    }

    /// <summary>
    /// The NetworkLegLinkPoint that was selected on the selected NetworkLink
    /// </summary>
    public static DependencyProperty SelectedEndProperty = DependencyProperty.Register(nameof(SelectedEnd), typeof(NetworkLegLinkPoint),
        typeof(NetworkLink), new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnSelectedEndChanged(e)));
    /// <summary>
    /// The NetworkLegLinkPoint that was selected on the selected NetworkLink
    /// </summary>
    public NetworkLegLinkPoint SelectedEnd
    {
        get => (NetworkLegLinkPoint)GetValue(SelectedEndProperty);
        set => SetValue(SelectedEndProperty, value);
    }
    /// <summary>
    /// A change of end reuses the selection colouring. The empty args are ignored.
    /// </summary>
    private void OnSelectedEndChanged(DependencyPropertyChangedEventArgs e)
    => OnIsSelectedChanged(new DependencyPropertyChangedEventArgs());

    #endregion

    #region Dependency Properties
    private void RaiseIsSelectedEvent()
    {
        RoutedEventArgs newEventArgs = new RoutedEventArgs(SelectedEvent);
        RaiseEvent(newEventArgs);
    }
    /// <summary>
    /// The Approach Leg
    /// </summary>
    public Leg ApproachLeg
    {
        // This reads the leg from this control's own link point, not from NetworkLinkPoint1.
        get
        {
            return linkPoint1.Leg;
        }
    }
    /// <summary>
    /// The Exit Leg
    /// </summary>
    public Leg ExitLeg
    {
        get
        {
            return linkPoint2.Leg;
        }
    }
    /// <summary>
    /// The starting point of the network link
    /// </summary>
    public static DependencyProperty StartProperty = DependencyProperty.Register("Start",
                typeof(Point), typeof(NetworkLink), null);
    /// <summary>
    /// The starting point of the network link
    /// </summary>
    public Point Start
    {
        get => (Point)GetValue(StartProperty);
        set => SetValue(StartProperty, value);
    }

    /// <summary>
    /// The ending point of the network link
    /// </summary>
    public static DependencyProperty EndProperty = DependencyProperty.Register("End",
                typeof(Point), typeof(NetworkLink), null);
    /// <summary>
    /// The ending point of the network link
    /// </summary>
    public Point End
    {
        get => (Point)GetValue(EndProperty);
        set => SetValue(EndProperty, value);
    }

    /// <summary>
    /// The starting point of the approach line
    /// </summary>
    internal static DependencyProperty StartApproachProperty = DependencyProperty.Register("StartApproach",
                typeof(Point), typeof(NetworkLink), null);
    /// <summary>
    /// The starting point of the approach line
    /// </summary>
    internal Point StartApproach
    {
        get => (Point)GetValue(StartApproachProperty);
        set => SetValue(StartApproachProperty, value);
    }

    /// <summary>
    /// The ending point of the exit line
    /// </summary>
    internal static DependencyProperty EndExitProperty = DependencyProperty.Register("EndExit",
                typeof(Point), typeof(NetworkLink), null);
    /// <summary>
    /// The ending point of the exit line
    /// </summary>
    internal Point EndExit
    {
        get => (Point)GetValue(EndExitProperty);
        set => SetValue(EndExitProperty, value);
    }

    /// <summary>
    /// The starting point of the exit line
    /// </summary>
    public static DependencyProperty StartExitProperty = DependencyProperty.Register("StartExit",
                typeof(Point), typeof(NetworkLink), null);
    /// <summary>
    /// The starting point of the exit line
    /// </summary>
    public Point StartExit
    { 
        get => (Point)GetValue(StartExitProperty);
        set => SetValue(StartExitProperty, value);
    }

    /// <summary>
    /// The ending point of the approach line
    /// </summary>
    public static DependencyProperty EndApproachProperty = DependencyProperty.Register("EndApproach",
                typeof(Point), typeof(NetworkLink), null);
    /// <summary>
    /// The ending point of the approach line
    /// </summary>
    public Point EndApproach
    {
        get => (Point)GetValue(EndApproachProperty);
        set => SetValue(EndApproachProperty, value);
    }

    /// <summary>
    /// The starting angle of the network link
    /// </summary>
    public static DependencyProperty StartRotationProperty = DependencyProperty.Register("StartRotation",
                typeof(double), typeof(NetworkLink), null);
    /// <summary>
    /// The starting angle of the network link
    /// </summary>
    internal double StartRotation
    {
        get => (double)GetValue(StartRotationProperty);
        set => SetValue(StartRotationProperty, value);
    }

    /// <summary>
    /// The ending angle of the network link
    /// </summary>
    public static DependencyProperty EndRotationProperty = DependencyProperty.Register("EndRotation",
                typeof(double), typeof(NetworkLink), null);
    internal double EndRotation
    {
        get => (double)GetValue(EndRotationProperty);
        set => SetValue(EndRotationProperty, value);
    }

    /// <summary>
    /// The starting angle of the network link with the offsets
    /// </summary>
    public static DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle",
                typeof(double), typeof(NetworkLink), null);
    /// <summary>
    /// The starting angle of the network link with the offsets
    /// </summary>
    public double StartAngle
    {
        get => (double)GetValue(StartAngleProperty);
        set => SetValue(StartAngleProperty, value);
    }

    /// <summary>
    /// The ending angle of the network link with the offsets
    /// </summary>
    public static DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle",
                typeof(double), typeof(NetworkLink), null);
    /// <summary>
    /// The ending angle of the network link with the offsets
    /// </summary>
    public double EndAngle 
    {
        get => (double)GetValue(EndAngleProperty);
        set => SetValue(EndAngleProperty, value);
    }

    /// <summary>
    /// The configuration link that gets generated from the NetworkConfigurationLayout.UpdateNetworkLinks
    /// method or when the network link is 'pasted' in from the clipboard
    /// </summary>
    public static DependencyProperty ConfigurationLinkProperty = DependencyProperty.Register("ConfigurationLink",
                typeof(NetworkConfigurationLink), typeof(NetworkLink),
                new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnConfigurationLinkChanged(e)));
    /// <summary>
    /// The configuration link that gets generated from the NetworkConfigurationLayout.UpdateNetworkLinks
    /// method or when the network link is 'pasted' in from the clipboard
    /// </summary>
    public NetworkConfigurationLink ConfigurationLink
    {
        get => (NetworkConfigurationLink)GetValue(ConfigurationLinkProperty);
        set => SetValue(ConfigurationLinkProperty, value);
    }

    /// <summary>
    /// Controls whether the network link is approach only or not
    /// </summary>
    public static DependencyProperty ApproachOnlyProperty = DependencyProperty.Register("ApproachOnly",
                typeof(bool), typeof(NetworkLink),
                new PropertyMetadata((sender, e) => ((NetworkLink)sender).ApproachDirectionChanged(e)));
    /// <summary>
    /// Controls whether the network link is approach only or not
    /// </summary>
    public bool ApproachOnly
    {
        get => (bool)GetValue(ApproachOnlyProperty);
        set => SetValue(ApproachOnlyProperty, value);
    }
    /// <summary>
    /// Controls whether the network link is exit only or not
    /// </summary>
    public static DependencyProperty ExitOnlyProperty = DependencyProperty.Register("ExitOnly",
                typeof(bool), typeof(NetworkLink),
                new PropertyMetadata((sender, e) => ((NetworkLink)sender).ApproachDirectionChanged(e)));
    /// <summary>
    /// Controls whether the network link is exit only or not
    /// </summary>
    public bool ExitOnly
    {
        get => (bool)GetValue(ExitOnlyProperty);
        set => SetValue(ExitOnlyProperty, value);
    }
    private void ApproachDirectionChanged(DependencyPropertyChangedEventArgs e)
    {
        if (ApproachOnly)
        {
            if (ExitOnly)
            {
                // Both flags cannot be true together. To switch a link from one direction to the
                // other, clear the set flag before setting the other. With neither flag set, the
                // current visibilities are kept.
                throw new Exception("A leg cannot be both ApproachOnly and ExitOnly");
            }
            else
            {
                approachLine.Visibility = Visibility.Visible;
                exitLine.Visibility = Visibility.Hidden;
            }
        }
        else if (ExitOnly)
        {
            approachLine.Visibility = Visibility.Hidden;
            exitLine.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Property for controlling the approach brush that is set for the arrow line (just for the LanesCanvas)
    /// </summary>
    public static DependencyProperty ApproachBrushProperty =
        DependencyProperty.Register(nameof(ApproachBrush), typeof(Brush), typeof(NetworkLink),
        new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnConfigurationLinkChanged(e)));
    /// <summary>
    /// Property for controlling the approach brush that is set for the arrow line (just for the LanesCanvas)
    /// </summary>
    public Brush ApproachBrush
    {
        get => (Brush)GetValue(ApproachBrushProperty);
        set => SetValue(ApproachBrushProperty, value);
    }

    /// <summary>
    /// Proeprty for controlling the exit brush that is set for the arrow line (just for the LanesCanvas)
    /// </summary>
    public static DependencyProperty ExitBrushProperty =
        DependencyProperty.Register(nameof(ExitBrush), typeof(Brush), typeof(NetworkLink),
        new PropertyMetadata((sender, e) => ((NetworkLink)sender).OnConfigurationLinkChanged(e)));
    /// <summary>
    /// Proeprty for controlling the exit brush that is set for the arrow line (just for the LanesCanvas)
    /// </summary>
    public Brush ExitBrush
    {
        get => (Brush)GetValue(ExitBrushProperty);
        set => SetValue(ExitBrushProperty, value);
    }

    /// <summary>
    /// Property for controlling the stroke thickness of the arrow lines
    /// </summary>
    public static DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(NetworkLink),
            new PropertyMetadata(2.0d));
    /// <summary>
    /// Controls the stroke thickness of the arrow lines
    /// </summary>
    public double StrokeThickness
    {
        get => (double)GetValue(StrokeThicknessProperty);
        set => SetValue(StrokeThicknessProperty, value);
    }
    #endregion

    #region CLR Events

    void OnConfigurationLinkChanged(DependencyPropertyChangedEventArgs e)
    {
        if (ConfigurationLink == null)
        {
            return;
        }

        NetworkLegLinkPoint Approach = null;
        NetworkLegLinkPoint Exit = null;

        if (NetworkLinkPoint1 != null)
        {
            Approach = NetworkLinkPoint1.canvas.Children[0] as NetworkLegLinkPoint;
        }
        if (NetworkLinkPoint2 != null)
        {
            Exit = NetworkLinkPoint2.canvas.Children[0] as NetworkLegLinkPoint;
        }

        // Validation colouring only applies when selection is off and no custom brushes are set.
        // With selection on and no brushes, the strokes come from OnIsSelectedChanged, and the leg
        // link point foregrounds are not updated here.
        if (AllowSelection || ApproachBrush != null || ExitBrush != null)
        {
            if (ApproachBrush != null || ExitBrush != null)
            {
                // Both lines are bound even when only one brush is set. The unset one binds to
                // null and draws no stroke. A later direct Stroke assignment replaces the binding.
                approachLine.SetBinding(Shape.StrokeProperty, new Binding(nameof(ApproachBrush)) { Source = this });
                exitLine.SetBinding(Shape.StrokeProperty, new Binding(nameof(ExitBrush)) { Source = this });
            }
        }
        else
        {
            //  If validation fails then colour the lines to let the user know there is a problem
            enumSINetworkLegConnectionValidationState valResults = ConfigurationLink.ValidateConnection();

            if (valResults == enumSINetworkLegConnectionValidationState.Valid)
            {
                approachLine.Stroke = new SolidColorBrush(Color.FromRgb(0, 200, 0));
                exitLine.Stroke = approachLine.Stroke;

                if (Approach != null && Exit != null)
                {
                    Panel.SetZIndex(Approach, 1);
                    Panel.SetZIndex(Exit, 1);
                }
            }
            else
            {
                if (Approach != null && Exit != null)
                {
                    // Failed connections are drawn above valid ones (z-index 1). A
                    // movement-not-allowed failure gets 2, and any other failure, such as an
                    // already connected leg, gets 3, so it stays on top. The index orders elements
                    // within the panel that holds each leg link point.
                    bool movementNotAllowed = valResults == enumSINetworkLegConnectionValidationState.Leg1MovementNotAllowed ||
                                              valResults == enumSINetworkLegConnectionValidationState.Leg2MovementNotAllowed ||
                                              valResults == enumSINetworkLegConnectionValidationState.Leg1AndLeg2MovementNotAllowed;

                    Panel.SetZIndex(Approach, movementNotAllowed ? 2 : 3);
                    Panel.SetZIndex(Exit, movementNotAllowed ? 2 : 3);
                }

                // A line not named in a case keeps whatever stroke it already had. For example,
                // Leg1AlreadyConnected leaves the exit line's previous brush. States without a
                // case leave both lines unchanged.
                switch (valResults)
                {
                    case enumSINetworkLegConnectionValidationState.Leg1AlreadyConnected:
                        approachLine.Stroke = Brushes.Red;
                        break;
                    case enumSINetworkLegConnectionValidationState.Leg2AlreadyConnected:
                        exitLine.Stroke = Brushes.Red;
                        break;
                    case enumSINetworkLegConnectionValidationState.Leg1AndLeg2AlreadyConnected:
                        approachLine.Stroke = Brushes.Red;
                        exitLine.Stroke = Brushes.Red;
                        break;
                    case enumSINetworkLegConnectionValidationState.Leg1MovementNotAllowed:
                        approachLine.Stroke = new SolidColorBrush(Color.FromArgb(255, 227, 108, 10));
                        exitLine.Stroke = new SolidColorBrush(Color.FromRgb(0, 200, 0));
                        break;
                    case enumSINetworkLegConnectionValidationState.Leg2MovementNotAllowed:
                        approachLine.Stroke = new SolidColorBrush(Color.FromRgb(0, 200, 0));
                        exitLine.Stroke = new SolidColorBrush(Color.FromArgb(255, 227, 108, 10));
                        break;
                    case enumSINetworkLegConnectionValidationState.Leg1AndLeg2MovementNotAllowed:
                        approachLine.Stroke = new SolidColorBrush(Color.FromArgb(255, 227, 108, 10));
                        exitLine.Stroke = new SolidColorBrush(Color.FromArgb(255, 227, 108, 10));
                        break;
                    default:
                        break;
                }
            }

            // The colours are crossed over. The approach line's brush becomes the 'from' point's
            // Foreground and the 'to' point's ExitForeground. The exit line's brush becomes the
            // 'from' point's ExitForeground and the 'to' point's Foreground. Both ends must exist
            // for any of this to apply.
            if (Approach != null && Exit != null)
            {
                Approach.Foreground = approachLine.Stroke;
                Exit.ExitForeground = approachLine.Stroke;
                Approach.ExitForeground = exitLine.Stroke;
                Exit.Foreground = exitLine.Stroke;
            }
        }

        // Rotation takes Leg2's angle at the start and Leg1's angle at the end. Each is turned by
        // 180 without wrapping. For example, a Leg2 angle of 90 gives StartAngle 270, and a Leg1
        // angle of 200 gives EndAngle 380.
        StartRotation = ConfigurationLink.Leg2.Angle;
        EndRotation = ConfigurationLink.Leg1.Angle;

        StartAngle = StartRotation + 180;
        EndAngle = EndRotation + 180;

        approachLine.StartAngle = StartAngle;
        approachLine.EndAngle = EndAngle;

        // The exit line takes the same two angles swapped, so it runs in the opposite direction to
        // the approach line.
        exitLine.StartAngle = EndAngle;
        exitLine.EndAngle = StartAngle;
        //  Update Translations
        startTranslation.X = -23;
        startTranslation.Y = -14;

        endTranslation.X = -23;
        endTranslation.Y = -14;

        if (this.NetworkLinkPoint1 != null)
        {
            this.NetworkLinkPoint1.UpdateLinkPointsTranslationAndRotation();
        }
        if (this.NetworkLinkPoint2 != null)
        {
            this.NetworkLinkPoint2.UpdateLinkPointsTranslationAndRotation();
        }

        // Bounds is computed from the arrow lines and is not a dependency property. It is
        // announced here, after the angles have been pushed to the lines.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Bounds)));
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Instances can only be created inside this assembly.
    /// </summary>
    internal NetworkLink()
    {
        InitializeComponent();
    }
    #endregion

    /// <summary>
    /// Bounds of the visible arrow lines of the link
    /// </summary>
    public Rect Bounds
    {
        get
        {
            // Only the visible line counts toward the bounds of a one-way link.
            if (ApproachOnly)
            {
                return approachLine.Bounds;
            }
            else if (ExitOnly)
            {
                return exitLine.Bounds;
            }
            else
            {
                // Rect is a value type, so Union changes only this local copy and leaves the
                // approach line's bounds untouched.
                Rect bound = approachLine.Bounds;
                bound.Union(exitLine.Bounds);
                return bound;
            }
        }
    }

    /// <summary>
    /// Widens the bounds to take in the visible arrow lines of the link.
    /// </summary>
    public void UpdateBounds(ref Rect bounds)
    {
        bounds.Union(Bounds);
    }
    internal void Refresh()
    {
        // The empty args are ignored by the update, which rereads every property itself.
        OnConfigurationLinkChanged(new DependencyPropertyChangedEventArgs());

        if (NetworkLinkPoint1 != null)
        {
            NetworkLegLinkPoint Approach = NetworkLinkPoint1.canvas.Children[0] as NetworkLegLinkPoint;

            if (Approach != null)
            {
                Approach.Refresh();
            }
        }
        if (NetworkLinkPoint2 != null)
        {
            NetworkLegLinkPoint Exit = NetworkLinkPoint2.canvas.Children[0] as NetworkLegLinkPoint;

            if (Exit != null)
            {
                Exit.Refresh();
            }
        }
    }

    /// <summary>
    /// Disables the DeleteButtons on each NetworkLinkPoint1 and 2
    /// </summary>
    public void DisableDeleteButtons()
    {
        // The own link point's delete button is disabled only when the matching leg link point is
        // found.
        if (NetworkLinkPoint1 != null)
        {
            NetworkLegLinkPoint Approach = NetworkLinkPoint1.canvas.Children[0] as NetworkLegLinkPoint;

            if (Approach != null)
            {
                Approach.DisableDeleteButton();
                linkPoint1.DisableDeleteButton();
            }
        }
        if (NetworkLinkPoint2 != null)
        {
            NetworkLegLinkPoint Exit = NetworkLinkPoint2.canvas.Children[0] as NetworkLegLinkPoint;

            if (Exit != null)
            {
                Exit.DisableDeleteButton();
                linkPoint2.DisableDeleteButton();
            }
        }
    }
    /// <summary>
    /// Enables the DeleteButtons on each NetworkLinkPoint1 and 2
    /// </summary>
    public void EnableDeleteButtons()
    {
        if (NetworkLinkPoint1 != null)
        {
            NetworkLegLinkPoint Approach = NetworkLinkPoint1.canvas.Children[0] as NetworkLegLinkPoint;

            if (Approach != null)
            {
                Approach.EnableDeleteButton();
            }
        }
        if (NetworkLinkPoint2 != null)
        {
            NetworkLegLinkPoint Exit = NetworkLinkPoint2.canvas.Children[0] as NetworkLegLinkPoint;

            if (Exit != null)
            {
                Exit.EnableDeleteButton();
            }
        }

        // Enabling also marks the configuration link as removable when one is set.
        if (ConfigurationLink != null)
        {
            ConfigurationLink.CanBeRemoved = true;
        }
    }
    #region INotifyPropery

    /// <summary>
    /// Property changed event for when the configuration link property is updated
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion
}
