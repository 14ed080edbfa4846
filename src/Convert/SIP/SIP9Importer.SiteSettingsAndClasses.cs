/*
 * Moves site-level settings and movement classes from a version 9 site into an already built new
 * site, writing into objects that the new site already holds rather than creating them. Each
 * conversion reads the first matching old record and copies its values field by field or through
 * ObjectReflector, skipping key fields. Movement classes are matched by name, and their
 * fuel-emission and merge rows by emission class and merge type. The _keepNewDefaults flag decides
 * whether identity fields are taken from the old class and whether user classes are copied at all.
 */
using System.Linq;
using System.Xml.Serialization;
using AlroVex.SI.Resources;
using AlroVex.GUIResources;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {
        /// <summary>
        /// Orientations wrap at 8, so a segment is aligned when it matches the freeway or points
        /// the opposite way: orientation 6 against freeway 2 gives (6 + 4) % 8 = 2, which is true.
        /// </summary>
        public bool CheckFreewaySegmentAligned(int orientation, int freewayOri)
                    => orientation == freewayOri || (orientation + 4) % 8 == freewayOri;

        private void ConvertSiteModelParameters(DataV9.Site oldSite, Data.Site newSite)
        {
            var newSiteParam = newSite.SiteModelParameter;
            // Only the first parameter record of the old site is read, and any later ones are
            // ignored.
            var oldSiteParam = oldSite.Sitemodelparameters.FirstOrDefault();

            newSiteParam.Is_geometric_delay_excluded = oldSiteParam.Is_geometric_delay_excluded;
            newSiteParam.Is_hcm_delay_formula_applied = oldSiteParam.Is_hcm_delay_formula_applied;
            newSiteParam.Is_hcm_queue_formula_applied = oldSiteParam.Is_hcm_queue_formula_applied;

           
            newSiteParam.Down_SL_Full_Util = oldSiteParam.Down_SL_Full_Util;
            newSiteParam.Down_SL_Min_Len = oldSiteParam.Down_SL_Min_Len;
            newSiteParam.Down_SL_Mod_Par = oldSiteParam.Down_SL_Mod_Par;
            newSiteParam.Down_SL_Rho_Min = oldSiteParam.Down_SL_Rho_Min;
            newSiteParam.Min_prob_blockage = oldSiteParam.Min_prob_blockage;
        }

        private void ConvertSiteModelSetting(DataV9.Site oldSite, Data.Site newSite)
        {

            var newSiteParam = newSite.ModelSetting;
            var oldSiteParam = oldSite.Site_modelsettings.FirstOrDefault();
            // Both id columns are skipped so the new site keeps its own keys, and the two named
            // properties are left at their new values.
            var ignoreProp = new string[]{nameof(DataV9.Site_modelsetting.Site_modelsetting_id),
                                         nameof(DataV9.Site_modelsetting.Site_id),
                                         "Is_hcm6_extended_applied",
                                         "Shortlane_upstream_delay_stops_included"};

            ObjectReflector.CopySIDataClassToClass(oldSiteParam, newSiteParam, false, ignoreProp);

        }

        private void ConvertMovementClasses(DataV9.Site oldSite, Data.Site newSite)
        {


            // Excluded old classes are never visited, so their counterparts in the new site keep
            // their current settings.
            foreach (var oldMC in oldSite.SortedMovementClasses.Where(mc => mc.Is_included))
            {
                // Single requires exactly one new class with the same name and throws when there
                // is none or more than one.
                var newMC = newSite.CurrentVersionMovementClasses.Single(mcold => mcold.Name == oldMC.Name);


                newMC.Is_included = oldMC.Is_included;
                // The flag is read before any change, so the decision to skip below rests on the
                // new class as it was.
                var isUserClassBackedUp = newMC.Is_userclass;
                if (!_keepNewDefaults)
                {
                    newMC.Name = oldMC.Name;
                    newMC.Display_id = oldMC.Display_id;
                    if (newMC.Base_class != oldMC.Base_class)
                    {
                        newMC.Base_class = oldMC.Base_class;
                        // The defaults are reset before the copies below, so the old values then
                        // overwrite whatever the reset filled in.
                        newMC.ResetDefaultOnMCBaseClassChanged();
                    }
                }
                else if (isUserClassBackedUp)
                    continue;

                newMC.Pc_equivalent = oldMC.Pc_equivalent;
                newMC.Cost_method = oldMC.Cost_method;
                newMC.Fuel_pump_price = oldMC.Fuel_pump_price;

                newMC.Resource_cost_factor = oldMC.Resource_cost_factor;
                newMC.Run_cost_fuel_ratio = oldMC.Run_cost_fuel_ratio;
                newMC.Average_income = oldMC.Average_income;
                newMC.Time_value_factor = oldMC.Time_value_factor;

                newMC.Mass = oldMC.Mass;
                newMC.Max_power = oldMC.Max_power;
                newMC.Co2_to_fuel_ratio = oldMC.Co2_to_fuel_ratio;
                
                foreach (var oldMCFuelParam in oldMC.Mc_fuel_emissions)
                {
                    // Rows are paired by emission class, and Beta2 is excluded from the copy, so
                    // the new value stays.
                    var newMCFuelParam = newMC.Mc_fuel_emissions.Single(fueam => fueam.Emission_class == oldMCFuelParam.Emission_class);

                    ObjectReflector.CopySIDataClassToClass(oldMCFuelParam, newMCFuelParam, false,
                                                           nameof(DataV9.Mc_fuel_emission.Mc_fuel_emission_id),
                                                           nameof(DataV9.Mc_fuel_emission.Movement_class_id),
                                                           nameof(DataV9.Mc_fuel_emission.Emission_class),
                                                           nameof(DataV9.Mc_fuel_emission.Beta2));
                }

                foreach (var oldMergParam in oldMC.Mc_merge_params)
                {
                    // Rows are paired by merge type, and each old merge type needs exactly one new
                    // row.
                    var newMergParam = newMC.Mc_merge_params.Single(mergemerg => (mergemerg.Merge_type == oldMergParam.Merge_type));
                    
                    ObjectReflector.CopySIDataClassToClass(oldMergParam, newMergParam, false,
                                                           nameof(DataV9.Mc_merge_param.Mc_merge_param_id),
                                                           nameof(DataV9.Mc_merge_param.Movement_class_id),
                                                           nameof(DataV9.Mc_merge_param.Merge_type));                   
                }

            }

            // Runs once after the loop, when every Display_id that might be copied from the old
            // classes is already in place.
            newSite.ResetUserMCDisplayID();

        }

    }
}
