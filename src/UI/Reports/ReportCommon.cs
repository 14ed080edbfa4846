/*
 * Builds the pieces of the output reports as WPF flow-document elements: bordered table cells,
 * header paragraphs for bins and volume sets, and version lines. Each cell builder formats a
 * paragraph its own way and passes it to createCell, which adds the shared border. The header
 * builders clear a paragraph the caller supplies and refill it with an icon, a space and a text
 * run. Text, styles and brushes come from application resources found at run time, so
 * Application.Current must be set and those keys should be defined.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        /// <summary>
        /// Joins lines with a newline between them but none at the start or end. Null or empty
        /// lines are skipped, so they never leave blank lines; for example, appending "a", then "",
        /// then "b" gives "a\nb".
        /// </summary>
        public static void AppendLine(System.Text.StringBuilder sb, string line)
        {
            if (!string.IsNullOrEmpty(line))
            {
                if (sb.Length > 0)
                {
                    sb.AppendFormat("\n{0}", line);
                }
                else
                {
                    sb.Append(line);
                }
            }
        }

        /// <summary>
        /// Adds a one-cell row holding the text to the group; null text adds nothing, but an empty
        /// string still adds an empty row.
        /// </summary>
        public static void addRow(string resourceText, TableRowGroup rowGroup)
        {
            if (resourceText != null)
            {
                var para = new Paragraph();
                para.Inlines.Add(new Run(resourceText));

                var row = new TableRow();
                row.Cells.Add(new TableCell(para));

                rowGroup.Rows.Add(row);
            }
        }

        /// <summary>
        /// Gives null when the key is not found or the resource is not a string, so callers must
        /// expect a null result.
        /// </summary>
        private static string TryFindStringResource(string resourceName)
        {
            return Application.Current.TryFindResource(resourceName) as string;
        }

        /// <summary>
        /// When both a table and a column are given, the column only grows: its new pixel width is
        /// the larger of its current value and the text's measured width plus 20. For example, a 60
        /// px column and text measuring 75 px become 95 px wide. Header text is left-aligned with a
        /// 3-unit left margin.
        /// </summary>
        private static TableCell createHeaderCell(string text, Table table = null, TableColumn column = null)
        {
            if (column != null && table != null)
            {
                column.Width = new GridLength(Math.Max((double)column.Width.Value, TextWidth(table, text) + 20), GridUnitType.Pixel);
            }

            var para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Left;
            para.Margin = new Thickness(3, 0, 0, 0);
            return createCell(para);
        }

        /// <summary>
        /// Widens the column the same way as createHeaderCell, but centres the text and adds no
        /// margin.
        /// </summary>
        private static TableCell createValueCell(string text, Table table = null, TableColumn column = null)
        {
            if (column != null && table != null)
            {
                column.Width = new GridLength(Math.Max((double)column.Width.Value, TextWidth(table, text) + 20), GridUnitType.Pixel);
            }

            var para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Center;
            return createCell(para);
        }

        /// <summary>
        /// The column is widened from this cell's text alone, even when the cell spans more than
        /// one column.
        /// </summary>
        private static TableCell createSpanHeaderCell(string text, int rowSpan, int colSpan, Table table = null,
            TableColumn column = null)
        {
            if (column != null && table != null)
            {
                column.Width = new GridLength(Math.Max((double)column.Width.Value, TextWidth(table, text) + 20), GridUnitType.Pixel);
            }

            var para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Center;
            var cell = createCell(para);
            cell.TextAlignment = TextAlignment.Center;
            cell.RowSpan = rowSpan;
            cell.ColumnSpan = colSpan;
            return cell;
        }

        /// <summary>
        /// Same as createSpanHeaderCell, plus 5 units of padding above and below.
        /// </summary>
        private static TableCell createSpanIntersectionHeaderCell(string text, int rowSpan, int colSpan,
            Table table = null, TableColumn column = null)
        {
            if (column != null && table != null)
            {
                column.Width = new GridLength(Math.Max((double)column.Width.Value, TextWidth(table, text) + 20), GridUnitType.Pixel);
            }

            var para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Center;
            var cell = createCell(para);
            cell.TextAlignment = TextAlignment.Center;
            cell.RowSpan = rowSpan;
            cell.ColumnSpan = colSpan;
            cell.Padding = new Thickness(0, 5, 0, 5);
            return cell;
        }

        /// <summary>
        /// A highlighted value gets a yellow background on the main run only; the superscript run
        /// keeps no background. When the superscript style resource is missing, the cast gives null
        /// and the run is left unstyled.
        /// </summary>
        private static TableCell createLOSValueCell(string text, string superscript, bool isHighlighted)
        {
            Brush brush;
            switch (isHighlighted)
            {
                case true:
                    brush = Brushes.Yellow;
                    break;
                default:
                    brush = null;
                    break;
            }

            var para = new Paragraph();
            var mainRun = new Run(text);
            mainRun.Background = brush;
            para.Inlines.Add(mainRun);
            var superscriptRun = new Run(superscript);
            superscriptRun.Style = Application.Current.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(superscriptRun);
            para.TextAlignment = TextAlignment.Center;
            return createCell(para);
        }

        /// <summary>
        /// Every cell builder ends here, so all report cells share the 0.5 border. If the border
        /// brush resource is missing or is not a Brush, BorderBrush is null.
        /// </summary>
        private static TableCell createCell(Paragraph parag)
        {
            var cell = new TableCell()
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Application.Current.TryFindResource("brushDialogGroupBoxBorder") as Brush,
            };

            cell.Blocks.Add(parag);
            return cell;
        }

        /// <summary>
        /// Clears the paragraph first, so calling this again on the same paragraph replaces its
        /// header instead of appending to it. The caller's paragraph is returned so the call can be
        /// used inline.
        /// </summary>
        public static System.Windows.Documents.Paragraph AddVolumeBinInfo(SiteVolumeBin bin, Paragraph parag)
        {
            parag.Inlines.Clear();

            var icon = new Image();
            icon.Width = 19;
            icon.Height = 19;
            icon.Stretch = Stretch.None;
            icon.VerticalAlignment = VerticalAlignment.Top;
            icon.Source = SvgHelper.GetSiteVolumeBinIcon();
            icon.SnapsToDevicePixels = true;

            // All six preferred-copy size properties are set to the icon's 19 px, matching the
            // size the icon is drawn at.
            var run0 = new BitmappableInlineUIContainer(icon);
            run0.BaselineAlignment = BaselineAlignment.Center;
            run0.PreferredCopyHeight = icon.Height;
            run0.PreferredCopySourceHeight = icon.Height;
            run0.PreferredCopyMaxHeight = icon.Height;
            run0.PreferredCopyWidth = icon.Width;
            run0.PreferredCopySourceWidth = icon.Width;
            run0.PreferredCopyMaxWidth = icon.Width;

            parag.Inlines.Add(run0);
            parag.Inlines.Add(" ");

            var run = new Run();
            // Builds the text from the prefix, a space, the ID and the formatted names. A name
            // equal to "" becomes "NA"; a null name is not replaced and string.Format shows it as
            // empty. If the format resource is missing, string.Format gets a null format and
            // throws.
            run.Text = TryFindStringResource("reportHeaderSiteVolumeBinPrefix") + " " + bin.ID +
                       string.Format(TryFindStringResource("stringReportNameStringFormatSiteVolumeBinFolders"),
                           (bin.Name == "" ? "NA" : bin.Name), (bin.VolumeBinFolder.Name == "" ? "NA" : bin.VolumeBinFolder.Name));
            parag.Inlines.Add(run);
            // A direct cast, unlike the "as" casts elsewhere: a resource that exists but is not a
            // Style throws here.
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteName");
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Follows the same steps as AddVolumeBinInfo, using the set's VolumeBin name as the second
        /// name and its own prefix, format and paragraph style keys.
        /// </summary>
        public static System.Windows.Documents.Paragraph AddAssignVolumeSetInfo(AssignVolumeSet set, Paragraph parag)
        {
            parag.Inlines.Clear();

            var icon = new Image();
            icon.Width = 19;
            icon.Height = 19;
            icon.Stretch = Stretch.None;
            icon.VerticalAlignment = VerticalAlignment.Top;
            icon.Source = SvgHelper.GetAssignVolumeBinIcon();
            icon.SnapsToDevicePixels = true;

            var run0 = new BitmappableInlineUIContainer(icon);
            run0.BaselineAlignment = BaselineAlignment.Center;
            run0.PreferredCopyHeight = icon.Height;
            run0.PreferredCopySourceHeight = icon.Height;
            run0.PreferredCopyMaxHeight = icon.Height;
            run0.PreferredCopyWidth = icon.Width;
            run0.PreferredCopySourceWidth = icon.Width;
            run0.PreferredCopyMaxWidth = icon.Width;

            parag.Inlines.Add(run0);
            parag.Inlines.Add(" ");

            var run = new Run();
            // The "NA" rule is the same as for bins: only empty names are replaced, not null ones.
            run.Text = TryFindStringResource("reportHeaderAssignVolumeSetPrefix") + " " + set.ID +
                       string.Format(TryFindStringResource("stringReportNameStringFormatAssignVolumeBin"),
                           (set.Name == "" ? "NA" : set.Name), (set.VolumeBin.Name == "" ? "NA" : set.VolumeBin.Name));
            parag.Inlines.Add(run);
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork");
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Same layout as AddVolumeBinInfo, but with the assign-bin prefix, format and style keys;
        /// its second name comes from the bin's VolumeBinFolder.
        /// </summary>
        public static System.Windows.Documents.Paragraph AddAssignVolumeBinInfo(AssignVolumeBin bin, Paragraph parag)
        {
            parag.Inlines.Clear();

            var icon = new Image();
            icon.Width = 19;
            icon.Height = 19;
            icon.Stretch = Stretch.None;
            icon.VerticalAlignment = VerticalAlignment.Top;
            icon.Source = SvgHelper.GetAssignVolumeBinIcon();
            icon.SnapsToDevicePixels = true;

            var run0 = new BitmappableInlineUIContainer(icon);
            run0.BaselineAlignment = BaselineAlignment.Center;
            run0.PreferredCopyHeight = icon.Height;
            run0.PreferredCopySourceHeight = icon.Height;
            run0.PreferredCopyMaxHeight = icon.Height;
            run0.PreferredCopyWidth = icon.Width;
            run0.PreferredCopySourceWidth = icon.Width;
            run0.PreferredCopyMaxWidth = icon.Width;

            parag.Inlines.Add(run0);
            parag.Inlines.Add(" ");

            var run = new Run();
            // Both bin.Name and bin.VolumeBinFolder.Name are read, so VolumeBinFolder must not be
            // null.
            run.Text = TryFindStringResource("reportHeaderAssignVolumeBinPrefix") + " " + bin.ID +
                       string.Format(TryFindStringResource("stringReportNameStringFormatAssignVolumeBinFolders"),
                           (bin.Name == "" ? "NA" : bin.Name), (bin.VolumeBinFolder.Name == "" ? "NA" : bin.VolumeBinFolder.Name));
            parag.Inlines.Add(run);
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameScheme");
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Always returns a new paragraph with style and a 23-unit left indent set. When the site
        /// has no output set, the paragraph stays empty, so callers can add it either way.
        /// </summary>
        public static System.Windows.Documents.Paragraph AddSiteOutputVersion(Site site)
        {
            var parag = new Paragraph();
            parag.Margin = new Thickness(23, 0, 0, 0);
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphOutputVersion");
            parag.TextAlignment = TextAlignment.Left;
            if (!site.HasOutputset)
            {
                return parag;
            }

            var run = new Run();
            string s = "Output produced by MIMEVIA INTERSECTION Version: ";
            // The version string is read only from the most recent output set, after HasOutputset
            // has been checked above.
            run.Text = s + site.Outputset_Mostrecent.GetShortGeneratedByVersion();
            parag.Inlines.Add(run);
            return parag;
        }

        /// <summary>
        /// The text colour depends on isRoute: a route brush when true, a network brush otherwise.
        /// The colour is set before the output check, so an empty paragraph is also coloured.
        /// </summary>
        public static System.Windows.Documents.Paragraph AddNetworkOutputVersion(Network network, bool isRoute = false)
        {
            var parag = new Paragraph();
            parag.Margin = new Thickness(23, 0, 0, 0);
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphOutputVersion");
            if (!isRoute)
            {
                parag.Foreground = (Brush)Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundNetwork");
            }
            else
            {
                parag.Foreground = (Brush)Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundRoute");
            }

            parag.TextAlignment = TextAlignment.Left;

            // With no network output the styled paragraph is returned empty, just as
            // AddSiteOutputVersion does for a site with no output.
            if (!network.HasNetworkOutput)
            {
                return parag;
            }

            var run = new Run();
            string s = "Output produced by MIMEVIA INTERSECTION Version: ";
            run.Text = s + network.NetworkOutput.GetShortGeneratedByVersion();
            parag.Inlines.Add(run);
            return parag;
        }
    }
}
