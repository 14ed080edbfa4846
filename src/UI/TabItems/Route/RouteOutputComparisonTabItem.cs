/*
 * Fills a WPF flow-document report that compares the outputs of two routes across four tables:
 * hourly, annual, hourly per person and annual per person. The cell-writing helpers each build a
 * fresh Section holding a Paragraph holding one styled Run, then append it to the Blocks of a
 * fixed TableCell, so a cell's content grows with every call and is never replaced. The hourly and
 * annual tables use cells 3/4 for route 1 value and unit, 5/6 for route 2, and 7/8 for the
 * difference and the difference relative to route 1. The per-person tables use cell 1 for a label,
 * 2 and 3 for the routes and 4 for the difference. The constructor looks up the styles and the N/A
 * text from resources once, and all helpers share them. CheckRoundingUU, Get2RouteStatuses and
 * AdjustBackgroundColourForRoutes decide which route's hourly cells to emphasise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;


using Microsoft.Extensions.Logging;

namespace AlroVex.SI.UI.TabItems.Route
    {
    /// <summary>
    /// Interaction logic for RouteOutputComparisonTabItem.xaml
    /// </summary>
    public partial class RouteOutputComparisonTabItem : TwoRouteOutputBasedTabItem
        {
        /// <summary>
        /// Style for the empty placeholder runs written into difference cells, so blank difference
        /// blocks can look different from value blocks.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        /// <summary>
        /// Style applied to every run that shows a number or a text value in a route or difference
        /// cell.
        /// </summary>
        private Style _styleBlockValue;
        /// <summary>
        /// Style applied to the runs in unit cells, and to the second placeholder run in the person
        /// difference cells.
        /// </summary>
        private Style _styleBlockUnit;
        /// <summary>
        /// N/A text from resources, used only for the difference cell (cell 7) when a whole hourly
        /// row is marked as not available.
        /// </summary>
        private string _strNA;
        /// <summary>
        /// Fixed placeholder written into both route value cells of an hourly row that has no data,
        /// so those cells read as zero rather than as N/A.
        /// </summary>
        private string strNA1;
        /// <summary>
        /// Loaded from the same resource key as _strNA, but shown with the unit style in cells 4, 6
        /// and 8 of a row without data.
        /// </summary>
        private string strNA2;

        #region Constructor and Dispose
        /// <summary>
        /// Initializes a new instance of the <see cref="RouteOutputComparisonTabItem" /> class.
        /// </summary>
        public RouteOutputComparisonTabItem() : base()
            {
            InitializeLayout();
            // The handler is detached in Dispose with a new delegate for the same method and
            // target, which removes this one because delegates compare by target and method.
            report.MouseDown += new System.Windows.Input.MouseButtonEventHandler(Document_MouseButtonDown);

            // TryFindResource returns null when the key is missing, and the `as` cast also gives
            // null when the resource has another type, so any of these fields can be null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _strNA = TryFindResource("reportValueNAText") as string;
            // Hard-coded literal rather than a resource, so it does not follow the localised N/A
            // text.
            strNA1 = "0.0";
            strNA2 = TryFindResource("reportValueNAText") as string;
            }

        public override void updateLicenceCategoryTitle()
            {
            // FindName returns object, so the cast throws if an element with that name exists but
            // is not a TextBlock.
            AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
            }

        public override void Dispose()
            {
            // Call overriden method below
            base.Dispose();
            // Removing the handler stops the report from keeping a delegate that points back at
            // this tab after it has been disposed.
            report.MouseDown -= new System.Windows.Input.MouseButtonEventHandler(Document_MouseButtonDown);
            }

        /// <summary>
        /// Moves the focus to the content when the report is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
            {
            // Any mouse button on the report moves the focus, not only the left one.
            this.FocusOnContent();
            }
        #endregion

        #region Generate Output Tables
        #region Hourly Table
        #region Top Section
        /// <summary>
        /// Adds a full text block (containing "N/A") into table cells for both routes 
        /// </summary>
        /// <param name="intCol"></param>
        private void AddNAToBothRoutesCells(int intCol)
            {
            Section block;
            Paragraph paragraph;
            Run run;

            #region Populate Route 1 columns
            // Every cell gets its own new Section, Paragraph and Run because a WPF flow element
            // can belong to only one parent collection, so a block cannot be shared between cells.
            // The intCol argument chooses the row in row group 3, not a column.
            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = strNA1,
                Style = _styleBlockValue
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            // Route 1 value cell; the matching unit cell 4 gets the resource N/A text below.
            tableHourly.RowGroups[3].Rows[intCol].Cells[3].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = strNA2,
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[4].Blocks.Add(block);
            #endregion

            #region Populate Route 2 columns
            // Route 2 repeats the same pair of cells, 5 for the value and 6 for the unit.
            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = strNA1,
                Style = _styleBlockValue
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[5].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = strNA2,
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[6].Blocks.Add(block);
            #endregion

            #region Populate Difference and Diff per Route 1 columns
            // The difference cell shows the resource N/A text with the value style, and cell 8
            // shows it again with the unit style.
            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = _strNA,
                Style = _styleBlockValue
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[7].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = strNA2,
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[8].Blocks.Add(block);
            #endregion
            }

        /// <summary>
        /// Populates the Difference and Difference per Route 1 cells
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="decimals"></param>
        private void AddDifferenceToRouteCells(int intCol, int intParam, double value1, double value2, int decimals)
            {
            // Writes two blocks into the hourly row: the signed difference in cell 7 and, in cell
            // 8, the size of the change relative to route 1 plus a localised increase or decrease
            // word. Example: value1 = 40 and value2 = 50 give "+ 10.0" and "25.0 %" followed by
            // the increase word.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run;

            double value;
            string text;

            // If either value is NaN, show NA and exit.
            if (double.IsNaN(value1) || double.IsNaN(value2))
                {
                // A NaN on either side makes the difference meaningless. Cell 7 gets the literal
                // "N/A" and cell 8 gets an empty run, and the early return skips the percentage.
                text = "N/A";
                run = new Run()
                    {
                    Text = text,
                    Style = _styleBlockValue
                    };
                paragraph.Inlines.Add(run);
                block.Blocks.Add(paragraph);
                tableHourly.RowGroups[3].Rows[intCol].Cells[7].Blocks.Add(block);

                // A second Section and Paragraph are built because the first ones now belong to
                // cell 7.
                block = new Section();
                paragraph = new Paragraph();

                text = "";
                run = new Run()
                    {
                    Text = text,
                    Style = _styleBlockValue
                    };
                paragraph.Inlines.Add(run);
                block.Blocks.Add(paragraph);
                tableHourly.RowGroups[3].Rows[intCol].Cells[8].Blocks.Add(block);
                return;
                }

            // The sign follows route 2 minus route 1, so a positive value means route 2 is higher.
            value = value2 - value1;
            // This three-section custom format uses the first section for positives, the second
            // for negatives and the third for zero. For example, 10 gives "+ 10.0", -2.35 gives "-
            // 2.4" and 0 gives "0.0", with a space after the sign.
            text = value.ToString("+ 0.0;- 0.0;0.0");
            run = new Run()
                {
                Text = text,
                Style = _styleBlockValue
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[7].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();

            double rVal;
            // if the value for Route1 is zero, don't divide by it
            if (value1 == 0 && value == 0)
                {
                // This branch is taken only when both values are zero. Its "0" text is replaced by
                // a single space further down, because value is zero.
                rVal = 0;
                text = "0";
                }
            else
                {
                // When value1 is 0 and value is not, the double division gives positive or
                // negative Infinity rather than an exception. The Math.Abs(rVal) check below turns
                // that into " > 999%". Example: value1 = 10 and value2 = -5 give value = -15 and
                // rVal = -150.
                rVal = value / value1 * 100;
                if (Math.Abs(rVal) >= 1000)
                    {
                    text = " > 999%";
                    }
                else
                    {
                    // The absolute value is shown because the appended keyword carries the
                    // direction. Example: rVal = -150 becomes "150.0 %" followed by the decrease
                    // word.
                    text = Math.Abs(rVal).ToString("0.0") + " %";
                    }
                }

            // The direction keyword comes from the sign of the raw difference, not from the
            // percentage.
            if (value > 0)
                {
                // The numeric second argument is passed through to the localisation helper as it
                // stands.
                text += " "+ MIMEVIALocalise.LocaliseStringResourceFormat(base.TryFindResource("IncreaseKeyWord"), 85)+" ";
                }
            else if (value < 0)
                {
                text += " " + MIMEVIALocalise.LocaliseStringResourceFormat(base.TryFindResource("DecreaseKeyWord"), 110) + " ";
                }
            else
                text = " ";

            run = new Run()
                {
                Text = text,
                Style = _styleBlockValue
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[8].Blocks.Add(block);

            return;
            }


        /// <summary>
        /// Appends output data into two Route networks' output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        private void AddTextStringToTwoRoutesCells(int intCol, int intParam, double indicativeCapacity, string text1, string text2)
            {
            // Forwards its arguments unchanged; the text pair ends up in the route 1 and route 2
            // value cells of row intCol.
            AddValueUnitAndDifferenceToTwoRoutesCells(intCol, intParam, indicativeCapacity, text1, text2);
            }


        /// <summary>
        /// Appends output data into Route 1 and 2 output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="text"></param>
        private void AddValueUnitAndDifferenceToTwoRoutesCells(int intCol, int intParam, double indicativeCapacity, string text1, string text2)
            {
            // Route 1 is written first, then route 2, then the blank difference cells, so cells 3
            // to 8 of the row each get one new block.
            AddValueAndUnitToOneRoutesCell(intCol, intParam, indicativeCapacity, text1, true);
            AddValueAndUnitToOneRoutesCell(intCol, intParam, indicativeCapacity, text2, false);
            AddDifferenceToRouteCells(intCol, intParam, text1, text2);
            }


        /// <summary>
        /// Common function for populating Route1 and Route2 columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="text"></param>
        private void AddValueAndUnitToOneRoutesCell(int intCol, int intParam, double indicativeCapacity, string text, bool isRoute1)
            {
            // isRoute1 selects cells 3 and 4 or cells 5 and 6. The text goes into the value cell,
            // and the unit cell gets an empty run so both columns of the pair hold a block.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = text,
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            if (isRoute1)
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[3].Blocks.Add(block);
                }
            else
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[5].Blocks.Add(block);
                }

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "",
                Style = _styleBlockUnit
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);

            if (isRoute1)
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[4].Blocks.Add(block);
                }
            else
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[6].Blocks.Add(block);
                }
            }


        /// <summary>
        /// Populates the Difference and Difference per Route 1 cells
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        private void AddDifferenceToRouteCells(int intCol, int intParam, string text1, string text2)
            {
            // Text rows have no numeric difference, so cells 7 and 8 each get an empty run with
            // the header style, keeping the row's block structure the same as numeric rows.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = "",
                Style = _styleOutputReportParagraphHeader
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[7].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "",
                Style = _styleOutputReportParagraphHeader
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[8].Blocks.Add(block);
            }

        /// <summary>
        /// Adds a text string (comparing the two networks) into both route cells for a row
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="text"></param>
        private void AddTextStringToBothRoutesCells(int intCol, string text1, string text2)
            {
            // Each call below also writes blank blocks into cells 7 and 8, so after both calls
            // each of those cells holds two empty blocks.
            AddTextStringToOneRouteCell(intCol, text1, true);
            AddTextStringToOneRouteCell(intCol, text2, false);
            }


        /// <summary>
        /// Common function to populate either route column
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="text"></param>
        private void AddTextStringToOneRouteCell(int intCol, string text, bool isRoute1)
            {
            // Does the same as AddValueAndUnitToOneRoutesCell, then also appends the empty
            // header-styled difference blocks to cells 7 and 8 of the same row.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = text,
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            if (isRoute1)
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[3].Blocks.Add(block);
                }
            else
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[5].Blocks.Add(block);
                }

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "",
                Style = _styleBlockUnit
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);

            if (isRoute1)
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[4].Blocks.Add(block);
                }
            else
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[6].Blocks.Add(block);
                }

            // Difference cells
            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "",
                Style = _styleOutputReportParagraphHeader
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[7].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "",
                Style = _styleOutputReportParagraphHeader
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourly.RowGroups[3].Rows[intCol].Cells[8].Blocks.Add(block);
            }
        #endregion

        #region Bottom Section
        private bool CheckRoundingUU(double x, double y)
            {
            // Reports whether x and y agree to one decimal place. Example: 1.24 and 1.16 both
            // round to 1.2, so the result is true.
            bool isTrue = false;

            // Check if both x and y are NaN
            if (double.IsNaN(x) && double.IsNaN(y))
                {
                return true; // Consider NaN values as equal
                }

            // Check if either x or y is NaN (but not both)
            if (double.IsNaN(x) || double.IsNaN(y))
                {
                return false;
                }

            // Check if both x and y are positive or both are negative
            if ((x > 0 && y > 0) || (x < 0 && y < 0))
                {
                // Math.Round without a MidpointRounding argument uses round-half-to-even, which
                // affects values that sit exactly on a midpoint.
                isTrue = Math.Round(x, 1) == Math.Round(y, 1); // Compare rounded values
                }
            else if (x == 0 && y == 0)
                {
                // Exact zeros on both sides count as equal without rounding.
                isTrue = true; // Both x and y are zero
                }
            else if (x == 0 || y == 0)
                {
                // When only one side is zero, the other must round to 0.0 to count as equal.
                // Example: 0 and 0.04 give true, and 0 and 0.06 (which rounds to 0.1) give false.
                // Non-zero values with opposite signs, such as 0.01 and -0.01, match no branch and
                // return false.
                isTrue = Math.Round(x, 1) == Math.Round(y, 1); // Compare rounded values
                }

            return isTrue;
            }
        #endregion

        #region Assess Differences
        /// <summary>
        /// Highlights cells under the appropriate Route column header
        /// </summary>
        /// <param name="bothRouteStatus"></param>
        /// <param name="RouteArmWithLargerValue"></param>
        private void AdjustBackgroundColourForRoutes(IList<int> bothRouteStatus, int RouteArmWithLargerValue)
            {
            // The list is zero-based but row 0 of the row group is skipped: entry i applies to row
            // i + 1.
            for (int intCol = 1; intCol <= bothRouteStatus.Count; intCol++)
                {
                // Only entries equal to the given code are styled, so a caller needs one call per
                // route code to emphasise both routes.
                if (bothRouteStatus[intCol - 1] == RouteArmWithLargerValue)
                    {
                    switch (RouteArmWithLargerValue)
                        {
                        // -1 is the code Get2RouteStatuses returns when no route stands out, so
                        // those rows stay unchanged.
                        case -1: // no significant difference
                            break;
                        case 1: // Route 1 is larger
                            // Both cells of the pair take their font weight from
                            // columnRoute1Vehicles, in both cases, and only the value cell is
                            // turned red.
                            tableHourly.RowGroups[3].Rows[intCol].Cells[3].FontWeight = columnRoute1Vehicles.FontWeight;
                            tableHourly.RowGroups[3].Rows[intCol].Cells[4].FontWeight = columnRoute1Vehicles.FontWeight;
                            tableHourly.RowGroups[3].Rows[intCol].Cells[3].Foreground = System.Windows.Media.Brushes.Red;
                            break;
                        case 2: // Route 2 is larger
                            tableHourly.RowGroups[3].Rows[intCol].Cells[5].FontWeight = columnRoute1Vehicles.FontWeight;
                            tableHourly.RowGroups[3].Rows[intCol].Cells[6].FontWeight = columnRoute1Vehicles.FontWeight;
                            tableHourly.RowGroups[3].Rows[intCol].Cells[5].Foreground = System.Windows.Media.Brushes.Red;
                            break;
                        default: // The two routes are equal
                            break;
                        }
                    }
                }
            }

        /// <summary>
        /// Returns which Route's values are larger/smaller
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="isHigherVules"></param>
        /// <returns></returns>
        private int Get2RouteStatuses(double x, double y, bool isHigherVules)
            {
            // Check if either x or y is NaN
            if (double.IsNaN(x) || double.IsNaN(y))
                {
                // The method returns only -1, 1 or 2. Every path below overwrites the initial 0 of
                // rValue.
                return -1;
                }

            // Determine which value to evaluate based on the 'isHigherVules' flag
            double valueToEvaluate = isHigherVules ? Math.Max(x, y) : Math.Min(x, y);

            // Check if both values are above (higher) or below (lower) the limits with a reference or reference value
            bool areBothEvaluatedValuesOutsideRange = !isHigherVules ? (valueToEvaluate >= 1 || valueToEvaluate < -1) : ((valueToEvaluate >= 1 && (x > 1 && y > 1)) || valueToEvaluate < -1);

            // Check if either x or y is above (higher) or below (lower) the limits
            bool isOneValueOutsideRange = !isHigherVules ? (x >= 1 || x < -1 || y >= 1 || y < -1) : (x >= 1 || x < -1 || y >= 1 || y < -1);

            // Determine the values to compare based on the 'isHigherVules' flag
            int rValue = 0;
            // isHigherVules picks the larger (max) or smaller (min) of the two values to test
            // against the band [-1, 1). In the higher case, the "both outside" test also requires
            // x and y to be above 1 unless the maximum is below -1. A pair with both values inside
            // the band, such as 0.5 and 0.7, never reaches the comparisons and yields -1.
            if (isOneValueOutsideRange)
                {
                // Exactly equal values are never marked, even when both lie outside the band.
                if (x == y)
                    {
                    rValue = -1; // Values are equal
                    }
                else
                    {
                    if (areBothEvaluatedValuesOutsideRange)
                        {
                        int xInt;
                        int yInt;

                        // The casts truncate toward zero, so 3.9 becomes 3 and -1.7 becomes -1. In
                        // the higher case, values with the same whole-number part count as equal.
                        xInt = (int)x;
                        yInt = (int)y;

                        // Example with isHigherVules: x = 3.5 and y = 3.2 both truncate to 3, so
                        // the result is -1.
                        if (isHigherVules && (xInt == yInt))
                            {
                            rValue = -1; // values are equal
                            }
                        else if (isHigherVules && (x > 1 && xInt != yInt))
                            {
                            // Example with isHigherVules: x = 3.5 and y = 2.2 give 3 and 2, which
                            // differ, so the larger x gives 1.
                            rValue = x > y ? 1 : 2; // Compare x and y
                            }
                        else if (isHigherVules && (y > 1 && xInt != yInt))
                            {
                            rValue = x > y ? 1 : 2; // Compare x and y
                            }
                        else if (!isHigherVules && (x > 1 && xInt != yInt))
                            {
                            // Example without isHigherVules: x = 2.5 and y = 1.5 have a minimum of
                            // 1.5, which is at least 1. The truncated parts 2 and 1 differ and x
                            // is larger, so the result is 1.
                            rValue = x < y ? 2 : 1; // Compare x and y
                            }
                        else if (!isHigherVules && (y < -1 && xInt != yInt))
                            {
                            rValue = y < x ? 2 : 1; // Compare x and y
                            }
                        else
                            {
                            // The fallback also returns the route with the larger value in both
                            // modes; the two conditions are written differently but give the same
                            // choice.
                            rValue =  isHigherVules ? ( x > y ? 1 : 2 ) : ( y > x ? 2 : 1 ) ; // Compare x and y
                            }
                        }
                    else
                        {
                        // When the chosen extreme is not outside the band, the larger value wins
                        // directly. Example without isHigherVules: x = 0.5 and y = 3 give 2.
                        rValue = x > y ? 1 : 2; // Compare x and y
                        }
                    }
                }
            else
                {
                // Both values lie inside [-1, 1), so the difference is treated as not significant.
                rValue = -1;
                }

            // Return the result
            return rValue;
            }

        #endregion
        #endregion


        #region Annual Table
        /// <summary>
        /// Checks if a value is within range
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        bool CheckhighlighBgColourUU(double value1, double value2)
            {
            // Returns true only when the whole-number parts differ and the value rounded to one
            // decimal differs from the absolute rounded second value. Example: 2.3 and 3.1 give
            // true, while 2.3 and 2.9 share the whole part 2 and give false.
            if ((((int)value1) != (int)value2) && Math.Round(value1, 1) != Math.Abs(Math.Round(value2, 1)))
                {
                return true;
                }
            else
                {
                return false;
                }

            }

        /// <summary>
        /// Computes difference BetwwenTotal and Number of Hours per Year
        /// </summary>
        /// <param name="indicativeCapacity"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddDifferenceBetweenRowTotalAndHoursPerYearForTwoRoutesCells(double value1Route1, double value1Route2, double value2Route1, double value2Route2, double indicativeCapacity, int decimals, double hoursPerYear, string unit, string units, bool colourWarning)
            {
            // Each route value is multiplied by hoursPerYear before display. Example: 1.5 per hour
            // with 8760 hours gives 13140, which shows as "13,140" with 0 decimals in an English
            // culture. The first pair fills cells 3/4, the second pair fills 5/6, and cells 7/8
            // get blank blocks.
            AddValueAndUnitToOneRouteAnnualCell(value1Route1, value1Route2, 3, hoursPerYear, indicativeCapacity, decimals, unit, units, false);
            AddValueAndUnitToOneRouteAnnualCell(value2Route1, value2Route2, 5, hoursPerYear, indicativeCapacity, decimals, unit, units, false);
            AddBlocktoDifference(value1Route1, value1Route2, 7, decimals);
            }

        /// <summary>
        /// Appends output data into two Route networks' output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        /// <param name="decimals"></param>
        private void AddValueAndUnitToTowRoutesAnnualCells(int intCol, double value1Route1, double value1Route2, double value2Route1, double value2Route2, double indicativeCapacity, string unit, string units, int decimals, bool colourWarning)
            {
            // Passing 1 as the multiplier shows the values as given, with the same cell layout as
            // the hours-per-year variant.
            AddValueAndUnitToOneRouteAnnualCell(value1Route1, value1Route2, 3, 1, indicativeCapacity, decimals, unit, units, false);
            AddValueAndUnitToOneRouteAnnualCell(value2Route1, value2Route2, 5, 1, indicativeCapacity, decimals, unit, units, false);
            AddBlocktoDifference(value1Route1, value1Route2, 7, decimals);
            }

        /// <summary>
        /// Appends output data into network's output columns (cells 3-6)
        /// </summary>
        /// <param name="cellColumn"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddValueAndUnitToOneRouteAnnualCell(double value1Route1, double value1Route2, int cellColumn, double multiplyingValue, double indicativeCapacity, int decimals, string unit, string units, bool alreadyMultiplied)
            {

            // alreadyMultiplied lets a caller pass a scaled value through unchanged; otherwise the
            // value is scaled by multiplyingValue.
            double displayedValue1 = alreadyMultiplied == true ? value1Route1 : value1Route1 * multiplyingValue;
            double displayedValue2 = alreadyMultiplied == true ? value1Route2 : value1Route2 * multiplyingValue;

            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            // The "N" format with the decimals count uses the current culture's group and decimal
            // separators, so decimals = 2 turns 1234.5 into "1,234.50" in an English culture.
            Run run1 = new Run()
                {
                Text = displayedValue1.ToString("N" + decimals.ToString()),
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run1);
            block.Blocks.Add(paragraph);
            // Annual output always goes to row 3 of row group 3; only the column varies.
            tableAnnual.RowGroups[3].Rows[3].Cells[cellColumn].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            Run run12 = new Run()
                {
                Text = displayedValue2.ToString("N" + decimals.ToString()),
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run12);
            block.Blocks.Add(paragraph);
            // The second route value goes into the next cell, which also receives the unit block
            // below it.
            tableAnnual.RowGroups[3].Rows[3].Cells[cellColumn + 1].Blocks.Add(block);


            // A null units is turned into an empty string so the concatenation below adds neither
            // "null" nor a trailing space.
            if (units == null)
                units = "";

            block = new Section();
            paragraph = new Paragraph();
            // Example: unit "veh" with units "/h" gives "veh /h", and with empty units gives just
            // "veh".
            run1 = new Run()
                {
                Text = unit + (units == "" ? "" : " ") + units,
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run1);
            block.Blocks.Add(paragraph);

            // The unit is stacked under the second value in the same cell, not placed in a column
            // of its own.
            tableAnnual.RowGroups[3].Rows[3].Cells[cellColumn + 1].Blocks.Add(block);
            }


        /// <summary>
        /// Appends output data into two Route networks' output columns
        /// </summary>
        /// <param name="indicativeCapacity"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        /// <param name="decimals"></param>
        private void AddDifferenceBetweenRowTotalAndHoursPerYearCells(double value1Annual1, double value1Annual2, double indicativeCapacity, int decimals, double hoursPerYear, string unit, string units, bool colourWarning)
            {
            // Uses cells 7 and 8 for the pair scaled by hoursPerYear, in the same value, value and
            // unit layout as the route columns.
            AddValueAndUnitToOneRouteAnnualCell(value1Annual1, value1Annual2, 7, hoursPerYear, indicativeCapacity, decimals, unit, units, false);
            }

        /// <summary>
        /// Appends output data into two Route networks' output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        private void AddTextStringToTwoRoutesAnnualCells(int intCol, double indicativeCapacity, string text1, string text2)
            {
            // The same text pair is written into both the 3/4 and the 5/6 cell pairs.
            AddTextStringToOneRowCells(intCol, text1, text2, 3, 1);
            AddTextStringToOneRowCells(intCol, text1, text2, 5, 1);
            // NaN and 0 are passed only to fill the arguments; the difference cells receive blank
            // header-styled blocks.
            AddBlocktoDifference(double.NaN, double.NaN, 7, 0);
            }


        /// <summary>
        /// Appends output data into two Route networks' output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        private void AddTextStringToOneAnnualCell(int intCol, double indicativeCapacity, string text1, string text2)
            {
            // Puts the text pair into cells 7 and 8, using the same layout as the route columns.
            AddTextStringToOneRowCells(intCol, text1, text2, 7, 1);
            }


        /// <summary>
        /// Appends output data into network's output columns (cells 3-6)
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="text1"></param>
        /// <param name="text2"></param>
        /// <param name="cellColumn"></param>
        /// <param name="multiplyingValue"></param>
        private void AddTextStringToOneRowCells(int intCol, string text1, string text2, int cellColumn, double multiplyingValue)
            {
            // Writes text1 into cellColumn, then text2 into cellColumn + 1, followed by an empty
            // unit-styled run in that same cell, so the second cell holds two blocks.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = text1,
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableAnnual.RowGroups[3].Rows[3].Cells[cellColumn].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            Run run1 = new Run()
                {
                Text = text2,
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run1);
            block.Blocks.Add(paragraph);
            tableAnnual.RowGroups[3].Rows[3].Cells[cellColumn + 1].Blocks.Add(block);


            block = new Section();
            paragraph = new Paragraph();
            Run run2 = new Run()
                {
                Text = "",
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run2);
            block.Blocks.Add(paragraph);

            tableAnnual.RowGroups[3].Rows[3].Cells[cellColumn + 1].Blocks.Add(block);
            }

        /// <summary>
        /// Adds difference value to diff columns
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="cellcolumn"></param>
        /// <param name="decimals"></param>
        private void AddBlocktoDifference(double value1, double value2, int cellcolumn, int decimals)
            {
            // Appends an empty header-styled block to cellcolumn and to cellcolumn + 1 in annual
            // row 3, keeping difference columns filled when no difference is shown.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = "",
                Style = _styleOutputReportParagraphHeader
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableAnnual.RowGroups[3].Rows[3].Cells[cellcolumn].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "",
                Style = _styleOutputReportParagraphHeader
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableAnnual.RowGroups[3].Rows[3].Cells[cellcolumn + 1].Blocks.Add(block);


            }
        #endregion


        #region Hourly Person Table


        /// <summary>
        /// Add text to PersonHourly tables's cells
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="text1"></param>
        private void AddTextStringToTwoRoutesPersonCells(int intCol, string text1)
            {
            // Person label cell: the text is followed by " || " and placed in cell 1 of row intCol
            // in the hourly person table.
            int cellColumn = 1;
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = text1 + " || ",
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[cellColumn].Blocks.Add(block);
            }

        /// <summary>
        /// Add text to PersonHourly tables's cells
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        private void AddValueToTwoRoutesPersonCells(int intCol, double value1, double value2)
            {
            // value1 is formatted with "N0" and followed by " || ". Example: 1234.6 becomes "1,235
            // || " in an English culture.
            int cellColumn = 1;
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = value1.ToString("N0") + " || ",
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[cellColumn].Blocks.Add(block);
            }

        /// <summary>
        /// Appends output data into two Routes' output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddValueAndUnitToTwoRoutesPersonCells(int intCol, double value1, double value2, int decimals, string unit, string units)
            {
            // Route 1 goes in cell 2, route 2 in cell 3, and the signed difference and percentage
            // both go in cell 4.
            AddValueAndUnitToOneRoutesPersonCell(intCol, 2, value1, decimals, unit, units);
            AddValueAndUnitToOneRoutesPersonCell(intCol, 3, value2, decimals, unit, units);
            AddDifferenceBetweenRoutesCells(intCol, value1, value2, decimals);
            }

        /// <summary>
        /// Appends same output data that are identical for both Routes
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddSameValueAndUnitToTwoRoutesPersonCells(int intCol, double value, int decimals, string unit, string units)
            {
            // A value shared by both routes is written once, in cell 2, and cell 4 gets
            // non-breaking-space blocks instead of a difference.
            AddValueAndUnitToOneRoutesPersonCell(intCol, 2, value, decimals, unit, units);
            AddBlocktoDifference(intCol, 1);
            }


        /// <summary>
        /// Appends same output data that are identical for both Routes
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddSameValueAndUnitToTwoRoutesAnnualPersonCells(int intCol, double value, double multiplyingValue, int decimals, string unit, string units)
            {
            // The value is scaled before being handed to the annual person cell writer, which
            // places the value in cell 2 and the unit in cell 3.
            AddValueAndUnitTotwoAnnualRoutesCell(intCol, 2, value * multiplyingValue, decimals, unit, units);
            AddBlocktoDifference(intCol, 1);
            }
        #endregion

        #region Person Annual Table
        /// <summary>
        /// Appends output data into two Routes output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddValueAndUnitToTwoAnnualRoutesPersonCells(int intCol, double value1, double value2, int decimals, string unit, string units)
            {
            // The unit goes in the cell after the value, so cell 3 receives route 1's unit and
            // then route 2's value, and cell 4 receives route 2's unit before the difference
            // block.
            AddValueAndUnitTotwoAnnualRoutesCell(intCol, 2, value1, decimals, unit, units);
            AddValueAndUnitTotwoAnnualRoutesCell(intCol, 3, value2, decimals, unit, units);
            AddDifferenceBetweenRoutesAnnualCells(intCol, value1, value2, decimals);
            }


        /// <summary>
        /// Appends output data into two Routes output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value"></param>
        /// <param name="multiplyingValue"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddSameValueAndUnitToTwoReotuesAnnualCells(int intCol, double value, double multiplyingValue, int decimals, string unit, string units)
            {
            // The scaled value is displayed, but the difference is taken from the unscaled value
            // against itself, so a finite value always shows "0.0".
            double multipliedValue = value * multiplyingValue;
            AddValueAndUnitTotwoAnnualRoutesCell(intCol, 2, multipliedValue, decimals, unit, units);

            AddDifferenceBetweenRoutesAnnualCells(intCol, value, value, decimals);
            }
        #endregion
        #region Non-specific
        #region Hourly Table
        /// <summary>
        /// A block column to Route1 and Route2's Difference columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="cellColumn"></param>
        private void AddBlocktoDifference(int intCol, int cellColumn)
            {
            // Both non-breaking-space runs go into cell 4 of hourly person row intCol, with the
            // header style first and then the unit style. They keep the difference cell from being
            // left without a block.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = "\u00A0",
                Style = _styleOutputReportParagraphHeader
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[4].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = "\u00A0",
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[4].Blocks.Add(block);
            }

        /// <summary>
        /// Common function for populating Route1 and Route2 network columns in the Hourly and Annual tables
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="cellColumn"></param>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddValueAndUnitToOneRoutesPersonCell(int intCol, int cellColumn, double value, int decimals, string unit, string units)
            {
            // Unlike the annual person writer, the value and its unit are stacked in the same cell
            // (cellColumn).
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = value.ToString("N" + decimals.ToString()),
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[cellColumn].Blocks.Add(block);

            // A null units is normalised to an empty string so no stray space is added to the unit
            // text.
            if (units == null)
                units = "";

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = unit + (units == "" ? "" : " ") + units,
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);

            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[cellColumn].Blocks.Add(block);

            }

        /// <summary>
        /// Populates the Difference columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="decimals"></param>
        private void AddDifferenceBetweenRoutesCells(int intCol, double value1, double value2, int decimals)
            {
            Section block = new Section();
            Paragraph paragraph = new Paragraph();

            // Route 2 minus route 1, shown with the same signed three-section format as the hourly
            // table.
            double difference = value2 - value1;
           
            Run run = new Run()
                {
                Text = difference.ToString("+ 0.0;- 0.0;0.0"),
                Style = _styleBlockValue
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[4].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();

            double percentageDifference;
            string text;

            // Check if value1 is zero to avoid division by zero
            if (value1 == 0)
                {
                // With a zero base, the percentage is fixed at 0, 100 or -100 according to the
                // sign of the difference. Example: 0 to 3 shows "100.0 %" followed by the increase
                // word.
                percentageDifference = (difference == 0) ? 0.0 : (difference > 0) ? 100.0 : -100.0;
                text = percentageDifference.ToString("0.0") + " %";
                }
            else
                {
                // Example: 200 to 150 gives a difference of -50 and "-25.0 %". Here the sign is
                // kept and there is no 999 % cap, unlike the hourly table.
                percentageDifference = (difference / value1) * 100;
                text = percentageDifference.ToString("0.0") + " %";
                }

            // The keyword follows the sign of the percentage. A zero percentage replaces the text
            // with a single space.
            if(percentageDifference> 0)
                {
                text += " "+ MIMEVIALocalise.LocaliseStringResourceFormat(base.TryFindResource("IncreaseKeyWord"), 110)+" ";
                }

            else if (percentageDifference < 0)
                {
                text += " " + MIMEVIALocalise.LocaliseStringResourceFormat(base.TryFindResource("DecreaseKeyWord"), 110) + " ";
                }
            else
                text = " ";

            run = new Run()
                {
                Text = text,
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableHourlyPers.RowGroups[0].Rows[intCol].Cells[4].Blocks.Add(block);


            }
        #endregion

        #region Annual Table
        /// <summary>
        /// Appends output data into network's output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="cellColumn"></param>
        /// <param name="multipliedValue"></param>
        /// <param name="decimals"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        private void AddValueAndUnitTotwoAnnualRoutesCell(int intCol, int cellColumn, double multipliedValue, int decimals, string unit, string units)
            {

            // Writes the value into cellColumn of annual person row intCol; the unit goes into the
            // next cell.
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = multipliedValue.ToString("N" + decimals.ToString()),
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableAnnualPers.RowGroups[0].Rows[intCol].Cells[cellColumn].Blocks.Add(block);


            // Same null-to-empty normalisation as the other unit writers, so only unit is shown
            // when units is absent.
            if (units == null)
                units = "";

            block = new Section();
            paragraph = new Paragraph();
            run = new Run()
                {
                Text = unit + (units == "" ? "" : " ") + units,
                Style = _styleBlockUnit
                };
            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);

            tableAnnualPers.RowGroups[0].Rows[intCol].Cells[cellColumn + 1].Blocks.Add(block);

            }

        /// <summary>
        /// Populates the Difference columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="decimals"></param>
        private void AddDifferenceBetweenRoutesAnnualCells(int intCol, double value1, double value2, int decimals)
            {
            Section block = new Section();
            Paragraph paragraph = new Paragraph();

            // Signed difference of route 2 minus route 1, with no percentage in the annual person
            // table.
            double difference = value2 - (value1);
            Run run = new Run()
                {
                Text = difference.ToString("+ 0.0;- 0.0;0.0"),
                Style = _styleBlockValue
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            // The target is fixed at cell 4 of the first row in row group 3 of the annual person
            // table, whatever intCol is.
            tableAnnualPers.RowGroups[3].Rows[0].Cells[4].Blocks.Add(block);

            block = new Section();
            paragraph = new Paragraph();
            // A non-breaking-space unit block is placed under the difference, so the cell has the
            // same value-then-unit shape as the route cells.
            run = new Run()
                {
                Text = "\u00A0",
                Style = _styleBlockUnit
                };

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            tableAnnualPers.RowGroups[3].Rows[0].Cells[4].Blocks.Add(block);
            }
        #endregion
        #endregion
        #endregion
    }
    }
