/*
 * Picks single records, and one filtered sequence, out of the model's child record collections by
 * fixed code values, so callers can reach a specific entry without repeating the query. Each
 * single-record getter reruns FirstOrDefault on every read and returns null when nothing matches;
 * later matches are ignored. TryToAddNewData uses ModelSiteModelSetting to set a flag on the first
 * site setting record, based on Modified_version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlroVex.SI.Convert.ResModel.ModelV9 {

    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged {

        public Model_leg_roundabout ModelLegRoundabout_TwoLanes {
            get {
                // Matches on entry lane count only, so if several legs share a count, the first in
                // collection order wins.
                return Model_leg_roundabouts.FirstOrDefault(o => o.Num_entry_lanes == 2);
            }
        }

        public Model_leg_roundabout ModelLegRoundabout_OneLane {
            get {
                return Model_leg_roundabouts.FirstOrDefault(o => o.Num_entry_lanes == 1);
            }
        }

        /// <summary>
        /// The four HCM getters differ only in the Hcm_model code they match, 1 through 4; a code
        /// with no record yields null.
        /// </summary>
        public Model_leg_rou_hcm ModelLegRouHCM2010 {
            get {
                return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 1);
            }
        }

        public Model_leg_rou_hcm ModelLegRouHCM6 {
            get {
                return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 2);
            }
        }

        public Model_leg_rou_hcm ModelLegRouHCM6Extended1 {
            get {
                return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 3);
            }
        }

        public Model_leg_rou_hcm ModelLegRouHCM6Extended2 {
            get {
                return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 4);
            }
        }

        public Model_movement_vehicle_od_awsc ModelMovementVehicleODAWSC_Through {
            get {
                return Model_movement_vehicle_od_awscs.FirstOrDefault(o => o.Local_dest == 4);
            }
        }

        /// <summary>
        /// Unlike the AWSC getter, the roundabout, signalised and sign-controlled getters also
        /// require Mov_type 0 alongside Local_dest 4.
        /// </summary>
        public Model_movement_vehicle_od_roundabout ModelMovementVehicleODRoundabout_Through {
            get {
                return Model_movement_vehicle_od_roundabouts.FirstOrDefault(o => o.Mov_type == 0 && o.Local_dest == 4);
            }
        }

        public Model_movement_vehicle_od_signalised ModelMovementVehicleODSignalised_Through {
            get {
                return Model_movement_vehicle_od_signaliseds.FirstOrDefault(o => o.Mov_type == 0 && o.Local_dest == 4);
            }
        }

        public Model_movement_vehicle_od_signcontrolled ModelMovementVehicleODSignControlled_Through {
            get {
                return Model_movement_vehicle_od_signcontrolleds.FirstOrDefault(o => o.Mov_type == 0 && o.Local_dest == 4);
            }
        }

        public IEnumerable<Model_movement_vehicle_od_signcontrolled> ModelMovVehODSignControl_GapAcceptance {
            get {

                // Keeps Mov_type 0 records with Local_dest 0, 2, 4 or 6, plus Mov_type 2 records
                // with Local_dest 0 and one more Local_dest picked by Base_model_id: 6 when it is
                // 1, 2 or 3, otherwise 2. Example: with Base_model_id 5, Mov_type 2 records with
                // Local_dest 0 or 2 pass. The query is deferred and reruns on each enumeration,
                // sorted by Mov_type then Local_dest.
                return Model_movement_vehicle_od_signcontrolleds
                    .Where(m =>
                        (m.Mov_type == 0 && (m.Local_dest == 0 || m.Local_dest == 2 || m.Local_dest == 4 || m.Local_dest == 6))
                        || (m.Mov_type == 2 && m.Local_dest == 0)
                        || (m.Mov_type == 2 && ((Base_model_id == 1 || Base_model_id == 3 || Base_model_id == 2) ? m.Local_dest == 6 : m.Local_dest == 2)))
                    .OrderBy(o => o.Mov_type).ThenBy(o => o.Local_dest);

            }

        }

        public Model_site_modelsetting ModelSiteModelSetting {
            get {
                // Takes the first setting record, or null when the collection is empty.
                return Model_site_modelsettings.FirstOrDefault();
            }
        }

        /// <summary>
        /// Updates Models in older SITE files with a new fields used in parameter calculations
        /// </summary>
        public void TryToAddNewData() {

            try {

                // The Version constructor throws on a null or malformed string, which sends
                // control to the catch block.
                Version dataModelVersion = new Version(Modified_version);

                if (dataModelVersion > new Version("9.0.0.0") && dataModelVersion < new Version("9.1.0.182")) {
                    ModelSiteModelSetting.Shortlane_upstream_delay_stops_included = true;
                }

            }
            catch {
                // An unparseable version is handled like an in-range one, but the flag is set only
                // when a setting record exists.
                if (ModelSiteModelSetting != null) {
                    ModelSiteModelSetting.Shortlane_upstream_delay_stops_included = true;
                }
            }
        }

    }
}
