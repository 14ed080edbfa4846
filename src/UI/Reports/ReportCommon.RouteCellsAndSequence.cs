/*
 * Builds WPF flow-document parts for reports: styled table cells for route names and path IDs and
 * names, a cell holding a colour picker bound to a route's colour, and a paragraph that summarises
 * a phase sequence. Styles, palettes, font size and text formats are looked up in application
 * resources each time a part is built. The summary helper clears and refills a paragraph the
 * caller supplies rather than creating a new one.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.Data;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using System.Windows.Data;
using AlroVex.SI.UI.Classes;
using System.Globalization;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        private static TableCell createRouteNameCell(Route route)
        {
            // A name that is exactly empty shows "NA"; any other value, including null, is used as
            // it is.
            Paragraph paragraph = new Paragraph(new Run() { Text = route.Name == "" ? "NA" : route.Name });
            // If the style resource is absent, the `as` cast yields null and the paragraph keeps
            // its default style.
            paragraph.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
            return new TableCell(paragraph);
        }

        private static TableCell createRouteColourCell(Route route)
        {
            IntToColorConverter colorConverter;

            ColorPicker cp = new ColorPicker()
            {
                ShowDropDownButton = true,
                ShowAvailableColors = true,
                ShowRecentColors = true,
                ShowStandardColors = false
            };

            // Both palettes come from resources that must hold Color arrays; each colour becomes
            // an item with an empty name.
            cp.AvailableColors = new ObservableCollection<ColorItem>(
                ((Color[])Application.Current.TryFindResource("ColorPickerThemeColours")).Cast<Color>()
                .Select(c => new ColorItem(c, "")));

            cp.StandardColors = new ObservableCollection<ColorItem>(
                ((Color[])Application.Current.TryFindResource("ColourPickerStandardColours")).Cast<Color>()
                .Select(c => new ColorItem(c, "")));

            colorConverter = new IntToColorConverter();

            // A colour of 0 counts as unset, so the route itself is given green's integer value
            // before binding; building the cell changes the model.
            if (route.Colour == 0)
            {
                route.Colour = (int)colorConverter.ConvertBack(Color.FromRgb(0, 128, 0), typeof(int), null, CultureInfo.CurrentCulture);
            }

            // The binding path "Colour" resolves against this DataContext, so the picker reads and
            // writes this route.
            cp.DataContext = route;

            // TwoWay mode with the converter sends a picked colour back into route.Colour as an
            // int.
            cp.SetBinding(ColorPicker.SelectedColorProperty, new Binding()
            {
                Path = new PropertyPath("Colour"),
                Mode = BindingMode.TwoWay,
                NotifyOnSourceUpdated = true,
                NotifyOnTargetUpdated = true,
                Converter = new IntToColorConverter()
            });

            return new TableCell(new BlockUIContainer(cp));
        }

        private static TableCell createAssignPathIDCell(OutputAssignODRoute path)
        {
            Paragraph paragraph = new Paragraph(new Run() { Text = path.RouteID_ForReports });
            paragraph.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
            return new TableCell(paragraph);
        }

        private static TableCell createAssignPathNameCell(OutputAssignODRoute path)
        {
            Paragraph paragraph = new Paragraph(new Run() { Text = path.Name });
            paragraph.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
            return new TableCell(paragraph);
        }

        public static Paragraph AddInputSequenceMessageParagraph(Sequence seq, Paragraph parag)
        {
            // Clearing first lets the same paragraph be refilled on repeated calls without
            // duplicating text.
            parag.Inlines.Clear();
            parag.FontSize = (double)Application.Current.TryFindResource("outputReportFontSizeTableContent");
            parag.Margin = new Thickness(0);

            Run run1 = new Run() { FontWeight = FontWeights.Bold };
            string name = string.Format(Application.Current.TryFindResource("reportPhasingSummarySequenceNameStringFormat") as string, seq.Name);
            run1.Text = name;
            parag.Inlines.Add(run1);
            parag.Inlines.Add(new LineBreak());

            Run run2 = new Run() { FontWeight = FontWeights.Bold };
            // Only the first phase flagged as reference is shown; if none is flagged, the label is
            // followed by ": " and nothing else.
            Phase phase = seq.Phases.FirstOrDefault(p => p.IsReferencePhase);
            run2.Text = string.Format("{0}: {1}",
                Application.Current.TryFindResource("reportPhasingSummaryReferencePhase") as string,
                phase == null ? "" : string.Format("{0} {1}", Application.Current.TryFindResource("reportPhasingSummaryPhase"), phase.Name));

            parag.Inlines.Add(run2);
            parag.Inlines.Add(new LineBreak());

            StringBuilder sb = new StringBuilder();
            // Example: sorted phases A, B (variable) and C give "A, B*, C"; a separator is added
            // only once the builder already holds text.
            foreach (Phase phase2 in seq.SortedPhases)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                string phaseName = phase2.Name;
                if (phase2.Is_variable)
                {
                    phaseName += "*";
                }
                sb.Append(phaseName);
            }
            Run run3 = new Run() { FontWeight = FontWeights.Bold };
            run3.Text = string.Format(Application.Current.TryFindResource("reportPhasingSummaryInputSequenceStringFormat") as string, sb.ToString());
            parag.Inlines.Add(run3);

            // The returned paragraph is the same object that was passed in.
            return parag;
        }
    }
}
