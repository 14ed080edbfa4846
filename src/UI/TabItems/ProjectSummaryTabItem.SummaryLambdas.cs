/*
 * Scales a site's most recent vehicle output totals by its hours-per-year model setting to give
 * yearly figures, and tests run-option items and networks for inclusion. Each method reads only
 * its single argument and returns a value or a flag, so each fits a one-argument delegate or
 * predicate. The class declares no fields, so calls share no state and may run in any order. The
 * run-option tests compare VariableRun_id with fixed integers, and several IDs are tested by two
 * methods with the same result.
 */
using System;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.TabItems
{
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        [System.Serializable]
        private sealed partial class SummaryLambdas
        {
            /// <summary>
            /// The result is Flow_total times Hours_per_year, computed in float. For example, a
            /// total of 1200 with 2000 hours gives 2,400,000. A null Outputset_Mostrecent,
            /// OutputSiteVehicle or ModelSetting throws NullReferenceException, and a very large
            /// product becomes float infinity instead of failing.
            /// </summary>
            internal float GetAnnualFlow(Site i)
            {
                // Every annual getter below has this same form, differing only in which
                // OutputSiteVehicle total it reads.
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Flow_total * i.ModelSetting.Hours_per_year);
            }

            /// <summary>
            /// True only when VariableRun_id is 19. Each Is…Item predicate below matches a single
            /// ID and ignores Visible and Position.
            /// </summary>
            internal bool IsAnnualFlowItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 19);
            }

            internal float GetAnnualThroughput(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Flow_total_capconstr * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualThroughputItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 22);
            }

            internal float GetAnnualDelay(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Delay_control_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualDelayItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 23);
            }

            internal float GetAnnualStops(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Stops_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualStopsItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 24);
            }

            internal float GetAnnualTravelDistance(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Travel_distance_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualTravelDistanceItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 25);
            }

            internal float GetAnnualTravelTime(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Travel_time_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualTravelTimeItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 11);
            }

            internal float GetAnnualOperatingCost(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Operating_cost_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualOperatingCostItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 12);
            }

            internal float GetAnnualFuelConsumption(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Fuel_consumption_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualFuelConsumptionItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 13);
            }

            internal float GetAnnualCarbonDioxide(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Carbon_dioxide_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualCarbonDioxideItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 14);
            }

            internal float GetAnnualCarbonMonoxide(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Carbon_monoxide_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualCarbonMonoxideItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 15);
            }

            internal float GetAnnualHydrocarbons(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Hydrocarbons_total * i.ModelSetting.Hours_per_year);
            }

            internal bool IsAnnualHydrocarbonsItem(Options_VariableRun i)
            {
                return (i.VariableRun_id == 16);
            }

            /// <summary>
            /// Uses the same total times Hours_per_year formula as the other annual getters, here
            /// reading Nox_total.
            /// </summary>
            internal float GetAnnualNox(Site i)
            {
                return (i.Outputset_Mostrecent.OutputSiteVehicle.Nox_total * i.ModelSetting.Hours_per_year);
            }

            /// <summary>
            /// ToUpper uses the current culture's casing rules, so the text can differ between
            /// locales. A null Category_ForDisplay throws NullReferenceException.
            /// </summary>
            internal string GetCategoryUpper(SI.Data.Network i)
            {
                return (i.Category_ForDisplay.ToUpper());
            }

            /// <summary>
            /// Hides a fixed set of run options whatever their own Visible flag says, and defers to
            /// Visible for every other ID.
            /// </summary>
            internal bool IsVisibleGeneralItem(Options_VariableRun i)
            {
                switch (i.VariableRun_id)
                {
                    // IDs 17, 8, 9, 3 and 18 return false. For example, ID 8 with Visible true
                    // still gives false.
                    case 17:
                        return false;
                    case 8:
                        return false;
                    case 9:
                        return false;
                    case 3:
                        return false;
                    case 18:
                        return false;
                    // Any other ID returns Visible unchanged, so ID 10 with Visible false gives
                    // false and with Visible true gives true.
                    default:
                        return i.Visible;
                }
            }

            /// <summary>
            /// Returns Position with no change, giving an integer key for each run option.
            /// </summary>
            internal int GetPosition(Options_VariableRun i)
            {
                return (i.Position);
            }

            /// <summary>
            /// Returns the network's flag directly, so it is true only for networks that exclude
            /// geometric delay.
            /// </summary>
            internal bool IsGeometricDelayExcluded(SI.Data.Network n)
            {
                return n.Is_geometric_delay_excluded;
            }

            /// <summary>
            /// The exact negation of IsGeometricDelayExcluded, so for any network exactly one of
            /// the two is true.
            /// </summary>
            internal bool IsGeometricDelayIncluded(SI.Data.Network n)
            {
                return !n.Is_geometric_delay_excluded;
            }

            /// <summary>
            /// Returns the network's HCM-delay flag unchanged, as a one-argument predicate.
            /// </summary>
            internal bool IsHcmDelayFormulaApplied(SI.Data.Network n)
            {
                return n.Is_hcm_delay_formula_applied;
            }

            /// <summary>
            /// Each IsVariableRunN method is true only when VariableRun_id equals N.
            /// </summary>
            internal bool IsVariableRun10(Options_VariableRun i)
            {
                return i.VariableRun_id == 10;
            }

            /// <summary>
            /// Gives the same result as IsAnnualFlowItem for every input, since both test for 19.
            /// </summary>
            internal bool IsVariableRun19(Options_VariableRun i)
            {
                return i.VariableRun_id == 19;
            }

            internal bool IsVariableRun7(Options_VariableRun i)
            {
                return i.VariableRun_id == 7;
            }

            internal bool IsVariableRun1(Options_VariableRun i)
            {
                return i.VariableRun_id == 1;
            }

            internal bool IsVariableRun2(Options_VariableRun i)
            {
                return i.VariableRun_id == 2;
            }

            internal bool IsVariableRun21(Options_VariableRun i)
            {
                return i.VariableRun_id == 21;
            }

            internal bool IsVariableRun4(Options_VariableRun i)
            {
                return i.VariableRun_id == 4;
            }

            internal bool IsVariableRun5(Options_VariableRun i)
            {
                return i.VariableRun_id == 5;
            }

            internal bool IsVariableRun6(Options_VariableRun i)
            {
                return i.VariableRun_id == 6;
            }

            internal bool IsVariableRun20(Options_VariableRun i)
            {
                return i.VariableRun_id == 20;
            }

            /// <summary>
            /// IsVariableRun22 to IsVariableRun25 give the same results as IsAnnualThroughputItem,
            /// IsAnnualDelayItem, IsAnnualStopsItem and IsAnnualTravelDistanceItem, which test the
            /// same IDs.
            /// </summary>
            internal bool IsVariableRun22(Options_VariableRun i)
            {
                return i.VariableRun_id == 22;
            }

            internal bool IsVariableRun23(Options_VariableRun i)
            {
                return i.VariableRun_id == 23;
            }

            internal bool IsVariableRun24(Options_VariableRun i)
            {
                return i.VariableRun_id == 24;
            }

            internal bool IsVariableRun25(Options_VariableRun i)
            {
                return i.VariableRun_id == 25;
            }

            /// <summary>
            /// IsVariableRun11 to IsVariableRun16 match the same IDs as the travel time, operating
            /// cost, fuel, carbon dioxide, carbon monoxide and hydrocarbons item tests above.
            /// </summary>
            internal bool IsVariableRun11(Options_VariableRun i)
            {
                return i.VariableRun_id == 11;
            }

            internal bool IsVariableRun12(Options_VariableRun i)
            {
                return i.VariableRun_id == 12;
            }

            internal bool IsVariableRun13(Options_VariableRun i)
            {
                return i.VariableRun_id == 13;
            }

            internal bool IsVariableRun14(Options_VariableRun i)
            {
                return i.VariableRun_id == 14;
            }

            internal bool IsVariableRun15(Options_VariableRun i)
            {
                return i.VariableRun_id == 15;
            }

            /// <summary>
            /// Like the other run-option predicates, this accepts only an exact ID match. Changing
            /// the number here does not update the Is…Item predicate that tests the same ID.
            /// </summary>
            internal bool IsVariableRun16(Options_VariableRun i)
            {
                return i.VariableRun_id == 16;
            }
        }
    }
}
