/*
 * Exposes report settings for the WPF site display document as properties, and builds two pieces
 * of its content. Most properties read and write through GetValue/SetValue, so bindings can follow
 * them; IsMovementDisplay is backed by a plain field instead. GenerateLegendImage lays an element
 * out in a Viewbox and returns an Image that shows a bitmap rendered from it.
 * generateReportDescription appends footnote text to a paragraph from the most recent output set's
 * message flags.
 */
#nullable disable

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Flow document for the simple display of a site
    /// </summary>
    public partial class SiteSimpleDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
        #region properties

        /// <summary>
        /// Movement class property to bind to the UI control
        /// </summary>
        public Int32 MCClass
        {
            get
            {
                return (Int32)GetValue(MCClassProperty);
            }
            set
            {
                SetValue(MCClassProperty, value);
            }
        }

        /// <summary>
        /// Prepared list of movement display info for UI binding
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

        /// <summary>
        /// Arrival values property
        /// </summary>
        public Boolean ShowArrivalValues
        {
            get
            {
                return (Boolean)GetValue(ShowArrivalValuesProperty);
            }
            set
            {
                SetValue(ShowArrivalValuesProperty, value);
            }
        }

        /// <summary>
        /// Input values property
        /// </summary>
        public Boolean ShowInputValues
        {
            get
            {
                return (Boolean)GetValue(ShowInputValuesProperty);
            }
            set
            {
                SetValue(ShowInputValuesProperty, value);
            }
        }

        /// <summary>
        /// Is_movement display flag
        /// </summary>
        public bool IsMovementDisplay
        {
            // Unlike the properties above, this setter only stores the field, so bindings get no
            // change notification when it changes.
            get { return isMovementDisplay; }
            set { isMovementDisplay = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// The image's display size and its bitmap's pixel size are independent, so a legend can be
        /// rendered at high resolution and shown smaller.
        /// </summary>
        private System.Windows.Controls.Image GenerateLegendImage(FrameworkElement element,
            Size imageSize, Size imageSourceSize)
        {
            // The element is laid out inside a viewbox of its own size, then rendered
            // to a bitmap of the requested source size and shown at the requested image size.

            Int32 imageSizeWidth = (Int32)(imageSize.Width);
            Int32 imageSizeHeight = (Int32)(imageSize.Height);
            Int32 imageSourceWidth = (Int32)(Math.Ceiling(imageSourceSize.Width));
            Int32 imageSourceHeight = (Int32)(Math.Ceiling(imageSourceSize.Height));
            // Setting Child makes the Viewbox the element's parent, so the element must not
            // already have a parent in another tree.
            Viewbox viewBox = new Viewbox() { Width = element.Width, Height = element.Height, Child = element };
            // The element is not in a visible window, so Measure, Arrange and UpdateLayout force
            // the layout pass it needs before it can be rendered with a real size.
            viewBox.Measure(new Size(viewBox.Width, viewBox.Height));
            viewBox.Arrange(new Rect(0, 0, viewBox.Width, viewBox.Height));
            viewBox.UpdateLayout();

            // Uniform stretch keeps the aspect ratio, so a 200x100 source shown in a 50x50 image
            // displays as 50x25.
            return new System.Windows.Controls.Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = System.Windows.Media.Stretch.Uniform,

                Source = GDIFrameworkElementExtensions.GetRenderTargetBitmap(element, imageSourceSize),

                SnapsToDevicePixels = true
            };
        }

        private void generateReportDescription(System.Windows.Documents.Paragraph parag)
        {
            // TryFindResource returns null when the key is missing, and the as cast also gives
            // null when the resource is not a string.
            String footnoteMsgAWSC = TryFindResource("diagnosticMsgAWSCFootnotes") as String;
            String footnoteMsgUnsettled = TryFindResource("diagnosticMsgUnsettledResultFootnotes") as String;

            // Site.Outputset_Mostrecent must be non-null here, since its flags are read without a
            // check.
            if (Site.Outputset_Mostrecent.HasSIDRUNAWSCMsg)
            {
                // A line break is added only after existing content, so there is no leading blank
                // line. With both flags set on an empty paragraph, the result is the AWSC text, a
                // break, then the unsettled text.
                if (parag.Inlines.Count > 0)
                {
                    parag.Inlines.Add(new LineBreak());
                }
                parag.Inlines.Add(new Run(footnoteMsgAWSC));
            }

            // Unsettled results
            if (Site.Outputset_Mostrecent.HasSIDRUNUnsettledMsg)
            {
                if (parag.Inlines.Count > 0)
                {
                    parag.Inlines.Add(new LineBreak());
                }
                parag.Inlines.Add(new Run(footnoteMsgUnsettled));
            }
        }

        #endregion

    }
}
