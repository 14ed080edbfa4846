/*
 * Supplies the rows, columns and cell content of a grid showing pedestrian volume settings for a
 * leg's main crossing and, when one exists, its existing slip-lane pedestrian movement. The rows
 * are the four PedestrianVolumeField values, and the columns are the Leg itself plus an optional
 * Movement_ped. Each row and column pair becomes a CellDataItemSource, a display string with
 * units, and a property name. Column order depends on the driving side and a user option, and that
 * same option also sets the rotation.
 */
using System;
using System.Collections;
using System.Windows;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    /// <summary>
    /// Pedestrian volumes display grid for the main crossing of a leg
    /// </summary>
    public class PedestrianVolumesMainCrossingGrid : LegDisplayGridBase
    {
        public PedestrianVolumesMainCrossingGrid()
        {
            // The grid has no totals row, and the totals overrides below return null.
            this.ShowTotals = false;
            this.ColHeaderPath = nameof(SI.Data.Movement_ped.DisplayPedIDForGridDisplay);
        }


        protected override ICollection GetRowDataItems()
        {
            // The order of this list fixes the on-screen row order, and the template selectors
            // match these same four values.
            return new ArrayList {PedestrianVolumeField.Volume, PedestrianVolumeField.PeakFlowFactor, PedestrianVolumeField.FlowScale, PedestrianVolumeField.GrowthRate};
        }

        protected override ICollection GetColDataItems()
        {
            ArrayList colDataItemsList = new ArrayList {Leg};
            // For example, with a slip lane on a left-hand-driving site the columns are [slip
            // lane, leg]; otherwise they are [leg, slip lane].
            if (Leg.MovementPedSlipLane_Existing != null)
            {
                if (Leg.Site.Driveonleft)
                    colDataItemsList.Insert(0, this.Leg.MovementPedSlipLane_Existing);
                else
                    colDataItemsList.Add(this.Leg.MovementPedSlipLane_Existing);
            }

            // The list is reversed only when the column-order option is 1 and the orientation's
            // numeric value is 3, 4 or 5, so [leg, slip lane] becomes [slip lane, leg]. A
            // single-column list is left unchanged.
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 && (int) Leg.Orientation <= 5 && (int) Leg.Orientation >= 3)
                colDataItemsList.Reverse();

            return colDataItemsList;
        }

        protected override object GetTotalsDataSource(object colDataItem)
        {
            return null;
        }

        protected override object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            return new CellDataItemSource(rowDataItem, colDataItem);
        }

        protected override string GetTotalsData(object dataSource, object colDataItem)
        {
            return null;
        }

        /// <summary>
        /// Leg columns read the leg's PedMainCrossing values, and any other column is treated as a
        /// Movement_ped. The guarded case must stay above the unguarded one, or the Leg column
        /// would be matched by the Movement_ped branch. Each value is joined to a unit string
        /// looked up by resource key, so a growth rate of 2 displays as "2" followed by the
        /// percentage unit text.
        /// </summary>
        protected override string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            switch (rowDataItem)
            {
                case PedestrianVolumeField volume when colDataItem is SI.Data.Leg leg:
                    switch (volume)
                    {
                        default:
                            return null;

                        case PedestrianVolumeField.Volume:
                            return leg.PedMainCrossingVolume + (string) FindResource("unitstring_Ped_H");

                        case PedestrianVolumeField.PeakFlowFactor:
                            return leg.PedMainCrossingPeakFlowFactor + (string) FindResource("unitstring_Percentage");

                        case PedestrianVolumeField.FlowScale:
                            return leg.PedMainCrossingFlowScale + (string) FindResource("unitstring_Percentage");

                        case PedestrianVolumeField.GrowthRate:
                            return leg.PedMainCrossingGrowthRate + (string) FindResource("unitstring_Percentage");
                    }

                case PedestrianVolumeField volume2:
                    SI.Data.Movement_ped movement = colDataItem as SI.Data.Movement_ped;
                    switch (volume2)
                    {
                        default:
                            return null;

                        case PedestrianVolumeField.Volume:
                            return movement.Volume + (string) FindResource("unitstring_Ped_H");

                        case PedestrianVolumeField.PeakFlowFactor:
                            return movement.Peak_flow_factor + (string) FindResource("unitstring_Percentage");

                        case PedestrianVolumeField.FlowScale:
                            return movement.Flow_scale + (string) FindResource("unitstring_Percentage");

                        case PedestrianVolumeField.GrowthRate:
                            return movement.Growth_rate + (string) FindResource("unitstring_Percentage");
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the name of the property behind a cell, on Leg or on Movement_ped, using the
        /// same column test and case order as GetCellData. Unknown rows or enum values give null.
        /// </summary>
        protected override string GetCellDataPath(object rowDataItem, object colDataItem)
        {
            switch (rowDataItem)
            {
                case PedestrianVolumeField volume when colDataItem is SI.Data.Leg:
                {
                    switch (volume)
                    {
                        default:
                            return null;

                        case PedestrianVolumeField.Volume:
                            return nameof(AlroVex.SI.Data.Leg.PedMainCrossingVolume);

                        case PedestrianVolumeField.PeakFlowFactor:
                            return nameof(AlroVex.SI.Data.Leg.PedMainCrossingPeakFlowFactor);

                        case PedestrianVolumeField.FlowScale:
                            return nameof(AlroVex.SI.Data.Leg.PedMainCrossingFlowScale);

                        case PedestrianVolumeField.GrowthRate:
                            return nameof(AlroVex.SI.Data.Leg.PedMainCrossingGrowthRate);
                    }
                }

                case PedestrianVolumeField volume2:
                {
                    switch (volume2)
                    {
                        default:
                            return null;

                        case PedestrianVolumeField.Volume:
                            return nameof(SI.Data.Movement_ped.Volume);

                        case PedestrianVolumeField.PeakFlowFactor:
                            return nameof(SI.Data.Movement_ped.Peak_flow_factor);

                        case PedestrianVolumeField.FlowScale:
                            return nameof(SI.Data.Movement_ped.Flow_scale);

                        case PedestrianVolumeField.GrowthRate:
                            return nameof(SI.Data.Movement_ped.Growth_rate);
                    }
                }

                default:
                    return null;
            }
        }

        /// <summary>
        /// The rotation applies only when the column-order option is 1: a West leg gives 90 and an
        /// East leg gives -90. Every other orientation, or any other option value, gives 0.
        /// </summary>
        protected override int GetRotation()
        {
            if (UserSettingsManager.UserOptions.Movement_display_column_order != 1)
                return 0;

            switch (Leg.Orientation)
            {
                default:
                    return 0;

                case AlroVex.SI.Resources.enumSILegOrientations.West:
                    return 90;

                case AlroVex.SI.Resources.enumSILegOrientations.East:
                    return -90;
            }
        }

    }
}
