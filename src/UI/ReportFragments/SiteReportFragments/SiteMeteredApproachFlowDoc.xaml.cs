/*
 * Builds a report page on a metered roundabout's two key approaches: the metered leg, which gets a
 * blank phase, and the controlling leg, which gets a red period. The page is filled from the
 * site's model output. CreateDocumentContent is the single entry point and runs the steps in
 * order: diagnostic notes, the metered timing values, the metered lane table, the controlling leg
 * values, the controlling lane table, and finally the footnote table. Every table is cleared
 * before it is filled, so running the build again replaces the content instead of adding to it.
 * The per-lane tables read the queue setting on the site's model to choose between mean and
 * percentile queue columns.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
  /// <summary>
  /// All output reports are based on flow documents. The following class holds a
  /// flow document that displays results for metered roundabout model(s).
  /// </summary>
  public partial class SiteMeteredApproachFlowDoc : BaseSiteOutputFlowDocument
  {
    #region Private data members

    /// <summary>
    /// Format for text output, usually 'F2'
    /// </summary>
    private string _formatTimingResults;

    /// <summary>
    /// fnDict stores footnote numbers (keys) and message content (values).
    /// </summary>
    SortedDictionary<string, string> fnDict;

    #endregion

    #region Constructors

    /// <summary>
    /// Initialize a new instance of the SiteMeteredApproachFlowDoc class
    /// </summary>
    public SiteMeteredApproachFlowDoc()
    {
      // The number format is read once here, so a later change to the setting only shows up in a
      // newly created document. It is set before InitializeComponent, so it is ready before any
      // content build that might follow.
      _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;
      InitializeComponent();
    }

    #endregion

    #region BaseSiteOutputFlowDocument overrides

    /// <summary>
    /// Deal with the new values if we're getting a notification of a change in
    /// the Site object.
    /// </summary>
    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Nothing is added here: all handling of a changed Site is left to the base class.
      base.SitePropertyChanged(args);
    }

    /// <summary>
    /// Changing the road-name setting rebuilds the whole document rather than patching individual
    /// runs.
    /// </summary>
    private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
    {
      CreateDocumentContent();
    }

    /// <summary>
    /// Build the content for this flow document
    /// </summary>
    protected override void CreateDocumentContent()
    {
      // A new footnote dictionary for each build, so footnotes from an earlier build never carry
      // over. Its string keys sort with the default string comparer, so "10" comes before "2".
      fnDict = new SortedDictionary<string, string>();

      // Report description:
      generateReportDescription();

      // The precondition is that the site has at least one metered leg, because First() throws
      // InvalidOperationException on an empty sequence. Only the first leg in the sorted order is
      // reported.
      var outputMetered = Outputset.OutputMeteredRoundabout;
      Leg _meteredLeg = Site.SortedRou_MeteredLegs.First();

      runMeteredApproachName.Text = _meteredLeg.Name;
      // The orientation is turned into display text by building a resource key from the enum
      // value. If no resource has that key, the run gets null and appears blank.
      runMeteredApproachLocaiton.Text = TryFindResource("enumLegOrientation_" + _meteredLeg.Orientation) as string;

      // Red and blank times use the user's timing format for both the displayed and the effective
      // values.
      runMeteredRedTimeDisplayed.Text = outputMetered.Metered_displayed_red.ToString(_formatTimingResults);
      runMeteredBlankTimeDisplayed.Text = outputMetered.Metered_displayed_blank.ToString(_formatTimingResults);
      // Yellow time is taken from the site's blank phase input, not from the model output like the
      // values around it.
      runMeteredYellowTime.Text = Site.Rou_MeteredBlankPhase.Yellow_time.ToString(_formatTimingResults);
      runMeteredRedTimeEffective.Text = outputMetered.Metered_effective_red.ToString(_formatTimingResults);
      runMeteredBlankTimeEffective.Text = outputMetered.Metered_effective_blank.ToString(_formatTimingResults);
      // The blank time ratio always has two decimals, whatever the user's timing format is.
      runMeteredBlankTimeRatio.Text = outputMetered.Blank_time_ratio.ToString("F2");

      // The percentile label is built by putting the site's percentile text into a format string
      // resource. The resource must exist, because String.Format throws when the format is null.
      runMeteredPercentileBackQueue.Text = String.Format(TryFindResource("reportRouMeterAnalysisPercentileBackQueue") as string, Site.stringPercentBackOfQueue);

      populateMeteredLaneSummary(_meteredLeg);

      // Results for controlling approach
      Leg _controllingLeg = Site.Rou_ControllingLeg;

      // The controlling leg is described in the same way as the metered leg: its name, then its
      // orientation text looked up by resource key.
      runControllingApproachName.Text = _controllingLeg.Name;
      runControllingApproachLocation.Text = TryFindResource("enumLegOrientation_" + _controllingLeg.Orientation) as string;
      // The setback distance is shown as a whole number and the detection probability with one
      // decimal.
      runDetectorSetbackDistance.Text = Site.Rou_controlling_detector_setback_dist.ToString("F0");
      runQueueDetectionProbability.Text = outputMetered.Controlling_queue_detection_probability.ToString("F1");

      runControllingPercentileBackQueue.Text = String.Format(TryFindResource("reportRouMeterAnalysisControllingPercentileBackQueue") as string, Site.stringPercentBackOfQueue);

      populateControllingLaneSummary(_controllingLeg);

      // Fill the footnote table.
      tablerowgroupFootNote.Rows.Clear();
      // The footnotes are written in key order, each as a row with the number cell followed by a
      // left-aligned message paragraph.
      using (var enumerator = fnDict.GetEnumerator())
        while (enumerator.MoveNext())
        {
          var kvp = enumerator.Current;
          var tr = new TableRow();
          tr.Cells.Add(createFootNoteNumCell(kvp.Key));
          var p = new Paragraph(new Run(kvp.Value));
          p.TextAlignment = TextAlignment.Left;
          tr.Cells.Add(new TableCell(p));

          tablerowgroupFootNote.Rows.Add(tr);
        }
    }

    /// <summary>
    /// Populate the summary table for the metered leg (with blank phase)
    /// </summary>
    private void populateMeteredLaneSummary(Leg meteredLeg)
    {
      // The lookup result is not kept, so this call does not change what the table shows.
      base.TryFindResource("reportValueNAText");

      // Clearing first keeps a rebuild from adding rows twice.
      rowgroupMeteredLaneSummary.Rows.Clear();

      // Take legs in sorting orders. 
      Output_leg meteredOutputLeg = this.Outputset.Output_legs.FirstOrDefault(l => l.Orientation == meteredLeg.Orientation);

      if (meteredOutputLeg != null)
      {
        // Lanes are taken in the output leg's sorted approach order. Each lane row has exactly 10
        // cells, the same as the approach row built below, so the columns line up.
        using (IEnumerator<Output_lane> oLane = meteredOutputLeg.SortedOutputApproachLanes.GetEnumerator())
        {
          while (oLane.MoveNext())
          {
            var currentOutputLane = oLane.Current;
            var approachRow = new TableRow();

            // Lane numbers are zero-based in the output, so Laneno 0 appears as lane 1.
            approachRow.Cells.Add(createValueCell
                    (String.Format(TryFindResource("reportRouMeterAnalysisLaneAndNum") as string, currentOutputLane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            var laneGreenPeriodBlank = currentOutputLane.OutputLaneGreenperiodForBlank;
   
            // A lane with no blank-period green data shows an empty cell instead of a reduced
            // saturation flow.
            approachRow.Cells.Add(createValueCell
                    ((laneGreenPeriodBlank != null ? laneGreenPeriodBlank.Satflow_reduced.ToString("F0") : ""), enumSITableCellSuperscript.Superscript));

            // Empty superscript cells are placeholders that keep the column count fixed.
            approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

            approachRow.Cells.Add(createValueCell
                    (currentOutputLane.Capacity.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // The degree of saturation is worked out here as flow divided by capacity, for example
            // 450 / 900 gives 0.500.
            approachRow.Cells.Add(createValueCell
                    ((currentOutputLane.Flow_total / currentOutputLane.Capacity).ToString("F3"), enumSITableCellSuperscript.Superscript));

            approachRow.Cells.Add(createValueCell
                    ((currentOutputLane.Delay_ctrl).ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Option 2 selects mean queues, and every other value selects percentile queues. Both
            // branches add four cells, so the row width is the same either way.
            if (Site.ModelSetting.Percentile_queue_option == 2)
            { // Mean
              approachRow.Cells.Add(createValueCell
                 (currentOutputLane.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

              // The queue distance is the queue in vehicles times the queue space per vehicle, for
              // example 3.2 × 7.5 gives 24.0.
              approachRow.Cells.Add(createValueCell(
                      (currentOutputLane.Queue_maxback_mean * currentOutputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
            }
            else
            {// Percentile
              approachRow.Cells.Add(createValueCell
                 (currentOutputLane.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

              approachRow.Cells.Add(createValueCell(
                      (currentOutputLane.Queue_maxback_percentile * currentOutputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
            }

            rowgroupMeteredLaneSummary.Rows.Add(approachRow);
          }
        }

        // Output approach If the metered leg
        var approachRowMetered = new TableRow();
        // The approach total row leaves the flow and capacity columns blank. It fills only the
        // degree of saturation, delay and queue columns from the leg-level output.
        approachRowMetered.Cells.Add(createApproachCell(TryFindResource("reportRouMeterAnalysisApproach") as string, TextAlignment.Left));

        // Flow reduced
        approachRowMetered.Cells.Add(createApproachCell(""));
        approachRowMetered.Cells.Add(createApproachSuperscriptCell(""));
        // Capacity
        approachRowMetered.Cells.Add(createApproachCell(""));
        // DoS
        approachRowMetered.Cells.Add(createApproachCell(meteredOutputLeg.Deg_satn.ToString("F3")));
        // Delay
        approachRowMetered.Cells.Add(createApproachCell(meteredOutputLeg.Delay_control_average.ToString("F1")));

        // This uses the same option test as the lane rows, so the approach totals match the queue
        // type shown in the lane columns.
        if (Site.ModelSetting.Percentile_queue_option == 2)
        { // Mean
          approachRowMetered.Cells.Add(createApproachCell(meteredOutputLeg.Queue_maxback_mean.ToString("F1")));
          approachRowMetered.Cells.Add(createApproachSuperscriptCell(""));
          approachRowMetered.Cells.Add(createApproachCell(meteredOutputLeg.Queue_dist_maxback_mean.ToString("F1")));
          approachRowMetered.Cells.Add(createApproachSuperscriptCell(""));
        }
        else
        { // Percentile
          approachRowMetered.Cells.Add(createApproachCell(meteredOutputLeg.Queue_maxback_percentile.ToString("F1")));
          approachRowMetered.Cells.Add(createApproachSuperscriptCell(""));
          approachRowMetered.Cells.Add(createApproachCell(meteredOutputLeg.Queue_dist_maxback_percentile.ToString("F1")));
          approachRowMetered.Cells.Add(createApproachSuperscriptCell(""));
        }

        rowgroupMeteredLaneSummary.Rows.Add(approachRowMetered);

        // Padding is applied after all rows, including the approach row, have been added, so every
        // row gets it.
        applyRowLeftRightPadding(rowgroupMeteredLaneSummary);
      }
    }

    /// <summary>
    /// Populate the summary table for the controlling leg (with red time)
    /// </summary>
    private void populateControllingLaneSummary(Leg controllingLeg)
    {
      // As with the metered table, the looked-up value is discarded and has no effect on the
      // output.
      base.TryFindResource("reportValueNAText");

      rowgroupControllingLaneSummary.Rows.Clear();

      // Take legs in sorting orders. 
      Output_leg outputLeg = this.Outputset.Output_legs.FirstOrDefault(l => l.Orientation == controllingLeg.Orientation);

      if (outputLeg != null)
      {
        // Controlling lane rows have 12 cells because they show reduced saturation flow for both
        // the blank period and the red period. The approach row below also has 12 cells.
        using (IEnumerator<Output_lane> oLane = outputLeg.SortedOutputApproachLanes.GetEnumerator())
        {
          while (oLane.MoveNext())
          {
            var currentOutputLane = oLane.Current;
            var approachRow = new TableRow();

            approachRow.Cells.Add(createValueCell(
                    String.Format(TryFindResource("reportRouMeterAnalysisLaneAndNum") as string, currentOutputLane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            var laneGreenPeriodBlank = currentOutputLane.OutputLaneGreenperiodForBlank;
            // The red-period green data is read separately. Either period can be missing for a
            // lane, and a missing period gives an empty cell.
            var laneGreenPeriodRed = currentOutputLane.OutputLaneGreenperiodForRed;

            approachRow.Cells.Add(createValueCell(
                    (laneGreenPeriodBlank != null ? laneGreenPeriodBlank.Satflow_reduced.ToString("F0") : ""), enumSITableCellSuperscript.Superscript));

            approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

            approachRow.Cells.Add(createValueCell(
                    (laneGreenPeriodRed != null ? laneGreenPeriodRed.Satflow_reduced.ToString("F0") : ""), enumSITableCellSuperscript.Superscript));

            approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

            approachRow.Cells.Add(createValueCell(
                        currentOutputLane.Capacity.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // The degree of saturation per lane is flow over capacity, just as in the metered
            // table.
            approachRow.Cells.Add(createValueCell(
                        (currentOutputLane.Flow_total / currentOutputLane.Capacity).ToString("F3"), enumSITableCellSuperscript.Superscript));

            approachRow.Cells.Add(createValueCell(
                        (currentOutputLane.Delay_ctrl).ToString("F1"), enumSITableCellSuperscript.Superscript));

            // The mean or percentile choice comes from the same model setting as in the metered
            // table, so both tables always show the same queue type.
            if (Site.ModelSetting.Percentile_queue_option == 2)
            { // Mean
              approachRow.Cells.Add(createValueCell(
                      currentOutputLane.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

              approachRow.Cells.Add(createValueCell(
                      (currentOutputLane.Queue_maxback_mean * currentOutputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
            }
            else
            {// Percentile
              approachRow.Cells.Add(createValueCell(
                      currentOutputLane.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

              approachRow.Cells.Add(createValueCell(
                      (currentOutputLane.Queue_maxback_percentile * currentOutputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));

              approachRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
            }

            rowgroupControllingLaneSummary.Rows.Add(approachRow);
          }
        }
        // Output approach
        var approachRowControlling = new TableRow();
        // The approach row leaves both reduced-flow columns and the capacity column blank, and
        // fills the rest from the controlling output leg.
        approachRowControlling.Cells.Add(createApproachCell(TryFindResource("reportRouMeterAnalysisApproach") as string, TextAlignment.Left));

        // Flow reduced (blank)
        approachRowControlling.Cells.Add(createApproachCell(""));
        approachRowControlling.Cells.Add(createApproachSuperscriptCell(""));
        // Flow reduced (red)
        approachRowControlling.Cells.Add(createApproachCell(""));
        approachRowControlling.Cells.Add(createApproachSuperscriptCell(""));
        // Capacity
        approachRowControlling.Cells.Add(createApproachCell(""));
        // Degree of saturation
        approachRowControlling.Cells.Add(createApproachCell(outputLeg.Deg_satn.ToString("F3")));
        // Delay
        approachRowControlling.Cells.Add(createApproachCell(outputLeg.Delay_control_average.ToString("F1")));

        if (Site.ModelSetting.Percentile_queue_option == 2)
        { // Mean
          approachRowControlling.Cells.Add(createApproachCell(outputLeg.Queue_maxback_mean.ToString("F1")));
          approachRowControlling.Cells.Add(createApproachSuperscriptCell(""));
          approachRowControlling.Cells.Add(createApproachCell(outputLeg.Queue_dist_maxback_mean.ToString("F1")));
          approachRowControlling.Cells.Add(createApproachSuperscriptCell(""));
        }
        else
        { // Percentile
          approachRowControlling.Cells.Add(createApproachCell(outputLeg.Queue_maxback_percentile.ToString("F1")));
          approachRowControlling.Cells.Add(createApproachSuperscriptCell(""));
          approachRowControlling.Cells.Add(createApproachCell(outputLeg.Queue_dist_maxback_percentile.ToString("F1")));
          approachRowControlling.Cells.Add(createApproachSuperscriptCell(""));
        }

        rowgroupControllingLaneSummary.Rows.Add(approachRowControlling);

        // Padding is applied last so that it also covers the approach row just added.
        applyRowLeftRightPadding(rowgroupControllingLaneSummary);
      }
    }

    #endregion

    private void generateReportDescription()
    {
      // The diagnostic rows are cleared before notes are added, so a rebuild does not show the
      // same notes twice.
      rowgroupDiagnosticMessages.Rows.Clear();

      // AWSC notes and Unsettled result diagnostic:
      ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
    }
  }
}
