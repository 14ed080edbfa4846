using System;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// The rows of the movement timing information table of a network site, shared by the timing
    /// analysis page of a site and the page of a common control group: per approach leg, every
    /// signalised vehicle movement and green period with its start and end phases, whether it is
    /// opposed or may turn on red, its displayed, minimum and maximum green times and what set the
    /// green time; then the pedestrian crossings and the dummy movements of the phases. Every row
    /// has 13 cells.
    /// </summary>
    internal static class MovementTimingInformationTable
    {
        internal const int Columns = 13;

        /// <summary>
        /// What set the green time, by the Min_max_flag of the outputs: 0 the timing calculation,
        /// 1 the minimum green, 2 the maximum green, 3 to 8 the minimum green to the first
        /// pedestrian, undetected, opposed or detected vehicle arrival, the dynamic and the added
        /// minimum green (each of these with its footnote).
        /// </summary>
        private static readonly string[] GreenTimeCodes = { "", "Min", "Max", "MinP", "MinU", "MinX", "MinV", "MinD", "MinA" };

        internal static string GreenTimeCode(int minMaxFlag)
        {
            return minMaxFlag > 0 && minMaxFlag < GreenTimeCodes.Length ? GreenTimeCodes[minMaxFlag] : "";
        }

        /// <summary>
        /// Adds the site's rows. cell makes a value cell, heading a row spanning the table, and
        /// footnote records a footnote key. Returns true when a shown movement may turn on red.
        /// </summary>
        internal static bool AddRows(TableRowGroup rows, NetworkSite networkSite, Output_sequence outputSequence, string format,
            Func<string, TableCell> cell, Func<string, TableRow> heading, Action<string> footnote)
        {
            return AddRows(rows, networkSite.Site, networkSite.SiteOutputset, outputSequence, format, cell, heading, footnote);
        }

        /// <summary>
        /// The rows of a site from the given output set (the timing analysis page of a site on its
        /// own passes the site's current output set).
        /// </summary>
        internal static bool AddRows(TableRowGroup rows, Site site, Outputset outputset, Output_sequence outputSequence, string format,
            Func<string, TableCell> cell, Func<string, TableRow> heading, Action<string> footnote)
        {
            bool turnOnRed = false;
            string slip = site.Model.Is_UM_US_Model ? "Bypass" : "Slip";

            string phaseName(int position) => outputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == position)?.Phase?.Name ?? "";

            string code(int minMaxFlag)
            {
                string c = GreenTimeCode(minMaxFlag);
                if (c.Length > 3)
                    footnote(c);
                return c;
            }

            void addRow(params string[] values)
            {
                var row = new TableRow();
                foreach (string value in values)
                    row.Cells.Add(cell(value));
                rows.Rows.Add(row);
            }

            var legs = site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

            foreach (Leg leg in legs)
            {
                // Unsignalised movements (effective control 4) have no timing.
                var greenPeriods = (outputset.GetOutputCriticalMovODMCgps_byOrigin(leg.Orientation) ?? new System.Collections.Generic.List<Output_movement_vehicle_od_mc_gp>())
                    .Where(gp => gp.Output_movement_vehicle_od_mc.Effective_control != 4)
                    .OrderBy(gp => gp.Output_movement_vehicle_od_mc.LocalDestination).ThenBy(gp => gp.Greenperiod)
                    .ToList();
                if (!greenPeriods.Any())
                    continue;

                rows.Rows.Add(heading(SIResourceManager.GetStringResource("enumLegOrientation_" + leg.Orientation) + ": " + leg.Name));

                foreach (Output_movement_vehicle_od_mc_gp gp in greenPeriods)
                {
                    Output_movement_vehicle_od_mc movement = gp.Output_movement_vehicle_od_mc;
                    bool first = gp.Greenperiod == 1;
                    bool mayTurnOnRed = movement.MovVehODMC != null && movement.MovVehODMC.Turn_on_red;
                    turnOnRed |= mayTurnOnRed;
                    addRow(
                        first ? movement.MovVehOD.Display_od_id : "",
                        first ? movement.MovVehOD.ODMovName : "",
                        first ? movement.MovVehODMC?.Movement_class.Display_id_ForDisplay ?? "" : "",
                        first && (movement.Effective_control == 2 || movement.Effective_control == 3) ? slip : "",
                        gp.Greenperiod.ToString(),
                        phaseName(gp.Start_phase),
                        phaseName(gp.End_phase),
                        gp.Opposed ? "Y" : "",
                        mayTurnOnRed ? "Y" : "",
                        gp.Displayed_green_time.ToString(format),
                        gp.Tmin.ToString(format),
                        gp.Tmax.ToString(format),
                        code(gp.Min_max_flag));
                }
            }

            var pedestrianGreenPeriods = outputset.CurrentVersionOutputMovementPeds
                .Where(m => m.Movement_ped.Exists)
                .OrderBy(m => m.Origin)
                .SelectMany(m => m.Output_movement_ped_gps.OrderBy(gp => gp.Greenperiod))
                .ToList();
            if (pedestrianGreenPeriods.Any())
            {
                rows.Rows.Add(heading(SIResourceManager.GetStringResource("reportTimingAnalysisPedMovements")));
                foreach (Output_movement_ped_gp gp in pedestrianGreenPeriods)
                {
                    bool first = gp.Greenperiod == 1;
                    addRow(
                        first ? gp.Output_movement_ped.Movement_ped.Display_id : "",
                        first ? "Ped" : "",
                        "",
                        first && (int)gp.Output_movement_ped.Type == 2 ? slip : "",
                        gp.Greenperiod.ToString(),
                        phaseName(gp.Start_phase),
                        phaseName(gp.End_phase),
                        "",
                        "",
                        gp.Eff_green.ToString(format),
                        gp.Ped_minimum_time.ToString(format),
                        gp.Ped_maximum_time.ToString(format),
                        code(gp.Min_max_flag));
                }
            }

            var dummyPhases = outputSequence.SortedOutputPhases.Where(p => p.Has_dummy).ToList();
            if (dummyPhases.Any())
            {
                rows.Rows.Add(heading(SIResourceManager.GetStringResource("reportTimingAnalysisDummyMovements")));
                foreach (Output_phase phase in dummyPhases)
                {
                    string name = phase.Phase?.Name ?? "";
                    addRow("", "Dummy", "", "", "", name, name, "", "",
                        phase.Dummy_eff_green.ToString(format),
                        phase.Dummy_tmin.ToString(format),
                        phase.Dummy_tmax.ToString(format),
                        code(phase.Dummy_min_max_flag));
                }
            }

            return turnOnRed;
        }
    }
}
