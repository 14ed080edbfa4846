/*
 * Describes a container that holds its content both as a live FrameworkElement and as an Image,
 * with a flag for showing content as a bitmap, width and height settings for copies, and a method
 * that captures an Image.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    interface IBitmappableUIContainer
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        Image ContentBitmap { get; set; }
        /// <summary>
        /// Each attribute applies to the member after it despite the blank lines, so ContentVisual
        /// is hidden from designer serialization while the copy sizes below are marked visible.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        FrameworkElement ContentVisual { get; set; }
        /// <summary>
        /// IsContentAsBitmap carries no attribute, so default designer serialization applies to it.
        /// </summary>
        bool IsContentAsBitmap { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double PreferredCopyMaxWidth { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double PreferredCopyMaxHeight { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double PreferredCopySourceWidth { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double PreferredCopySourceHeight { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double PreferredCopyWidth { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]


        double PreferredCopyHeight { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double TempCopyWidth { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]

        double TempCopyHeight { get; set; }

        Image CaptureBitmap();
    }

}
