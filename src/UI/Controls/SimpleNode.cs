/*
 * Base canvas for a round or custom-shaped node, sized as a square whose side is the Size
 * property. The constructor binds the canvas, its 3x3 grid and the node shape to Size, puts the id
 * panel in the middle auto-sized cell, and places the shape behind it across the whole grid. A
 * change to Location moves Centre and the popup button's anchor. OpenPopup creates the popup once,
 * at a kept position or at a default offset from the anchor.
 */
using AlroVex.SI.Graphics.Layout.Coordinates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Resources;
using System.Windows.Shapes;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls;

public abstract class SimpleNode : PopupCreatorCanvas
{
    private static readonly Point DEFAULT_POPUP_OFFSET = new Point(50, 50);
    /// <summary>
    /// Any change of Location runs OnLocationChanged, which calls UpdateLocations.
    /// </summary>
    public static DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(Point), typeof(SimpleNode), new PropertyMetadata((s, e) => { ((SimpleNode)s).OnLocationChanged(e); }));
    /// <summary>
    /// Has no metadata of its own; UpdateLocations writes it each time Location changes.
    /// </summary>
    public static DependencyProperty CentreProperty = DependencyProperty.Register("Centre", typeof(Point), typeof(SimpleNode), null);
    /// <summary>
    /// Side length of the square node, 50 unless set.
    /// </summary>
    public static DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(double), typeof(SimpleNode), new PropertyMetadata(50.0));


    protected TextBlock siteIdBlock;
    protected Image siteTypeImage;
    protected StackPanel IdPanel;
    protected FrameworkElement node;
    protected Grid grid;

    public abstract string InternalId { get; }

    public SimpleNode(SimpleDisplay parentDisplay)
    {
        this.parentDisplay = parentDisplay;

        // Handle changes to this node's size
        SetBinding(WidthProperty, new Binding("Size") { Source = this });
        SetBinding(HeightProperty, new Binding("Size") { Source = this });

        grid = new Grid();
        grid.SetBinding(WidthProperty, new Binding("Size") { Source = this });
        grid.SetBinding(HeightProperty, new Binding("Size") { Source = this });
        Children.Add(grid);
        // The star, auto and star columns, with the rows below, keep the auto-sized middle cell
        // centred.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        IdPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal
        };

        // Text wider than 35 wraps onto new lines instead of being cut off.
        siteIdBlock = new TextBlock() { MaxWidth = 35, TextWrapping = TextWrapping.Wrap, TextTrimming = TextTrimming.None, TextAlignment = TextAlignment.Center, FontSize = 14 };

        Grid.SetColumn(IdPanel, 1);
        Grid.SetRow(IdPanel, 1);
        grid.Children.Add(IdPanel);

        node = GetNodeShape();
        // A z-index of -1 draws the shape behind the id panel in the same grid.
        Panel.SetZIndex(node, -1);

        node.SetBinding(WidthProperty, new Binding("Size") { Source = this });
        node.SetBinding(HeightProperty, new Binding("Size") { Source = this });
        Grid.SetColumnSpan(node, 3);
        Grid.SetRowSpan(node, 3);
        grid.Children.Add(node);
    }

    /// <summary>
    /// Runs from the base constructor, so an override runs before the derived class's own
    /// constructor body and cannot rely on fields set there.
    /// </summary>
    internal virtual FrameworkElement GetNodeShape()
    {
        return new Ellipse
        {
            Stroke = Brushes.Black,
            Fill = Brushes.White,
            StrokeThickness = 2
        };
    }

    public Point Location
    {
        get { return (Point)GetValue(LocationProperty); }
        set { SetValue(LocationProperty, value); }
    }

    // The location of the node's centre.
    public Point Centre
    {
        get { return (Point)GetValue(CentreProperty); }
        set { SetValue(CentreProperty, value); }
    }

    private void OnLocationChanged(DependencyPropertyChangedEventArgs e)
    {

        UpdateLocations();

    }

    public double Size
    {
        get { return (double)GetValue(SizeProperty); }
        set { SetValue(SizeProperty, value); }
    }

    internal void UpdateLocations()
    {
        // With Size 50 and Location (100, 200), Centre becomes (125, 225).
        var linkOut = new Vector(Size / 2, Size / 2);
        Centre = Location + linkOut;

        var popupLinkOut = -1.5;
        // With a button width of 20, the button is centred on Centre.X at 115, 1.5 above the
        // centre at 223.5.
        AnchorPoint = new Point(
            Centre.X - popupButton.Width / 2,
            Centre.Y + popupLinkOut);
        Canvas.SetLeft(popupButton, AnchorPoint.X);
        Canvas.SetTop(popupButton, AnchorPoint.Y);
    }

    public override void OpenPopup()
    {
        // If the node has no popup yet, place it relative to the anchor point
        // when no position has been kept, then create it.

        if (popup == null && popupButton.IsHitTestVisible)
        {
            // A negative X means no position has been kept; the anchor (115, 223.5) then gives a
            // popup position of (165, 273.5).
            if (this.persistCanvasLocation.X < 0)
            {
                this.persistCanvasLocation.X = AnchorPoint.X + DEFAULT_POPUP_OFFSET.X;
                this.persistCanvasLocation.Y = AnchorPoint.Y + DEFAULT_POPUP_OFFSET.Y;
            }
            CreatePopup();
        }
    }

    public void CreatePopup()
    {
        // Construct the canvas containing controls related to this popup.
        popup = new CanvasInfoPopupDiagonalPeds(this, new Point(persistCanvasLocation.X, persistCanvasLocation.Y), parentDisplay, popupButton);

        if (popup != null)
        {
            parentDisplay.Children.Add(popup);

            // Set the style of the link's popupButton control
            popupButton.Style = Application.Current.Resources["LinkTextButtonBorder"] as Style;
        }

        // Clears the popup's offset from the anchor each time a popup is created.
        PopupLocRelToAnchor = null;
    }

    /// <summary>
    /// Left empty, so a change of anchor point does nothing more here.
    /// </summary>
    protected override void OnAnchorPointChanged(DependencyPropertyChangedEventArgs e)
    {
    }
}
