/*
 * A WPF user control for a link point between two network legs. Its dependency properties hold the
 * endpoints, rotations and the NetworkConfigurationLink. Clicks from the inner linkPoint1 element
 * are passed on as the bubbling LinkPointClicked event, but only while AllowDragOver is true.
 * UpdateLinkPointsTranslationAndRotation copies the leg angles into the rotation properties, so
 * ConfigurationLink must be set before it is called.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Controls;

public partial class NetworkLinkPoint1 : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Bubbling, so any ancestor can handle a click on this control without a reference to it.
    /// </summary>
    public static readonly RoutedEvent LinkPointClickedEvent = EventManager.RegisterRoutedEvent(nameof(LinkPointClicked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NetworkLinkPoint1));

    internal NetworkLinkPoint1()
    {
        InitializeComponent();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public event RoutedEventHandler LinkPointClicked
    {
        add => AddHandler(LinkPointClickedEvent, value);
        remove => RemoveHandler(LinkPointClickedEvent, value);
    }

    /// <summary>
    /// Default is false, so clicks are not forwarded until AllowDragOver is set to true.
    /// </summary>
    public static DependencyProperty AllowDragOverProperty = DependencyProperty.Register(nameof(AllowDragOver), typeof (bool), typeof (NetworkLinkPoint1), new(static (s, e) => ((NetworkLinkPoint1) s).OnAllowDragOverChanged(e)));
    public bool AllowDragOver
    {
        get => (bool) GetValue(AllowDragOverProperty);
        set => SetValue(AllowDragOverProperty, value);
    }

    /// <summary>
    /// WPF runs this only when the value really changes, so the handler is never attached twice.
    /// </summary>
    private void OnAllowDragOverChanged(DependencyPropertyChangedEventArgs e)
    {
        if (AllowDragOver)
        {
            linkPoint1.Clicked += linkPoint_Clicked;
        }
        else
        {
            linkPoint1.Clicked -= linkPoint_Clicked;
        }
    }

    /// <summary>
    /// This has no change callback, so a new link changes the rotations only on the next call to
    /// UpdateLinkPointsTranslationAndRotation.
    /// </summary>
    public static DependencyProperty ConfigurationLinkProperty = DependencyProperty.Register(nameof(ConfigurationLink), typeof(NetworkConfigurationLink), typeof(NetworkLinkPoint1));
    public NetworkConfigurationLink ConfigurationLink
    {
        get => (NetworkConfigurationLink) GetValue(ConfigurationLinkProperty);
        set => SetValue(ConfigurationLinkProperty, value);
    }

    public static DependencyProperty ApproachOnlyProperty = DependencyProperty.Register(nameof(ApproachOnly), typeof(bool), typeof(NetworkLinkPoint1));
    public bool ApproachOnly
    {
        get => (bool) GetValue(ApproachOnlyProperty);
        set => SetValue(ApproachOnlyProperty, value);
    }

    public static DependencyProperty ExitOnlyProperty = DependencyProperty.Register(nameof(ExitOnly), typeof(bool), typeof(NetworkLinkPoint1));
    public bool ExitOnly
    {
        get => (bool) GetValue(ExitOnlyProperty);
        set => SetValue(ExitOnlyProperty, value);
    }

    /// <summary>
    /// The default is set to 0 here. The other properties use their type defaults: false, 0.0 or
    /// (0,0).
    /// </summary>
    public static DependencyProperty ZIndexProperty = DependencyProperty.Register(nameof(ZIndex), typeof(int), typeof(NetworkLinkPoint1), new PropertyMetadata(0));
    public int ZIndex
    {
        get => (int) GetValue(ZIndexProperty);
        set => SetValue(ZIndexProperty, value);
    }

    public static DependencyProperty StartProperty = DependencyProperty.Register(nameof(Start), typeof(Point), typeof(NetworkLinkPoint1));
    public Point Start
    {
        get => (Point) GetValue(StartProperty);
        set => SetValue(StartProperty, value);
    }

    public static DependencyProperty EndProperty = DependencyProperty.Register(nameof(End), typeof(Point), typeof(NetworkLinkPoint1));
    public Point End
    {
        get => (Point) GetValue(EndProperty);
        set => SetValue(EndProperty, value);
    }

    /// <summary>
    /// The cast requires the click to come from a NetworkLegLinkPoint, otherwise it throws
    /// InvalidCastException.
    /// </summary>
    private void linkPoint_Clicked(object sender, RoutedEventArgs e) => RaiseLinkPointClickedEvent((NetworkLegLinkPoint) e.OriginalSource);

    /// <summary>
    /// Source is set to the inner link point, so handlers see which point was clicked and not this
    /// control.
    /// </summary>
    private void RaiseLinkPointClickedEvent(NetworkLegLinkPoint linkPoint) => RaiseEvent(new RoutedEventArgs(LinkPointClickedEvent){Source = linkPoint});

    public static DependencyProperty StartRotationProperty = DependencyProperty.Register(nameof(StartRotation), typeof(double), typeof(NetworkLinkPoint1));
    internal double StartRotation
    {
        get => (double) GetValue(StartRotationProperty);
        set => SetValue(StartRotationProperty, value);
    }

    public static DependencyProperty EndRotationProperty = DependencyProperty.Register(nameof(EndRotation), typeof(double), typeof(NetworkLinkPoint1));
    internal double EndRotation
    {
        get => (double) GetValue(EndRotationProperty);
        set => SetValue(EndRotationProperty, value);
    }

    /// <summary>
    /// ConfigurationLink must not be null here, or the first line throws a NullReferenceException.
    /// </summary>
    public void UpdateLinkPointsTranslationAndRotation()
    {
        // The start takes Leg2's angle and the end takes Leg1's, so the legs swap sides.
        StartRotation = ConfigurationLink.Leg2.Angle;
        EndRotation = ConfigurationLink.Leg1.Angle;

        // The same fixed offset is set on each call, whatever the link's geometry.
        startTranslation.X = -23;
        startTranslation.Y = -14;
    }
}
