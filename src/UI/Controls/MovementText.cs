/*
 * Shows a text label in the centre cell of a three-by-three grid, with a small arrow in one of the
 * eight cells around it. The constructor binds the arrow and the text to this control's own Text,
 * FontSize, Foreground, Fill and DriveOnLeft properties. Changes to Origin, LocalDestination and
 * OrientationOffset lead into Update. Update turns Origin plus OrientationOffset into one of eight
 * directions, picks the cell next to the text in that direction and sets the arrow's orientation
 * and turn. The Origin and LocalDestination callbacks hold back Update until both properties have
 * changed at least once.
 */
namespace AlroVex.SI.UI.Controls
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Media;
  using AlroVex.SI.Resources;
  public class MovementText: Grid
  {
    private Arrow arrow;
    private RotateTransform arrowRotateTransform;
    private TextBlock textBlock;
    /// <summary>
    /// Set by the first change callback of each property and never cleared, so they only gate the
    /// first Update.
    /// </summary>
    private bool hasOrigin;
    private bool hasLocalDestination;
    /// <summary>
    /// Three auto-sized columns and rows leave cell (1,1) for the text and eight cells around it
    /// for the arrow. The arrow sits in cell (0,0) until Update moves it.
    /// </summary>
    public MovementText()
    {
      ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      arrowRotateTransform = new();
      // The arrow is scaled to 30 percent inside a LayoutTransform, so it also takes up less space
      // in its cell. The rotate transform is kept in a field as part of the same group.
      arrow = new Arrow
              {
                LayoutTransform = new TransformGroup
                                  {
                                    Children = new TransformCollection
                                               {
                                                 new ScaleTransform(0.3, 0.3),
                                                 arrowRotateTransform
                                               }
                                  }
              };
      // Setting Source to this makes each binding follow this control's property instead of a
      // DataContext, so Fill becomes the arrow's unselected brush.
      arrow.SetBinding(Arrow.UnselectedBrushProperty,
        new Binding("Fill") { Source = this });
      arrow.SetBinding(Arrow.DriveOnLeftProperty, new Binding("DriveOnLeft")
      {
        Source = this
      });

      textBlock = new TextBlock();
      textBlock.SetBinding(TextBlock.TextProperty,
        new Binding("Text") { Source = this });
      textBlock.SetBinding(TextBlock.FontSizeProperty,
        new Binding("FontSize") { Source = this });
      textBlock.SetBinding(TextBlock.ForegroundProperty,
        new Binding("Foreground") { Source = this });
      SetColumn(textBlock, 1);
      SetRow(textBlock, 1);
      Children.Add(arrow);
      Children.Add(textBlock);
    }
    #region Origin
    public static DependencyProperty OriginProperty = DependencyProperty.Register
    (
      nameof(Origin),
      typeof(int),
      typeof(MovementText),
      new PropertyMetadata
      (
        -1,
        (s, e) => ((MovementText)s).OnOriginChanged(e)
      )
    );
    public int Origin
    {
      get { return (int)GetValue(OriginProperty); }
      set { SetValue(OriginProperty, value); }
    }
    private void OnOriginChanged(DependencyPropertyChangedEventArgs e)
    {
      // Change callbacks run only when the value actually differs, so setting Origin to its
      // default -1 leaves this flag false.
      hasOrigin = true;
      // Parity picks the spacing: Origin 4 gives margins of 2 on both arrow and text, and Origin 3
      // gives 1.
      if(Origin % 2 == 0)
      {
      arrow.Margin = new Thickness(2);
      textBlock.Margin = new Thickness(2);
      }
      else
      {
      arrow.Margin = new Thickness(1);
      textBlock.Margin = new Thickness(1);
      }
      if(hasOrigin && hasLocalDestination)
      {
      Update();
      }
    }
    #endregion Origin
    #region LocalDestination
    public static DependencyProperty LocalDestinationProperty
      = DependencyProperty.Register
      (
        nameof(LocalDestination),
        typeof(int),
        typeof(MovementText),
        new PropertyMetadata
        (
          -1,
          (s, e) => ((MovementText)s).OnLocalDestinationChanged(e)
        )
      );
    public int LocalDestination
    {
      get { return (int)GetValue(LocalDestinationProperty); }
      set { SetValue(LocalDestinationProperty, value); }
    }
    private void OnLocalDestinationChanged(DependencyPropertyChangedEventArgs e)
    {
      // Whichever of Origin and LocalDestination changes second makes the first call to Update.
      hasLocalDestination = true;
      if(hasOrigin && hasLocalDestination)
      {
      Update();
      }
    }
    #endregion LocalDestination
    #region DriveOnLeft
    public static DependencyProperty DriveOnLeftProperty
      = DependencyProperty.Register
      (
        nameof(DriveOnLeft),
        typeof(bool),
        typeof(MovementText),
        null
      );
    public bool DriveOnLeft
    {
      get { return (bool)GetValue(DriveOnLeftProperty); }
      set { SetValue(DriveOnLeftProperty, value); }
    }
    #endregion DriveOnLeft
    #region OrientationOffset
    public static DependencyProperty OrientationOffsetProperty
      = DependencyProperty.Register
      (
        nameof(OrientationOffset),
        typeof(int),
        typeof(MovementText),
        new PropertyMetadata(
          (s, e) => ((MovementText)s).OnOrientationOffsetChanged(e))
      );
    public int OrientationOffset
    {
      get { return (int)GetValue(OrientationOffsetProperty); }
      set { SetValue(OrientationOffsetProperty, value); }
    }
    private void OnOrientationOffsetChanged(DependencyPropertyChangedEventArgs e)
    {
      // Runs without checking the flags, so with Origin still at -1 and an offset of 0, the arrow
      // is placed for direction 7.
      Update();
    }
    #endregion OrientationOffset
    #region Text
    public static DependencyProperty TextProperty
      = DependencyProperty.Register
      (
        nameof(Text),
        typeof(string),
        typeof(MovementText),
        null
      );
    public string Text
    {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }
    #endregion Text
    #region InvertText
    public static DependencyProperty InvertTextProperty
      = DependencyProperty.Register
      (
        nameof(InvertText),
        typeof(bool),
        typeof(MovementText),
        new PropertyMetadata((s, e) => ((MovementText)s).OnInvertTextChanged(e))
      );
    public bool InvertText
    {
      get { return (bool)GetValue(InvertTextProperty); }
      set { SetValue(InvertTextProperty, value); }
    }
    private void OnInvertTextChanged(DependencyPropertyChangedEventArgs e)
    {
      if(InvertText)
      {
      // A LayoutTransform, not a render transform, so the grid measures the upside-down text at
      // its rotated size.
      textBlock.LayoutTransform = new RotateTransform(180);
      }
      else
      {
      textBlock.LayoutTransform = null;
      }
    }
    #endregion InvertText
    #region FontSize
    public static DependencyProperty FontSizeProperty
      = DependencyProperty.Register
      (
        nameof(FontSize),
        typeof(double),
        typeof(MovementText),
        null
      );
    public double FontSize
    {
      get { return (double)GetValue(FontSizeProperty); }
      set { SetValue(FontSizeProperty, value); }
    }
    #endregion FontSize
    #region Foreground
    /// <summary>
    /// Grid has no Foreground of its own, so this property supplies the brush the text block binds
    /// to, black by default.
    /// </summary>
    public static DependencyProperty ForegroundProperty
      = DependencyProperty.Register
      (
        nameof(Foreground),
        typeof(Brush),
        typeof(MovementText),
        new PropertyMetadata(Brushes.Black)
      );
    public Brush Foreground
    {
      get { return (Brush)GetValue(ForegroundProperty); }
      set { SetValue(ForegroundProperty, value); }
    }
    #endregion Foreground
    #region Fill
    public static DependencyProperty FillProperty = DependencyProperty.Register
    (
      "Fill",
      typeof(Brush),
      typeof(MovementText),
      new PropertyMetadata(Brushes.Gray)
    );
    public Brush Fill
    {
      get { return (Brush)GetValue(FillProperty); }
      set { SetValue(FillProperty, value); }
    }
    #endregion Fill
    private void OnMovementChanged(DependencyPropertyChangedEventArgs e)
    {
      Update();
    }
    private void Update()
    {
      int row;
      int column;
      // Each placement also makes the control visible.
      Visibility = Visibility.Visible;
      // The C# remainder keeps the sign of the dividend, so a correction follows. For example,
      // Origin 1 with offset -3 gives -2, then 6. That puts the arrow in cell (2,1), right of the
      // text, with arrow orientation (6+4)%8 = 2.
      int orientation = (Origin + OrientationOffset) % 8;
      if(orientation < 0)
      {
      orientation += 8;
      }
      // Each direction gives a column and row offset from the centre. Direction 0 is straight up
      // (0,-1), and the numbers go round through left (2), down (4) and right (6). After
      // normalisation the default case cannot be reached, and it shares the branch for direction
      // 7.
      switch(orientation)
      {
      case 0:
        column = 0;
        row = -1;
        break;
      case 1:
        column = -1;
        row = -1;
        break;
      case 2:
        column = -1;
        row = 0;
        break;
      case 3:
        column = -1;
        row = 1;
        break;
      case 4:
        column = 0;
        row = 1;
        break;
      case 5:
        column = 1;
        row = 1;
        break;
      case 6:
        column = 1;
        row = 0;
        break;
      case 7:
      default:
        column = 1;
        row = -1;
        break;
      }
      // The Arrow's base points up, so four steps more turn the arrow in its cell towards the text.
      arrow.Orientation = (enumSILegOrientations)((orientation + 4) % 8);
      // The raw int is cast straight to the enum, so the default -1 passes through unchanged.
      arrow.LocalDestination = (enumSILocalTurns)LocalDestination;
      // Adding one turns the offsets -1 to 1 into grid indexes 0 to 2.
      SetColumn(arrow, column + 1);
      SetRow(arrow, row + 1);
    }
  }
}
