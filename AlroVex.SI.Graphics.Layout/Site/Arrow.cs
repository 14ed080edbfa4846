// Stand-in for the lane arrow of the layout renderer (which is not rebuilt): a stem with one
// plain line per turn the lane allows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Site
{
    public class Arrow : Canvas
    {
        private const double Size = 20;

        /// <param name="turns">The turns the lane allows, in eighths of a turn.</param>
        /// <param name="noTurns">The turns the lane does not allow; the stand-in does not draw them.</param>
        public Arrow(bool driveOnLeft, IEnumerable<enumSIODTurns> turns, IEnumerable<enumSIODTurns> noTurns, bool isBold)
        {
            Width = Size;
            Height = Size * 2;
            var tip = new Point(Size / 2, Size);
            AddLine(new Point(Size / 2, Size * 2), tip, isBold);
            foreach (enumSIODTurns turn in turns.Distinct())
            {
                // Straight on points up the drawing; each eighth of a turn turns the line 45
                // degrees, to the left when driving on the left.
                double angle = (int)turn * Math.PI / 4 * (driveOnLeft ? -1 : 1);
                AddLine(tip, tip + new Vector(Math.Sin(angle), -Math.Cos(angle)) * (Size * 0.8), isBold);
            }
        }

        /// <summary>
        /// The angle the arrow is turned by, in degrees.
        /// </summary>
        public double Rotation
        {
            get => RenderTransform is RotateTransform rotate ? rotate.Angle : 0;
            set => RenderTransform = new RotateTransform(value, Size / 2, Size);
        }

        private void AddLine(Point from, Point to, bool isBold)
        {
            Children.Add(new Line { X1 = from.X, Y1 = from.Y, X2 = to.X, Y2 = to.Y, Stroke = Brushes.Black, StrokeThickness = isBold ? 3 : 2 });
        }
    }
}
