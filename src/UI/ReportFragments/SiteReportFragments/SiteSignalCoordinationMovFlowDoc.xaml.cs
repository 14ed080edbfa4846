/*
 * Builds a flow-document table of signal coordination results for a site: a heading row for each
 * leg, then one row for each green period of every movement class that has calculations, followed
 * by a footnote block. CreateDocumentContent does all of the building. It reruns when the user
 * report template fragment changes while a site is set, and, while a site is attached, when the
 * leg order setting changes. Each run clears the row groups first, so rows never pile up across
 * rebuilds. While rows are built, addFootnote collects footnote keys into a sorted dictionary. At
 * the end, the template or the standard report settings decide whether those footnotes and the N/A
 * note are shown.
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
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteSignalCoordinationMovFlowDoc.xaml
    /// </summary>
    public partial class SiteSignalCoordinationMovFlowDoc : BaseSiteOutputFlowDocument  
    {
        #region Constructors

        /// <summary>
        /// Number format for effective green values. It is read from the signal timing output
        /// settings once, when the control is constructed, so a later change to that setting is not
        /// seen by an existing instance.
        /// </summary>
        string _formatTimingResults;

        public SiteSignalCoordinationMovFlowDoc()   
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();

        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Keeps a single subscription to the leg order change event while a site is set. The
        /// handler is removed for the old site before it is added for the new one, so switching
        /// sites does not stack handlers, and clearing the site removes it.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                // The handler rebuilds the whole table so that legs follow the newly chosen order.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }
        /// <summary>
        /// Footnote visibility is read from the template fragment, so a change there needs a full
        /// rebuild.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Without a site there is nothing to build, and CreateDocumentContent would return at
            // once anyway.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Wired to Options_LegOrder_Changed in SitePropertyChanged. It regenerates the table
        /// because leg order, starting leg and pairing all affect how rows are arranged.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region document creation methods

        /// <summary>
        /// Rebuilds the table and footnotes from scratch. Legs come in the user's report order.
        /// Inside a leg, movements whose origin matches the leg's orientation come in Outputset's
        /// sorted order. Inside a movement, classes with calculations come ordered by MC_class.
        /// Each class yields Green_periods rows: the first carries the movement details and
        /// performance values, and later ones add only the period number and effective green.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Outputset, the units and the analysis method all come from the site, so nothing is
            // drawn until one is set.
            if (Site == null)
            {
                return;
            }

            // Text placed in the two stop line cells of every first row. The as-cast gives null if
            // the resource is missing or not a string.
            string naText = TryFindResource("reportValueNAText") as string;
            // Maps footnote number to footnote text. It is sorted by key so the footnote block
            // receives them as 1, 2, 3, 4, whatever order the rows raised them in. Keys are single
            // digits, so string order matches numeric order.
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();
            // Becomes true as soon as any green period row is built. If no row is built, the N/A
            // note is not assigned below.
            bool tableHasCalculations = false;

            // Unit label for the stop line distance header: feet for US units, metres otherwise.
            runStoplDistUnit.Text = Site.Units == (int)enumUnits.US ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string;

            // Cleared first because this method reruns on each relevant setting change and would
            // otherwise append a second copy of the table.
            tablerowgroupCoordMov.Rows.Clear(); 

            // Order, starting leg and pairing all come from the interface settings, which is why a
            // leg order change triggers a rebuild.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs without approach lanes get neither a heading row nor movement rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                {
                    continue;
                }

                //--------------------------------------------------------------------------------
                // LEG HEADING
                //--------------------------------------------------------------------------------

                TableRow coordMov_TableRow_LegHeading;
                TableCell coordMov_TableCell_LegHeading;

                coordMov_TableRow_LegHeading = new TableRow();
                // The heading band uses the alternate row brush so it stands apart from the data
                // rows beneath it.
                coordMov_TableRow_LegHeading.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Heading text is the localised orientation name, a colon and the leg name. The
                // orientation resource key is built from the enum name, for example
                // enumLegOrientation_ followed by the orientation.
                coordMov_TableCell_LegHeading = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                coordMov_TableCell_LegHeading.Padding = new Thickness(0, 3, 0, 3);
                // Spanning every column of the table makes the heading a full-width band, whatever
                // number of columns the XAML defines.
                coordMov_TableCell_LegHeading.ColumnSpan = tableCoordMovements.Columns.Count;

                coordMov_TableRow_LegHeading.Cells.Add(coordMov_TableCell_LegHeading);

                tablerowgroupCoordMov.Rows.Add(coordMov_TableRow_LegHeading);

                // movCount and movNumber locate the leg's last movement, and mcCount and mcNumber
                // locate the last class within it. Together they identify the final row of the leg
                // for the divider rule.
                int movCount = Outputset.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation).Count();
                int movNumber = 0;

                // Uses the same origin filter as the count above, so movNumber reaches movCount
                // exactly on the last movement.
                foreach (Output_movement_vehicle_od movement in Outputset.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation))
                {
                    movNumber++;

                    // Uses the same Calc_exists filter as the loop below. The OrderBy does not
                    // change the count, so mcNumber reaches mcCount on the last class that is
                    // drawn.
                    int mcCount = movement.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class).Count();
                    int mcNumber = 0;
                    foreach (Output_movement_vehicle_od_mc data in movement.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class))
                    {
                        mcNumber++;

                        //--------------------------------------------------------------------------------
                        // MOVEMENT GREENPERIOD ROWS
                        //--------------------------------------------------------------------------------

                        int green;
                        // Adds one row per green period. A class with Green_periods of zero adds
                        // no rows and leaves no trace in the table.
                        for (green = 0; green < data.Green_periods; green++)
                        {
                            // Per-iteration copy of the period index, used in the lambda that
                            // finds this period's record.
                            var gpIndex = green;

                            TableRow coordMov_TableRow_GP = new TableRow();

                            // The grouping superscript is never set here, so its column is always
                            // blank.
                            string superscriptGroupingFootnote = "";
                            tableHasCalculations = true;

                            // arrival type footnote
                            string superscriptArrivalTypeFootnote = "";

                            // Arrival type footnote keys are chosen in order of precedence.
                            // Signal_coordination 5 or 7 gives 1, and 6 gives 3. Only if neither
                            // applies does the coordination type decide, with Off giving 2 and
                            // Super giving 4. Each chosen key is registered so its text appears in
                            // the footnote block.
                            if (data.Signal_coordination == 5 || data.Signal_coordination == 7)
                            {
                                superscriptArrivalTypeFootnote = "1";
                                addFootnote(footnotes, superscriptArrivalTypeFootnote);
                            }
                            else if (data.Signal_coordination == 6)
                            {
                                superscriptArrivalTypeFootnote = "3";
                                addFootnote(footnotes, superscriptArrivalTypeFootnote);
                            }
                            else if (data.MovVehODMC.Coordination_type == (int)enumSICoordinationType.Off)
                            {
                                superscriptArrivalTypeFootnote = "2";
                                addFootnote(footnotes, superscriptArrivalTypeFootnote);
                            }
                            else if (data.MovVehODMC.Coordination_type == (int)enumSICoordinationType.Super)
                            {
                                superscriptArrivalTypeFootnote = "4";
                                addFootnote(footnotes, superscriptArrivalTypeFootnote);
                            }

                            // percent arriving during green footnote
                            string superscriptPercGreenFootnote = "";

                            // The percentage and platoon ratio superscripts reuse keys 1 and 3 for
                            // the same Signal_coordination values without registering them,
                            // because the arrival type branch above has already added them under
                            // the same conditions.
                            if (data.Signal_coordination == 5 || data.Signal_coordination == 7)
                            {
                                superscriptPercGreenFootnote = "1";
                            }
                            else if (data.Signal_coordination == 6)
                            {
                                superscriptPercGreenFootnote = "3";
                            }
                            else if (data.MovVehODMC.Coordination_type == (int)enumSICoordinationType.Super)
                            {
                                // For Super coordination the percentage is marked with key 2 and
                                // registers it. For example, a Super class shows 4 on arrival type
                                // and 2 on percent arriving during green.
                                superscriptPercGreenFootnote = "2";
                                addFootnote(footnotes, superscriptPercGreenFootnote);
                            }

                            // platoon ratio footnote
                            string superscriptPlatoonRatioFootnote = "";

                            // Platoon ratio gets no superscript for Off or Super coordination,
                            // only for values 5, 6 and 7.
                            if (data.Signal_coordination == 5 || data.Signal_coordination == 7)
                            {
                                superscriptPlatoonRatioFootnote = "1";
                            }
                            else if (data.Signal_coordination == 6)
                            {
                                superscriptPlatoonRatioFootnote = "3";
                            }

                            // the last green period of each MC gets a divider, except the last row of the leg
                            bool useDivider = (green + 1 == data.Green_periods) && !(movNumber == movCount && mcNumber == mcCount);

                            // useDivider is true on the last green period of a class, unless that
                            // class is the last one of the leg's last movement. For example, in a
                            // leg with two movements, each with one class and two green periods,
                            // the rows run: no divider, divider, no divider, no divider. Nothing
                            // separates the leg's final row from the next leg heading.
                            if (useDivider)
                            {
                                // Only the first green period carries movement details. The 14
                                // cells of sets 1 to 3 are built here, and the else branch adds 14
                                // blank cells in the same positions, so set 4 always lands in the
                                // same columns.
                                if (green == 0)
                                {
                                    //--------------------------------------------------------------------------------
                                    // SET 1 : ID, DESCRIPTION, CLASS
                                    //--------------------------------------------------------------------------------

                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(movement.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                    // The movement name and class id are centred, while the
                                    // numeric id above is left aligned, matching the header
                                    // layout.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(movement.MovVehOD.ODMovName, TextAlignment.Center, false));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(data.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center, false));

                                    //--------------------------------------------------------------------------------
                                    // SET 2 : CONTROL, STOP LINE, COORDINATION
                                    //--------------------------------------------------------------------------------

                                    coordMov_TableRow_GP.Cells.Add(createDividerCell((data.Non_actuated) ?
                                        (Site.Signal_analysis_method == enumSISignalAnalysisMethods.Equilibrium ?
                                            TryFindResource("reportSignalCoordinationControl_EQ") as string :        // EQUILIBRIUM
                                            TryFindResource("reportSignalCoordinationControl_NA") as string) :       // NOT APPLICABLE
                                        TryFindResource("reportSignalCoordinationControl_VA") as string              // ACTUATED
                                        , TextAlignment.Center, false));

                                    // Both stop line cells show the N/A text for every movement.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(naText, TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(naText, TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell(superscriptGroupingFootnote, TextAlignment.Left));
                                    // The coordination text comes from a resource keyed by the raw
                                    // value. For example, Signal_coordination 6 looks up
                                    // reportSignalCoordinationCoord_6, and a missing resource
                                    // yields null.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(base.TryFindResource(string.Format("reportSignalCoordinationCoord_{0}", data.Signal_coordination)) as string, TextAlignment.Center, false));

                                    //--------------------------------------------------------------------------------
                                    // SET 3 : PERFORMANCE
                                    //--------------------------------------------------------------------------------

                                    if (data.Signal_coordination == 4)
                                    {
                                        // Signal_coordination 4 shows a dash in place of an
                                        // equivalent arrival type.
                                        coordMov_TableRow_GP.Cells.Add(createDividerCell("-", TextAlignment.Right, false));
                                    }
                                    else
                                    {
                                        // F0 rounds to a whole number, so 3.6 prints as 4.
                                        coordMov_TableRow_GP.Cells.Add(createDividerCell(data.Equivalent_AT.ToString("F0"), TextAlignment.Right, false));
                                    }

                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell(superscriptArrivalTypeFootnote, TextAlignment.Left));
                                    // F1 keeps one decimal, so 62.47 prints as 62.5.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(data.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell(superscriptPercGreenFootnote, TextAlignment.Left));
                                    // F3 keeps three decimals, so a platoon ratio of 1.23456
                                    // prints as 1.235.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(data.Platoon_ratio.ToString("F3"), TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell(superscriptPlatoonRatioFootnote, TextAlignment.Left));
                                }
                                else
                                {
                                    // Placeholders keep the columns aligned on later green
                                    // periods. Positions 7, 10, 12 and 14 use superscript cells,
                                    // matching the first row's superscript columns.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                }

                                //--------------------------------------------------------------------------------
                                // SET 4 : GREEN PERIOD
                                //--------------------------------------------------------------------------------

                                coordMov_TableRow_GP.Cells.Add(createDividerCell((green + 1).ToString(), TextAlignment.Right, false));

                                // Green period records are numbered from 1, so loop index 0
                                // matches Greenperiod 1. With no matching record, the effective
                                // green and ratio cells are not added and the row ends after the
                                // period number.
                                var k = data.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == (gpIndex + 1));
                                if (k != null)
                                {
                                    // Effective green uses the timing format captured in the
                                    // constructor.
                                    coordMov_TableRow_GP.Cells.Add(createDividerCell(k.Eff_green.ToString(_formatTimingResults), TextAlignment.Right, false));

                                    // The class's green time ratio appears once, on its first
                                    // period. Later periods get an empty cell so the column stays
                                    // filled.
                                    if (green == 0)
                                    {
                                        coordMov_TableRow_GP.Cells.Add(createDividerCell(data.Green_time_ratio.ToString("F3"), TextAlignment.Right, false));
                                    }
                                    else
                                    {
                                        coordMov_TableRow_GP.Cells.Add(createDividerCell("", TextAlignment.Right, false));
                                    }
                                }
                            }
                            else
                            {
                                // Uses the same layout as the divider branch but with plain value
                                // and superscript cells. Any column change must be made in both
                                // branches to keep rows aligned.
                                if (green == 0)
                                {
                                    //--------------------------------------------------------------------------------
                                    // SET 1 : ID, DESCRIPTION, CLASS
                                    //--------------------------------------------------------------------------------

                                    coordMov_TableRow_GP.Cells.Add(createValueCell(movement.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(movement.MovVehOD.ODMovName, TextAlignment.Center, false));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(data.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center, false));

                                    //--------------------------------------------------------------------------------
                                    // SET 2 : CONTROL, STOP LINE, COORDINATION
                                    //--------------------------------------------------------------------------------

                                    coordMov_TableRow_GP.Cells.Add(createValueCell((data.Non_actuated) ?
                                        (Site.Signal_analysis_method == enumSISignalAnalysisMethods.Equilibrium ?
                                            TryFindResource("reportSignalCoordinationControl_EQ") as string :        // EQUILIBRIUM
                                            TryFindResource("reportSignalCoordinationControl_NA") as string) :       // NOT APPLICABLE
                                        TryFindResource("reportSignalCoordinationControl_VA") as string              // ACTUATED
                                        , TextAlignment.Center, false));

                                    coordMov_TableRow_GP.Cells.Add(createValueCell(naText, TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(naText, TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell(superscriptGroupingFootnote, TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(base.TryFindResource(string.Format("reportSignalCoordinationCoord_{0}", data.Signal_coordination)) as string, TextAlignment.Center, false));

                                    //--------------------------------------------------------------------------------
                                    // SET 3 : PERFORMANCE
                                    //--------------------------------------------------------------------------------

                                    if (data.Signal_coordination == 4)
                                    {
                                        coordMov_TableRow_GP.Cells.Add(createValueCell("-", TextAlignment.Right, false));
                                    }
                                    else
                                    {
                                        coordMov_TableRow_GP.Cells.Add(createValueCell(data.Equivalent_AT.ToString("F0"), TextAlignment.Right, false));
                                    }

                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell(superscriptArrivalTypeFootnote, TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(data.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell(superscriptPercGreenFootnote, TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(data.Platoon_ratio.ToString("F3"), TextAlignment.Right, false));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell(superscriptPlatoonRatioFootnote, TextAlignment.Left));
                                }
                                else
                                {
                                    // Fourteen blank cells matching sets 1 to 3 of the first row,
                                    // with superscript cells at the same four positions.
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    coordMov_TableRow_GP.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    coordMov_TableRow_GP.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                }

                                //--------------------------------------------------------------------------------
                                // SET 4 : GREEN PERIOD
                                //--------------------------------------------------------------------------------

                                coordMov_TableRow_GP.Cells.Add(createValueCell((green + 1).ToString(), TextAlignment.Right, false));

                                // Same lookup as in the divider branch: loop index plus one gives
                                // the stored Greenperiod number.
                                var k = data.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == (gpIndex + 1));
                                if (k != null)
                                {
                                    coordMov_TableRow_GP.Cells.Add(createValueCell(k.Eff_green.ToString(_formatTimingResults), TextAlignment.Right, false));

                                    if (green == 0)
                                    {
                                        coordMov_TableRow_GP.Cells.Add(createValueCell(data.Green_time_ratio.ToString("F3"), TextAlignment.Right, false));
                                    }
                                    else
                                    {
                                        coordMov_TableRow_GP.Cells.Add(createValueCell("", TextAlignment.Right, false));
                                    }
                                }
                            }

                            //--------------------------------------------------------------------------------
                            // ADD GREENPERIOD ROW
                            //--------------------------------------------------------------------------------

                            tablerowgroupCoordMov.Rows.Add(coordMov_TableRow_GP);
                        }
                    }
                }
            }

            // Padding is applied once to the finished row group, after every heading and data row
            // exists, so it reaches all of them.
            applyRowLeftRightPadding(tablerowgroupCoordMov);

            //--------------------------------------------------------------------------------
            // FOOTNOTES - now below all tables
            //--------------------------------------------------------------------------------

            bool? footnotesVisible;
            // When a user report template fragment is present, its footnote setting takes
            // precedence over the standard report settings.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
            }
            else
            {
                // Without a template, visibility comes from the standard settings entry with
                // report ID 115 and fragment ID 11501.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11501).FootnotesVisible;
            }

            // When footnotes are hidden, both the N/A note and the footnote rows are cleared and
            // the method ends, so the keys collected above are discarded.
            if (!footnotesVisible.Value)
            {
                runNAFootnote.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                return;
            }

            // The N/A note is set only when at least one green period row was built.
            if (tableHasCalculations)
            {
                runNAFootnote.Text = TryFindResource("reportSignalCoordinationNAFootnote") as string;
            }

            // Cleared before repopulating so a rebuild replaces the footnotes rather than
            // appending to them. The dictionary passed on is already sorted by key.
            tablerowgroupFootNote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootNote, footnotes);
        }

        /// <summary>
        /// Registers a footnote key once and reads its text from a resource named after the key;
        /// for example, key 3 reads reportSignalCoordinationFootnote_3. Repeated keys from later
        /// rows are ignored, so each footnote is listed once however many cells reference it.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, base.TryFindResource(String.Format("reportSignalCoordinationFootnote_{0}", key)) as string);
            }
        }

        #endregion
    }
}
