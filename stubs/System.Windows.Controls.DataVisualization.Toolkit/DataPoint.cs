// Stand-in for the WPF charting toolkit (no package registry here serves it): the marker drawn at
// each point of a series; its look comes from the series' DataPointStyle.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public class DataPoint : Control
    {
    }

    /// <summary>
    /// The marker of a LineSeries.
    /// </summary>
    public class LineDataPoint : DataPoint
    {
    }
}
