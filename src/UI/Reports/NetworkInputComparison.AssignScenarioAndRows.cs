/**
 * This module reports the assumptions for two different objects from two different networks 
 * In most cases, these objects are of the same type, such as a signal phase or a demand stream
 * They may be peers but they need not be (e.g., they may both be demand streams)
 *
 * IMPLEMENTATION
 *      This class derives from the BaseNetwork2FlowDocument class, which is a control class 
 *  	that allows different types of reports on data objects from two different networks, such as 
 *      differences between input, output or their difference.
*/
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using System.Reflection;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        private void populateAssignScenarioTable()
        {
            // Get the RowGroup
            TableRowGroup foundRowGroup = FindName("tableAssignScenarioRowGroup") as TableRowGroup;

            // Clears the RowGroup
            foundRowGroup.Rows.Clear();

            // Only when both networks are intersections is the whole table emptied, including the
            // row group already cleared above, so the section renders with no rows; if either
            // network is another type, the rows below are built.
            if (_Network1.NetworkType == enumSINetworkTypes.Intersection && _Network2.NetworkType == enumSINetworkTypes.Intersection)
            {
                // Get the table in question
                Table existingTable = FindName("tableAssignScenarioContainer") as Table;

                // Clear every RowGroup of the Table
                foreach (TableRowGroup rowGroup in existingTable.RowGroups)
                {
                    rowGroup.Rows.Clear();
                }
                // Returning here skips the header names and all four rows.
                return;
            }

            (FindName("runAssignScenarioNetwork1") as Run).Text = _Network1.Name;
            (FindName("runAssignScenarioNetwork2") as Run).Text = _Network2.Name;

            // Main Table

            TableRow tablerow1;
            TableCell tablecell1;
            // Add table rows            
            tablerow1 = new TableRow();
            // Each row starts with a localized label cell, styled as a vertical header with the
            // header background.
            tablecell1 = createValueCell(TryFindResource("reportAssignScenarioBin") as string);
            tablecell1.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tablecell1.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tablerow1.Cells.Add(tablecell1);
            // The same row is passed as both target rows, so CreateRowWithProperties appends the
            // first network's cell and then the second network's cell to it, giving label, network
            // 1, network 2 side by side.
            CreateRowWithProperties(_Network1?.AssignScheme?.VolumeBin, _Network2?.AssignScheme?.VolumeBin,
            tablerow1, tablerow1, "DisplayName");
            foundRowGroup.Rows.Add(tablerow1);

            // Each row repeats the same pattern: a new row, a header cell from a resource key, and
            // the compared values appended.
            tablerow1 = new TableRow();
            tablecell1 = createValueCell(TryFindResource("reportAssignScenarioDetails") as string);
            tablecell1.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tablecell1.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tablerow1.Cells.Add(tablecell1);
            CreateRowWithProperties(_Network1?.AssignScheme?.SelectedSchemeDemandScenario, _Network2?.AssignScheme?.SelectedSchemeDemandScenario,
            tablerow1, tablerow1, "DisplayName");
            foundRowGroup.Rows.Add(tablerow1);

            tablerow1 = new TableRow();
            tablecell1 = createValueCell(TryFindResource("reportAssignScenarioInitialVolumes") as string);
            tablecell1.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tablecell1.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tablerow1.Cells.Add(tablecell1);
            // Reads a second property from the same demand scenario objects used in the previous
            // row.
            CreateRowWithProperties(_Network1?.AssignScheme?.SelectedSchemeDemandScenario, _Network2?.AssignScheme?.SelectedSchemeDemandScenario,
            tablerow1, tablerow1, "AddSiteVolumesAsBase");
            foundRowGroup.Rows.Add(tablerow1);

            tablerow1 = new TableRow();
            tablecell1 = createValueCell(TryFindResource("reportAssignScenarioODVolumes") as string);
            tablecell1.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tablecell1.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tablerow1.Cells.Add(tablecell1);
            // The null-conditional chain passes null for a network that lacks any link in the
            // chain, and CreateRowWithProperties decides how such a side is shown.
            CreateRowWithProperties(_Network1?.AssignScheme?.SelectedSchemeDemandScenario?.FirstSchemeVolumeSet?.VolumeSet,
            _Network2?.AssignScheme?.SelectedSchemeDemandScenario?.FirstSchemeVolumeSet?.VolumeSet, tablerow1, tablerow1, "DisplayName");
            foundRowGroup.Rows.Add(tablerow1);
        }
        /// <summary>
        /// Reads each named property from both objects by reflection, turns the values into display
        /// text and appends one cell per object per property, in the order given. A cell is red or
        /// blue highlighted when the ValueComparer reports a difference or when a side is shown as
        /// "-" because its object is null. When both row arguments are the same row, cells go into
        /// that row left-aligned. Otherwise the first object's cells go to the first row and the
        /// second's to the second, centred. Returns true if any property differed.
        /// </summary>
        private bool CreateRowWithProperties(object firstObject, object secondObject, TableRow tablerow1, TableRow tablerow2,
             params string[] propertyNameList)
        {
            // Cached Variables 
            bool differenceCaptured = false;
            string[] propertyNameListMaster = propertyNameList;
            string propertyNameListMasterSplit;
            ValueComparer myComparison;
            string propertyValue1;
            string propertyValue2;
            string[] valueCollection;

            // Add a cell for each property, value pair
            foreach (string propertyName in propertyNameListMaster)
            {
                // Each entry is "Name" or "Name|format"; for example "Speed|{0:F1}" gives the
                // property "Speed" and format "{0:F1}", while "Speed" alone falls back to "{0}".
                // Segments after the second are ignored.
                valueCollection = (propertyName.Split('|'));

                // Resolve Name and Number
                propertyNameListMasterSplit = valueCollection[0];
                string stringFormat = valueCollection.Count() > 1 ? valueCollection[1] : "{0}";

                // The value must be able to cast in object
                      
                // first data
                object firstData = null;
                // Three outcomes per side: a null object leaves the value null, an object without
                // a public property of that exact name gets the "EmptyValue" marker, and otherwise
                // the property's current value is read.
                if (firstObject != null)
                    if (firstObject.GetType().GetProperty(propertyNameListMasterSplit) != null)
                    {
                        firstData = firstObject.GetType().GetProperty(propertyNameListMasterSplit).GetValue(firstObject, null);
                        // Island_no is shifted by one before comparison and display, so a stored 0
                        // is shown and compared as 1.
                        if (propertyNameListMasterSplit == "Island_no") firstData = System.Convert.ToInt32(firstData) + 1;
                        // A queue percentile of exactly 50 is replaced by the text "50 (Average)",
                        // so it is compared as that string.
                        if ((propertyNameListMasterSplit == "Percentile_queue") && (firstData.ToString() == "50")){
                            firstData = "50 (Average)";
                        }
                    }
                    else
                    {
                        firstData = "EmptyValue";
                    }

                // second data
                object secondData = null;

                // Mirrors the first-object logic so both sides get identical treatment.
                if (secondObject != null)
                    if (secondObject.GetType().GetProperty(propertyNameListMasterSplit) != null)
                    {
                        secondData = secondObject.GetType().GetProperty(propertyNameListMasterSplit).GetValue(secondObject, null);
                        if (propertyNameListMasterSplit == "Island_no") secondData = System.Convert.ToInt32(secondData) + 1;
                        if ((propertyNameListMasterSplit == "Percentile_queue") && (secondData.ToString() == "50"))
                        {
                            secondData = "50 (Average)";
                        }
                    }
                    else
                    {
                        secondData = "EmptyValue";
                    }

                // Only compare lane no (rather than name)
                if (_compareUnderlyingModel)
                {
                    // Copying the first value over the second forces these two properties to
                    // compare equal, and the second column then shows the first network's value.
                    if (propertyNameListMasterSplit == "Laneno_ForDisplay" || propertyNameListMasterSplit == "Island_no")
                    {
                        secondData = firstData;
                    }
                }
                // The full entry, format suffix included, is handed to the comparer along with the
                // parsed format string.
                myComparison = new ValueComparer(propertyName, firstData, secondData, stringFormat);

                // A null value becomes "&nbsp;", which the checks below use as the blank marker.
                propertyValue1 = myComparison.FirstValue != null ? TryGetResource(propertyNameListMasterSplit, myComparison.FirstValue, myComparison.Formatter) : "&nbsp;";
                // Non-null values are turned into display text by TryGetResource, using the
                // property name and the comparer's formatter.
                propertyValue2 = myComparison.SecondValue != null ? TryGetResource(propertyNameListMasterSplit, myComparison.SecondValue, myComparison.Formatter) : "&nbsp;";

                // There is some different value
                if (!myComparison.IsEquals)
                {
                    // Any difference found by the comparer is reported through the return value,
                    // even if the cells end up unhighlighted for other reasons.
                    differenceCaptured = true;
                }

                // A value present on one side only
                if ((propertyValue1 == "&nbsp;" && propertyValue2 != "&nbsp;" && propertyValue2 != "EmptyValue")
                    || (propertyValue1 != "&nbsp;" && propertyValue2 == "&nbsp;" && propertyValue1 != "EmptyValue"))
                {
                    // One side is blank while the other holds a real value. A side whose object is
                    // null is shown as "-"; if the object exists but the value is null, "&nbsp;"
                    // stays. For example, a null first object against "Bin A" gives "-" and "Bin
                    // A", both highlighted.
                    differenceCaptured = true;
                    if (firstObject == null)
                        propertyValue1 = "-";
                    else if (secondObject == null)
                        propertyValue2 = "-";
                }

                // The dashes tested here are only the ones set just above; dashes for two blank
                // sides are set later and do not cause highlighting.
                if (!myComparison.IsEquals || propertyValue1 == "-" || propertyValue2 == "-")
                {
                    // This is a reference comparison: the same row object means side-by-side
                    // layout.
                    if (tablerow1 == tablerow2)
                    {
                        tablerow1.Cells.Add(createHighLightedCell(propertyValue1, TextAlignment.Left, Brushes.Red, true));
                        tablerow2.Cells.Add(createHighLightedCell(propertyValue2, TextAlignment.Left, Brushes.Blue, true));
                    }
                    else
                    {
                        // Special formation for the start loss input
                        if (propertyNameListMasterSplit.Equals("Opposing_ped_effect_start_loss"))
                        {
                            // Only in the two-row layout is the start-loss value wrapped with a
                            // label and a seconds unit, on both sides alike.
                            propertyValue1 = "St Loss (Input): " + propertyValue1 + " sec";
                            propertyValue2 = "St Loss (Input): " + propertyValue2 + " sec";
                        }
                        tablerow1.Cells.Add(createHighLightedCell(propertyValue1, TextAlignment.Center, Brushes.Red, true));
                        tablerow2.Cells.Add(createHighLightedCell(propertyValue2, TextAlignment.Center, Brushes.Blue, true));
                    }
                }
                else
                {
                    // Print out
                    if ((propertyValue1 == "EmptyValue" || propertyValue1 == "&nbsp;")
                        && (propertyValue2 == "EmptyValue" || propertyValue2 == "&nbsp;"))
                    {
                        // When both sides are blank or lack the property, both cells show "-"
                        // rather than the markers.
                        propertyValue1 = "-";
                        propertyValue2 = "-";
                    }

                    // Unhighlighted cells use the same layout rule as highlighted ones: default
                    // alignment in one row, centred across two rows.
                    if (tablerow1 == tablerow2)
                    {
                        tablerow1.Cells.Add(createValueCell(propertyValue1));
                        tablerow2.Cells.Add(createValueCell(propertyValue2));
                    }
                    else
                    {
                        tablerow1.Cells.Add(createValueCell(propertyValue1, TextAlignment.Center));
                        tablerow2.Cells.Add(createValueCell(propertyValue2, TextAlignment.Center));
                    }
                }
            }
            // The flag is true if any property in the list differed, not only the last one.
            return differenceCaptured;
        }
    }
}
