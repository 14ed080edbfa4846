/*
 * Builds the pedestrian timing table of a network report as a WPF flow document. Each network site
 * gets a full-width header row. Below it come one header row per leg with a signalised pedestrian
 * movement, one row per pedestrian movement output on that leg, and finally a block for the site's
 * diagonal crossing. CreateDocumentContent does all the building and clears the table's rows
 * first, so it can be rerun. It runs when the report template fragment changes and when the leg
 * order setting changes; the latter handler is subscribed while a network is set. Footnote keys
 * met while building are collected in a sorted dictionary and written to the footnote table at the
 * end if footnotes are turned on.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.ReportFragments;
    using AlroVex.SI.UI.UserSettings;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Classes;

    /// <summary>
    /// Interaction logic for NetworkSiteCCGPedTimingDataFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGPedTimingDataFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format string for timing values, read once from user settings in the constructor;
        /// later rebuilds keep using the value read then.
        /// </summary>
        string _formatTimingResults;

        public NetworkSiteCCGPedTimingDataFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaches the handler for the old network before the base class handles the change,
            // and reattaches it for the new one. Replacing one network with another therefore
            // leaves exactly one subscription, and clearing the network leaves none.
            if (args.OldValue != null) { UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed; }
            base.NetworkPropertyChanged(args);
            if (args.NewValue != null) { UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed; }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Building the table needs a network, so with none set a template change only updates
            // base state.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Subscribed to the leg order change event in NetworkPropertyChanged; rebuilding lets the
        /// legs appear in the newly chosen order.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Without network output there is nothing to report, so the method returns before
            // touching the table and any rows from an earlier build stay as they were.
            if (NetworkCCG.Network.NetworkOutput != null)
            {
                // A Units value of 1 picks the feet-per-second label for the crossing speed column
                // header; any other value picks metres per second.
                if (NetworkCCG.Network.Units == 1)
                {
                    runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
                }
                else
                {
                    runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;
                }
            }
            else
            {
                return;
            }
            // Maps each footnote key used by the rows to its text. SortedDictionary enumerates in
            // key order, so footnote 1 comes before 2 whatever order the rows met them in.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

            // When every site is a signal site whose pedestrians are running movements and
            // zebra-only, no site would produce rows, so the table and its footnote block are
            // removed from the document. All returns true for an empty sequence, so a network with
            // no sites also removes them.
            if (NetworkCCG.SortedNetworkSites.All(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && s.Site.HasZebraMovementPedsOnly))
            {
                Blocks.Remove(PedestrianTimingData);
                Blocks.Remove(PedestrianTimingDataFootnotes);
                return;
            }
            // Rows from an earlier build are cleared so that rerunning the method does not
            // duplicate them.
            tablerowgroupPedestrianTimingDataOutput.Rows.Clear();
            foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
            {
                if (ns.Site.IsSignals)
                {
                    // Same test as the All check above, applied per site: such a site gets no rows
                    // at all, not even its name header.
                    if (ns.Site.HasRunningMovementPeds && ns.Site.HasZebraMovementPedsOnly)
                    {
                        continue;
                    }
                }

                //Site Name/Move ID(s)
                TableRow whole = new TableRow();

                TableCell cell = createSiteNameCell(ns.Site);
                // Spanning every column makes the site name a full-width header above that site's
                // legs.
                cell.ColumnSpan = tablePedestrianTimingData.Columns.Count;
                cell.Padding = new Thickness(0, 3, 0, 3);
                whole.Cells.Add(cell);
                tablerowgroupPedestrianTimingDataOutput.Rows.Add(whole);
                // The site's output set supplies both the per-leg movement outputs and the
                // diagonal crossing handled after the legs.
                Outputset outputset = ns.SiteOutputset;

                //For each leg
                foreach (Leg leg in ns.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov == true))
                {
                    // One header row per leg, in the order chosen by the interface options for leg
                    // order, starting leg and pairing. Only legs with a signalised pedestrian
                    // movement are kept, and each header spans all columns on the alternate row
                    // background.
                    TableRow row = new TableRow();
                    row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The label joins the localised orientation resource and the leg name as
                    // "{orientation}: {name}"; if the resource is missing, string.Format treats
                    // the null as empty and the label reads ": name".
                    TableCell tableCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                              TryFindResource("enumLegOrientation_" +
                                                                              leg.Orientation),
                                                                              leg.Name))));
                    tableCell.Padding = new Thickness(0, 3, 0, 3);
                    tableCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;
                    row.Cells.Add(tableCell);
                    tablerowgroupPedestrianTimingDataOutput.Rows.Add(row);

                    // Walks the site's pedestrian movement outputs in their sorted order, keeping
                    // only those whose movement is among this leg's possible and existing
                    // signalised movements.
                    foreach (Output_movement_ped o in outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                    {
                        TableRow fullMovementrow = new TableRow();
                        // Stays empty unless a Clearance2 option sets a footnote key, so ordinary
                        // rows get a second-clearance cell with no superscript.
                        string footnoteSuperscript = "";

                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Crossing type column: Type 1 is full, 2 is slip, 3 is stage one or two
                        // chosen by Stage_no 0 or 1, and 4 is diagonal. Any other Type, or Type 3
                        // with another Stage_no, adds no cell here, so the following cells sit one
                        // column further left.
                        if ((int)o.Type == 1)
                        {
                            fullMovementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else if ((int)o.Type == 2)
                        {
                            fullMovementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else if ((int)o.Type == 3)
                        {
                            if (o.Stage_no == 0)
                            {
                                fullMovementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else if (o.Stage_no == 1)
                            {
                                fullMovementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else if ((int)o.Type == 4)
                        {
                            fullMovementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }

                        // Crossing speed is fixed to one decimal (1.2 shows "1.2", 1 shows "1.0"),
                        // while the time columns use the user timing format.
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Minimum_walk_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Minimum_clearance_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        // First clearance shows "Prog" when it is not user-set. When it is
                        // user-set and minimum green is also user-set, it is derived as minimum
                        // green minus minimum walk (green 10, walk 6 gives 4). Otherwise the
                        // stored Clearance1_time is shown.
                        fullMovementrow.Cells.Add(createValueCell(!o.Movement_ped.Clearance1_time_user ? "Prog" :
                            o.Movement_ped.Minimum_green_time_user ? (o.Movement_ped.Minimum_green_time - o.Movement_ped.Minimum_walk_time).ToString(_formatTimingResults) :
                            o.Movement_ped.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // Clearance2 options 1 and 2 show "Prog" with superscript 1 or 2 and
                        // register the matching footnote; any other option shows the
                        // Clearance2_time value with an empty superscript.
                        if (o.Movement_ped.Clearance2_time_option == 1)
                        {
                            footnoteSuperscript = "1";
                            addFootnote(fnDict, footnoteSuperscript);
                            fullMovementrow.Cells.Add(createRightSuperscriptCell(footnoteSuperscript, "Prog", TextAlignment.Center));
                        }
                        else if (o.Movement_ped.Clearance2_time_option == 2)
                        {
                            footnoteSuperscript = "2";
                            addFootnote(fnDict, footnoteSuperscript);
                            fullMovementrow.Cells.Add(createRightSuperscriptCell(footnoteSuperscript, "Prog", TextAlignment.Center));
                        }
                        else
                        {
                            fullMovementrow.Cells.Add(createRightSuperscriptCell(footnoteSuperscript, o.Movement_ped.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
                        }

                        // Minimum and maximum green show their values only when user-set, else
                        // "Prog".
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Minimum_green_time_user ? o.Movement_ped.Minimum_green_time.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Maximum_green_time_user ? o.Movement_ped.Maximum_green_time.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // Actuation option 0 shows "None", 1 shows "Prog" and 2 shows the
                        // actuation percent; any other value adds no cell for this column.
                        if (o.Movement_ped.Actuation_option == 0)
                        {
                            fullMovementrow.Cells.Add(createValueCell("None", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else if (o.Movement_ped.Actuation_option == 1)
                        {
                            fullMovementrow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else if (o.Movement_ped.Actuation_option == 2)
                        {
                            fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Actuation_percent.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        // Flag columns print "Y" when set and "-" otherwise.
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Is_walk_time_extended ? "Y" : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Is_high_priority ? "Y" : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.Start_loss.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        fullMovementrow.Cells.Add(createValueCell(o.Movement_ped.End_gain.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupPedestrianTimingDataOutput.Rows.Add(fullMovementrow);
                    }
                }

                //Diagonal crossing
                Output_movement_ped d = outputset.OutputMovementPed_DiagonalCrossing;
                // The diagonal crossing is not tied to a leg, so it gets its own header row after
                // all the legs and a single movement row built with the same column rules as the
                // leg rows.
                if (d != null)
                {
                    TableRow tablerowd = new TableRow();
                    // Uses the same alternate background as the leg header rows, so it reads as
                    // one more header at that level.
                    tablerowd.Background = TryFindResource
                      ("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell tableCell = new TableCell(new Paragraph
                    (new Run(TryFindResource
                    ("reportTimingAnalysisPedMovementsDiagonal") as string)));
                    tableCell.Padding = new Thickness(0, 3, 0, 3);
                    tableCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;
                    tablerowd.Cells.Add(tableCell);
                    tablerowgroupPedestrianTimingDataOutput.Rows.Add(tablerowd);
                    TableRow movementrow = new TableRow();
                    string footnoteSuperscript = "";

                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    if ((int)d.Type == 1)
                    {
                        movementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }
                    else if ((int)d.Type == 2)
                    {
                        movementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }
                    else if ((int)d.Type == 3)
                    {
                        if (d.Stage_no == 0)
                        {
                            movementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else if (d.Stage_no == 1)
                        {
                            movementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    else if ((int)d.Type == 4)
                    {
                        movementrow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }

                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Minimum_walk_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Minimum_clearance_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(!d.Movement_ped.Clearance1_time_user ? "Prog" :
                        d.Movement_ped.Minimum_green_time_user ? (d.Movement_ped.Minimum_green_time - d.Movement_ped.Minimum_walk_time).ToString(_formatTimingResults) :
                        d.Movement_ped.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Registers into the same fnDict as the leg rows, so a footnote used by both
                    // the diagonal and a leg movement is listed once.
                    if (d.Movement_ped.Clearance2_time_option == 1)
                    {
                        footnoteSuperscript = "1";
                        addFootnote(fnDict, footnoteSuperscript);
                        movementrow.Cells.Add(createRightSuperscriptCell(footnoteSuperscript, "Prog", TextAlignment.Center));
                    }
                    else if (d.Movement_ped.Clearance2_time_option == 2)
                    {
                        footnoteSuperscript = "2";
                        addFootnote(fnDict, footnoteSuperscript);
                        movementrow.Cells.Add(createRightSuperscriptCell(footnoteSuperscript, "Prog", TextAlignment.Center));
                    }
                    else
                    {
                        movementrow.Cells.Add(createRightSuperscriptCell(footnoteSuperscript, d.Movement_ped.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
                    }

                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Minimum_green_time_user ? d.Movement_ped.Minimum_green_time.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Maximum_green_time_user ? d.Movement_ped.Maximum_green_time.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    if (d.Movement_ped.Actuation_option == 0)
                    {
                        movementrow.Cells.Add(createValueCell("None", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else if (d.Movement_ped.Actuation_option == 1)
                    {
                        movementrow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else if (d.Movement_ped.Actuation_option == 2)
                    {
                        movementrow.Cells.Add(createValueCell(d.Movement_ped.Actuation_percent.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Is_walk_time_extended ? "Y" : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Is_high_priority ? "Y" : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(d.Movement_ped.Start_loss.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movementrow.Cells.Add(createValueCell(d.Movement_ped.End_gain.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupPedestrianTimingDataOutput.Rows.Add(movementrow);
                }
            }

            // Padding is applied once, after every site's rows exist, so it reaches all rows added
            // above.
            applyRowLeftRightPadding(tablerowgroupPedestrianTimingDataOutput);

            bool includeFootnotes;
            // A user report template fragment, when set, decides footnote visibility; otherwise
            // the standard report settings entry with report ID 131 and fragment ID 13104 decides
            // it.
            if (UserRepTemplateReportFragment != null)
            {
                includeFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                includeFootnotes = (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13104).FootnotesVisible);
            }
            // Footnote rows are cleared in both branches so a rebuild never keeps footnotes from
            // an earlier run; with footnotes off, the footnote table is left empty.
            if (includeFootnotes == false)
            {
                tablerowgroupFootnote.Rows.Clear();
            }
            else
            {
                tablerowgroupFootnote.Rows.Clear();
                // Filled from fnDict, which holds only the footnotes the rows above actually used.
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
        }

        /// <summary>
        /// Adds each footnote only once per key, so many rows using footnote 1 still yield a single
        /// entry. The text comes from the resource named after the key: key "2" looks up
        /// reportPedestrianAnalysisTimingDataFootnote_2, and a missing resource stores null.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportPedestrianAnalysisTimingDataFootnote_{0}", key)) as string);
            }
        }
    }
}
