/*
 * Builds a report section listing each signalized network site's offset, whether it was
 * program-calculated ("P") or user-entered ("U"), its reference phase and its route, above a
 * message paragraph naming the reference site and a footnote. The document tracks the current
 * Network's signal-offset data-changed event and rebuilds on that event or when the report
 * template fragment changes. CreateDocumentContent first handles networks where offsets say
 * nothing (no coordinated sites, one lone site, one lone CCG) by showing only a note. Otherwise it
 * reorders sites, fills the message, fills the table, then adds footnotes. The message must be
 * built before the footnote because it sets _refSiteNA, which chooses the footnote text.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkSignalOffsetsFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// _refSiteSuperscript is both the superscript shown after the reference site and the key
        /// of its footnote, which ties the marker to the footnote text; _valueNAStr fills the CCG
        /// row for sites outside any CCG.
        /// </summary>
        private string _valueNAStr; private string _refSiteSuperscript;

        /// <summary>
        /// Reset and set by PopulateMessageParagraph on each rebuild, then read by addFootnote to
        /// pick the "B" footnote variant.
        /// </summary>
        private bool _refSiteNA;

        public NetworkSignalOffsetsFlowDoc() : base()
        {
            _valueNAStr = "NA"; _refSiteSuperscript = "1";

            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
            // Detaches from the previous network so a replaced network no longer triggers rebuilds
            // of this document.
            if (args.OldValue != null) { (args.OldValue as SI.Data.Network).NetworkOutputSignalOffsetDataChanged -= Network_NetworkOutputSignalOffsetDataChanged; }
            if (Network != null) { Network.NetworkOutputSignalOffsetDataChanged += Network_NetworkOutputSignalOffsetDataChanged; }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds here because footnote visibility is read from the template fragment.
            if (Network != null) { CreateDocumentContent(); }
        }

        protected virtual void Network_NetworkOutputSignalOffsetDataChanged(object sender, EventArgs e)
        {
            try
            {
                // The event may be raised off the UI thread, so the rebuild is marshalled
                // synchronously onto this document's dispatcher, and Network is checked again
                // there in case it was cleared meanwhile.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
                { if (Network != null) { CreateDocumentContent(); }}));
            }
            catch { }
        }
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) { CreateDocumentContent(); }

        protected override void CreateDocumentContent()
        {
            // Nothing is built until Output is set.
            if (Output == null) return;

            // Keyed by superscript, so footnotes come out in key order; only the reference-site
            // key is added here.
            SortedDictionary<string, string> footNotes = new SortedDictionary<string, string>();

            // Each of the three early exits puts a note in runNoteSingleSite and removes the
            // title, message and results sections from Blocks, leaving only the note section.
            if (Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() == 0)
            {
                runNoteSingleSite.Text = TryFindResource("reportNetworkSignalOffsetsNoteNonCoord") as string;

                Blocks.Remove(sectionTitle);
                Blocks.Remove(sectionMessage);
                Blocks.Remove(sectionSiteSignalOffsetsResults);
                return;
            }

            // Exactly one signal site and no CCG means there is no other site to offset against.
            if (Network.SortedSignalNetworkSites.Count() == 1 && Network.SortedNetworkCCGs.Count() == 0)
            {
                runNoteSingleSite.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleSite") as string;

                Blocks.Remove(sectionTitle);
                Blocks.Remove(sectionMessage);
                Blocks.Remove(sectionSiteSignalOffsetsResults);
                return;
            }

            // One CCG containing every signal site forms a single group, so the same note pattern
            // applies.
            if (Network.SortedNetworkCCGs.Count() == 1 && Network.SortedSignalNetworkSites_NotInCCG.Count() == 0)
            {
                runNoteSingleSite.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleCCG") as string;

                Blocks.Remove(sectionTitle);
                Blocks.Remove(sectionMessage);
                Blocks.Remove(sectionSiteSignalOffsetsResults);
                return;
            }

            // Site order is updated before the table is filled so columns follow it, and the
            // message is filled before addFootnote so _refSiteNA is current.
            Blocks.Remove(sectionNoteSingleSite);
            Network.UpdateNetworkSiteOffsetOrder();
            PopulateMessageParagraph();
            PopulateSiteOffsetTable();
            addFootnote(footNotes, _refSiteSuperscript);

            // The template fragment's setting wins; without one, standard report 209, fragment
            // 20901 decides. Rows are cleared in every branch so old footnotes never remain, and
            // refilled only when visible.
            if (UserRepTemplateReportFragment != null)
            {
                bool? footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                tablerowgroupFootnote.Rows.Clear();
                if (footnotesVisible.Value) { PopulateFootnotes(tablerowgroupFootnote, footNotes); }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 209).
                StandardReportFragmentSettings.
                FirstOrDefault(s => s.ReportFragmentID == 20901).
                FootnotesVisible)
            {
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footNotes);
            }
            else { tablerowgroupFootnote.Rows.Clear(); }
        }

        /// <summary>
        /// Builds two bold lines: the offset definition (phase start or green start) and the
        /// reference site followed by its superscript marker.
        /// </summary>
        private void PopulateMessageParagraph()
        {
            paragMessage.Inlines.Clear();
            _refSiteNA = false;

            Run r1 = new Run()
            {
                FontWeight = FontWeights.Bold,
                Text = string.Format(TryFindResource("reportNetworkSignalOffsetsOffsetDefinition") as string,
                Network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase ? TryFindResource("reportNetworkSignalOffsetsOffsetDefPhaseStart") as string :
                TryFindResource("reportNetworkSignalOffsetsOffsetDefGreenStart") as string)
            };

            paragMessage.Inlines.Add(r1);
            paragMessage.Inlines.Add(new LineBreak());

            Run r2 = new Run() { FontWeight = FontWeights.Bold };

            // Only under option 0 is the reference site on the first offset-calculation route
            // checked: no active reference site on it sets _refSiteNA, as does a site whose
            // outputset has no output for that route id when it is sign-controlled or the matching
            // movement's Effective_control is 4.
            if (Network.SignalOffsetOption == 0)
            {
                SI.Data.Route firstRoute = Network.SortedRoutesForOffsetsCalc.FirstOrDefault();

                if (firstRoute != null)
                {
                    SI.Data.RouteNwSite rnwSite = firstRoute.SortedRouteNwSites.
                        Where(s => s.NetworkSite.IsReference_active == true).FirstOrDefault();

                    if (rnwSite == null) { _refSiteNA = true; }
                    else
                    {
                        NetworkSite routeRefSite = rnwSite.NetworkSite;
                        Outputset od = routeRefSite.SiteOutputset;

                        // Finds the output movement matching the route site's origin and
                        // destination, then its record for the route's offset calculation class.
                        SI.Data.Output_movement_vehicle_od_mc refSiteMC = od.Output_movement_vehicle_ods_exists
                                .Where(m => m.Origin == rnwSite.Origin && m.Destination == rnwSite.Destination)
                                .FirstOrDefault().CurrentVersionOutputMovementVehicleODMCs.Where(c => c.MC_class == firstRoute.SignalOffsetCalMCClass).FirstOrDefault();

                        if (od.Output_site_routes.Where(r => r.Route_id == firstRoute.Route_id).FirstOrDefault() == null)
                        {
                            if (routeRefSite.Site.IsSignControlled) { _refSiteNA = true; }
                            else if (refSiteMC.Effective_control == 4) { _refSiteNA = true; }
                        }
                    }
                }
            }

            // The displayed reference site is the first active reference among signal sites,
            // falling back to the first signal site; this is separate from the route check above.
            var selectedRef = from s in Network.SortedSignalNetworkSites
                              where s.IsReference_active == true
                              select s;

            NetworkSite refSite = selectedRef.FirstOrDefault();
            if (refSite == null) { refSite = Network.SortedSignalNetworkSites.FirstOrDefault(); }

            // A site in a CCG is shown by its CCG's id and name instead of its own; an empty name
            // is shown as "NA".
            r2.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRefSite") as string,
                refSite.NetworkCCG == null ? refSite.Site.Intersectionid : refSite.NetworkCCG.NetworkCCGID,
                refSite.NetworkCCG == null ? refSite.Site.Name == "" ? "NA" : refSite.Site.Name : refSite.NetworkCCG.Name == "" ? "NA" : refSite.NetworkCCG.Name);
            paragMessage.Inlines.Add(r2);

            Run sr3 = new Run(_refSiteSuperscript)
            {
                Style = TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style
            };

            paragMessage.Inlines.Add(sr3);
            paragMessage.Inlines.Add(new LineBreak());
        }

        /// <summary>
        /// The table is transposed: each site is a column and each attribute a row, with row labels
        /// in the first column.
        /// </summary>
        private void PopulateSiteOffsetTable()
        {
            string offsetCellTextPlaceholder = TryFindResource("reportNetworkSignalOffsetsTimingAndUnitFormat") as string;
            string unitStr = TryFindResource("unitstring_Sec") as string;
            Thickness innerCellMargin = new Thickness(3, 0, 0, 0);

            tableSiteOffsets.Columns.Clear();
            tableSiteOffsets.RowGroups.Clear();
            // One label column plus one per network site; for example 5 sites give a 120-wide
            // column and five 50-wide columns.
            int tableColCount = Network.SortedNetworkSites.Count() + 1;

            GridLength col1Width = new GridLength(120);
            GridLength soColWidth = new GridLength(50);

            tableSiteOffsets.Columns.Add(new TableColumn() { Width = col1Width });

            for (int ci = 1; ci < tableColCount; ci++)
            {
                tableSiteOffsets.Columns.Add(new TableColumn() { Width = soColWidth });
            }

            TableRow siteIDTableRow = new TableRow();
            TableRow ccgIDRow = new TableRow();
            TableRow offsetRow = new TableRow();
            TableRow progUserTableRow = new TableRow();
            TableRow refPhaseTableRow = new TableRow();
            TableRow routeIDTableRow = new TableRow();
            // The label cell uses the superscript helper with no superscript so the site ID row is
            // built the same way as its value cells.
            siteIDTableRow.Cells.Add(createValueCellWithSuperScript(TryFindResource("reportNetworkSignalOffsetsSiteID") as string, "", TextAlignment.Left, false));
            ccgIDRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsCCGID") as string, innerCellMargin));
            offsetRow.Cells.Add(createRowHeaderCell(string.Format(offsetCellTextPlaceholder, TryFindResource("reportNetworkSignalOffsetsOffset"), unitStr), innerCellMargin));
            progUserTableRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsProgUser") as string, innerCellMargin));
            refPhaseTableRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsRefPhase") as string, innerCellMargin));
            routeIDTableRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsRouteID") as string, innerCellMargin));

            // Only sites with IsSignals true are listed; each pass appends exactly one cell to
            // each of the six rows, keeping columns aligned.
            IEnumerator<NetworkSite> sites = Network.SortedSignalNetworkSitesForSignalOffsetOutput.
                Where(s => s.Site.IsSignals == true).GetEnumerator();

            try
            {
                while (sites.MoveNext())
                {
                    var nwSite = sites.Current;

                    Outputset od = nwSite.SiteOutputset;

                    // Only the active reference site gets the superscript that points to the
                    // footnote.
                    if (nwSite.IsReference_active) { siteIDTableRow.Cells.Add(createValueCellWithSuperScript(nwSite.Site.Intersectionid, _refSiteSuperscript, TextAlignment.Right, true)); }
                    else { siteIDTableRow.Cells.Add(createValueCellWithSuperScript(nwSite.Site.Intersectionid, "", TextAlignment.Right, true)); }
                    ccgIDRow.Cells.Add(createBorderedValueCell(nwSite.NetworkCCG == null ? _valueNAStr : nwSite.NetworkCCG.NetworkCCGID));

                    bool prog = false;

                    // Under option 0 a site is program-calculated if any offset-calculation route
                    // passes through it or, for a CCG member, through any site of its CCG; under
                    // other options every site is user-entered.
                    if (Network.SignalOffsetOption == 0)
                    {
                        prog = nwSite.Network.SortedRoutesForOffsetsCalc.Any(r => r.SortedNwSites_Distinct.Contains(nwSite));

                        if (nwSite.NetworkCCG != null)
                        {
                            IEnumerable<NetworkSite> ccgSites = nwSite.NetworkCCG.SortedNetworkSites;
                            if (nwSite.Network.SortedRoutesForOffsetsCalc.SelectMany(r => r.SortedNwSites_Distinct.Intersect(ccgSites)).Count() > 0) { prog = true; }
                        }
                    }

                    // "P" shows the calculated NwSiteOffset from the outputset, "U" the site's own
                    // Offset; F0 rounds, so 12.6 shows as "13".
                    offsetRow.Cells.Add(createBorderedValueCell(prog ? od.NwSiteOffset.ToString("F0") : nwSite.Offset.ToString("F0"))); 
                    progUserTableRow.Cells.Add(createBorderedValueCell(prog ? "P" : "U")); 
                    // Takes the first phase flagged as reference in the current output sequence.
                    refPhaseTableRow.Cells.Add(createBorderedValueCell(od.CurrentOutputSequence.SortedOutputPhases.Where(ph => ph.IsReferencePhase == true).FirstOrDefault().Phase.Name));

                    // The first offset-calculation route that contains the site; a site counted as
                    // "P" only through its CCG still shows "-".
                    SI.Data.Route refRoute = nwSite.Network.SortedRoutesForOffsetsCalc.Where(r => r.SortedNwSites_Distinct.Contains(nwSite)).FirstOrDefault();

                    routeIDTableRow.Cells.Add(createBorderedValueCell(refRoute != null ? refRoute.RouteID : "-"));
                }
            }
            finally { if (sites != null) { sites.Dispose(); } }

            // Row order here fixes the row order in the table.
            TableRowGroup rowGroup = new TableRowGroup();
            rowGroup.Rows.Add(siteIDTableRow);
            rowGroup.Rows.Add(ccgIDRow);
            rowGroup.Rows.Add(offsetRow);
            rowGroup.Rows.Add(progUserTableRow);
            rowGroup.Rows.Add(refPhaseTableRow);
            rowGroup.Rows.Add(routeIDTableRow);

            tableSiteOffsets.RowGroups.Add(rowGroup);
        }

        /// <summary>
        /// Adds each key once; option 1 uses the "C" text, otherwise _refSiteNA uses "B", else the
        /// plain text, so key "1" under option 1 reads resource
        /// "reportNetworkSignalOffsetsFootnote_1C".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key)) return;

            if (Network.SignalOffsetOption == 1) { fnDict.Add(key, TryFindResource("reportNetworkSignalOffsetsFootnote_" + key + "C") as string); }
            else if (_refSiteNA) { fnDict.Add(key, TryFindResource("reportNetworkSignalOffsetsFootnote_" + key + "B") as string); }
            else { fnDict.Add(key, TryFindResource("reportNetworkSignalOffsetsFootnote_" + key) as string); }
        }
    }
}
