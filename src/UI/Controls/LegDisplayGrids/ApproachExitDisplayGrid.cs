/*
 * Builds a grid of approach and exit flows for one leg, split by movement class. The rows are the
 * site's included movement classes, and the columns are the flow directions. Each cell is the
 * matching movement-class record on the output leg returned by GetOutputLeg, and each column total
 * comes from that output leg itself. IsForDemand, when a network site is present, switches every
 * value from capacity-constrained flow to demand flow. DisplayTotalAndPercent switches cells to
 * percentages.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Collections;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class ApproachExitDisplayGrid : LegDisplayGridBase
    {

        /// <summary>
        /// Defaults to false, so capacity-constrained figures show unless a caller opts into demand
        /// figures.
        /// </summary>
        public static DependencyProperty IsForDemandProperty = DependencyProperty.Register("IsForDemand", typeof(bool), typeof(ApproachExitDisplayGrid), new PropertyMetadata(false));

        public ApproachExitDisplayGrid() : base()
        {
            // Rounds to a whole number with no decimals, so 12.6 displays as "13".
            FormatString = "{0:0}";
            RowHeaderPath = "Display_id_ForDisplay";
            ColHeaderPath = ".";
        }


        public bool IsForDemand
        {
            get => (bool)GetValue(IsForDemandProperty);
            set => SetValue(IsForDemandProperty, value);
        }

        /// <summary>
        /// With no leg the grid gets an empty row list rather than failing on a null site.
        /// </summary>
        override protected ICollection GetRowDataItems()
            => Leg != null ? new ArrayList(Leg.Site.IncludedMovementClasses.ToArray()) : new ArrayList();

        /// <summary>
        /// A one-way leg gets a single column. Otherwise App comes before Exit unless the
        /// column-order option is 1. With that option set, an orientation value below 3 or above 5
        /// puts Exit first for drive-on-right and App first for drive-on-left, and values 3 to 5
        /// reverse that. For example, on a drive-on-right site, value 4 gives App then Exit.
        /// </summary>
        override protected ICollection GetColDataItems()
        {
            if (Leg != null)
            {
                if (Leg.IsOneWayApproach)
                {
                    return new ArrayList() { FlowDirections.App };
                }
                else if (Leg.IsOneWayExit)
                {
                    return new ArrayList() { FlowDirections.Exit };
                }
                else if (UserSettingsManager.UserOptions.Movement_display_column_order != 1)
                {
                    return new ArrayList() { FlowDirections.App, FlowDirections.Exit };
                }
                else if (Leg.Site.Driveonleft)
                {
                    return (int)Leg.Orientation > 5 || (int)Leg.Orientation < 3 ? new ArrayList() { FlowDirections.App, FlowDirections.Exit } : new ArrayList() { FlowDirections.Exit, FlowDirections.App };
                }
                return (int)Leg.Orientation > 5 || (int)Leg.Orientation < 3 ? new ArrayList() { FlowDirections.Exit, FlowDirections.App } : new ArrayList() { FlowDirections.App, FlowDirections.Exit };
            }
            return new ArrayList();
        }

        override protected object GetTotalsDataSource(object colDataItem) => GetOutputLeg();

        override protected object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            // Rows that are not movement classes, or a missing output leg, yield null and leave
            // the cell empty.
            if (rowDataItem is Movement_class mc)
            {
                Output_leg outputLeg = GetOutputLeg();
                if (outputLeg != null)
                {
                    // Matches on MC_class. SingleOrDefault returns null when no record matches and
                    // throws when two records share the class.
                    return outputLeg.CurrentVersionOutputLegMCs.SingleOrDefault(olmc => olmc.MC_class == mc.MC_class);
                }
            }
            return null;
        }

        override protected string GetTotalsData(object dataSource, object colDataItem)
        {
            if (dataSource is Output_leg outputLeg && colDataItem is FlowDirections flowDirection)
            {
                // Demand values need both a network site and IsForDemand. If either is missing,
                // the capacity-constrained fields are used.
                bool showDemand = NetworkSite != null && IsForDemand;
                if (flowDirection == FlowDirections.App)
                {
                    return string.Format(FormatString, showDemand ? outputLeg.Flow_total : outputLeg.Flow_total_capconstr);
                }
                else if (flowDirection == FlowDirections.Exit)
                {
                    return string.Format(FormatString, showDemand ? outputLeg.Exiting_flow : outputLeg.Exiting_flow_capconstr);
                }
            }
            return null;
        }

        override protected string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            if (dataSource is Output_leg_mc olmc && colDataItem is FlowDirections flowDirection)
            {
                bool showDemand = NetworkSite != null && IsForDemand;
                if (DisplayTotalAndPercent)
                {
                    if (flowDirection == FlowDirections.App)
                    {
                        // The percent sign goes after the formatted number, so 37.4 displays as
                        // "37%".
                        return string.Format(FormatString + "%", showDemand ? olmc.Flow_percent : olmc.Flow_capconstr_percent);
                    }
                    else if (flowDirection == FlowDirections.Exit)
                    {
                        return string.Format(FormatString + "%", showDemand ? olmc.Exiting_flow_percent : olmc.Exiting_flow_capconstr_percent);
                    }
                }
                else
                {
                    if (flowDirection == FlowDirections.App)
                    {
                        return string.Format(FormatString, showDemand ? olmc.Flow : olmc.Flow_capconstr);
                    }
                    else if (flowDirection == FlowDirections.Exit)
                    {
                        return string.Format(FormatString, showDemand ? olmc.Exiting_flow : olmc.Exiting_flow_capconstr);
                    }
                }
            }
            return null;
        }

        override protected int GetRotation()
        {
            switch (Leg.Orientation)
            {
                // This guard is checked before the orientation cases, so when the column-order
                // option is not 1 nothing rotates whatever the orientation. Only West and East
                // legs rotate, by a quarter turn in opposite directions.
                case var t when UserSettingsManager.UserOptions.Movement_display_column_order != 1:
                    return 0;
                case enumSILegOrientations.West:
                    return 90;
                case enumSILegOrientations.East:
                    return -90;
                default:
                    return 0;
            }
        }

    }

}
