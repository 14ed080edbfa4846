/*
 * Provides a draggable list entry for one AssignSchemeZone that can be copied into a network
 * configuration. The template's root grid, delete button and the IsInNetwork flag drive its
 * behavior: while the zone is in the network the entry is dimmed, cannot be dragged, and its
 * IsSelected is kept in two-way sync with the matching zone entry in Configuration.Zones. While
 * the zone is outside the network, it drags with a Copy effect. Dragging only starts when the
 * license manager reports a licensed state. The delete button removes the zone and all of its
 * connections from Configuration.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls;

internal class AssignConfigurationZoneDragSource : DragSource<AssignSchemeZone>
{
    private Grid? _rootGrid;
    private Button? _deleteButton;
    /// <summary>
    /// True while IsSelected is bound to a zone entry, so that binding can be cleared again when
    /// DragData changes or the zone leaves the network.
    /// </summary>
    private bool _hasBoundSelection;
    /// <summary>
    /// Reported through DragAllowedEffects. It is switched between Copy and None by
    /// SetListItemStyle.
    /// </summary>
    private DragDropEffects _DragAllowedEffects;

    /// <summary>
    /// The CONFIGURATION property
    /// </summary>
    public static readonly DependencyProperty
                ConfigurationProperty = DependencyProperty.Register("Configuration",
                typeof(AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration), typeof(AssignConfigurationZoneDragSource), null);

    /// <summary>
    /// The ISSELECTED property
    /// </summary>
    public static readonly DependencyProperty
        IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool),
            typeof(AssignConfigurationZoneDragSource),
            new PropertyMetadata((d, e) => ((AssignConfigurationZoneDragSource)d).OnIsSelectedChanged(e)));

    /// <summary>
    /// The ISDELETEBUTTONVISIBLE property
    /// </summary>
    public static readonly DependencyProperty
        IsDeleteButtonVisibleProperty = DependencyProperty.Register("IsDeleteButtonVisible", typeof(Visibility),
            typeof(AssignConfigurationZoneDragSource),
            new PropertyMetadata((d, e) => ((AssignConfigurationZoneDragSource)d).OnIsDeleteButtonVisibleChanged(e)));

    /// <summary>
    /// The ISSELECTIONVISIBLE property
    /// </summary>
    public static readonly DependencyProperty
        IsSelectionVisibleProperty = DependencyProperty.Register("IsSelectionVisible", typeof(Visibility),
            typeof(AssignConfigurationZoneDragSource),
            new PropertyMetadata((d, e) => ((AssignConfigurationZoneDragSource)d).OnIsSelectionVisibleChanged(e)));

    /// <summary>
   /// The ISZONEIDNAMEEDITABLE property
   /// </summary>
   public static readonly DependencyProperty
       IsZoneIDNameEditableProperty = DependencyProperty.Register("IsZoneIDNameEditable", typeof(bool),
           typeof(AssignConfigurationZoneDragSource),
           new PropertyMetadata((d, e) => ((AssignConfigurationZoneDragSource)d).OnIsZoneIDNameEditableChanged(e)));

   /// <summary>
    /// The ISINNETWORK property
    /// </summary>
    public static readonly DependencyProperty
        IsInNetworkProperty = DependencyProperty.Register("IsInNetwork", typeof(bool),
            typeof(AssignConfigurationZoneDragSource),
            new PropertyMetadata((d, e) => ((AssignConfigurationZoneDragSource)d).OnIsInNetworkChanged(e)));

    /// <summary>
    /// The ICONSOURCE property
    /// </summary>
    public static readonly DependencyProperty
        IconSourceProperty = DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(AssignConfigurationZoneDragSource),
            new PropertyMetadata(AlroVex.GUIResources.Classes.SvgHelper.GetAssignZoneIcon()));

    /// <summary>
    /// The DRAGDATA property
    /// </summary>
    public static readonly DependencyProperty
        DragDataProperty = DependencyProperty.Register("DragData", typeof(AssignSchemeZone),
        typeof(AssignConfigurationZoneDragSource),
            new PropertyMetadata((d, e) => ((AssignConfigurationZoneDragSource)d).OnDragDataChanged(e)));

    /// <summary>
    /// Makes the control look up its implicit default style by its own type. That style's template
    /// must supply PART_RootGrid and PART_DeleteButton for dimming and deletion to work.
    /// </summary>
    static AssignConfigurationZoneDragSource()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof(AssignConfigurationZoneDragSource),
            new FrameworkPropertyMetadata(typeof(AssignConfigurationZoneDragSource)));
    }

    public AssignConfigurationZoneDragSource()
    {
        Loaded += NetworkConfigurationZoneDragSource_Loaded;

        // Copy is the effect for a zone outside the network. It holds until the template is
        // applied, because SetListItemStyle does nothing while _rootGrid is null.
        _DragAllowedEffects = DragDropEffects.Copy;

        // Runs the IsInNetwork refresh once with default values. Nothing is bound or restyled yet,
        // because the template and DragData are not in place.
        OnIsInNetworkChanged(default);

        DragStart += NetworkConfigurationZoneDragSource_DragStart;
        DragEnded += NetworkConfigurationZoneDragSource_DragEnded;
    }

    //----------------------------------------------------------------------------

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Detaches the handler from the previous template's button, so a reapplied template does
        // not leave handlers on old buttons or fire the delete twice.
        if (_deleteButton is not null) _deleteButton.Click -= ZoneDeleteButton_Click;

        _rootGrid = GetTemplateChild("PART_RootGrid") as Grid;
        _deleteButton = GetTemplateChild("PART_DeleteButton") as Button;

        if (_deleteButton is not null) _deleteButton.Click += ZoneDeleteButton_Click;

        // Applies the dimming and drag effect for any IsInNetwork value that was set before a root
        // grid existed.
        SetListItemStyle();

        UpdateSelectionBinding();
    }

    private void ZoneDeleteButton_Click(object sender, RoutedEventArgs e)
    {
        // Deleting needs both the zone and the configuration it belongs to. Otherwise the click is
        // ignored.
        if (DragData is null || Configuration is null) return;

        // ToList takes a snapshot first, because removing items from ZoneConnections while
        // enumerating it directly would invalidate the enumeration. Connections go before the
        // zone, so none of them is left pointing at a removed zone.
        var connsToDelete = Configuration.ZoneConnections.Where(z => z.Zone == DragData).ToList();

        foreach (var conn in connsToDelete)
        {
            Configuration.ZoneConnections.Remove(conn);
        }

        // Find the first matching zone and remove it
        var zone = Configuration.Zones.FirstOrDefault(z => z.Zone == DragData);

        if (zone is not null)
        {
            Configuration.Zones.Remove(zone);
        }
    }

    protected override void BeginDrag()
    {
        // The license flag is read from a dependency property on the singleton. When it is false,
        // the drag is silently not started.
        if ((bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
        {
            base.BeginDrag();
        }
    }

    //----------------------------------------------------------------------------

    private void NetworkConfigurationZoneDragSource_DragStart(object sender, RoutedEventArgs e)
    {
    }

    private void NetworkConfigurationZoneDragSource_DragEnded(object sender, RoutedEventArgs e)
    {
    }

    private void NetworkConfigurationZoneDragSource_Loaded(object sender, RoutedEventArgs e)
    {
        // Each load rebuilds both visibility bindings. SetBinding replaces any earlier binding on
        // the same property, so repeated loads do not stack them.
        var multiBindingConverter = new MultiBinding
        {
            Converter = new ZoneStatusToVisibilityValueConverter()
        };
        // Selection visibility depends on three inputs of this control: network membership,
        // selection and hover. A change in any of them re-runs the converter.
        multiBindingConverter.Bindings.Add(new Binding("IsInNetwork")
        {
            Source = this,
            Mode = BindingMode.OneWay
        });
        multiBindingConverter.Bindings.Add(new Binding("IsSelected")
        {
            Source = this,
            Mode = BindingMode.OneWay
        });
        multiBindingConverter.Bindings.Add(new Binding("IsMouseOver")
        {
            Source = this,
            Mode = BindingMode.OneWay
        });
        SetBinding(IsSelectionVisibleProperty, multiBindingConverter);
        // The delete button's visibility follows IsInNetwork through its own converter, not
        // through the selection converter.
        SetBinding(IsDeleteButtonVisibleProperty, new Binding("IsInNetwork")
        {
            Converter = new ZoneStatusToDeleteButtonVisibilityValueConverter(),
            Mode = BindingMode.OneWay
        });
    }

    //----------------------------------------------------------------------------

    public AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration Configuration
    {
        get => (AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration)GetValue(ConfigurationProperty);
        set => SetValue(ConfigurationProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    private void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public Visibility IsDeleteButtonVisible
    {
        get => (Visibility)GetValue(IsDeleteButtonVisibleProperty);
        set => SetValue(IsDeleteButtonVisibleProperty, value);
    }

    private void OnIsDeleteButtonVisibleChanged(DependencyPropertyChangedEventArgs e)
    {
        // No implementation needed.
    }

    public Visibility IsSelectionVisible
    {
        get => (Visibility)GetValue(IsSelectionVisibleProperty);
        set => SetValue(IsSelectionVisibleProperty, value);
    }

    private void OnIsSelectionVisibleChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    public bool IsZoneIDNameEditable
    {
        get => (bool)GetValue(IsZoneIDNameEditableProperty);
        set => SetValue(IsZoneIDNameEditableProperty, value);
    }

    private void OnIsZoneIDNameEditableChanged(DependencyPropertyChangedEventArgs e)
    {
        // No implementation needed.
    }

    public bool IsInNetwork
    {
        get => (bool)GetValue(IsInNetworkProperty);
        set => SetValue(IsInNetworkProperty, value);
    }

    public ImageSource IconSource
    {
        get => (ImageSource)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    /// <summary>
    /// Data format key under which the dragged AssignSchemeZone is offered to drop targets.
    /// </summary>
    protected override string DragFormat => "SI10NetworkConfiguration";

    public override AssignSchemeZone? DragData
    {
        get => (AssignSchemeZone?)GetValue(DragDataProperty);
        set => SetValue(DragDataProperty, value);
    }

    private void OnIsInNetworkChanged(DependencyPropertyChangedEventArgs e)
    {
        SetListItemStyle();
        UpdateSelectionBinding();
    }

    private void OnDragDataChanged(DependencyPropertyChangedEventArgs e)
    {
        // A binding made for the old DragData points at the old zone's entry, so it is removed
        // before looking up the entry for the new value.
        if (_hasBoundSelection)
        {
            BindingOperations.ClearBinding(this, IsSelectedProperty);
            _hasBoundSelection = false;
        }

        UpdateSelectionBinding();
    }

    private void UpdateSelectionBinding()
    {
        // When either value is null, nothing happens here, and any existing binding is kept.
        if (DragData is not null && Configuration is not null)
        {
            var zone = Configuration.Zones.FirstOrDefault(z => z.Zone == DragData);
            // The flag makes sure the binding is created only once per DragData. If no matching zone is found
            // yet, nothing is bound, and the lookup is retried on the next IsInNetwork, DragData
            // or template change. A change of Configuration alone does not retry it.
            if (IsInNetwork && !_hasBoundSelection && zone is not null)
            {
                // TwoWay lets selecting this control select the zone entry in the configuration,
                // and the reverse.
                SetBinding(IsSelectedProperty, new Binding("IsSelected")
                {
                    Source = zone,
                    Mode = BindingMode.TwoWay
                });

                _hasBoundSelection = true;
            }
            else if (!IsInNetwork && _hasBoundSelection)
            {
                BindingOperations.ClearBinding(this, IsSelectedProperty);
                _hasBoundSelection = false;
            }
        }
    }

    //----------------------------------------------------------------------------

    private void SetListItemStyle()
    {
        // Before the template is applied there is nothing to dim. The drag effect is also left
        // unchanged until OnApplyTemplate calls this again.
        if (_rootGrid is null) return;

        // For example, with IsInNetwork true the entry shows at 0.4 opacity and offers
        // DragDropEffects.None, so it cannot be dropped again. With false it shows at full opacity
        // and offers Copy.
        if (IsInNetwork)
        {
            _DragAllowedEffects = DragDropEffects.None;

            _rootGrid.Opacity = 0.4;
        }
        else
        {
            _DragAllowedEffects = DragDropEffects.Copy;

            _rootGrid.Opacity = 1;
        }
    }

    //---------------------------------------------------------------------------

    protected override DragDropEffects DragAllowedEffects => _DragAllowedEffects;
}
