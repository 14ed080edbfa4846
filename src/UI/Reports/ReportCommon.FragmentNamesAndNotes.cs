/*
 * Builds small pieces of WPF flow-document reports: styled heading paragraphs for report
 * fragments, and one-line note rows that say which LOS method, delay formula and queue formula
 * apply to a site, network, network site or CCG. The paragraph helpers fill and style a Paragraph
 * supplied by the caller, then return it so the call can be nested or chained. The row helpers
 * append resource text to the caller's TableRowGroup through addRow. The per-type overloads only
 * pick the right setting from the model object and pass it to a shared worker, so wording and
 * branching live in one place.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        #region NON MODELLED DATA

        /// <summary>
        /// Adds the fuel-emissions cost note as a small run coloured with the note brush. The `as`
        /// casts give null instead of throwing when a resource key is missing or holds another
        /// type.
        /// </summary>
        public static Paragraph AddEmissionsMessageParagraph(Paragraph parag)
        {
            parag.Margin = new Thickness(0);
            Run run = new(Application.Current.TryFindResource("reportFuelEmissionsCostBlueText") as string);
            run.Foreground = Application.Current.TryFindResource("brushTextBlockNote") as SolidColorBrush;
            run.FontSize = 11;
            parag.Inlines.Add(run);
            return parag;
        }

        public static Paragraph AddReportFragmentName(string name, Paragraph parag)
        {
            Run run = new Run();
            // The trailing dashes draw a rule after the name, so a plain-text heading still stands
            // out from the body text.
            run.Text = name + "  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -";
            parag.Inlines.Add(run);
            parag.TextAlignment = TextAlignment.Left;
            parag.FontSize = 11;
            parag.FontWeight = FontWeights.Bold;
            // Leaves 15 units above and 10 below, which separates consecutive fragments.
            parag.Margin = new Thickness(0, 15, 0, 10);
            return parag;
        }
                
        /// <summary>
        /// The site, network and route heading helpers differ only in the background brush key; all
        /// three share the same title style.
        /// </summary>
        public static Paragraph AddSiteReportFragmentName(string name, Paragraph parag)
        {
            Run run = new Run();
            run.Text = name;
            parag.Inlines.Add(run);
            parag.Margin = new Thickness(0, 15, 0, 10);
            parag.Background = Application.Current.TryFindResource("reportBrushSI5MainColor") as Brush;
            // The direct cast throws if the resource exists but is not a Style. The Margin and
            // Background set here are local values, so in WPF they override any setters this style
            // has for the same properties.
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphTitle");
            return parag;
        }

        public static Paragraph AddNetworkReportFragmentName(string name, Paragraph parag)
        {
            Run run = new Run();
            run.Text = name;
            parag.Inlines.Add(run);
            parag.Margin = new Thickness(0, 15, 0, 10);
            parag.Background = Application.Current.TryFindResource("reportBrushSI5MainColorNetwork") as Brush;
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphTitle");
            return parag;
        }

        public static Paragraph AddRouteReportFragmentName(string name, Paragraph parag)
        {
            Run run = new Run();
            run.Text = name;
            parag.Inlines.Add(run);
            parag.Margin = new Thickness(0, 15, 0, 10);
            parag.Background = Application.Current.TryFindResource("reportBrushSIMainColorRoute") as Brush;
            parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphTitle");
            return parag;
        }
        #endregion

        #region ROW GROUP
        /// <summary>
        /// Site reads the LOS method from its own ModelSetting. NetworkSite and NetworkCCG read the
        /// network-wide Site_los_method and pass true, which selects the network wording.
        /// </summary>
        public static void AddRowLOSMethod(Site           site,   TableRowGroup rowGroup)   { AddRowLOSMethod(false, site.ModelSetting.Los_method, rowGroup); }
        public static void AddRowLOSMethod(NetworkSite    nwSite, TableRowGroup rowGroup)   { AddRowLOSMethod(true,  nwSite.Network.Site_los_method, rowGroup); }
        public static void AddRowLOSMethod(NetworkCCG     ccg,    TableRowGroup rowGroup)   { AddRowLOSMethod(true,  ccg.Network.Site_los_method, rowGroup); }

        public static void AddRowLOSMethod(bool forNetwork, int losMethod, TableRowGroup rowGroup)
        {
            var key = forNetwork ? "reportLOSMethodDescrip_Method_Network" : "reportLOSMethodDescrip_Method_Site";
            // For example, forNetwork false with losMethod 3 looks up "enumSILOSMethods_3" and
            // inserts that name into the {0} slot of the site description string.
            addRow(string.Format(TryFindStringResource(key), TryFindStringResource("enumSILOSMethods_" + losMethod)), rowGroup);
        }

        public static void AddRowMovementLOSFMessage(Site        site,   TableRowGroup rowGroup)   { AddRowMovementLOSFMessage(site.ModelSetting.Los_method,           rowGroup); }
        public static void AddRowMovementLOSFMessage(NetworkSite nwSite, TableRowGroup rowGroup)   { AddRowMovementLOSFMessage(nwSite.Network.Site_los_method,       rowGroup); }

        public static void AddRowMovementLOSFMessage(int losMethod, TableRowGroup rowGroup)
        {
            // Only LOS methods 2 and 6 get the LOS F note. For any other value, no row is added.
            if (losMethod == 2 || losMethod == 6)
                addRow(TryFindStringResource("reportMovementSummaryLOSFMessage"), rowGroup);
        }

        public static void AddRowLaneLOSFMessage(Site        site,   TableRowGroup rowGroup)   { AddRowLaneLOSFMessage(site.ModelSetting.Los_method, rowGroup); }
        public static void AddRowLaneLOSFMessage(NetworkSite nwSite, TableRowGroup rowGroup)   { AddRowLaneLOSFMessage(nwSite.Network.Site_los_method, rowGroup); }
        public static void AddRowLaneLOSFMessage(NetworkCCG  ccg,    TableRowGroup rowGroup)   { AddRowLaneLOSFMessage(ccg.Network.Site_los_method, rowGroup); }

        public static void AddRowLaneLOSFMessage(int losMethod, TableRowGroup rowGroup)
        {
            if (losMethod == 2 || losMethod == 6)
                addRow(TryFindStringResource("reportLaneSummaryLOSFMessage"), rowGroup);
        }

        /// <summary>
        /// The HCM flag is checked first, so it wins when both flags are set. Otherwise, excluding
        /// geometric delay selects the MIMEVIA1 text, and neither flag selects MIMEVIA2.
        /// </summary>
        public static void AddRowDelayEquationUsed(Network network, TableRowGroup rowGroup)
        {
            if (network.Is_hcm_delay_formula_applied)
                addRow(TryFindStringResource("reportDelayFormulaHCM"), rowGroup);
            else if (network.Is_geometric_delay_excluded)
                addRow(TryFindStringResource("reportDelayFormulaMIMEVIA1"), rowGroup);
            else
                addRow(TryFindStringResource("reportDelayFormulaMIMEVIA2"), rowGroup);
        }

        /// <summary>
        /// Same precedence as the Network overload, applied to the network that owns this site.
        /// </summary>
        public static void AddRowDelayEquationUsed(NetworkSite nSite, TableRowGroup rowGroup)
        {
            if (nSite.Network.Is_hcm_delay_formula_applied)
                addRow(TryFindStringResource("reportDelayFormulaHCM"), rowGroup);
            else if (nSite.Network.Is_geometric_delay_excluded)
                addRow(TryFindStringResource("reportDelayFormulaMIMEVIA1"), rowGroup);
            else
                addRow(TryFindStringResource("reportDelayFormulaMIMEVIA2"), rowGroup);
        }

        /// <summary>
        /// A standalone site takes its flags from SiteModelParameter rather than from a network.
        /// </summary>
        public static void AddRowDelayEquationUsed(Site site, TableRowGroup rowGroup)
        {
            if (site.SiteModelParameter.Is_hcm_delay_formula_applied)
                addRow(TryFindStringResource("reportDelayFormulaHCM"), rowGroup);
            else if (site.SiteModelParameter.Is_geometric_delay_excluded)
                addRow(TryFindStringResource("reportDelayFormulaMIMEVIA1"), rowGroup);
            else
                addRow(TryFindStringResource("reportDelayFormulaMIMEVIA2"), rowGroup);
        }

        public static void AddRowDelayEquationUsed(NetworkCCG ccg, TableRowGroup rowGroup)
        {
             // A CCG reports the formula of its first sorted site, which treats every site in the
             // group as using the same network settings. First throws InvalidOperationException
             // when the group has no sites.
             AddRowDelayEquationUsed(ccg.SortedNetworkSites.First(), rowGroup);
        }

        /// <summary>
        /// At network level there is no signal check: only the HCM queue flag decides the text.
        /// </summary>
        public static void AddRowQueueEquationUsed(Network network, TableRowGroup rowGroup)
        {
            if (network.Is_hcm_queue_formula_applied)
                addRow(TryFindStringResource("reportQueueFormulaHCM"), rowGroup);
            else
                addRow(TryFindStringResource("reportQueueFormulaMIMEVIA"), rowGroup);
        }

        public static void AddRowQueueEquationUsed(NetworkSite nSite, TableRowGroup rowGroup)
        {
            // Sites without signals always get the alternate MIMEVIA text, whatever the HCM flag
            // says. Only signalised sites consult the network's queue flag.
            if (!nSite.Site.IsSignals)
                addRow(TryFindStringResource("reportQueueFormulaMIMEVIAAlternate"), rowGroup);
            else if (nSite.Network.Is_hcm_queue_formula_applied)
                addRow(TryFindStringResource("reportQueueFormulaHCM"), rowGroup);
            else
                addRow(TryFindStringResource("reportQueueFormulaMIMEVIA"), rowGroup);
        }

        public static void AddRowQueueEquationUsed(Site site, TableRowGroup rowGroup)
        {
            // Same branching as the NetworkSite overload, but the flag comes from the site's own
            // SiteModelParameter.
            if (!site.IsSignals)
                addRow(TryFindStringResource("reportQueueFormulaMIMEVIAAlternate"), rowGroup);
            else if (site.SiteModelParameter.Is_hcm_queue_formula_applied)
                addRow(TryFindStringResource("reportQueueFormulaHCM"), rowGroup);
            else
                addRow(TryFindStringResource("reportQueueFormulaMIMEVIA"), rowGroup);
        }

        public static void AddRowQueueEquationUsed(NetworkCCG ccg, TableRowGroup rowGroup)
        {
            // As with the delay row, the group's first sorted site stands for the whole CCG, and
            // an empty group throws.
            AddRowQueueEquationUsed(ccg.SortedNetworkSites.First(), rowGroup);
        }

        public static void AddRowArrivalFlowsNote(TableRowGroup rowGroup)
        {
            // Uses the intersection-summary variant of the arrival-flows note.
            // AddRowArrivalFlowsNote2 uses the general one.
            addRow(TryFindStringResource("reportIntersectionSummaryArrivalFlowsNote"), rowGroup);
        }

        public static void AddRowArrivalFlowsNote2(TableRowGroup rowGroup)
        {
            addRow(TryFindStringResource("reportArrivalFlowsNote"), rowGroup);
        }

        public static void AddRowLaneChangesNote(TableRowGroup rowGroup)
        {
            // Reuses the lane-changes note text from a dialog string rather than a report-specific
            // key.
            addRow(TryFindStringResource("dialogtextNetworkSiteLaneChangesDialogNote"), rowGroup);
        }

        public static void AddRowShortlaneEffect(TableRowGroup rowGroup)
        {
            addRow(TryFindStringResource("reportShortlaneEffectMessage"), rowGroup);
        }

        /// <summary>
        /// The roundabout worker receives both the Site and an LOS method. The network overload
        /// passes the underlying Site together with the network's method, so the setting comes from
        /// the network, not from the site.
        /// </summary>
        public static void AddRowRoundaboutLOSMethod(Site        site, TableRowGroup rowGroup)   { AddRowRoundaboutLOSMethod(site, site.ModelSetting.Los_method, rowGroup); }
        public static void AddRowRoundaboutLOSMethod(NetworkSite nwSite, TableRowGroup rowGroup) { AddRowRoundaboutLOSMethod(nwSite.Site, nwSite.Network.Site_los_method, rowGroup); }
        #endregion
    }
}
