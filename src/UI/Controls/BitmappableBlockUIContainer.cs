/*
 * Hosts a WPF element inside a flow-document block and can show either the live element or a
 * bitmap snapshot of it. Setting IsContentAsBitmap to true renders ContentVisual into
 * ContentBitmap through CaptureBitmap, then swaps the block's Child to the image. Setting it to
 * false swaps the Child back to the live element. The copy-size dependency properties are read
 * only during capture: source sizes pick the render resolution, and the width, height and max
 * values pick the displayed size. All of the copy-size values default to zero, which means unset.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
  /// <summary>
  /// Block container whose Child switches between the live visual and its snapshot image. The
  /// attributes attach a type converter and a XAML value serializer for this type.
  /// </summary>
  [TypeConverter(typeof(BitmappableBlockUIContainerTypeConverter))]
  [System.Windows.Markup.ValueSerializer(typeof(BitmappableBlockUIContainerValueSerializer))]
  public class BitmappableBlockUIContainer : BlockUIContainer, IBitmappableUIContainer
  {
    // Dependency properties
    public static readonly DependencyProperty IsContentAsBitmapProperty, ContentVisualProperty, ContentBitmapProperty;
    public static DependencyProperty PreferredCopyMaxWidthProperty, PreferredCopyMaxHeightProperty, PreferredCopySourceWidthProperty, PreferredCopySourceHeightProperty, PreferredCopyWidthProperty, PreferredCopyHeightProperty, TempCopyWidthProperty, TempCopyHeightProperty;


    // Event handlers
    private static void IsContentAsBitmapPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as BitmappableBlockUIContainer).IsContentAsBitmapPropertyChanged(args);
    private static void ContentVisualPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as BitmappableBlockUIContainer).ContentVisualPropertyChanged(args);
    private void OnPreferredCopyMaxWidthChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnPreferredCopyMaxHeightChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnPreferredCopySourceWidthChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnPreferredCopySourceHeightChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnPreferredCopyWidthChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnPreferredCopyHeightChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnTempCopyWidthChanged(DependencyPropertyChangedEventArgs e) { }
    private void OnTempCopyHeightChanged(DependencyPropertyChangedEventArgs e) { }


    // Constructors
    static BitmappableBlockUIContainer()
    {
      // Defaults to false, so a new block shows the live visual until bitmap mode is switched on.
      IsContentAsBitmapProperty = DependencyProperty.Register("IsContentAsBitmap", typeof(bool), typeof(BitmappableBlockUIContainer), new UIPropertyMetadata(false, IsContentAsBitmapPropertyChanged));
      ContentVisualProperty = DependencyProperty.Register("ContentVisual", typeof(FrameworkElement), typeof(BitmappableBlockUIContainer), new UIPropertyMetadata(null, ContentVisualPropertyChanged));
      // Has no change callback, so assigning a different Image does not update Child until the
      // next visual or mode change.
      ContentBitmapProperty = DependencyProperty.Register("ContentBitmap", typeof(Image), typeof(BitmappableBlockUIContainer), new UIPropertyMetadata(null));
      // No default value is given, so these double properties start at 0.0. CaptureBitmap reads
      // zero as not set.
      PreferredCopyMaxWidthProperty = DependencyProperty.Register("PreferredCopyMaxWidth", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnPreferredCopyMaxWidthChanged(e)));
      PreferredCopyMaxHeightProperty = DependencyProperty.Register("PreferredCopyMaxHeight", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnPreferredCopyMaxHeightChanged(e)));
      PreferredCopySourceWidthProperty = DependencyProperty.Register("PreferredCopySourceWidth", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnPreferredCopySourceWidthChanged(e)));
      PreferredCopySourceHeightProperty = DependencyProperty.Register("PreferredCopySourceHeight", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnPreferredCopySourceHeightChanged(e)));
      PreferredCopyWidthProperty = DependencyProperty.Register("PreferredCopyWidth", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnPreferredCopyWidthChanged(e)));
      PreferredCopyHeightProperty = DependencyProperty.Register("PreferredCopyHeight", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnPreferredCopyHeightChanged(e)));
      TempCopyWidthProperty = DependencyProperty.Register("TempCopyWidth", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnTempCopyWidthChanged(e)));
      TempCopyHeightProperty = DependencyProperty.Register("TempCopyHeight", typeof(double), typeof(BitmappableBlockUIContainer), new PropertyMetadata((s, e) => (s as BitmappableBlockUIContainer).OnTempCopyHeightChanged(e)));
    }

    // Constructors
    public BitmappableBlockUIContainer() : base()
    {
      TextAlignment = TextAlignment.Left;
      Background = Brushes.White;
      // Each instance gets its own Image here. A shared default in the metadata would put one
      // element under several parents.
      SetValue(ContentBitmapProperty, new Image());
      // Uniform stretch keeps the snapshot's aspect ratio when Width, Height or the max values are
      // forced smaller than the source.
      ContentBitmap.Stretch = Stretch.Uniform;
      ContentBitmap.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
    }
    public BitmappableBlockUIContainer(FrameworkElement contentVisual) : this()
    {
      // A Viewbox is wrapped in a white Border, so the Border, not the Viewbox itself, becomes
      // ContentVisual and is the element rendered into the bitmap.
      if( contentVisual is Viewbox)
      {
        Border b = new Border
        {
          Child = contentVisual,
          Background = Brushes.White
        };
        ContentVisual = b;
      }
      else
      {
        ContentVisual = contentVisual;
      }
    }

    // Properties
    public bool IsContentAsBitmap { get => (bool)GetValue(IsContentAsBitmapProperty); set => SetValue(IsContentAsBitmapProperty, value); }

    /// <summary>
    /// The live visual is hidden from designer serialization, while the snapshot and size settings
    /// stay visible.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FrameworkElement ContentVisual { get => (FrameworkElement)GetValue(ContentVisualProperty); set => SetValue(ContentVisualProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Image ContentBitmap { get => (Image)GetValue(ContentBitmapProperty); set => SetValue(ContentBitmapProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double PreferredCopyMaxWidth { get => (double)GetValue(PreferredCopyMaxWidthProperty); set => SetValue(PreferredCopyMaxWidthProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double PreferredCopyMaxHeight { get => (double)GetValue(PreferredCopyMaxHeightProperty); set => SetValue(PreferredCopyMaxHeightProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double PreferredCopySourceWidth { get => (double)GetValue(PreferredCopySourceWidthProperty); set => SetValue(PreferredCopySourceWidthProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double PreferredCopySourceHeight { get => (double)GetValue(PreferredCopySourceHeightProperty); set => SetValue(PreferredCopySourceHeightProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double PreferredCopyWidth { get => (double)GetValue(PreferredCopyWidthProperty); set => SetValue(PreferredCopyWidthProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double PreferredCopyHeight { get => (double)GetValue(PreferredCopyHeightProperty); set => SetValue(PreferredCopyHeightProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double TempCopyWidth { get => (double)GetValue(TempCopyWidthProperty); set => SetValue(TempCopyWidthProperty, value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double TempCopyHeight { get => (double)GetValue(TempCopyHeightProperty); set => SetValue(TempCopyHeightProperty, value); }


    // Methods
    protected virtual void IsContentAsBitmapPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // The capture runs before Child is reassigned, so the image already has a source when it is
      // shown. Switching back to false keeps the old snapshot in ContentBitmap.
      if( IsContentAsBitmap ) { CaptureBitmap(); }
      Child = IsContentAsBitmap ? ContentBitmap : (UIElement)ContentVisual;
    }

    /// <summary>
    /// Clears the pixels when the source is a RenderTargetBitmap, then detaches the source so the
    /// image shows nothing.
    /// </summary>
    private void DisposeBitmap()
    {
      if( ( ContentBitmap.Source as RenderTargetBitmap) != null )
      {
        (ContentBitmap.Source as RenderTargetBitmap).Clear();
      }
      ContentBitmap.Source = null;
    }
    protected virtual void ContentVisualPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Only re-picks Child. In bitmap mode a new visual is not re-captured, and the old snapshot
      // stays on screen until IsContentAsBitmap is set again.
      Child = IsContentAsBitmap ? ContentBitmap : (UIElement)ContentVisual;
    }

    public Image CaptureBitmap()
    {
      Size bitmapSourceSize = Size.Empty;

      // Take a snapshot of ContentVisual
      if( ContentVisual != null )
      {
        // Values above 1 count as a requested render size, so the defaults of 0 (and 1) fall
        // through to the plain render call. When only one side is given, the other side is scaled
        // from the visual's actual size. For example, a source width of 400 on a 200×100 element
        // gives a ratio of 2 and a 400×200 render.
        if( PreferredCopySourceWidth > 1 || PreferredCopySourceHeight > 1 )
        {
          if( PreferredCopySourceWidth > 1 && PreferredCopySourceHeight > 1 )
          {
            bitmapSourceSize = new Size(PreferredCopySourceWidth, PreferredCopySourceHeight);
          }
          else if( PreferredCopySourceWidth > 1 )
          {
            var ratio = PreferredCopySourceWidth / ContentVisual.ActualWidth;
            var vh = ratio * ContentVisual.ActualHeight;
            bitmapSourceSize = new Size(PreferredCopySourceWidth, vh);
          }
          else
          {
            var ratio = PreferredCopySourceHeight / ContentVisual.ActualHeight;
            var vw = ratio * ContentVisual.ActualWidth;
            bitmapSourceSize = new Size(vw, PreferredCopySourceHeight);
          }

          var contentBitmap = ContentVisual.GetRenderTargetBitmap(Brushes.White, bitmapSourceSize);
          // Freezing makes the bitmap immutable before it is handed to the Image.
          contentBitmap.Freeze();

          // Use bitmap
          ContentBitmap.Source = contentBitmap;
        }
        else
        {
          // No size is requested, so the render uses whatever default the GetRenderTargetBitmap
          // helper applies, with no explicit background or size.
          ContentBitmap.Source = ContentVisual.GetRenderTargetBitmap();
        }
      }

      if( ContentBitmap != null )
      {
        // Get geometry specification from dependency properties from ContentVisual/ContentBitmap
        ContentBitmap.MaxWidth = PreferredCopyMaxWidth > 0 ? PreferredCopyMaxWidth : ContentVisual != null ? ContentVisual.MaxWidth : double.PositiveInfinity;
        ContentBitmap.MaxHeight = PreferredCopyMaxHeight > 0 ? PreferredCopyMaxHeight : ContentVisual != null ? ContentVisual.MaxHeight : double.PositiveInfinity;
        // The displayed size takes the first positive value from TempCopy, then PreferredCopy,
        // then the source's own size. NaN leaves the image auto-sized. For example, TempCopyWidth
        // 0, PreferredCopyWidth 300 and a 400-wide source give a width of 300, which Uniform
        // stretch then scales to fit.
        ContentBitmap.Width = TempCopyWidth > 0 ? TempCopyWidth : PreferredCopyWidth > 0 ? PreferredCopyWidth : ContentBitmap.Source != null ? ContentBitmap.Source.Width : double.NaN;
        ContentBitmap.Height = TempCopyHeight > 0 ? TempCopyHeight : PreferredCopyHeight > 0 ? PreferredCopyHeight : ContentBitmap.Source != null ? ContentBitmap.Source.Height : double.NaN;
      }

      // Return ContentBitmap to keep simple definition in markup
      return ContentBitmap;
    }
  }
}
