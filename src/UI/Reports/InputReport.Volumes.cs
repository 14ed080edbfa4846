/*
 * Fills the input report's volumes table. It rebuilds the two header rows and the body row group
 * from the site's sorted legs, and sets the time-unit, peak-period and data-method texts shown
 * with the table. Each approach leg gets a full-width heading row, a total-volume row and one row
 * per included movement class, with one value cell per exit leg in the header's leg order. Values
 * come from the site's movements unless a volume dataset (SiteVolumeBin) is set. In that case the
 * dataset's figures and data method are used, and entries the dataset lacks show as 0.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

//additional libraries
using Newtonsoft.Json;
using Serilog;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using PointCollection = System.Windows.Media.PointCollection;

namespace AlroVex.SI.UI.Reports
{
public partial class InputReport: BaseSiteFlowDocument
{
        /// <summary>
        /// Rebuilds from scratch on each call: body rows and header cells are cleared first, so a
        /// repeat call does not stack rows. Each named element is found with FindName and cast with
        /// as, so it must exist in the document with the expected type.
        /// </summary>
        private void populateVolumesTable()
        {
            TableRowGroup rowGroup = FindName("rowGroupVolumes") as TableRowGroup;

            int columnsCount;

            rowGroup.Rows.Clear();
            // The table's declared column count sets how far each leg heading cell spans; it comes
            // from the markup, not from the number of legs.
            columnsCount = (FindName("tableVolumes") as Table).Columns.Count;

            var namesRow = FindName("RowVolumesHeaderLeg") as TableRow;
            var unitsRow = FindName("RowVolumesHeaderLegUnit") as TableRow;
            namesRow.Cells.Clear();
            unitsRow.Cells.Clear();
            // The first header cell is a blank above the row-label column. With four legs, each
            // header row therefore holds five cells: one label column plus one per leg.
            namesRow.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            unitsRow.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            var volData_runVolumesUnitTime = FindName("runVolumesUnitTime") as Run;
            // These three texts are first set from the site, then overwritten below when a volume
            // dataset exists, so the dataset's settings are the ones shown.
            volData_runVolumesUnitTime.Text = Site.Unittimeforvolumes + " " + Site.GetNumericDataItemsUnitsString("numericdataitem_unit_time_for_volumes");

            var volData_runVolumesPeakFlowPeriod = FindName("runVolumesPeakFlowPeriod") as Run;
            volData_runVolumesPeakFlowPeriod.Text = Site.Peakflowperiod + " " + Site.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_period"); ;

            var volData_runVolumesDataMethod = FindName("runVolumesDataMethod") as Run;
            // The data method's integer value forms the resource key suffix. TryFindResource gives
            // null for a missing key, and the as cast gives null for a non-string resource.
            volData_runVolumesDataMethod.Text = TryFindResource(@"dialogtextSettingsVolDataMethodForDisplays_" + (int)Site.Volume_data_method) as string;
            if (SiteVolumeBin is not null)
            {
                (FindName("runVolumesUnitTime") as Run).Text = SiteVolumeBin.UnitTimeForVolumes + " " + Site.GetNumericDataItemsUnitsString("numericdataitem_unit_time_for_volumes");
                (FindName("runVolumesPeakFlowPeriod") as Run).Text = SiteVolumeBin.PeakFlowPeriod + " " + Site.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_period");
                (FindName("runVolumesDataMethod") as Run).Text = TryFindResource(@"dialogtextSettingsVolDataMethodForDisplays_" + (int)SiteVolumeBin.VolumeDataMethod) as string;
            }

            foreach (var leg in Site.SortedLegs)
            {
                // Header columns follow Site.SortedLegs. The body loops below walk the same
                // sequence as exit legs, so each value lands under its leg's name.
                namesRow.Cells.Add(createValueCell(leg.OrientationName, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                unitsRow.Cells.Add(createValueCell("veh", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            }

            foreach (var leg in Site.SortedLegs)
            {
                TableRow legRow = new TableRow();
                // Heading row naming the approach leg, as one cell spanning every column.
                TableCell legCell = new TableCell(createLegFromOrientNameTable(leg));
                legCell.ColumnSpan = columnsCount;
                legCell.Style = TryFindResource(@"outputReportStyleTableCellLeg") as Style;
                legRow.Cells.Add(legCell);
                rowGroup.Rows.Add(legRow);

                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(TryFindResource(@"dialogtextVolumesTotalVolume") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // The dataset's entry for this approach is matched by orientation. It stays null
                // when there is no dataset or the dataset has no such leg, and that null flows
                // into the per-movement lookups.
                var sitevolbin = SiteVolumeBin;
                var sviovleg = sitevolbin is null ? null : sitevolbin.SortedVolumeLegs.FirstOrDefault(a => a.Orientation == leg.Orientation);

                foreach (var exitLeg in Site.SortedLegs)
                {
                    // written records whether any movement of this approach goes to the current
                    // exit leg. If none does, the not-applicable text fills the cell, so the row
                    // keeps one cell per exit leg.
                    bool written = false;
                    foreach (var mov in leg.SortedExistingMovVehODs)
                    {
                        var sviod = sviovleg is null ? null : sviovleg.SortedVisibleVolVehODs.FirstOrDefault(a => a.Destination == mov.Destination);
                        if (mov.Destination != exitLeg.Orientation)
                        {
                            continue;
                        }
                        written = true;
                        // Without a dataset, the site movement's value for the site's data method
                        // is shown. With a dataset, a movement the dataset lacks shows as 0, and
                        // otherwise the dataset's value for its own method is used. F1 rounds to
                        // one decimal with the current culture's separator; for example, 12.345
                        // prints as 12.3.
                        if (SiteVolumeBin is null)
                        {
                            if (Site.Volume_data_method == enumSIVolumeDataMethods.Volume)
                            {
                                row.Cells.Add(createValueCell((mov.VolumeTotalForSeparate).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else if (Site.Volume_data_method == enumSIVolumeDataMethods.Percentage)
                            {
                                row.Cells.Add(createValueCell((mov.VolumeTotalForPercentage).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                row.Cells.Add(createValueCell((mov.VolumeTotalForTotalVeh).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else if (sviod is null)
                        {
                            row.Cells.Add(createValueCell("0", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else if (SiteVolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.Volume)
                        {
                            row.Cells.Add(createValueCell((sviod.VolumeTotalForSeparate).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else if (SiteVolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.Percentage)
                        {
                            row.Cells.Add(createValueCell((sviod.VolumeTotalForPercentage).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell((sviod.VolumeTotalForTotalVeh).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    if (!written)
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }
                }
                // The total row follows the leg heading, so each approach reads heading, total,
                // then one row per class.
                rowGroup.Rows.Add(row);

                //creating the Multiple Movement Class approach tables here
                foreach (var mc in Site.IncludedMovementClasses)
                {
                    row = new TableRow();
                    // The unit suffix in the label follows the data method the figures below are
                    // given by: the volume dataset's when there is one, else the site's.
                    if ((SiteVolumeBin?.VolumeDataMethod ?? Site.Volume_data_method) == enumSIVolumeDataMethods.Percentage)
                    {
                        row.Cells.Add(createValueCell(mc.Display_id_ForDisplay + " (%)", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(mc.Display_id_ForDisplay + " (veh)", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    foreach (var exitLeg in Site.SortedLegs)
                    {
                        bool written = false;
                        foreach (var mov in leg.SortedExistingMovVehODs)
                        {
                            var sviod = sviovleg is null ? null : sviovleg.SortedVisibleVolVehODs.FirstOrDefault(a => a.Destination == mov.Destination);
                            // Class entries are filtered by class and by the exit leg's
                            // orientation. This takes the place of the destination test used in
                            // the total row.
                            foreach (var mov_mc in mov.CurrentVersionMovementVehicleODMCs.Where(a => a.Movement_class == mc && a.MovVehOD.Destination == exitLeg.Orientation))
                            {
                                // The class entry is matched by its class number among the
                                // dataset's entries of this movement.
                                var sviodmc = sviod is null ? null : sviod.CurrentVersionVolumeMovVehODMCs.FirstOrDefault(a => a.MCClass == mov_mc.MC_class);
                                // A cell is added for every matching class entry; written only
                                // flags that at least one was found.
                                written = true;
                                if (SiteVolumeBin is null)
                                {
                                    if (Site.Volume_data_method == enumSIVolumeDataMethods.Volume)
                                    {
                                        row.Cells.Add(createValueCell((mov_mc.VolumeForSeparate).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    }
                                    else if (Site.Volume_data_method == enumSIVolumeDataMethods.Percentage)
                                    {
                                        // Class percentages use three decimals, so 0.25 prints as
                                        // 0.250, while class volumes and all totals use one.
                                        row.Cells.Add(createValueCell((mov_mc.VolumeForPercentage).ToString("F3"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        row.Cells.Add(createValueCell((mov_mc.VolumeForTotalVeh).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    }
                                }
                                else if (sviodmc is null)
                                {
                                    // As in the total row, when a dataset has no entry for this
                                    // class the cell shows 0 rather than falling back to the
                                    // site's value.
                                    row.Cells.Add(createValueCell("0", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                                else if (SiteVolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.Volume)
                                {
                                    row.Cells.Add(createValueCell((sviodmc.VolumeForSeparate).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                                else if (SiteVolumeBin.VolumeDataMethod == enumSIVolumeDataMethods.Percentage)
                                {
                                    row.Cells.Add(createValueCell((sviodmc.VolumeForPercentage).ToString("F3"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    row.Cells.Add(createValueCell((sviodmc.VolumeForTotalVeh).ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                            }
                        }
                        // Exit legs with no entry for this class get the not-applicable text,
                        // which keeps the row aligned with the header columns.
                        if (!written)
                        {
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    rowGroup.Rows.Add(row);
                }
            }

            // Left and right padding is applied to the whole row group once every leg heading,
            // total and class row is in place.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
