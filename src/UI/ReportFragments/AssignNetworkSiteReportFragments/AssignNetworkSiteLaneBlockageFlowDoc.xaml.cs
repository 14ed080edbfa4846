/*
 * Builds a WPF flow-document table of per-lane blockage results for one network site, then adds
 * method-description rows and footnotes. CreateDocumentContent clears and rebuilds every row. It
 * runs when the user report template changes, and on the two user-settings events subscribed while
 * an assign scheme is set. A first pass scans the site's lane movements to set
 * hasUserSpecifiedValue, which generateReportDescription later reads. While rows are built,
 * addFootnote collects footnote keys in a sorted dictionary, and PopulateFootnotes renders them at
 * the end.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Linq;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneBlockageFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneBlockageFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        private bool _showFootnoteX = false;
        /// <summary>
        /// Set by the scan at the start of CreateDocumentContent and read by
        /// generateReportDescription in the same call. It is true only when at least one lane
        /// movement has a blockage calibration factor other than exactly 1.
        /// </summary>
        private bool hasUserSpecifiedValue = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignNetworkSiteLaneBlockageFlowDoc"/> class.
        /// </summary>
        public AssignNetworkSiteLaneBlockageFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigns the scheme property changed.
        /// </summary>
        /// <param name="args">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void AssignSchemePropertyChanged(
                                                           System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // The settings events are static, so handlers must be detached from the old scheme.
            // Removing a new delegate built from the same instance method matches the earlier
            // subscription by target and method.
            if (args.OldValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
            if (args.NewValue != null)
            {
                    // Both events route to one handler that just rebuilds the content, so a change
                    // in highlighting or leg order redraws the table.
                    Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed += new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                    Classes.UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);            
            }
        }

        /// <summary>
        /// Userses the report template report fragment property changed.
        /// </summary>
        /// <param name="args">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The template decides whether footnotes and the method description are shown, so the
            // whole content is rebuilt.
            this.CreateDocumentContent();
        }

        /// <summary>
        /// Users the settings manager_ show_ road_ names_ changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            // Sender and event data are ignored; any raised setting change causes a full rebuild.
            CreateDocumentContent();
        }
        
        /// <summary>
        /// Site the output option property changed.
        /// </summary>
        /// <param name="args">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Restyles only the header row and paragraph through the base class helpers; table
            // content is not rebuilt here.
            this.trLaneBlock.Background = GetSiteOutputOptionBrush();
            this.paraLaneBlock.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Creates the report contents.
        /// </summary>
        protected override void CreateDocumentContent()
        {
      
            string mCapacityNA = TryFindResource("reportValueNAText") as string;
            // These localized Yes and No strings fill the calibration-factor column.
            string mTextYes = TryFindResource("boolTextYesNo_yes") as string;
            string mTextNo = TryFindResource("boolTextYesNo_no") as string;

            Site site = this.NetworkSite.Site;
            Outputset outputset = this.SiteOutput;

            // Returning here keeps the rows from the previous build, because the row group is only
            // cleared further down.
            if (this.AssignScheme == null || outputset == null)
            {
                return;
            }

            // Keys use the default string comparer, so footnotes render in string order: "10",
            // "13" and "14" come before "2". Each key is kept only once.
            System.Collections.Generic.SortedDictionary<string, string> fnDict =
                new System.Collections.Generic.SortedDictionary<string, string>();

            // Clearing first means repeated rebuilds replace the rows instead of appending them.
            this.tablerowgroupLaneOutput.Rows.Clear();

            hasUserSpecifiedValue = false;
            // For each approach lane, the scan walks exit-lane indexes 0 up to the largest
            // exit-lane count among destination legs of the lane's possible movements. For each
            // index and movement, it looks up the destination lane with that Laneno and this
            // lane's movement into it. For example, destinations with 2 and 3 exit lanes give
            // indexes 0, 1 and 2; index 2 finds no lane on the 2-lane leg and skips it.
            foreach (Leg l in site.SortedExistingLegs)
            {
                foreach (Lane lane in l.SortedApproachLanes)
                {
                    var possibleLaneApproachMovements = lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC;

                    int maxNumExitLanes = 0;

                    foreach (Lane_approach_movement lam in possibleLaneApproachMovements)
                    {
                        if (lam.DestinationLeg != null && lam.DestinationLeg.NumExitLanes > maxNumExitLanes)
                            maxNumExitLanes = lam.DestinationLeg.NumExitLanes;
                    }

                    int count = 0;
                    while (count < maxNumExitLanes)
                    {
                        foreach (Lane_approach_movement lam in possibleLaneApproachMovements)
                        {
                            Leg downstreamLeg = lam.DestinationLeg;

                            Lane destLane = downstreamLeg != null
                                ? downstreamLeg.ExitLanes.FirstOrDefault(l1 => l1.Laneno == count)
                                : null;

                            Lane_movement SourceLane_lm = null;

                            if (destLane != null)
                            {
                                SourceLane_lm = lane.Lane_movements_as_SourceLane.FirstOrDefault(lm => lm.DestinationLane == destLane);
                            }

                            // The test is exact inequality with 1, so any stored value other than
                            // 1 counts as user-specified and ends the scan.
                            if (SourceLane_lm != null && SourceLane_lm.Lane_blockage_calib_factor != 1)
                            {
                                hasUserSpecifiedValue = true;
                                break;
                            }
                        }

                        // This check and the two below it carry the break out through the index,
                        // lane and leg loops once a value is found.
                        if (hasUserSpecifiedValue)
                        {
                            break;
                        }

                        count++;
                    }

                    if (hasUserSpecifiedValue)
                    {
                        break;
                    }
                }

                if (hasUserSpecifiedValue)
                {
                    break;
                }
            }

            System.Windows.Documents.TableRow tr;
            System.Windows.Documents.TableCell cell;

            // The leg order comes from the user's leg order, starting leg and pairing options,
            // which is why a leg-order change triggers a rebuild.
            foreach (Output_leg outputLeg in outputset.SortedOutput_Legs_User_Settings(
                         Classes.UserSettingsManager.Options_Interface.LegOrderInReports,
                         Classes.UserSettingsManager.Options_Interface.StartingLegInReports,
                         Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets no header, lane or approach rows.
                if (outputLeg.SortedOutputApproachLanes.Count() < 1)
                {
                    continue;
                }

                string upstreamSiteID = outputLeg.Leg.GetUpstreamSiteID(NetworkSite);

                // Each leg header row spans every table column. Its text is the localized
                // orientation name, looked up by enum name, followed by the leg name.
                tr = new System.Windows.Documents.TableRow();
                tr.Background = base.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                cell = new System.Windows.Documents.TableCell(
                                                                new Paragraph(
                                                                    new Run(string.Format("{0}: {1}", this.TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name))));
             
                cell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                cell.ColumnSpan = (this.tableLane.Columns.Count);
                tr.Cells.Add(cell);                

                this.tablerowgroupLaneOutput.Rows.Add(tr);

                foreach (Output_lane ol in outputLeg.SortedOutputApproachLanes)
                {
                    tr = new System.Windows.Documents.TableRow();

                    // A reduced T2 counts for highlighting only when X1_flag is 1; any other flag
                    // value makes this false.
                    bool blockingDownstrLanesIsT2Reduced = ol.X1_flag == 1 ? ol.T2_reduced : false;
                    bool laneTextIsHighlighted = false;
                    string laneTextAlert = "";

                    // Laneno is stored from zero, so the displayed lane number is one higher:
                    // Laneno 0 is shown as 1.
                    string laneAndNumText = String.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, ol.Laneno + 1);
                    Lane lane5 = ol.Lane;

                    // Adds segment display ids to the lane label. Configuration 4 gives "(A-B)",
                    // or "(A-..)" / "(..-B)" when one id is empty, and nothing when both are.
                    // Configuration 1 uses Segment0, and every other configuration uses Segment1.
                    if (lane5.Configuration == 4)
                    {
                        bool hasSegment1 = !string.IsNullOrEmpty(lane5.Segment1.Display_id);
                        bool hasSegment2 = !string.IsNullOrEmpty(lane5.Segment2.Display_id);

                        if (hasSegment1 && hasSegment2)
                        {
                            laneAndNumText += " (" + lane5.Segment1.Display_id + "-" + lane5.Segment2.Display_id + ")";
                        }
                        else if (hasSegment1)
                        {
                            laneAndNumText += " (" + lane5.Segment1.Display_id + "-..)";
                        }
                        else if (hasSegment2)
                        {
                            laneAndNumText += " (..-" + lane5.Segment2.Display_id + ")";
                        }
                    }
                    else if (lane5.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(lane5.Segment0.Display_id))
                        {
                            laneAndNumText += " (" + lane5.Segment0.Display_id + ")";
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(lane5.Segment1.Display_id))
                        {
                            laneAndNumText += " (" + lane5.Segment1.Display_id + ")";
                        }
                    }

                    // On roundabouts a dominant lane gets the "d" superscript and its footnote.
                    if (site.IsRoundabout && ol.Is_dominant)
                    {
                        laneTextAlert = "d";
                        addFootnote(fnDict, laneTextAlert);
                    }

                    tr.Cells.Add(createValueCellWithSuperScript(laneAndNumText, laneTextAlert, System.Windows.TextAlignment.Left, laneTextIsHighlighted));
                    tr.Cells.Add(createValueCell(ol.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    // This alert is never set, so the flow column's superscript cell is always
                    // blank.
                    string flowAlert = "";
                    tr.Cells.Add(createSuperscriptCell(flowAlert, System.Windows.TextAlignment.Left));

                    string mShortlaneAlert = "";
                    // A shortlane-affected lane takes footnote "1" or "1x", depending on the
                    // model's upstream delay setting. Otherwise, a capacity equal to Capacity_min
                    // within 0.001 takes footnote "2". Either way, the superscript shown is "1" or
                    // "2".
                    if (ol.Capacity_shortlane_affected)
                    {
                        mShortlaneAlert = "1";
                        if (site.ModelSetting.Shortlane_upstream_delay_stops_included)
                        {
                            addFootnote(fnDict, mShortlaneAlert);
                        }
                        else
                        {
                            addFootnote(fnDict, "1x");
                        }
                    }
                    else if (Math.Abs(ol.Capacity - ol.Capacity_min) < 0.001)
                    {
                        mShortlaneAlert = "2";
                        addFootnote(fnDict, mShortlaneAlert);
                    }

                    // A blank value and superscript pair keeps lane cells aligned with the
                    // approach row, which puts the upstream site ID in this column.
                    tr.Cells.Add(createValueCell("", System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createSuperscriptCell("", System.Windows.TextAlignment.Left));

                    // Capacity is highlighted only when the lane is shortlane affected, the
                    // X1-limited T2 condition holds and special-result highlighting is on.
                    tr.Cells.Add(createValueCell(ol.Capacity.ToString("F0"), ol.Capacity_shortlane_affected & blockingDownstrLanesIsT2Reduced && Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    tr.Cells.Add(createSuperscriptCell(mShortlaneAlert, System.Windows.TextAlignment.Left));

                    tr.Cells.Add(createValueCell(ol.Deg_satn.ToString("F3"), blockingDownstrLanesIsT2Reduced && Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                    string mX1Alert = "";
                    // X1_flag 1 maps to superscript "3" and flag 2 to "4"; other values get no
                    // superscript.
                    if (ol.X1_flag == 1)
                    {
                        mX1Alert = "3";
                        addFootnote(fnDict, mX1Alert);
                    }
                    else if (ol.X1_flag == 2)
                    {
                        mX1Alert = "4";
                        addFootnote(fnDict, mX1Alert);
                    }
                    tr.Cells.Add(createSuperscriptCell(mX1Alert, System.Windows.TextAlignment.Left));

                    string mT2Alert = "";
                    // Footnote "8" is recorded only for lanes that are not short lanes.
                    if (ol.T2_reduced && !lane5.IsShortLane)
                    {
                        mT2Alert = "8";
                        addFootnote(fnDict, mT2Alert);
                    }

                    string textEnumLaneConfigInShortText = TryFindResource("enumLaneConfigInShortText_" + lane5.Configuration.ToString()) as string;
                    string mLaneConfigAlert = "";
                    // A moved shortlane flow ("9") takes precedence over the configuration-4
                    // footnote ("10"). The chosen alert is placed on the lane configuration cell
                    // at the end of the row.
                    if (ol.Shortlane_flow_moved)
                    {
                        mLaneConfigAlert = "9";
                        addFootnote(fnDict, mLaneConfigAlert);
                    }
                    else if (lane5.Configuration == 4)
                    {
                        mLaneConfigAlert = "10";
                        addFootnote(fnDict, mLaneConfigAlert);
                    }

                    // One default check drives both the adjusted-capacity footnote and the Yes/No
                    // calibration-factor column.
                    bool isDefault = ol.IsBlockageCalibrationFactorDefault(this.NetworkSite);
                    string mAdjCapAlert = "";
                    bool specialResultsAreHighlighted = Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    // The branches apply in order. Flag 2 gives "N2"; otherwise a non-default
                    // factor gives "14"; otherwise flag 1 gives "N3". So flag 1 with a non-default
                    // factor shows "14", not "N3". Only the plain last branch leaves the value
                    // unhighlighted.
                    if (ol.Capacity_adj_flag == 2)
                    {
                        mAdjCapAlert = "N2";
                        addFootnote(fnDict, mAdjCapAlert);
                        tr.Cells.Add(createValueCell(ol.Capacity_adj.ToString("F1"), specialResultsAreHighlighted));
                    }
                    else if (!isDefault)
                    {
                        mAdjCapAlert = "14";
                        addFootnote(fnDict, mAdjCapAlert);
                        tr.Cells.Add(createValueCell(ol.Capacity_adj.ToString("F1"), specialResultsAreHighlighted));
                    }
                    else if (ol.Capacity_adj_flag == 1)
                    {
                        mAdjCapAlert = "N3";
                        addFootnote(fnDict, mAdjCapAlert);
                        tr.Cells.Add(createValueCell(ol.Capacity_adj.ToString("F1"), specialResultsAreHighlighted));
                    }
                    else
                    {
                        tr.Cells.Add(createValueCell(ol.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    tr.Cells.Add(createSuperscriptCell(mAdjCapAlert, System.Windows.TextAlignment.Left));

                    string mBlockingAlert = "";
                    // Footnote "13" marks blocking by a downstream short lane. The cell text is
                    // whatever GetBlockingDownstreamLanes returns for this site.
                    if (ol.IsBlockingByDownstreamShortlane(this.NetworkSite))
                    {
                        mBlockingAlert = "13";
                        addFootnote(fnDict, mBlockingAlert);
                    }
                    tr.Cells.Add(createValueCellWithSuperScript(ol.GetBlockingDownstreamLanes(this.NetworkSite), mBlockingAlert, System.Windows.TextAlignment.Center, false));

                    string mFactorAlert = "";
                    // This adds key "14" in the same cases as the adjusted-capacity branch above,
                    // so the dictionary keeps a single entry.
                    if (!isDefault && ol.Capacity_adj_flag != 2)
                    {
                        mFactorAlert = "14";
                        addFootnote(fnDict, mFactorAlert);
                    }

                    // Flag 2 shows "-"; otherwise the cell shows No for a default factor and Yes
                    // for a user-set one.
                    tr.Cells.Add(createValueCellWithSuperScript(ol.Capacity_adj_flag == 2 ? "-" : (isDefault ? mTextNo : mTextYes), mFactorAlert, System.Windows.TextAlignment.Center, false));
                    tr.Cells.Add(createValueCellWithSuperScript(textEnumLaneConfigInShortText, mLaneConfigAlert, System.Windows.TextAlignment.Center, false));

                    this.tablerowgroupLaneOutput.Rows.Add(tr);
                }

                // After a leg's lane rows comes one approach summary row, with its label in the
                // first column.
                tr = new System.Windows.Documents.TableRow();
                cell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, System.Windows.TextAlignment.Left);
                cell.ColumnSpan = 1;
                tr.Cells.Add(cell);

                string approachAlert = "";
                bool approachIsHighlighted = Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // Flow is highlighted only when the total exceeds the capacity-constrained flow by
                // at least 0.1 and the two differ once rounded. For example, 500.6 against 500.4
                // is highlighted (501 vs 500), but 500.3 against 500.1 is not (both round to 500).
                if ((outputLeg.Flow_total - outputLeg.Flow_total_capconstr) >= 0.1
                    && Math.Round((double)outputLeg.Flow_total, 0) != Math.Round((double)outputLeg.Flow_total_capconstr, 0))
                {
                    tr.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0"), System.Windows.TextAlignment.Right, approachIsHighlighted));
                }
                else
                {
                    tr.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0")));
                }

                // The approach alert is always empty, so these superscript cells stay blank.
                tr.Cells.Add(createApproachSuperscriptCell(approachAlert));
                tr.Cells.Add(createApproachCell(upstreamSiteID));
                tr.Cells.Add(createApproachSuperscriptCell(approachAlert));
                // Blank cells keep the approach row at the same 14 cells as a lane row, so degree
                // of saturation lines up with the lane column.
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachSuperscriptCell(""));
                tr.Cells.Add(createApproachCell(outputLeg.Deg_satn.ToString("F3")));
                tr.Cells.Add(createApproachSuperscriptCell(""));
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachSuperscriptCell(""));
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachCell(""));

                this.tablerowgroupLaneOutput.Rows.Add(tr);
            }

            // Intersection totals come from the first vehicle output entry of the output set.
            Output_site_vehicle outputVeh = outputset.Output_site_vehicles.FirstOrDefault();

            tr = new System.Windows.Documents.TableRow();
            tr.Background = base.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
            cell = createIntersectionCell(TryFindResource("reportLaneSummaryIntersection") as string, System.Windows.TextAlignment.Left);
            cell.ColumnSpan = 1;
            tr.Cells.Add(cell);

            string intersectionAlert = "";
            bool isHighlighted = Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // Uses the same highlighting rule as the approach rows: a difference of at least 0.1
            // whose rounded values also differ.
            if ((outputVeh.Flow_total - outputVeh.Flow_total_capconstr) >= 0.1
                && Math.Round((double)outputVeh.Flow_total, 0) != Math.Round((double)outputVeh.Flow_total_capconstr, 0))
            {
                tr.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), System.Windows.TextAlignment.Right, isHighlighted));
            }
            else
            {
                tr.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), System.Windows.TextAlignment.Right));
            }

            tr.Cells.Add(createIntersectionSuperscriptCell(intersectionAlert));
            // The blank cells mirror the approach row layout, so degree of saturation lands in the
            // eighth column.
            tr.Cells.Add(createIntersectionCell(""));
            tr.Cells.Add(createIntersectionSuperscriptCell(""));
            tr.Cells.Add(createIntersectionCell(""));
            tr.Cells.Add(createIntersectionSuperscriptCell(""));
            tr.Cells.Add(createIntersectionCell(outputVeh.Deg_satn.ToString("F3")));
            tr.Cells.Add(createIntersectionSuperscriptCell(""));
            tr.Cells.Add(createIntersectionCell(""));
            tr.Cells.Add(createIntersectionSuperscriptCell(""));
            tr.Cells.Add(createIntersectionCell(""));
            tr.Cells.Add(createIntersectionCell(""));
            tr.Cells.Add(createIntersectionCell(""));

            this.tablerowgroupLaneOutput.Rows.Add(tr);
            // Padding is applied after the last row, so it covers the header, lane, approach and
            // intersection rows alike.
            applyRowLeftRightPadding(this.tablerowgroupLaneOutput);

            bool footnotesVisible;
            // A user report template decides visibility when present. Otherwise the flag comes
            // from the standard report settings entry with these fixed report and fragment ids.
            if (this.UserRepTemplateReportFragment != null)
            {
                footnotesVisible = this.UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(
                   s => s.ReportID == 119).StandardReportFragmentSettings.FirstOrDefault(
                        s => s.ReportFragmentID == 11901).FootnotesVisible;
            }

            if (footnotesVisible)
            {
                // The description is rebuilt first, using hasUserSpecifiedValue from this pass;
                // then footnotes are redrawn from the keys collected above. When footnotes are
                // hidden, both sections are emptied.
                this.generateReportDescription(outputVeh);
                this.tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(this.tablerowgroupFootnote, fnDict);
            }
            else
            {
                this.rowgroupLOSMethodDescrip.Rows.Clear();
                this.tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds the footnote.
        /// </summary>
        /// <param name="fnDict">The fn dict.</param>
        /// <param name="key">The key.</param>
        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
        {
            // A key already present is ignored, so each footnote appears once however many lanes
            // raise it.
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                // "1" and "1x" share the key "1", and whichever arrives first sets the text. If
                // "1x" comes first, key "1" holds the 1x text and a later "1" returns early. If
                // "1" comes first, a later "1x" finds key "1" and adds nothing.
                case "1":
                case "1x":
                    if (!fnDict.ContainsKey("1"))
                        fnDict.Add("1", TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                    break;
                default:
                    // Other keys map to a resource named after the key; a missing resource stores
                    // a null text.
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                    break;
            }
        }


        private void generateReportDescription(Output_site_vehicle outputVeh)
        {
            {
                // Each ReportCommon helper appends its rows to the cleared group, in the order
                // called here. The lane blockage factor message depends on the scan result stored
                // in hasUserSpecifiedValue.
                this.rowgroupLOSMethodDescrip.Rows.Clear();

                ReportCommon.AddBlockageTolerance(NetworkSite, rowgroupLOSMethodDescrip);
                ReportCommon.AddLaneBlockageFactorMessage(hasUserSpecifiedValue, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneLOSFMessage(NetworkSite, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowLaneSummaryLOSValuesNA(NetworkSite, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowDelayEquationUsed(NetworkSite, this.rowgroupLOSMethodDescrip);
                ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
                ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
                ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, this.rowgroupLOSMethodDescrip, this.AssignScheme);
                ReportCommon.AddArrivalFlowsNote3(this.rowgroupLOSMethodDescrip);

            }
        }
    }
}
