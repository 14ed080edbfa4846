/*
 * Builds the vehicle-flow summary section of a site report as WPF flow-document blocks. For each
 * sorted output leg that has possible and existing movements starting from that leg's own
 * orientation, it adds a coloured leg heading. Then, for each of those movements, it adds a class
 * heading, a demand-percent graphic, one summary table per selected movement class and a combined
 * table. The class set depends on Settings.UTurnsAreOnLeft. An explanation with text and an image
 * is appended for report settings that match the IDs checked at the end, and every block is added
 * to Section.Blocks in the order built.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteMovementSummaryVehFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Functions
        protected override void BindData(bool changedDataSet, bool generatingFirstExportReport)
        {
            // Gives [3, 5, 6] when U-turns are on the left and [2, 3, 5, 6] otherwise; this set
            // filters every table and drives the per-class loop below. The cast gives both
            // collection expressions one type.
            var siteSelectedMovementClasses =
                Settings.UTurnsAreOnLeft
                    ? [3, 5, 6]
                    : (IEnumerable<int>)[2, 3, 5, 6];

            var outputLegs = Site.Reportable.SortedOutputLegs;

            // A leg with no qualifying movement adds nothing to the document.
            foreach (var outputleg in outputLegs)
            {
                // Deferred query: the inner foreach enumerates it again, so its filter runs once
                // more there.
                var selectedmovements = outputleg.OutputMovVehODs.Where(
                    i => i.Origin == outputleg.Orientation &&
                         i.MovVehOD.IsPossibleAndExisting);

                var movementsSummary = selectedmovements.Where(
                    i => i.Origin == outputleg.Orientation &&
                         i.MovVehOD.IsPossibleAndExisting).ToList();

                if (movementsSummary.Count == 0) continue;

                // Deferred as well; each inner iteration sums it afresh.
                var outputMovVehODMCs =
                    movementsSummary.SelectMany(outputMovement => outputMovement.OutputMovVehODMCs)
                        .Where(o => siteSelectedMovementClasses.Contains(o.MC_class));

                // Totals VolumeForSeparate over every existing leg of the site, not only this one.
                // A record counts if either its MC_class or its movement's base class is 2, 3, 5
                // or 6, so this value is the same for every leg.
                var totalVolumeofMovement = Site.SortedExistingLegs.Sum(
                    l => l.SortedExistingMovVehODs.SelectMany(
                            mv => mv.ExistingMovVehODMCs.Where(
                                m => m.MC_class is 2 or 3 or 5 or 6 ||
                                     m.Movement_class.Base_class is 2 or 3 or 5 or 6))
                        .Sum(mov => mov.VolumeForSeparate));

                // Scales that total against the site-wide VolumeTotalForPercentage sum; for
                // example 400 over 1000 gives 40.
                var PercentArrivalVolume = totalVolumeofMovement / Site.SortedExistingLegs.Sum(l => l.SortedExistingMovVehODs.Sum(m => m.VolumeTotalForPercentage)) * 100;

                // First() cannot throw here because legs with an empty summary were skipped above.
                var legName = new Bold(
                        new Run(Environment.NewLine +
                                LanguageController.GetStringForWordOrPhrase("incomingapproach:",
                                    "Incoming Approach: ") +
                                movementsSummary.First().MovVehOD.Movement.SChar + "-" +
                                outputleg.Leg.Name)
                    { FontSize = 14 });

                // The colour key is ApproachColourCode followed by the orientation's integer
                // value, so each approach gets its own heading colour.
                Section.Blocks.Add(
                        new Paragraph(
                            new Bold(legName)
                            {
                                Foreground = new SolidColorBrush(
                                    MathsAndUiAdditionalFunctions.ReturnTheColourFromString(
                                        Settings.ApproachColourCode + (int)outputleg.Orientation)),
                                FontSize = 18
                            })
                        {
                            // Keeps the leg heading on the same page as the block that follows it.
                            KeepWithNext = true,
                            TextAlignment = TextAlignment.Center,
                            Margin = new Thickness(10, 15, 0, 0)
                        });

                foreach (var mov in selectedmovements)
                {
                    // Replaces the site total with this leg's selected-class volume; nothing here
                    // depends on mov, so every movement of a leg gets the same dmdPercent, e.g.
                    // 200 / 40 = 5.
                    totalVolumeofMovement = outputMovVehODMCs.Sum(o => o.MovVehODMC.VolumeForSeparate);
                    var dmdPercent = totalVolumeofMovement / PercentArrivalVolume;

                    if (mov.MovVehOD.IsPossibleAndExisting)
                    {
                        Section.Blocks.Add(
                                   new Paragraph(
                                       new Bold(
                                           new Run(Environment.NewLine +
                                                   LanguageController.GetStringForWordOrPhrase("movementclasssolo", "Movement Class: ") +
                                                   mov.MovVehOD.Movement.SChar + "-" +
                                                   outputleg.Leg.Name + Settings.TurnChar))
                                       {
                                           FontSize = 14
                                       }));


                        // When the drawing call returns null, no percent row is added for this
                        // movement.
                        var percentRow = GraphicController.DrawDMDPercentForMovement(10, dmdPercent);

                        if (percentRow != null)
                        {
                            Section.Blocks.Add(new BlockUIContainer(percentRow));
                        }
                    }

                    // Adds one table per class in the set's order, even when the movement has no
                    // records of that class; these calls pass null for the legs argument.
                    foreach (var mc in siteSelectedMovementClasses)
                    {
                        var movementClassODMCs = mov.OutputMovVehODMCs.Where(m => m.MC_class == mc);
                        Section.Blocks.Add(GraphicController.DrawSummaryVehFlowTable(movementClassODMCs, Settings, null));
                    }

                    // The combined table holds all selected classes and, unlike the per-class
                    // tables, receives the output legs.
                    Section.Blocks.Add(GraphicController.DrawSummaryVehFlowTable(
                        mov.OutputMovVehODMCs.Where(o => siteSelectedMovementClasses.Contains(o.MC_class)), Settings, outputLegs));
                }
            }

            // The explanation is appended once for each report-103 setting that includes fragment
            // 10301, after all leg sections.
            foreach (var standardReportSetting in Settings.StandardReportSettings.Where(
                         s => s.ReportID == 103))
            {
                if (standardReportSetting.StandardReportFragmentSettings.Any(
                        s => s.ReportFragmentID == 10301))
                {
                    var graphic =
                        AlroVex.Resources.UI.ReportFragments.Graphics.Reports.bmp207;
                    var bitmap = new BitmapImage();
                    // UriSource must be set between BeginInit and EndInit; OnLoad makes the image
                    // load fully when EndInit runs.
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(graphic, UriKind.Relative);
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();

                    Section.Blocks.Add(
                       new Paragraph(
                            new Bold(new Run(LanguageController.GetStringForWordOrPhrase(
                                 "explanationofresults:", "Explanation of Results")))
                            {
                                FontSize = 14
                            }));
                    Section.Blocks.Add(
                        new Paragraph(new Run(
                            FileController.GetFormattedTextFromReportString(LanguageController.GetStringForParagraph(
                                   "summaryvehflowtextpart1"))))
                        {
                            FontSize = 14
                        });
                    // Wraps the image in a BlockUIContainer so it can sit in the flow document,
                    // scaled uniformly and laid out left to right.
                    Section.Blocks.Add(
                        new BlockUIContainer(
                                new System.Windows.Controls.Image
                                { Source = bitmap, Stretch = Stretch.Uniform, Margin = new Thickness(0) })
                        { FlowDirection = FlowDirection.LeftToRight });
                    // A closing paragraph describes the percent-of-demand-volume column.
                    Section.Blocks.Add(
                        new Paragraph(new Run(
                            FileController.GetFormattedTextFromReportString(
                                    LanguageController.GetStringForParagraph("percentOfDemandVolumeColInfo"))))
                        {
                            FontSize = 14
                        });
                }
            }
        }
        #endregion
    }
}
