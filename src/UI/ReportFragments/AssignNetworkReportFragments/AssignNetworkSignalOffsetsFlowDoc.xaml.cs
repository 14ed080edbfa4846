/*
 * Builds a report fragment, as a WPF flow document, that shows the signal offsets of a network's
 * sites, and rebuilds it whenever the scheme's network raises its offset-data-changed event or the
 * report template fragment changes. CreateDocumentContent is the single rebuild path. It restores
 * the document's sections, then either shows one explanatory note for uncoordinated, single-site
 * or single-CCG networks, or fills the reference-site message, the per-site offset table and the
 * footnotes. PopulateMessageParagraph must run before addFootnote, because it sets the _refSiteNA
 * flag that picks which footnote text is used.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkSignalOffsetsFlowDoc : BaseNetworkOutputFlowDocument
    {

        /// <summary>
        /// Text placed in the CCG row for a site that belongs to no CCG.
        /// </summary>
        private string _valueNAStr;
        /// <summary>
        /// Marker put after the reference site's ID and after the message line. It is also the
        /// footnote key, so "1" looks up resources named reportNetworkSignalOffsetsFootnote_1, _1B
        /// or _1C.
        /// </summary>
        private string _refSiteSuperscript;
        /// <summary>
        /// Written by PopulateMessageParagraph and read by addFootnote later in the same rebuild.
        /// </summary>
        private bool _refSiteNA; // is the reference site's offset NA?

            /// <summary>
            /// The default strings are set before InitializeComponent, so they are in place before
            /// any handler can trigger a rebuild.
            /// </summary>
            public AssignNetworkSignalOffsetsFlowDoc()
        {
            _valueNAStr = "NA";
            _refSiteSuperscript = "1";
            InitializeComponent();
        }

        /// <summary>
        /// Moves the offset-change subscription from the previous scheme's network to the current
        /// one, so only the shown network's changes cause rebuilds.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            AssignScheme cs = args.OldValue as AssignScheme;

            // The handler is detached from the old scheme's network.
            if (cs != null) { if (cs.Network != null) { cs.Network.NetworkOutputSignalOffsetDataChanged -= Network_NetworkOutputSignalOffsetDataChanged; } }
            // Attaching here, after the detach, keeps one subscription for the current network
            // even when the scheme is swapped repeatedly.
            if (AssignScheme != null) { if (AssignScheme.Network != null) { AssignScheme.Network.NetworkOutputSignalOffsetDataChanged += Network_NetworkOutputSignalOffsetDataChanged; } }
        }
        /// <summary>
        /// Footnote visibility can come from the template fragment, so any change to it triggers a
        /// full rebuild.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        // Handle all the network flow updates
        protected virtual void Network_NetworkOutputSignalOffsetDataChanged(object sender, System.EventArgs e)
        {
            // Any exception thrown while marshalling or rebuilding is swallowed here, so a failed
            // refresh leaves the previous content in place.
            try
            {
                // The event can be raised from another thread, but the flow-document elements
                // belong to the dispatcher thread. Invoke runs the rebuild there and waits for it
                // to finish.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() => {
                    if (Network != null)
                    {
                        CreateDocumentContent();
                    }
                }));
            }
            catch { }
        }
        /// <summary>
        /// Rebuilds the fragment whenever the standard report fragment settings change.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole fragment from the current network. Because the sections are restored
        /// first and then selectively removed, the method can run any number of times without
        /// leaving behind the removals from an earlier branch.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Network network = AssignScheme.Network;

            // Without network output nothing is rebuilt, and the fragment keeps whatever it last
            // showed.
            if (AssignScheme.HasNetworkOutput)
            {
                // A sorted dictionary keeps the footnotes ordered by their superscript key.
                SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
                // The sections sit in whichever document holds the footnote section: this one, or
                // the report they were copied into. Each rebuild first puts back, in their original
                // order before the footnotes, the sections an earlier rebuild removed.
                BlockCollection blocks = sectionFootnoteTable.SiblingBlocks;
                // The array order gives the restored layout: title, note, message, results, then
                // the footnote table.
                foreach (Block section in new Block[] { sectionTitle, sectionNoteSingleSite, sectionMessage, sectionSiteSignalOffsetsResults })
                {
                    blocks.Remove(section);
                    blocks.InsertBefore(sectionFootnoteTable, section);
                }

                // The branches are tried in order and only the first match applies: no sites for
                // offset output, then a single signal site with no CCG, then exactly one CCG with
                // no sites outside it. Each of these leaves only the note section.
                if (network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() == 0)
                {
                    runNoteSingleSite.Text = TryFindResource("reportNetworkSignalOffsetsNoteNonCoord") as string;
                    // Blocks are removed from the document rather than hidden; each rebuild first
                    // restores the original sections.
                    blocks.Remove(sectionTitle);
                    // The note section stays because it is the only content shown in this case.
                    blocks.Remove(sectionMessage);
                    blocks.Remove(sectionSiteSignalOffsetsResults);
                }
                else if (network.SortedSignalNetworkSites.Count() == 1 && network.SortedNetworkCCGs.Count() == 0)
                {
                    //only show for 1 site networks
                    runNoteSingleSite.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleSite") as string;
                    // Same layout as the uncoordinated case, with the single-site note text.
                    blocks.Remove(sectionTitle);
                    blocks.Remove(sectionMessage);
                    blocks.Remove(sectionSiteSignalOffsetsResults);
                }
                else if (network.SortedNetworkCCGs.Count() == 1 && network.SortedSignalNetworkSites_NotInCCG.Count() == 0)
                {
                    //Display message when only one CCG
                    runNoteSingleSite.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleCCG") as string;
                    // Same layout again, with the single-CCG note text.
                    blocks.Remove(sectionTitle);
                    blocks.Remove(sectionMessage);
                    blocks.Remove(sectionSiteSignalOffsetsResults);
                }
                else
                {
                    // Full output. The note is dropped and the results are built in a fixed order.
                    // The site order is updated before the table reads it, and the message is
                    // built before the footnote so that _refSiteNA is current.
                    blocks.Remove(sectionNoteSingleSite);
                    // Refreshes the network's site offset order before the message and table are
                    // built.
                    network.UpdateNetworkSiteOffsetOrder();
                    PopulateMessageParagraph(network);
                    PopulateSiteOffsetTable(network);
                    // Only the reference-site footnote is ever added, under the
                    // _refSiteSuperscript key.
                    addFootnote(fnDict, _refSiteSuperscript, network);

                    // A template fragment, when present, decides footnote visibility. Otherwise
                    // the standard settings entry with ReportID 209 and ReportFragmentID 20901
                    // decides it.
                    if (UserRepTemplateReportFragment != null)
                    {
                        // The rows are cleared in both cases, so footnotes from an earlier rebuild
                        // never remain when they are now hidden.
                        if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                        {
                            tablerowgroupFootnote.Rows.Clear();
                            PopulateFootnotes(tablerowgroupFootnote, fnDict);
                        }
                        else
                        {
                            tablerowgroupFootnote.Rows.Clear();
                        }
                    }
                    else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 209).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20901).FootnotesVisible)
                    {
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote, fnDict);
                    }
                    else
                    {
                        tablerowgroupFootnote.Rows.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the message paragraph with the offset-definition line and the reference-site line.
        /// As a side effect it sets _refSiteNA, which addFootnote reads to choose its footnote
        /// text.
        /// </summary>
        private void PopulateMessageParagraph(Network network)
        {
            paragMessage.Inlines.Clear();
            // Cleared on every rebuild, so the flag only turns true again if the checks below find
            // the reference offset NA.
            _refSiteNA = false;
            {
                Run run = new Run(); run.FontWeight = FontWeights.Bold;
                // Inserts the phase-start wording when OffsetDefinition equals StartOfPhase, and
                // the green-start wording for any other value.
                run.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsOffsetDefinition") as string, network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase ?
                                        TryFindResource("reportNetworkSignalOffsetsOffsetDefPhaseStart") as string :
                                        TryFindResource("reportNetworkSignalOffsetsOffsetDefGreenStart") as string);
                paragMessage.Inlines.Add(run);
                paragMessage.Inlines.Add(new LineBreak());
            }

            Run runMsg = new Run();
            runMsg.FontWeight = FontWeights.Bold;

            {
                // The reference-site NA check only runs for SignalOffsetOption 0, where offsets
                // come from the first calculation route. The flag is reset above, so each rebuild
                // sets it afresh.
                if (network.SignalOffsetOption == 0)
                {
                    // Offset option 0 takes its offsets from the first calculation route, so only
                    // that route is checked.
                    Route firstRoute = Network.SortedRoutesForOffsetsCalc.FirstOrDefault();

                    if (firstRoute != null)
                    {
                        // With no active reference site on the first route, the reference offset
                        // is marked NA.
                        RouteNwSite refRouteNwSite = firstRoute.SortedRouteNwSites.Where(s => s.NetworkSite.IsReference_active == true).FirstOrDefault();
                        if (refRouteNwSite == null)
                        {
                            _refSiteNA = true;
                        }
                        else
                        {
                            NetworkSite refSiteInRoute = refRouteNwSite.NetworkSite;
                            Outputset outputset = AssignScheme.GetNetworkSiteOutputset(refSiteInRoute);
                            // Picks the vehicle output for the reference site's origin-destination
                            // movement on this route, limited to the route's offset-calculation
                            // class.
                            Output_movement_vehicle_od_mc m = outputset.Output_movement_vehicle_ods_exists.Where(o => o.Origin == refRouteNwSite.Origin && o.Destination == refRouteNwSite.Destination).FirstOrDefault()
                                .CurrentVersionOutputMovementVehicleODMCs.Where(c => c.MC_class == firstRoute.SignalOffsetCalMCClass).FirstOrDefault();
                            // NA is considered only when the reference site's outputset has no
                            // route entry for this route. It then applies if the site is
                            // sign-controlled or the movement's Effective_control is 4.
                            if (outputset.Output_site_routes.Where(o => o.Route_id == firstRoute.Route_id).FirstOrDefault() == null)
                            {
                                if (refSiteInRoute.Site.IsSignControlled)
                                {
                                    _refSiteNA = true;
                                }
                                else if (m.Effective_control == 4)
                                {
                                    _refSiteNA = true;
                                }
                            }
                        }
                    }
                }

                // The active reference signal site is used. If there is none, the first sorted
                // signal site is used instead.
                NetworkSite refSite = network.SortedSignalNetworkSites.Where(s => s.IsReference_active == true).FirstOrDefault();
                if (refSite == null)
                {
                    refSite = network.SortedSignalNetworkSites.FirstOrDefault(); //use leftmost signals site as reference
                }

                // For a site in a CCG, the CCG's ID and name are shown; otherwise the site's
                // intersection ID and name are shown. An empty name is replaced by "NA", so a CCG
                // named "" prints its ID and "NA".
                runMsg.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRefSite") as string,
                    refSite.NetworkCCG == null ? refSite.Site.Intersectionid : refSite.NetworkCCG.NetworkCCGID,
                    refSite.NetworkCCG == null ? refSite.Site.Name == "" ? "NA" : refSite.Site.Name : refSite.NetworkCCG.Name == "" ? "NA" : refSite.NetworkCCG.Name);
                paragMessage.Inlines.Add(runMsg);
                // This superscript links the message line to the reference-site footnote.
                Run runref2 = new Run(_refSiteSuperscript);
                runref2.Style = TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style;
                paragMessage.Inlines.Add(runref2);
                paragMessage.Inlines.Add(new LineBreak());
            }
        }

    /// <summary>
    /// Rebuilds the offset table turned on its side: six fixed rows, one title column, and one
    /// 50-wide column per site. Each signal site in the offset output adds one cell to every row.
    /// </summary>
    private void PopulateSiteOffsetTable(Network network)
    {
            string lengthFormat = TryFindResource("reportNetworkSignalOffsetsTimingAndUnitFormat") as string;
            string secFormat = TryFindResource("unitstring_Sec") as string;
            Thickness thick = new Thickness(3, 0, 0, 0);

            tableSiteOffsets.Columns.Clear();
            tableSiteOffsets.RowGroups.Clear();

            // One column more than the network has sites. For example, 4 sites give 5 columns: a
            // 120-wide title column followed by four 50-wide site columns.
            int n = network.SortedNetworkSites.Count() + 1;
            GridLength nRowTitleColumnWidth = new GridLength(120);     // row titles
            GridLength nSiteColumnWidth = new GridLength(50);

            tableSiteOffsets.Columns.Add(new TableColumn() { Width = nRowTitleColumnWidth });
            for (int i = 1; i < n; i++)
            {
                tableSiteOffsets.Columns.Add(new TableColumn() { Width = nSiteColumnWidth });
            }

            TableRow siteRow = new TableRow();
            TableRow ccgRow = new TableRow();
            TableRow offsetRow = new TableRow();
            TableRow progUserRow = new TableRow();
            TableRow refPhaseRow = new TableRow();
            TableRow routeIDRow = new TableRow();

            // The site-ID title uses the superscript cell with an empty marker and left alignment,
            // while the other titles use row-header cells with a 3-unit left padding.
            siteRow.Cells.Add(createValueCellWithSuperScript(TryFindResource("reportNetworkSignalOffsetsSiteID") as string, "", TextAlignment.Left, false));
            ccgRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsCCGID") as string, thick));
            offsetRow.Cells.Add(createRowHeaderCell(string.Format(lengthFormat, TryFindResource("reportNetworkSignalOffsetsOffset"), secFormat), thick));
            progUserRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsProgUser") as string, thick));
            refPhaseRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsRefPhase") as string, thick));
            routeIDRow.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsRouteID") as string, thick));

            // Only sites whose Site is a signal get a column of values.
            foreach (NetworkSite nwSite in network.SortedSignalNetworkSitesForSignalOffsetOutput.Where(s => s.Site.IsSignals == true))
            {
                Outputset outputset = AssignScheme.GetNetworkSiteOutputset(nwSite);

                {
                    //Iterate through each network site 
                    string input;
                    bool bIsProgrammedSites;

                    if ((nwSite.IsReference_active == false))
                    {
                        siteRow.Cells.Add(createValueCellWithSuperScript(nwSite.Site.Intersectionid, "", TextAlignment.Center, true));
                    }
                    else
                    {
                        // Only the active reference site carries the footnote marker.
                        siteRow.Cells.Add(createValueCellWithSuperScript(nwSite.Site.Intersectionid, _refSiteSuperscript, TextAlignment.Center, true));
                    }

                    ccgRow.Cells.Add(createBorderedValueCell(nwSite.NetworkCCG == null ? _valueNAStr : nwSite.NetworkCCG.NetworkCCGID));
                    bIsProgrammedSites = false;

                    // Under option 0, a site counts as programmed if any calculation route passes
                    // through it or through any member of its CCG. Under any other option every
                    // site shows the user offset.
                    if (network.SignalOffsetOption == 0)
                    {
                        bIsProgrammedSites = nwSite.Network.SortedRoutesForOffsetsCalc.Any(r => r.SortedNwSites_Distinct.Contains(nwSite) == true);

                        if (nwSite.NetworkCCG != null)
                        {
                            IEnumerable<NetworkSite> ccgSites = nwSite.NetworkCCG.SortedNetworkSites;
                            if (nwSite.Network.SortedRoutesForOffsetsCalc.SelectMany(r => r.SortedNwSites_Distinct.Intersect(ccgSites)).Count() > 0)
                            {
                                bIsProgrammedSites = true;
                            }
                        }
                    }

                    // Programmed sites show the calculated outputset offset, and the others show
                    // the site's own Offset. Both are rounded to whole seconds by "F0", so 12.6
                    // becomes "13".
                    offsetRow.Cells.Add(createBorderedValueCell(bIsProgrammedSites == false ? nwSite.Offset.ToString("F0") : outputset.NwSiteOffset.ToString("F0")));

                    //Assign 'P' if programmed, otherwise 'U'
                    input = bIsProgrammedSites == true ? "P" : "U";

                    progUserRow.Cells.Add(createBorderedValueCell(input));
                    refPhaseRow.Cells.Add(createBorderedValueCell(outputset.CurrentOutputSequence.SortedOutputPhases.Where(ph => ph.IsReferencePhase == true).FirstOrDefault().Phase.Name));

                    // The route column shows the first calculation route that contains the site,
                    // or "-" when no route contains it.
                    Route firstRoute = nwSite.Network.SortedRoutesForOffsetsCalc.Where(r => r.SortedNwSites_Distinct.Contains(nwSite) == true).FirstOrDefault();

                    if (firstRoute == null)
                    {
                        input = "-";
                    }
                    else
                    {
                        input = firstRoute.RouteID;
                    }

                    routeIDRow.Cells.Add(createBorderedValueCell(input));
                };
            }

            //group the rows together
            TableRowGroup rowGroup = new TableRowGroup();
            // The rows are added in a fixed order, which matches the titles created above.
            rowGroup.Rows.Add(siteRow);
            rowGroup.Rows.Add(ccgRow);
            rowGroup.Rows.Add(offsetRow);
            rowGroup.Rows.Add(progUserRow);
            rowGroup.Rows.Add(refPhaseRow);
            rowGroup.Rows.Add(routeIDRow);

            tableSiteOffsets.RowGroups.Add(rowGroup);
    }
    /// <summary>
    /// Adds the footnote text for a key only once. The resource suffix is chosen in order: "C"
    /// under offset option 1, otherwise "B" when _refSiteNA is set, otherwise no suffix. For
    /// example, key "1" with option 0 and an NA reference gives
    /// reportNetworkSignalOffsetsFootnote_1B.
    /// </summary>
    private void addFootnote(SortedDictionary<string, string> fnDict, string key, Network network)
    {
        if (!fnDict.ContainsKey(key))
        {
            //Add the Footnote
            if (network.SignalOffsetOption == 1)
            {
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_{0}C", key)) as string);
            }
            else if (_refSiteNA == true)
            {
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_{0}B", key)) as string);
            }
            else
            {
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_{0}", key)) as string);
            }
        }
    }
}
}
