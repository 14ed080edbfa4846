using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
  public partial class CriticalMovementsPhaseTimingDiagram
  {
    /// <summary>
    /// Height of the phase row and its labels above the first path row.
    /// </summary>
    private const double PhaseRowHeight = 70;

    /// <summary>
    /// Draws one block of the timeline: from the start of phase fromPhaseIdx to the start of phase
    /// toPhaseIdx (a block ending in an earlier phase than it starts runs on into the next cycle),
    /// on the phase row (path 0; -1 the last phase, of which only the start is drawn) or on the
    /// row of a critical path (1, 2, ...). A block of no length is a mark where a path starts
    /// again. The labels go inside the block, the phase labels under the phase row.
    /// </summary>
    private void addTimingBlock(int fromPhaseIdx, int toPhaseIdx, int path, int phaseWidth, TextBlock movementLabel, TextBlock phaseLabel,
      TextBlock greenTimeLabel, TextBlock siteIdLabel, int origin, int localDestination, int movTimingInfoType, int blockHeight,
      int pedCrossingType, Thickness margin, bool driveOnLeft)
    {
      int phaseCount = Outputset.CurrentOutputSequence.SortedOutputPhases.Count();
      int endPhaseIdx = toPhaseIdx < fromPhaseIdx ? toPhaseIdx + phaseCount : toPhaseIdx;

      double left = margin.Left + 20 + fromPhaseIdx * phaseWidth;
      double top = path <= 0 ? margin.Top : margin.Top + PhaseRowHeight + (path - 1) * blockHeight;
      double width = path < 0 ? phaseWidth / 4.0 : (endPhaseIdx - fromPhaseIdx) * phaseWidth;

      if (width <= 0)
      {
        var mark = new Line { X1 = left, Y1 = top, X2 = left, Y2 = top + blockHeight, Stroke = Brushes.Black, StrokeThickness = 1 };
        Children.Add(mark);
      }
      else
      {
        var block = new Rectangle
        {
          Width = width,
          Height = blockHeight,
          Stroke = Brushes.Black,
          StrokeThickness = 1,
          Fill = path <= 0 ? Brushes.Gainsboro : Brushes.White
        };
        Children.Add(block);
        SetLeft(block, left);
        SetTop(block, top);
      }

      if (path <= 0)
      {
        // Phase name and reference mark under the phase row.
        double labelTop = top + blockHeight + 2;
        if (movementLabel != null)
        {
          Children.Add(movementLabel);
          SetLeft(movementLabel, left);
          SetTop(movementLabel, labelTop);
          labelTop += 18;
        }
        if (phaseLabel != null)
        {
          Children.Add(phaseLabel);
          SetLeft(phaseLabel, left);
          SetTop(phaseLabel, labelTop);
        }
        return;
      }

      // Movement ID (and critical mark) and the site ID on the first line, the movement's
      // description under it, the displayed green time on the last line.
      if (movementLabel != null)
      {
        Children.Add(movementLabel);
        SetLeft(movementLabel, left + 3);
        SetTop(movementLabel, top + 2);
      }
      if (siteIdLabel != null)
      {
        Children.Add(siteIdLabel);
        siteIdLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        SetLeft(siteIdLabel, left + width - siteIdLabel.DesiredSize.Width - 3);
        SetTop(siteIdLabel, top + 2);
      }
      if (phaseLabel != null)
      {
        Children.Add(phaseLabel);
        SetLeft(phaseLabel, left + 3);
        SetTop(phaseLabel, top + blockHeight / 2.0 - 8);
      }
      if (greenTimeLabel != null)
      {
        Children.Add(greenTimeLabel);
        SetLeft(greenTimeLabel, left + 3);
        SetTop(greenTimeLabel, top + blockHeight - 20);
      }
    }
  }
}
