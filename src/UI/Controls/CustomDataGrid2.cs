/*
 * Pastes clipboard values, parsed into rows of strings, into a grid whose rows are DataRowView
 * items and whose cells hold zone objects. Each accepted value is a non-negative number and is
 * written into one chosen property of the zone. ExecutePaste only turns the grid type enum into
 * its integer code and calls Paste. Paste walks clipboard rows and columns from the current cell
 * and wraps each grid row in a begin/commit edit pair. It records problems as flags instead of
 * stopping at most of them. Afterwards, the flags and the type code pick localized warning
 * resources, which are joined into the returned message.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows.AssignWindows;

namespace AlroVex.SI.UI.Controls
{
    public class CustomDataGrid2 : CustomDataGrid
    {

        public CustomDataGrid2() : base()
        {

        }


        public Tuple<bool, string> ExecutePaste(enumSITripMatrixDataGridType enumSITripMatrixDataGridType, string propertyName = "Volume")
        {
            return Paste((int)enumSITripMatrixDataGridType, propertyName);
        }


        /// <summary>
        /// The value at clipboard position [i][j] goes to row ri+i and to item-array slot
        /// DisplayIndex+j. Positions shown in messages are 1-based, and a true result always
        /// carries an empty message.
        /// </summary>
        public Tuple<bool, string> Paste(int enumSITripMatrixDataGridtype = 0, string propertyName = "Volume")
        {
            var clipboardValues = ClipboardHelper.ParseClipboardData();

            int ri = Items.IndexOf(CurrentItem);
            int lastRow = Items.Count - 1;
            int currentColumnIndex = CurrentColumn.DisplayIndex;

            bool isIncorrectInputFormatFound = false;
            Tuple<int, int> incorrectFormatValueLocation = new(0, 0);
            // The size flag is raised up front when the clipboard has more rows than remain below
            // the current item. For example, with ri 3, five items and three clipboard rows,
            // 3-1+3=5 exceeds lastRow 4. Rows 3 and 4 are pasted and the third clipboard row is
            // dropped.
            bool isRowCountExceedsLimit = clipboardValues.Count - 1 + ri > lastRow;
            bool isInapplicableInputFound = false;

            var clipboardLocation = new Tuple<int, int>(0, 0);

            // This is the 1-based row and display column of the paste origin, shown in every
            // size-mismatch message.
            var gridPasteLocation = new Tuple<int, int>(ri + 1, currentColumnIndex + 1);
            string sMessage = "";

            for (int i = 0, rowIndex = ri; rowIndex <= lastRow && i < clipboardValues.Count; i++, rowIndex++)
            {
                // Rows at or past Items.Count are skipped. This matters once lastRow has been
                // raised below, because the loop bound then admits an index equal to Items.Count.
                if (rowIndex >= Items.Count)
                {
                    continue;
                }

                // Every cell of one grid row is handled inside a single edit, which is committed
                // only after the whole clipboard row has been processed.
                BeginEditCommand.Execute(null, this);

                for (int j = 0, cj = currentColumnIndex; j < clipboardValues[i].Length; j++, cj++)
                {
                    var column = Columns.GetEnumerator();

                    try
                    {
                        while (column.MoveNext())
                        {
                            var currentColumn = column.Current;

                            if (currentColumn.DisplayIndex == cj)
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        column?.Dispose();
                    }

                    // The display index cj is used directly as the index into the row's ItemArray.
                    // A clipboard row wider than the remaining slots raises the size flag for the
                    // overflowing cells instead of failing.
                    var itemArray = (Items[rowIndex] as DataRowView).Row.ItemArray;

                    if (cj >= itemArray.Length)
                    {
                        isRowCountExceedsLimit = true;
                        continue;
                    }

                    // Slots that do not hold a DataItemZone give null here, and such cells are
                    // reported as format errors further down.
                    var item = itemArray[cj] as AssignODVolumeBinTripMatrixDialog2.DataItemZone;

                    // Only codes 0 and 1 write values. Code 2 marks each reached cell as
                    // inapplicable, and any other code skips the cell without setting a flag.
                    if (enumSITripMatrixDataGridtype != 0 && enumSITripMatrixDataGridtype != 1)
                    {
                        isInapplicableInputFound |= enumSITripMatrixDataGridtype == 2;
                        continue;
                    }

                    // Disabled zones are handled by type. Code 0 treats them like cells outside
                    // the matrix and keeps going. Code 1 ends the paste at once, and rows
                    // committed before that keep their new values.
                    if (item != null && !item.IsEnabled)
                    {
                        if (enumSITripMatrixDataGridtype == 0)
                        {
                            isRowCountExceedsLimit = true;
                            continue;
                        }

                        // route
                        if (!isIncorrectInputFormatFound)
                        {
                            // Only the size message is returned when no format error has been seen
                            // yet. Otherwise the earlier format error is reported first, followed
                            // by the size message.
                            sMessage = string.Format(TryFindResource("dialogtextTripMatrixCopyPasteMismatchSizeWarningMessage") as string,
                                "(" + gridPasteLocation.Item1 + "," + gridPasteLocation.Item2 + ")");
                            return new Tuple<bool, string>(false, sMessage);
                        }

                        sMessage = string.Format(TryFindResource("dialogtextTripMatrixCopyPasteIncorrectVolumeFormatWarningMessage") as string,
                                        "(" + incorrectFormatValueLocation.Item1 + "," + incorrectFormatValueLocation.Item2 + ")")
                                    + "\n\n" + string.Format(TryFindResource("dialogtextTripMatrixCopyPasteMismatchSizeWarningMessage") as string,
                                        "(" + gridPasteLocation.Item1 + "," + gridPasteLocation.Item2 + ")");
                        return new Tuple<bool, string>(false, sMessage);
                    }

                    double localDoublingvalue = 0;

                    // Only the first bad cell's 1-based row and column are kept; later bad cells
                    // are skipped without changing the reported location.
                    if (!double.TryParse(clipboardValues[i][j], out localDoublingvalue) || item == null)
                    {
                        if (!isIncorrectInputFormatFound)
                        {
                            isIncorrectInputFormatFound = true;
                            incorrectFormatValueLocation = new Tuple<int, int>(rowIndex + 1, cj + 1);
                        }
                        continue;
                    }

                    // Negative numbers count as format errors. double.IsNegative also returns true
                    // for a negative zero.
                    if (double.IsNegative(localDoublingvalue))
                    {
                        if (!isIncorrectInputFormatFound)
                        {
                            isIncorrectInputFormatFound = true;
                            incorrectFormatValueLocation = new Tuple<int, int>(rowIndex + 1, cj + 1);
                        }
                        continue;
                    }

                    // A propertyName matching none of these three names leaves the item unchanged
                    // and raises no flag. The growth rate is narrowed to float.
                    if (propertyName == "Volume")
                    {
                        item.Volume = localDoublingvalue;
                    }
                    else if (propertyName == "RouteVolume")
                    {
                        item.RouteVolume = localDoublingvalue;
                    }
                    else if (propertyName == "RouteVolumeGrowthRate")
                    {
                        item.RouteVolumeGrowthRate = (float)localDoublingvalue;
                    }
                }

                CommitEditCommand.Execute(this, this);

                // When the last row is reached, lastRow is raised by one so the loop bound admits
                // one more index. The Items.Count check at the top of the loop skips that index.
                if (rowIndex == lastRow)
                {
                    lastRow++;
                }
            }

            // Success is returned only when no format error, size mismatch or inapplicable input came up.
            if (!isIncorrectInputFormatFound && !isRowCountExceedsLimit && !isInapplicableInputFound)
            {
                return new Tuple<bool, string>(true, "");
            }

            // For codes 0 and 1, format and size problems each yield their own message, joined by
            // a blank line when both occurred. The inapplicable flag is never set for these codes.
            if (enumSITripMatrixDataGridtype == 0 || enumSITripMatrixDataGridtype == 1)
            {
                if (isIncorrectInputFormatFound && isRowCountExceedsLimit)
                {
                    sMessage = string.Format(TryFindResource("dialogtextTripMatrixCopyPasteIncorrectVolumeFormatWarningMessage") as string,
                                    "(" + incorrectFormatValueLocation.Item1 + "," + incorrectFormatValueLocation.Item2 + ")")
                                + "\n\n" + string.Format(TryFindResource("dialogtextTripMatrixCopyPasteMismatchSizeWarningMessage") as string,
                                    "(" + gridPasteLocation.Item1 + "," + gridPasteLocation.Item2 + ")");
                }
                else if (isIncorrectInputFormatFound)
                {
                    sMessage = string.Format(TryFindResource("dialogtextTripMatrixCopyPasteIncorrectVolumeFormatWarningMessage") as string,
                                    "(" + incorrectFormatValueLocation.Item1 + "," + incorrectFormatValueLocation.Item2 + ")");
                }
                else
                {
                    sMessage = string.Format(TryFindResource("dialogtextTripMatrixCopyPasteMismatchSizeWarningMessage") as string,
                                    "(" + gridPasteLocation.Item1 + "," + gridPasteLocation.Item2 + ")");
                }

                return new Tuple<bool, string>(false, sMessage);
            }

            // Codes above 2 can only reach this point through the size flag, and they get false
            // with an empty message.
            if (enumSITripMatrixDataGridtype != 2)
            {
                return new Tuple<bool, string>(false, sMessage);
            }

            // Code 2 builds its message from fixed-route resources. It appends the inapplicable,
            // format and size parts in that order, with a blank line between them.
            if (isInapplicableInputFound)
            {
                sMessage = TryFindResource("dialogtextFixedRoutesCopyPasteInapplicableInputWarningMessage") as string;
            }

            if (isIncorrectInputFormatFound)
            {
                sMessage += (sMessage != "" ? "\n\n" : "")
                            + string.Format(TryFindResource("dialogtextFixedRoutesCopyPasteIncorrectVolumeFormatWarningMessage") as string,
                                "(" + incorrectFormatValueLocation.Item1 + "," + incorrectFormatValueLocation.Item2 + ")");
            }

            if (isRowCountExceedsLimit)
            {
                sMessage += (sMessage != "" ? "\n\n" : "")
                            + string.Format(TryFindResource("dialogtextFixedRoutesCopyPasteMismatchSizeWarningMessage") as string,
                                "(" + gridPasteLocation.Item1 + "," + gridPasteLocation.Item2 + ")");
            }

            return new Tuple<bool, string>(false, sMessage);
        }
    }
}
