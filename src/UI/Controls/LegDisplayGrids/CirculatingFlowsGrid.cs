/*
 * Fills a leg display grid with circulating flows. It has one row per movement class included at
 * the leg's site and two columns, vehicles and passenger car units. The overrides supply the row
 * and column items, then a data source for each cell and each totals column, and then the text
 * read from that source. Cells read the output record for their movement class on the output leg,
 * and totals read the output leg itself.
 */
using System.Collections;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    internal class CirculatingFlowsGrid : LegDisplayGridBase
    {
        public CirculatingFlowsGrid()
        {
            // The format "{0:0}" shows whole numbers only, so a flow of 12.6 appears as 13.
            FormatString = "{0:0}";

            // Row headers read Display_id_ForDisplay from each movement class. The column header
            // path "." refers to the column item itself, which here is a VehicleUnits value.
            RowHeaderPath = "Display_id_ForDisplay";
            ColHeaderPath = ".";
        }

        protected override ICollection GetRowDataItems()
        {
            // With no leg the grid gets no rows. Otherwise the included classes are copied into an
            // ArrayList, so later changes to the site's list do not change the rows already
            // returned.
            if (Leg == null) return new ArrayList();

            return new ArrayList(Leg.Site.IncludedMovementClasses.ToArray());
        }

        protected override ICollection GetColDataItems()
        {
            // An empty array when there is no leg, so the grid then has no columns either.
            if (Leg == null) return new VehicleUnits[0];

            return new[] { VehicleUnits.veh, VehicleUnits.pcu };
        }

        protected override object GetTotalsDataSource(object colDataItem)
        {
            // Both columns get the same output leg; GetTotalsData picks the field to show by the
            // column unit.
            return GetOutputLeg();
        }

        protected override object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            var movClass = rowDataItem as Movement_class;

            if (movClass == null) return null;

            var leg = GetOutputLeg();

            if (leg == null) return null;

            // SingleOrDefault returns null when no output record has this MC_class, which leaves
            // the cell empty. It throws if two or more records share it.
            return leg.CurrentVersionOutputLegMCs.SingleOrDefault(olmc => olmc.MC_class == movClass.MC_class);
        }

        protected override string GetTotalsData(object dataSource, object colDataItem)
        {
            var leg = dataSource as Output_leg;

            if (leg == null) return null;

            // Only VehicleUnits column items give text. For the none unit or any other value, null
            // is returned.
            switch (colDataItem)
            {
                case VehicleUnits vehicleUnits:
                    switch (vehicleUnits)
                    {
                        case VehicleUnits.veh:
                            return string.Format(FormatString, leg.Circulating_flow);
                        case VehicleUnits.pcu:
                            return string.Format(FormatString, leg.Circulating_flow_pcu);
                        case VehicleUnits.none:
                            return null;
                        default:
                            return null;
                    }
            }

            return null;
        }

        protected override string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            switch (dataSource)
            {
                case Output_leg_mc olmc:

                    // A veh column shows Circulating_flow and a pcu column shows
                    // Circulating_flow_pcu, both through FormatString; any other source or column
                    // gives null.
                    switch (colDataItem)
                    {
                        case VehicleUnits vehicleUnits:
                            switch (vehicleUnits)
                            {
                                case VehicleUnits.veh:
                                    return string.Format(FormatString, olmc.Circulating_flow);
                                case VehicleUnits.pcu:
                                    return string.Format(FormatString, olmc.Circulating_flow_pcu);
                                case VehicleUnits.none:
                                    return null;
                                default:
                                    return null;
                            }
                    }

                    break;
            }

            return null;
        }
    }
}
