/*
 * Builds the static catalogues of report fragment groups and report fragment items, with one group
 * list and one item list each for site, network, route and assign reports. Each item is tied to
 * its group only by the integer ReportFragmentGroupID, which matches an ID in the corresponding
 * group list; it holds no object reference to the group. After each list is filled, a pass gives
 * every entry a zero-based Position in declaration order. The item passes also derive Name from
 * ShortName, adding a display suffix chosen by the item's group ID. All eight passes share one
 * counter, so each must reset it to zero before it starts.
 */
using System.Collections.Generic;

namespace AlroVex.SI.UI.Data
{
    public partial class ReportFragmentDataContainer
    {
        /// <summary>
        /// The C# runtime runs this static constructor exactly once, before the class is first
        /// instantiated or any of its static members is first touched. Other threads wait until it
        /// finishes. So no caller can see an item whose Position or Name is still unset. If any
        /// statement here throws, the runtime wraps the error in a TypeInitializationException, and
        /// every later use of the class fails the same way. A bad edit anywhere in these tables
        /// therefore breaks the whole class, not just one list.
        /// </summary>
        static ReportFragmentDataContainer()
        {

            // Site Report Fragment Groups

            _siteReportFragmentGroupList = new List<ReportFragmentGroup>(new[] {
                new ReportFragmentGroup { ReportFragmentGroupID = 102, Name = "General" },
                new ReportFragmentGroup { ReportFragmentGroupID = 103, Name = "Signals" },
                new ReportFragmentGroup { ReportFragmentGroupID = 104, Name = "Roundabouts" },
                new ReportFragmentGroup { ReportFragmentGroupID = 107, Name = "Sign Control" },
                new ReportFragmentGroup { ReportFragmentGroupID = 105, Name = "Movement Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 106, Name = "Lane Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 130, Name = "Approach Display" }
            });

            // The local i is captured by the lambda on the next line, so the lambda updates this
            // same variable rather than a copy. List.ForEach calls the action once per element in
            // index order. Each i++ therefore hands out 0, 1, 2 and so on, and when the call
            // returns, i equals the list's count. Here that count is 7: General 0, Signals 1,
            // Roundabouts 2, Sign Control 3, Movement Display 4, Lane Display 5, Approach Display
            // 6.
            int i = 0;
            // Position follows the order of the initializer lines, not the numeric IDs. Group 107
            // (Sign Control) is listed before 105, so it gets Position 3 while 105 gets 4, even
            // though 105 is the smaller ID. Moving a line in the initializer changes Position, and
            // changing an ID does not. Because ForEach runs synchronously, every group has its
            // Position before the next statement executes.
            _siteReportFragmentGroupList.ForEach(x => x.Position = i++);

            // Network Report Fragment Groups

            _networkReportFragmentGroupList = new List<ReportFragmentGroup>(new[] {
                new ReportFragmentGroup { ReportFragmentGroupID = 202, Name = "General" },
                new ReportFragmentGroup { ReportFragmentGroupID = 203, Name = "Network Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 204, Name = "Network Lane Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 205, Name = "Network Output" },
                new ReportFragmentGroup { ReportFragmentGroupID = 206, Name = "Network Flows" },
                new ReportFragmentGroup { ReportFragmentGroupID = 213, Name = "Network Movement Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 216, Name = "Network Movement Inputs Display" }
            });

            // After the site pass, i holds 7. Without this reset, the network groups would be
            // numbered 7 through 13 instead of from zero. The four group blocks reuse one captured
            // local rather than declaring fresh counters, so this assignment is what keeps
            // Position zero-based within each list.
            i = 0;
            // Network group Positions come out as 202→0, 203→1, 204→2, 205→3, 206→4, 213→5, 216→6.
            // The IDs jump from 206 to 213 and then to 216, but the Positions stay contiguous,
            // because Position counts list slots, not ID values. After this call, i is again 7,
            // the number of network groups.
            _networkReportFragmentGroupList.ForEach(x => x.Position = i++);

            // Route Report Fragment Groups

            _routeReportFragmentGroupList = new List<ReportFragmentGroup>(new[] {
                new ReportFragmentGroup { ReportFragmentGroupID = 302, Name = "General" },
                new ReportFragmentGroup { ReportFragmentGroupID = 304, Name = "Route Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 305, Name = "Route Lane Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 309, Name = "Route Movement Display" }
            });

            // After the network pass, i holds 7. The reset makes the first route group start at 0
            // rather than continuing from the network numbering.
            i = 0;
            // There are four route groups, so Positions run 302→0, 304→1, 305→2, 309→3, and i ends
            // at 4. The gaps in the IDs (no 303, 306, 307 or 308) have no effect on Position.
            _routeReportFragmentGroupList.ForEach(x => x.Position = i++);

            // Assign Report Fragment Groups

            _assignReportFragmentGroupList = new List<ReportFragmentGroup>(new[] {
                new ReportFragmentGroup { ReportFragmentGroupID = 402, Name = "Assign General" },
                new ReportFragmentGroup { ReportFragmentGroupID = 404, Name = "Assign Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 405, Name = "Assign Output" },
                new ReportFragmentGroup { ReportFragmentGroupID = 407, Name = "Assign Approach Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 408, Name = "Assign Lane Display" },
                new ReportFragmentGroup { ReportFragmentGroupID = 409, Name = "Assign Movement Displays" },
                new ReportFragmentGroup { ReportFragmentGroupID = 411, Name = "Assign Trip Route Displays" },
                new ReportFragmentGroup { ReportFragmentGroupID = 412, Name = "Assign Fixed Route Displays" }
            });

            // After the route pass, i holds 4. Without this reset, the first assign group, 402,
            // would get Position 4 instead of 0.
            i = 0;
            // There are eight assign groups: 402→0, 404→1, 405→2, 407→3, 408→4, 409→5, 411→6,
            // 412→7, and i ends at 8. Positions are numbered separately in each of the four group
            // lists, so the value 0 appears once in each. A Position identifies a group only
            // together with the list it came from.
            _assignReportFragmentGroupList.ForEach(x => x.Position = i++);

            // Site Report Fragments
            _siteReportFragmentDataItemList = new List<ReportFragmentDataItem>(new[] {
                    new ReportFragmentDataItem { ReportFragmentID = 10101, ShortName = "Site Layout", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12301, ShortName = "Phase Sequence (Input)", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12401, ShortName = "Movement IDs", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10201, ShortName = "Site Flows - Approach Movement Demand Flows", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = true,  HasFootnotes = true,  HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10202, ShortName = "Site Flows - Approach & Exit Flows", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10203, ShortName = "Site Flows - Input Volumes", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10204, ShortName = "Site Flows - Roundabout Circulating Flows", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10205, ShortName = "Site Flows - Approach Movement Arrival Flows (Network Site)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = true,  HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10701, ShortName = "Intersection Summary - Hourly Values", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true,  HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10702, ShortName = "Intersection Summary - Annual Values", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10301, ShortName = "Movement Summary - Movement Performance - Vehicles", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10302, ShortName = "Movement Summary - Movement Performance - Pedestrians", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10801, ShortName = "Lane Summary",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10802, ShortName = "Merge Analysis",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10803, ShortName = "Variable Demand Analysis",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10901, ShortName = "Lane Flows",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11901, ShortName = "Lane Blockages (Network Sites)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12001, ShortName = "Lane Changes (Network Sites)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11001, ShortName = "LOS Summary",  ReportDataType = ReportDataType.CSVMatrix,      ReportFragmentGroupID = 102, HasSummary = true, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10401, ShortName = "Phase Timing Summary",  ReportDataType = ReportDataType.CSVMatrix,      ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 10402, ShortName = "Phase Sequence (Output)",  ReportDataType = ReportDataType.CSVMatrix,      ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 11101, ShortName = "Timing Analysis - Movement Timing Information", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11102, ShortName = "Timing Analysis - Phase Actuation Analysis", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11103, ShortName = "Timing Analysis - Critical Movements", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11104, ShortName = "Timing Analysis - Phase Information", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true,  HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11105, ShortName = "Timing Analysis - Phase Data(Input)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11106, ShortName = "Timing Analysis - Movement Data(Input)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11201, ShortName = "Movement Timing - Displayed Signal Timing (Phases)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11202, ShortName = "Movement Timing - Effective Signal Timing (Movements)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = false, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 11203, ShortName = "Movement Timing - Pedestrian Signal Timing", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = false, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 11301, ShortName = "Critical Movements - Phase-Movement Timings Display", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11302, ShortName = "Critical Movements - Critical Movement Diagram", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 11401, ShortName = "Saturation Flows - Lanes", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11402, ShortName = "Saturation Flows - PCU Equivalents", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11403, ShortName = "Saturation Flows - Movements", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11501, ShortName = "Signal Coordination - Movements", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11502, ShortName = "Signal Coordination - Lanes", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true,  HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11601, ShortName = "Sign Control Analysis - Basic Parameters", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 107, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11602, ShortName = "Sign Control Analysis - Gap Acceptance Parameters", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 107, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11603, ShortName = "Sign Control Analysis - Gap Acceptance Cycle Parameters (Lanes)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 107, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11604, ShortName = "Sign Control Analysis - Gap Acceptance Cycle Parameters (Movs)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 107, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11701, ShortName = "Roundabout Analysis - Basic Parameters", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 104, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11702, ShortName = "Roundabout Analysis - Entry and Circ/Exiting Stream Param", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 104, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11703, ShortName = "Roundabout Analysis - Circulating Lane Flow Rates", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 104, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11704, ShortName = "Roundabout Analysis - Gap Acceptance Cycle Param (Lanes)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 104, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11705, ShortName = "Roundabout Analysis - Gap Acceptance Cycle Param (Movs)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 104, HasSummary = false, HasFootnotes = true,  HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 11801, ShortName = "Site Graphs",  ReportDataType = ReportDataType.CSVMatrix,       ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12101, ShortName = "Metering Signal Control Settings",  ReportDataType = ReportDataType.CSVMatrix,       ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12102, ShortName = "Metered and Controlling Approach Results", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12201, ShortName = "Variable Run - Hourly",  ReportDataType = ReportDataType.CSVMatrix,      ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12202, ShortName = "Variable Run - Annual",  ReportDataType = ReportDataType.CSVMatrix,      ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12501, ShortName = "Diagnostics", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12601, ShortName = "Multiple Sequence Analysis", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 103, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12701, ShortName = "Queue Analysis - Lane Queues (Distance) ", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12702, ShortName = "Queue Analysis - Lane Queues (Vehicles)", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12703, ShortName = "Queue Analysis - Continuous Lane Performance", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true,  HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12704, ShortName = "Queue Analysis - Pedestrian Queues", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 12801, ShortName = "Lane Flows Display", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 12901, ShortName = "Movement Flows Display - Arrival", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 12902, ShortName = "Movement Flows Display - Demand", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 12905, ShortName = "Movement Flows Display - Input", ReportDataType = ReportDataType.CSVMatrix,  ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 13101, ShortName = "Pedestrian Analysis - Pedestrian Timing Information", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false,  HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13102, ShortName = "Pedestrian Analysis - Pedestrian Actuation Analysis", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13103, ShortName = "Pedestrian Analysis - Pedestrian Movement Performance", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13104, ShortName = "Pedestrian Analysis - Pedestrian Timing Data", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13105, ShortName = "Pedestrian Analysis - Pedestrian Movement Data", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13106, ShortName = "Pedestrian Analysis - Pedestrian Unsignalised (Zebra) Crossing Data", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13107, ShortName = "Pedestrian Analysis - Roundabout Entry Pedestrian Effects", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13108, ShortName = "Pedestrian Analysis - Roundabout Exit Pedestrian Effects", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13109, ShortName = "Pedestrian Analysis - Gap Acceptance Cycle Parameters (Lanes)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13201, ShortName = "Fuel Consumption, Emissions & Cost (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13202, ShortName = "Fuel Consumption, Emissions & Cost (Annual Values)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13203, ShortName = "Fuel Consumption, Emissions & Cost (Rate)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 13301, ShortName = "Lane Utilisation Ratio Display", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 102, HasSummary = false, HasFootnotes = true, HasLegend = false },

                    new ReportFragmentDataItem { ReportFragmentID = 10501, ShortName = "Delay (Control)",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10502, ShortName = "Delay (Geometric)",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10523, ShortName = "Delay (Stop-line)",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10503, ShortName = "Level of Service",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10504, ShortName = "Degree of Saturation",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10505, ShortName = "Practical Spare Capacity", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10506, ShortName = "Capacity",              ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10507, ShortName = "Vehicle Queue (Aver)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10524, ShortName = "Vehicle Queue (%ile)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10508, ShortName = "Queue Distance (Aver)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10525, ShortName = "Queue Distance (%ile)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10509, ShortName = "Queue Storage Ratio (Aver)",ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10526, ShortName = "Queue Storage Ratio (%ile)",ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10510, ShortName = "Proportion Queued",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10511, ShortName = "Stop Rate",             ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10512, ShortName = "Total Stops",           ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10532, ShortName = "Signal Coordination",   ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10535, ShortName = "Speed Efficiency",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10513, ShortName = "Travel Speed",          ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10514, ShortName = "Running Speed",         ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10515, ShortName = "Approach Cruise Speed", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10516, ShortName = "Travel Time (Total)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10517, ShortName = "Cost (Total)",          ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10518, ShortName = "Fuel (Total)",          ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10519, ShortName = "CO2 (Total)",           ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10520, ShortName = "CO (Total)",            ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10521, ShortName = "HC (Total)",            ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10522, ShortName = "NOx (Total)",           ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10536, ShortName = "Travel Distance (Average)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10537, ShortName = "Travel Distance (Total)",   ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10538, ShortName = "Travel Time (Average)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 10539, ShortName = "Exit Cruise Speed",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 105, HasSummary = false,    HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },


                    new ReportFragmentDataItem { ReportFragmentID = 10603, ShortName = "Lane Level of Service", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10604, ShortName = "Degree of Saturation",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10609, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10626, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10611, ShortName = "Stop Rate",             ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10627, ShortName = "Lane Blockage Probability", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = false, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10628, ShortName = "Capacity Reduction",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10632, ShortName = "Signal Coordination",   ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 10610, ShortName = "Proportion Queued",     ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 106, HasSummary = true,    HasFootnotes = true, HasLegend = true },

                    new ReportFragmentDataItem { ReportFragmentID = 13004, ShortName = "Degree of Saturation",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13027, ShortName = "Blockage Probability",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13028, ShortName = "Capacity Reduction",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13003, ShortName = "Level of Service",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13035, ShortName = "Speed Efficiency",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13009, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13026, ShortName = "Queue Storage Ratio (%ile)",ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13010, ShortName = "Proportion Queued",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13007, ShortName = "Vehicle Queue (Aver)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13024, ShortName = "Vehicle Queue (%ile)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13008, ShortName = "Queue Distance (Aver)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 13025, ShortName = "Queue Distance (%ile)",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 130, HasSummary = false,    HasFootnotes = true, HasLegend = true }

                });

            // Add a display suffix to the report name by group
            i = 0;
            // One traversal gives every site item both its Position and its Name. Before the loop,
            // i was set back to 0 from the 8 left by the assign group pass. Position here counts
            // across the whole item list, not within one group. 10101 gets 0, 12301 (group 103)
            // gets 1, 12401 gets 2 and 10201 gets 3, so group 102's items do not have contiguous
            // Positions. The loop only changes properties of the items. Adding or removing list
            // entries inside it would make the List enumerator throw InvalidOperationException.
            foreach (ReportFragmentDataItem _dataItem in _siteReportFragmentDataItemList)
            {
                // Post-increment stores the current value and then advances the counter. The first
                // item gets 0, and the last gets one less than the list's count. Position is
                // assigned in the same order the foreach visits the list, which for List is index
                // order. It therefore matches the order of the initializer lines above.
                _dataItem.Position = i++;

                // Only ReportFragmentGroupID decides the suffix. ShortName, ReportDataType and the
                // Has flags play no part in choosing it. The site items use groups 102, 103, 104,
                // 105, 106, 107 and 130. Groups 102, 103, 104 and 107 have no case and reach
                // default, so their items keep ShortName unchanged as Name. Groups 105, 106 and
                // 130 each get their own suffix.
                switch (_dataItem.ReportFragmentGroupID)
                {
                    // Items in group 105 get " - Movement Display" added. For example, 10501
                    // "Delay (Control)" becomes "Delay (Control) - Movement Display". The suffix
                    // is written out here as a literal and is not read from the group list. It
                    // matches group 105's Name above only because both strings say the same thing,
                    // so changing one does not change the other.
                    case 105:
                        // string.Format replaces {0} with ShortName. A null ShortName is formatted
                        // as an empty string, so the result would be " - Movement Display" rather
                        // than an exception. The result is never null, so every item in this case
                        // leaves with a usable Name.
                        _dataItem.Name = string.Format("{0} - Movement Display", _dataItem.ShortName);
                        // C# does not let one case section fall into the next. Each break ends its
                        // section, and removing one would make the switch fail to compile rather
                        // than run the following case.
                        break;
                    // Items in group 106 get " - Lane Display" added. For example, 10604 "Degree
                    // of Saturation" becomes "Degree of Saturation - Lane Display". The same
                    // ShortName also appears on 10504 in group 105 and 13004 in group 130. The
                    // three different suffixes are what give those three items different Names in
                    // the site list.
                    case 106:
                        // The suffix is joined with " - ". Some ShortNames already contain that
                        // separator, such as "Site Flows - Input Volumes" in group 102. Splitting
                        // a Name at " - " therefore cannot reliably recover ShortName, so
                        // ShortName has to be kept as its own property.
                        _dataItem.Name = string.Format("{0} - Lane Display", _dataItem.ShortName);
                        break;
                    // Items in group 130 get " - Approach Display" added. For example, 13027
                    // "Blockage Probability" becomes "Blockage Probability - Approach Display".
                    // The corresponding group 106 item is 10627, whose ShortName is "Lane Blockage
                    // Probability", and its Name ends in " - Lane Display" instead.
                    case 130:
                        // Most group 130 ShortNames also appear in group 105, for example "Vehicle
                        // Queue (%ile)" on both 13024 and 10524. Only the suffix separates those
                        // Names: "Vehicle Queue (%ile) - Approach Display" versus "Vehicle Queue
                        // (%ile) - Movement Display".
                        _dataItem.Name = string.Format("{0} - Approach Display", _dataItem.ShortName);
                        break;
                    // Every group ID without a case ends up here, including any group ID given to
                    // an item later without a matching case. Such items get Name equal to
                    // ShortName. For example, 10101 "Site Layout" stays "Site Layout", and 12301
                    // in group 103 stays "Phase Sequence (Input)". The four items in the
                    // Diagnostics-style "Report" entries of group 102 are handled the same way.
                    default: _dataItem.Name = _dataItem.ShortName;
                        // This break ends the default section. As with the other sections, C#
                        // requires it even though default is the last section.
                        break;
                }
            }

            // Network Report Fragments
            _networkReportFragmentDataItemList = new List<ReportFragmentDataItem>(new[] {
                    new ReportFragmentDataItem { ReportFragmentID = 20101, ShortName = "Network Layout - Diagram", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 202, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 20102, ShortName = "Network Layout - Sites In Network", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 202, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21201, ShortName = "Approach Distances", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 202, HasSummary = false,  HasFootnotes = false, HasLegend = false},

                    new ReportFragmentDataItem { ReportFragmentID = 21501, ShortName = "Diagnostics", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 202, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 20201, ShortName = "Network Summary - Network Performance - Hourly Values", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,  HasFootnotes = true, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 20202, ShortName = "Network Summary - Network Performance - Annual Values", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,  HasFootnotes = true, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21401, ShortName = "Network Signal Phase Timings - Displayed Phase Times for Sites/CCGs", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,  HasFootnotes = true, HasLegend = true},

                    new ReportFragmentDataItem { ReportFragmentID = 20304, ShortName = "Degree of Saturation", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},                    
                    new ReportFragmentDataItem { ReportFragmentID = 20327, ShortName = "Blockage Probability",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20328, ShortName = "Capacity Reduction",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},                   
                    new ReportFragmentDataItem { ReportFragmentID = 20303, ShortName = "Level of Service",       ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20335, ShortName = "Speed Efficiency",       ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},                   
                    new ReportFragmentDataItem { ReportFragmentID = 20309, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix ,ReportFragmentGroupID = 203, HasSummary = false, HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20326, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix ,ReportFragmentGroupID = 203, HasSummary = false, HasFootnotes = true, HasLegend = true},                   
                    new ReportFragmentDataItem { ReportFragmentID = 20310, ShortName = "Proportion Queued",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20307, ShortName = "Vehicle Queue (Aver)",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20324, ShortName = "Vehicle Queue (%ile)",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20308, ShortName = "Queue Distance (Aver)",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20325, ShortName = "Queue Distance (%ile)",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 203, HasSummary = false,  HasFootnotes = true, HasLegend = true},

                    new ReportFragmentDataItem { ReportFragmentID = 20404, ShortName = "Degree of Saturation",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20427, ShortName = "Lane Blockage Probability", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20428, ShortName = "Capacity Reduction",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20403, ShortName = "Lane Level of Service",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20409, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 204, HasSummary = true,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20426, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 204, HasSummary = true,  HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20411, ShortName = "Stop Rate",             ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},
                    new ReportFragmentDataItem { ReportFragmentID = 20432, ShortName = "Signal Coordination",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},

                    new ReportFragmentDataItem { ReportFragmentID = 20410, ShortName = "Proportion Queued",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 204, HasSummary = true,   HasFootnotes = true, HasLegend = true},       
                    new ReportFragmentDataItem { ReportFragmentID = 20501, ShortName = "Lane Changes",           ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 20601, ShortName = "Lane Flows",             ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 20701, ShortName = "Network Flows - Arrival", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 20702, ShortName = "Network Flows - Demand",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 20705, ShortName = "Network Flows - Input",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 20802, ShortName = "Midblock Flows - Demand", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },

                    new ReportFragmentDataItem { ReportFragmentID = 20901, ShortName = "Signal Offsets (Site)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,   HasFootnotes = true, HasLegend = false},

                    new ReportFragmentDataItem { ReportFragmentID = 20902, ShortName = "Signal Offsets (Route)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,   HasFootnotes = true, HasLegend = false },

                    new ReportFragmentDataItem { ReportFragmentID = 21001, ShortName = "Network Graphs",         ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,   HasFootnotes = false, HasLegend = false},

                    new ReportFragmentDataItem { ReportFragmentID = 21101, ShortName = "Network Variable Run - Hourly",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,   HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 21102, ShortName = "Network Variable Run - Annual",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 205, HasSummary = false,   HasFootnotes = true, HasLegend = false},

                    new ReportFragmentDataItem { ReportFragmentID = 21301, ShortName = "Delay (Control)",        ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21302, ShortName = "Delay (Geometric)",      ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21323, ShortName = "Delay (Stop-line)",      ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },                    
                    new ReportFragmentDataItem { ReportFragmentID = 21303, ShortName = "Level of Service",       ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21304, ShortName = "Degree of Saturation",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21305, ShortName = "Practical Spare Capacity", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21306, ShortName = "Capacity",              ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21307, ShortName = "Vehicle Queue (Aver)",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21324, ShortName = "Vehicle Queue (%ile)",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21308, ShortName = "Queue Distance (Aver)",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21325, ShortName = "Queue Distance (%ile)",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21309, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 21326, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 21310, ShortName = "Proportion Queued",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21311, ShortName = "Stop Rate",              ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21312, ShortName = "Total Stops",             ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21332, ShortName = "Signal Coordination",     ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21313, ShortName = "Travel Speed",           ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21314, ShortName = "Running Speed",          ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21315, ShortName = "Approach Cruise Speed",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21316, ShortName = "Travel Time (Total)",    ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 21317, ShortName = "Cost (Total)",           ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21318, ShortName = "Fuel (Total)",           ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21319, ShortName = "CO2 (Total)",            ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21320, ShortName = "CO (Total)",             ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21321, ShortName = "HC (Total)",             ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21322, ShortName = "NOx (Total)",            ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21335, ShortName = "Speed Efficiency",       ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21336, ShortName = "Travel Distance (Average)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21337, ShortName = "Travel Distance (Total)",   ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21338, ShortName = "Travel Time (Average)",  ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 21353, ShortName = "Exit Cruise Speed",      ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 213, HasSummary = false,   HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },

                    new ReportFragmentDataItem { ReportFragmentID = 21630, ShortName = "Approach and Exit Distances", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21639, ShortName = "Movement IDs", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21640, ShortName = "Approach Cruise Speeds All MCs", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21641, ShortName = "Exit Cruise Speeds All MCs", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21642, ShortName = "Approach Cruise Speeds By MC", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21643, ShortName = "Exit Cruise Speeds By MC", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21644, ShortName = "Queue Space", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21645, ShortName = "Vehicle Length", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21646, ShortName = "Vehicle Occupancy", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21647, ShortName = "Turning Vehicle Factor", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21648, ShortName = "Gap Acceptance Factor", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21649, ShortName = "Opposing Vehicle Factor", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21650, ShortName = "Practical Degree of Saturation All MCs", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21652, ShortName = "Practical Degree of Saturation By MC", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 216, HasSummary = false,  HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 21701, ShortName = "Network Lane Utilisation Ratio Display", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 206, HasSummary = false,  HasFootnotes = true, HasLegend = false }
                });

            // The counter starts again from zero for the network items, so the first network item
            // gets Position 0, just as the first site item did. Without the reset, the first
            // network item would continue numbering from the site item count.
            i = 0;
            // This pass works like the site item pass: one enumeration sets Position and then
            // Name. It reads only ReportFragmentGroupID and ShortName from each item. The network
            // group list built earlier is not consulted, so a group ID here needs a matching case
            // below to get a suffix.
            foreach (ReportFragmentDataItem _dataItem in _networkReportFragmentDataItemList)
            {
                // The network Positions begin 20101→0, 20102→1, 21201→2, 21501→3, 20201→4,
                // 20202→5, 21401→6, 20304→7. Group 205 items appear both before the group 203
                // block and again after the group 206 block (20901 onward). Their Positions are
                // therefore split into two separate runs, not one contiguous range.
                _dataItem.Position = i++;

                // The network items use groups 202, 203, 204, 205, 206, 213 and 216. Groups 203,
                // 204, 213 and 216 have cases and get suffixes. Groups 202, 205 and 206 fall
                // through to default.
                switch (_dataItem.ReportFragmentGroupID)
                {
                    // Items in group 203 get " - Network Display" added. For example, 20304
                    // "Degree of Saturation" becomes "Degree of Saturation - Network Display". The
                    // network suffixes differ from the site ones. So even when a network item and
                    // a site item share a ShortName and play matching roles, their Names still
                    // differ.
                    case 203:
                        // The suffix string is a literal and only matches the Name given to group
                        // 203 in the group list; it is not read from there. Editing the group's
                        // Name would not change the Names built here.
                        _dataItem.Name = string.Format("{0} - Network Display", _dataItem.ShortName); 
                        break;
                    // Items in group 204 get " - Network Lane Display" added. For example, 20403
                    // "Lane Level of Service" becomes "Lane Level of Service - Network Lane
                    // Display". In group 203, 20303 has the ShortName "Level of Service" and
                    // becomes "Level of Service - Network Display".
                    case 204:
                        _dataItem.Name = string.Format("{0} - Network Lane Display", _dataItem.ShortName); 
                        break;
                    // Items in group 213 get " - Network Movement Display" added. For example,
                    // 21301 "Delay (Control)" becomes "Delay (Control) - Network Movement
                    // Display". The site item with the same ShortName, 10501, is "Delay (Control)
                    // - Movement Display", so the two Names stay distinct.
                    case 213:
                        _dataItem.Name = string.Format("{0} - Network Movement Display", _dataItem.ShortName);
                        break;
                    // Items in group 216 get " - Network Movement Inputs Display" added. For
                    // example, 21639 "Movement IDs" becomes "Movement IDs - Network Movement
                    // Inputs Display". The site item 12401 has the same ShortName but belongs to
                    // group 102, which has no case, so its Name stays just "Movement IDs".
                    case 216:
                        _dataItem.Name = string.Format("{0} - Network Movement Inputs Display", _dataItem.ShortName); 
                        break;
                    // Groups 202, 205 and 206 keep ShortName as Name. For example, 21501
                    // "Diagnostics" stays "Diagnostics", which is also the Name of site item 12501
                    // and assign item 41501. Likewise 20601 "Lane Flows" has the same Name as site
                    // item 10901. Name is therefore not unique across the four item lists, and
                    // ReportFragmentID is the value that tells these items apart.
                    default: _dataItem.Name = _dataItem.ShortName;
                        break;
                }
            }

            // Route Report Fragments
            _routeReportFragmentDataItemList = new List<ReportFragmentDataItem>(new[] {
                    new ReportFragmentDataItem { ReportFragmentID = 30101, ShortName = "Route Layout - Diagram", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 30102, ShortName = "Route Layout - Sites On Route", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 30201, ShortName = "Route Summary - Hourly Values", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,   HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 30202, ShortName = "Route Summary - Annual Values", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,   HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 30301, ShortName = "Route Travel Performance Report", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 30302, ShortName = "Route Travel Movement Performance Report", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,   HasFootnotes = true, HasLegend = false },
                    
                    new ReportFragmentDataItem { ReportFragmentID = 30404, ShortName = "Degree of Saturation", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30427, ShortName = "Blockage Probability", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30428, ShortName = "Capacity Reduction", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },                    
                    new ReportFragmentDataItem { ReportFragmentID = 30403, ShortName = "Level of Service",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30435, ShortName = "Speed Efficiency",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },                    
                    new ReportFragmentDataItem { ReportFragmentID = 30409, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30426, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },                    
                    new ReportFragmentDataItem { ReportFragmentID = 30410, ShortName = "Proportion Queued",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30407, ShortName = "Vehicle Queue (Aver)",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30424, ShortName = "Vehicle Queue (%ile)",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30408, ShortName = "Queue Distance (Aver)",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30425, ShortName = "Queue Distance (%ile)",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 304, HasSummary = false,  HasFootnotes = true, HasLegend = true },

                    new ReportFragmentDataItem { ReportFragmentID = 30504, ShortName = "Degree of Saturation",      ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true,   HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30527, ShortName = "Lane Blockage Probability", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true,   HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30528, ShortName = "Capacity Reduction",       ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true,   HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30503, ShortName = "Lane Level of Service",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true,   HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30509, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30526, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30511, ShortName = "Stop Rate", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30532, ShortName = "Signal Coordination", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true, HasFootnotes = true, HasLegend = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30510, ShortName = "Proportion Queued",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 305, HasSummary = true, HasFootnotes = true, HasLegend = true },

                    new ReportFragmentDataItem { ReportFragmentID = 30601, ShortName = "Time-Distance Diagram",  ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = false, HasLegend = true, HasOutputByMovementClass = true },            
                    new ReportFragmentDataItem { ReportFragmentID = 30701, ShortName = "Route Flows - Arrival",   ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30702, ShortName = "Route Flows - Demand",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30705, ShortName = "Route Flows - Input",     ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30802, ShortName = "Midblock Flows - Demand", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = false, HasOutputByMovementClass = true },

                    new ReportFragmentDataItem { ReportFragmentID = 30901, ShortName = "Delay (Control)",          ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30902, ShortName = "Delay (Geometric)",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30923, ShortName = "Delay (Stop-line)",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },                    
                    new ReportFragmentDataItem { ReportFragmentID = 30903, ShortName = "Level of Service",         ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30904, ShortName = "Degree of Saturation",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30905, ShortName = "Practical Spare Capacity", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30906, ShortName = "Capacity",                ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30907, ShortName = "Vehicle Queue (Aver)",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30924, ShortName = "Vehicle Queue (%ile)",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30908, ShortName = "Queue Distance (Aver)",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30925, ShortName = "Queue Distance (%ile)",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30909, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30926, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30910, ShortName = "Proportion Queued",       ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30911, ShortName = "Stop Rate",                ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30912, ShortName = "Total Stops",            ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30932, ShortName = "Signal Coordination",     ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30913, ShortName = "Travel Speed",            ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30914, ShortName = "Running Speed",           ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30915, ShortName = "Approach Cruise Speed",   ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30916, ShortName = "Travel Time (Total)",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30917, ShortName = "Cost (Total)",            ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30918, ShortName = "Fuel (Total)",            ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30919, ShortName = "CO2 (Total)",             ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30920, ShortName = "CO (Total)",              ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30921, ShortName = "HC (Total)",              ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30922, ShortName = "NOx (Total)",             ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30935, ShortName = "Speed Efficiency",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30936, ShortName = "Travel Distance (Average)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30937, ShortName = "Travel Distance (Total)",   ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 30938, ShortName = "Travel Time (Average)",    ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem { ReportFragmentID = 30953, ShortName = "Exit Cruise Speed",        ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 309, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },

                    new ReportFragmentDataItem { ReportFragmentID = 31001, ShortName = "Lane Changes", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 31101, ShortName = "Lane Flows", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 31201, ShortName = "Route Lane Utilisation Ratio Display", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 302, HasSummary = false,  HasFootnotes = true, HasLegend = false }
                });

            // The counter starts again from zero for the route items. Otherwise the first route
            // item would continue numbering from the count of network items.
            i = 0;
            // This is the same two-step pass used for the other item lists, applied to the route
            // items. Position and Name are set once here, and nothing in this constructor changes
            // them afterwards.
            foreach (ReportFragmentDataItem _dataItem in _routeReportFragmentDataItemList)
            {
                // The route Positions begin 30101→0, 30102→1, 30201→2, 30202→3, 30301→4, 30302→5,
                // 30404→6. Group 302 items come back later: 30601 to 30802 follow the 305 block,
                // and 31001 to 31201 close the list. So group 302's Positions fall into three
                // separate runs.
                _dataItem.Position = i++;

                // The route items use groups 302, 304, 305 and 309. Only 302 has no case, so only
                // its items keep ShortName as their Name.
                switch (_dataItem.ReportFragmentGroupID)
                {
                    // Items in group 304 get " - Route Display" added. For example, 30404 "Degree
                    // of Saturation" becomes "Degree of Saturation - Route Display", and 30427
                    // "Blockage Probability" becomes "Blockage Probability - Route Display".
                    case 304:
                        _dataItem.Name = string.Format("{0} - Route Display", _dataItem.ShortName); 
                        break;
                    // Items in group 305 get " - Route Lane Display" added. For example, 30504
                    // "Degree of Saturation" becomes "Degree of Saturation - Route Lane Display".
                    // That keeps it separate from 30404 in group 304, which has the same
                    // ShortName.
                    case 305:
                        _dataItem.Name = string.Format("{0} - Route Lane Display", _dataItem.ShortName); 
                        break;
                    // Items in group 309 get " - Route Movement Display" added. For example, 30901
                    // "Delay (Control)" becomes "Delay (Control) - Route Movement Display".
                    // Together with the site, network and assign cases, the same metric ShortName
                    // ends up with a different Name in each catalogue.
                    case 309:
                        _dataItem.Name = string.Format("{0} - Route Movement Display", _dataItem.ShortName); 
                        break;
                    // Items in group 302 keep their ShortName. For example, 30201 "Route Summary -
                    // Hourly Values" stays exactly that. The " - " in it is part of the ShortName,
                    // not an added suffix. Similarly, 31101 "Lane Flows" has the same Name as
                    // network item 20601.
                    default: _dataItem.Name = _dataItem.ShortName;
                        break;
                }
            }

            // Assign Report Fragments
           _assignReportFragmentDataItemList = new List<ReportFragmentDataItem>(new[] {

                    new ReportFragmentDataItem { ReportFragmentID = 40201, ShortName = "Assign Network Layout - Diagram" , ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 40202, ShortName = "Assign Network Layout - Zones in Assign Network", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 40301, ShortName = "Desire Lines Display - Diagram", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasOutputByMovementClass = true, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 40302, ShortName = "Desire Lines Display - Zones in Assign Network", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 40401, ShortName = "G/A Trips Display - Diagram", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasOutputByMovementClass = true, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 40402, ShortName = "G/A Trips Display - Zones in Assign Network", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasSummary = false,  HasFootnotes = false, HasLegend = false },
                    new ReportFragmentDataItem { ReportFragmentID = 41301, ShortName = "Trip Matrix", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasSummary = false,   HasFootnotes = false, HasLegend = false, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem { ReportFragmentID = 41001, ShortName = "Fixed Routes", ReportDataType = ReportDataType.Report, ReportFragmentGroupID = 402, HasOutputByMovementClass = true, HasFootnotes = false },
                    new ReportFragmentDataItem { ReportFragmentID = 40601, ShortName = "Trip Performance", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 405, HasSummary = false,   HasFootnotes = false, HasLegend = false},
                    new ReportFragmentDataItem { ReportFragmentID = 41501, ShortName = "Diagnostics", ReportDataType = ReportDataType.Report , ReportFragmentGroupID = 405, HasSummary = false,  HasFootnotes = false, HasLegend = false},

                    new ReportFragmentDataItem {
                        ReportFragmentID = 40901, ShortName = "Delay (Control)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40902, ShortName = "Delay (Geometric)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40923, ShortName = "Delay (Stop-line)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40903, ShortName = "Level of Service", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40904, ShortName = "Degree of Saturation", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40905, ShortName = "Practical Spare Capacity", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40906, ShortName = "Capacity", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40907, ShortName = "Vehicle Queue (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40924, ShortName = "Vehicle Queue (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40908, ShortName = "Queue Distance (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40925, ShortName = "Queue Distance (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40909, ShortName = "Queue Storage Ratio (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40926, ShortName = "Queue Storage Ratio (%ile)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40910, ShortName = "Proportion Queued", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40911, ShortName = "Stop Rate", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40912, ShortName = "Total Stops", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40932, ShortName = "Signal Coordination", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40913, ShortName = "Travel Speed", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40914, ShortName = "Running Speed", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40915, ShortName = "Approach Cruise Speed", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40916, ShortName = "Travel Time (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40917, ShortName = "Cost (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40918, ShortName = "Fuel (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40919, ShortName = "CO2 (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40920, ShortName = "CO (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40921, ShortName = "HC (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40922, ShortName = "NOx (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40935, ShortName = "Speed Efficiency", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40936, ShortName = "Travel Distance (Average)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false, HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40937, ShortName = "Travel Distance (Total)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40938, ShortName = "Travel Time (Average)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },
                    new ReportFragmentDataItem {
                        ReportFragmentID = 40953, ShortName = "Exit Cruise Speed", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 409, HasSummary = false,  HasFootnotes = true, HasLegend = true, HasOutputByMovementClass = true  },

                    new ReportFragmentDataItem { ReportFragmentID = 41101, ShortName = "Total Trips", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41102, ShortName = "Assign Trips", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41103, ShortName = "Fixed Route Trips", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41104, ShortName = "Degree of Saturation", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41106, ShortName = "Travel Speed (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41107, ShortName = "Travel Distance (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41108, ShortName = "Travel Time (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41109, ShortName = "Route Delay Control (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41111, ShortName = "Cost Operating - (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41112, ShortName = "Fuel Consumption (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41120, ShortName = "Total Trips (%)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41121, ShortName = "Assign Trips (%)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41122, ShortName = "Fixed Trips (%)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 411, HasOutputByMovementClass = true},

                    new ReportFragmentDataItem { ReportFragmentID = 41201, ShortName = "Total Trips (Veh)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41202, ShortName = "Assign Trips (Veh)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41203, ShortName = "Fixed Trips (Veh)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41204, ShortName = "Degree of Saturation", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41206, ShortName = "Travel Speed (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41207, ShortName = "Travel Distance (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41208, ShortName = "Travel Time (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41209, ShortName = "Route Delay Control (Aver)", ReportDataType = ReportDataType.CSVMatrix, ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41211, ShortName = "Cost Operating - (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41212, ShortName = "Fuel Consumption (Aver)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41220, ShortName = "Total Trips (%)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41221, ShortName = "Assign Trips (%)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true},
                    new ReportFragmentDataItem { ReportFragmentID = 41222, ShortName = "Fixed Trips (%)", ReportDataType = ReportDataType.CSVMatrix , ReportFragmentGroupID = 412, HasOutputByMovementClass = true}

                });

            // The counter starts again from zero for the assign items, which are the last list
            // built in this constructor. Once this pass finishes, every Position and Name in all
            // eight lists has been set.
            i = 0;
            // Items in groups 411 and 412 set only their ID, ShortName, ReportDataType, group and
            // HasOutputByMovementClass. Item 41001 also leaves HasSummary and HasLegend unset.
            // Those properties keep whatever value the type gives them by default, because this
            // loop changes only Position and Name.
            foreach (ReportFragmentDataItem _dataItem in _assignReportFragmentDataItemList)
            {
                // The assign Positions begin 40201→0, 40202→1, 40301→2, 40302→3, 40401→4, 40402→5,
                // 41301→6, 41001→7, 40601→8, 41501→9, 40901→10. Group 405 items 40601 and 41501
                // come after the group 402 block and before the group 409 block.
                _dataItem.Position = i++;

                // The assign switch has cases for 407, 408, 409, 411 and 412. Items in groups 402
                // and 405 reach default and keep their ShortName. For example, 41001 "Fixed
                // Routes" and 41501 "Diagnostics" stay unchanged.
                switch (_dataItem.ReportFragmentGroupID)
                {
                    // An item in group 407 gets " - Assign Approach Display" added. For example,
                    // an item with ShortName "Level of Service" would become "Level of Service -
                    // Assign Approach Display".
                    case 407:
                        _dataItem.Name = string.Format("{0} - Assign Approach Display", _dataItem.ShortName);
                        break;
                    // An item in group 408 gets " - Assign Lane Display" added. For example, an
                    // item with ShortName "Stop Rate" would become "Stop Rate - Assign Lane
                    // Display".
                    case 408:
                        _dataItem.Name = string.Format("{0} - Assign Lane Display", _dataItem.ShortName);
                        break;
                    // Items in group 409 get " - Assign Movement Display" added. For example,
                    // 40901 "Delay (Control)" becomes "Delay (Control) - Assign Movement Display".
                    // The suffix is written out here, so its wording is set independently of the
                    // Name given to group 409 in the group list.
                    case 409:
                        _dataItem.Name = string.Format("{0} - Assign Movement Display", _dataItem.ShortName);
                        break;
                    // Items in group 411 get " - Assign O-D Paths" added. For example, 41101
                    // "Total Trips" becomes "Total Trips - Assign O-D Paths". Groups 411 and 412
                    // share several ShortNames, such as "Degree of Saturation" on 41104 and 41204,
                    // so the suffix is what separates them.
                    case 411:
                        _dataItem.Name = string.Format("{0} - Assign O-D Paths", _dataItem.ShortName);
                        break;
                    // Items in group 412 get " - Assign Fixed Routes" added. For example, 41204
                    // "Degree of Saturation" becomes "Degree of Saturation - Assign Fixed Routes",
                    // and 41220 "Total Trips (%)" becomes "Total Trips (%) - Assign Fixed Routes".
                    // Their group 411 counterparts 41104 and 41120 end in " - Assign O-D Paths".
                    case 412:
                        _dataItem.Name = string.Format("{0} - Assign Fixed Routes", _dataItem.ShortName);
                        break;
                    // Any assign item whose group has no case keeps ShortName as Name. That covers
                    // the group 402 layout, desire-line, trip and fixed-route entries, and the
                    // group 405 entries. For example, 40601 "Trip Performance" stays "Trip
                    // Performance".
                    default: _dataItem.Name = _dataItem.ShortName;
                        break;
                }
            }
        }
    }
}
