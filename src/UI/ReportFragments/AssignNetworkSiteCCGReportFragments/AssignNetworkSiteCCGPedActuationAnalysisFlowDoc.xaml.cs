/*
 * Builds the pedestrian actuation analysis table of a network report from the assigned scheme's
 * network output, one section per network site. Each site gets a header row, then a header row for
 * each leg with a signalised pedestrian movement, followed by one row per green period of each
 * pedestrian movement output on that leg; a diagonal crossing section follows if the site's
 * outputset has one. Footnote keys met while filling rows are gathered in a sorted dictionary and
 * written to the footnote table only when footnotes are switched on. The content is rebuilt when
 * the template fragment changes and, while a scheme is assigned, when the leg order setting
 * changes.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
   using Classes;
   using Controls;
   using Data;
   using Resources;
   using System.Linq;
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Documents;
   using System.Windows.Media;
   using UserSettings;

   /// <summary>
   /// Interaction logic for AssignNetworkSiteCCGPedActuationAnalysisFlowDoc.xaml.
   /// </summary>
   public partial class AssignNetworkSiteCCGPedActuationAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
   {
      /// <summary>
      /// Number format for most timing cells, read only in the constructor, so a later change to
      /// the setting does not reach an existing instance.
      /// </summary>
      private string _formatTimingResults;

      public AssignNetworkSiteCCGPedActuationAnalysisFlowDoc()
      {
         // Read before InitializeComponent so the format is set before any rebuild can run.
         _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

         InitializeComponent();
      }

      /// <summary>
      /// Unsubscribing from the old value before subscribing for the new one keeps the handler
      /// attached at most once per assignment, and detaches it once the scheme is cleared so a
      /// document with no scheme is not rebuilt on leg order changes.
      /// </summary>
      protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
      {
         if (args.OldValue != null)
         {
            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
         }

         base.AssignSchemePropertyChanged(args);

         if (args.NewValue != null)
         {
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
         }
      }

      /// <summary>
      /// The base call stores the new fragment first, so the rebuild reads its FootnotesVisible
      /// value rather than the previous one.
      /// </summary>
      protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
      {
         base.UserReportTemplateReportFragmentPropertyChanged(args);
         CreateDocumentContent();
      }

      /// <summary>
      /// Rebuilds because legs are listed in the order given by the interface leg order settings.
      /// </summary>
      private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
      {
         CreateDocumentContent();
      }

      /// <summary>
      /// This event raised if one of the report settings that apply to all
      /// standard reports or standard report table fragments is changed.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      private void UserSettingsManager_StandardReportFragmentSettingsChanged(
         object sender, 
         System.EventArgs e)
      {
         // A rebuild reads the footnote visibility setting again.
         CreateDocumentContent();
      }

      /// <summary>
      /// Rebuilds the output table and footnotes from scratch; it does nothing until both a scheme
      /// and its network output exist.
      /// </summary>
      protected override void CreateDocumentContent()
      {
         if (AssignScheme == null)
         {
            return;
         }

         if (AssignScheme.NetworkOutput == null)
         {
            return;
         }

         // Sorted by key string, so footnotes "1", "2" and "3" are written in that order whatever
         // order the rows used them in.
         var fnDict = new SortedDictionary<string, string>();

         // The same test skips single sites in the loop below; when every site matches it, the
         // table and footnote blocks are removed instead. All returns true for an empty site list,
         // so a network with no sites also loses both blocks.
         if (NetworkCCG.SortedNetworkSites.All(
                s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && s.Site.HasZebraMovementPedsOnly))
         {
            Blocks.Remove(PedestrianActuationAnalysis);
            Blocks.Remove(PedestrianActuationAnalysisFootnotes);
            return;
         }

         // Divider cells mark the last row of a movement block, so every column of that row must
         // use the same variant.
         TableCell createCell(bool isDivider, string text, TextAlignment alignment) =>
            isDivider ? createDividerCell(text, alignment) : createValueCell(text, alignment);

         TableCell createSuperscriptCell(bool isDivider, string footnoteKey, string text) =>
            isDivider
               ? createDividerRightSuperscriptCell(footnoteKey, text, TextAlignment.Center)
               : createRightSuperscriptCell(footnoteKey, text, TextAlignment.Center);

         // Maps the movement type to a resource key; type 3 is split by Stage_no, 0 giving stage 1
         // and 1 giving stage 2. A null result means callers add no crossing type cell for that
         // row.
         string getCrossingTypeResourceKey(Output_movement_ped movPed)
         {
            switch ((int)movPed.Type)
            {
               case 1:
                  return "reportPedestrianAnalysisCrossingTypeFull";

               case 2:
                  return "reportPedestrianAnalysisCrossingTypeSlip";

               case 3:
                  if (movPed.Stage_no == 0)
                  {
                     return "reportPedestrianAnalysisCrossingTypeStage1";
                  }

                  if (movPed.Stage_no == 1)
                  {
                     return "reportPedestrianAnalysisCrossingTypeStage2";
                  }

                  return null;

               case 4:
                  return "reportPedestrianAnalysisCrossingTypeDiagonal";

               default:
                  return null;
            }
         }

         // Arrival options 1 to 3 become footnote keys "1" to "3"; callers print "-" for option 0,
         // and any other value yields no key, so neither a footnote nor a probability cell is
         // added.
         string getFootnoteKey(Output_movement_ped_gp outputMovPedGp)
         {
            switch (outputMovPedGp.Prob_ped_arrival_option)
            {
               case 1:
                  return "1";

               case 2:
                  return "2";

               case 3:
                  return "3";

               default:
                  return null;
            }
         }

         // Adds nine cells in column order: start phase, end phase, a blank, four timings in the
         // user format, Tmin_noact always with one decimal, and a final blank. Phases are found by
         // matching their Position to the green period's Start_phase and End_phase in the
         // outputset's current sequence.
         void addPhaseAndTimingCells(TableRow row, bool isDivider, Outputset os, Output_movement_ped_gp outputMovPedGp)
         {
            Phase phaseFrom = os.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(
               p => p.Position == outputMovPedGp.Start_phase);

            Phase phaseTo = os.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(
               p => p.Position == outputMovPedGp.End_phase);

            row.Cells.Add(createCell(isDivider, phaseFrom.Name, TextAlignment.Center));
            row.Cells.Add(createCell(isDivider, phaseTo.Name, TextAlignment.Center));
            row.Cells.Add(createCell(isDivider, "", TextAlignment.Center));
            row.Cells.Add(createCell(isDivider,
               outputMovPedGp.Start_intergrn_noact.ToString(_formatTimingResults),
               TextAlignment.Center));
            row.Cells.Add(createCell(isDivider,
               outputMovPedGp.Adjusted_lost_time_noact.ToString(_formatTimingResults),
               TextAlignment.Center));
            row.Cells.Add(createCell(isDivider,
               outputMovPedGp.Ped_minimum_time.ToString(_formatTimingResults),
               TextAlignment.Center));
            row.Cells.Add(createCell(isDivider,
               outputMovPedGp.Eff_min_walk_time_noact.ToString(_formatTimingResults),
               TextAlignment.Center));
            row.Cells.Add(createCell(isDivider,
               outputMovPedGp.Tmin_noact.ToString("F1"),
               TextAlignment.Center));
            row.Cells.Add(createCell(isDivider, "", TextAlignment.Center));
         }

         // Cleared first because this method runs on every setting or template change and would
         // otherwise add the rows again.
         tablerowgroupPedestrianActuationAnalysisOutput.Rows.Clear();

         foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
         {
            if (networkSite.Site.IsSignals
                && networkSite.Site.HasRunningMovementPeds
                && networkSite.Site.HasZebraMovementPedsOnly)
            {
               continue;
            }

            var trSiteHeader = new TableRow();
            TableCell tcSiteName = createSiteNameCell(networkSite.Site);

            // Spanning every column makes the site name read as a section title rather than a
            // value in the first column.
            tcSiteName.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;
            tcSiteName.Padding = new Thickness(0, 3, 0, 3);
            trSiteHeader.Cells.Add(tcSiteName);

            tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(trSiteHeader);

            // Each site has its own outputset, which provides the movement outputs, phases and
            // diagonal crossing used below.
            Outputset os = AssignScheme.GetNetworkSiteOutputset(networkSite);

            // Only legs with a signalised pedestrian movement get a section, so legs without one
            // leave no empty header.
            foreach (Leg leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(
                                   UserSettingsManager.Options_Interface.LegOrderInReports,
                                   UserSettingsManager.Options_Interface.StartingLegInReports,
                                   UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                                .Where(leg => leg.HasSignalisedPedMov))
            {
               var trow = new System.Windows.Documents.TableRow();

               trow.Background
                  = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

               // The header reads as the orientation text and the leg name, e.g. "<orientation>:
               // <name>"; the orientation resource key is built from the enum member name, and a
               // missing resource prints as empty text.
               System.Windows.Documents.TableCell tc =
                  new(new System.Windows.Documents.Paragraph(
                  new System.Windows.Documents.Run(
                     string.Format(
                     "{0}: {1}",
                     TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                     leg.Name
                  ))));

               tc.Padding = new Thickness(0, 3, 0, 3);
               tc.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;

               trow.Cells.Add(tc);

               tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(trow);

               int movPedNumber = 1;

               // Number of this leg's movement outputs, used to keep the divider off the last
               // movement. With three movements of two green periods each, only the second row of
               // movements 1 and 2 is a divider.
               int numMovPedPhasesConcurrent =
                  os.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)).Count();

               foreach (Output_movement_ped movPed in os.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
               {
                  // One row per green period; a movement with zero green periods adds no rows but
                  // still counts toward movPedNumber.
                  for (int greenPeriod = 1; greenPeriod <= movPed.Green_periods; greenPeriod++)
                  {
                     Output_movement_ped_gp outputMovPedGp =
                        movPed.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                     var trMovPed = new TableRow();

                     bool isDivider = greenPeriod == movPed.Green_periods && movPedNumber != numMovPedPhasesConcurrent;

                     // Only the first green period row shows the movement's id, crossing type and
                     // demand flow (rounded to a whole number by "F0"); later rows get blanks so
                     // the remaining columns stay aligned.
                     if (greenPeriod == 1)
                     {
                        trMovPed.Cells.Add(createCell(isDivider, movPed.Movement_ped.Display_id, TextAlignment.Left));

                        string crossingTypeKey = getCrossingTypeResourceKey(movPed);

                        if (crossingTypeKey != null)
                        {
                           trMovPed.Cells.Add(createCell(isDivider,
                              TryFindResource(crossingTypeKey) as string,
                              TextAlignment.Left));
                        }

                        trMovPed.Cells.Add(createCell(isDivider, movPed.Demand_flow_total.ToString("F0"), TextAlignment.Left));
                     }
                     else
                     {
                        trMovPed.Cells.Add(createCell(isDivider, "", TextAlignment.Left));
                        trMovPed.Cells.Add(createCell(isDivider, "", TextAlignment.Left));
                        trMovPed.Cells.Add(createCell(isDivider, "", TextAlignment.Left));
                     }

                     // Green period numbers start at 1 and match the Greenperiod value used to
                     // find this row's output.
                     trMovPed.Cells.Add(createCell(isDivider, greenPeriod.ToString(), TextAlignment.Left));

                     addPhaseAndTimingCells(trMovPed, isDivider, os, outputMovPedGp);

                     // Option 0 has no arrival probability, so a dash fills the column and no
                     // footnote is recorded.
                     if (outputMovPedGp.Prob_ped_arrival_option == 0)
                     {
                        trMovPed.Cells.Add(createCell(isDivider, "-", TextAlignment.Center));
                     }
                     else
                     {
                        // The key is both recorded for the footnote table and shown as a
                        // superscript beside the probability, one decimal place.
                        string footnoteKey = getFootnoteKey(outputMovPedGp);

                        if (footnoteKey != null)
                        {
                           addFootnote(fnDict, footnoteKey);

                           trMovPed.Cells.Add(createSuperscriptCell(
                              isDivider,
                              footnoteKey,
                              outputMovPedGp.Prob_ped_arrival.ToString("F1")));
                        }
                     }

                     tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(trMovPed);
                  }

                  movPedNumber++;
               }
            }

            // The diagonal crossing belongs to the site rather than to a leg, so it follows all
            // leg sections under its own full width header.
            var outputMovPedDiagonal = os.OutputMovementPed_DiagonalCrossing;

            if (outputMovPedDiagonal != null)
            {
               var tr = new System.Windows.Documents.TableRow();

               tr.Background
                  = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

               TableCell tc =
                  new(new System.Windows.Documents.Paragraph(
                     new System.Windows.Documents.Run(
                        TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));

               tc.Padding = new Thickness(0, 3, 0, 3);
               tc.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;

               tr.Cells.Add(tc);

               tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tr);

               for (int greenPeriod = 1; greenPeriod <= outputMovPedDiagonal.Green_periods; greenPeriod++)
               {
                  var trDiagonal = new System.Windows.Documents.TableRow();

                  Output_movement_ped_gp outputMovPedGp =
                     outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                  // Unlike leg movements, each diagonal row repeats the id, crossing type and
                  // demand flow, and none of these cells uses divider styling.
                  trDiagonal.Cells.Add(createValueCell(outputMovPedDiagonal.Movement_ped.Display_id, TextAlignment.Left));

                  string crossingTypeKey = getCrossingTypeResourceKey(outputMovPedDiagonal);

                  if (crossingTypeKey != null)
                  {
                     trDiagonal.Cells.Add(createValueCell(
                        TryFindResource(crossingTypeKey) as string,
                        TextAlignment.Left));
                  }

                  trDiagonal.Cells.Add(createValueCell(outputMovPedDiagonal.Demand_flow_total.ToString("F0"), TextAlignment.Left));
                  trDiagonal.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left));

                  addPhaseAndTimingCells(trDiagonal, false, os, outputMovPedGp);

                  if (outputMovPedGp.Prob_ped_arrival_option == 0)
                  {
                     trDiagonal.Cells.Add(createValueCell("-", TextAlignment.Center));
                  }
                  else
                  {
                     string footnoteKey = getFootnoteKey(outputMovPedGp);

                     if (footnoteKey != null)
                     {
                        addFootnote(fnDict, footnoteKey);

                        // Here the superscript cell uses divider styling only when the footnote
                        // key is "3".
                        trDiagonal.Cells.Add(createSuperscriptCell(
                           footnoteKey == "3",
                           footnoteKey,
                           outputMovPedGp.Prob_ped_arrival.ToString("F1")));
                     }
                  }

                  tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(trDiagonal);
               }
            }
         }

         // Applied once after all sites are added so every row, headers included, gets the same
         // side padding.
         applyRowLeftRightPadding(tablerowgroupPedestrianActuationAnalysisOutput);

         // A template fragment, when present, decides footnote visibility; otherwise the standard
         // report setting with report ID 131 and fragment ID 13102 does. Every branch clears the
         // footnote rows, so hidden footnotes leave none behind and shown ones are not duplicated.
         if (UserRepTemplateReportFragment != null)
         {
            bool? nullableBool = UserRepTemplateReportFragment.FootnotesVisible;

            if (!nullableBool.Value)
            {
               tablerowgroupFootnote.Rows.Clear();
            }
            else
            {
               tablerowgroupFootnote.Rows.Clear();
               // Only keys met while building this table are passed, so unused footnotes are never
               // listed.
               PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
         }
         else if (UserSettingsManager.StandardReportSettings
                  .FirstOrDefault(s => s.ReportID == 131)
                  .StandardReportFragmentSettings
                  .FirstOrDefault(s => s.ReportFragmentID == 13102).FootnotesVisible)
         {
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, fnDict);
         }
         else
         {
            tablerowgroupFootnote.Rows.Clear();
         }
      }

      /// <summary>
      /// Adds the footnote text for the given key, unless it has already been added.
      /// </summary>
      /// <param name="fnDict">The footnotes collected so far.</param>
      /// <param name="key">Name of the key.</param>
      private void addFootnote(SortedDictionary<string, string> fnDict, string key)
      {
         // The footnote resource key is built from the key, so key "2" looks up
         // "reportPedestrianAnalysisPedestrianActuationFootnote_2"; a missing resource is stored
         // as null text.
         if (!fnDict.ContainsKey(key))
         {
            fnDict.Add(key, TryFindResource(string.Format("reportPedestrianAnalysisPedestrianActuationFootnote_{0}", key)) as string);
         }
      }

   }
}
