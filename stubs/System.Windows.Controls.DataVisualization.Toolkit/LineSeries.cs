// Stand-in for the WPF charting toolkit (no package registry here serves it): a series drawn by
// Chart as a line through its points with a marker at each.
using System.Collections;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class LineSeries
    {
        /// <summary>
        /// The items; each gives one point.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }

        /// <summary>
        /// The property path of an item's x value.
        /// </summary>
        public string IndependentValuePath { get; set; }

        /// <summary>
        /// The property path of an item's y value.
        /// </summary>
        public string DependentValuePath { get; set; }

        /// <summary>
        /// The y axis the series is scaled on; with none, the chart's first y axis.
        /// </summary>
        public LinearAxis DependentRangeAxis { get; set; }

        /// <summary>
        /// The style of the markers; its Background also colours the line.
        /// </summary>
        public Style DataPointStyle { get; set; }
    }
}
