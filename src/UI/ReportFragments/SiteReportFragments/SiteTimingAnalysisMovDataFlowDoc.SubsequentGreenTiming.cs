/*
 * Fills one report section with timing details for a single movement class during its subsequent
 * green, taken from one output record. Build first copies phase and intergreen numbers into the
 * text cells, then sets row labels, then looks up matching input rows (movements, intergreen
 * solutions, phases, phase-movements) to fill the general-definition, unrestrained and restrained
 * queue green, queue service time and amber cells. Values of -1, negative or zero are shown as a
 * dash or greyed out. Later steps often overwrite cells set by earlier ones, so the order of the
 * regions decides what the reader finally sees. A computed proportional green time is the last
 * value filled in.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments {
    /// <summary>
    /// Interaction logic for SiteTimingAnalysisMovDataFlowDoc.xaml
    /// </summary>
    public partial class SiteTimingAnalysisMovDataFlowDoc : BaseSiteOutputFlowDocument {
        /// <summary>
        /// Sets the text, colours and visibility of named elements from the given record and the
        /// shared input data, and returns true once every region has run.
        /// </summary>
        public bool Build(Output_movement_vehicle_od_mc_gp mov_mc_gp_subsequentgreen) {

            #region Start_phase, Green_phase_number, End_phase, Start_Intergreen_number, End_Intergreen_number

            // These raw ToString values are defaults that the sentinel checks below may replace
            // with a dash.
            Start_phase.Text = mov_mc_gp_subsequentgreen.Start_phase.ToString();
            Green_phase_number.Text = mov_mc_gp_subsequentgreen.Green_phase_number.ToString();
            End_phase.Text = mov_mc_gp_subsequentgreen.End_phase.ToString();
            Start_Intergreen_number.Text = mov_mc_gp_subsequentgreen.Start_Intergreen_number.ToString();
            End_Intergreen_number.Text = mov_mc_gp_subsequentgreen.End_Intergreen_number.ToString();

            // A negative intergreen number means there is no intergreen, so a dash is shown
            // instead of, for example, "-1".
            if (mov_mc_gp_subsequentgreen.Start_Intergreen_number < 0) {
                Start_Intergreen_number.Text = "-";
            }

            if (mov_mc_gp_subsequentgreen.End_Intergreen_number < 0) {
                End_Intergreen_number.Text = "-";
            }

            // A green phase number of zero dims the number and intergreen cells with the shared
            // label brush, and gives the end phase the row brush.
            if (mov_mc_gp_subsequentgreen.Green_phase_number == 0) {
                Green_phase_number.Foreground = RowLabelColor;
                End_phase.Foreground = RowColor;
                Start_Intergreen_number.Foreground = RowLabelColor;
                End_Intergreen_number.Foreground = RowLabelColor;
            }

            #endregion

            #region Row_Labels

            // The & and | operators here always evaluate both sides, and & binds tighter than |.
            // So the test reads A | B | (C & mode == 2), and the coordination-mode check applies
            // only to the pedestrian group. A is a protected General movement not starting in a
            // pedestrian phase. B is an unprotected through or U-turn General movement. C is a
            // General movement starting in a pedestrian phase with adjacent approaches, such as
            // 1→2 or 4→1.
            if ((mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Vehicle_class_code == VehicleClasses.General &
                mov_mc_gp_subsequentgreen.Start_Phase_Category != Mimevia.Core.Enumerators.CalibrationMemberDefinition.Pedestrian &
                mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Protected_movement == "Yes") | // 'Protected' lefts or rights with originators      
                (mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Vehicle_class_code == VehicleClasses.General &
                mov_mc_gp_subsequentgreen.Start_Phase_Category != Mimevia.Core.Enumerators.CalibrationMemberDefinition.Pedestrian &
                (mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Movement == RoadMovement.T | // Unprotected through
                 mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Movement == RoadMovement.U)) | // U-Turn
                (mov_mc_gp_subsequentgreen.Start_Phase_Category == Mimevia.Core.Enumerators.CalibrationMemberDefinition.Pedestrian & // Pedestrians
                 mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Vehicle_class_code == VehicleClasses.General &
                 (mov_mc_gp_subsequentgreen.Origin_approach_number == (mov_mc_gp_subsequentgreen.Destination_approach_number - 1) | // W-N, N-E, E-S, S-W
                 (mov_mc_gp_subsequentgreen.Origin_approach_number == 4 & mov_mc_gp_subsequentgreen.Destination_approach_number == 1))) &
                mov_mc_gp_subsequentgreen.SiteCalculationConfiguration.CurrentSettings.ModelSettings.MovementClassSelectionNum == 2) {  // Signal coordination analysis
                    // The chained assignments on these two lines leave Start_phase_label empty,
                    // and both Start_Phase_Category and Green_phase_number_label showing "-".
                    Start_phase_label.Text = Start_Phase_Category.Text = Green_phase_number_label.Text = "";
                    Start_Phase_Category.Text = Green_phase_number_label.Text = "-";
                    End_phase_label.Text = mov_mc_gp_subsequentgreen.End_phase_label;
                    Start_Intergreen_number_label.Text = "";
                    End_Intergreen_number_label.Text = "";
                }
            else {
                // In every other case, the labels show the record's own names and numbers, for
                // example "Green phase 2" or "End IGP 3".
                Start_phase_label.Text = mov_mc_gp_subsequentgreen.Start_phase_label;
                Start_Phase_Category.Text = mov_mc_gp_subsequentgreen.Start_Phase_Category.ToString();
                Green_phase_number_label.Text = "Green phase " + mov_mc_gp_subsequentgreen.Green_phase_number;
                End_phase_label.Text = mov_mc_gp_subsequentgreen.End_phase_label;
                Start_Intergreen_number_label.Text = "Start IGP " + mov_mc_gp_subsequentgreen.Start_Intergreen_number;
                End_Intergreen_number_label.Text = "End IGP " + mov_mc_gp_subsequentgreen.End_Intergreen_number;
            }

            #endregion

            #region General definitions

            // Only a movement with a general definition shows the from/to phase rows. Without one,
            // the whole block is collapsed and the ungeneralized time is dimmed.
            if (mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.General_definition != null) {
                Gen_from_movement.Text = mov_mc_gp_subsequentgreen.Start_phase.ToString();
                Gen_to_phase.Text = mov_mc_gp_subsequentgreen.End_phase.ToString();

                // Picks the input movement with the same origin and destination node and lane,
                // taking the lowest vehicle class. First throws if no input movement matches, so a
                // record with a general definition needs a matching input row.
                Movement_vehicle general_order_item = SiteInputData.Movements_vehicle
                    .Where(p
                        => p.Origin_node_number == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Origin_node &
                           p.Destination_node_number == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Destination_node &
                           p.Origin_lane_number == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Origin_lane &
                           p.Destination_lane_number == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Destination_lane)
                        .OrderBy(p => p.Vehicle_class.Class).First();

                // When the lowest class on this lane pair is not General, a closing parenthesis is
                // shown.
                if (general_order_item.Class != VehicleClasses.General)
                    Gen_parenthesis.Text = ")";

                // Read as BlockingClass == Pedestrian | (General & protected). Either case hides
                // both from/to phase rows.
                if (mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.General_definition.Blocking_vehicle_class == VehicleClasses.Pedestrian |
                    mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Vehicle_class_code == VehicleClasses.General &
                    mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Protected_movement == "Yes") {
                    Gen_from_phase_row.Visibility = Visibility.Collapsed;
                    Gen_to_phase_row.Visibility = Visibility.Collapsed;
                }
            }
            else {
                Gen_definitions.Visibility = Visibility.Collapsed;
                Gen_row.Visibility = Visibility.Collapsed;
                Ungen_time.Foreground = RowLabelColor;
            }

            // A zero ungeneralized time shows a dash, whether or not a general definition exists.
            if (mov_mc_gp_subsequentgreen.Movement_vehicle_od_mc.Ungeneralized_time == 0) {
                Ungen_time.Text = "-";
            }

            #endregion

            #region Unrestrained Queue Green

            // Finds the input movement for this OD movement class. Its pedestrian group number is
            // read below.
            var od_mc_data = SiteInputData.Movements_vehicle.
                Where(p => p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC).FirstOrDefault();

            // Takes the first intergreen row in solution 0 that sits at the record's start phase
            // position.
            var green_solution_0_data = SiteInputData.Intergreen_task
                .Where(p => p.Position == mov_mc_gp_subsequentgreen.Start_phase &
                    p.Solution == 0).FirstOrDefault();

            // When no solution-0 row exists, the null-conditional chain falls back to a dash for
            // each of the four cells.
            Int_start_phase_gp.Text = green_solution_0_data?.Phase.Phase.ToString() ?? "-";
            Int_int_0.Text = green_solution_0_data?.Between_phase.ToString() ?? "-";
            Int_end_phase_gp.Text = green_solution_0_data?.Phase.Phase.ToString() ?? "-";
            Int_int_number.Text = green_solution_0_data?.Number.ToString() ?? "-";

            // An origin pedestrian group number of zero replaces all four cells with dashes, even
            // if a solution-0 row was found.
            if (od_mc_data.Origin_ped_group_number == 0) {
                Int_start_phase_gp.Text = "-";
                Int_int_0.Text = "-";
                Int_end_phase_gp.Text = "-";
                Int_int_number.Text = "-";
            }

            #endregion

            #region Restrained queue green

            // Phase rows are matched by position against the start and end phase numbers. If no
            // row is found, the cell shows a dash.
            var phase_plus3_start_simult = SiteInputData.Phase
                .Where(p => p.Position == mov_mc_gp_subsequentgreen.Start_phase).FirstOrDefault();

            var phase_plus3_end_simult = SiteInputData.Phase
                .Where(p => p.Position == mov_mc_gp_subsequentgreen.End_phase).FirstOrDefault();

            Simult_start_phase_gp.Text = phase_plus3_start_simult?.Phase.ToString() ?? "-";
            Simult_end_phase_gp.Text = phase_plus3_end_simult?.Phase.ToString() ?? "-";

            // This query is lazy, so each Select…FirstOrDefault below evaluates it again.
            var phases_st_end = SiteInputData.Phasemovement_vehicle
                .Where(p => p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC);

            // Each test projects the phase-movement rows to a bool and takes the first row's
            // result. If there are no rows, FirstOrDefault returns false, and both
            // simultaneous-phase cells become dashes.
            if (phases_st_end.Select(p => p.Phase.Name == mov_mc_gp_subsequentgreen.Start_phase_label).FirstOrDefault() == false |
                phases_st_end.Select(p => p.Phase.Name == mov_mc_gp_subsequentgreen.End_phase_label).FirstOrDefault() == false) {
                Simult_start_phase_gp.Text = "-";
                Simult_end_phase_gp.Text = "-";
            }

            // A negative Simult_with_ped also blanks the start and end simultaneous phase cells.
            if (mov_mc_gp_subsequentgreen.Simult_with_ped < 0) {
                Simult_start_phase_gp.Text = "-";
                Simult_end_phase_gp.Text = "-";
            }

            // Running total of the restrained queue green entries. For example, [4.2, 3.1] shows
            // 4.2 and 3.1 in the entry cells and 7.3 as the total.
            double qg = 0;

            // The index also selects the matching text cell in Restrained_queue_green_j, so the
            // entry array must not be longer than that cell array. An empty array leaves
            // Total_queue_green unchanged.
            for (int i = 0; i < mov_mc_gp_subsequentgreen.Restrained_queue_green.Length; i++) {
                qg += mov_mc_gp_subsequentgreen.Restrained_queue_green[i];
                Restrained_queue_green_j[i].Text = mov_mc_gp_subsequentgreen.Restrained_queue_green[i].ToString("0.0");
                Total_queue_green.Text = qg.ToString("0.0");
            }

            // With zero red time, the first n simultaneous time cells are dashed, where n is the
            // number of entries from 1 to 3. For example, two entries dash Simult_0 and Simult_1.
            if (mov_mc_gp_subsequentgreen.Red_time == 0 & mov_mc_gp_subsequentgreen.Restrained_queue_green.Count() == 3) {
                Simult_0_time.Text = "-";
                Simult_1_time.Text = "-";
                Simult_2_time.Text = "-";
            }

            if (mov_mc_gp_subsequentgreen.Red_time == 0 & mov_mc_gp_subsequentgreen.Restrained_queue_green.Count() == 2) {
                Simult_0_time.Text = "-";
                Simult_1_time.Text = "-";
            }

            if (mov_mc_gp_subsequentgreen.Red_time == 0 & mov_mc_gp_subsequentgreen.Restrained_queue_green.Count() == 1) {
                Simult_0_time.Text = "-";
            }

            // With a negative Simult_with_ped, the phase cells, Simult_0 and the total are dashed.
            // Simult_1 is dashed as well unless red time is zero or there is only one entry.
            if (mov_mc_gp_subsequentgreen.Simult_with_ped < 0) {
                if (mov_mc_gp_subsequentgreen.Red_time == 0 | mov_mc_gp_subsequentgreen.Restrained_queue_green.Count() == 1) {
                    Simult_start_phase_gp.Text = "-";
                    Simult_end_phase_gp.Text = "-";
                    Simult_0_time.Text = "-";
                    Total_queue_green.Text = "-";
                }
                else {
                    Simult_start_phase_gp.Text = "-";
                    Simult_end_phase_gp.Text = "-";
                    Simult_0_time.Text = "-";
                    Simult_1_time.Text = "-";
                    Total_queue_green.Text = "-";
                }
            }

            #endregion

            #region Proportion-time

            // A phase value of -1 marks no phase and is shown as a dash. Otherwise the number is
            // shown in both the row cell and the column cell.
            Final_start_phase.Text = mov_mc_gp_subsequentgreen.Start_phase != - 1 ? mov_mc_gp_subsequentgreen.Start_phase.ToString() : "-"; 
            Final_start_phase_column.Text = mov_mc_gp_subsequentgreen.Start_phase != - 1 ? mov_mc_gp_subsequentgreen.Start_phase.ToString() : "-";
            Final_end_phase.Text = mov_mc_gp_subsequentgreen.End_phase != - 1 ? mov_mc_gp_subsequentgreen.End_phase.ToString() : "-";
            Final_end_phase_column.Text = mov_mc_gp_subsequentgreen.End_phase != - 1 ? mov_mc_gp_subsequentgreen.End_phase.ToString() : "-";

            // The header shows the calculation precision followed by "f", for example 1 gives
            // "1f". Zero red time then replaces it with a dash.
            Prop_time_header_green_time.Text = $"{SiteOutput.CalculationPrecision}f";
            // With zero red time, every proportion-time cell is a dash, and the switched-off cells
            // are drawn in dark grey.
            if (mov_mc_gp_subsequentgreen.Red_time == 0) {
                Prop_time_header_green_time.Text = "-";
                Prop_intergreen.Text = "-";
                Prop_times_up_policy.Text = "-";
                Prop_lag_phase.Text = "-";
                Prop_switched_off.Text = "-";
                Prop_switched_off.Foreground = new SolidColorBrush(Colors.DarkGray);
                Prop_switched_off_time.Text = "-";
                Prop_switched_off_time.Foreground = new SolidColorBrush(Colors.DarkGray);
                Prop_switched_off_reason.Text = "-";
                Prop_switched_off_reason.Foreground = new SolidColorBrush(Colors.DarkGray);
            }

            // The first green phase with no queue clearance time also dashes and greys the three
            // switched-off cells.
            if (mov_mc_gp_subsequentgreen.Green_phase_number == 1 & mov_mc_gp_subsequentgreen.Total_queue_clearance_time == 0) {
                Prop_switched_off.Text = "-";
                Prop_switched_off.Foreground = new SolidColorBrush(Colors.DarkGray);
                Prop_switched_off_time.Text = "-";
                Prop_switched_off_time.Foreground = new SolidColorBrush(Colors.DarkGray);
                Prop_switched_off_reason.Text = "-";
                Prop_switched_off_reason.Foreground = new SolidColorBrush(Colors.DarkGray);
            }

            #endregion

            #region Total queue clearance time

            // Sets the column cells again with the same -1 → dash rule used above.
            Final_start_phase_column.Text = mov_mc_gp_subsequentgreen.Start_phase != -1 ? mov_mc_gp_subsequentgreen.Start_phase.ToString() : "-";
            Final_end_phase_column.Text = mov_mc_gp_subsequentgreen.End_phase != -1 ? mov_mc_gp_subsequentgreen.End_phase.ToString() : "-";

            #endregion

            #region Queue_service_time

            // Zero red time greys the queue service time cells and adds a tooltip.
            if (mov_mc_gp_subsequentgreen.Red_time == 0) {
                Queue_service_time.Foreground = new SolidColorBrush(Colors.DarkGray);
                Qst_dominant_case.ToolTip = "There is no queue to serve";
                Qst_dominant_case.HorizontalAlignment = HorizontalAlignment.Center;
                Qst_dominant_case.VerticalAlignment = VerticalAlignment.Center;
                Qst_dominant_case_0_valid.Foreground = new SolidColorBrush(Colors.DarkGray);
                Qst_dominant_case_0.Foreground = new SolidColorBrush(Colors.DarkGray);
            }

            // A zero saturation flow greys the same cells plus the dominant-case cell. Because
            // this check runs after the red-time check, its tooltip wins when both apply.
            if (mov_mc_gp_subsequentgreen.Saturation_flow == 0) {
                Queue_service_time.Foreground = new SolidColorBrush(Colors.DarkGray);
                Qst_dominant_case.ToolTip = "The opposing [mainstream circulating] flow is greater or equal to the movement capacity";
                Qst_dominant_case.Foreground = new SolidColorBrush(Colors.DarkGray);
                Qst_dominant_case.HorizontalAlignment = HorizontalAlignment.Center;
                Qst_dominant_case.VerticalAlignment = VerticalAlignment.Center;
                Qst_dominant_case_0_valid.Foreground = new SolidColorBrush(Colors.DarkGray);
                Qst_dominant_case_0.Foreground = new SolidColorBrush(Colors.DarkGray);
            }

            // A start phase of -1 or a zero queue service time shows a dash.
            if (mov_mc_gp_subsequentgreen.Start_phase == -1 |
                mov_mc_gp_subsequentgreen.Queue_service_time == 0) {
                Qst_start_phase.Text = "-";
            }

            // The end intergreen label is cleared as well as its value, so the row shows only a
            // dash.
            if (mov_mc_gp_subsequentgreen.End_Intergreen_number == -1 |
                mov_mc_gp_subsequentgreen.Queue_service_time == 0) {
                Qst_end_intergreen_number_label.Text = "";
                Qst_end_intergreen_number.Text = "-";
            }

            if (mov_mc_gp_subsequentgreen.End_phase == -1 |
                mov_mc_gp_subsequentgreen.Queue_service_time == 0) {
                Qst_end_phase.Text = "-";
            }

            // Highlights exactly one of the ten dominant-case cells with the same background
            // brush. Any other value leaves all ten cells unhighlighted.
            switch (mov_mc_gp_subsequentgreen.Qst_dominant_case) {
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Zero:
                    Qst_dominant_case_0.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.One:
                    Qst_dominant_case_1.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Two:
                    Qst_dominant_case_2.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Three:
                    Qst_dominant_case_3.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Four:
                    Qst_dominant_case_4.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Five:
                    Qst_dominant_case_5.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Six:
                    Qst_dominant_case_6.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Seven:
                    Qst_dominant_case_7.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Eight:
                    Qst_dominant_case_8.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                case Mimevia.Core.Enumerators.WebDatabase_QST_dominant_case.Nine:
                    Qst_dominant_case_9.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A9CFEC"));
                    break;
                default:
                    break;
            }

            #endregion

            #region Amber

            // An amber time under 3 gets its own background and the "Warning!" text. The two later
            // branches set the same styling, so any value of 3 or more looks the same.
            if (mov_mc_gp_subsequentgreen.Intergreen_amber < 3) {
                Flashing_amber.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF7C9"));
                Flashing_amber.FontWeight = FontWeights.Bold;
                Flashing_amber_warning.Text = "Warning!";
                Flashing_amber_warning.FontWeight = FontWeights.Bold;
                Flashing_amber_warning.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF0000"));
            } else if (mov_mc_gp_subsequentgreen.Intergreen_amber >= 3 &
                  mov_mc_gp_subsequentgreen.Intergreen_amber < 5) {
                Flashing_amber.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ECFCFF"));
                Flashing_amber.FontWeight = FontWeights.Bold;
                Flashing_amber_warning.Text = "";
                Flashing_amber_warning.FontWeight = FontWeights.Bold;
                Flashing_amber_warning.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF0000"));
            } else {
                Flashing_amber.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ECFCFF"));
                Flashing_amber.FontWeight = FontWeights.Bold;
                Flashing_amber_warning.Text = "";
                Flashing_amber_warning.FontWeight = FontWeights.Bold;
                Flashing_amber_warning.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF0000"));
            }

            #endregion

            #region Prop Time Green

            // The smaller of the two queue values, Queue_c and Queue_f, is compared with the
            // arrival cutoff on a 0–100 scale.
            double propgtime = Math.Min(mov_mc_gp_subsequentgreen.Queue.Queue_saturation.Queue_c, mov_mc_gp_subsequentgreen.Queue.Queue_f);
            double proptime = 0;
            // Below the cutoff, the proportional time is zero. Above it, the time is the cutoff
            // plus the share of the remaining range, multiplied by the class red time. For
            // example, cutoff 0.1 gives 10; a queue value of 55 with red time 30 gives 10 + 45/90
            // × 30 = 25.
            if (propgtime  < SiteInputData.Analysis_options.Prop_time_arr_cutoff * 100) {
                proptime = 0;
            } else {
                proptime = (SiteInputData.Analysis_options.Prop_time_arr_cutoff * 100) + ((propgtime - (SiteInputData.Analysis_options.Prop_time_arr_cutoff * 100)) / (100 - (SiteInputData.Analysis_options.Prop_time_arr_cutoff * 100)) * mov_mc_gp_subsequentgreen.Mvmt_class_red_time);
            }

            // Any zero among the queue value, red time or subsequent green time forces the
            // proportional time to zero, whatever the formula gave.
            if (propgtime == 0 | mov_mc_gp_subsequentgreen.Red_time == 0 | mov_mc_gp_subsequentgreen.Subsequent_green_time == 0) {
                proptime = 0;
            }

            // The result is capped at the class red time. For example, cutoff 0.5, queue value 75
            // and red time 40 gives 70, which is cut to 40.
            if (proptime > mov_mc_gp_subsequentgreen.Mvmt_class_red_time) {
                proptime = mov_mc_gp_subsequentgreen.Mvmt_class_red_time;
            }

            // A negative result is added to the class red time. For example, -5 with red time 30
            // gives 25.
            if (proptime < 0) {
                proptime = mov_mc_gp_subsequentgreen.Mvmt_class_red_time + proptime;
            }

            // The format "0.#" shows at most one decimal, so 25 shows as "25" and 24.56 as "24.6".
            Prop_green_time.Text = proptime.ToString("0.#");

            #endregion
            
            // The movements tab is always hidden in this section, whatever the record holds.
            Movements_tab.Visibility = Visibility.Collapsed;

            return true;
        }


    }

}
