// Stand-in for the time-distance diagram drawing (part of the program's renderer, which is not
// rebuilt): it draws a time axis and one labelled line per site of the route, in the route's
// diagram direction, and nothing of the progression itself.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    public class TimeDistanceDisplay : Canvas
    {
        private const double Margin = 40;

        public TimeDistanceDisplay()
        {
            Height = 620;
        }

        public Route Route { get; set; }

        public AssignScheme AssignScheme { get; set; }

        public int MCClass { get; set; }

        /// <summary>
        /// The route is one of an assignment scheme rather than of a network.
        /// </summary>
        public bool IsAssignRouteDisplay { get; set; }

        /// <summary>
        /// The reverse route is drawn with the main one, as the user options ask.
        /// </summary>
        public bool ShowReverseRoute => UserSettingsManager.UserOptions.Time_distance_include_reverse;

        internal TimeDistanceDiagramDirection Direction => Route == null ? TimeDistanceDiagramDirection.Up : (TimeDistanceDiagramDirection)Route.Time_distance_direction;

        public void CleanCanvas()
        {
            Children.Clear();
        }

        public void Refresh()
        {
            CleanCanvas();
            if (Route == null)
                return;

            bool vertical = Direction == TimeDistanceDiagramDirection.Up || Direction == TimeDistanceDiagramDirection.Down;
            double width = double.IsNaN(Width) ? 620 : Width;
            double height = double.IsNaN(Height) ? 620 : Height;
            double length = (vertical ? height : width) - 2 * Margin;

            // The time axis runs across the distance axis.
            AddLine(vertical ? new Point(Margin, height - Margin) : new Point(Margin, Margin), vertical ? new Point(width - Margin, height - Margin) : new Point(Margin, height - Margin), Brushes.Black);

            List<RouteNwSite> sites = Route.SortedRouteNwSites.ToList();
            if (Direction == TimeDistanceDiagramDirection.Down || Direction == TimeDistanceDiagramDirection.RightToLeft)
                sites.Reverse();
            for (int i = 0; i < sites.Count; i++)
            {
                double position = Margin + (sites.Count == 1 ? 0 : length * i / (sites.Count - 1));
                Point from = vertical ? new Point(Margin, height - position) : new Point(position, Margin);
                Point to = vertical ? new Point(width - Margin, height - position) : new Point(position, height - Margin);
                AddLine(from, to, Brushes.Gray);

                var label = new TextBlock { Text = sites[i].NetworkSite?.Site?.Name, FontSize = 10 };
                SetLeft(label, vertical ? 2 : position);
                SetTop(label, vertical ? height - position - 14 : 2);
                Children.Add(label);
            }
        }

        private void AddLine(Point from, Point to, Brush brush)
        {
            Children.Add(new Line { X1 = from.X, Y1 = from.Y, X2 = to.X, Y2 = to.Y, Stroke = brush, StrokeThickness = 1 });
        }
    }
}
