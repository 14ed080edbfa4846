/*
 * Shows a leg's pedestrian movements as columns and four input fields as rows: volume, peak flow
 * factor, flow scale and growth rate. There is no totals row. Each cell source is a
 * CellDataItemSource that pairs the row field with the column movement. Cell text is the
 * movement's value followed by a unit string from resources, and GetCellDataPath names the
 * Movement_ped property behind each row. When the Movement_display_column_order user option is 1,
 * the grid is rotated for Left and Right legs. Columns are reversed for orientations whose enum
 * value lies between Left and Right.
 */
using System.Collections;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class PedestrianVolumesGrid : LegDisplayGridBase
    {
        public PedestrianVolumesGrid()
        {
            // Totals are switched off here, and the two totals overrides below throw
            // NotSupportedException if they are reached.
            ShowTotals = false;
            // Column headers read Display_id from each Movement_ped.
            ColHeaderPath = "Display_id";
        }

        protected override ICollection GetRowDataItems()
        {
            // This order is the row display order. GetCellData and GetCellDataPath switch on these
            // same four values.
            return new ArrayList
            {
                PedestrianVolumeField.Volume,
                PedestrianVolumeField.PeakFlowFactor,
                PedestrianVolumeField.FlowScale,
                PedestrianVolumeField.GrowthRate
            };
        }

        protected override ICollection GetColDataItems()
        {
            // Leg is read with no null check here and below. Reversal needs option 1 and an
            // orientation strictly between Left and Right in the enum. For example, sorted
            // movements A, B, C become columns C, B, A.
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1
                && Leg.Orientation > enumSILegOrientations.Left
                && Leg.Orientation < enumSILegOrientations.Right)
            {
                return new ArrayList(Leg.SortedPossibleAndExistingMovementPeds.ToArray<Movement_ped>()
                    .AsEnumerable().Reverse().ToArray());
            }

            return new ArrayList(Leg.SortedPossibleAndExistingMovementPeds.ToArray());
        }

        protected override object GetTotalsDataSource(object colDataItem)
        {
            throw new System.NotSupportedException();
        }

        protected override object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            // Pairing the row field with the column movement lets a cell's bindings reach both
            // values.
            return new CellDataItemSource(rowDataItem, colDataItem);
        }

        protected override string GetTotalsData(object dataSource, object colDataItem)
        {
            throw new System.NotSupportedException();
        }

        protected override string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            // A column item that is not a Movement_ped gives no text.
            var pedEntry = colDataItem as Movement_ped;

            if (pedEntry == null) return null;

            switch (rowDataItem)
            {
                case PedestrianVolumeField pedVolumeField:
                    switch (pedVolumeField)
                    {
                        case PedestrianVolumeField.Volume:
                            // A Volume of 120 shows as 120 followed by the unitstring_Ped_H
                            // resource text. FindResource throws if a key cannot be found.
                            return pedEntry.Volume + (string)FindResource("unitstring_Ped_H");
                        case PedestrianVolumeField.PeakFlowFactor:
                            return pedEntry.Peak_flow_factor + (string)FindResource("unitstring_Percentage");
                        case PedestrianVolumeField.FlowScale:
                            return pedEntry.Flow_scale + (string)FindResource("unitstring_Percentage");
                        case PedestrianVolumeField.GrowthRate:
                            return pedEntry.Growth_rate + (string)FindResource("unitstring_Percentage");
                        default:
                            return null;
                    }
            }

            return null;
        }

        protected override string GetCellDataPath(object rowDataItem, object colDataItem)
        {
            // Rows that are not a PedestrianVolumeField get no path. Each field maps to the
            // Movement_ped property that GetCellData reads for it.
            if (!(rowDataItem is PedestrianVolumeField pedVolumeField)) return null;

            switch (pedVolumeField)
            {
                case PedestrianVolumeField.Volume:
                    return "Volume";
                case PedestrianVolumeField.PeakFlowFactor:
                    return "Peak_flow_factor";
                case PedestrianVolumeField.FlowScale:
                    return "Flow_scale";
                case PedestrianVolumeField.GrowthRate:
                    return "Growth_rate";
            }

            return null;
        }

        protected override int GetRotation()
        {
            // Unless column order option 1 is set, the grid is never rotated.
            if (UserSettingsManager.UserOptions.Movement_display_column_order != 1)
                return 0;

            // Right legs get 90, Left legs get -90, and every other orientation gets 0.
            switch (Leg.Orientation)
            {
                case enumSILegOrientations.Right:
                    return 90;
                case enumSILegOrientations.Left:
                    return -90;
                default:
                    return 0;
            }
        }
    }
}
