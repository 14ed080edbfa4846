/*
 * Converts the model reference of a version-9 site or network into the new data model, and copies
 * a whole v9 site into a new Site. A signature that matches one of the six built-in models is
 * carried over as it is. Any other signature is looked up in the old project's custom model
 * repository, and ConvertModel decompresses that stored model and adds it to the new project
 * unless the new project already holds that signature. ConvertSite calls ConvertModel first, then
 * assigns the signature, seeds defaults from the intersection type, copies fields by reflection,
 * and runs the leg, movement, priority, sequence and analysis conversions in a fixed order. When
 * _keepNewDefaults is set, the parameter, setting and gap-acceptance conversions are skipped.
 */
using AlroVex.SI.Convert.ResModel;
using AlroVex.SI.Convert.SIP.DataV9;
using Leg = AlroVex.SI.Convert.SIP.DataV9.Leg;
using Network = AlroVex.SI.Convert.SIP.DataV9.Network;
using Project = AlroVex.SI.Convert.SIP.DataV9.Project;
using Repository_model_custom = AlroVex.SI.Convert.SIP.DataV9.Repository_model_custom;
using Site = AlroVex.SI.Convert.SIP.DataV9.Site;
using AlroVex.SI.Resources;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace AlroVex.SI.Convert.SIP
{
    partial class SIP9Importer
    {
        // Attributes...


        // Private methods...

        private void ConvertSiteModel(Site oldSite, AlroVex.SI.Data.Site newSite) 
        {
            // A match against any of the six built-in signatures marks the site as a non-user
            // model and copies the signature unchanged.
            if (oldSite.Modelsignature == AlroVex.SI.Resources.SIResourceManager.NewSouthWalesModel.Signature ||
                oldSite.Modelsignature == AlroVex.SI.Resources.SIResourceManager.NewZealandModel.Signature ||
                oldSite.Modelsignature == AlroVex.SI.Resources.SIResourceManager.StandardLeftModel.Signature ||
                oldSite.Modelsignature == AlroVex.SI.Resources.SIResourceManager.StandardRightModel.Signature ||
                oldSite.Modelsignature == AlroVex.SI.Resources.SIResourceManager.USHCMMetricModel.Signature ||
                oldSite.Modelsignature == AlroVex.SI.Resources.SIResourceManager.USHCMUSUnitsModel.Signature)
            {
                // Signature is valid, it's a native model
                newSite.Isusermodel = false;
                newSite.Modelsignature = oldSite.Modelsignature;
            }
            else
            {
                // The lookup uses _oldDB.CurrentProject, not oldSite.Project. If no repository
                // entry matches, Isusermodel and Modelsignature on newSite are left as they were.
                Repository_model_custom oldRepositoryModel = _oldDB.CurrentProject.Repository_model_customs.FirstOrDefault(r => r.Modelsignature == oldSite.Modelsignature);
                bool isCustomized = oldRepositoryModel != null;

                if (isCustomized)
                {
                    // The matching model must exist in SIResourceManager.Models under the same
                    // signature, otherwise the conversion aborts with an exception; when found,
                    // the site is flagged as non-user.
                    Model model = AlroVex.SI.Resources.SIResourceManager.Models.FirstOrDefault(m => m.Signature == oldRepositoryModel.Modelsignature);
                    if (model == null) throw new System.Exception(string.Format("Could not find a new Model which ID is {0}", oldRepositoryModel.Modelsignature));

                    newSite.Isusermodel = false;
                    newSite.Modelsignature = model.Signature;
                }
            }
        }

        /// <summary>
        /// Follows the same lookup as ConvertSiteModel, but only sets the network's signature
        /// because networks have no user-model flag.
        /// </summary>
        private void ConvertNetworkModel(Network oldNetwork, AlroVex.SI.Data.Network newNetwork) 
        {
            if (oldNetwork.ModelSignature == AlroVex.SI.Resources.SIResourceManager.NewSouthWalesModel.Signature ||
                oldNetwork.ModelSignature == AlroVex.SI.Resources.SIResourceManager.NewZealandModel.Signature ||
                oldNetwork.ModelSignature == AlroVex.SI.Resources.SIResourceManager.StandardLeftModel.Signature ||
                oldNetwork.ModelSignature == AlroVex.SI.Resources.SIResourceManager.StandardRightModel.Signature ||
                oldNetwork.ModelSignature == AlroVex.SI.Resources.SIResourceManager.USHCMMetricModel.Signature ||
                oldNetwork.ModelSignature == AlroVex.SI.Resources.SIResourceManager.USHCMUSUnitsModel.Signature) 
            {
                // Signature is valid, it's a native model
                newNetwork.ModelSignature = oldNetwork.ModelSignature;
            }
            else
            {
                Repository_model_custom oldRepositoryModel = _oldDB.CurrentProject.Repository_model_customs.FirstOrDefault(r => r.Modelsignature == oldNetwork.ModelSignature);
                bool isCustomized = oldRepositoryModel != null;

                if (isCustomized)
                {
                    Model model = AlroVex.SI.Resources.SIResourceManager.Models.FirstOrDefault(m => m.Signature == oldRepositoryModel.Modelsignature);
                    if (model == null) throw new System.Exception(string.Format("Could not find a new Model which ID is {0}", oldRepositoryModel.Modelsignature));

                    newNetwork.ModelSignature = model.Signature;
                }
            }
        }

        /// <summary>
        /// Adds the custom model behind oldSignature to newProject at most once. Built-in
        /// signatures, signatures already present on newProject and signatures missing from
        /// oldProject's repository all return without changes.
        /// </summary>
        private void ConvertModel(string oldSignature, Project oldProject, AlroVex.SI.Data.Project newProject)
        {
            bool isNativeModel = oldSignature == AlroVex.SI.Resources.SIResourceManager.NewSouthWalesModel.Signature ||
                oldSignature == AlroVex.SI.Resources.SIResourceManager.NewZealandModel.Signature ||
                oldSignature == AlroVex.SI.Resources.SIResourceManager.StandardLeftModel.Signature ||
                oldSignature == AlroVex.SI.Resources.SIResourceManager.StandardRightModel.Signature ||
                oldSignature == AlroVex.SI.Resources.SIResourceManager.USHCMMetricModel.Signature ||
                oldSignature == AlroVex.SI.Resources.SIResourceManager.USHCMUSUnitsModel.Signature;

            // Built-in models are never stored in the project repository.
            if (isNativeModel) return;

            // Add new customized model if needed
            if (newProject.Repository_model_customs.Any(m => m.Modelsignature == oldSignature))
            {
                // New ID is already there, do nothing
            }
            else
            {
                // When the old project has no entry for this signature, nothing is added and the
                // site keeps only the signature string.
                Repository_model_custom oldRepositoryModel = oldProject.Repository_model_customs.FirstOrDefault(m => m.Modelsignature == oldSignature);
                bool isCustomized = oldRepositoryModel != null;
                if (!isCustomized) return;

                // MODEL_STREAM from the 'repository_model_custom' in v9 format...
                Model userModel = null;
                // Model_stream holds deflate-compressed bytes. The DeflateStream leaves
                // memoryStream open, and the outer using disposes it afterwards.
                var data = oldRepositoryModel.Model_stream;
                using (MemoryStream memoryStream = new MemoryStream(data))
                {
                    // Decompress stream...
                    using (DeflateStream decompressionStream = new DeflateStream(memoryStream, CompressionMode.Decompress, true))
                    {
                        using (MemoryStream msDecompressed = new MemoryStream())
                        {
                            // The loop reads 1024-byte chunks until Read returns 0. For example,
                            // 2500 decompressed bytes arrive as reads of 1024, 1024 and 452 bytes,
                            // followed by a read of 0 that ends the loop.
                            byte[] chunk = new byte[1024];
                            int bytesRead = decompressionStream.Read(chunk, 0, chunk.Length);

                            while (bytesRead != 0)
                            {
                                msDecompressed.Write(chunk, 0, bytesRead);
                                bytesRead = decompressionStream.Read(chunk, 0, chunk.Length);
                            }

                            // The buffer is rewound because writing left its position at the end,
                            // and the converter would otherwise read nothing.
                            msDecompressed.Position = 0;
                            userModel = Model9Importer.ConvertFromStream(msDecompressed, true);
                        }
                    }
                }
                // The converted model is added only here, inside the branch that found no existing
                // entry, so repeated sites sharing a signature do not add duplicates.
                newProject.AddUserModel(userModel);
            }
        }

        /// <summary>
        /// Each later step builds on the one before it. The model and signature are set first, then
        /// defaults, copied fields, legs, movements and per-analysis-set data, and the default
        /// scenario comes last.
        /// </summary>
        private void ConvertSite(Site oldSite, AlroVex.SI.Data.Site newSite) {

            // Create general stuff...

            ConvertModel(oldSite.Modelsignature, oldSite.Project, newSite.Project);
            // ConvertModel runs before the signature is assigned, so a custom model from the old
            // project is already on the new project when newSite.Model is read. A null Model
            // aborts the conversion.
            newSite.Isusermodel = oldSite.Isusermodel;
            newSite.Modelsignature = oldSite.Modelsignature;
            Model model = newSite.Model;
            if (model == null) throw new System.Exception("Cannot find the new Site's Software Setup data.");

            // Defaults are seeded from the old Sitetype, cast to enumSIIntersectionTypes, before
            // the reflective copy runs.
            newSite.SetDefaultValuesFromModel((AlroVex.SI.Resources.enumSIIntersectionTypes)oldSite.Sitetype);
            AlroVex.SI.Resources.ObjectReflector.CopySIDataClassToClass(oldSite, newSite, false, new string[] {
                "Site_id", "Project_id", "SiteFolder_id", "Name", "Nzrule", "Isusermodel", "Modelsignature", "Position", "DiagnosticStatus",
                "Variable_seq_perf_measure_1", "Variable_seq_perf_measure_2", "Variable_seq_perf_measure_3", "Variable_seq_perf_measure_4", "Variable_seq_perf_measure_5",
                "Created_date_string", "Created_by", "Created_by_company", "Created_version",
                "Modified_date_string", "Modified_by", "Modified_by_company", "Modified_version",
                "Created_by_license_ID", "Created_by_license_category", "Created_by_license_type", "Created_by_license_expiry_type", "Created_by_license_level", "Created_by_source_app_type",
                "Modified_by_license_ID", "Modified_by_license_category", "Modified_by_license_type", "Modified_by_license_expiry_type", "Modified_by_license_level", "Modified_by_source_app_type",
                "Spare_int_1", "Spare_int_2", "Spare_int_3", "Spare_int_4", "Spare_int_5",
                "Spare_real_1", "Spare_real_2", "Spare_real_3", "Spare_real_4", "Spare_real_5" });
            // Created and modified info is initialised after the copy has run.
            newSite.InitialiseCreatedModifiedInfo();

            if (!_keepNewDefaults) {
                ConvertSiteModelParameters(oldSite, newSite);
                ConvertSiteModelSetting(oldSite, newSite);

                // The two flags come from spare integers. A nonzero Spare_int_1 turns the extended
                // HCM6 option on, and a Spare_int_3 of zero includes short-lane upstream delay
                // stops, so Spare_int_3 = 1 leaves them excluded.
                var newOverall = newSite.ModelSetting;
                newOverall.Is_hcm6_extended_applied = oldSite.Spare_int_1 != 0;
                newOverall.Shortlane_upstream_delay_stops_included = oldSite.Spare_int_3 == 0;
            }

            //-------------------

            // Movement classes...

            ConvertMovementClasses(oldSite, newSite);

            //------------------

            float? oldNewDefRABandwidth = newSite.IsRoundabout ? (float?)newSite.Model.ModelSitemodelparameterRoundabout.Def_lane_width_midblock : default;

            // Legs

            foreach (Leg oldLeg in oldSite.SortedLegs) {
                // Each leg is built from model.ModelLeg and added to the site before ConvertLeg
                // fills it. The roundabout default midblock lane width is passed along, and it is
                // null for non-roundabout sites.
                Data.Leg newLeg = new AlroVex.SI.Data.Leg(model.ModelLeg, newSite.Sitecontroltype);
                newSite.AddLeg(newLeg);
                ConvertLeg(oldLeg, newLeg, model, oldNewDefRABandwidth);
            }

            //-------------------

            // Roundabout data for Sites...

            if (newSite.IsRoundabout) {
                // The circulating transition line is converted only after all roundabout legs
                // exist.
                ConvertRoundaboutCircTransitionLine(oldSite, newSite);
            }

            //-------------------

            // Island Connection

            ConvertIslandConnections(oldSite, newSite);

            // Vehicle movement parameters...

            ConvertMovementVehicleODs(oldSite, newSite);

            // Movement behaviour of pedestrians...

            if (!newSite.IsAWS) {
                // Pedestrian movements are skipped for sites whose IsAWS is true.
                ConvertMovementPeds(oldSite, newSite);
            }

            //-------------------

            // Data for each Analysis Set...

            ConvertLaneMovements(oldSite, newSite);

            // Priorities are converted before ResetMovVehODMC and ResetMovControlData run, and
            // sequences and analysis data follow those resets.
            ConvertPrioritiesData(oldSite, newSite);

            newSite.ResetMovVehODMC();
            newSite.ResetMovControlData();

            ConvertSequenes(oldSite, newSite);

            ConvertAnalysisData(oldSite, newSite);

            // Extras...

            if (!_keepNewDefaults) {
                // These extras are converted only when old values replace the new defaults,
                // matching the earlier parameter and setting conversion.
                ConvertGapAcceptSpecificAppData(oldSite, newSite);
                ConvertTWSCAdjData(oldSite, newSite);
            }

            // The default scenario is created last, once all site data is in place.
            newSite.CreateDefaultScenario();
        }
    }
}
