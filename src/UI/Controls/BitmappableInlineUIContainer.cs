using System.Windows;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// InlineUIContainer with ability to hold a Bitmap
/// </summary>
[TypeConverter(typeof(BitmappableBlockUIContainerTypeConverter))]
[ValueSerializer(typeof(BitmappableBlockUIContainerValueSerializer))]
public class BitmappableInlineUIContainer : InlineUIContainer, IBitmappableUIContainer
{
    /// <summary>
    /// DependencyProperty as the backing store for IsContentAsBitmap
    /// </summary>
    public static readonly DependencyProperty IsContentAsBitmapProperty = DependencyProperty.Register(
        nameof(IsContentAsBitmap), typeof(bool), typeof(BitmappableInlineUIContainer),
        new UIPropertyMetadata(false, IsContentAsBitmapPropertyChanged));

    /// <summary>
    /// DependencyProperty as the backing store for ContentVisual
    /// </summary>
    public static readonly DependencyProperty ContentVisualProperty = DependencyProperty.Register(
        nameof(ContentVisual), typeof(FrameworkElement), typeof(BitmappableInlineUIContainer),
        new UIPropertyMetadata(null, ContentVisualPropertyChanged));

    /// <summary>
    /// DependencyProperty as the backing store for ContentBitmap
    /// </summary>
    public static readonly DependencyProperty ContentBitmapProperty = DependencyProperty.Register(
        nameof(ContentBitmap), typeof(Image), typeof(BitmappableInlineUIContainer),
        new UIPropertyMetadata(null));

    /// <summary>
    /// DependencyProperties as the backing stores for the SourceImage control properties used to control the way the copy of 
    /// ContentVisual is scaled when rendered as an image
    /// </summary>
    public static DependencyProperty PreferredCopyMaxWidthProperty = DependencyProperty.Register("PreferredCopyMaxWidth",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnPreferredCopyMaxWidthChanged(e)));
    /// <summary>
    /// These double properties have no explicit default, so they start at 0.0, which the capture
    /// logic treats as "not set".
    /// </summary>
    public static DependencyProperty PreferredCopyMaxHeightProperty = DependencyProperty.Register("PreferredCopyMaxHeight",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnPreferredCopyMaxHeightChanged(e)));
    public static DependencyProperty PreferredCopySourceWidthProperty = DependencyProperty.Register("PreferredCopySourceWidth",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnPreferredCopySourceWidthChanged(e)));
    public static DependencyProperty PreferredCopySourceHeightProperty = DependencyProperty.Register("PreferredCopySourceHeight",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnPreferredCopySourceHeightChanged(e)));
    public static DependencyProperty PreferredCopyWidthProperty = DependencyProperty.Register("PreferredCopyWidth",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnPreferredCopyWidthChanged(e)));
    public static DependencyProperty PreferredCopyHeightProperty = DependencyProperty.Register("PreferredCopyHeight",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnPreferredCopyHeightChanged(e)));

    /// <summary>
    /// DependencyProperties as the backing stores for TempCopyWidth and TempCopyHeight
    /// </summary>
    public static DependencyProperty TempCopyWidthProperty = DependencyProperty.Register("TempCopyWidth",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnTempCopyWidthChanged(e)));
    public static DependencyProperty TempCopyHeightProperty = DependencyProperty.Register("TempCopyHeight",
        typeof(double), typeof(BitmappableInlineUIContainer), new PropertyMetadata((s, e) => ((BitmappableInlineUIContainer)s).OnTempCopyHeightChanged(e)));

    /// <summary>
    /// Handles change to IsContentAsBitmap dependency property
    /// </summary>
    static void IsContentAsBitmapPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as BitmappableInlineUIContainer).IsContentAsBitmapPropertyChanged(args);

    /// <summary>
    /// Handles change to ContentVisual dependency property
    /// </summary>
    static void ContentVisualPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as BitmappableInlineUIContainer).ContentVisualPropertyChanged(args);

    /// <summary>
    /// Constructor
    /// </summary>
    public BitmappableInlineUIContainer()
    {
        // The white background sits behind the hosted content in the text flow.
        Background = Brushes.White;
        // Every instance starts with its own Image, so ContentBitmap is non-null unless it is
        // replaced by a caller.
        SetValue(ContentBitmapProperty, new Image());
        // Uniform stretch keeps the snapshot's aspect ratio even when the Width and Height set
        // from the copy properties disagree with it.
        ContentBitmap.Stretch = Stretch.Uniform;
    }

    /// <summary>
    /// Constructor, calls default constructor
    /// </summary>
    /// <param name="contentVisual"></param>
    public BitmappableInlineUIContainer(FrameworkElement contentVisual) : this()
    {
        // A Viewbox has no Background of its own. Wrapping it in a white Border gives it a filled
        // background when it is shown or captured.
        if (contentVisual is Viewbox)
        {
            var innerUI = new Border();
            innerUI.Child = contentVisual;
            innerUI.Background = Brushes.White;
            // ContentVisual then holds the Border, not the Viewbox that was passed in.
            ContentVisual = innerUI;
        }
        else
        {
            ContentVisual = contentVisual;
        }
    }

    #region Properties

    /// <summary>
    /// Indicates if the content should be displayed as an image or as its UI element
    /// </summary>
    public bool IsContentAsBitmap
    {
        get => (bool)GetValue(IsContentAsBitmapProperty);
        set => SetValue(IsContentAsBitmapProperty, value);
    }

    /// <summary>
    /// Gets or sets the visual content of the container
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FrameworkElement ContentVisual
    {
        get => (FrameworkElement)GetValue(ContentVisualProperty);
        set => SetValue(ContentVisualProperty, value);
    }

    /// <summary>
    /// Gets or sets the bitmap content of the container
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Image ContentBitmap
    {
        get => (Image)GetValue(ContentBitmapProperty);
        set => SetValue(ContentBitmapProperty, value);
    }

    #region Properties that pass on the way ContentBitmap is scaled

    /// <summary>
    /// A value of 0 or less leaves the Image's MaxWidth to follow ContentVisual.MaxWidth.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    /// <summary>
    /// Gets or sets the PreferredCopyMaxWidth, 0 if not set
    /// </summary>
    public double PreferredCopyMaxWidth
    {
        get => (double)GetValue(PreferredCopyMaxWidthProperty);
        set => SetValue(PreferredCopyMaxWidthProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    /// <summary>
    /// Gets or sets the PreferredCopyMaxHeight, 0 if not set
    /// </summary>
    public double PreferredCopyMaxHeight
    {
        get => (double)GetValue(PreferredCopyMaxHeightProperty);
        set => SetValue(PreferredCopyMaxHeightProperty, value);
    }

    /// <summary>
    /// This only matters when it is greater than 1. Set alone, it derives the height from the
    /// visual's aspect ratio.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    /// <summary>
    /// Gets or sets the source width of a copy of the bitmap, 0 if not set
    /// </summary>
    public double PreferredCopySourceWidth
    {
        get => (double)GetValue(PreferredCopySourceWidthProperty);
        set => SetValue(PreferredCopySourceWidthProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    /// <summary>
    /// Gets or sets the source height of a copy of the bitmap, 0 if not set
    /// </summary>
    public double PreferredCopySourceHeight
    {
        get => (double)GetValue(PreferredCopySourceHeightProperty);
        set => SetValue(PreferredCopySourceHeightProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    /// <summary>
    /// Gets or sets the width of a copy of the bitmap, 0 if not set
    /// </summary>
    public double PreferredCopyWidth
    {
        get => (double)GetValue(PreferredCopyWidthProperty);
        set => SetValue(PreferredCopyWidthProperty, value);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    /// <summary>
    /// Gets or sets the height of a copy of the bitmap, 0 if not set
    /// </summary>
    public double PreferredCopyHeight
    {
        get => (double)GetValue(PreferredCopyHeightProperty);
        set => SetValue(PreferredCopyHeightProperty, value);
    }

    #endregion

    /// <summary>
    /// Gets or sets the Width given to ContentBitmap in preference to PreferredCopyWidth, 0 if not set
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double TempCopyWidth
    {
        // Any value greater than 0 overrides PreferredCopyWidth at the next capture. Setting it
        // has no effect until CaptureBitmap runs again.
        get => (double)GetValue(TempCopyWidthProperty);
        set => SetValue(TempCopyWidthProperty, value);
    }

    /// <summary>
    /// Gets or sets the Height given to ContentBitmap in preference to PreferredCopyHeight, 0 if not set
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public double TempCopyHeight
    {
        // Any value greater than 0 overrides PreferredCopyHeight at the next capture.
        get => (double)GetValue(TempCopyHeightProperty);
        set => SetValue(TempCopyHeightProperty, value);
    }

    #endregion

    #region Protected virtual methods for dependency property changes

    protected virtual void IsContentAsBitmapPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // Leaving bitmap mode releases the snapshot. Entering it always takes a fresh one.
        if (IsContentAsBitmap)
            CaptureBitmap();
        else
            DisposeBitmap();

        // The bitmap is captured or released before Child is swapped, so the Image never becomes
        // the child with an outdated Source.
        Child = IsContentAsBitmap
            ? ContentBitmap
            : ContentVisual;
    }

    void DisposeBitmap()
    {
        // A RenderTargetBitmap is cleared before being dropped. A Source of any other type is only
        // detached.
        if (ContentBitmap.Source is RenderTargetBitmap RTB)
        {
            if (RTB is not null && !RTB.IsFrozen)
                RTB.Clear();
        }

        // Detaching the Source leaves the Image itself reusable for the next capture.
        ContentBitmap.Source = null;
    }

    protected virtual void ContentVisualPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // A new visual set while in bitmap mode is captured at once, so the shown picture matches
        // the new content. In live mode the new visual simply becomes the child.
        if (IsContentAsBitmap)
            CaptureBitmap();

        Child = IsContentAsBitmap
            ? ContentBitmap
            : ContentVisual;
    }

    #endregion

    /// <summary>
    /// Creates a Bitmap of the ContentVisual UI element if it has been set and assigns it as the Source of ContentBitmap,
    /// then applies the preferred size constraints to ContentBitmap
    /// </summary>
    /// <returns>The ContentBitmap</returns>
    public Image CaptureBitmap()
    {
        if (ContentVisual is not null)
        {
            // Determine Source size
            Size SourceSize;

            // Source dimensions of 1 or less count as unset. If both are set they are used as
            // given and the aspect ratio is not enforced. If only one is set, the other is derived
            // from ContentVisual's actual size so the capture keeps its proportions.
            if (PreferredCopySourceWidth > 1.0 && PreferredCopySourceHeight > 1.0)
            {
                SourceSize = new(PreferredCopySourceWidth, PreferredCopySourceHeight);
            }
            else if (PreferredCopySourceHeight > 1.0 && ContentVisual.ActualHeight > 0.0) // && PreferredCopySourceWidth <= 1.0
            {
                // Ensure aspect ratio for captured Bitmap is same as for ContentVisual
                double CorrectWidth = PreferredCopySourceHeight / ContentVisual.ActualHeight * ContentVisual.ActualWidth;
                // For example, with an ActualWidth of 200, an ActualHeight of 100 and a
                // PreferredCopySourceHeight of 300, the width becomes 300 / 100 * 200 = 600.
                SourceSize = new(CorrectWidth, PreferredCopySourceHeight);
            }
            else if (PreferredCopySourceWidth > 1.0 && PreferredCopySourceHeight <= 1.0 && ContentVisual.ActualWidth > 0.0)
            {
                // Ensure aspect ratio for captured Bitmap is same as for ContentVisual
                double CorrectHeight = PreferredCopySourceWidth / ContentVisual.ActualWidth * ContentVisual.ActualHeight;
                // For example, with an ActualWidth of 200, an ActualHeight of 100 and a
                // PreferredCopySourceWidth of 50, the height becomes 50 / 200 * 100 = 25.
                SourceSize = new(PreferredCopySourceWidth, CorrectHeight);
            }
            else
            {
                // Size.Empty marks "no preferred source size", which selects the plain capture
                // below.
                SourceSize = Size.Empty;
            }

            // Create Bitmap from this element's UI where if the extra properties are not set or set to 0 it renders a full resolution Bitmap of UI
            if (SourceSize == Size.Empty)
            {
                // With no preferred source size, the visual is rendered at its current size
                // without being resized.
                ContentBitmap.Source = ContentVisual.GetRenderTargetBitmap();
            }
            else
            {
                // Create a temp copy of the ContentVisual's original Width and Height
                double OriginalWidth = ContentVisual.Width;
                // The originals are kept so the visual's layout is unchanged after the capture. A
                // value of NaN (Auto) is saved and restored the same way.
                double OriginalHeight = ContentVisual.Height;
              
                // Assign the required new size to the ContentVisual
                ContentVisual.Width = SourceSize.Width;
                // The visual is resized before rendering so that it lays out at the requested
                // source size rather than simply being scaled.
                ContentVisual.Height = SourceSize.Height;

                // Capture the Bitmap of specified size from the UI element
                var Bitmap = ContentVisual.GetRenderTargetBitmap(Brushes.White, SourceSize);
                // Freezing makes the bitmap immutable, so it can be shared and needs no change
                // tracking while it is shown as the Source.
                Bitmap.Freeze();
                ContentBitmap.Source = Bitmap;

                // Restore the ContentVisual's original Width and Height
                ContentVisual.Width = OriginalWidth;
                // The restore must come after the capture. Restoring earlier would render the
                // visual at its original size instead of SourceSize.
                ContentVisual.Height = OriginalHeight;
            }
        }

        // The display constraints are applied even when there is no ContentVisual, so the Image's
        // size still follows the properties below.
        if (ContentBitmap is not null)
        {
            // Bitmap container (Image) enforces same size constraints as its Source if they are set
            if (PreferredCopyMaxHeight > 0.0)
                ContentBitmap.MaxHeight = PreferredCopyMaxHeight;
            else
                ContentBitmap.MaxHeight = ContentVisual?.MaxHeight ?? double.PositiveInfinity;

            // TempCopyHeight wins over PreferredCopyHeight. With neither set, NaN leaves the Image
            // height on Auto, so it sizes from its Source within MaxHeight.
            if (TempCopyHeight > 0.0)
                ContentBitmap.Height = TempCopyHeight;
            else if (PreferredCopyHeight > 0.0)
                ContentBitmap.Height = PreferredCopyHeight;
            else
                ContentBitmap.Height = double.NaN;

            // With no PreferredCopyMaxWidth, the Image inherits the visual's MaxWidth. With no
            // visual it is unbounded.
            if (PreferredCopyMaxWidth > 0.0)
                ContentBitmap.MaxWidth = PreferredCopyMaxWidth;
            else
                ContentBitmap.MaxWidth = ContentVisual?.MaxWidth ?? double.PositiveInfinity;

            // Same precedence as for height: TempCopyWidth, then PreferredCopyWidth, then Auto.
            if (TempCopyWidth > 0.0)
                ContentBitmap.Width = TempCopyWidth;
            else if (PreferredCopyWidth > 0.0)
                ContentBitmap.Width = PreferredCopyWidth;
            else
                ContentBitmap.Width = double.NaN;
        }

        return ContentBitmap;
    }

    #region DependencyProperty change event handlers

    private void OnPreferredCopyMaxWidthChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnPreferredCopyMaxHeightChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnPreferredCopySourceWidthChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnPreferredCopySourceHeightChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnPreferredCopyWidthChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnPreferredCopyHeightChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnTempCopyWidthChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private void OnTempCopyHeightChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    #endregion
}
