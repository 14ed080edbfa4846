/*
 * Lays out a leg's volume factors as a grid with one row per VolumeFactor (peak flow factor, flow
 * scale, growth rate, occupancy) and one column per existing vehicle OD movement of the leg. When
 * the site has a specific movement class selected, each column becomes that OD's entry for the
 * class instead, and DataChanged switches the header path to match. GetCellData formats the text
 * shown in a cell, while GetCellDataPath gives the property name on the column object that the
 * cell binds to. Totals are switched off, and their hooks throw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class VolumeFactorsGrid : LegDisplayGridBase
    {
        public VolumeFactorsGrid() : base()
        {
            // Totals are off because the totals hooks below throw NotSupportedException; the
            // header path set here is the one used for whole-OD columns.
            ShowTotals   = false;
            ColHeaderPath = "ODMovName";
        }


        protected override ICollection GetRowDataItems()
        {
            return new ArrayList
            {
                VolumeFactor.PeakFlowFactor,
                VolumeFactor.FlowScale,
                VolumeFactor.GrowthRate,
                VolumeFactor.Occupancy
            };
        }


        protected override ICollection GetColDataItems()
        {
            bool isClassSpecific = Leg.Site.CurrentMC != Movement_class.All;

            // Order OD movements reversed for legs facing south
            bool reversed = UI.Classes.UserSettingsManager.UserOptions.Movement_display_column_order == 1
                            && Leg.Orientation >= enumSILegOrientations.SouthEast
                            && Leg.Orientation <= enumSILegOrientations.SouthWest;

            // Columns are reversed only when the column-order option is 1 and the leg orientation
            // lies in the SouthEast..SouthWest enum range; Enumerable.Reverse yields a reversed
            // sequence and leaves the source order as it is.
            IEnumerable<Movement_vehicle_od> ods = reversed
                ? Enumerable.Reverse(Leg.SortedExistingMovVehODs)
                : Leg.SortedExistingMovVehODs;

            if (isClassSpecific)
            {
                // Each OD maps to its first entry for the current class; an OD without one
                // contributes a null column item, for which GetCellData returns null.
                return new ArrayList(ods.Select(od => od.ExistingMovVehODMCs.FirstOrDefault(odmc => odmc.Movement_class == Leg.Site.CurrentMC)).ToArray());
            }

            return new ArrayList(ods.ToArray());
        }


        protected override object GetTotalsDataSource(object colDataItem)
        {
            throw new System.NotSupportedException();
        }


        protected override object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            return new CellDataItemSource(rowDataItem, colDataItem);
        }


        protected override string GetTotalsData(object dataSource, object colDataItem)
        {
            throw new System.NotSupportedException();
        }


        protected override void DataChanged(DependencyPropertyChangedEventArgs e)
        {
            // Per-class columns are Movement_vehicle_od_mc objects, so the header has to reach
            // ODMovName through their Movement_vehicle_od property; a null Leg keeps the whole-OD
            // path. The path is set before base.DataChanged runs.
            switch (Leg != null && Leg.Site.CurrentMC != Movement_class.All)
            {
                case true:
                    ColHeaderPath = "Movement_vehicle_od.ODMovName";
                    break;

                default:
                    ColHeaderPath = "ODMovName";
                    break;
            }

            base.DataChanged(e);
        }


        protected override string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            // Both column types expose the same four properties, so the two branches differ only
            // in which object is read. For example, a Peak_flow_factor of 90 shows as 90 followed
            // by the unitstring_Percentage resource text, while Occupancy gets no unit; if that
            // resource is not a string, the as cast gives null and only the number is shown.
            switch (colDataItem)
            {
                case Movement_vehicle_od od: 
                    switch (rowDataItem)
                    {
                        case VolumeFactor field:
                            switch (field)
                            {
                                case VolumeFactor.PeakFlowFactor:
                                    return $"{od.Peak_flow_factor}{FindResource("unitstring_Percentage") as string}";

                                case VolumeFactor.FlowScale:
                                    return $"{od.Flow_scale}{FindResource("unitstring_Percentage") as string}";

                                case VolumeFactor.GrowthRate:
                                    return $"{od.Growth_rate}{FindResource("unitstring_Percentage") as string}";

                                case VolumeFactor.Occupancy:
                                    return $"{od.Occupancy}";
                            }
                            break;
                    }
                    break;

                case Movement_vehicle_od_mc odmc:
                    switch (rowDataItem)
                    {
                        case VolumeFactor field:
                            switch (field)
                            {
                                case VolumeFactor.PeakFlowFactor:
                                    return $"{odmc.Peak_flow_factor}{FindResource("unitstring_Percentage") as string}";

                                case VolumeFactor.FlowScale:
                                    return $"{odmc.Flow_scale}{FindResource("unitstring_Percentage") as string}";

                                case VolumeFactor.GrowthRate:
                                    return $"{odmc.Growth_rate}{FindResource("unitstring_Percentage") as string}";

                                case VolumeFactor.Occupancy:
                                    return $"{odmc.Occupancy}";
                            }
                            break;
                    }
                    break;
            }

            return null;
        }
        
        
        protected override string GetCellDataPath(object rowDataItem, object colDataItem)
        {
            // The returned names are the same for both column types, so the path depends only on
            // the row; any row that is not a VolumeFactor gives null.
            switch (rowDataItem)
            {
                case VolumeFactor field:
                    switch (field)
                    {
                        case VolumeFactor.PeakFlowFactor:
                            return "Peak_flow_factor";

                        case VolumeFactor.FlowScale:
                            return "Flow_scale";

                        case VolumeFactor.GrowthRate:
                            return "Growth_rate";

                        case VolumeFactor.Occupancy:
                            return "Occupancy";
                    }
                    break;
            }

            return null;
        }


        protected override int GetRotation()
        {
            // Rotation changes only when the column-order option is 1: West legs give 90, East
            // legs give -90, and every other case gives 0.
            switch (UI.Classes.UserSettingsManager.UserOptions.Movement_display_column_order)
            {
                case 1:
                    switch (Leg.Orientation)
                    {
                        case enumSILegOrientations.West:
                            return 90;

                        case enumSILegOrientations.East:
                            return -90;
                    }
                    break;
            }

            return 0;
        }
    }
}
