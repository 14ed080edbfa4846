/*
 * Builds the cells of a report table that compares two network inputs side by side. For each
 * requested property, both objects are read by reflection and each value is turned into display
 * text: bools become Yes/No, and other values come from a resource lookup or a format string. The
 * two sides are then judged equal or different, and cells are appended to one shared row or to two
 * separate rows. Differing values get red (old) and blue (new) text on a yellow background, while
 * equal values get plain superscript value cells. When DesiredSpeed and
 * LowerLimitOfSpeedEfficiency share a row, the second one to arrive rewrites the blank cells the
 * first one left, so the cell count of the incoming row matters.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Each entry is a property name, optionally followed by '|' and a composite format:
        /// "DesiredSpeed|{0} mph" reads DesiredSpeed and formats it with "{0} mph", while a bare
        /// name uses "{0}". Passing the same row twice puts both sides in one row; distinct rows
        /// take old in tablerow1 and new in tablerow2. The method returns true once any processed
        /// property differs.
        /// </summary>
        private bool CreateNetworkDataRowWithProperties(object firstObject, object secondObject, TableRow tablerow1, TableRow tablerow2, params string[] propertyNameList)
        {   
            bool isDifferent = false;
          
            foreach (string propertyName in propertyNameList)
            {
                string[] s = propertyName.Split('|');

                string NetProperty = s[0];
                string format = s.Count() > 1 ? s[1] : "{0}";

                object oldValue = null;
                if (firstObject != null)
                {
                    // A null object leaves the value null, but an object lacking the property
                    // yields the literal "EmptyValue", so the two cases display differently below.
                    oldValue = firstObject.GetType().GetProperty(NetProperty) == null ? "EmptyValue" : firstObject.GetType().GetProperty(NetProperty).GetValue(firstObject, null);
                }

                object newValue = null;
                if (secondObject != null)
                {
                    newValue = secondObject.GetType().GetProperty(NetProperty) == null ? "EmptyValue" : secondObject.GetType().GetProperty(NetProperty).GetValue(secondObject, null);
                }

                // The full spec string, format suffix included, is handed over; IsEquals, the two
                // values and Formatter from it drive all later decisions.
                ValueComparer oldNewValue = new ValueComparer(propertyName, oldValue, newValue, format);

                // "&nbsp;" marks a value that is null here; the checks below compare against this
                // exact string.
                string oldNew = oldNewValue.FirstValue != null ? TryGetResource(NetProperty, oldNewValue.FirstValue, oldNewValue.Formatter) : "&nbsp;";
                string New = oldNewValue.SecondValue != null ? TryGetResource(NetProperty, oldNewValue.SecondValue, oldNewValue.Formatter) : "&nbsp;";

                if (!oldNewValue.IsEquals)
                {
                    isDifferent = true;
                }

                // A side shown as absent against a side with a real value counts as a difference
                // even when IsEquals is true, e.g. old "&nbsp;" against new "40".
                if ((oldNew == "&nbsp;" && New != "&nbsp;" && New != "EmptyValue") || (oldNew != "&nbsp;" && oldNew != "EmptyValue" && New == "&nbsp;"))
                {
                    isDifferent = true;

                    // The dash goes only on the side whose whole object is null; if both objects
                    // exist, the "&nbsp;" text stays as it is.
                    if (firstObject == null)
                    {
                        oldNew = "-";
                    }
                    else if (secondObject == null)
                    {
                        New = "-";
                    }
                }

                if (!oldNewValue.IsEquals || oldNew == "-" || New == "-")
                {
                    // A shared row holds both sides, so the cases below decide how many cells each
                    // property adds to that single row.
                    if (tablerow1 == tablerow2)
                    {
                        switch (NetProperty)
                        {
                            case "DesiredSpeed":
                                tablerow1.Cells.Add(createHighLightedCell(oldNew, TextAlignment.Left, Brushes.Red, true));
                                tablerow1.Cells.Add(createHighLightedCell("", TextAlignment.Left, Brushes.Red, true));
                                tablerow1.Cells.Add(createHighLightedCell(New, TextAlignment.Left, Brushes.Blue, true));
                                tablerow1.Cells.Add(createHighLightedCell("", TextAlignment.Left, Brushes.Blue, true));
                                break;
                            case "LowerLimitOfSpeedEfficiency":
                                // With five cells [c0, oldSpeed, blank, newSpeed, blank], the
                                // blank at index 2 is replaced by the old limit and the trailing
                                // blank is dropped before the new limit is appended, giving [c0,
                                // oldSpeed, oldLimit, newSpeed, newLimit] and keeping the count at
                                // five.
                                if (tablerow1.Cells.Count() == 5)
                                {
                                    tablerow1.Cells.RemoveAt(2);
                                    tablerow1.Cells.Insert(2, createHighLightedCell(oldNew, TextAlignment.Left, Brushes.Red, true));
                                    tablerow1.Cells.RemoveAt(4);
                                    tablerow1.Cells.Add(createHighLightedCell(New, TextAlignment.Left, Brushes.Blue, true));
                                }
                                else
                                {
                                    tablerow1.Cells.Add(createHighLightedCell(oldNew, TextAlignment.Left, Brushes.Red, true));
                                    tablerow1.Cells.Add(createHighLightedCell("", TextAlignment.Left, Brushes.Red, true));
                                    tablerow1.Cells.Add(createHighLightedCell(New, TextAlignment.Left, Brushes.Blue, true));
                                    tablerow1.Cells.Add(createHighLightedCell("", TextAlignment.Left, Brushes.Blue, true));
                                }
                                break;
                            // tablerow2 is the same row here, so these properties end up with four
                            // cells in order: old, blank, new, blank.
                            case "NetworkID":
                            case "Title":
                            case "LOSMethod":
                            case "LOSTarget":
                            case "Performance_measure":
                            case "IsPlatoonDispersionApplied":
                            case "IsLaneBlockageModelApplied":
                            case "Category_ForDisplay":
                            case "MaxIterations":
                            case "StoppingDxPercent":
                                tablerow1.Cells.Add(createHighLightedCell(oldNew, TextAlignment.Left, Brushes.Red, true));
                                tablerow1.Cells.Add(createHighLightedCell("", TextAlignment.Left, Brushes.Red, true));
                                tablerow2.Cells.Add(createHighLightedCell(New, TextAlignment.Left, Brushes.Blue, true));
                                tablerow2.Cells.Add(createHighLightedCell("", TextAlignment.Left, Brushes.Blue, true));
                                break;
                            default:
                                tablerow1.Cells.Add(createHighLightedCell(oldNew, TextAlignment.Left, Brushes.Red, true));
                                tablerow2.Cells.Add(createHighLightedCell(New, TextAlignment.Left, Brushes.Blue, true));
                                break;
                        }
                    }
                    else
                    {
                        // Only for this property do both values get a label and a seconds unit,
                        // e.g. "4" becomes "St Loss (Input): 4 sec".
                        if (NetProperty == "Opposing_ped_effect_start_loss")
                        {
                            oldNew = "St Loss (Input): " + oldNew + " sec";
                            New = "St Loss (Input): " + New + " sec";
                        }

                        tablerow1.Cells.Add(createHighLightedCell(oldNew, TextAlignment.Center, Brushes.Red, true));
                        tablerow2.Cells.Add(createHighLightedCell(New, TextAlignment.Center, Brushes.Blue, true));
                    }
                }
                else
                {
                    // When neither side has a value, both show a dash instead of "&nbsp;" or
                    // "EmptyValue" text.
                    if ((oldNew == "EmptyValue" || oldNew == "&nbsp;") && (New == "EmptyValue" || New == "&nbsp;"))
                    {
                        oldNew = "-";
                        New = "-";
                    }

                    // isDifferent accumulates across the loop, so once an earlier property in the
                    // list has differed, the speed properties skip this layout and fall through to
                    // the plain two-cell one.
                    if ((NetProperty == "DesiredSpeed" || NetProperty == "LowerLimitOfSpeedEfficiency") && !isDifferent)
                    {
                        // Returning here ends the loop, so any properties listed after this one
                        // are never processed; false matches isDifferent, which the condition
                        // above requires to be false.
                        if (tablerow1.Cells.Count() == 5)
                        {
                            tablerow1.Cells.RemoveAt(2);
                            tablerow1.Cells.Insert(2, createValueCell(oldNew, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tablerow1.Cells.RemoveAt(4);
                            tablerow1.Cells.Add(createValueCell(New, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            return false;
                        }

                        // A row holding only its first cell gets the same old, blank, new, blank
                        // layout as the highlighted case, leaving blanks for the other speed
                        // property to fill.
                        if (tablerow1.Cells.Count() == 1)
                        {
                            tablerow1.Cells.Add(createValueCell(oldNew, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tablerow1.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tablerow1.Cells.Add(createValueCell(New, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tablerow1.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            return false;
                        }
                    }

                    if (tablerow1 == tablerow2)
                    {
                        tablerow1.Cells.Add(createValueCell(oldNew, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        tablerow2.Cells.Add(createValueCell(New, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tablerow1.Cells.Add(createValueCell(oldNew, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        tablerow2.Cells.Add(createValueCell(New, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }
                }
            }

            // This is true if any property set isDifferent, either through IsEquals or through the
            // one-side-absent check.
            return isDifferent;
        }

        /// <summary>
        /// Turns a value into display text. A bool bypasses the format and resources entirely.
        /// Otherwise the resource key is the format plus "_" plus the value, and when no resource
        /// text exists the format is applied to the value.
        /// </summary>
        private string TryGetResource(string name, object value, string format)
        {
            string resourceName;
            object formatterValue;
            string findResource;

            if (value is bool)
            {
                bool ok = (bool)value;
                if(ok == true)
                    return "Yes";            
                else
                    return "No";            
            }

            // The enum is replaced by its integer, so the resource key uses the number rather than
            // the member name.
            if (value is Enum)
            {
                value = (int)value;
            }

            resourceName = format;
            formatterValue = value;

            if (value != null)
            {
                // For example, format "{0}" with an enum value of 2 gives the key "{0}_2", and
                // format "{0} mph" with 12 gives "{0} mph_12".
                resourceName = resourceName + String.Format("_{0}", value);
            }
            else
            {
                // The caller never passes null here, but if it did, the format string itself would
                // be formatted into its own placeholder.
                formatterValue = resourceName;
            }

            // The "as String" cast turns a missing lookup, or a resource that is not a string,
            // into null, which takes the fallback path.
            findResource = TryFindResource(resourceName) as String;
            if (string.IsNullOrEmpty(findResource))
            {
                // The fallback applies the format directly, e.g. "{0} mph" with 12 yields "12
                // mph".
                return String.Format(format, formatterValue);
            }

            return findResource;
        }

        /// <summary>
        /// Wraps the text in a paragraph with the given colour and alignment and no padding.
        /// Callers pass true for the flag, which paints the cell yellow.
        /// </summary>
        private TableCell createHighLightedCell(string text, TextAlignment align, Brush brush, bool highlightBackground)
        {
            var paragraph = new Paragraph(new Run(text)) { TextAlignment = align, Foreground = brush, Padding = new Thickness(0) };
            TableCell cell = new TableCell(paragraph);

            switch (highlightBackground)
            {
                case true:
                    cell.Background = Brushes.Yellow;
                    break;
                default:
                    break;
            }

            return cell;
        }

        /// <summary>
        /// Identical to createHighLightedCell except that the paragraph gets 5 units of left
        /// padding.
        /// </summary>
        private TableCell createHighLightedCellExtraPadding(string text, TextAlignment align, Brush brush, bool highlightBackground)
        {
            var paragraph = new Paragraph(new Run(text)) { TextAlignment = align, Foreground = brush, Padding = new Thickness(5, 0, 0, 0) };
            TableCell cell = new TableCell(paragraph);

            switch (highlightBackground)
            {
                case true:
                    cell.Background = Brushes.Yellow;
                    break;
                default:
                    break;
            }

            return cell;
        }
    }
}
