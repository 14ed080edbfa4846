/*
 * Fills a WPF report paragraph with a summary of a site's phasing sequence, using text and font
 * size from application resources. When the site has an output set, the summary comes from the
 * current output sequence of the most recent output set. It shows the timing source, the
 * cycle-time basis, an optional green-split priority note, the sequence name, the input and output
 * phase lists, the reference phase and a variable-phase message. Otherwise it uses the site's
 * selected sequence and shows only the name, the input phases and the reference phase.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        public static Paragraph AddSiteMessageParagraph(Site site, Paragraph parag)
        {
            // Clearing first means the paragraph is rebuilt on each call, so calling it again on
            // the same paragraph replaces the summary rather than appending a second copy.
            parag.Inlines.Clear();
            parag.FontSize = (double)Application.Current.TryFindResource("outputReportFontSizeTableContent");
            string str;

            // The two branches produce different line sets; only the output-set branch reports
            // timing source, cycle basis, output phases and the variable-phase message.
            if (site.HasOutputset)
            {
                // Get info from current site
                Output_sequence oseq = site.Outputset_Mostrecent.CurrentOutputSequence;

                Run run0 = new Run();
                run0.FontWeight = FontWeights.Bold;
                run0.Text = Application.Current.TryFindResource("reportPhasingSummaryTimingSpecSourceSite") as string;
                parag.Inlines.Add(run0);
                parag.Inlines.Add(new LineBreak());

                Run run = new Run();
                run.FontWeight = FontWeights.Bold;
                // A Fixed cycle option means phase times were entered by the user; any other
                // option is reported as determined by the program.
                run.Text = oseq.Cycle_time_option == (int)Outputset_values.Cycle_option.Fixed ? Application.Current.TryFindResource("reportPhasingSummaryPhaseTimeSpecByUser") as string :
                                                                                                Application.Current.TryFindResource("reportPhasingSummaryPhaseTimeDeterByProgram") as string;
                parag.Inlines.Add(run);
                parag.Inlines.Add(new LineBreak());

                // The green-split priority line appears only when both conditions hold, so a Fixed
                // cycle suppresses it even if IsGreenSplitPriorityApplied is true.
                if (oseq.Cycle_time_option != (int)Outputset_values.Cycle_option.Fixed && oseq.IsGreenSplitPriorityApplied)
                {
                    Run run4 = new Run();
                    run4.FontWeight = FontWeights.Bold;
                    str = Application.Current.TryFindResource("reportPhasingSummaryGreenSplitPriorityAppliesMsgFormat") as string;
                    run4.Text = string.Format(str);
                    parag.Inlines.Add(run4);
                    parag.Inlines.Add(new LineBreak());
                }

                Run run1 = new Run();
                run1.FontWeight = FontWeights.Bold;
                str = Application.Current.TryFindResource("reportPhasingSummarySequenceNameStringFormat") as string;
                string nameText = string.Format(str, oseq.Sequence.Name);

                // The reduction note is added only if no input phase is variable. For example, 4
                // input phases and 3 output phases with none variable adds the note; the same
                // counts with one variable phase add nothing.
                if (oseq.Output_phases.Count != oseq.Sequence.Phases.Count && oseq.Sequence.Phases.Count(p => p.Is_variable) == 0)
                {
                    nameText += Application.Current.TryFindResource("reportPhasingSummaryPhaseReductionApplied") as string;
                }

                run1.Text = nameText;
                parag.Inlines.Add(run1);
                parag.Inlines.Add(new LineBreak());

                // Input sequence
                StringBuilder insb = new StringBuilder();

                // Joins phase names in sorted order with ", " placed only before the second and
                // later names, so there is no leading separator. A trailing "*" marks a variable
                // phase, e.g. A, B (variable), C gives "A, B*, C".
                foreach (Phase phase in oseq.Sequence.SortedPhases)
                {
                    if (insb.Length > 0)
                    {
                        insb.Append(", ");
                    }
                    var str2 = phase.Name;
                    if (phase.Is_variable)
                    {
                        str2 += "*";
                    }
                    insb.Append(str2);
                }

                Run run2 = new Run();
                run2.FontWeight = FontWeights.Bold;
                str = Application.Current.TryFindResource("reportPhasingSummaryInputSequenceStringFormat") as string;
                run2.Text = string.Format(str, insb.ToString());
                parag.Inlines.Add(run2);
                parag.Inlines.Add(new LineBreak());

                // Output sequence
                StringBuilder outsb = new StringBuilder();

                // Uses the same joining and "*" marking as the input list, but over the output
                // phases, so phases dropped from the output do not appear here.
                foreach (var outPhase in oseq.SortedOutputPhases)
                {
                    if (outsb.Length > 0)
                    {
                        outsb.Append(", ");
                    }
                    var str2 = outPhase.Phase.Name;

                    if (outPhase.Phase.Is_variable)
                    {
                        str2 += "*";
                    }
                    outsb.Append(str2);
                }

                Run run5a = new Run();
                run5a.FontWeight = FontWeights.Bold;
                str = Application.Current.TryFindResource("reportPhasingSummaryOutputSequenceStringFormat") as string;
                run5a.Text = string.Format(str, outsb.ToString());
                parag.Inlines.Add(run5a);
                parag.Inlines.Add(new LineBreak());

                Run run3 = new Run();
                run3.FontWeight = FontWeights.Bold;
                // The first phase flagged as reference is used. If none is flagged, the text after
                // the colon is empty, e.g. "Reference phase: ", instead of the phase label and
                // name.
                var refPhase = oseq.Sequence.Phases.FirstOrDefault(p => p.IsReferencePhase);
                run3.Text = string.Format("{0}: {1}",
                    Application.Current.TryFindResource("reportPhasingSummaryReferencePhase") as string,
                    refPhase == null ? "" : string.Format("{0} {1}", Application.Current.TryFindResource("reportPhasingSummaryPhase"), refPhase.Name));
                parag.Inlines.Add(run3);
                parag.Inlines.Add(new LineBreak());

                // This message is regular weight, unlike the bold lines above, and is the last
                // inline, so no line break follows it.
                if (oseq.Sequence.HasVariablePhase)
                {
                    Run runVP = new Run();
                    runVP.FontWeight = FontWeights.Regular;
                    runVP.Text = Application.Current.TryFindResource("reportPhasingSummarySequenceHasVariablePhaseMessage") as string;
                    parag.Inlines.Add(runVP);
                }
            }
            // No output set for current site
            else
            {
                // Without an output set, the first selected sequence in sorted order is
                // summarised.
                Sequence seq = site.SortedSequences.FirstOrDefault(s => s.Is_selected);

                Run run1a = new Run();
                run1a.FontWeight = FontWeights.Bold;
                str = Application.Current.TryFindResource("reportPhasingSummarySequenceNameStringFormat") as string;
                run1a.Text = string.Format(str, seq.Name);
                parag.Inlines.Add(run1a);
                parag.Inlines.Add(new LineBreak());

                StringBuilder inSb = new StringBuilder();

                foreach (Phase phase in seq.SortedPhases)
                {
                    if (inSb.Length > 0)
                    {
                        inSb.Append(", ");
                    }
                    var str2 = phase.Name;
                    if (phase.Is_variable)
                    {
                        str2 += "*";
                    }
                    inSb.Append(str2);
                }

                Run run2a = new Run();
                run2a.FontWeight = FontWeights.Bold;
                str = Application.Current.TryFindResource("reportPhasingSummaryInputSequenceStringFormat") as string;
                run2a.Text = string.Format(str, inSb.ToString());
                parag.Inlines.Add(run2a);
                parag.Inlines.Add(new LineBreak());

                Run run4b = new Run();
                run4b.FontWeight = FontWeights.Bold;
                // The reference-phase line is built the same way as in the output-set branch: the
                // first flagged phase, or an empty value after the colon if none is flagged.
                var refPhaseb = seq.Phases.FirstOrDefault(p => p.IsReferencePhase);
                run4b.Text = string.Format("{0}: {1}",
                    Application.Current.TryFindResource("reportPhasingSummaryReferencePhase") as string,
                    refPhaseb == null ? "" : string.Format("{0} {1}", Application.Current.TryFindResource("reportPhasingSummaryPhase"), refPhaseb.Name));
                parag.Inlines.Add(run4b);
                parag.Inlines.Add(new LineBreak());
            }

            // The same paragraph instance passed in is returned, now filled with the new inlines.
            return parag;
        }
    }
}
