/*
 * Draws one zone connection of a network layout as two arrow lines, approachLine and exitLine,
 * plus a linkPoint marker. Dependency properties carry geometry, brushes and mode flags. Their
 * change callbacks rewire mouse handlers and switch line visibility and colours, and several of
 * them lead into OnConfigurationLinkChanged. That method binds the marker to the connection's Leg
 * and to End, turns it by the leg's angle, and sets the arrow angles. Line clicks set SelectedEnd
 * and IsSelected in selection mode, link point clicks bubble up as LinkPointClicked when drag-over
 * is on, and Bounds changes are announced through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Mapping;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// Interaction logic for AssignNetworkZoneConnection.xaml
/// </summary>
public partial class AssignNetworkZoneConnection : UserControl, INotifyPropertyChanged, IAssignNetworkLayoutZoneConnectionControl
{
	internal AssignNetworkZoneConnection()
	{
		// Creates linkPoint, approachLine and exitLine, which every change callback below reads or
		// rewires.
		InitializeComponent();
	}

	/// <summary>
	/// Bubbling event with no data beyond its source. RaiseIsSelectedEvent is the method that
	/// raises it.
	/// </summary>
	public static readonly RoutedEvent SelectedEvent = EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AssignNetworkZoneConnection));

	public event RoutedEventHandler Selected
	{
		add
		{
			this.AddHandler(SelectedEvent, value);
		}
		remove
		{
			this.RemoveHandler(SelectedEvent, value);
		}
	}

    /// <summary>
    /// Bubbling event whose Source is the clicked NetworkLegLinkPoint, so handlers higher up can
    /// read e.Source to learn which marker was hit.
    /// </summary>
    public static readonly RoutedEvent LinkPointClickedEvent = EventManager.RegisterRoutedEvent("LinkPointClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AssignNetworkZoneConnection));

    public event RoutedEventHandler LinkPointClicked
    {
        add
        {
            this.AddHandler(LinkPointClickedEvent, value);
        }
        remove
        {
            this.RemoveHandler(LinkPointClickedEvent, value);
        }
    }

    public bool AllowSelection
	{
		get
		{
			return (bool)GetValue(AllowSelectionProperty);
		}

		set
		{
			SetValue(AllowSelectionProperty, value);
		}
	}

	/// <summary>
	/// Default false. WPF runs the callback only when the effective value changes, so each += in
	/// OnAllowSelectionChanged is matched by exactly one -= when the flag goes back to false.
	/// </summary>
	public static DependencyProperty AllowSelectionProperty = DependencyProperty.Register("AllowSelection", typeof(bool), typeof(AssignNetworkZoneConnection),
		new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnAllowSelectionChanged(e)));

	/// <summary>
	/// Holds the marker's Foreground as it was when selection mode was turned on, so turning it off
	/// can put it back. It stays null until AllowSelection first becomes true.
	/// </summary>
	private Brush linkPointForeground;

	/// <summary>
	/// Turning selection on thickens the lines and hides the link point from view and from hit
	/// testing. It wires line clicks and then forces the grey unselected look. Turning it off
	/// thins the lines, unwires the clicks and restores the link point's Foreground and hit testing.
	/// </summary>
	private void OnAllowSelectionChanged(DependencyPropertyChangedEventArgs e)
	{
		if (AllowSelection)
		{
			StrokeThickness = 4;
			linkPointForeground = linkPoint.Foreground;
			linkPoint.Foreground = Brushes.Transparent;
			linkPoint.IsHitTestVisible = false;
			approachLine.MouseLeftButtonDown += NetworkLink_MouseDown;
			exitLine.MouseLeftButtonDown += NetworkLink_MouseDown;
			// OnIsSelectedChanged ignores these synthetic args and reads the current values, so
			// the grey look is applied only if IsSelected is false at this moment.
			OnIsSelectedChanged(new DependencyPropertyChangedEventArgs(IsSelectedProperty, false, false));
		}
		else
		{
			// Thickness 3 differs from the registered default of 2.0, so after selection mode is
			// turned on and off the lines stay thicker than on a control that never had it.
			StrokeThickness = 3;
			linkPoint.Foreground = linkPointForeground;
			linkPoint.IsHitTestVisible = true;
			approachLine.MouseLeftButtonDown -= NetworkLink_MouseDown;
			exitLine.MouseLeftButtonDown -= NetworkLink_MouseDown;
		}
	}

	public bool IsUsedForLaneChangesSelection
	{
		get
		{
			return (bool)GetValue(IsUsedForLaneChangesSelectionProperty);
		}

		set
		{
			SetValue(IsUsedForLaneChangesSelectionProperty, value);
		}
	}

	public static DependencyProperty IsUsedForLaneChangesSelectionProperty = DependencyProperty.Register("IsUsedForLaneChangesSelection", typeof(bool), typeof(AssignNetworkZoneConnection), 
        new PropertyMetadata(false));

	public bool AllowDragOver
	{
		get
		{
			return (bool)GetValue(AllowDragOverProperty);
		}

		set
		{
			SetValue(AllowDragOverProperty, value);
		}
	}

	public static DependencyProperty AllowDragOverProperty = DependencyProperty.Register("AllowDragOver", typeof(bool), typeof(AssignNetworkZoneConnection), 
        new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnAllowDragOverChanged(e)));

	private void OnAllowDragOverChanged(DependencyPropertyChangedEventArgs e)
	{
		// Only while drag-over is allowed is the marker's Clicked handled, so with the default
		// false no LinkPointClicked is raised from marker clicks.
		if (AllowDragOver)
		{
			linkPoint.Clicked += linkPoint_Clicked;
		}
		else
		{
			linkPoint.Clicked -= linkPoint_Clicked;
        }
	}

	public int ZIndex
	{
		get
		{
			return (int)GetValue(ZIndexProperty);
		}

		set
		{
			SetValue(ZIndexProperty, value);
		}
	}

	public static DependencyProperty ZIndexProperty = DependencyProperty.Register("ZIndex", typeof(int), typeof(AssignNetworkZoneConnection), 
        new PropertyMetadata(0));

	public bool IsShortNetworkSection
	{
		get
		{
			return (bool)GetValue(IsShortNetworkSectionProperty);
		}
		set
		{
			SetValue(IsShortNetworkSectionProperty, value);
		}
	}

	public static DependencyProperty IsShortNetworkSectionProperty =
		DependencyProperty.Register("IsShortNetworkSection", typeof(bool), typeof(AssignNetworkZoneConnection),
		new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnIsShortNetworkSectionChanged(e)));

	private void OnIsShortNetworkSectionChanged(DependencyPropertyChangedEventArgs e)
	{
        // A change of the short-section flag reruns the full layout pass, the same as a new
        // connection or brush.
        OnConfigurationLinkChanged(e);
	}

	private void linkPoint_Clicked(object sender, RoutedEventArgs e)
	{
		// The cast needs OriginalSource to be a NetworkLegLinkPoint; any other originating element
		// throws InvalidCastException.
		RaiseLinkPointClickedEvent((NetworkLegLinkPoint)e.OriginalSource);
	}

    private void NetworkLink_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Only a click whose Source is an ArrowLine makes the marker the selected end; a click
        // from another element leaves SelectedEnd as it was.
        if (e.Source is ArrowLine)
        {
            SelectedEnd = linkPoint;
        }

        // SelectedEnd is never cleared here, so once a line has been clicked every later click
        // keeps IsSelected true. Example: the first click on approachLine sets SelectedEnd to
        // linkPoint, and IsSelected becomes true.
        IsSelected = SelectedEnd != null;
    }

    public bool IsSelected
	{
		get
		{
			return (bool)GetValue(IsSelectedProperty);
		}

		set
		{
			SetValue(IsSelectedProperty, value);
		}
	}

	public static DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(AssignNetworkZoneConnection), 
        new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnIsSelectedChanged(e)));

	private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
	{
        // Only the unselected state in selection mode is handled; becoming selected changes
        // nothing here. Setting Stroke locally replaces any Stroke binding made by
        // OnConfigurationLinkChanged until that method binds it again.
        if (AllowSelection && !IsSelected)
		{
			linkPoint.Foreground = Brushes.Transparent;
			// Grey 181,181,181, with a new brush for each line on every call.
			approachLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
			exitLine.Stroke = new SolidColorBrush(Color.FromRgb(181, 181, 181));
        }
    }

	public NetworkLegLinkPoint SelectedEnd
	{
		get
		{
			return (NetworkLegLinkPoint)GetValue(SelectedEndProperty);
		}

		set
		{
			SetValue(SelectedEndProperty, value);
        }
	}

	/// <summary>
	/// Every change of SelectedEnd reapplies the unselected look through OnIsSelectedChanged.
	/// </summary>
	public static DependencyProperty SelectedEndProperty = DependencyProperty.Register("SelectedEnd", typeof(NetworkLegLinkPoint),
		typeof(AssignNetworkZoneConnection), new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnSelectedEndChanged(e)));

	private void OnSelectedEndChanged(DependencyPropertyChangedEventArgs e)
	{
        // The default args are not read by OnIsSelectedChanged.
        OnIsSelectedChanged(default);
	}

	private void RaiseIsSelectedEvent()
	{
		RoutedEventArgs eventArg = new RoutedEventArgs(SelectedEvent);
		base.RaiseEvent(eventArg);
	}

    private void RaiseLinkPointClickedEvent(NetworkLegLinkPoint linkPoint)
    {
        // Source is set to the marker so handlers can tell which point was clicked.
        RoutedEventArgs eventArg = new RoutedEventArgs(LinkPointClickedEvent)
        {
            Source = linkPoint
        };
        base.RaiseEvent(eventArg);
    }

    /// <summary>
    /// Read from the marker, whose Leg is bound to ConfigurationZoneConnection.Leg in
    /// OnConfigurationLinkChanged.
    /// </summary>
    public Leg Leg => linkPoint.Leg;

	public Point Start
	{
		get
		{
			return (Point)GetValue(StartProperty);
		}

		set
		{
			SetValue(StartProperty, value);
		}
	}

	public static readonly DependencyProperty StartProperty = DependencyProperty.Register("Start", typeof(Point), typeof(AssignNetworkZoneConnection));

	public Point End
	{
		get
		{
			return (Point)GetValue(EndProperty);
		}

		set
		{
			SetValue(EndProperty, value);
		}
	}

	/// <summary>
	/// End, not Start, places the marker: OnConfigurationLinkChanged binds its Canvas.Left and
	/// Canvas.Top to End.X and End.Y.
	/// </summary>
	public static readonly DependencyProperty EndProperty = DependencyProperty.Register("End", typeof(Point), typeof(AssignNetworkZoneConnection));

	internal Point StartApproach
	{
		get
		{
			return (Point)GetValue(StartApproachProperty);
		}

		set
		{
			SetValue(StartApproachProperty, value);
		}
	}

	/// <summary>
	/// The point and rotation properties have no metadata, so they default to (0,0) or 0 and their
	/// changes trigger nothing here.
	/// </summary>
	internal static readonly DependencyProperty StartApproachProperty = DependencyProperty.Register("StartApproach", typeof(Point), typeof(AssignNetworkZoneConnection));

	internal Point EndExit
	{
		get
		{
			return (Point)GetValue(EndExitProperty);
		}

		set
		{
			SetValue(EndExitProperty, value);
		}
	}

	internal static readonly DependencyProperty EndExitProperty = DependencyProperty.Register("EndExit", typeof(Point), typeof(AssignNetworkZoneConnection));

	public Point StartExit
	{
		get
		{
			return (Point)GetValue(StartExitProperty);
		}

		set
		{
			SetValue(StartExitProperty, value);
		}
	}

	public static readonly DependencyProperty StartExitProperty = DependencyProperty.Register("StartExit", typeof(Point), typeof(AssignNetworkZoneConnection));

	public Point EndApproach
	{
		get
		{
			return (Point)GetValue(EndApproachProperty);
		}

		set
		{
			SetValue(EndApproachProperty, value);
		}
	}

	public static readonly DependencyProperty EndApproachProperty = DependencyProperty.Register("EndApproach", typeof(Point), typeof(AssignNetworkZoneConnection));

	internal double StartRotation
	{
		get
		{
			return (double)GetValue(StartRotationProperty);
		}

		set
		{
			SetValue(StartRotationProperty, value);
		}
	}

	/// <summary>
	/// StartRotation drives the marker's RotateTransform through a binding, so a later change turns
	/// the marker without rerunning the layout pass.
	/// </summary>
	public static readonly DependencyProperty StartRotationProperty = DependencyProperty.Register("StartRotation", typeof(double), typeof(AssignNetworkZoneConnection));

	internal double EndRotation
	{
		get
		{
			return (double)GetValue(EndRotationProperty);
		}

		set
		{
			SetValue(EndRotationProperty, value);
		}
	}

	public static readonly DependencyProperty EndRotationProperty = DependencyProperty.Register("EndRotation", typeof(double), typeof(AssignNetworkZoneConnection));

	public double StartAngle
	{
		get
		{
			return (double)GetValue(StartAngleProperty);
		}

		set
		{
			SetValue(StartAngleProperty, value);
		}
	}

	/// <summary>
	/// StartAngle and EndAngle are the rotations plus 180, set in OnConfigurationLinkChanged and
	/// copied onto the arrow lines.
	/// </summary>
	public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(AssignNetworkZoneConnection));

	public double EndAngle
	{
		get
		{
			return (double)GetValue(EndAngleProperty);
		}

		set
		{
			SetValue(EndAngleProperty, value);
        }
	}

	public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(AssignNetworkZoneConnection));

	public AssignConfigurationZoneConnection ConfigurationZoneConnection
	{
		get
		{
			return (AssignConfigurationZoneConnection)GetValue(ConfigurationZoneConnectionProperty);
		}

		set
		{
			SetValue(ConfigurationZoneConnectionProperty, value);
		}
	}

	/// <summary>
	/// Changes to the connection, the link, either brush or the short-section flag all rerun
	/// OnConfigurationLinkChanged.
	/// </summary>
	public static readonly DependencyProperty ConfigurationZoneConnectionProperty = DependencyProperty.Register("ConfigurationZoneConnection",
		typeof(AssignConfigurationZoneConnection), typeof(AssignNetworkZoneConnection), new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnConfigurationLinkChanged(e)));

	public NetworkConfigurationLink ConfigurationLink
	{
		get
		{
			return (NetworkConfigurationLink)GetValue(ConfigurationLinkProperty);
		}

		set
		{
			SetValue(ConfigurationLinkProperty, value);
		}
	}

	public static readonly DependencyProperty ConfigurationLinkProperty = DependencyProperty.Register("ConfigurationLink", typeof(NetworkConfigurationLink),
        typeof(AssignNetworkZoneConnection), new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s)
            .OnConfigurationLinkChanged(e)));

    public bool ApproachOnly
	{
		get
		{
			return (bool)GetValue(ApproachOnlyProperty);
		}

		set
		{
			SetValue(ApproachOnlyProperty, value);
		}
	}

	/// <summary>
	/// Both flags share one callback, so the order of setting them matters: setting one true while
	/// the other is still true throws, even if the other is about to be cleared.
	/// </summary>
	public static readonly DependencyProperty ApproachOnlyProperty = DependencyProperty.Register("ApproachOnly", typeof(bool), typeof(AssignNetworkZoneConnection),
		new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).ApproachDirectionChanged(e)));

	public bool ExitOnly
	{
		get
		{
			return (bool)GetValue(ExitOnlyProperty);
		}

		set
		{
			SetValue(ExitOnlyProperty, value);
		}
	}

	public static readonly DependencyProperty ExitOnlyProperty = DependencyProperty.Register("ExitOnly", typeof(bool), typeof(AssignNetworkZoneConnection),
		new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).ApproachDirectionChanged(e)));

	/// <summary>
	/// Setting both flags throws. Each flag shows only its own line. Clearing both shows both lines.
	/// </summary>
	private void ApproachDirectionChanged(DependencyPropertyChangedEventArgs e)
	{
		if (ApproachOnly && ExitOnly)
		{
			throw new Exception("A leg cannot be both ApproachOnly and ExitOnly");
		}

		if (ApproachOnly)
		{
			approachLine.Visibility = Visibility.Visible;
			exitLine.Visibility = Visibility.Hidden;
		}
		else if (ExitOnly)
		{
			approachLine.Visibility = Visibility.Hidden;
			exitLine.Visibility = Visibility.Visible;
		}
		else
		{
			approachLine.Visibility = Visibility.Visible;
			exitLine.Visibility = Visibility.Visible;
		}
    }

	public Brush ApproachBrush
	{
		get
		{
			return (Brush)GetValue(ApproachBrushProperty);
		}

		set
		{
			SetValue(ApproachBrushProperty, value);
		}
	}

	public static readonly DependencyProperty ApproachBrushProperty = DependencyProperty.Register("ApproachBrush", typeof(Brush),
        typeof(AssignNetworkZoneConnection), new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnConfigurationLinkChanged(e)));

	public Brush ExitBrush
	{
		get
		{
			return (Brush)GetValue(ExitBrushProperty);
		}

		set
		{
			SetValue(ExitBrushProperty, value);
		}
	}

	public static readonly DependencyProperty ExitBrushProperty = DependencyProperty.Register("ExitBrush", typeof(Brush), typeof(AssignNetworkZoneConnection),
		new PropertyMetadata((s, e) => ((AssignNetworkZoneConnection)s).OnConfigurationLinkChanged(e)));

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
    /// Default 2.0; OnAllowSelectionChanged switches it between 4 and 3.
    /// </summary>
    public static DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(AssignNetworkZoneConnection), 
        new PropertyMetadata(2.0));

    /// <summary>
    /// Does nothing until ConfigurationZoneConnection is set. Each run builds new transforms and
    /// sets the bindings again, which replace earlier bindings on the same properties.
    /// </summary>
    private void OnConfigurationLinkChanged(DependencyPropertyChangedEventArgs e)
    {
        if (ConfigurationZoneConnection != null)
        {
            // If either brush is set, both lines are bound, so a side whose brush is null gets a
            // null Stroke.
            if (ApproachBrush != null || ExitBrush != null)
            {
                approachLine.SetBinding(ArrowLine.StrokeProperty, new Binding("ApproachBrush") { Source = this });
                exitLine.SetBinding(ArrowLine.StrokeProperty, new Binding("ExitBrush") { Source = this });
            }
            else if (!AllowSelection)
            {
                approachLine.Stroke = new SolidColorBrush(Color.FromRgb(0, 200, 0));
                exitLine.Stroke = approachLine.Stroke;

                // ZIndex 1 puts the marker above siblings in the same panel that keep the default
                // 0.
                Panel.SetZIndex(linkPoint, 1);
                linkPoint.Foreground = approachLine.Stroke;
                linkPoint.ExitForeground = approachLine.Stroke;
            }

            System.Windows.Data.BindingOperations.SetBinding(linkPoint, NetworkLegLinkPoint.LegProperty, new Binding("Leg") { Source = ConfigurationZoneConnection });

            TransformGroup transformGroup = new TransformGroup();
            System.Windows.Data.BindingOperations.SetBinding(linkPoint, Canvas.LeftProperty, new Binding("End.X") { Source = this });
            System.Windows.Data.BindingOperations.SetBinding(linkPoint, Canvas.TopProperty, new Binding("End.Y") { Source = this });

            // A TransformGroup applies its children in order, so the fixed offset comes first and
            // is then rotated with the marker about its own origin.
            TranslateTransform translateTransform = new TranslateTransform(-23, -14);
            RotateTransform rotateTransform = new RotateTransform();
            System.Windows.Data.BindingOperations.SetBinding(rotateTransform, RotateTransform.AngleProperty, new Binding("StartRotation") { Source = this });
            transformGroup.Children.Add(translateTransform);
            transformGroup.Children.Add(rotateTransform);
            // Example: a leg angle of 90 and an equivalent angle of 270 give StartAngle 270 and
            // EndAngle 450; no wrap into 0 to 360 is done.
            StartRotation = ConfigurationZoneConnection.Leg.Angle;
            EndRotation = ConfigurationZoneConnection.EquivalentZoneConnectionAngleInConfiguration;

            StartAngle = StartRotation + 180;
            EndAngle = EndRotation + 180;

            // When either side is unconnected, the approach arrow runs from EndAngle to StartAngle
            // and the exit arrow the other way; with both connected the directions swap.
            // ApproachConnected true with ExitConnected false takes this first branch.
            if (!ConfigurationZoneConnection.ApproachConnected || !ConfigurationZoneConnection.ExitConnected)
            {
                approachLine.StartAngle = EndAngle;
                approachLine.EndAngle = StartAngle;

                exitLine.StartAngle = StartAngle;
                exitLine.EndAngle = EndAngle;
            }
            else
            {
                approachLine.StartAngle = StartAngle;
                approachLine.EndAngle = EndAngle;

                exitLine.StartAngle = EndAngle;
                exitLine.EndAngle = StartAngle;
            }

            // Raised after the line angles change the lines' extent and before the marker's
            // transform is assigned, which Bounds does not read.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bounds"));

            linkPoint.RenderTransform = transformGroup;
        }
    }

	/// <summary>
	/// Measures only the lines, and only the ones ApproachDirectionChanged leaves visible.
	/// </summary>
	public Rect Bounds
	{
		get
		{
            if (ApproachOnly)
            {
                return approachLine.Bounds;
            }

            if (ExitOnly)
            {
                return exitLine.Bounds;
            }

            Rect rect = approachLine.Bounds;
            // Union grows the approach rectangle until it also covers the exit line.
            rect.Union(exitLine.Bounds);
            return rect;
        }
	}

	internal void Refresh()
	{
		// Reruns the layout pass with default args, which OnConfigurationLinkChanged does not
		// read, then refreshes the marker itself.
		OnConfigurationLinkChanged(default);
		linkPoint.Refresh();
	}

	public void DisableDeleteButtons()
	{
		switch (linkPoint)
		{
			// A null marker is skipped, so no call is made on it.
			case null:
				return;
			default:
                linkPoint.DisableDeleteButton();
                break;
		}
	}

    /// <summary>
    /// In this class it is raised only for Bounds, from OnConfigurationLinkChanged.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
}
