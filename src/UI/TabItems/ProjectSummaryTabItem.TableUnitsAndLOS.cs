/*
 * Builds the unit labels and level-of-service text for the project summary's hourly and annual
 * tables, and clears those tables from the flow document. RemoveAllTables detaches every table
 * section plus the fixed footnotes, so afterwards the document holds none of them. The two unit
 * lookups take the same table-name keys and differ only in choosing hour-based or year-based
 * resource strings. Both lookups read the shared _currentUnits and _currentCostUnits fields, so
 * those must hold the wanted units before either is called. LOStoStr turns a numeric level into a
 * localized label through the same resource lookup.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml.Linq;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for ProjectSummaryTabItem.xaml
    /// </summary>
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Remove all the sections/tables that could have been added previously.
        /// </summary>
        private void RemoveAllTables()
        {
            // Removing a section that is not currently in the document leaves the collection
            // unchanged, so this works whether all, some or none of the sections were added
            // earlier.
            document.Blocks.Remove(sectionHourlyTable_Sites);
            document.Blocks.Remove(sectionAnnualTable_Sites);
            document.Blocks.Remove(sectionHourlyTable_Networks);
            document.Blocks.Remove(sectionAnnualTable_Networks);
            document.Blocks.Remove(sectionHourlyTable_Routes);
            document.Blocks.Remove(sectionAnnualTable_Routes);
            document.Blocks.Remove(sectionHourlyTable_NetworkSites);
            document.Blocks.Remove(sectionAnnualTable_NetworkSites);
            document.Blocks.Remove(sectionFixedFootnotes);
        }

        /// <summary>
        /// Return the Unit for the 'Vehicle' parameter depending on the current units
        /// </summary>
        /// <param name="table_name"></param>
        /// <returns></returns>
        private string GetUnitForVehParameter(string table_name)
        {
            // Several keys share one unit, and only table_name_18, _12, _24 and _6 depend on
            // whether _currentUnits is US. For example, table_name_24 yields unitstring_VehMile_H
            // under US units and unitstring_VehKm_H otherwise.
            switch (table_name)
            {
                case "table_name_2":
                case "table_name_1":
                case "table_name_17": return TryFindResource("unitstring_Sec") as string;
                // The cost resource is used as a format string whose placeholder receives
                // _currentCostUnits, so the label follows the current cost unit.
                case "table_name_11": return String.Format(TryFindResource("unitstring_Dollar_H") as string, _currentCostUnits);
                case "table_name_8": return TryFindResource("unitstring_Percentage") as string;
                case "table_name_3": return TryFindResource("unitstring_Veh") as string;
                case "table_name_15":
                case "table_name_13":
                case "table_name_14":
                case "table_name_16": return TryFindResource("unitstring_Kg_H") as string;
                case "table_name_18": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string;
                case "table_name_22":
                case "table_name_25": return TryFindResource("unitstring_VehH_H") as string;
                case "table_name_12": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_Gal_H") as string : TryFindResource("unitstring_L_H") as string;
                case "table_name_10":
                case "table_name_9":
                case "table_name_19":
                case "table_name_23": return TryFindResource("unitstring_Veh_H") as string;
                case "table_name_24": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_VehMile_H") as string : TryFindResource("unitstring_VehKm_H") as string;
                case "table_name_6": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_Mph") as string : TryFindResource("unitstring_Km_H") as string;
                // Unknown keys yield an empty string rather than a resource lookup, so such a
                // table gets no unit label.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Return the Unit for the 'Vehicle' parameter depending on the current units
        /// </summary>
        /// <param name="table_name"></param>
        /// <returns></returns>
        private string GetUnitForVehParameterAnnual(string table_name)
        {
            // Same keys and branching as the hourly lookup, but each per-hour resource is swapped
            // for its per-year counterpart. Seconds, percentage, vehicles and feet or metres stay
            // the same in both lookups.
            switch (table_name)
            {
                case "table_name_2":
                case "table_name_1":
                case "table_name_17": return TryFindResource("unitstring_Sec") as string;
                case "table_name_11": return String.Format(TryFindResource("unitstring_Dollar_Y") as string, _currentCostUnits);
                case "table_name_8": return TryFindResource("unitstring_Percentage") as string;
                case "table_name_3": return TryFindResource("unitstring_Veh") as string;
                case "table_name_15":
                case "table_name_13":
                case "table_name_14":
                case "table_name_16": return TryFindResource("unitstring_Kg_Y") as string;
                case "table_name_18": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string;
                case "table_name_22":
                case "table_name_25": return TryFindResource("unitstring_VehH_Y") as string;
                case "table_name_12": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_Gal_Y") as string : TryFindResource("unitstring_L_Y") as string;
                case "table_name_10":
                case "table_name_9":
                case "table_name_19":
                case "table_name_23": return TryFindResource("unitstring_Veh_Y") as string;
                case "table_name_24": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_VehMile_Y") as string : TryFindResource("unitstring_VehKm_Y") as string;
                // Unlike the hourly lookup, which returns unitstring_Mph or unitstring_Km_H for
                // this key, this returns unitstring_Mi_Y under US units and unitstring_Km_Y
                // otherwise.
                case "table_name_6": return _currentUnits == enumSIUnits.US ? TryFindResource("unitstring_Mi_Y") as string : TryFindResource("unitstring_Km_Y") as string;
                default:
                    return "";
            }
        }

        /// <summary>
        /// return LOS as a string
        /// </summary>
        /// <param name="los"></param>
        /// <returns></returns>
        protected string LOStoStr(int los)
        {
            // The level number is embedded in the resource key, so los 3 looks up enumLOS_3. When
            // no such resource exists, TryFindResource returns null, and so does this method.
            return TryFindResource(string.Format("enumLOS_{0}", los)) as string;
        }
    }
}
