/*
 * Builds a flow-document report of signal phase timings for a network: for each coordinated
 * control group (CCG), and then for each signalised site outside any CCG, it shows a header, a
 * rendered timing bar and a bordered table of cycle time, phase sequence, reference phase, offset
 * and per-phase timings. CreateDocumentContent is the entry point, and each run clears and refills
 * tableTimingDiagrams, the legend and the footnote rows. It runs again when the template fragment
 * changes while a Network is set, or when standard fragment settings change.
 * PopulateMessageParagraph writes the offset-definition and reference-site lines and may set
 * _refSiteNA, which addFootnote reads afterwards, so the message must be built before the
 * footnote. The bar comes from GetDisplayedBarSegments, which turns green periods into segments
 * and has AddInterGreenSegments fill the gaps between them. The cycle-time caption comes from
 * getCycleTimeOptionStr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    ///<summary>
    ///Interaction logic for NetworkSignalPhaseTimeDisplayFlowDoc.xaml
    ///</summary>
    public partial class NetworkSignalPhaseTimeDisplayFlowDoc
    {

        #region Member variables ==========================================
        /// <summary>
        /// Number format applied to the cycle time and to every value in the phase table. It is
        /// assigned only in the constructor, so a later change to the user setting does not affect
        /// an existing instance.
        /// </summary>
        private string _formatTimingResults;
        /// <summary>
        /// Chooses the "B" footnote variant in addFootnote. PopulateMessageParagraph only ever sets
        /// it to true, so once set it keeps that value across later rebuilds of the same instance.
        /// </summary>
        private bool _refSiteNA;
        #endregion

        #region Constructor ================================================
        ///<summary>
        ///Creates a new instance
        ///</summary>
        public NetworkSignalPhaseTimeDisplayFlowDoc()
        {
            // Read before InitializeComponent, so the format is already stored before the
            // XAML-defined content is created.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }
        #endregion

        #region Event handling =============================================
        ///<summary>
        ///Handles event: change in standard report fragment settings
        ///</summary>
        ///<param name="sender">Event source</param>
        ///<param name="e">Event data</param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole document so that legend and footnote visibility from the standard
            // settings take effect. CreateDocumentContent returns at once if Output or Network is
            // null.
            CreateDocumentContent();
        }
        #endregion

        #region UserControl events =========================================

        ///<summary>
        ///Handles event: changed dependency property: Network
        ///</summary>
        ///<param name="args">Event arguments</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldNet = args.OldValue;
            base.NetworkPropertyChanged(args);
            var newNet = args.NewValue;
        }

        ///<summary>
        ///Handles event: changed dependency property: UserReportTemplateReportFragment
        ///</summary>
        ///<param name="args">Event arguments</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild is skipped while no Network is assigned, because CreateDocumentContent
            // reads Network throughout.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        #endregion

        #region Document methods ===========================================

        ///<summary>
        ///Create document content
        ///</summary>
        protected override void CreateDocumentContent()
        {
            // Without an output target or a network there is nothing to build, so the existing
            // content is left as it is.
            if (Output == null)
            {
                return;
            }

            if (Network == null)
            {
                return;
            }

            #region report body
            // Full layout size of each timing bar. populateTimingBar shows it at half this size
            // (620 x 80) and requests a copy source at double this size (2480 x 320).
            double intersectionViewWidth = 1240;
            double intersectionViewHeight = 160;
            // Collects footnote texts keyed by their marker. The sorted dictionary orders them by
            // key, and only key "1" is added in this method.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
            // Must run before addFootnote below, because it sets _refSiteNA, which decides the
            // footnote text.
            PopulateMessageParagraph();

            TableRowGroup group = new TableRowGroup();
            // Clearing columns and row groups first means each rebuild replaces the previous
            // content instead of appending to it. The single star column lets every row span the
            // full width.
            this.tableTimingDiagrams.Columns.Clear();
            this.tableTimingDiagrams.RowGroups.Clear();
            this.tableTimingDiagrams.Columns.Add(new TableColumn() { Width = new GridLength(1.0, GridUnitType.Star) });
            {
                TableRow row = new TableRow();
                // Report title row. TryFindResource returns null for a missing key, which leaves
                // the run without text.
                Paragraph parag = new Paragraph(new Run((string)TryFindResource("reportNetworkSignalPhaseTimingsPhaseTimesDisplay"))) { FontWeight = FontWeights.Bold, Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style };
                TableCell thisCell = createCell(parag);
                row.Cells.Add(thisCell);
                group.Rows.Add(row);
            }
            // Gathers every site that belongs to some CCG, in CCG order and then site order. The
            // site section later skips exactly these sites.
            IEnumerable<NetworkCCG> networkCCGs = Network.SortedNetworkCCGs;
            List<NetworkSite> sortedList = new List<NetworkSite>();
            foreach (NetworkCCG currentNetworkCCG in networkCCGs)
            {
                foreach (NetworkSite thisIntersection in currentNetworkCCG.SortedNetworkSites)
                {
                    sortedList.Add(thisIntersection);
                }
            }

            // The whole "Network CCGs" section, including its heading, is written only when the
            // network has at least one CCG.
            if (networkCCGs.Any())
            {
                {
                    TableRow row = new TableRow();
                    Paragraph parag = new Paragraph(new Run("Network CCGs")) { FontSize = 15, FontWeight = FontWeights.Bold, Padding = new Thickness(5, 3, 0, 3) };
                    TableCell thisCell = createCell(parag);
                    row.Cells.Add(thisCell);
                    group.Rows.Add(row);
                }

                foreach (NetworkCCG currentNetworkCCG in networkCCGs)
                {
                    {
                        TableRow row = new TableRow();

                        // AddCCGInfo fills the fresh paragraph with an icon, the CCG ID and its
                        // name.
                        TableCell ccgNameCell = createCell(AddCCGInfo(currentNetworkCCG, new Paragraph()));
                        row.Cells.Add(ccgNameCell);
                        group.Rows.Add(row);
                    }

                    // An extra bold row marks the reference CCG, placed directly under its name
                    // row.
                    if (currentNetworkCCG.IsReference)
                    {
                        TableRow row = new TableRow();
                        Paragraph parag = new Paragraph(new Run("Reference CCG")) { FontWeight = FontWeights.Bold };
                        TableCell thisCell = createCell(parag);
                        row.Cells.Add(thisCell);
                        group.Rows.Add(row);
                    }

                    // The first site of the CCG, in sorted order, represents the group: its timing
                    // bar, cycle time, sequence, reference phase and phase table are shown.
                    // FirstOrDefault gives null for an empty CCG, and the lines below read members
                    // from it, so each CCG is expected to hold at least one site.
                    NetworkSite thisNetworkSite = currentNetworkCCG.SortedNetworkSites.FirstOrDefault();

                    // Adds the timing bar as its own row of the outer group, above the details
                    // table.
                    populateTimingBar(thisNetworkSite, intersectionViewWidth, intersectionViewHeight, group);

                    // Add a table to display cycle, sequence and phase data
                    Table tInput = new Table();
                    tInput.Margin = new Thickness(5, 0, 0, 0);
                    tInput.Padding = new Thickness(5, 5, 15, 0);
                    tInput.CellSpacing = 0;
                    tInput.BorderThickness = new Thickness(1.0);
                    // A missing brush resource yields null through the as-cast, leaving the border
                    // without a brush.
                    tInput.BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as System.Windows.Media.Brush;

                    TextBlock textCycleTime = new TextBlock();
                    // Caption text. For example, Cycle_time 90 with format "F1" gives "Cycle Time
                    // = 90.0 seconds " followed by the cycle-time option text from
                    // getCycleTimeOptionStr.
                    string cycleTimeStr = ("Cycle Time = ") + (thisNetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time).ToString(_formatTimingResults) + " seconds " + getCycleTimeOptionStr(thisNetworkSite);
                    // Measures the caption in 12-point Arial, using the DPI reported for a fresh
                    // TextBlock, so the column can be made wide enough to hold it.
                    FormattedText cycleTimeFormattedText = new FormattedText(cycleTimeStr, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi(textCycleTime).PixelsPerDip);

                    // Counts only output phases that have a Phase, the same filter
                    // populateTimingTable uses to build its columns.
                    int phaseCount = thisNetworkSite.SiteOutputset.CurrentOutputSequence.Output_phases.Where(p => p.Phase != null).Count();
                    // Matches the phase table's width: a 150 header column plus 50 per phase, with
                    // one extra unit per phase and 5 more. Example: 4 phases give 4*50 + 150 + 4 +
                    // 5 = 359.
                    double lineWidth = phaseCount * 50 + 150 + phaseCount + 5;
                    // When the caption is wider, the addition sets lineWidth to exactly the
                    // caption width. Example: 359 against a 420-wide caption gives 420.
                    if (lineWidth < cycleTimeFormattedText.Width)
                    {
                        lineWidth += cycleTimeFormattedText.Width - lineWidth;
                    }

                    // Add a column of the given width
                    tInput.Columns.Add(new TableColumn() { Width = new GridLength(lineWidth) });

                    // Create rows and cells
                    TableRowGroup tableRowGroupCycleTime = new TableRowGroup();
                    {
                        // Create a row and cells for the label and data.
                        TableRow labelRow = new TableRow();
                        // The caption goes in the first of the detail rows, ahead of the sequence
                        // name.
                        TableCell newCell = createCell(new Paragraph(new Run(cycleTimeStr)) { FontWeight = FontWeights.Bold });
                        labelRow.Cells.Add(newCell);

                        // Add the row to the table
                        tableRowGroupCycleTime.Rows.Add(labelRow);
                    }

                    {
                        TableRow labelRefPhaseRow = new TableRow();
                        TableCell refPhaseNameCell = createCell(new Paragraph(new Run("Phase Sequence: " + thisNetworkSite.SiteOutputset.CurrentOutputSequence.Sequence.Name)) { FontWeight = FontWeights.Bold });
                        labelRefPhaseRow.Cells.Add(refPhaseNameCell);
                        // Add the row to the table
                        tableRowGroupCycleTime.Rows.Add(labelRefPhaseRow);
                    }

                    {
                        TableRow thisTableRow = new TableRow();

                        // Names the first output phase flagged IsReferencePhase. The result is
                        // dereferenced directly, so the current sequence must contain such a
                        // phase, and that phase must have a Phase.
                        TableCell newCell = createCell(new Paragraph(new Run("Reference Phase: " + thisNetworkSite.SiteOutputset.CurrentOutputSequence.Output_phases.Where(p => p.IsReferencePhase).FirstOrDefault().Phase.Name)) { FontWeight = FontWeights.Bold });
                        thisTableRow.Cells.Add(newCell);
                        // Add the row to the table
                        tableRowGroupCycleTime.Rows.Add(thisTableRow);
                    }

                    {
                        TableRow thisTableRow = new TableRow();

                        // The offset is read from the first entry of the CCG's NetworkSites
                        // collection, not from thisNetworkSite, and it uses the default number
                        // format. The site section below uses "F0".
                        TableCell newCell = createCell(new Paragraph(new Run("Offset: " + currentNetworkCCG.NetworkSites.FirstOrDefault().SiteOutputset.NwSiteOffset.ToString())) { FontWeight = FontWeights.Bold, Padding = new Thickness(0, 0, 0, 5) });
                        thisTableRow.Cells.Add(newCell);
                        // Add the row to the table
                        tableRowGroupCycleTime.Rows.Add(thisTableRow);
                    }

                    // Appends the phase table as a nested row, followed by a blank row, to the
                    // same group as the caption rows.
                    populateTimingTable(thisNetworkSite, tableRowGroupCycleTime);
                    // Adding the group to the table
                    tInput.RowGroups.Add(tableRowGroupCycleTime);

                    // Append the table inside another table cell
                    {
                        TableRow row = new TableRow();
                        // The whole details table is nested in one cell of the outer single-column
                        // table.
                        TableCell thisCell = createCell(tInput);
                        row.Cells.Add(thisCell);
                        group.Rows.Add(row);
                    }

                    // Add a blank row
                    {
                        TableRow row = new TableRow();
                        // Empty spacer row separating this CCG from the next block.
                        Paragraph parag = new Paragraph(new Run("")) { FontSize = 12, FontWeight = FontWeights.Bold, Padding = new Thickness(5, 3, 0, 3) };
                        TableCell thisCell = createCell(parag);
                        row.Cells.Add(thisCell);
                        group.Rows.Add(row);
                    }
                }
            }

            // The sites section appears only when some network sites are outside every CCG. It can
            // still end up with just its heading if all of those sites are non-signalised.
            if (sortedList.Count < Network.NetworkSites.Count)
            {
                {
                    TableRow row = new TableRow();
                    Paragraph parag = new Paragraph(new Run("Network Sites")) { FontSize = 15, FontWeight = FontWeights.Bold, Padding = new Thickness(5, 3, 0, 3) };
                    TableCell thisCell = createCell(parag);
                    row.Cells.Add(thisCell);
                    group.Rows.Add(row);
                }

                foreach (NetworkSite site in Network.SortedNetworkSites)
                {
                    // Sites already shown under a CCG are skipped. Contains scans the list, so
                    // this costs time linear in the number of CCG sites for each site.
                    if (sortedList.Contains(site))
                    {
                        continue;
                    }

                    // Only signalised sites get a timing block.
                    if (!site.Site.IsSignals)
                    {
                        continue;
                    }

                    {
                        TableRow row = new TableRow();

                        // AddNetworkSiteInfo writes the site icon, ID, name and folder into the
                        // fresh paragraph.
                        TableCell nsNameCell = createCell(AddNetworkSiteInfo(site, new Paragraph()));
                        row.Cells.Add(nsNameCell);
                        group.Rows.Add(row);
                    }

                    // Marks the reference site, in the same way the CCG block marks the reference
                    // CCG.
                    if (site.IsReference)
                    {
                        TableRow row = new TableRow();
                        Paragraph parag = new Paragraph(new Run("Reference Site")) { FontWeight = FontWeights.Bold };
                        TableCell thisCell = createCell(parag);
                        row.Cells.Add(thisCell);
                        group.Rows.Add(row);
                    }

                    // From here on, the layout repeats the CCG block but uses the site's own
                    // output set.
                    populateTimingBar(site, intersectionViewWidth, intersectionViewHeight, group);
                    Table tInput = new Table();
                    tInput.Margin = new Thickness(5, 0, 0, 0);
                    tInput.Padding = new Thickness(5, 5, 15, 0);
                    tInput.CellSpacing = 0;
                    tInput.BorderThickness = new Thickness(1.0);
                    tInput.BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as System.Windows.Media.Brush;
                    TextBlock textCycleTime = new TextBlock();
                    string cycleTimeStr = ("Cycle Time = ") + (site.SiteOutputset.CurrentOutputSequence.Cycle_time).ToString(_formatTimingResults) + " seconds " + getCycleTimeOptionStr(site);
                    FormattedText cycleTimeFormattedText = new FormattedText(cycleTimeStr, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi(textCycleTime).PixelsPerDip);

                    // Width rule as in the CCG block: 150 + 51 per phase + 5, widened to the
                    // caption width if that is larger.
                    int phaseCount = site.SiteOutputset.CurrentOutputSequence.Output_phases.Where(p => p.Phase != null).Count();
                    double lineWidth = phaseCount * 50 + 150 + phaseCount + 5;
                    if (lineWidth < cycleTimeFormattedText.Width)
                    {
                        lineWidth += cycleTimeFormattedText.Width - lineWidth;
                    }

                    // Add a column of the given width
                    tInput.Columns.Add(new TableColumn() { Width = new GridLength(lineWidth) });

                    TableRowGroup tableRowGroupCycleTime = new TableRowGroup();
                    {
                        TableRow labelRow = new TableRow();
                        TableCell newCell = createCell(new Paragraph(new Run(cycleTimeStr)) { FontWeight = FontWeights.Bold });
                        labelRow.Cells.Add(newCell);
                        tableRowGroupCycleTime.Rows.Add(labelRow);
                    }

                    {
                        TableRow labelRefPhaseRow = new TableRow();
                        TableCell refPhaseNameCell = createCell(new Paragraph(new Run("Phase Sequence: " + site.SiteOutputset.CurrentOutputSequence.Sequence.Name)) { FontWeight = FontWeights.Bold });
                        labelRefPhaseRow.Cells.Add(refPhaseNameCell);
                        tableRowGroupCycleTime.Rows.Add(labelRefPhaseRow);
                    }

                    {
                        TableRow thisTableRow = new TableRow();

                        // Requires a reference phase in the site's current sequence, just as the
                        // CCG block does.
                        TableCell newCell = createCell(new Paragraph(new Run("Reference Phase: " + site.SiteOutputset.CurrentOutputSequence.Output_phases.Where(p => p.IsReferencePhase).FirstOrDefault().Phase.Name)) { FontWeight = FontWeights.Bold });
                        thisTableRow.Cells.Add(newCell);
                        // Add the row to the table
                        tableRowGroupCycleTime.Rows.Add(thisTableRow);
                    }

                    {
                        TableRow thisTableRow = new TableRow();

                        // Offset rounded to a whole number by "F0". For example, 12.6 shows as
                        // "13".
                        TableCell newCell = createCell(new Paragraph(new Run("Offset: " + site.SiteOutputset.NwSiteOffset.ToString("F0"))) { FontWeight = FontWeights.Bold, Padding = new Thickness(0, 0, 0, 5) });
                        thisTableRow.Cells.Add(newCell);
                        // Add the row to the table
                        tableRowGroupCycleTime.Rows.Add(thisTableRow);
                    }

                    // Adds the phase table and a trailing blank row below the four caption rows.
                    populateTimingTable(site, tableRowGroupCycleTime);

                    tInput.RowGroups.Add(tableRowGroupCycleTime);
                    {
                        TableRow row = new TableRow();
                        TableCell thisCell = createCell(tInput);
                        row.Cells.Add(thisCell);
                        group.Rows.Add(row);
                    }

                    {
                        TableRow row = new TableRow();
                        Paragraph parag = new Paragraph(new Run("")) { FontSize = 12, FontWeight = FontWeights.Bold, Padding = new Thickness(5, 3, 0, 3) };
                        TableCell thisCell = createCell(parag);
                        row.Cells.Add(thisCell);
                        group.Rows.Add(row);
                    }
                }
            }
            // The group is attached once, after all CCG and site rows are in it.
            tableTimingDiagrams.RowGroups.Add(group);

            // Only footnote "1" exists, matching the superscript "1" that PopulateMessageParagraph
            // puts after the reference-site line.
            addFootnote(fnDict, "1");

            bool footnotesVisible;
            // A user template fragment, when present, decides legend and footnote visibility.
            // Otherwise the standard report settings decide.
            if (UserRepTemplateReportFragment != null)
            {
                // Reads .Value, so LegendVisible on the template fragment must have a value here.
                if (UserRepTemplateReportFragment.LegendVisible.Value)
                {
                    ReportCommon.CreateSignalTimingLegend(tableLegend, true, false, true, false);
                }
                else
                {
                    // Clearing the columns and row groups hides the legend and removes any legend
                    // left from an earlier build.
                    tableLegend.Columns.Clear();
                    tableLegend.RowGroups.Clear();
                }

                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Looks up the standard settings entry with report ID 214 and fragment ID 21401.
                // Both FirstOrDefault results are dereferenced, so these entries must exist.
                if ((UserSettingsManager.StandardReportSettings
                            .Where(s => s.ReportID == 214).FirstOrDefault()
                            .StandardReportFragmentSettings
                            .Where(s => s.ReportFragmentID == 21401).FirstOrDefault().LegendVisible) == false)
                {
                    tableLegend.Columns.Clear();
                    tableLegend.RowGroups.Clear();
                }
                else
                {
                    ReportCommon.CreateSignalTimingLegend(tableLegend, true, false, true, false);
                }

                // Same lookup as above, this time for footnote visibility.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                            .Where(s => s.ReportID == 214).FirstOrDefault()
                            .StandardReportFragmentSettings
                            .Where(s => s.ReportFragmentID == 21401).FirstOrDefault().FootnotesVisible;
            }

            // Cleared on every build, so turning footnotes off removes rows that an earlier build
            // added.
            tablerowgroupFootnote.Rows.Clear();
            if (footnotesVisible)
            {
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Rebuilds paragMessage as two bold lines, the offset definition and the reference site
        /// with a superscript marker, and sets _refSiteNA when the first offset route gives no
        /// usable reference site.
        /// </summary>
        private void PopulateMessageParagraph()
        {
            paragMessage.Inlines.Clear();

            {
                Run runOffsetMessage = new Run() { FontWeight = FontWeights.Bold };
                // Any OffsetDefinition other than StartOfPhase is reported as the green-start
                // definition.
                if (Network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase)
                {
                    runOffsetMessage.Text = String.Format(TryFindResource("reportNetworkSignalOffsetsOffsetDefinition") as string, TryFindResource("reportNetworkSignalOffsetsOffsetDefPhaseStart") as string);
                }
                else
                {
                    runOffsetMessage.Text = String.Format(TryFindResource("reportNetworkSignalOffsetsOffsetDefinition") as string, TryFindResource("reportNetworkSignalOffsetsOffsetDefGreenStart") as string);
                }
                paragMessage.Inlines.Add(runOffsetMessage);
                paragMessage.Inlines.Add(new LineBreak());
            }


            // Reference site
            {
                Run runRefSite = new Run() { FontWeight = FontWeights.Bold };

                // The route check runs only when SignalOffsetOption is 0. For option 1,
                // addFootnote picks the "C" text without looking at _refSiteNA.
                if (Network.SignalOffsetOption == 0)
                {
                    // Routes come in the order of SortedRoutesForOffsetsCalc, and only the first
                    // route is examined.
                    var firstRoute = Network.SortedRoutesForOffsetsCalc.FirstOrDefault();
                    if (firstRoute != null)
                    {
                        // Looks for the route's site whose network site is the active reference.
                        // If the route has none, the reference site counts as not available.
                        var firstRouteNetworkSite = firstRoute.SortedRouteNwSites.Where(s => s.NetworkSite.IsReference_active).FirstOrDefault();
                        if (firstRouteNetworkSite == null)
                        {
                            _refSiteNA = true;
                        }
                        else
                        {
                            NetworkSite refSite = firstRouteNetworkSite.NetworkSite;
                            Outputset refSiteOutputset = refSite.SiteOutputset;

                            // Finds the reference site's movement OD record for this route's
                            // origin and destination, then the entry for the route's
                            // SignalOffsetCalMCClass. The OD lookup result is used directly, so a
                            // matching OD record must exist. The inner result may be null.
                            var mvodmc = refSiteOutputset.Output_movement_vehicle_ods_exists
                                .Where(m => m.Origin == firstRouteNetworkSite.Origin && m.Destination == firstRouteNetworkSite.Destination).FirstOrDefault()
                                .CurrentVersionOutputMovementVehicleODMCs
                                .Where(c => c.MC_class == firstRoute.SignalOffsetCalMCClass).FirstOrDefault();

                            // Matches the route by Route_id among the reference site's output
                            // routes.
                            var firstOutputSiteRoute = refSiteOutputset.Output_site_routes.Where(r => r.Route_id == firstRoute.Route_id).FirstOrDefault();
                            // The site counts as not available when it has no output for the route
                            // and is either sign-controlled or its movement's Effective_control
                            // equals 4. Because || short-circuits, mvodmc is read only when the
                            // site is not sign-controlled.
                            if (firstOutputSiteRoute == null && (refSite.Site.IsSignControlled || mvodmc.Effective_control == 4))
                            {
                                _refSiteNA = true;
                            }
                        }
                    }
                }

                // The displayed reference is the active reference among the signal sites,
                // otherwise the first signal site. It is dereferenced below, so the network needs
                // at least one signal site.
                NetworkSite referenceSite = Network.SortedSignalNetworkSites.Where(s => s.IsReference_active).FirstOrDefault();
                if (referenceSite == null)
                {
                    referenceSite = Network.SortedSignalNetworkSites.FirstOrDefault();
                }

                // A site in a CCG is reported by its CCG's ID and name, and a site outside any CCG
                // by its own ID and name. An empty name shows as "NA".
                runRefSite.Text = String.Format(TryFindResource("reportNetworkSignalOffsetsRefSite") as string, referenceSite.NetworkCCG == null ? referenceSite.Site.Intersectionid :referenceSite.NetworkCCG.NetworkCCGID, referenceSite.NetworkCCG == null ? (referenceSite.Site.Name == "" ? "NA" : referenceSite.Site.Name) : (referenceSite.NetworkCCG.Name == "" ? "NA" : referenceSite.NetworkCCG.Name));
                paragMessage.Inlines.Add(runRefSite);

                // The superscript "1" ties this line to the footnote with key "1" that
                // CreateDocumentContent adds.
                Run runSuperscript = new Run("1"){ Style = TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style };
                paragMessage.Inlines.Add(runSuperscript);
                paragMessage.Inlines.Add(new LineBreak());

                // Clear footnotes in case there were some passed here in order to concatenate footnotes into one paragraph for this report
                tablerowgroupFootnote.Rows.Clear();
            }
        }
        /// <summary>
        /// Renders one timing bar. The bar is 620 wide at a scale of 2, so its laid-out width is
        /// 1240, which equals imageWidth. It is laid out at the full 1240 x 160, shown through a
        /// Viewbox at half that size, and wrapped in a container that is asked for a copy source
        /// twice the full size.
        /// </summary>
        private void populateTimingBar(NetworkSite ns, double imageWidth, double imageHeight, TableRowGroup tableRowGroup)
        {
            var cycleTime = ns.SiteOutputset.CurrentOutputSequence.Cycle_time;
            // The same 15.0 value goes to the bar and to every segment built for it in
            // GetDisplayedBarSegments.
            const double extraTime = 15.0;
            // Output phases without a Phase are dropped before the segments are built.
            var sortedOutputPhases = ns.SiteOutputset.CurrentOutputSequence
                .SortedOutputPhases
                .Where(p => p.Phase != null)
                .ToList();
            var segments = GetDisplayedBarSegments(ns, cycleTime, extraTime, sortedOutputPhases);

            TableRow row = new TableRow();
            SignalTimingBar timingBar = new SignalTimingBar
            {
                ShowTitle = false,
                ShowSegmentTitles = true,
                ShowSegmentDurationLabels = false,
                ReferencePhaseDrawn = true,
                CycleTime = cycleTime,
                ExtraTime = extraTime,
                Segments = segments,
                Width = 620,
                LayoutTransform = new System.Windows.Media.ScaleTransform(2, 2)
            };
            // Lays the bar out immediately at its full size, before it is wrapped in the Viewbox
            // that scales it down for display.
            timingBar.Measure(new Size(imageWidth, imageHeight));
            timingBar.Arrange(new Rect(0, 0, imageWidth, imageHeight));
            timingBar.UpdateLayout();

            // A Viewbox of 620 x 80 scales the 1240 x 160 bar down by half on screen.
            Viewbox viewboxTimingBar = new Viewbox
                                       {
                                           Width = imageWidth / 2,
                                           Height = imageHeight / 2,
                                           Margin = new Thickness(5, 0, 0, 0),
                                           Child = timingBar
                                       };

            BitmappableInlineUIContainer inlineImage =
                new BitmappableInlineUIContainer(viewboxTimingBar)
                {
                    PreferredCopySourceWidth = imageWidth * 2,
                    PreferredCopySourceHeight = imageHeight * 2,
                };

            TableCell thisCell = createCell(new Paragraph(inlineImage));
            // The bar's cell has no border, unlike the bordered details table that follows it.
            thisCell.BorderThickness = new Thickness(0);


            row.Cells.Add(thisCell);
            tableRowGroup.Rows.Add(row);
        }

        /// <summary>
        /// Builds a five-row grid with one column per output phase that has a Phase: phase name,
        /// change time, displayed green, phase time and split percent. The table is added to the
        /// caller's row group as one nested row, followed by a blank row.
        /// </summary>
        private void populateTimingTable(NetworkSite ns, TableRowGroup tableRowGroup)
        {
            var sortedOutputPhases = ns.SiteOutputset.CurrentOutputSequence
                .SortedOutputPhases
                .Where(p => p.Phase != null)
                .ToList();

            Thickness TableMargin = new Thickness(5, 0, 0, 0);
            // The margin passed to every row header cell.
            Thickness value = TableMargin;

            Table tableTiming = new Table { Margin = new Thickness(5, 0, 0, 0), Style = TryFindResource("outputReportStyleTable") as Style };
            tableTiming.CellSpacing = 0;
            tableTiming.BorderThickness = new Thickness(0.5);
            tableTiming.BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as System.Windows.Media.Brush;

            //table columns
            int numOutputPhases = sortedOutputPhases.Count + 1;

            // The 150 header column and the 50-wide phase columns are the widths that
            // CreateDocumentContent assumes when it sizes the surrounding column.
            GridLength headerWidth = new GridLength(150);
            tableTiming.Columns.Add(new TableColumn { Width = headerWidth });

            GridLength dataWidth = new GridLength(50);
            // numOutputPhases is the phase count plus one, so starting at 1 adds exactly one data
            // column per phase. Example: 4 phases give 5 columns in total.
            for (int i = 1; i < numOutputPhases; i++)
            {
                tableTiming.Columns.Add(new TableColumn { Width = dataWidth });
            }

            //table rows
            TableRow rPhase = new TableRow();
            TableRow rChangeTime = new TableRow();
            TableRow rGreenTime = new TableRow();
            TableRow rPhaseTime = new TableRow();
            TableRow rPhaseSplit = new TableRow();

            // Row header cells
            rPhase.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalPhaseTimingsPhase") as String, value));
            rChangeTime.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalPhaseTimingsPhaseChangeTime") as String, value));
            rGreenTime.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalPhaseTimingsGreenTime") as String, value));
            rPhaseTime.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalPhaseTimingsPhaseTime") as String, value));
            rPhaseSplit.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalPhaseTimingsPhaseSplit") as String, value));

            // Row data cells
            foreach (var outputPhase in sortedOutputPhases)
            {
                // Cells are added in sorted phase order, so each column lines up with the header
                // row.
                rPhase.Cells.Add(createBorderedValueCell(outputPhase.Phase.Name));
                rChangeTime.Cells.Add(createBorderedValueCell(outputPhase.Change_time.ToString(_formatTimingResults)));
                rGreenTime.Cells.Add(createBorderedValueCell(outputPhase.Displayed_green_time.ToString(_formatTimingResults)));
                rPhaseTime.Cells.Add(createBorderedValueCell(outputPhase.Phase_time.ToString(_formatTimingResults)));
                // The null-conditional means a missing percentage unit resource appends nothing
                // after the formatted number.
                rPhaseSplit.Cells.Add(createBorderedValueCell(outputPhase.Phase_split_percent.ToString(_formatTimingResults) + TryFindResource("unitstring_Percentage")?.ToString()));
            }

            var rowGroup = new TableRowGroup();
            rowGroup.Rows.Add(rPhase);
            rowGroup.Rows.Add(rChangeTime);
            rowGroup.Rows.Add(rGreenTime);
            rowGroup.Rows.Add(rPhaseTime);
            rowGroup.Rows.Add(rPhaseSplit);
            tableTiming.RowGroups.Add(rowGroup);

            // The table is placed in a Section inside the cell of a new row of the caller's group.
            tableRowGroup.Rows.Add(new TableRow());
            // This command adds tableTiming into a cell of tableDetails
            tableRowGroup.Rows.Last().Cells.Add(new TableCell(new Section(tableTiming)));

            // Add a blank row at the end
            tableRowGroup.Rows.Add(new TableRow());
            // Blank trailing row that separates the phase table from whatever the caller adds
            // next.
            tableRowGroup.Rows.Last().Cells.Add(new TableCell(new Paragraph(new Run(""))));
        }

        /// <summary>
        /// Lazily builds new inlines from the given collection. A Run is copied by its text only,
        /// without formatting. A Span, or any Span subclass, is recreated through its parameterless
        /// constructor and its children are copied recursively. Other inline kinds, such as line
        /// breaks or UI containers, are skipped.
        /// </summary>
        private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
        {
            foreach (Inline run in inlines)
            {
                Inline newInline = null;
                if (run is Run)
                {
                    newInline = new Run((run as Run).Text);
                }
                else if (run is Span)
                {
                    Span span = run as Span;
                    // Activator.CreateInstance keeps the concrete type, for example Bold or
                    // Italic, but copies none of the span's properties.
                    Span newSpan = (Span)Activator.CreateInstance(run.GetType());

                    IEnumerable<Inline> newInlines = CloneInlines(span.Inlines);
                    foreach (Inline newSubInline in newInlines)
                    {
                        newSpan.Inlines.Add(newSubInline);
                    }

                    newInline = newSpan;
                }

                if (newInline != null)
                {
                    yield return newInline;
                }
            }
        }

        /// <summary>
        /// Builds the bar's segment list. Each phase's green becomes a segment with its start
        /// wrapped into the cycle. AddInterGreenSegments then fills the wrap-around gap and each
        /// gap between consecutive greens, and may adjust the green segments in place. The result
        /// is sorted by start.
        /// </summary>
        private List<SignalTimingBarSegment> GetDisplayedBarSegments(NetworkSite ns, double cycleTime, double extraTime, IEnumerable<Output_phase> phases)
        {
            // Start is reduced modulo the cycle but End is not, so a green running past the cycle
            // end keeps an End greater than cycleTime. For example, with cycle 100, a green from
            // 95 to 110 gets Start 95 and End 110.
            var greenSegments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Green_start % cycleTime,
                End = p.Green_end,
                Type = SignalTimingBarSegmentType.Green,
                Title = p.Phase.Name,
                Phase = p
            }).OrderBy(s => s.Start).ToList();
            // A second list holding the same segment objects. Changes that AddInterGreenSegments
            // makes to Start, End or Title on greenSegments entries therefore appear in the
            // returned list too.
            var segments = greenSegments.OrderBy(s => s.Start).ToList();
            int segmentCount = greenSegments.Count;

            if (segmentCount > 0)
            {
                // Checks whether the last green wraps exactly onto the first. Example: with cycle
                // 100, a last End of 110 and a first Start of 10 give 110 - 100 = 10, so no gap is
                // filled. A first Start of 15 would fill the gap.
                if (greenSegments.Last().End - cycleTime != greenSegments.First().Start)
                {
                    var lastSegment = greenSegments.Last();
                    var firstSegment = greenSegments.First();

                    // Phase preceding the last phase in the sequence
                    Output_phase lastOutputPhase = ns.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != lastSegment.Phase.Phase.Name).LastOrDefault();
                    if (lastOutputPhase == null)
                    {
                        // When the segment's phase is first in the sequence, TakeWhile yields
                        // nothing, so the last phase of the sequence is used. For A in A, B, C
                        // this gives C.
                        lastOutputPhase = ns.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                    }

                    segments.AddRange(AddInterGreenSegments(lastSegment, firstSegment, lastOutputPhase, cycleTime, extraTime));
                }

                // Handles each adjacent pair of greens in start order. segmentCount was taken
                // before any intergreens were added, so only green segments are paired.
                for (int i = 1; i < segmentCount; i += 1)
                {
                    var segmentA = greenSegments[i - 1];
                    var segmentB = greenSegments[i];

                    // Phase preceding this phase in the sequence
                    var thisOutputPhase = ns.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segmentA.Phase.Phase.Name).LastOrDefault();
                    if (thisOutputPhase == null)
                    {
                        thisOutputPhase = ns.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                    }

                    segments.AddRange(AddInterGreenSegments(segmentA, segmentB, thisOutputPhase, cycleTime, extraTime));
                }
            }

            // Sorted again because intergreen segments were appended and green starts may have
            // moved.
            return segments.OrderBy(s => s.Start).ToList();
        }

        /// <summary>
        /// Fills the gap after one green segment. Yellow and all-red durations come from the given
        /// output phase's Phase, while green duration and change time come from the segment's own
        /// phase. Unless it takes the averaged-intergreen path, it also moves segment's Start and
        /// End and may merge titles onto nextSegment.
        /// </summary>
        private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment,
            SignalTimingBarSegment nextSegment,
            Output_phase nextOutputPhase,
            double cycleTime,
            double extraTime)
        {
            double allRedDuration = nextOutputPhase.Phase.All_red_time;
            double greenDuration = segment.Phase.Displayed_green_time;
            double yellowDuration = nextOutputPhase.Phase.Yellow_time;
            double thisChangeTime = segment.Phase.Change_time;
            double nextChangeTime = nextSegment.Phase.Change_time;
            // Interval from this phase's change time to the next, passed through
            // SignalTimingBar.MakeInRange with bounds 0 and cycleTime.
            double changeTimeInterval =
                SignalTimingBar.MakeInRange(nextChangeTime - thisChangeTime, 0, cycleTime, cycleTime);

            // Runs after the interval has been computed, so it affects only the End given to
            // segment below.
            if (nextChangeTime == 0)
            {
                nextChangeTime = cycleTime;
            }

            var segments = new List<SignalTimingBarSegment>();

            // When yellow plus all-red does not equal the phase's Start_intergreen, only a single
            // averaged intergreen block is drawn, from the change time for Start_intergreen
            // seconds, and segment is left as it is. Example: yellow 3, all-red 2 and
            // Start_intergreen 6 give a block from the change time to the change time plus 6.
            if (yellowDuration + allRedDuration != segment.Phase.Start_intergreen)
            {
                double intergreenDuration = segment.Phase.Start_intergreen;
                double intergreenEnd = thisChangeTime + intergreenDuration;

                // A zero or negative intergreen returns an empty list.
                if (intergreenDuration > 0)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = thisChangeTime % cycleTime,
                            End = intergreenEnd % cycleTime,
                            Type = SignalTimingBarSegmentType.AveragedIntergreen,
                            Phase = segment.Phase
                        });
                }

                return segments;
            }

            double yellowShown;
            double allRedShown;
            double greenShown;
            // If green, yellow and all-red exactly fill the interval, all three are shown in full.
            // Otherwise each is capped in turn: yellow first, then all-red, then green, each by
            // what remains. Example: interval 4 with yellow 3, all-red 2 and green 10 shows yellow
            // 3, all-red 1 and green 0.
            if (greenDuration + yellowDuration + allRedDuration == changeTimeInterval)
            {
                yellowShown = yellowDuration;
                allRedShown = allRedDuration;
                greenShown = greenDuration;
            }
            else
            {
                yellowShown = Math.Min(changeTimeInterval, yellowDuration);
                allRedShown = Math.Min(changeTimeInterval - yellowShown, allRedDuration);
                greenShown = Math.Min(changeTimeInterval - (yellowShown + allRedShown), greenDuration);
            }

            // The order within the interval is yellow, then all-red, then green.
            double yellowStart = thisChangeTime;
            double allRedStart = yellowStart + yellowShown;
            double greenStart = allRedStart + allRedShown;

            // Moves the green segment to begin after the intergreen and end at the next change
            // time. Example: change time 40, yellow 3, all-red 2 give yellow 40 to 43, red 43 to
            // 45, and the segment starting at 45.
            segment.Start = greenStart % cycleTime;
            segment.End = nextChangeTime % cycleTime;

            if (yellowShown > 0)
            {
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = yellowStart % cycleTime,
                        End = allRedStart % cycleTime,
                        Type = SignalTimingBarSegmentType.Yellow,
                        Phase = segment.Phase
                    });
            }

            if (allRedShown > 0)
            {
                // The red segment's start label is turned off.
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        ShowStartLabel = false,
                        Start = allRedStart % cycleTime,
                        End = greenStart % cycleTime,
                        Type = SignalTimingBarSegmentType.Red,
                        Phase = segment.Phase
                    });
            }

            // When no green is shown and the next phase has zero phase time, this segment's title
            // moves onto the next one, so that only one label appears. Example: titles "A" and "B"
            // become "" and "A B".
            if (greenShown == 0 && nextSegment.Phase.Phase_time == 0)
            {
                nextSegment.Title = segment.Title + " " + nextSegment.Title;
                segment.Title = "";
            }

            return segments;
        }
        /// <summary>
        /// Adds a footnote once per key. The text resource is chosen by suffix: "C" when
        /// SignalOffsetOption is 1, otherwise "B" when _refSiteNA is set, otherwise no suffix.
        /// Example: key "1" with option 1 reads "reportNetworkSignalOffsetsFootnote_1C". A missing
        /// resource stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            if (Network.SignalOffsetOption == 1)
            {
                fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}C") as string);
            }
            else if (_refSiteNA)
            {
                fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}B") as string);
            }
            else
            {
                fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}") as string);
            }
        }
        
        /// <summary>
        /// Clears the given paragraph and fills it with an intersection icon, a space and the site
        /// text, then returns the same paragraph instance. It uses Application.Current resources
        /// because it is static.
        /// </summary>
        public static Paragraph AddNetworkSiteInfo(NetworkSite nsite, Paragraph parag)
        {
            parag.Inlines.Clear();

            Image imgIntersectionType = new Image
                                          {
                                              Width = 19,
                                              Height = 19,
                                              VerticalAlignment = VerticalAlignment.Center,
                                              Stretch = System.Windows.Media.Stretch.None,
                                              Source = GUIResources.Classes.SvgHelper.GetSiteTypeIcon(enumSIIntersectionTypes.Intersection),
                                              SnapsToDevicePixels = true
                                          };

            BitmappableInlineUIContainer inlineImage = new BitmappableInlineUIContainer(imgIntersectionType)
                                                            {
                                                                PreferredCopyHeight = imgIntersectionType.Height,
                                                                PreferredCopySourceHeight = imgIntersectionType.Height,
                                                                PreferredCopyMaxHeight = imgIntersectionType.Height
                                                            };

            // Plain signalised sites, meaning not pedestrian crossings and not SPUI, get a 9-wide
            // copy size. All other sites use the full 19.
            if (nsite.Site.IsSignals && !nsite.Site.IsPedCrossing && !nsite.Site.IsSPUI)
            {
                inlineImage.PreferredCopyWidth = 9;
                inlineImage.PreferredCopySourceWidth = 9;
                inlineImage.PreferredCopyMaxWidth = 9;
            }
            else
            {
                inlineImage.PreferredCopyWidth = imgIntersectionType.Width;
                inlineImage.PreferredCopySourceWidth = imgIntersectionType.Width;
                inlineImage.PreferredCopyMaxWidth = imgIntersectionType.Width;
            }

            parag.Inlines.Add(inlineImage);

            parag.Inlines.Add(" ");

            Run runName = new Run() { BaselineAlignment = BaselineAlignment.Center };

            // Text is the site prefix, a space, the intersection ID, then both names passed
            // through the folder format string. An empty site or folder name shows as "NA".
            runName.Text = (Application.Current.TryFindResource("reportHeaderSitePrefix") as string) + " "  + nsite.Site.Intersectionid + string.Format(Application.Current.TryFindResource("stringReportNameStringFormatSiteFolders") as string, (nsite.Site.Name == "" ? "NA" : nsite.Site.Name), (nsite.Site.SiteFolder.Name == "" ? "NA" : nsite.Site.SiteFolder.Name));
            parag.Inlines.Add(runName);
            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork2") as Style;
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Clears the given paragraph and fills it with a 14 x 14 CCG icon, a space and "prefix ID"
        /// followed by the formatted name, then returns the same instance.
        /// </summary>
        public static Paragraph AddCCGInfo(NetworkCCG ccg, Paragraph parag)
        {
            parag.Inlines.Clear();

            InlineUIContainer uiContainer = new InlineUIContainer(new Image
                                                                      {
                                                                          Width = 14,
                                                                          Height = 14,
                                                                          Stretch = System.Windows.Media.Stretch.Uniform,
                                                                          Source =
                                                                              new System.Windows.Media.Imaging.
                                                                              BitmapImage(
                                                                              new Uri(
                                                                                  "pack://application:,,,/images/NETWORKINPUT_CommonControlPhasing_19.png")),
                                                                          SnapsToDevicePixels = true
                                                                      });
            parag.Inlines.Add(uiContainer);

            parag.Inlines.Add(" ");

            Run runName = new Run();

            // An empty CCG name shows as "NA". The null-conditional leaves the prefix empty if its
            // resource is missing.
            runName.Text = Application.Current.TryFindResource("reportHeaderCCGPrefix")?.ToString() + " " + ccg.NetworkCCGID + string.Format(Application.Current.TryFindResource("stringReportNameStringFormat") as string, ccg.Name == "" ? "NA" : ccg.Name);
            parag.Inlines.Add(runName);
            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork2") as Style;
            parag.TextAlignment = TextAlignment.Left;

            return parag;
        }

        /// <summary>
        /// Builds the text that follows "seconds " in the cycle-time caption. In order of
        /// precedence: empty when the site or output set is missing; a minimum-cycle note when the
        /// flag is set; a CCG-based text when the site is in a CCG; otherwise a site-based text.
        /// Unmatched option codes leave it empty.
        /// </summary>
        static string getCycleTimeOptionStr(NetworkSite nsite)
        {
            Site signalisedSite = nsite.Site;
            NetworkCCG ccg = nsite.NetworkCCG;
            Outputset so = nsite.SiteOutputset;
            // Read before the null check below, so nsite.Network must be set even when that check
            // returns early.
            NetworkOutput no = nsite.Network.NetworkOutput;
            string cycleTimeOption = string.Empty;

            if (signalisedSite == null || so == null)
            {
                return cycleTimeOption;
            }

            // Any nonzero minimum-cycle flag takes precedence over every coordination option.
            if (so.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
                return cycleTimeOption;
            }

            if (ccg != null)
            {
                // For a CCG, the sequence of the CCG's first sorted site is used. First throws if
                // the CCG has no sites.
                Output_sequence ouputsequence = ccg.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;

                if (ccg.CoordinatedOption == 2)
                {
                    // Codes 0, 2 and 3 use the plain format, and codes 1 and 4 use the optimum
                    // format with the network's performance-measure objective. Example: code 2
                    // looks up "dialogtextSequenceDataCycleTimeOption_2" and prefixes "CCG ".
                    int cycleTimeOptionCode = ouputsequence.Cycle_time_option;
                    switch (cycleTimeOptionCode)
                    {
                        case 0:
                        case 2:
                        case 3:
                            cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOptionCode.ToString())?.ToString());
                            break;

                        case 1:
                        case 4:
                            cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "CCG " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOptionCode.ToString())?.ToString(), Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure.ToString()));
                            break;

                        default:
                            break;
                    }

                    // Code 4 also appends the maximum green percent on a new line with one decimal
                    // place. For example, 85 becomes "85.0".
                    if (cycleTimeOptionCode == 4)
                    {
                        cycleTimeOption = cycleTimeOption + Environment.NewLine + String.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, ouputsequence.Max_green_percent.ToString("F1"));
                    }
                }
                else if (ccg.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                {
                    // Under MSignal, the network output's cycle time option chooses the text.
                    // cycleTimeOption is still empty at this point, so += acts as assignment.
                    if (no.Cycle_time_option == 0)
                    {
                        cycleTimeOption += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                    }
                    else if (no.Cycle_time_option == 1)
                    {
                        cycleTimeOption += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure.ToString()));
                    }
                    else if (no.Cycle_time_option == 2)
                    {
                        // With network option 2, a sequence option of 3 is shown with the CCG
                        // sequence option text. Any other sequence option is shown as user-set
                        // network cycle time.
                        if (ouputsequence.Cycle_time_option == 3)
                        {
                            cycleTimeOption += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + ouputsequence.Cycle_time_option.ToString())?.ToString());
                        }
                        else
                        {
                            cycleTimeOption += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                        }
                    }
                }

                return cycleTimeOption;
            }

            // From here on, the site is not in a CCG, so its own sequence and its own
            // CoordinatedOption are used.
            Output_sequence outputSequence = so.CurrentOutputSequence;

            if (nsite.CoordinatedOption == 2)
            {
                int cycleTimeOptionCode = outputSequence.Cycle_time_option;
                switch (cycleTimeOptionCode)
                {
                    case 0:
                    case 2:
                    case 3:
                        cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "Site " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOptionCode.ToString())?.ToString());
                        break;

                    case 1:
                    case 4:
                        // The site branch takes the optimum objective from the site's
                        // ModelSetting, whereas the CCG branch and the MSignal branch use the
                        // network's Performance_measure.
                        cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "Site " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOptionCode.ToString())?.ToString(), Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + signalisedSite.ModelSetting.Performance_measure.ToString()));
                        break;

                    default:
                        break;
                }

                if (cycleTimeOptionCode == 4)
                {
                    cycleTimeOption = cycleTimeOption + Environment.NewLine + String.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, outputSequence.Max_green_percent.ToString("F1"));
                }
            }
            else if (nsite.CoordinatedOption == (int)enumSignalCoordination.MSignal)
            {
                if (no.Cycle_time_option == 0)
                {
                    cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                }
                else if (no.Cycle_time_option == 1)
                {
                    cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure.ToString()));
                }
                else if (no.Cycle_time_option == 2)
                {
                    if (outputSequence.Cycle_time_option == 3)
                    {
                        // Unlike the CCG branch, the site branch shows a separate "user phases"
                        // text when the sequence option is 3.
                        cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases") as string);
                    }
                    else
                    {
                        cycleTimeOption = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                    }
                }
            }

            return cycleTimeOption;
        }
    }

}
