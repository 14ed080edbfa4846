/*
 * Fills a WPF flow-document paragraph with a phasing summary for one network site, using message
 * texts and format strings looked up in the application's resources. When the site has no output
 * set, only the first selected input sequence is described: its name, its phase list and its
 * reference phase. Otherwise the current output sequence drives every line: timing source, how
 * phase times were obtained, lane blockage and green split notes, input and output phase lists,
 * reference phase, an optional offset line and a variable-phase note. The caller's paragraph is
 * cleared, refilled and returned as the same instance.
 */
namespace AlroVex.SI.UI.Reports
{
    #region Using directives

    using AlroVex.SI.Data;
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;

    #endregion Using directives

    static partial class ReportCommon
    {
        #region Public methods

        /// <summary>
        /// Fills parag from nsite and returns that same paragraph. The offset line is written only
        /// when hasPhasingSummaryfragment is true and the site has an output set. Every run is bold
        /// except the closing variable-phase note.
        /// </summary>
        public static Paragraph AddNetworkSiteMessageParagraph(NetworkSite nsite, Paragraph parag, 
            bool hasPhasingSummaryfragment)
        {
            // Clearing first lets a caller pass the same paragraph again without the old lines
            // piling up.
            parag.Inlines.Clear();
            // The resource must exist and hold a boxed double, because the unboxing cast throws on
            // null or on any other type.
            parag.FontSize = (double)Application.Current.TryFindResource("outputReportFontSizeTableContent");

            // No output set: describe the selected input sequence only
            if (nsite.SiteOutputset == null)
            {
                // The first selected sequence in sorted order is used. If none is selected, the
                // paragraph is returned empty.
                Sequence sq = nsite.SortedSequences.FirstOrDefault(s => s.Is_selected);
                if (sq == null)
                    return parag;

                // The format resource receives the sequence name as its only argument.
                Run sequenceRun = new Run
                                      {
                                          FontWeight = FontWeights.Bold,
                                          Text = string.Format(
                                              Application.Current.TryFindResource(
                                                  "reportPhasingSummarySequenceNameStringFormat") as string, sq.Name)
                                      };
                parag.Inlines.Add(sequenceRun);
                parag.Inlines.Add(new LineBreak());

                // The length check puts the ", " separator only between names, and a variable
                // phase gets a trailing "*". For example, phases A, B (variable) and C give "A,
                // B*, C".
                StringBuilder selectedPhases = new StringBuilder();
                foreach (Phase phase in sq.SortedPhases)
                {
                    if (selectedPhases.Length > 0)
                        selectedPhases.Append(", ");
                    string phaseName = phase.Name;
                    if (phase.Is_variable)
                        phaseName += "*";
                    selectedPhases.Append(phaseName);
                }

                Run selectedInputRun = new Run
                                           {
                                               FontWeight = FontWeights.Bold,
                                               Text = string.Format(
                                                   Application.Current.TryFindResource(
                                                       "reportPhasingSummaryInputSequenceStringFormat") as string,
                                                   selectedPhases.ToString())
                                           };
                // No line break is added after this run, so the reference-phase run follows it
                // directly.
                parag.Inlines.Add(selectedInputRun);

                Run selectedReferenceRun = new Run { FontWeight = FontWeights.Bold };
                // The lookup takes the first phase flagged as reference from the unsorted Phases
                // collection. If none is flagged, the line still shows the label and ": ",
                // followed by an empty value.
                Phase selectedReferencePhase = sq.Phases.FirstOrDefault(p => p.IsReferencePhase);
                selectedReferenceRun.Text =
                    String.Format("{0}: {1}",
                                  Application.Current.TryFindResource("reportPhasingSummaryReferencePhase") as string,
                                  selectedReferencePhase == null
                                      ? ""
                                      : String.Format("{0} {1}",
                                                      Application.Current.TryFindResource("reportPhasingSummaryPhase"),
                                                      selectedReferencePhase.Name));
                parag.Inlines.Add(selectedReferenceRun);
                parag.Inlines.Add(new LineBreak());
                return parag;
            }

            // From here on every line is built from this output sequence and its input Sequence.
            Output_sequence os = nsite.SiteOutputset.CurrentOutputSequence;

            /******************** Timing source ********************/
            Run t = new Run { FontWeight = FontWeights.Bold };
            // A site that is effectively coordinated names the network as its timing source. Any
            // other site names itself.
            t.Text = nsite.IsEffectiveCoordinated
                         ? Application.Current.TryFindResource("reportPhasingSummaryTimingSpecSourceNw") as string
                         : Application.Current.TryFindResource("reportPhasingSummaryTimingSpecSourceSite") as string;
            parag.Inlines.Add(t);
            parag.Inlines.Add(new LineBreak());

            Run run = new Run { FontWeight = FontWeights.Bold };
            // A Cycle_time_option of 3 picks the "specified by user" message. Every other value
            // picks the "determined by program" message.
            run.Text = os.Cycle_time_option == 3
                           ? Application.Current.TryFindResource("reportPhasingSummaryPhaseTimeSpecByUser") as string
                           : Application.Current.TryFindResource("reportPhasingSummaryPhaseTimeDeterByProgram") as string;
            parag.Inlines.Add(run);
            parag.Inlines.Add(new LineBreak());

            // The lane blockage and green split lines appear only when phase times were not
            // user-specified.
            if (os.Cycle_time_option != 3)
            {
                Run laneBlockageRun = new Run { FontWeight = FontWeights.Bold };
                // Option 0 reports lane blockage effects as not included. Any other value reports
                // them as included.
                laneBlockageRun.Text = os.Sequence.Lane_blockage_effect_option == 0
                                           ? Application.Current.TryFindResource("reportPhasingSummaryLaneBlockageEffectsNotIncluded") as string
                                           : Application.Current.TryFindResource("reportPhasingSummaryLaneBlockageEffectsIncluded") as string;
                parag.Inlines.Add(laneBlockageRun);
                parag.Inlines.Add(new LineBreak());

                if (os.IsGreenSplitPriorityApplied)
                {
                    // string.Format is called with no arguments, so the format resource must
                    // contain no placeholders.
                    Run greenSplitRun = new Run
                                            {
                                                FontWeight = FontWeights.Bold,
                                                Text = string.Format(
                                                    Application.Current.TryFindResource(
                                                        "reportPhasingSummaryGreenSplitPriorityAppliesMsgFormat") as string)
                                            };
                    parag.Inlines.Add(greenSplitRun);
                    parag.Inlines.Add(new LineBreak());
                }
            }

            /******************** Sequence ********************/
            Run sequenceNameRun = new Run { FontWeight = FontWeights.Bold };
            string text = string.Format(
                Application.Current.TryFindResource("reportPhasingSummarySequenceNameStringFormat") as string,
                os.Sequence.Name);
            // The reduction note is appended only when the output and input phase counts differ
            // and the sequence has no variable phase. For example, 4 input phases and 3 output
            // phases with none variable give the note. The same counts with one variable phase do
            // not.
            if (os.Output_phases.Count != os.Sequence.Phases.Count &&
                os.Sequence.Phases.Count(p => p.Is_variable) == 0)
            {
                text += Application.Current.TryFindResource("reportPhasingSummaryPhaseReductionApplied") as string;
            }
            sequenceNameRun.Text = text;
            parag.Inlines.Add(sequenceNameRun);
            parag.Inlines.Add(new LineBreak());

            // Built the same way as the selected-sequence list above, but here the list comes from
            // the output sequence's input Sequence.
            StringBuilder inputPhases = new StringBuilder();
            foreach (Phase phase in os.Sequence.SortedPhases)
            {
                if (inputPhases.Length > 0)
                    inputPhases.Append(", ");
                string phaseName = phase.Name;
                if (phase.Is_variable)
                    phaseName += "*";
                inputPhases.Append(phaseName);
            }

            Run inputRun = new Run
                               {
                                   FontWeight = FontWeights.Bold,
                                   Text = string.Format(
                                       Application.Current.TryFindResource(
                                           "reportPhasingSummaryInputSequenceStringFormat") as string,
                                       inputPhases.ToString())
                               };
            parag.Inlines.Add(inputRun);
            parag.Inlines.Add(new LineBreak());

            StringBuilder outputPhases = new StringBuilder();
            // Output phases take their names and variable marks from their underlying input Phase,
            // so both lists use the same naming.
            foreach (Output_phase outputPhase in os.SortedOutputPhases)
            {
                if (outputPhases.Length > 0)
                    outputPhases.Append(", ");
                string phaseName = outputPhase.Phase.Name;
                if (outputPhase.Phase.Is_variable)
                    phaseName += "*";
                outputPhases.Append(phaseName);
            }

            Run outputRun = new Run
                                {
                                    FontWeight = FontWeights.Bold,
                                    Text = string.Format(
                                        Application.Current.TryFindResource(
                                            "reportPhasingSummaryOutputSequenceStringFormat") as string,
                                        outputPhases.ToString())
                                };
            parag.Inlines.Add(outputRun);
            parag.Inlines.Add(new LineBreak());

            /******************** Reference Phase ********************/
            Run r2 = new Run { FontWeight = FontWeights.Bold };
            // As in the no-output branch, the first flagged phase of the unsorted collection is
            // used, and a missing one leaves the value empty.
            Phase referencePhase = os.Sequence.Phases.FirstOrDefault(p => p.IsReferencePhase);
            r2.Text =
                String.Format("{0}: {1}",
                              Application.Current.TryFindResource("reportPhasingSummaryReferencePhase") as string,
                              referencePhase == null
                                  ? ""
                                  : String.Format("{0} {1}", Application.Current.TryFindResource(
                                                                 "reportPhasingSummaryPhase"), referencePhase.Name));
            // No trailing break follows here. The offset and variable-phase blocks each start with
            // their own LineBreak, so the paragraph never ends on an empty line.
            parag.Inlines.Add(r2);

            /******************** Offset ********************/
            if (hasPhasingSummaryfragment)
            {
                // The offset is shown as NA in three cases: no site qualifies for offset output,
                // the network has exactly one signal site and no CCG, or it has exactly one CCG
                // and no signal site outside a CCG.
                if (nsite.Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() == 0 ||
                    (nsite.Network.SortedSignalNetworkSites.Count() == 1 &&
                     nsite.Network.SortedNetworkCCGs.Count() == 0) ||
                    (nsite.Network.SortedNetworkCCGs.Count() == 1 &&
                     nsite.Network.SortedSignalNetworkSites_NotInCCG.Count() == 0))
                {
                    parag.Inlines.Add(new LineBreak());
                    // This text is a literal rather than a resource string.
                    Run r = new Run { FontWeight = FontWeights.Bold, Text = "Offset: NA" };
                    parag.Inlines.Add(r);
                }
                else
                {
                    // The offset counts as program-computed only when SignalOffsetOption is 0 and
                    // the site, or some site of its CCG, lies on a route used for offset
                    // calculation. Every other option value reports a user offset.
                    bool isProgramOffset = false;
                    if (nsite.Network.SignalOffsetOption == 0)
                    {
                        // The site qualifies directly if any offset-calculation route contains it.
                        isProgramOffset = nsite.Network.SortedRoutesForOffsetsCalc.Any(x => x.SortedSites.Contains(nsite));

                        if (nsite.NetworkCCG != null)
                        {
                            var ccgSites = nsite.NetworkCCG.SortedNetworkSites;
                            // A site that is not on such a route still qualifies when another site
                            // in its CCG is on one, so all CCG members report the same source.
                            if (nsite.Network.SortedRoutesForOffsetsCalc
                                    .SelectMany(o => o.SortedSites.Where(s => ccgSites.Contains(s))).Count() > 0)
                                isProgramOffset = true;
                        }
                    }

                    parag.Inlines.Add(new LineBreak());
                    Run offsetRun = new Run { FontWeight = FontWeights.Bold };
                    // Format F0 rounds to whole seconds, so 12.6 prints as "13". A program offset
                    // reads NwSiteOffset from the output set, and a user offset reads the site's
                    // own Offset.
                    offsetRun.Text = string.Format("Offset: {0} seconds ({1})",
                                                   isProgramOffset
                                                       ? nsite.SiteOutputset.NwSiteOffset.ToString("F0")
                                                       : nsite.Offset.ToString("F0"),
                                                   isProgramOffset ? "Program" : "User");
                    parag.Inlines.Add(offsetRun);
                }
            }

            // This note is the only run in regular weight, which sets it apart from the bold
            // summary lines above.
            if (os.Sequence.HasVariablePhase)
            {
                parag.Inlines.Add(new LineBreak());
                Run r = new Run
                            {
                                FontWeight = FontWeights.Regular,
                                Text = Application.Current.TryFindResource("reportPhasingSummarySequenceHasVariablePhaseMessage") as string
                            };
                parag.Inlines.Add(r);
            }

            // The same paragraph instance that was passed in is returned, now refilled.
            return parag;
        }
        #endregion
    }
}
