/*
 * Builds a new user model of the current resource type from a serialized ModelV9.Model. A file or
 * stream is read as text, the namespace string in its first block is rewritten, and the text is
 * deserialized with DataContractSerializer. The matching non-user base model in
 * SIResourceManager.Models is then cloned. A fixed series of private Convert steps copies the old
 * values onto the clone, each step reading only oldModel and writing only into newModel. Wherever
 * the old model has no matching record, or a guard condition fails, the clone keeps the base
 * model's value.
 */
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.ResModel
{
   /// <summary>
   /// Stateless converter: every member is static and no fields are shared, so each call works only
   /// on the model it builds and on SIResourceManager's model list.
   /// </summary>
   public class Model9Importer
   {
      /// <summary>
      /// Opens the file for reading while letting other handles keep reading and writing it
      /// (FileShare.ReadWrite), then hands the stream to ConvertFromStream. Unlike
      /// ConvertFromStream, this method requires the caller to say whether creation and
      /// modification info is reset. Errors from opening, deserializing or converting propagate
      /// unchanged, and the using block disposes the stream on every path.
      /// </summary>
      public static AlroVex.SI.Resources.Model ConvertFile(string sourcefilename, bool updateCreatedModifiedInfo)
      {
         AlroVex.SI.Resources.Model model = null;
         // FileMode.Open requires the file to exist, so a missing file throws before any
         // conversion starts.
         using (System.IO.FileStream stream = new System.IO.FileStream(sourcefilename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
         {
            // ConvertFromStream disposes its StreamReader, which closes this stream as well; the
            // second dispose from this using block is harmless.
            model = ConvertFromStream(stream, updateCreatedModifiedInfo);
         }

         return model;
      }

      /// <summary>
      /// Copies the whole source stream into memory as text, deserializes a ModelV9.Model from that
      /// copy, clones the matching base model and runs the Convert steps in order to fill the
      /// clone. Reading starts at the stream's current position. Disposing the StreamReader closes
      /// sourceStream, so the caller can't reuse it afterwards. A missing base model or a missing
      /// expected record ends in an exception, and no model is returned.
      /// </summary>
      public static AlroVex.SI.Resources.Model ConvertFromStream(System.IO.Stream sourceStream, bool updateCreatedModifiedInfo = true)
      {
         ModelV9.Model oldModel = null;
         using (System.IO.StreamReader reader = new System.IO.StreamReader(sourceStream))
         {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
               using (System.IO.StreamWriter writer = new System.IO.StreamWriter(memoryStream))
               {
                  // Text is copied in 1024-character chunks; the first chunk is handled apart from
                  // the rest so that the namespace rewrite runs on it alone.
                  int bufferSize = 1024;
                  char[] buffer = new char[bufferSize];
                  int count = reader.Read(buffer, 0, bufferSize);
                  // Rewrites the namespace text so that the root element names the ModelV9
                  // namespace, because DataContractSerializer checks the root element's name and
                  // namespace against the contract of the type it was built for. Only occurrences
                  // inside these first count characters are rewritten; the rest of the text is
                  // copied as read. An empty stream gives count 0 and an empty first block.
                  string firstBlock = new string(buffer, 0, count).Replace("AlroVex.SI.Entities.ResourcesDB", "AlroVex.SI.Convert.ResModel.ModelV9");
                  writer.Write(firstBlock);
                  // Caps the input size. Block 1 is the first chunk, and the loop throws when it
                  // reads block 204801, so at most 204800 × 1024 = 209,715,200 characters are
                  // accepted. Text of exactly that length passes, because the next Read returns 0
                  // before blocks is incremented.
                  int maxBlocks = 204800;
                  int blocks = 1;
                  // Read returns 0 only at the end of the stream; every later chunk is copied
                  // without change.
                  while ((count = reader.Read(buffer, 0, bufferSize)) > 0)
                  {
                     blocks++;
                     if (blocks > maxBlocks)
                     {
                        // Thrown before the oversized chunk is written; the enclosing using blocks
                        // still dispose the writer, memory stream and reader.
                        throw new System.Exception("The source file is too big.");
                     }

                     writer.Write(buffer, 0, count);
                  }

                  // StreamWriter buffers its output, so it must be flushed before memoryStream
                  // holds all of the text. The position must then go back to 0, or ReadObject
                  // would start at the end and find nothing.
                  writer.Flush();
                  memoryStream.Position = 0;
                  // Deserialization happens inside the writer's using block because disposing the
                  // StreamWriter also disposes memoryStream.
                  System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(ModelV9.Model));
                  oldModel = (ModelV9.Model)serializer.ReadObject(memoryStream);
               }
            }
         }

         // Runs on the deserialized model before any Convert step reads it, so whatever it changes
         // is what the steps below see.
         oldModel.TryToAddNewData();
         // The base model must carry the stored Base_model_id and must not be a user model; user
         // models with the same id are skipped. If more than one model qualifies, FirstOrDefault
         // takes the first in SIResourceManager.Models order.
         AlroVex.SI.Resources.Model baseModel = SIResourceManager.Models.FirstOrDefault(m => m.Model_id == oldModel.Base_model_id && !m.Usermodel);
         if (baseModel == null)
         {
            throw new System.Exception("Cannot find the corresponding Base Model.");
         }

         // The new model starts as a copy of the base model, so every value the steps below don't
         // overwrite keeps the base model's setting. Signature, name and description come from the
         // old model, and Usermodel is forced to true whatever the base held.
         AlroVex.SI.Resources.Model newModel = SIResourceManager.CloneModel(baseModel, false);
         newModel.Signature = oldModel.Signature;
         newModel.Name = oldModel.Name;
         newModel.Description = oldModel.Description;
         newModel.Usermodel = true;
         // When true, the model's own method re-initialises the creation and modification info.
         // When false, the old model's eight version, company, date and name fields are carried
         // across unchanged.
         if (updateCreatedModifiedInfo)
         {
            newModel.InitialiseCreatedModifiedInfo();
         }
         else
         {
            newModel.Created_version = oldModel.Created_version;
            newModel.Createdbycompany = oldModel.Createdbycompany;
            newModel.Createddate = oldModel.Createddate;
            newModel.Createdbyname = oldModel.Createdbyname;
            newModel.Modified_version = oldModel.Modified_version;
            newModel.Lastmodifiedbycompany = oldModel.Lastmodifiedbycompany;
            newModel.Lastmodifieddate = oldModel.Lastmodifieddate;
            newModel.Lastmodifiedbyname = oldModel.Lastmodifiedbyname;
         }

         // Each step reads only oldModel and writes only into newModel. Most steps fetch records
         // with First, which throws InvalidOperationException when the expected record is missing.
         // A source lacking one of these records therefore fails the whole import instead of
         // returning a partly filled model.
         ConvertModelSiteParam(oldModel, newModel);
         ConvertModelSettings(oldModel, newModel);
         ConvertModelMovementClasses(oldModel, newModel);
         ConvertModelSite(oldModel, newModel);
         ConvertModelLegAndIsland(oldModel, newModel);
         ConvertModelLane(oldModel, newModel);
         ConvertModelMovVehOD(oldModel, newModel);
         ConvertModelMovPed(oldModel, newModel);
         ConvertModelTWSCAdjustments(oldModel, newModel);
         ConvertModelSequence(oldModel, newModel);
         ConvertModelNetwork(oldModel, newModel);
         ConvertModelRoute(oldModel, newModel);
         ConvertModelLegRoundabout(oldModel, newModel);
         ConvertModelOtherData(oldModel, newModel);
         return newModel;
      }

      /// <summary>
      /// Copies the first site-parameter record field by field onto the model's single
      /// site-parameter object. It then takes the default lane width from the first record of each
      /// of the four control-type parameter lists, and Rou_max_neg_spd from the roundabout one. If
      /// any of these lists is empty, First throws.
      /// </summary>
      private static void ConvertModelSiteParam(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_sitemodelparameter oldParam = oldModel.Model_sitemodelparameters.First();
         AlroVex.SI.Resources.Model_sitemodelparameter newParam = newModel.ModelSiteParameter;
         newParam.Down_SL_Rho_Min = oldParam.Down_SL_Rho_Min;
         newParam.Down_SL_Min_Len = oldParam.Down_SL_Min_Len;
         newParam.Down_SL_Full_Util = oldParam.Down_SL_Full_Util;
         newParam.Down_SL_Mod_Par = oldParam.Down_SL_Mod_Par;
         newParam.Min_prob_blockage = oldParam.Min_prob_blockage;
         newParam.Is_geometric_delay_excluded = oldParam.Is_geometric_delay_excluded;
         newParam.Is_hcm_delay_formula_applied = oldParam.Is_hcm_delay_formula_applied;
         newParam.Is_hcm_queue_formula_applied = oldParam.Is_hcm_queue_formula_applied;
         newParam.STOPP = oldParam.STOPP;
         newParam.Weight_delay_veh = oldParam.Weight_delay_veh;
         newParam.Weight_stop_veh = oldParam.Weight_stop_veh;
         newParam.Weight_queue_veh = oldParam.Weight_queue_veh;
         newParam.Weight_delay_peds = oldParam.Weight_delay_peds;
         newParam.Weight_stop_peds = oldParam.Weight_stop_peds;
         newParam.Weight_queue_peds = oldParam.Weight_queue_peds;
         newModel.ModelSitemodelparameterAWSC.Def_lane_width = oldModel.Model_sitemodelparameter_awscs.First().Def_lane_width;
         newModel.ModelSitemodelparameterRoundabout.Def_lane_width = oldModel.Model_sitemodelparameter_roundabouts.First().Def_lane_width;
         newModel.ModelSitemodelparameterSignalised.Def_lane_width = oldModel.Model_sitemodelparameter_signaliseds.First().Def_lane_width;
         newModel.ModelSitemodelparameterSigncontrolled.Def_lane_width = oldModel.Model_sitemodelparameter_signcontrolleds.First().Def_lane_width;
         newModel.ModelSitemodelparameterRoundabout.Rou_max_neg_spd = oldModel.Model_sitemodelparameter_roundabouts.First().Rou_max_neg_spd;
      }

      /// <summary>
      /// Copies every listed setting from the first old settings record. None of the values is
      /// checked or converted, so old values pass through exactly as stored.
      /// </summary>
      private static void ConvertModelSettings(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_site_modelsetting oldSetting = oldModel.Model_site_modelsettings.First();
         AlroVex.SI.Resources.Model_site_modelsetting newSetting = newModel.ModelSiteModelSetting;
         newSetting.Los_method = oldSetting.Los_method;
         newSetting.Los_target = oldSetting.Los_target;
         newSetting.Ped_los_target = oldSetting.Ped_los_target;
         newSetting.Performance_measure = oldSetting.Performance_measure;
         newSetting.Percentile_queue_option = oldSetting.Percentile_queue_option;
         newSetting.Percentile_queue = oldSetting.Percentile_queue;
         newSetting.Hours_per_year = oldSetting.Hours_per_year;
         newSetting.Gap_acceptance_capacity = oldSetting.Gap_acceptance_capacity;
         newSetting.Shortlane_queue_storage_ratio_incl = oldSetting.Shortlane_queue_storage_ratio_incl;
         newSetting.Shortlane_upstream_delay_stops_included = oldSetting.Shortlane_upstream_delay_stops_included;
         newSetting.Platoon_front_factor = oldSetting.Platoon_front_factor;
         newSetting.Platoon_disp_factor_min = oldSetting.Platoon_disp_factor_min;
         newSetting.Platoon_disp_factor_max = oldSetting.Platoon_disp_factor_max;
         newSetting.Platoon_disp_distance_min = oldSetting.Platoon_disp_distance_min;
         newSetting.Platoon_disp_distance_max = oldSetting.Platoon_disp_distance_max;
         newSetting.Platoon_disp_n = oldSetting.Platoon_disp_n;
         newSetting.Ped_average_income = oldSetting.Ped_average_income;
         newSetting.Ped_time_value_factor = oldSetting.Ped_time_value_factor;
         newSetting.Is_ped_cost_included = oldSetting.Is_ped_cost_included;
         newSetting.Reduct_opposing_flow_rate_level = oldSetting.Reduct_opposing_flow_rate_level;
         newSetting.Major_road_turn_flow_factor = oldSetting.Major_road_turn_flow_factor;
         newSetting.Rou_capacity_model = oldSetting.Rou_capacity_model;
         newSetting.Is_hcm6_extended_applied = oldSetting.Is_hcm6_extended_applied;
         newSetting.Rou_los_method = oldSetting.Rou_los_method;
         newSetting.Rou_hcm_2010_od_pattern_effects_included = oldSetting.Rou_hcm_2010_od_pattern_effects_included;
         newSetting.Rou_fhwa_2000_model_applied = oldSetting.Rou_fhwa_2000_model_applied;
         newSetting.Rou_fhwa_2000_urban_compact_applied = oldSetting.Rou_fhwa_2000_urban_compact_applied;
         newSetting.Rou_hcm_2000_model_applied = oldSetting.Rou_hcm_2000_model_applied;
         newSetting.Rou_naasra_1986_model_applied = oldSetting.Rou_naasra_1986_model_applied;
         newSetting.Rou_hcm_2015_od_pattern_effects_included = oldSetting.Rou_hcm_2015_od_pattern_effects_included;
         newSetting.Rou_hcm_2010_od_pattern_effects_included = oldSetting.Rou_hcm_2010_od_pattern_effects_included;
      }

      /// <summary>
      /// Works in two phases. In the first, each old movement class is matched to the new class
      /// with the same MC_class, and its own fields and per-class child rows are copied; classes
      /// with no match are skipped. In the second, values that oldModel holds once in its first
      /// vehicle OD record, or once per control type in its Through records, are written onto every
      /// new movement class or every class/control-type row of that type.
      /// </summary>
      private static void ConvertModelMovementClasses(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         foreach (ModelV9.Model_movement_class oldMC in oldModel.Model_movement_classes)
         {
            AlroVex.SI.Resources.Model_movement_class newMC = newModel.Model_movement_classes.FirstOrDefault(m => m.MC_class == oldMC.MC_class);
            // An old class that is absent from the cloned model is dropped, together with all of
            // its child rows.
            if (newMC == null)
            {
               continue;
            }

            // Only user classes take the old base class, name and display id; built-in classes
            // keep the base model's. When the base class differs, ResetDefaultOnMCBaseClassChanged
            // runs before the field copies further down, so the copied old values are written
            // after it and are not replaced by it.
            if (newMC.Is_userclass)
            {
               if (newMC.Base_class != oldMC.Base_class)
               {
                  newMC.Base_class = oldMC.Base_class;
                  newMC.ResetDefaultOnMCBaseClassChanged();
               }

               newMC.Name = oldMC.Name;
               newMC.Display_id = oldMC.Display_id;
            }

            // Is_included is copied only when both the new and the old class mark it editable;
            // otherwise the base model's inclusion stays. For example, if the old class is
            // editable but the new one is not, the new class keeps its own Is_included.
            if (newMC.Is_included_editable && oldMC.Is_included_editable)
            {
               newMC.Is_included = oldMC.Is_included;
            }

            // Emission data moves only when both sides include emissions. Old fuel-emission rows
            // are matched to new rows by class and Emission_class. An old row with no new
            // counterpart is ignored, and new rows with no old counterpart keep the base values.
            if (newMC.Is_emissions_included && oldMC.Is_emissions_included)
            {
               newMC.Co2_to_fuel_ratio = oldMC.Co2_to_fuel_ratio;
               foreach (ModelV9.Model_MC_fuel_emission oldFuelEmiss in oldModel.Model_MC_fuel_emissions.Where(e => e.MC_class == oldMC.MC_class))
               {
                  AlroVex.SI.Resources.Model_MC_fuel_emission newFuelEmiss = newModel.Model_MC_fuel_emissions.FirstOrDefault(e => e.MC_class == newMC.MC_class && e.Emission_class == oldFuelEmiss.Emission_class);
                  if (newFuelEmiss != null)
                  {
                     newFuelEmiss.Idle = oldFuelEmiss.Idle;
                     newFuelEmiss.A = oldFuelEmiss.A;
                     newFuelEmiss.B = oldFuelEmiss.B;
                     newFuelEmiss.Beta1 = oldFuelEmiss.Beta1;
                  }
               }
            }

            // These speed, cost and vehicle fields are copied for every matched class, with no
            // guard.
            newMC.DesiredSpeedMethod = oldMC.DesiredSpeedMethod;
            newMC.DesiredSpeed = oldMC.DesiredSpeed;
            newMC.LowerLimitOfSpeedEfficiency = oldMC.LowerLimitOfSpeedEfficiency;
            // Fuel cost fields follow the same both-sides rule as emissions.
            if (newMC.Is_fuel_consumption_included && oldMC.Is_fuel_consumption_included)
            {
               newMC.Fuel_pump_price = oldMC.Fuel_pump_price;
               newMC.Resource_cost_factor = oldMC.Resource_cost_factor;
               newMC.Run_cost_fuel_ratio = oldMC.Run_cost_fuel_ratio;
            }

            newMC.Average_income = oldMC.Average_income;
            newMC.Time_value_factor = oldMC.Time_value_factor;
            newMC.Mass = oldMC.Mass;
            newMC.Max_power = oldMC.Max_power;
            newMC.Volume = oldMC.Volume;
            newMC.Occupancy = oldMC.Occupancy;
            newMC.Queue_space = oldMC.Queue_space;
            newMC.Vehicle_length = oldMC.Vehicle_length;
            newMC.Pc_equivalent = oldMC.Pc_equivalent;
            newMC.Approach_speed = oldMC.Approach_speed;
            newMC.Exit_speed = oldMC.Exit_speed;
            newMC.Minimum_green_time_user = oldMC.Minimum_green_time_user;
            newMC.Minimum_green_time = oldMC.Minimum_green_time;
            newMC.Maximum_green_time_user = oldMC.Maximum_green_time_user;
            newMC.Maximum_green_time = oldMC.Maximum_green_time;

            // Turning factors are matched by class and Local_dest. The filter on oldMC.MC_class
            // means each old row is visited once, inside its own class's pass.
            foreach (ModelV9.Model_movement_vehicle_od_mc oldMovODMC in oldModel.Model_movement_vehicle_od_mcs.Where(m => m.MC_class == oldMC.MC_class))
            {
               AlroVex.SI.Resources.Model_movement_vehicle_od_mc newMovODMC = newModel.Model_movement_vehicle_od_mcs.FirstOrDefault(m => m.MC_class == oldMovODMC.MC_class && m.Local_dest == oldMovODMC.Local_dest);
               if (newMovODMC != null)
               {
                  newMovODMC.Turning_veh_factor = oldMovODMC.Turning_veh_factor;
               }
            }

            // The new Sitecontroltype is an enum and the old one is an int, so the enum is cast to
            // int for the comparison. A match needs the enum's underlying numbers to line up with
            // the stored ones.
            foreach (ModelV9.Model_movement_class_sitecontroltype oldMCSCTData in oldModel.Model_movement_class_sitecontroltypes.Where(o => o.MC_class == oldMC.MC_class))
            {
               AlroVex.SI.Resources.Model_movement_class_sitecontroltype newMCSCTData = newModel.Model_movement_class_sitecontroltypes.FirstOrDefault(o => o.MC_class == oldMCSCTData.MC_class && (int)o.Sitecontroltype == oldMCSCTData.Sitecontroltype);
               if (newMCSCTData != null)
               {
                  newMCSCTData.Gap_acceptance_factor = oldMCSCTData.Gap_acceptance_factor;
                  newMCSCTData.Opposing_veh_factor = oldMCSCTData.Opposing_veh_factor;
                  newMCSCTData.Gap_acceptance_factor_sliplane_zebra = oldMCSCTData.Gap_acceptance_factor_sliplane_zebra;
                  newMCSCTData.Gap_acceptance_factor_midblock_zebra = oldMCSCTData.Gap_acceptance_factor_midblock_zebra;
               }
            }

            // Merge parameters match only when class, control type and Merge_type all agree;
            // unmatched rows on either side are left as they are.
            foreach (ModelV9.Model_MC_merge_param_sitecontroltype oldMCMergeParamData in oldModel.Model_MC_merge_param_sitecontroltypes.Where(o => o.MC_class == oldMC.MC_class))
            {
               AlroVex.SI.Resources.Model_MC_merge_param_sitecontroltype newMCMergeParamData = newModel.Model_MC_merge_param_sitecontroltypes.FirstOrDefault(o => o.MC_class == oldMCMergeParamData.MC_class && (int)o.Sitecontroltype == oldMCMergeParamData.Sitecontroltype && o.Merge_type == oldMCMergeParamData.Merge_type);
               if (newMCMergeParamData != null)
               {
                  newMCMergeParamData.Gap_acceptance_factor_shortlane = oldMCMergeParamData.Gap_acceptance_factor_shortlane;
                  newMCMergeParamData.Opposing_veh_factor_shortlane = oldMCMergeParamData.Opposing_veh_factor_shortlane;
                  newMCMergeParamData.Contlane_cap_shortlane = oldMCMergeParamData.Contlane_cap_shortlane;
                  newMCMergeParamData.Gap_acceptance_factor_mergelane = oldMCMergeParamData.Gap_acceptance_factor_mergelane;
                  newMCMergeParamData.Opposing_veh_factor_mergelane = oldMCMergeParamData.Opposing_veh_factor_mergelane;
                  newMCMergeParamData.Contlane_cap_mergelane = oldMCMergeParamData.Contlane_cap_mergelane;
               }
            }
         }

         // oldModel holds these timing and priority values in one vehicle OD record. The same
         // values are written onto every class in SortedModelMovementClasses, including classes
         // that had no old counterpart and were skipped above. First throws if the old model has
         // no vehicle OD record.
         ModelV9.Model_movement_vehicle_od oldMovVehOD = oldModel.Model_movement_vehicle_ods.First();
         foreach (AlroVex.SI.Resources.Model_movement_class newMC in newModel.SortedModelMovementClasses)
         {
            newMC.Has_extra_midblock_delay = oldMovVehOD.Has_extra_midblock_delay;
            newMC.Extra_midblock_delay = oldMovVehOD.Extra_midblock_delay;
            newMC.Coordination_type = oldMovVehOD.Coordination_type;
            newMC.Arrival_type = oldMovVehOD.Arrival_type;
            newMC.Arrival_percentage = oldMovVehOD.Arrival_percentage;
            newMC.Stopline_travel_time_user = oldMovVehOD.Stopline_travel_time_user;
            newMC.Stopline_travel_time = oldMovVehOD.Stopline_travel_time;
            newMC.Start_loss = oldMovVehOD.Start_loss;
            newMC.End_gain = oldMovVehOD.End_gain;
            newMC.Is_high_priority = oldMovVehOD.Is_high_priority;
            newMC.Phase_actuation_option = oldMovVehOD.Phase_actuation_option;
            newMC.Phase_actuation_percent = oldMovVehOD.Phase_actuation_percent;
         }

         // For each control type, a non-null Through record in the old model sets the practical
         // degree of saturation on every class's row of that control type; a null record leaves
         // those rows at the base values. For example, if only the roundabout record exists, the
         // roundabout rows of all classes get its two values, and the signalised, sign-controlled
         // and AWSC rows are untouched.
         ModelV9.Model_movement_vehicle_od_signalised signalisedThrough = oldModel.ModelMovementVehicleODSignalised_Through;
         if (signalisedThrough != null)
         {
            foreach (AlroVex.SI.Resources.Model_movement_class_sitecontroltype mcSiteControl in newModel.Model_movement_class_sitecontroltypes.Where(o => o.Sitecontroltype == enumSISiteControlTypes.Signalised))
            {
               mcSiteControl.Practical_degree_of_saturation_user = signalisedThrough.Practical_degree_of_saturation_user;
               mcSiteControl.Practical_degree_of_saturation = signalisedThrough.Practical_degree_of_saturation;
            }
         }

         ModelV9.Model_movement_vehicle_od_roundabout roundaboutThrough = oldModel.ModelMovementVehicleODRoundabout_Through;
         if (roundaboutThrough != null)
         {
            foreach (AlroVex.SI.Resources.Model_movement_class_sitecontroltype mcSiteControl in newModel.Model_movement_class_sitecontroltypes.Where(o => o.Sitecontroltype == enumSISiteControlTypes.Roundabout))
            {
               mcSiteControl.Practical_degree_of_saturation_user = roundaboutThrough.Practical_degree_of_saturation_user;
               mcSiteControl.Practical_degree_of_saturation = roundaboutThrough.Practical_degree_of_saturation;
            }
         }

         ModelV9.Model_movement_vehicle_od_signcontrolled signControlledThrough = oldModel.ModelMovementVehicleODSignControlled_Through;
         if (signControlledThrough != null)
         {
            foreach (AlroVex.SI.Resources.Model_movement_class_sitecontroltype mcSiteControl in newModel.Model_movement_class_sitecontroltypes.Where(o => o.Sitecontroltype == enumSISiteControlTypes.SignControlled))
            {
               mcSiteControl.Practical_degree_of_saturation_user = signControlledThrough.Practical_degree_of_saturation_user;
               mcSiteControl.Practical_degree_of_saturation = signControlledThrough.Practical_degree_of_saturation;
            }
         }

         ModelV9.Model_movement_vehicle_od_awsc awscThrough = oldModel.ModelMovementVehicleODAWSC_Through;
         if (awscThrough != null)
         {
            foreach (AlroVex.SI.Resources.Model_movement_class_sitecontroltype mcSiteControl in newModel.Model_movement_class_sitecontroltypes.Where(o => o.Sitecontroltype == enumSISiteControlTypes.AWSC))
            {
               mcSiteControl.Practical_degree_of_saturation_user = awscThrough.Practical_degree_of_saturation_user;
               mcSiteControl.Practical_degree_of_saturation = awscThrough.Practical_degree_of_saturation;
            }
         }
      }

      /// <summary>
      /// Copies the first old site record. The two int fields are cast straight to enums, and a C#
      /// enum cast does not check the value, so a number with no named member is stored as it is.
      /// </summary>
      private static void ConvertModelSite(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_site oldSite = oldModel.Model_sites.First();
         AlroVex.SI.Resources.Model_site newSite = newModel.ModelSite;
         newSite.Category = oldSite.Category;
         newSite.Costunit = oldSite.Costunit;
         newSite.Unittimeforvolumes = oldSite.Unittimeforvolumes;
         newSite.Peakflowperiod = oldSite.Peakflowperiod;
         newSite.Volume_data_method = (enumSIVolumeDataMethods)oldSite.Volume_data_method;
         newSite.Signal_analysis_method = (enumSISignalAnalysisMethods)oldSite.Signal_analysis_method;
         newSite.Rou_stopline_setback_dist = oldSite.Rou_stopline_setback_dist;
         newSite.Rou_metered_start_loss = oldSite.Rou_metered_start_loss;
         newSite.Rou_metered_end_gain = oldSite.Rou_metered_end_gain;
         newSite.Rou_controlling_detector_setback_dist = oldSite.Rou_controlling_detector_setback_dist;
      }

      /// <summary>
      /// Copies the first leg and two islands: the first non-splitter island into ModelIsland, and
      /// the first splitter into ModelIslandRouSplitter. First throws if either kind is missing.
      /// For the splitter only Width_back, Fill_style and Is_short are copied, so its Width stays
      /// as the base model set it.
      /// </summary>
      private static void ConvertModelLegAndIsland(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_leg oldLeg = oldModel.Model_legs.First();
         AlroVex.SI.Resources.Model_leg newLeg = newModel.ModelLeg;
         newLeg.Approach_distance = oldLeg.Approach_distance;
         newLeg.Extra_bunching = oldLeg.Extra_bunching;
         newLeg.Exit_distance_user = oldLeg.Exit_distance_user;
         newLeg.Exit_distance = oldLeg.Exit_distance;
         ModelV9.Model_island oldIsland = oldModel.Model_islands.First(i => !i.Is_rou_splitter);
         AlroVex.SI.Resources.Model_island newIsland = newModel.ModelIsland;
         newIsland.Width = oldIsland.Width;
         newIsland.Width_back = oldIsland.Width_back;
         newIsland.Fill_style = oldIsland.Fill_style;
         newIsland.Is_short = oldIsland.Is_short;
         ModelV9.Model_island oldSplitter = oldModel.Model_islands.First(i => i.Is_rou_splitter);
         AlroVex.SI.Resources.Model_island newSplitter = newModel.ModelIslandRouSplitter;
         newSplitter.Width_back = oldSplitter.Width_back;
         newSplitter.Fill_style = oldSplitter.Fill_style;
         newSplitter.Is_short = oldSplitter.Is_short;
      }

      /// <summary>
      /// Copies the first lane, lane-approach and lane-exit records, then the two merge-parameter
      /// records picked by Merge_type.
      /// </summary>
      private static void ConvertModelLane(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_lane oldLane = oldModel.Model_lanes.First();
         AlroVex.SI.Resources.Model_lane newLane = newModel.ModelLane;
         ModelV9.Model_lane_approach oldApproach = oldModel.Model_lane_approaches.First();
         AlroVex.SI.Resources.Model_lane_approach newApproach = newModel.ModelLaneApproach;
         newLane.Grade = oldLane.Grade;
         newApproach.Basic_saturation_flow = oldApproach.Basic_saturation_flow;
         newApproach.Utilisation_user = oldApproach.Utilisation_user;
         newApproach.Utilisation = oldApproach.Utilisation;
         newApproach.Saturation_speed_user = oldApproach.Saturation_speed_user;
         newApproach.Saturation_speed = oldApproach.Saturation_speed;
         newApproach.Capacity_adjustment = oldApproach.Capacity_adjustment;
         newApproach.Is_capacity_adj_for_network = oldApproach.Is_capacity_adj_for_network;
         newApproach.Buses_stopping_user = oldApproach.Buses_stopping_user;
         newApproach.Buses_stopping = oldApproach.Buses_stopping;
         newApproach.Parking_manoeuvres_user = oldApproach.Parking_manoeuvres_user;
         newApproach.Parking_manoeuvres = oldApproach.Parking_manoeuvres;
         newApproach.Is_dominant_lane = oldApproach.Is_dominant_lane;
         newApproach.Departure_headway_awsc = oldApproach.Departure_headway_awsc;
         newApproach.Is_satn_flow_estimation_applied = oldApproach.Is_satn_flow_estimation_applied;
         newApproach.Shortlane_capacity_option = oldApproach.Shortlane_capacity_option;
         newApproach.Shortlane_capacity_factor = oldApproach.Shortlane_capacity_factor;
         newApproach.Delay_model_param_user = oldApproach.Delay_model_param_user;
         newApproach.Delay_model_param = oldApproach.Delay_model_param;
         newApproach.Is_sliplane_excluded_from_signal_analysis = oldApproach.Is_sliplane_excluded_from_signal_analysis;
         ModelV9.Model_lane_exit oldExit = oldModel.Model_lane_exits.First();
         AlroVex.SI.Resources.Model_lane_exit newExit = newModel.ModelLaneExit;
         newExit.Is_merge_applied = oldExit.Is_merge_applied;
         newExit.Merge_type = oldExit.Merge_type;
         // The record with Merge_type 1 fills ModelLaneExitMergeParamPriority and the record with
         // Merge_type 2 fills ModelLaneExitMergeParamZipper; only the latter also takes the two
         // Percent_opposing values. Each First throws if its Merge_type is absent.
         ModelV9.Model_lane_exit_merge_param oldPriority = oldModel.Model_lane_exit_merge_params.First(l => l.Merge_type == 1);
         AlroVex.SI.Resources.Model_lane_exit_merge_param newPriority = newModel.ModelLaneExitMergeParamPriority;
         newPriority.Critical_gap = oldPriority.Critical_gap;
         newPriority.Followup_headway = oldPriority.Followup_headway;
         newPriority.Minimum_departures = oldPriority.Minimum_departures;
         ModelV9.Model_lane_exit_merge_param oldZipper = oldModel.Model_lane_exit_merge_params.First(l => l.Merge_type == 2);
         AlroVex.SI.Resources.Model_lane_exit_merge_param newZipper = newModel.ModelLaneExitMergeParamZipper;
         newZipper.Percent_opposing_shortlane = oldZipper.Percent_opposing_shortlane;
         newZipper.Percent_opposing_mergelane = oldZipper.Percent_opposing_mergelane;
         newZipper.Critical_gap = oldZipper.Critical_gap;
         newZipper.Followup_headway = oldZipper.Followup_headway;
         newZipper.Minimum_departures = oldZipper.Minimum_departures;
      }

      /// <summary>
      /// Copies the shared vehicle OD factors and the gap-acceptance rows for signalised,
      /// roundabout and sign-controlled control. Rows are matched on Mov_type and Local_dest with
      /// First, so an old row whose pair is missing in the new model throws instead of being
      /// skipped. This differs from the FirstOrDefault lookups in ConvertModelMovementClasses.
      /// </summary>
      private static void ConvertModelMovVehOD(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_movement_vehicle_od oldMovVehOD = oldModel.Model_movement_vehicle_ods.First();
         AlroVex.SI.Resources.Model_movement_vehicle_od newMovVehOD = newModel.ModelMovementVehicleOD;
         newMovVehOD.Peak_flow_factor = oldMovVehOD.Peak_flow_factor;
         newMovVehOD.Flow_scale = oldMovVehOD.Flow_scale;
         newMovVehOD.Growth_rate = oldMovVehOD.Growth_rate;

         // Only Mov_type 0 rows are taken, and rows with Local_dest 4 are left out here, though
         // not in the roundabout loop. OrderBy is stable, so if two old rows share a Local_dest,
         // the one later in the old order is written last and its values remain.
         foreach (ModelV9.Model_movement_vehicle_od_signalised oldMovVehOD_Signals in oldModel.Model_movement_vehicle_od_signaliseds.Where(o => o.Mov_type == 0 && o.Local_dest != 4).OrderBy(o => o.Local_dest))
         {
            AlroVex.SI.Resources.Model_movement_vehicle_od_signalised newSignals = newModel.Model_movement_vehicle_od_signaliseds.First(o => (int)o.Mov_type == oldMovVehOD_Signals.Mov_type && (int)o.Local_dest == oldMovVehOD_Signals.Local_dest);
            newSignals.Critical_gap = oldMovVehOD_Signals.Critical_gap;
            newSignals.Followup_headway = oldMovVehOD_Signals.Followup_headway;
            newSignals.End_departures = oldMovVehOD_Signals.End_departures;
            newSignals.Exit_flow_effect = oldMovVehOD_Signals.Exit_flow_effect;
            newSignals.Percent_opposed_by_nearest = oldMovVehOD_Signals.Percent_opposed_by_nearest;
         }

         foreach (ModelV9.Model_movement_vehicle_od_roundabout oldMovVehOD_Rou in oldModel.Model_movement_vehicle_od_roundabouts.Where(o => o.Mov_type == 0).OrderBy(o => o.Local_dest))
         {
            AlroVex.SI.Resources.Model_movement_vehicle_od_roundabout newRou = newModel.Model_movement_vehicle_od_roundabouts.First(o => (int)o.Mov_type == oldMovVehOD_Rou.Mov_type && (int)o.Local_dest == oldMovVehOD_Rou.Local_dest);
            newRou.Is_gap_acceptance_usergiven = oldMovVehOD_Rou.Is_gap_acceptance_usergiven;
            newRou.Critical_gap = oldMovVehOD_Rou.Critical_gap;
            newRou.Followup_headway = oldMovVehOD_Rou.Followup_headway;
            newRou.Minimum_departures = oldMovVehOD_Rou.Minimum_departures;
            newRou.Exit_flow_effect = oldMovVehOD_Rou.Exit_flow_effect;
            newRou.Percent_opposed_by_nearest = oldMovVehOD_Rou.Percent_opposed_by_nearest;
         }

         // The sign-controlled rows come from ModelMovVehODSignControl_GapAcceptance on the old
         // model rather than from a filter here. Each row is matched by Mov_type and Local_dest in
         // the same way as above.
         foreach (ModelV9.Model_movement_vehicle_od_signcontrolled oldMovVehOD_Sign in oldModel.ModelMovVehODSignControl_GapAcceptance)
         {
            AlroVex.SI.Resources.Model_movement_vehicle_od_signcontrolled newSign = newModel.Model_movement_vehicle_od_signcontrolleds.First(o => (int)o.Mov_type == oldMovVehOD_Sign.Mov_type && (int)o.Local_dest == oldMovVehOD_Sign.Local_dest);
            newSign.Is_TWSC_adj_applied = oldMovVehOD_Sign.Is_TWSC_adj_applied;
            newSign.Critical_gap = oldMovVehOD_Sign.Critical_gap;
            newSign.Followup_headway = oldMovVehOD_Sign.Followup_headway;
            newSign.Minimum_departures = oldMovVehOD_Sign.Minimum_departures;
            newSign.Exit_flow_effect = oldMovVehOD_Sign.Exit_flow_effect;
            newSign.Percent_opposed_by_nearest = oldMovVehOD_Sign.Percent_opposed_by_nearest;
         }

         // These pedestrian-effect settings come from the same first vehicle OD record that was
         // read at the top of the method.
         newMovVehOD.Opposing_ped_effect_option_signals = oldMovVehOD.Opposing_ped_effect_option_signals;
         newMovVehOD.Opposing_ped_effect_start_loss = oldMovVehOD.Opposing_ped_effect_start_loss;
         newMovVehOD.Opposing_ped_effect_option = oldMovVehOD.Opposing_ped_effect_option;
         newMovVehOD.Zebra_ped_gap_acceptance_option = oldMovVehOD.Zebra_ped_gap_acceptance_option;
         newMovVehOD.Zebra_ped_critical_gap = oldMovVehOD.Zebra_ped_critical_gap;
         newMovVehOD.Zebra_ped_followup_headway = oldMovVehOD.Zebra_ped_followup_headway;
         newMovVehOD.Zebra_ped_minimum_departures = oldMovVehOD.Zebra_ped_minimum_departures;
      }

      /// <summary>
      /// Copies the first old pedestrian movement record field by field onto ModelMovementPed;
      /// First throws if the old list is empty.
      /// </summary>
      private static void ConvertModelMovPed(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_movement_ped oldPed = oldModel.Model_movement_peds.First();
         AlroVex.SI.Resources.Model_movement_ped newPed = newModel.ModelMovementPed;
         newPed.Volume = oldPed.Volume;
         newPed.Peak_flow_factor = oldPed.Peak_flow_factor;
         newPed.Flow_scale = oldPed.Flow_scale;
         newPed.Growth_rate = oldPed.Growth_rate;
         newPed.Crossing_distance_user = oldPed.Crossing_distance_user;
         newPed.Crossing_distance = oldPed.Crossing_distance;
         newPed.Conflict_zone_length_user = oldPed.Conflict_zone_length_user;
         newPed.Conflict_zone_length = oldPed.Conflict_zone_length;
         newPed.Opposing_ped_factor = oldPed.Opposing_ped_factor;
         newPed.Practical_degree_of_saturation_user = oldPed.Practical_degree_of_saturation_user;
         newPed.Practical_degree_of_saturation = oldPed.Practical_degree_of_saturation;
         newPed.Saturation_flow_rate = oldPed.Saturation_flow_rate;
         newPed.Walking_speed = oldPed.Walking_speed;
         newPed.Approach_distance = oldPed.Approach_distance;
         newPed.Exit_distance = oldPed.Exit_distance;
         newPed.Queue_space = oldPed.Queue_space;
         newPed.Minimum_green_time_user = oldPed.Minimum_green_time_user;
         newPed.Minimum_green_time = oldPed.Minimum_green_time;
         newPed.Maximum_green_time_user = oldPed.Maximum_green_time_user;
         newPed.Maximum_green_time = oldPed.Maximum_green_time;
         newPed.Actuation_option = oldPed.Actuation_option;
         newPed.Actuation_percent = oldPed.Actuation_percent;
         newPed.Is_high_priority = oldPed.Is_high_priority;
         newPed.Clearance1_time_user = oldPed.Clearance1_time_user;
         newPed.Clearance1_time = oldPed.Clearance1_time;
         newPed.Clearance2_time_option = oldPed.Clearance2_time_option;
         newPed.Clearance2_time = oldPed.Clearance2_time;
         newPed.Crossing_speed = oldPed.Crossing_speed;
         newPed.Minimum_walk_time = oldPed.Minimum_walk_time;
         newPed.Minimum_clearance_time = oldPed.Minimum_clearance_time;
         newPed.Clearance2_time = oldPed.Clearance2_time;
         newPed.Start_loss = oldPed.Start_loss;
         newPed.End_gain = oldPed.End_gain;
      }

      /// <summary>
      /// Copies the TWSC critical-gap and follow-up-headway adjustments. New rows are looked up
      /// with FirstOrDefault, so old rows with no counterpart are skipped and unmatched new rows
      /// keep the base values.
      /// </summary>
      private static void ConvertModelTWSCAdjustments(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         // Keeps every row whose Movement_type is not 4, and rows with Movement_type 4 only when
         // Major_num_lane is neither 3 nor 5. For example, (Movement_type 4, lane 3) is skipped,
         // (4, 2) is copied and (1, 3) is copied.
         foreach (ModelV9.Model_twoway_signcontrol_adj_major_num_lane oldAdj in oldModel.Model_twoway_signcontrol_adj_major_num_lanes.Where(o => o.Movement_type != 4 || (o.Major_num_lane != 3 && o.Major_num_lane != 5)))
         {
            AlroVex.SI.Resources.Model_twoway_signcontrol_adj_major_num_lane newAdj = newModel.Model_twoway_signcontrol_adj_major_num_lanes.FirstOrDefault(o => o.Major_num_lane == oldAdj.Major_num_lane && o.Movement_type == oldAdj.Movement_type);
            if (newAdj != null)
            {
               newAdj.Critical_gap_adj = oldAdj.Critical_gap_adj;
               newAdj.Followup_headway_adj = oldAdj.Followup_headway_adj;
            }
         }

         // Geometry/control rows of Type 5 and 6 are not copied, so their new values stay as in
         // the base model.
         foreach (ModelV9.Model_twoway_signcontrol_adj_geometry_control oldAdj in oldModel.Model_twoway_signcontrol_adj_geometry_controls.Where(i => i.Type != 5 && i.Type != 6))
         {
            AlroVex.SI.Resources.Model_twoway_signcontrol_adj_geometry_control newAdj = newModel.Model_twoway_signcontrol_adj_geometry_controls.FirstOrDefault(o => o.Type == oldAdj.Type);
            if (newAdj != null)
            {
               newAdj.Critical_gap_adj = oldAdj.Critical_gap_adj;
               newAdj.Followup_headway_adj = oldAdj.Followup_headway_adj;
            }
         }
      }

      /// <summary>
      /// Copies two sequence/phase pairs, chosen by Sitetype 0 and 7, into the ordinary and the
      /// metered-roundabout objects. It then copies the phase-movement timing from the first
      /// vehicle OD record. Every lookup uses First and throws if its Sitetype is absent.
      /// </summary>
      private static void ConvertModelSequence(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_sequence oldSequence = oldModel.Model_sequences.First(s => s.Sitetype == 0);
         AlroVex.SI.Resources.Model_sequence newSequence = newModel.ModelSequence;
         newSequence.Practical_max_cycle_time = oldSequence.Practical_max_cycle_time;
         newSequence.Practical_cycle_rounding = oldSequence.Practical_cycle_rounding;
         newSequence.Optimum_cycle_time_lower_user = oldSequence.Optimum_cycle_time_lower_user;
         newSequence.Optimum_cycle_time_lower = oldSequence.Optimum_cycle_time_lower;
         newSequence.Optimum_cycle_time_upper = oldSequence.Optimum_cycle_time_upper;
         newSequence.Optimum_cycle_time_increment = oldSequence.Optimum_cycle_time_increment;
         newSequence.Optimum_max_green_percent_lower = oldSequence.Optimum_max_green_percent_lower;
         newSequence.Optimum_max_green_percent_upper = oldSequence.Optimum_max_green_percent_upper;
         newSequence.Optimum_max_green_percent_increment = oldSequence.Optimum_max_green_percent_increment;
         newSequence.Usergiven_cycle_time = oldSequence.Usergiven_cycle_time;
         newSequence.Actuated_max_green_major_mov = oldSequence.Actuated_max_green_major_mov;
         newSequence.Actuated_max_green_minor_mov = oldSequence.Actuated_max_green_minor_mov;
         newSequence.Actuated_gap_major_mov = oldSequence.Actuated_gap_major_mov;
         newSequence.Actuated_gap_minor_mov = oldSequence.Actuated_gap_minor_mov;
         newSequence.Eff_det_zone_len_major_mov = oldSequence.Eff_det_zone_len_major_mov;
         newSequence.Eff_det_zone_len_minor_mov = oldSequence.Eff_det_zone_len_minor_mov;
         newSequence.Lane_blockage_effect_option = oldSequence.Lane_blockage_effect_option;
         newSequence.Green_split_priority_option = oldSequence.Green_split_priority_option;

         ModelV9.Model_phase oldPhase = oldModel.Model_phases.First(p => p.Sitetype == 0);
         AlroVex.SI.Resources.Model_phase newPhase = newModel.ModelPhase;
         newPhase.Yellow_time = oldPhase.Yellow_time;
         newPhase.All_red_time = oldPhase.All_red_time;

         // The metered sequence takes only the cycle-time fields; its green-percent, actuated and
         // detector fields stay at the base values.
         ModelV9.Model_sequence oldMeteredSequence = oldModel.Model_sequences.First(s => s.Sitetype == 7);
         AlroVex.SI.Resources.Model_sequence newMeteredSequence = newModel.ModelSequenceMeteredRoundabout;
         newMeteredSequence.Practical_max_cycle_time = oldMeteredSequence.Practical_max_cycle_time;
         newMeteredSequence.Practical_cycle_rounding = oldMeteredSequence.Practical_cycle_rounding;
         newMeteredSequence.Optimum_cycle_time_lower_user = oldMeteredSequence.Optimum_cycle_time_lower_user;
         newMeteredSequence.Optimum_cycle_time_lower = oldMeteredSequence.Optimum_cycle_time_lower;
         newMeteredSequence.Optimum_cycle_time_upper = oldMeteredSequence.Optimum_cycle_time_upper;
         newMeteredSequence.Optimum_cycle_time_increment = oldMeteredSequence.Optimum_cycle_time_increment;
         newMeteredSequence.Usergiven_cycle_time = oldMeteredSequence.Usergiven_cycle_time;

         // The metered phase also takes Minimum_time, which is not copied for the Sitetype 0
         // phase.
         ModelV9.Model_phase oldMeteredPhase = oldModel.Model_phases.First(p => p.Sitetype == 7);
         AlroVex.SI.Resources.Model_phase newMeteredPhase = newModel.ModelPhaseMeteredRoundabout;
         newMeteredPhase.Yellow_time = oldMeteredPhase.Yellow_time;
         newMeteredPhase.All_red_time = oldMeteredPhase.All_red_time;
         newMeteredPhase.Minimum_time = oldMeteredPhase.Minimum_time;

         // oldModel keeps these two phase-movement times on its vehicle OD record, and its
         // Late_release value is stored into the new Late_start.
         ModelV9.Model_movement_vehicle_od oldMovVehOD = oldModel.Model_movement_vehicle_ods.First();
         AlroVex.SI.Resources.Model_phasemovement_vehicle newPhaseMovement = newModel.ModelPhaseMovementVehicle;
         newPhaseMovement.Early_cutoff = oldMovVehOD.Early_cutoff;
         newPhaseMovement.Late_start = oldMovVehOD.Late_release;
      }

      /// <summary>
      /// Copies the first network record and each per-class network row. Per-class rows are matched
      /// by MC_class with First, so an old class that is missing from the new model's network rows
      /// throws. Ordering by MC_class only decides the order of the writes.
      /// </summary>
      private static void ConvertModelNetwork(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_Network oldNetwork = oldModel.Model_Networks.First();
         AlroVex.SI.Resources.Model_Network newNetwork = newModel.ModelNetwork;
         newNetwork.Category = oldNetwork.Category;
         newNetwork.LOSMethod = oldNetwork.LOSMethod;
         newNetwork.LOSTarget = oldNetwork.LOSTarget;
         newNetwork.Performance_measure = oldNetwork.Performance_measure;
         newNetwork.IsPlatoonDispersionApplied = oldNetwork.IsPlatoonDispersionApplied;
         newNetwork.MultiRoutesSummaryOption = oldNetwork.MultiRoutesSummaryOption;
         foreach (ModelV9.Model_Network_mc oldNetworkMC in oldModel.Model_Network_mcs.OrderBy(o => o.MC_class))
         {
            AlroVex.SI.Resources.Model_Network_mc newNetworkMC = newModel.Model_Network_mcs.First(o => o.MC_class == oldNetworkMC.MC_class);
            newNetworkMC.DesiredSpeedMethod = oldNetworkMC.DesiredSpeedMethod;
            newNetworkMC.DesiredSpeed = oldNetworkMC.DesiredSpeed;
            newNetworkMC.LowerLimitOfSpeedEfficiency = oldNetworkMC.LowerLimitOfSpeedEfficiency;
         }

         newNetwork.Peakflowperiod = oldNetwork.Peakflowperiod;
         newNetwork.Site_los_method = oldNetwork.Site_los_method;
         newNetwork.Percentile_queue_option = oldNetwork.Percentile_queue_option;
         newNetwork.Percentile_queue = oldNetwork.Percentile_queue;
         newNetwork.HoursPerYear = oldNetwork.HoursPerYear;
         newNetwork.CostUnit = oldNetwork.CostUnit;
         newNetwork.IsShortlaneQueueStorageRatioIncl = oldNetwork.IsShortlaneQueueStorageRatioIncl;
         newNetwork.MaxIterations = oldNetwork.MaxIterations;
         newNetwork.StoppingDxPercent = oldNetwork.StoppingDxPercent;
         newNetwork.Practical_max_cycle_time = oldNetwork.Practical_max_cycle_time;
         newNetwork.Practical_cycle_rounding = oldNetwork.Practical_cycle_rounding;
         newNetwork.Optimum_cycle_time_lower_user = oldNetwork.Optimum_cycle_time_lower_user;
         newNetwork.Optimum_cycle_time_lower = oldNetwork.Optimum_cycle_time_lower;
         newNetwork.Optimum_cycle_time_upper = oldNetwork.Optimum_cycle_time_upper;
         newNetwork.Optimum_cycle_time_increment = oldNetwork.Optimum_cycle_time_increment;
         newNetwork.NetworkCycleTime = oldNetwork.NetworkCycleTime;
         newNetwork.SpeedEfficiencyLOSUpperLimit_B = oldNetwork.SpeedEfficiencyLOSUpperLimit_B;
         newNetwork.SpeedEfficiencyLOSUpperLimit_C = oldNetwork.SpeedEfficiencyLOSUpperLimit_C;
         newNetwork.SpeedEfficiencyLOSUpperLimit_D = oldNetwork.SpeedEfficiencyLOSUpperLimit_D;
         newNetwork.SpeedEfficiencyLOSUpperLimit_E = oldNetwork.SpeedEfficiencyLOSUpperLimit_E;
         newNetwork.SpeedEfficiencyLOSUpperLimit_F = oldNetwork.SpeedEfficiencyLOSUpperLimit_F;
      }

      /// <summary>
      /// Follows the same pattern as ConvertModelNetwork for the first route record and its
      /// per-class rows; a class absent from newModel.Model_Route_mcs throws.
      /// </summary>
      private static void ConvertModelRoute(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_Route oldRoute = oldModel.Model_Routes.First();
         AlroVex.SI.Resources.Model_Route newRoute = newModel.ModelRoute;
         newRoute.LOSMethod = oldRoute.LOSMethod;
         newRoute.LOSTarget = oldRoute.LOSTarget;
         foreach (ModelV9.Model_Route_mc oldRouteMC in oldModel.Model_Route_mcs.OrderBy(o => o.MC_class))
         {
            AlroVex.SI.Resources.Model_Route_mc newRouteMC = newModel.Model_Route_mcs.First(o => o.MC_class == oldRouteMC.MC_class);
            newRouteMC.DesiredSpeedMethod = oldRouteMC.DesiredSpeedMethod;
            newRouteMC.DesiredSpeed = oldRouteMC.DesiredSpeed;
            newRouteMC.LowerLimitOfSpeedEfficiency = oldRouteMC.LowerLimitOfSpeedEfficiency;
         }

         newRoute.RouteSummaryOption = oldRoute.RouteSummaryOption;
         newRoute.Is_time_distance_reverse_included = oldRoute.Is_time_distance_reverse_included;
         newRoute.ShowSecondaryPlatoons = oldRoute.ShowSecondaryPlatoons;
         newRoute.Time_distance_direction = oldRoute.Time_distance_direction;
      }

      /// <summary>
      /// Copies roundabout leg geometry for the two-lane and one-lane records, plus the HCM
      /// calibration records. The two-lane, one-lane, HCM2010 and HCM6 records are dereferenced
      /// without a null check on either side. The two extended HCM6 records are copied only when
      /// the old model has them; otherwise the new ones keep the base values.
      /// </summary>
      private static void ConvertModelLegRoundabout(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_leg_roundabout oldTwoLanes = oldModel.ModelLegRoundabout_TwoLanes;
         ModelV9.Model_leg_roundabout oldOneLane = oldModel.ModelLegRoundabout_OneLane;
         AlroVex.SI.Resources.Model_leg_roundabout newTwoLanes = newModel.ModelLegRoundabout_TwoLanes;
         AlroVex.SI.Resources.Model_leg_roundabout newOneLane = newModel.ModelLegRoundabout_OneLane;
         ModelV9.Model_leg_rou_hcm oldHCM2010 = oldModel.ModelLegRouHCM2010;
         ModelV9.Model_leg_rou_hcm oldHCM6 = oldModel.ModelLegRouHCM6;
         AlroVex.SI.Resources.Model_leg_rou_hcm newHCM2010 = newModel.ModelLegRouHCM2010;
         AlroVex.SI.Resources.Model_leg_rou_hcm newHCM6 = newModel.ModelLegRouHCM6;
         ModelV9.Model_leg_rou_hcm oldHCM6Extended1 = oldModel.ModelLegRouHCM6Extended1;
         ModelV9.Model_leg_rou_hcm oldHCM6Extended2 = oldModel.ModelLegRouHCM6Extended2;
         AlroVex.SI.Resources.Model_leg_rou_hcm newHCM6Extended1 = newModel.ModelLegRouHCM6Extended1;
         AlroVex.SI.Resources.Model_leg_rou_hcm newHCM6Extended2 = newModel.ModelLegRouHCM6Extended2;

         newTwoLanes.Num_circulating_lanes = oldTwoLanes.Num_circulating_lanes;
         newTwoLanes.Circulating_width = oldTwoLanes.Circulating_width;
         newTwoLanes.Island_diameter = oldTwoLanes.Island_diameter;
         newTwoLanes.Inscribed_diameter_user = oldTwoLanes.Inscribed_diameter_user;
         newTwoLanes.Inscribed_diameter = oldTwoLanes.Inscribed_diameter;
         newTwoLanes.Entry_radius = oldTwoLanes.Entry_radius;
         newTwoLanes.Entry_angle = oldTwoLanes.Entry_angle;
         newTwoLanes.Environment_factor = oldTwoLanes.Environment_factor;
         newTwoLanes.Entry_circ_adj = oldTwoLanes.Entry_circ_adj;
         // Environment_factor_user is derived, not copied. It is true when the copied factor
         // differs from a reference value, which is 1.2 for base model ids 5 and 6 and 1 for any
         // other id. For example, id 5 with factor 1.2f gives false, id 5 with 1.0f gives true,
         // and id 2 with 1.0f gives false. The comparison is exact, and the id is read from
         // newModel, which this importer never assigns.
         if (newModel.Base_model_id == 5 || newModel.Base_model_id == 6)
         {
            newTwoLanes.Environment_factor_user = newTwoLanes.Environment_factor != 1.2f;
         }
         else
         {
            newTwoLanes.Environment_factor_user = newTwoLanes.Environment_factor != 1f;
         }

         newOneLane.Num_circulating_lanes = oldOneLane.Num_circulating_lanes;
         newOneLane.Circulating_width = oldOneLane.Circulating_width;
         newOneLane.Island_diameter = oldOneLane.Island_diameter;
         newOneLane.Inscribed_diameter_user = oldOneLane.Inscribed_diameter_user;
         newOneLane.Inscribed_diameter = oldOneLane.Inscribed_diameter;
         newOneLane.Entry_radius = oldOneLane.Entry_radius;
         newOneLane.Entry_angle = oldOneLane.Entry_angle;
         newOneLane.Environment_factor = oldOneLane.Environment_factor;
         newOneLane.Entry_circ_adj = oldOneLane.Entry_circ_adj;
         // Applies the same reference-value rule to the one-lane record.
         if (newModel.Base_model_id == 5 || newModel.Base_model_id == 6)
         {
            newOneLane.Environment_factor_user = newOneLane.Environment_factor != 1.2f;
         }
         else
         {
            newOneLane.Environment_factor_user = newOneLane.Environment_factor != 1f;
         }

         // HCM2010 takes only its calibration factor and entry adjustment. The a/b parameters
         // below are copied for HCM6 and its extended records, but not for HCM2010.
         newHCM2010.Model_calib_factor = oldHCM2010.Model_calib_factor;
         newHCM2010.Entry_circ_adj = oldHCM2010.Entry_circ_adj;
         newHCM6.Model_calib_factor = oldHCM6.Model_calib_factor;
         newHCM6.Entry_circ_adj = oldHCM6.Entry_circ_adj;
         if (oldHCM6Extended1 != null)
         {
            newHCM6Extended1.Model_calib_factor = oldHCM6Extended1.Model_calib_factor;
            newHCM6Extended1.Entry_circ_adj = oldHCM6Extended1.Entry_circ_adj;
         }

         if (oldHCM6Extended2 != null)
         {
            newHCM6Extended2.Model_calib_factor = oldHCM6Extended2.Model_calib_factor;
            newHCM6Extended2.Entry_circ_adj = oldHCM6Extended2.Entry_circ_adj;
         }

         ConvertModelLegRouHCM(oldHCM6, newHCM6);
         if (oldHCM6Extended1 != null)
         {
            ConvertModelLegRouHCM(oldHCM6Extended1, newHCM6Extended1);
         }

         if (oldHCM6Extended2 != null)
         {
            ConvertModelLegRouHCM(oldHCM6Extended2, newHCM6Extended2);
         }
      }

      /// <summary>
      /// Copies the ten a/b parameters covering the single- and multi-circulating-lane and single-
      /// and multi-entry-lane cases, with dominant and subdominant variants. Both arguments are
      /// dereferenced without checks, so each must be non-null.
      /// </summary>
      private static void ConvertModelLegRouHCM(ModelV9.Model_leg_rou_hcm oldLegRouHCM, AlroVex.SI.Resources.Model_leg_rou_hcm newLegRouHCM)
      {
         newLegRouHCM.Single_circ_single_entry_param_a = oldLegRouHCM.Single_circ_single_entry_param_a;
         newLegRouHCM.Single_circ_single_entry_param_b = oldLegRouHCM.Single_circ_single_entry_param_b;
         newLegRouHCM.Single_circ_multi_entry_param_a = oldLegRouHCM.Single_circ_multi_entry_param_a;
         newLegRouHCM.Single_circ_multi_entry_param_b = oldLegRouHCM.Single_circ_multi_entry_param_b;
         newLegRouHCM.Multi_circ_single_entry_param_a = oldLegRouHCM.Multi_circ_single_entry_param_a;
         newLegRouHCM.Multi_circ_single_entry_param_b = oldLegRouHCM.Multi_circ_single_entry_param_b;
         newLegRouHCM.Multi_circ_multi_entry_dominant_param_a = oldLegRouHCM.Multi_circ_multi_entry_dominant_param_a;
         newLegRouHCM.Multi_circ_multi_entry_dominant_param_b = oldLegRouHCM.Multi_circ_multi_entry_dominant_param_b;
         newLegRouHCM.Multi_circ_multi_entry_subdominant_param_a = oldLegRouHCM.Multi_circ_multi_entry_subdominant_param_a;
         newLegRouHCM.Multi_circ_multi_entry_subdominant_param_b = oldLegRouHCM.Multi_circ_multi_entry_subdominant_param_b;
      }

      /// <summary>
      /// Copies the Type 1 gap-acceptance row, where First throws on either side if the row is
      /// missing. It then derives two flags from the old rows.
      /// </summary>
      private static void ConvertModelOtherData(ModelV9.Model oldModel, AlroVex.SI.Resources.Model newModel)
      {
         ModelV9.Model_gapacceptance_specific_app oldGapAcceptance = oldModel.Model_gapacceptance_specific_apps.First(o => o.Type == 1);
         AlroVex.SI.Resources.Model_gapacceptance_specific_app newGapAcceptance = newModel.Model_gapacceptance_specific_apps.First(o => o.Type == 1);
         newGapAcceptance.Critical_gap = oldGapAcceptance.Critical_gap;
         newGapAcceptance.Followup_headway = oldGapAcceptance.Followup_headway;
         newGapAcceptance.Minimum_departures = oldGapAcceptance.Minimum_departures;
         newGapAcceptance.End_departures = oldGapAcceptance.End_departures;
         newGapAcceptance.Exit_flow_effect = oldGapAcceptance.Exit_flow_effect;
         newGapAcceptance.Percent_opposed_by_nearest = oldGapAcceptance.Percent_opposed_by_nearest;

         // Collapses the per-row TWSC flags into one model flag, which is true only if every old
         // sign-controlled row has Is_TWSC_adj_applied. Enumerable.All returns true on an empty
         // list, so a model with no such rows also sets true. For example, three rows with true,
         // true and false give false.
         newModel.Is_TWSC_Calibration_Applied = oldModel.Model_movement_vehicle_od_signcontrolleds.All(o => o.Is_TWSC_adj_applied);

         // The walk-time flag is reduced with All over old rows with Sitetype 0 or 5: one false
         // row makes it false, and no such rows make it true. The single result is written to both
         // the Signalised and the Roundabout site entries.
         bool isWalkTimeExtended = oldModel.Model_site_bytypes.Where(o => o.Sitetype == 0 || o.Sitetype == 5).All(o => o.Is_walk_time_extended);
         newModel.GetModelSiteByType(enumSIIntersectionTypes.Signalised).Is_walk_time_extended = isWalkTimeExtended;
         newModel.GetModelSiteByType(enumSIIntersectionTypes.Roundabout).Is_walk_time_extended = isWalkTimeExtended;
      }
   }
}
