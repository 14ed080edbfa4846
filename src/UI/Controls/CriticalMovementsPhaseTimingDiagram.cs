/*
 * Draws a diagram of signal phases and the movements timed across them on a WPF canvas. The
 * constructor stores the movement timing list, and setting the Outputset dependency property
 * builds the whole drawing from that list and the output's sorted phases. The build sizes the
 * canvas, then draws a header row of phase blocks with arrows, repeating phases past the end of
 * the cycle where movements wrap. It then places one labelled block per movement on its path row,
 * and finally adds a start block wherever a movement begins after the previous one on that row
 * ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.ExportableDisplay;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ReportFragments;

namespace AlroVex.SI.UI.Controls
{
  public partial class CriticalMovementsPhaseTimingDiagram : Canvas, IExportableDisplay
  {
    /// <summary>
    /// Number format for green times, read from user settings once when the control is created.
    /// </summary>
    private String _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;
    private List<MovTimingInfo> sMovTimingInfoList;

    public bool bShowSiteId;

    /// <summary>
    /// The list must be supplied here because the Outputset change handler reads it.
    /// </summary>
    public CriticalMovementsPhaseTimingDiagram(List<MovTimingInfo> pMovTimingInfoList, bool showSiteIdParam)
    {
      sMovTimingInfoList = pMovTimingInfoList;
      bShowSiteId = showSiteIdParam;
    }

    /// <summary>
    /// Changing the value runs OnOutputsetChanged, which draws every child of the canvas.
    /// </summary>
    public static readonly DependencyProperty OutputsetProperty
      = DependencyProperty.Register("Outputset", typeof(Outputset), typeof(CriticalMovementsPhaseTimingDiagram), new PropertyMetadata((s, e) => ((CriticalMovementsPhaseTimingDiagram)s).OnOutputsetChanged(e)));

    public Outputset Outputset
    {
      get
      {
        return (Outputset)GetValue(OutputsetProperty);
      }
      set
      {
        SetValue(OutputsetProperty, value);
      }
    }

    /// <summary>
    /// Wraps the text in two borders: the inner one is light on the top and left, the outer one
    /// darker on the bottom and right, giving a raised look.
    /// </summary>
    private Border add3DBorder(TextBlock sTB)
    {
      var childBorder = new Border();
      childBorder.BorderThickness = new Thickness(1, 1, 0, 0);
      childBorder.BorderBrush = Brushes.Gainsboro;

      var parentBorder = new Border { BorderThickness = new Thickness(0, 0, 1, 1), BorderBrush = Brushes.Silver };

      childBorder.Child = sTB;
      parentBorder.Child = childBorder;

      return parentBorder;
    }

    private void OnOutputsetChanged(DependencyPropertyChangedEventArgs e)
    {
      var lPhaseWidth = 120;
      var lPhaseHeight = 60;
      var phaseMargin = new Thickness(30, 30, 30, 30);

      var sSortedPhases = Outputset.CurrentOutputSequence.SortedOutputPhases.ToArray();

      // Number of phases drawn again after the full sequence, so movements that wrap past the last
      // phase have columns to end in.
      int thePhaseIdxToRepeat = 1;
      int highestToPhaseIdx = -1;

      foreach (var mti in sMovTimingInfoList)
      {
        // A movement whose end phase index is below its start phase index wraps round the cycle,
        // so the header must extend through its end phase; for example, a movement from phase 3 to
        // phase 1 gives a value of 2.
        if (mti.ToPhaseIdx < mti.FromPhaseIdx && mti.ToPhaseIdx + 1 > thePhaseIdxToRepeat)
          thePhaseIdxToRepeat = mti.ToPhaseIdx + 1;
        if (mti.ToPhaseIdx > highestToPhaseIdx)
          highestToPhaseIdx = mti.ToPhaseIdx;
      }

      // When end indices run a full cycle beyond the repeat count, the whole sequence is repeated;
      // for example, with 4 phases and a highest end index of 6, 2 <= 6 - 4, so 4 phases are
      // repeated.
      if (thePhaseIdxToRepeat <= highestToPhaseIdx - sSortedPhases.Count())
        thePhaseIdxToRepeat = sSortedPhases.Count();

      int longestCriticalMove = 0;
      if (sMovTimingInfoList.Count() > 0)
        longestCriticalMove = sMovTimingInfoList.Max(p => p.Path);

      // One row of phase height per path, plus margins and header room.
      Height = phaseMargin.Top + phaseMargin.Bottom + longestCriticalMove * lPhaseHeight + 70;
      // With 4 phases and 2 repeated, the width is 60 + 6 * 120 - 90 + 20 = 710.
      Width = phaseMargin.Left + phaseMargin.Right + (sSortedPhases.Count() + thePhaseIdxToRepeat) * lPhaseWidth - lPhaseWidth * 3 / 4 + 20;

      addTimingBlock(0, 0, 0, lPhaseWidth, null, null, null, null, -1, -1, 0, 10, 0, phaseMargin, Outputset.Site.Driveonleft);

      var index = 1;
      while (index <= sSortedPhases.Count() + thePhaseIdxToRepeat)
      {
        // The modulo cycles the phase names, so 4 phases with 2 repeated give a header of 1, 2, 3,
        // 4, 1, 2.
        var phKey = (index - 1) % sSortedPhases.Count();

        var lPhName = new TextBlock();
        lPhName.Margin = new Thickness(2);
        lPhName.Inlines.Add(new Run(sSortedPhases[phKey].Phase.Name));
        TextBlock tb_phase_label = null;

        if (sSortedPhases[phKey].Phase.IsReferencePhase && index < sSortedPhases.Count() + thePhaseIdxToRepeat)
        {
          tb_phase_label = new TextBlock();
          tb_phase_label.Margin = new Thickness(2);
          tb_phase_label.Inlines.Add(new Run("(Ref)"));
        }

        addTimingBlock(index - 1, index, index < (sSortedPhases.Count() + thePhaseIdxToRepeat) ? 0 : -1, lPhaseWidth, lPhName, tb_phase_label, null, null, -1, -1, 0, 10, 0, phaseMargin, Outputset.Site.Driveonleft);

        var arrow = SignalTimingBar.CreateArrow(false);

        Children.Add(arrow);
        Canvas.SetLeft(arrow, phaseMargin.Left + 20 - 0 + (index - 1) * lPhaseWidth);
        Canvas.SetTop(arrow, phaseMargin.Top + 10 - 1);
        index++;
      }

      foreach (var phtom in sMovTimingInfoList)
      {
        TextBlock tb_phase_label = null;
        var movContainerTB = new TextBlock();
        var movTB = new TextBlock();
        movTB.Margin = new Thickness(0);
        var greenperiodNumStr = "";

        // The green period number is added only when the movement has more than one green period.
        if (phtom.MaxGreenPeriodForOD > 1)
          greenperiodNumStr = string.Format("({0:0})", phtom.GreenperiodNum);

        movTB.Inlines.Add(new Run(phtom.mov_display_id + greenperiodNumStr)
        {
          Foreground = Brushes.Black,
          Background = Brushes.Transparent
        });

        if (phtom.Critical)
          movTB.Inlines.Add(new Run("✱") { Foreground = Brushes.Red });

        movContainerTB.Inlines.Add(movTB);
        movTB.Background = Brushes.Transparent;

        String pedLabelStr = "";
        enumSILocalTurnsWithDriveRule direction = (enumSILocalTurnsWithDriveRule)phtom.LocalDestination;

        if (direction == 0 && Outputset.Site.Driveonleft)
          direction = (enumSILocalTurnsWithDriveRule)8;

        if (phtom.iMovTimingInfoType == 0)
        {
          pedLabelStr += ((enumSIOrientationShort)phtom.sOrientation).ToString();
          pedLabelStr += " ";
          pedLabelStr += direction.ToString();
          pedLabelStr += " ";
          pedLabelStr += phtom.MC;
        }
        else if (phtom.iMovTimingInfoType == 1)
        {
          pedLabelStr = ((enumSIOrientationShort)phtom.Origin).ToString() + " Ped";
        }
        else
        {
          pedLabelStr = "Dummy";
        }

        // Each branch above leaves a non-empty label, so every movement block gets this second
        // text.
        if (pedLabelStr != "")
          tb_phase_label = new TextBlock(new Run(pedLabelStr));

        TextBlock siteIdTB = null;
        // The site id is shown only when enabled and the movement has a non-empty id.
        if (bShowSiteId && phtom.site_id != "")
          siteIdTB = new TextBlock(new Run(phtom.site_id.ToString()));

        TextBlock tb_DisplayedGreenTime = new TextBlock(new Run(phtom.DisplayedGreenTime.ToString(_formatTimingResults)));
        addTimingBlock(phtom.FromPhaseIdx, phtom.ToPhaseIdx, phtom.Path, lPhaseWidth, movContainerTB, tb_phase_label, tb_DisplayedGreenTime, siteIdTB,
                                  phtom.Origin, phtom.LocalDestination, phtom.iMovTimingInfoType, lPhaseHeight, phtom.iPedCrossingType, phaseMargin, Outputset.Site.Driveonleft);
      }

      // Each path row is walked in start order, and lastToPhaseIdx starts at -1 so the first
      // movement on a row always gets a start block. For moves 0→2 and 2→3, only phase 0 gets one,
      // because 2 is not greater than 2.
      for (var path = 1; path <= longestCriticalMove; path++)
      {
        int lastToPhaseIdx = -1;
        foreach (var mti in sMovTimingInfoList.Where(p => p.Path == path).OrderBy(f => f.FromPhaseIdx))
        {
          var fromPhaseIdx = mti.FromPhaseIdx;
          if (fromPhaseIdx > lastToPhaseIdx)
            addTimingBlock(fromPhaseIdx, fromPhaseIdx, path, lPhaseWidth, null, null, null, null, 0, 0, 0, lPhaseHeight, 0, phaseMargin, Outputset.Site.Driveonleft);
          lastToPhaseIdx = mti.ToPhaseIdx;
        }
      }
    }

    public void ExportDisplay()
    {
      // Hands this canvas to the shared exporter under the name "CriticalMovements".
      DisplayExporter.ExportDisplay(this, "CriticalMovements");
    }
  }
}
