/*
 * Converts a version 9 site's pedestrian crossing records into the current model's pedestrian
 * movements. For each leg in sorted order it builds a full crossing, two staged-crossing stages
 * plus three blank stage slots, and a slip-lane crossing. Each of these is seeded from the first
 * old record that the leg's match predicates select, and the remaining properties are then copied
 * by reflection. The first existing full or staged crossing supplies the leg's main-crossing flow
 * values, and a slip crossing's control type is reconciled with the leg's slip lanes. A single
 * site-wide type 4 crossing is added after all legs.
 */
using AlroVex.SI.Convert.SIP.DataV9;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {
        /// <summary>
        /// Builds every new pedestrian crossing for each leg, plus one site-wide type 4 crossing.
        /// Old crossings are matched through the LegCrossingMatch predicates, and a missing old
        /// record yields a non-existent crossing rather than a skipped one.
        /// </summary>
        private void ConvertMovementPeds(AlroVex.SI.Convert.SIP.DataV9.Site oldSite,
            AlroVex.SI.Data.Site newSite)
        {
            // When the old site has no matching record, this value becomes the new crossing's
            // walk-time-extended setting. It is true only when the site has no signal analysis
            // method and is not a pedestrian crossing site.
            var flag = newSite.Signal_analysis_method == AlroVex.SI.Resources.enumSISignalAnalysisMethods.None && !newSite.IsPedCrossing;
            // Full and staged crossings take control type 1 on signalised sites and 2 otherwise,
            // while slip and site-wide crossings set their own types.
            int control_type = newSite.IsSignals ? 1 : 2;
            // Reflection copying skips these fields, so the identifiers assigned by the new model
            // and the control type chosen here survive the copy.
            string[] excludedProperties = new string[3]
            {
                "Movement_ped_id",
                "Site_id",
                "Control_type"
            };
            foreach (AlroVex.SI.Data.Leg leg in newSite.SortedLegs)
            {
                // The match object carries the leg's orientation, so its predicates select only
                // old records belonging to this leg.
                SIP9Importer.LegCrossingMatch crossingMatch = new SIP9Importer.LegCrossingMatch();
                crossingMatch.origin = leg.Orientation;
                AlroVex.SI.Data.Movement_ped mainCrossing = null;

                DataV9.Movement_ped oldMovementPed1 = oldSite.Movement_peds.FirstOrDefault<DataV9.Movement_ped>(new Func<DataV9.Movement_ped, bool>(crossingMatch.IsFullCrossing));
                AlroVex.SI.Data.Movement_ped movement_ped1 = oldMovementPed1 != null
                    ? new AlroVex.SI.Data.Movement_ped(newSite.Model, 1, crossingMatch.origin, 0, oldMovementPed1.Exists, control_type, oldMovementPed1.Is_walk_time_extended)
                    : new AlroVex.SI.Data.Movement_ped(newSite.Model, 1, crossingMatch.origin, 0, false, control_type, flag);
                newSite.AddMovement_ped(movement_ped1);
                // Properties are copied after the crossing is added to the site, and the
                // constructor's values for the three excluded fields stay in place.
                if (oldMovementPed1 != null)
                    ObjectReflector.CopySIDataClassToClass(oldMovementPed1, movement_ped1, false, excludedProperties);
                // The full crossing takes priority as the main crossing, and the staged stages
                // below are used only when it does not exist.
                if (movement_ped1.Exists)
                    mainCrossing = movement_ped1;

                DataV9.Movement_ped oldMovementPed2 = oldSite.Movement_peds.FirstOrDefault<DataV9.Movement_ped>(new Func<DataV9.Movement_ped, bool>(crossingMatch.IsStagedFirstStage));
                AlroVex.SI.Data.Movement_ped movement_ped2 = oldMovementPed2 != null
                    ? new AlroVex.SI.Data.Movement_ped(newSite.Model, 3, crossingMatch.origin, 0, oldMovementPed2.Exists, control_type, oldMovementPed2.Is_walk_time_extended)
                    : new AlroVex.SI.Data.Movement_ped(newSite.Model, 3, crossingMatch.origin, 0, false, control_type, flag);
                newSite.AddMovement_ped(movement_ped2);
                if (oldMovementPed2 != null)
                    ObjectReflector.CopySIDataClassToClass(oldMovementPed2, movement_ped2, false, excludedProperties);
                if (movement_ped2.Exists && mainCrossing == null)
                    mainCrossing = movement_ped2;

                DataV9.Movement_ped oldMovementPed3 = oldSite.Movement_peds.FirstOrDefault<DataV9.Movement_ped>(new Func<DataV9.Movement_ped, bool>(crossingMatch.IsStagedSecondStage));
                AlroVex.SI.Data.Movement_ped movement_ped3 = oldMovementPed3 != null
                    ? new AlroVex.SI.Data.Movement_ped(newSite.Model, 3, crossingMatch.origin, 1, oldMovementPed3.Exists, control_type, oldMovementPed3.Is_walk_time_extended)
                    : new AlroVex.SI.Data.Movement_ped(newSite.Model, 3, crossingMatch.origin, 1, false, control_type, flag);
                newSite.AddMovement_ped(movement_ped3);
                if (oldMovementPed3 != null)
                    ObjectReflector.CopySIDataClassToClass(oldMovementPed3, movement_ped3, false, excludedProperties);
                if (movement_ped3.Exists && mainCrossing == null)
                    mainCrossing = movement_ped3;

                // Stage indices 2 to 4 are always created as non-existent, so each leg ends with
                // staged-crossing slots numbered 0 to 4.
                for (int index = 2; index < 5; ++index)
                    newSite.AddMovement_ped(new AlroVex.SI.Data.Movement_ped(newSite.Model, 3, crossingMatch.origin, index, false, control_type, flag));

                // When none of the three crossings exists, the leg's main-crossing volume, peak
                // flow factor, flow scale and growth rate are left unchanged.
                if (mainCrossing != null)
                {
                    leg.PedMainCrossingVolume = mainCrossing.Volume;
                    leg.PedMainCrossingPeakFlowFactor = mainCrossing.Peak_flow_factor;
                    leg.PedMainCrossingFlowScale = mainCrossing.Flow_scale;
                    leg.PedMainCrossingGrowthRate = mainCrossing.Growth_rate;
                }

                DataV9.Movement_ped oldMovementPed4 = oldSite.Movement_peds.FirstOrDefault<DataV9.Movement_ped>(new Func<DataV9.Movement_ped, bool>(crossingMatch.IsSlipCrossing));
                // Without an old slip record, the slip crossing is still added, but as
                // non-existent with control type 0.
                if (oldMovementPed4 == null)
                {
                    newSite.AddMovement_ped(new AlroVex.SI.Data.Movement_ped(newSite.Model, 2, crossingMatch.origin, 0, false, 0, flag));
                    continue;
                }
                // An existing old slip crossing keeps its own control type, and a non-existent one
                // gets 0.
                int num = oldMovementPed4.Exists ? oldMovementPed4.Control_type : 0;
                AlroVex.SI.Data.Movement_ped movement_ped4 = new AlroVex.SI.Data.Movement_ped(newSite.Model, 2, crossingMatch.origin, 0, oldMovementPed4.Exists, num, oldMovementPed4.Is_walk_time_extended);
                newSite.AddMovement_ped(movement_ped4);
                ObjectReflector.CopySIDataClassToClass(oldMovementPed4, movement_ped4, false, excludedProperties);
                // A non-existent slip crossing is forced to control type 0 and skips the slip-lane
                // reconciliation.
                if (!movement_ped4.Exists)
                {
                    movement_ped4.Control_type = 0;
                    continue;
                }
                bool hasSlipLaneNotSignalled = leg.HasSlipLane_NotSignalled;
                bool hasSlipLaneSignals = leg.HasSlipLane_Signals;
                // With both kinds of slip lane, the old control type is kept unless it is 0, which
                // becomes 2. With only signalled slip lanes the type becomes 1, and with only
                // unsignalled ones it becomes 2, overriding the old value. For example, an old
                // type 1 on a leg with only an unsignalled slip lane becomes 2.
                if (hasSlipLaneSignals && hasSlipLaneNotSignalled)
                {
                    if (movement_ped4.Control_type == 0)
                        movement_ped4.Control_type = 2;
                }
                else if (hasSlipLaneSignals)
                    movement_ped4.Control_type = 1;
                else if (hasSlipLaneNotSignalled)
                    movement_ped4.Control_type = 2;
                else
                {
                    // A leg without any slip lane cannot keep a slip crossing, so the crossing is
                    // turned off with control type 0.
                    movement_ped4.Control_type = 0;
                    movement_ped4.Exists = false;
                }
            }
            // The type 4 crossing belongs to the whole site, so it uses the default orientation
            // and always control type 1, seeded from the first old type 4 record.
            AlroVex.SI.Convert.SIP.DataV9.Movement_ped oldMovementPed8 = oldSite.Movement_peds.FirstOrDefault<DataV9.Movement_ped>(m => m.Type == 4);
            AlroVex.SI.Data.Movement_ped movement_ped9 = oldMovementPed8 != null
                ? new AlroVex.SI.Data.Movement_ped(newSite.Model, 4, default(enumSILegOrientations), 0, oldMovementPed8.Exists, 1, oldMovementPed8.Is_walk_time_extended)
                : new AlroVex.SI.Data.Movement_ped(newSite.Model, 4, default(enumSILegOrientations), 0, false, 1, flag);
            newSite.AddMovement_ped(movement_ped9);
            // Without an old type 4 record, the new crossing keeps its constructor defaults.
            if (oldMovementPed8 == null)
                return;
            ObjectReflector.CopySIDataClassToClass(oldMovementPed8, movement_ped9, false, excludedProperties);
        }
    }
}
