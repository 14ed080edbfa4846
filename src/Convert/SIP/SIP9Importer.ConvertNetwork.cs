/*
 * Converts one old-format network into a new network object. It first sets up the project model
 * and defaults and copies the network's own values by reflection. It then rebuilds, in order, the
 * network sites, the leg connections, the per-class data, the routes with their ordered sites, and
 * the CCGs with their sites' sequences, and ends with the analysis data. The first site loop fills
 * a dictionary keyed by old NetworkSite_id, and every later loop reads from it. Site creation must
 * therefore come first, and any old id missing from it throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SI = AlroVex.SI;
using AlroVex.SI.Convert.SIP.DataV9;
using Network = AlroVex.SI.Convert.SIP.DataV9.Network;
using NetworkCCG = AlroVex.SI.Convert.SIP.DataV9.NetworkCCG;
using NetworkSite = AlroVex.SI.Convert.SIP.DataV9.NetworkSite;
using Route = AlroVex.SI.Convert.SIP.DataV9.Route;
using Logger = Serilog.Core.Logger;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {
        #region Translate data

        /// <summary>
        /// oldNewSitesDict maps old Site_id values to sites already created in the new project;
        /// every site used by this network must be in it, or the first loop throws.
        /// </summary>
        void ConvertNetwork(Network oldNetwork, SI.Data.Network newNetwork, Dictionary<int, SI.Data.Site> oldNewSitesDict)
        {
            // Model is checked only after ConvertModel and the signature assignment; if it is
            // still null, the import stops with an exception instead of building sites against no
            // model.
            ConvertModel(oldNetwork.ModelSignature, oldNetwork.Project, newNetwork.Project);
            newNetwork.ModelSignature = oldNetwork.ModelSignature;

            if (newNetwork.Model == null)
                throw new Exception("Cannot find the new Network's Software Setup data.");

            // Defaults are applied before the reflective copy, so any property the copy writes
            // replaces its model default.
            newNetwork.SetDefaultValuesFromModel();

            // This list and the later ones name properties for the copier together with the false
            // flag. In the route copy, Name and Position are set just before and
            // ShowSecondaryPlatoons just after, and all three appear in the list.
            SI.Resources.ObjectReflector.CopySIDataClassToClass(oldNetwork, newNetwork, false, new string[]
            {
                "Network_id",
                "Project_id",
                "NetworkFolder_id",

                "Position",
                "Name",
                "ModelSignature",
                "NetworkType",
                "PlatoonDispersionMethod",
                "LBWeightCurrent",
                "LBWeightPrevious",
                "LBWeightFn1",
                "Lane_blockage_effect_option",
                "Optimum_cycle_time_perf_measure",
                "Optimum_cycle_time_optim_method",
                "Optimum_max_green_percent_lower",
                "Optimum_max_green_percent_upper",
                "Optimum_max_green_percent_increment",
                "Optimum_max_green_perf_measure",
                "Optimum_max_green_optim_method",
                "Variable_phasing_perf_measure",
                "Green_split_priority_option",
                "Is_timing_optimised_for_selected_result",
                "MultiRoutesSummaryMCClass",
                "MultiRoutesDisplayOption",
                "MultiRoutesDisplayMCClass",
                "DiagnosticStatus",

                "Created_date_string",
                "Created_by",
                "Created_by_company",
                "Created_version",
                "Modified_date_string",
                "Modified_by",
                "Modified_by_company",
                "Modified_version",
                "Created_by_license_ID",
                "Created_by_license_category",
                "Created_by_license_type",
                "Created_by_license_expiry_type",
                "Created_by_license_level",
                "Created_by_source_app_type",                
                "Modified_by_license_ID",
                "Modified_by_license_category",
                "Modified_by_license_type",
                "Modified_by_license_expiry_type",
                "Modified_by_license_level",
                "Modified_by_source_app_type",

                "Spare_int_1",
                "Spare_int_2",
                "Spare_int_3",
                "Spare_int_4",
                "Spare_int_5",
                "Spare_real_1",
                "Spare_real_2",
                "Spare_real_3",
                "Spare_real_4",
                "Spare_real_5",
            });

            // Created/modified info is set after the copy, so the copy does not leave the old
            // file's values in place.
            newNetwork.InitialiseCreatedModifiedInfo();
            newNetwork.CreateDefaultScenario();

            // Set to true whatever the old network held.
            newNetwork.Practical_cycle_rounding_applied = true;

            // Keyed by the old NetworkSite_id so legs, routes and CCGs can find the new site; a
            // duplicate old id makes Add throw.
            var newNetworkSitesDictOldIdIndex = new Dictionary<int, SI.Data.NetworkSite>();

            foreach (NetworkSite oldNetworkSite in oldNetwork.NetworkSites)
            {
                // The old Site_id is cast to int to look up the new site; an unmapped site throws
                // here.
                SI.Data.NetworkSite newNetworkSite = new SI.Data.NetworkSite(oldNewSitesDict[(int)oldNetworkSite.Site_id], newNetwork.Model);
                newNetwork.AddNetworkSite(newNetworkSite);

                newNetworkSite.IsReference = oldNetworkSite.IsReference;
                newNetworkSite.Offset = oldNetworkSite.Offset;
                newNetworkSite.CoordinatedOption = oldNetworkSite.CoordinatedOption;
                newNetworkSite.LayoutX = oldNetworkSite.LayoutX;
                newNetworkSite.LayoutY = oldNetworkSite.LayoutY;
                // Diagnostic status is reset to SETUP rather than copied.
                newNetworkSite.DiagnosticStatus = SI.Resources.enumSIDiagnosticStatus.SETUP;
                newNetworkSite.IsIncludedInProjectSummary = oldNetworkSite.IsIncludedInProjectSummary;

                newNetworkSitesDictOldIdIndex.Add(oldNetworkSite.NetworkSite_id, newNetworkSite);   // Used for legs or CCG.
            }

            // A second pass is needed because a connection's far end may be a site that the first
            // loop had not yet created.
            foreach (NetworkSite oldNetworkSite in oldNetwork.NetworkSites)
            {
                // This is a lazy query, so it is evaluated once by Any and again by the foreach
                // below.
                var networkLegs = oldNetworkSite.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s);
                var hasLegConnections = networkLegs.Any();

                SI.Data.NetworkSite newNetworkSiteSite1;
                if (hasLegConnections)
                    newNetworkSiteSite1 = newNetworkSitesDictOldIdIndex[oldNetworkSite.NetworkSite_id];
                else
                    continue;   // i.e. None of the legs for this site have an associated connection.

                foreach (var oldLegConn in networkLegs)
                {
                    // New legs are matched by the orientation of the old leg (the new file's
                    // record IDs are its own).
                    SI.Data.NetworkLeg newLeg1 = newNetworkSiteSite1.NetworkLegs.FirstOrDefault(l => (int)l.Orientation == oldLegConn.NetworkLeg1.Leg.Orientation);

                    // Orientation matching uses FirstOrDefault, so if two new legs share an
                    // orientation, the first one wins.
                    if (newLeg1 == null)    // i.e. Leg 1 is not included in map.
                        continue;

                    // The far-end site must belong to this network, since it is looked up in the
                    // same dictionary.
                    SI.Data.NetworkSite newNetworkSiteSite2 = newNetworkSitesDictOldIdIndex[oldLegConn.NetworkLeg2.NetworkSite.NetworkSite_id];
                    SI.Data.NetworkLeg newLeg2 = newNetworkSiteSite2.NetworkLegs.FirstOrDefault(l => (int)l.Orientation == oldLegConn.NetworkLeg2.Leg.Orientation);

                    if (newLeg2 == null)    // i.e. Leg 2 is not included in map.
                        continue;

                    SI.Data.NetworkLegConnection newNetworkLegConn = new AlroVex.SI.Data.NetworkLegConnection();
                    newNetworkLegConn.NetworkLeg2 = newLeg2;
                    newNetworkLegConn.NetworkLeg1 = newLeg1;
                    newNetworkLegConn.IsShortNetworkSection = oldLegConn.IsShortNetworkSection;
                    newNetworkLegConn.ZIndex = oldLegConn.ZIndex;
                    // Only a value of exactly 1 counts as aligned; for example, Spare_int_1 = 2
                    // gives false.
                    newNetworkLegConn.IsPerfectlyAligned = oldLegConn.Spare_int_1 == 1;
                }
            }

            // The loop runs over the new network's included classes. Old classes absent there are
            // dropped, and new classes with no old match keep their defaults.
            foreach (var newNetworkMC in newNetwork.IncludedNetworkMCs)
            {
                var oldNetworkMC = oldNetwork.Network_mcs.FirstOrDefault(mc => mc.MC_class == newNetworkMC.MC_class);

                if (oldNetworkMC == null)
                    continue;

                SI.Resources.ObjectReflector.CopySIDataClassToClass(oldNetworkMC, newNetworkMC, false, new string[]
                    {
						"Network_mc_id",
                        "Network_id",
                        "MC_class",
                    });
            }

            // Position is read from the count before AddRoute, so routes get 0, 1, 2… in sorted
            // order; the third route gets Position 2.
            foreach (Route oldRoute in oldNetwork.SortedRoutes)
            {
                SI.Data.Route newRoute = new AlroVex.SI.Data.Route();
                newRoute.SetDefaultValuesFromModel(newNetwork.Model);

                // The name is made unique only against routes already added in this loop.
                newRoute.Name = SI.Data.Project.GetNewUniqueName(oldRoute.Name, newNetwork.Routes.Select(n => n.Name).ToArray());
                newRoute.Position = newNetwork.Routes.Count;

                SI.Resources.ObjectReflector.CopySIDataClassToClass(oldRoute, newRoute, false, new string[]
                {
                    "Route_id",
                    "Network_id",
                    "RouteFolder_id",
                    
                    "Position",
                    "Name",
                    "Category",
                    "RouteSummaryMCClass",
                    "RouteDisplayOption",
                    "RouteDisplayMCClass",

                    "Percentile_travel_time_option",
                    "Percentile_travel_time",
                    "Created_date_string",
                    "Created_by",
                    "Created_by_company",
                    "Created_version",
                    "Modified_date_string",
                    "Modified_by",
                    "Modified_by_company",
                    "Modified_version",
                    "Created_by_license_ID",
					"Created_by_license_category",
					"Created_by_license_type",
					"Created_by_license_expiry_type",
					"Created_by_license_level",
					"Created_by_source_app_type",                
                    "Modified_by_license_ID",
					"Modified_by_license_category",
					"Modified_by_license_type",
					"Modified_by_license_expiry_type",
					"Modified_by_license_level",
					"Modified_by_source_app_type",
					"ShowSecondaryPlatoons",
                    
                    "Spare_int_1",
                    "Spare_int_2",
                    "Spare_int_3",
                    "Spare_int_4",
                    "Spare_int_5",
                    "Spare_real_1",
                    "Spare_real_2",
                    "Spare_real_3",
                    "Spare_real_4",
                    "Spare_real_5",
                });

                newRoute.InitialiseCreatedModifiedInfo();
                newNetwork.AddRoute(newRoute);

                // Any non-zero value turns this on; for example, Spare_int_1 = 2 gives true,
                // unlike the == 1 test used for alignment.
                newRoute.ShowSecondaryPlatoons = oldRoute.Spare_int_1 != 0;

                // Route sites are added in old Position order. Origin and destination enums are
                // cast by numeric value, so the old and new orientation numbers must agree.
                foreach (var oldRNS in oldRoute.RouteNwSites.OrderBy(r => r.Position))
                {
                    SI.Data.RouteNwSite rns = new SI.Data.RouteNwSite();
                    rns.Position = oldRNS.Position;
                    rns.Origin = (SI.Resources.enumSILegOrientations)oldRNS.Origin;
                    rns.Destination = (SI.Resources.enumSILegOrientations)oldRNS.Destination;
                    // Each route site must point at a site of this network, or the lookup throws.
                    rns.NetworkSite = newNetworkSitesDictOldIdIndex[(int)oldRNS.NetworkSite_id];

                    newRoute.AddRouteNwSite(rns);
                }

                // Same rule as the network classes: only the new route's output-option classes are
                // filled, from matching old ones.
                foreach (var newRouteMC in newRoute.IncludedRouteMCs_OutputOptionSite)
                {
                    var oldRouteMC = oldRoute.Route_mcs.FirstOrDefault(mc => mc.MC_class == newRouteMC.MC_class);

                    if (oldRouteMC == null)
                        continue;

                    SI.Resources.ObjectReflector.CopySIDataClassToClass(oldRouteMC, newRouteMC, false, new string[]
                    {
						"Route_mc_id",
                        "Route_id",
                        "MC_class",
                    });
                }
            }

            // The model parts are fetched once and shared by every sequence built below.
            var newSequenceModel = newNetwork.Model.ModelSequence;
            var newPhaseModel = newNetwork.Model.ModelPhase;
            var newPhaseMovementVehicleModel = newNetwork.Model.ModelPhaseMovementVehicle;

            foreach (NetworkCCG oldCCG in oldNetwork.SortedNetworkCCGs)
            {
                SI.Data.NetworkCCG newCCG = new SI.Data.NetworkCCG();
                newCCG.SetDefaultValuesFromModel(newNetwork.Model);

                // The CCG is added only at the end of the iteration, so Count still excludes it:
                // the first CCG gets Position 0. The unique-name check also sees only earlier
                // CCGs.
                newCCG.Position = newNetwork.NetworkCCGs.Count;

                newCCG.Name = SI.Data.Project.GetNewUniqueName(oldCCG.Name, newNetwork.NetworkCCGs.Select(n => n.Name).ToArray());

                SI.Resources.ObjectReflector.CopySIDataClassToClass(oldCCG, newCCG, false, new string[]
                {
                    "NetworkCCG_id",
                    "Network_id",
                    
                    "Position",
                    "Name",
                    "Variable_seq_perf_measure_1",
                    "Variable_seq_perf_measure_2",
                    "Variable_seq_perf_measure_3",
                    "Variable_seq_perf_measure_4",
                    "Variable_seq_perf_measure_5",
                });

                foreach (NetworkSite oldNetworkSite in oldCCG.NetworkSites)
                {
                    var newNetworkSite = newNetworkSitesDictOldIdIndex[oldNetworkSite.NetworkSite_id];
                    // If an old site appears in more than one CCG, the last CCG processed is the
                    // one it keeps.
                    newNetworkSite.NetworkCCG = newCCG;

                    // Sequences with negative Position are skipped. The rest are taken in Position
                    // order from a snapshot array, so adding sequences to the new site does not
                    // change what is iterated.
                    foreach (var oldSequence in oldNetworkSite.Site.Sequences.Where(s => s.Position >= 0).OrderBy(s => s.Position).ToArray())
                    {
                        SI.Data.Sequence newSequence = new SI.Data.Sequence(newSequenceModel, oldSequence.Name);
                        newSequence.NetworkCCG = newCCG;
                        // The sequence is linked to its CCG and added to the site before its data
                        // is converted, so the conversion works on a sequence already in place.
                        newNetworkSite.Site.AddSequence(newSequence);

                        ConvertSequeneData(oldSequence, newSequence, newNetworkSite.Site, newPhaseModel, newPhaseMovementVehicleModel);
                    }
                }

                newNetwork.AddNetworkCCG(newCCG);
            }


            // Analysis data comes last, after sites, connections, routes and CCGs all exist in the
            // new network.
            ConvertNetworkAnalysisData(oldNetwork, newNetwork);
        }

        #endregion
    }
}
