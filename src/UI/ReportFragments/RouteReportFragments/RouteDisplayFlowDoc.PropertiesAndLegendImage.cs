using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;


namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    public partial class RouteDisplayFlowDoc
    {

        #region Standard methods

        /// <summary>
        /// Generates a bitmap image of the legend. The ONLY way the legend image is correctly
        /// generated on the report is if the highly irregular process below is followed
        /// (through all the nested calls)
        /// </summary>
        /// <param name="element">Element containing what is to be converted to an image</param>
        /// <param name="imageSize">Size of rendering the image (placing the image on the report)</param>
        /// <param name="imageSourceSize">Size of the source FrameworkElement</param>
        /// <returns>Image of the given element</returns>
        private Image GenerateLegendImage (FrameworkElement element, Size imageSize, Size imageSourceSize)
        {

            // Create the conatiner
            var container = new Viewbox
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };

            // Do the flailing around needed to update the containter
            container.Measure(new Size(container.Width, container.Height));
            // Arrange after Measure gives the Viewbox and its child a real size and position;
            // without a layout pass the element has no rendered size and the bitmap comes out
            // empty or misplaced.
            container.Arrange(new Rect(0, 0, container.Width, container.Height));
            // Forces the pending layout to finish now, so the bitmap taken below sees the arranged
            // element rather than a stale or zero-sized one.
            container.UpdateLayout();

            // Return image describing the containter's content
            return new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        #endregion

        #region Properties

        public Res_movementdisplay MovementDisplayInfo
        {
            // The cast assumes the registered property holds this type; a value of any other type
            // throws here.
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }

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

        /// <summary>
        /// Plain field-backed property, not a dependency property, so it cannot be bound or styled
        /// and raises no change notification.
        /// </summary>
        public bool IsMovementDisplay
        {
            get => isMovementDisplay;
            set => isMovementDisplay = value;
        }

        #endregion

        #region Report title and subtitle

        public string ReportTitle
        {
            get
            {
                // Either value may still be unset while the report is being built, so an empty
                // title is returned instead of calling the helper with null.
                if (Route == null || MovementDisplayInfo == null)
                {
                    return string.Empty;
                }

                return MovementDisplayHelper.GetRouteDisplayTitle(Route.RouteSummaryOption, MovementDisplayInfo, false);
            }
        }

        public string ReportSubtitle
        {
            get
            {
                // The subtitle also needs the route's network, so a missing network gives an empty
                // subtitle as well.
                if (Route == null || Route.Network == null || MovementDisplayInfo == null)
                {
                    return string.Empty;
                }

                return MovementDisplayHelper.GetRouteDisplayFormattedSubtitle(Route.RouteSummaryOption,
                    Route.Network, MovementDisplayInfo);
            }
        }

        #endregion
    }
}
