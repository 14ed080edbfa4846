/*
 * Builds the heading paragraphs of WPF flow-document reports: a route-icon title for selected
 * routes or paths, and a site subtitle block made of title lines, category, site type, analysis
 * message and scenario details. Each method fills a Paragraph the caller supplies, clearing its
 * inlines unless told to keep them. It then applies a style and border looked up from application
 * resources and returns the same Paragraph, so calls can be chained. Text comes from resource keys
 * through TryFindStringResource and Application.TryFindResource. The two site subtitle overloads
 * differ in that the NetworkSite one adds an unconnected-leg note and chooses between
 * assign-scheme and network-site scenario details.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        /// <summary>
        /// When retainpreviousParagraph is true, the icon and title are appended after the
        /// paragraph's existing inlines instead of replacing them.
        /// </summary>
        public static Paragraph AddSelectedRoutesTitle(Paragraph parag, bool retainpreviousParagraph = false)
        {

            if (!retainpreviousParagraph)
            {
                parag.Inlines.Clear();
            }

            // The negative bottom margin of 4 draws the 19x19 icon lower in the line, so it sits
            // level with the title text rather than above it.
            System.Windows.Controls.Image img = new System.Windows.Controls.Image()
            {
                Width = 19,
                Height = 19,
                Stretch = Stretch.Fill,
                Margin = new Thickness(0, 0, 0, -4),
                Source = new BitmapImage(new Uri("pack://application:,,,/images/ROUTE_Layout 19.png")),
                SnapsToDevicePixels = true,
            };

            // Fant scaling resamples the bitmap more smoothly when it is drawn at the fixed 19x19
            // size.
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.Fant);

            // An Image is a UIElement, so it must be wrapped in an InlineUIContainer before it can
            // go into a Paragraph's Inlines.
            InlineUIContainer imageCont = new InlineUIContainer(img);
            parag.Inlines.Add(imageCont);

            parag.Inlines.Add(" ");

            Run rn = new Run();
            rn.Text = TryFindStringResource("tabTitleNetworkRouteSummary_SelectedRoutes");
            parag.Inlines.Add(rn);

            // The "as Style" cast gives null if the key is missing or is not a Style, which leaves
            // the paragraph unstyled instead of throwing.
            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Unlike the routes title, this always clears the paragraph.
        /// </summary>
        public static Paragraph AddSelectedPathsTitle(Paragraph parag, bool isAssignedPathsShown, bool isFixedPathsShown)
        {

            parag.Inlines.Clear();

            System.Windows.Controls.Image img = new System.Windows.Controls.Image()
            {
                Width = 19,
                Height = 19,
                Stretch = Stretch.Fill,
                Margin = new Thickness(0, 0, 0, -4),
                Source = new BitmapImage(new Uri("pack://application:,,,/images/ROUTE_Layout 19.png")),
                SnapsToDevicePixels = true,
            };

            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.Fant);

            InlineUIContainer imageCont = new InlineUIContainer(img);
            parag.Inlines.Add(imageCont);

            parag.Inlines.Add(" ");

            // Title chosen from the two flags: assigned and fixed gives the combined title,
            // assigned alone gives the assign title, and fixed alone gives the fixed title. With
            // both false the Run stays empty, so only the icon and a space are shown.
            Run rn = new Run();
            if (isAssignedPathsShown)
            {
                if (isFixedPathsShown)
                {
                    rn.Text = TryFindStringResource("tabTitleAssignDisplay_SelectedAssignFixedRoutes");
                }

                else
                {
                    rn.Text = TryFindStringResource("tabTitleAssignDisplay_SelectedAssignRoutes");
                }
            }

            else
            {
                if (isFixedPathsShown)
                {
                    rn.Text = TryFindStringResource("tabTitleAssignDisplay_SelectedFixedRoutes");
                }
            }

            parag.Inlines.Add(rn);

            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSiteNameScheme") as Style;
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Writes up to three title lines, the category, the site type, the analysis message and
        /// then the site scenario details into the paragraph.
        /// </summary>
        public static Paragraph AddSiteSubtitleInfo(SI.Data.Site site, Paragraph parag, bool isInputReport)
        {
            parag.Inlines.Clear();

            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            parag.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as Brush;
            // A 0.5 top border is the only edge drawn, separating the subtitle from the content
            // above it.
            parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

            if (site != null && site.Title != null)
            {
                // StringSplitOptions.None keeps blank lines as empty entries. For example,
                // "A\n\nB\nC" splits into ["A","","B","C"]. The output is then A, a break, an
                // empty line, a break and B, and C is dropped by the three-line limit below.
                string[] text = site.Title.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

                if (text.Length == 1)
                {
                    // An empty title splits into a single empty string, so "NA" is written. The
                    // step that follows then appends that empty string as a further Run.
                    if (text[0] == "")
                    {
                        parag.Inlines.Add(new Run("NA"));
                    }

                }

                if (text.Length != 0)
                {
                    parag.Inlines.Add(new Run(text[0]));
                }

                int k = 1;

                // k starts at 1 and stops before 3, so at most two more lines follow the first,
                // each preceded by a LineBreak.
                for (; k < 3 & k < text.Length; k++)
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(text[k]));
                }

                // The category line is skipped only when the display value is exactly "NA". The
                // resource string is used as the format with the category as argument {0}.
                if (site.Category_ForDisplay != "NA")
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(string.Format(Application.Current.TryFindResource("reporttextCategoryColon") as string, site.Category_ForDisplay));
                }
            }

            // Exceptions from the site type or analysis lookups are swallowed. The paragraph keeps
            // whatever was added before the failure, and the scenario details are still appended.
            // A null site is still passed to these helpers.
            try
            {
                string headerSiteTypeStr = getHeaderSiteTypeStr(site, isInputReport);

                if (!string.IsNullOrEmpty(headerSiteTypeStr))
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(headerSiteTypeStr));
                }

                string analysisMessage = getAnalysisMessage(site, isInputReport);

                if (!string.IsNullOrEmpty(analysisMessage))
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(analysisMessage));
                }

            }
            catch
            {
            }

            // Scenario details always come last, even when the site or its title is null.
            AddSiteScenarioInfo(parag, site);

            return parag;
        }

        /// <summary>
        /// NetworkSite version. isHighlighted marks the unconnected note with a yellow background,
        /// and retainPreviousParagraph works as in AddSelectedRoutesTitle.
        /// </summary>
        public static Paragraph AddSiteSubtitleInfo(SI.Data.NetworkSite nsite, Paragraph parag, bool isHighlighted, bool isInputReport, bool retainPreviousParagraph = false)
        {
            if (!retainPreviousParagraph)
            {
                parag.Inlines.Clear();
            }

            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            parag.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as Brush;
            parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

            // The null-conditional chain skips the whole title block if nsite, its Site or the
            // Title is null.
            if (nsite?.Site?.Title != null)
            {
                string[] text = nsite.Site.Title.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

                if (text.Length == 1)
                {
                    if (text[0] == "")
                    {
                        parag.Inlines.Add(new Run("NA"));
                    }

                }

                if (text.Length != 0)
                {
                    parag.Inlines.Add(new Run(text[0]));
                }

                int k = 1;

                for (; k < 3 & k < text.Length; k++)
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(text[k]));
                }

                if (nsite.Site.Category_ForDisplay != "NA")
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(string.Format(Application.Current.TryFindResource("reporttextCategoryColon") as string, nsite.Site.Category_ForDisplay));
                }
            }

            try
            {
                string headerSiteTypeStr = getHeaderSiteTypeStr(nsite, isInputReport);

                if (!string.IsNullOrEmpty(headerSiteTypeStr))
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(headerSiteTypeStr));
                }

                // The analysis message is taken from the site's network rather than from the site
                // itself.
                string analysisMessage = getAnalysisMessage(nsite.Network, isInputReport);

                if (!string.IsNullOrEmpty(analysisMessage))
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(analysisMessage));
                }

                // A site with no network leg connection gets an extra line with the unconnected
                // text. This runs inside the try, so a failure here is swallowed like the lookups
                // above.
                if (!nsite.HasNwLegConnection)
                {
                    parag.Inlines.Add(new LineBreak());

                    if (!isHighlighted)
                    {
                        parag.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetworkSite_Unconnected") as string));
                    }

                    else
                    {
                        parag.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetworkSite_Unconnected") as string) { Background = Brushes.Yellow });
                    }
                }
            }
            catch
            {
            }

            // A network with an AssignScheme gets the assign scenario details. Otherwise the
            // network-site scenario details are used.
            if (nsite.Network?.AssignScheme != null)
            {
                AddAssignScenarioInfo(parag, nsite.Network?.AssignScheme);
            }

            else
            {
                AddNetworkSiteScenarioInfo(parag, nsite);
            }

            return parag;
        }

    }


}
