/*
 * Builds legend cells for the report's flow-document table and exposes the report's display
 * settings. A legend element is wrapped in a padded border, laid out inside a viewbox and rendered
 * to a bitmap at twice its display size. The bitmap goes into a centred paragraph that replaces
 * the cell's old content. The properties wrap dependency-property values, apart from one plain
 * field, and the title is built from the first route of the network.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignODPathDemandDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignODPathDemandDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Shows a coloured rectangle styled by a fixed resource key and filled by the brush under
        /// brushResKey; if a lookup finds nothing, the as-casts leave Style or Fill null.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();
            var rect = new Rectangle();
            rect.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            rect.Fill = TryFindResource(brushResKey) as Brush;
            PopulateLegendCell(cell, rect);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // Clears the cell again, because this method can also be called directly with any
            // element.
            cell.Blocks.Clear();
            var border = new Border();
            // The border is 2 units larger than the element to hold the 1-unit padding on each
            // side, so a 10×6 element gives a 12×8 border.
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);
            border.Background = Brushes.Transparent;
            border.Child = element;

            // Get image for border from border and add image to cell
            var para =
                new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2d, border.Height * 2d)))
                {
                    // The image is shown at border size (12×8) but rendered at double size
                    // (24×16), so the bitmap has twice the pixel density; copy limits keep copies
                    // at the display size.
                    BaselineAlignment = BaselineAlignment.Center,
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height
                })
                {
                    TextAlignment = TextAlignment.Center
                };
            para.Inlines.Add(new Run(""));
            cell.Blocks.Add(para);
        }

        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            int width = (int)Math.Ceiling(imageSourceSize.Width);
            int height = (int)Math.Ceiling(imageSourceSize.Height);

            // The element becomes the viewbox's child, so under WPF's one-parent rule it must not
            // already have a parent.
            var viewbox = new Viewbox
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };

            // Refresh the viewbox for its new size
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            // Measure and Arrange give the detached element a layout size before it is rendered,
            // since it is not in any visual tree that would lay it out.
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            // Convert the viewbox to a RenderTargetBitmap for image generation
            RenderTargetBitmap rtb = element.GetRenderTargetBitmap(imageSourceSize);

            // Create Image object
            Image img = new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = rtb
            };
            return img;
        }

        /// <summary>
        /// This wrapper and the three after it store values through GetValue/SetValue, so bindings
        /// and styles can set them.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get
            {
                return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            }

            set
            {
                SetValue(MovementDisplayInfoProperty, value);
            }
        }

        public int MCClass
        {
            get
            {
                return (int)GetValue(MCClassProperty);
            }

            set
            {
                SetValue(MCClassProperty, value);
            }
        }

        public bool ShowArrivalValues
        {
            get
            {
                return (bool)GetValue(ShowArrivalValuesProperty);
            }

            set
            {
                SetValue(ShowArrivalValuesProperty, value);
            }
        }

        public bool ShowInputValues
        {
            get
            {
                return (bool)GetValue(ShowInputValuesProperty);
            }

            set
            {
                SetValue(ShowInputValuesProperty, value);
            }
        }

        /// <summary>
        /// Backed by a plain field, not a dependency property, so it raises no change notification
        /// and cannot be a binding target.
        /// </summary>
        public bool IsMovementDisplay
        {
            get
            {
                return this.isMovementDisplay;
            }

            set
            {
                this.isMovementDisplay = value;
            }
        }

        public string ReportTitle
        {
            get
            {
                // A title is built only when both the display info and the network are set; it
                // uses the summary option of the network's first route.
                if (MovementDisplayInfo != null && Network != null)
                {
                    return MovementDisplayHelper.GetRouteDisplayTitle(Network.Routes.FirstOrDefault().RouteSummaryOption, MovementDisplayInfo, false);
                }
                return string.Empty;
            }
        }

        public string ReportSubtitle
        {
            get
            {
                // The subtitle is always empty.
                return string.Empty;
            }
        }
    }
}
