/*
 * Part of a route output flow document: it registers four dependency properties for the movement
 * display data, a class number and two display flags, builds the report title and subtitle from
 * the route and the movement display data, and renders a framework element into a sized image for
 * a legend. The title and subtitle fall back to an empty string whenever an input they need is
 * null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignRouteDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignRouteDisplayFlowDoc : BaseRouteOutputFlowDocument
    {

        #region Constructor

        /// <summary>
        /// Runs once before the type is first used, so every property field is set before any
        /// instance reads it; with no metadata given, the defaults are null, 0 and false.
        /// </summary>
        static AssignRouteDisplayFlowDoc()
        {
            MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(AssignRouteDisplayFlowDoc));
            MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignRouteDisplayFlowDoc));
            ShowArrivalValuesProperty = DependencyProperty.Register("ShowArrivalValues", typeof(bool), typeof(AssignRouteDisplayFlowDoc));
            ShowInputValuesProperty = DependencyProperty.Register("ShowInputValues", typeof(bool), typeof(AssignRouteDisplayFlowDoc));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property for display movement message.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }
        /// <summary>
        /// Reads unbox the stored value to int, which is 0 until it is set.
        /// </summary>
        public int MCClass
        {
            get => (int)GetValue(MCClassProperty);
            set => SetValue(MCClassProperty, value);
        }
        public bool ShowArrivalValues
        {
            get => (bool)GetValue(ShowArrivalValuesProperty);
            set => SetValue(ShowArrivalValuesProperty, value);
        }
        public bool ShowInputValues
        {
            get => (bool)GetValue(ShowInputValuesProperty);
            set => SetValue(ShowInputValuesProperty, value);
        }

        #region variables

        /// <summary>
        /// Wraps a plain field rather than a dependency property, so bindings get no change
        /// notification from it.
        /// </summary>
        public bool IsMovementDisplay
        {
            get => isMovementDisplay;
            set => isMovementDisplay = value;
        }


        #endregion
        public string ReportTitle
        {
            get
            {
                // Both the route and the movement display data are needed; if either is missing
                // the title is empty.
                if (Route != null && MovementDisplayInfo != null)
                {
                    return MovementDisplayHelper.GetRouteDisplayTitle(Route.RouteSummaryOption, MovementDisplayInfo, false);
                }
                return string.Empty;
            }
        }
        public string ReportSubtitle
        {
            get
            {
                // Unlike the title, this also needs the route's network.
                if (Route != null && Route.Network != null && MovementDisplayInfo != null)
                {
                    return MovementDisplayHelper.GetRouteDisplayFormattedSubtitle(Route.RouteSummaryOption, Route.Network, MovementDisplayInfo);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The element becomes the Viewbox child, so it must not already have another parent, and
        /// its own Width and Height set the layout size.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        #region Only consulted for image
        {
            /* 
            * The viewbox is a helper element that allows for the legend to be resized by simply changing its height and width
            */
            Viewbox viewBox = new()
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };

            // Measuring and arranging at a fixed size lays the element out without a window, so
            // the bitmap has a real size to render.
            viewBox.Measure(new Size(viewBox.Width, viewBox.Height));
            viewBox.Arrange(new Rect(0, 0, viewBox.Width, viewBox.Height));
            viewBox.UpdateLayout();

            // The bitmap is rendered at imageSourceSize but shown at imageSize; uniform stretch
            // keeps the aspect ratio, so a 200x100 source in a 100x100 image shows at 100x50.
            return new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize),
            };


        }
        #endregion
        #endregion

    }
}
