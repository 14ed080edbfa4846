/*
 * Draws a downward-pointing arrow as a WPF shape, made of a vertical shaft with two short arms
 * that meet at its lower tip. The constructor derives the arm size, stroke thickness and arrow
 * height from one height value and a bold flag. It stores these in dependency properties and
 * shifts the shape left by one arm width. DefiningGeometry then builds the path from the stored
 * values each time WPF asks for it.
 */
namespace AlroVex.SI.UI.Classes {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Media.Media3D;

    public class SignalTimingBarArrow : Shape {


        public static readonly DependencyProperty IsBoldProperty = DependencyProperty.Register(
            nameof(IsBold), typeof(bool), typeof(SignalTimingBarArrow), null
        );
        public static readonly DependencyProperty ArmWidthProperty = DependencyProperty.Register(
            nameof(ArmWidth), typeof(double), typeof(SignalTimingBarArrow), null
        );
        public static readonly DependencyProperty ArmHeightProperty = DependencyProperty.Register(
            nameof(ArmHeight), typeof(double), typeof(SignalTimingBarArrow), null
        );
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(
            nameof(Thickness), typeof(double), typeof(SignalTimingBarArrow), null
        );
        public static readonly DependencyProperty ArrowHeightProperty = DependencyProperty.Register(
            nameof(ArrowHeight), typeof(double), typeof(SignalTimingBarArrow), null
        );

        public SignalTimingBarArrow(bool IsBold, double height = 10) {
            this.IsBold = IsBold;
            // With the default height of 10, a plain arrow gets arms 2 wide and 2 tall with a
            // stroke of 1. A bold arrow gets 3, 3 and 2.
            ArmWidth = IsBold ? height / 5 + 1 : height / 5;
            ArmHeight = IsBold ? height / 5 + 1 : height / 5;
            Thickness = IsBold ? height / 10 + 1 : height / 10;
            ArrowHeight = height;

            Stroke = System.Windows.Media.Brushes.Black;
            StrokeThickness = Thickness;
            // The shaft is drawn at x = ArmWidth, so moving left by that amount puts the shaft on
            // the element's own left edge.
            RenderTransform = new TranslateTransform(-ArmWidth, 0);
            VerticalAlignment = VerticalAlignment.Center;
        }

        public bool IsBold {
            get { return (bool)GetValue(IsBoldProperty); }
            set { SetValue(IsBoldProperty, value); }
        }
        public double ArmWidth {
            get { return (double)GetValue(ArmWidthProperty); }
            set { SetValue(ArmWidthProperty, value); }
        }
        public double ArmHeight {
            get { return (double)GetValue(ArmHeightProperty); }
            set { SetValue(ArmHeightProperty, value); }
        }
        public double Thickness {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
        public double ArrowHeight {
            get { return (double)GetValue(ArrowHeightProperty); }
            set { SetValue(ArrowHeightProperty, value); }
        }

        /// <summary>
        /// Builds one open figure: first the stroked shaft from (ArmWidth, 0) down to the tip, then
        /// the two arms. With height 10 and no bold, the tip is at (2, 10) and the arm ends are at
        /// (0, 8) and (4, 8).
        /// </summary>
        private Geometry DrawArrowGeometry() {

            //Define the lines of your arrow
            PathFigure MyPathFigure = new PathFigure();
            //Set the start point of your arrow
            MyPathFigure.StartPoint = new Point(ArmWidth, 0);

            //Define the first line
            MyPathFigure.Segments.Add(new LineSegment(new Point(ArmWidth, ArrowHeight), true));

            //Define the second line
            MyPathFigure.Segments.Add(new LineSegment(new Point(0, + ArrowHeight - ArmHeight), false));
            // The previous segment is unstroked, so it only moves the pen to the left arm end.
            // This line draws the left arm back to the tip, and the next line draws the right arm
            // up from it.
            MyPathFigure.Segments.Add(new LineSegment(new Point(ArmWidth, ArrowHeight), true));
            
            //Define the third line, the return of the tip of the arrow

            MyPathFigure.Segments.Add(new LineSegment(new Point(ArmWidth*2, ArrowHeight-ArmHeight), true));

            //Return the PathGeometry
            return new PathGeometry(new PathFigure[] { MyPathFigure });
        }

        protected override Geometry DefiningGeometry {

            // A new geometry is built on every read from the current property values.
            get { return DrawArrowGeometry(); }

        }
    }
}
