using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// A metered roundabout's metered and controlling legs, the priorities kept as dialogs open,
    /// a diagonal crossing made after the phases, and each crossing's own ID.
    /// </summary>
    public partial class SiteTests
    {
        [Fact]
        public void AMeteredRoundaboutMadeByNewOrByConvertHasAMeteredLegAndTheLegBeforeItControlling()
        {
            // The site tab's New, and its Convert of a three-leg roundabout (commandSiteConvert_Executed).
            Project.AddNewSite(enumSIIntersectionTypes.MeteredRoundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Project.AddNewSite(enumSIIntersectionTypes.SingleRoundabout, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 3);
            Project.ConvertSites(new List<Site> { Project.AllSites.Last() }, enumSIIntersectionTypes.MeteredRoundabout, null, 1, 0, 1, enumSIIDSeparatorOptions.None);
            // One whose leg before the metered one is exit only: the leg before that controls.
            Site withExit = new Site(enumSIIntersectionTypes.MeteredRoundabout, SIResourceManager.StandardLeftModel, Enumerable.Range(0, 4)
                .Select(n => ((enumSILegOrientations)(2 * n), (int)(n == 3 ? enumEditLegGeometry.EditOneWayExitLeg : enumEditLegGeometry.EditTwoWayLeg))).ToList());
            Project.SortedSiteFolders.First().AddSite(withExit);
            SaveAndReopen();

            List<Site> metered = Project.AllSites.Where(s => s.IsRoundaboutMetered).ToList();
            Assert.Equal(3, metered.Count);
            foreach (Site site in metered)
            {
                // The Input Report and Roundabout Metering (site, network site, scheme) name the
                // first metered leg and the controlling leg, and read their leg outputs.
                Leg meteredLeg = Assert.Single(site.SortedRou_MeteredLegs);
                Leg previous = meteredLeg.PreviousLeg;
                Assert.Same(previous.HasApproachLane ? previous : previous.PreviousLeg, site.Rou_ControllingLeg);
                Assert.True(site.Rou_ControllingLeg.HasApproachLane);
                site.Process();
                Assert.NotNull(site.Outputset_Mostrecent.OutputMeteredRoundabout);
                Assert.Contains(site.Outputset_Mostrecent.Output_legs, l => l.Orientation == site.Rou_ControllingLeg.Orientation);
            }
            var network = new Network { Name = "Metering", NetworkID = "N1" };
            Project.NetworkFolders.First().AddNetwork(network);
            network.AddNetworkSite(new NetworkSite(metered[1], null));
            new NetworkEngine().Process(network);
            Assert.NotNull(network.NetworkSites.Single().SiteOutputset.OutputMeteredRoundabout);
        }

        [Fact]
        public void APriorityTickTakenOffStaysOffAsTheGeometryAndMovementDefinitionsDialogsOpenAndOKAndANewMovementGetsTheRulesTicks()
        {
            // The Priorities dialog takes a tick off (its check box on the opposing movement).
            Site site = AddSite();
            Movement_vehicle_od od = site.SortedExistingMovVehODs.First(m => m.OpposingMovementVehs.Any(v => v.Opposing));
            Opposingmovement_vehicle tick = od.OpposingMovementVehs.First(v => v.Opposing);
            (enumSILegOrientations, enumSILegOrientations, enumSILegOrientations, enumSILegOrientations) pair = (od.Origin, od.Destination, tick.Opposingmovement_vehicle_origin, tick.Opposingmovement_vehicle_destination);
            tick.Opposing = false;
            SaveAndReopen();
            site = Project.AllSites.Single();
            Opposingmovement_vehicle Tick(Site s) => s.Movement_vehicle_ods.Single(m => m.Origin == pair.Item1 && m.Destination == pair.Item2).OpposingMovementVehs
                .Single(v => v.Opposingmovement_vehicle_origin == pair.Item3 && v.Opposingmovement_vehicle_destination == pair.Item4);

            // Opening the Geometry dialog and Movement Definitions, then the Geometry dialog's OK
            // with the geometry unchanged (GeometryDialog.DoAcceptChanges.cs).
            site.ResetMovControlData();
            site.ResetMovControlData();
            StructMovVehODControlDataForPriorities[,] movControls = site.GetMovVehODControlDataForPriorities();
            site.ResetMovVehODMC();
            site.ResetMovControlData();
            site.CheckLaneMovementData();
            if (site.CheckPriorityRelatedDataChanged(movControls))
                site.ResetVehPriorityData(false);
            Assert.False(Tick(site).Opposing);

            // A U-turn that now exists gets its pairs at the next opening, ticked as the rule makes them.
            Movement_vehicle_od uturn = site.Movement_vehicle_ods.First(m => m.LocalDestination == enumSILocalTurns.U_Turn && m.IsPossible);
            uturn.Exists = true;
            site.ResetMovControlData();
            Site rule = site.Clone();
            rule.ResetMovControlData(true);
            Assert.True(site.IsMovControlDataInitiated);
            Assert.False(Tick(site).Opposing);
            Assert.True(Tick(rule).Opposing);
            IEnumerable<(Movement_vehicle_od, Opposingmovement_vehicle)> UTurnPairs(Site s) => s.SortedExistingMovVehODs.SelectMany(m => m.OpposingMovementVehs.Select(v => (m, v)))
                .Where(p => p.m.Origin == uturn.Origin && p.m.Destination == uturn.Destination || p.v.Opposingmovement_vehicle_origin == uturn.Origin && p.v.Opposingmovement_vehicle_destination == uturn.Destination)
                .OrderBy(p => p.m.Origin).ThenBy(p => p.m.Destination).ThenBy(p => p.v.Opposingmovement_vehicle_origin).ThenBy(p => p.v.Opposingmovement_vehicle_destination);
            Assert.Equal(UTurnPairs(rule).Select(p => p.Item2.Opposing), UTurnPairs(site).Select(p => p.Item2.Opposing));
            Assert.Equal(2 * (site.SortedExistingMovVehODs.Count() - 1), UTurnPairs(site).Count());
        }

        [Fact]
        public void ADiagonalCrossingMadeAfterThePhasesRunsInAPhaseAndGetsItsGreenPeriod()
        {
            // The Pedestrian Movements dialog's first read makes the crossing; the user ticks it.
            Site site = AddSite();
            Movement_ped diagonal = site.MovementPedDiagonalCrossing;
            diagonal.Exists = true;
            diagonal.Volume = 100;

            // Each phase draws it not running at the north leg (PhaseLegMovementsConverter: the
            // leg's rows of existing crossings); a click on its arrow (PhaseSelector) runs it.
            List<Phase> phases = site.SiteSequences.Single().SortedPhases.ToList();
            List<Phasemovement_ped> rows = phases.Select(p => Assert.Single(p.CurrentVersionPhaseMovementPeds, m => m.Movement_ped_origin == enumSILegOrientations.North && m.IsMovementPedExisting)).ToList();
            Assert.All(rows, r => Assert.Same(diagonal, r.MovementPed));
            Assert.All(rows, r => Assert.False(r.Running));
            rows[1].Running = true;
            SaveAndReopen();

            site = Project.AllSites.Single();
            site.Process();
            Assert.Equal(1, site.Outputset_Mostrecent.OutputMovementPed_DiagonalCrossing.Green_periods);
        }

        [Fact]
        public void ADiagonalCrossingFirstReadInACancelledDialogHasOneRowInEachPhaseAfterAPhaseIsAddedAndTheProjectReopened()
        {
            // The Volumes dialog opens (its first read makes the crossing and its phase rows), the
            // user edits and presses Cancel; the Phasing and Timing dialog then adds a phase.
            AddSite();
            SaveAndReopen();
            Site site = Project.AllSites.Single();
            _db.BeginEdit();
            Assert.NotNull(site.MovementPedDiagonalCrossing);
            site.Movement_vehicle_ods.First().Total_volume = 50;
            _db.CancelEdit();
            site.SelectedSequenceForEditing.AddEmptyPhase(site.Model.ModelPhase);
            SaveAndReopen();

            // The next read leaves each phase one row of it, which the Advanced tab takes (SingleOrDefault).
            site = Project.AllSites.Single();
            Movement_ped diagonal = site.MovementPedDiagonalCrossing;
            Assert.Equal(3, site.SiteSequences.Single().Phases.Count);
            Assert.All(site.SiteSequences.Single().Phases, p => Assert.Same(diagonal, Assert.Single(p.CurrentVersionPhaseMovementPeds, m => m.Movement_ped_type == 4).MovementPed));
        }

        [Fact]
        public void ADiagonalCrossingFirstReadInACancelledDialogIsSavedWhenSwitchedOnLater()
        {
            // Two new sites: Volumes opened on the first, Pedestrian Movements on the second (each
            // first read makes the crossing), an edit, and Cancel.
            AddSite();
            AddSite();
            _db.SaveChanges();
            List<Site> sites = Project.AllSites.ToList();
            foreach (Site site in sites)
            {
                Movement_ped cancelled = site.MovementPedDiagonalCrossing;
                _db.BeginEdit();
                if (site == sites[0])
                    site.Movement_vehicle_ods.First().Total_volume = 50;
                else
                    cancelled.Exists = true;
                _db.CancelEdit();

                // Pedestrian Movements: the crossing ticked with 80 pedestrians, and OK; then
                // Phasing and Timing: a click on its arrow in the second phase, and OK.
                Movement_ped diagonal = site.MovementPedDiagonalCrossing;
                _db.BeginEdit();
                diagonal.Exists = true;
                diagonal.Volume = 80;
                site.ResetMovControlData();
                _db.SaveChanges();
                _db.EndEdit();
                _db.BeginEdit();
                site.SiteSequences.Single().SortedPhases.ElementAt(1).CurrentVersionPhaseMovementPeds.Single(m => m.Movement_ped_type == 4).Running = true;
                _db.SaveChanges();
                _db.EndEdit();
            }
            SaveAndReopen();

            // It is on, with its volume, running in that phase alone, and processed.
            foreach (Site site in Project.AllSites)
            {
                Movement_ped diagonal = site.MovementPedDiagonalCrossing;
                Assert.True(diagonal.Exists);
                Assert.Equal(80f, diagonal.Volume);
                Assert.Equal(new[] { false, true }, site.SiteSequences.Single().SortedPhases.Select(p => Assert.Single(p.CurrentVersionPhaseMovementPeds, m => m.Movement_ped_type == 4).Running));
                site.Process();
                Assert.Equal(1, site.Outputset_Mostrecent.OutputMovementPed_DiagonalCrossing.Green_periods);
            }
        }

        [Fact]
        public void ResetToDefaultsInPedestrianMovementsNumbersEachCrossingOfEachSiteItReaches()
        {
            // Reset to Defaults on a crossing's Movement ID (PedestrianMovementsDialog.4), for the
            // site (whose diagonal crossing the dialog's first read made) and then for the sites of
            // its folder; one ID was typed in.
            Site site = AddSite();
            AddSite();
            Assert.NotNull(site.MovementPedDiagonalCrossing);
            site.Movement_peds.First(p => p.Type == 1).Display_id = "X";
            Movement_ped crossing = site.Movement_peds.First(p => p.Type == 2);
            crossing.ApplyToIntersection(nameof(Movement_ped.Display_id));
            crossing.ApplyToAllSitesAllLegsCurrentFolder(nameof(Movement_ped.Display_id));
            SaveAndReopen();

            // The Movement IDs pages and the input comparisons (which pair crossings by ID) read each
            // crossing's own ID.
            Assert.All(Project.AllSites, s => Assert.All(s.Movement_peds, p => Assert.Equal(p.Type == 4 ? "PD" : "P" + p.OriginLeg.LegNumber + (p.Type == 2 ? "S" : p.Type == 3 ? "AB".Substring(p.Stage_no, 1) : ""), p.Display_id)));
        }

        [Fact]
        public void ACrossingSwitchedOnInPedestrianMovementsGetsItsPriorityRowsByTheRuleAndTheTicksSetStay()
        {
            // A give-way and a signalised site whose priorities were made with the crossing of the
            // leg a south turn goes into off, and a tick changed in the Priorities dialog.
            Project.AddNewSite(enumSIIntersectionTypes.GivewayYield, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            AddSite();
            Movement_vehicle_od Turn(Site s) => s.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.South && m.LocalDestination == enumSILocalTurns.Left);
            Opposingmovement_vehicle Tick(Site s) => s.SortedExistingMovVehODs.Single(m => m.Origin == enumSILegOrientations.East && m.Destination == enumSILegOrientations.West).OpposingMovementVehs
                .Single(v => v.Opposingmovement_vehicle_origin == enumSILegOrientations.North && v.Opposingmovement_vehicle_destination == enumSILegOrientations.South);
            var ticks = new Dictionary<string, bool>();
            foreach (Site site in Project.AllSites.ToList())
            {
                site.Unittimeforvolumes = 60;
                Leg leg = Turn(site).DestinationLeg;
                leg.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.None;
                site.ResetSitePrioritiesData();
                ticks[site.Name] = Tick(site).Opposing = !Tick(site).Opposing;
                Turn(site).ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 200;
                Turn(site).CalculateTotalVolume();

                // The user switches it on (the leg's Full button) and presses OK (PedestrianMovementsDialog.cs).
                leg.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.FullCrossing;
                leg.MovementPedFullCrossing.Volume = 100;
                site.ResetMovControlData();
            }
            SaveAndReopen();

            // Each movement has a row of it (the Priorities dialog's list, the Site Input report's
            // priorities table), the turn into its leg ticked; the tick changed stays; the
            // give-way site's turn gives way to its pedestrians.
            foreach (Site site in Project.AllSites)
            {
                Movement_ped crossing = Turn(site).DestinationLeg.MovementPedFullCrossing;
                Assert.All(site.SortedExistingMovVehODs, m => Assert.Single(m.CurrentVersionOpposingMovementPeds, o => o.OpposingMovementPed == crossing));
                Assert.True(Turn(site).CurrentVersionOpposingMovementPeds.Single(o => o.OpposingMovementPed == crossing).Opposing);
                Assert.Equal(ticks[site.Name], Tick(site).Opposing);
                site.Process();
                Output_lane_od output = site.Outputset_Mostrecent.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedOutputApproachLanes.SelectMany(l => l.Output_lane_ods).First(o => o.Destination == crossing.Origin && o.Flow > 0);
                Assert.Equal(site.IsSignals ? 0f : 100f, output.Opposing_flow_ped, 1);
            }
        }

        [Fact]
        public void CrossingsSwitchedOnInTheSitesOfTheFolderThroughPedestrianMovementsGetTheirPriorityRowsByTheRule()
        {
            // Two give-way sites of one folder with no crossings, a left turn from the south leg.
            foreach (int n in Enumerable.Range(0, 2))
                Project.AddNewSite(enumSIIntersectionTypes.GivewayYield, SIResourceManager.StandardLeftModel, null, Project.SortedSiteFolders.First(), 4);
            Movement_vehicle_od Turn(Site s) => s.SortedExistingMovVehODs.First(m => m.Origin == enumSILegOrientations.South && m.LocalDestination == enumSILocalTurns.Left);
            foreach (Site site in Project.AllSites)
            {
                site.Unittimeforvolumes = 60;
                Turn(site).ExistingMovVehODMCs.Single(m => m.MC_class == 1).Volume = 200;
                Turn(site).CalculateTotalVolume();
                foreach (Leg each in site.Legs)
                    each.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.None;
                site.ResetMovControlData();
            }
            SaveAndReopen();
            Site first = Project.AllSites.First(), second = Project.AllSites.Last();

            // Pedestrian Movements at the first: the Full button of a leg given to the sites of the
            // folder, and Cancel; then again with its 100 pedestrians, and OK (PedestrianMovementsDialog.cs).
            Leg leg = Turn(first).DestinationLeg;
            _db.BeginEdit();
            leg.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.FullCrossing;
            leg.ApplyToAllSitesAllLegsCurrentFolder(nameof(Leg.PedMainCrossingType));
            _db.CancelEdit();
            Project.ClearEditedObjects();
            _db.BeginEdit();
            leg.PedMainCrossingType = (int)enumSIPedMovMainCrossingTypes.FullCrossing;
            leg.ApplyToAllSitesAllLegsCurrentFolder(nameof(Leg.PedMainCrossingType));
            leg.MovementPedFullCrossing.Volume = 100;
            leg.MovementPedFullCrossing.ApplyToAllSitesAllLegsCurrentFolder(nameof(Movement_ped.Volume));
            first.ResetMovControlData();
            Project.RemoveOutputsOfEditedObjects();
            _db.SaveChanges();
            _db.EndEdit();

            // The second site's Priorities dialog and Site Input report list each crossing for each
            // movement, ticked as the rule ticks them; processing opposes its turn by the
            // crossing's pedestrians. Likewise after save and reopen.
            foreach (bool reopen in new[] { false, true })
            {
                if (reopen)
                {
                    SaveAndReopen();
                    second = Project.AllSites.Last();
                }
                Site rule = second.Clone();
                rule.ResetMovControlData(true);
                IEnumerable<(enumSILegOrientations, enumSILegOrientations, enumSILegOrientations, int, bool)> Ticks(Site s) => s.SortedExistingMovVehODs
                    .SelectMany(m => m.CurrentVersionOpposingMovementPeds.Select(o => (m.Origin, m.Destination, o.OpposingMovementPed.Origin, o.OpposingMovementPed.Type, o.Opposing))).OrderBy(t => t).ToList();
                Assert.Equal(4 * second.SortedExistingMovVehODs.Count(), Ticks(second).Count());
                Assert.Equal(Ticks(rule), Ticks(second));
                second.Process();
                Output_lane_od output = second.Outputset_Mostrecent.Output_legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedOutputApproachLanes.SelectMany(l => l.Output_lane_ods).First(o => o.Destination == Turn(second).Destination && o.Flow > 0);
                Assert.Equal(100f, output.Opposing_flow_ped, 1);
            }
        }

        [Fact]
        public void EachCrossingHasItsOwnIDRenumberedWithTheLegsAndTheInputComparisonPairsEachWithItsOwn()
        {
            // A four-leg site, and a T site of east, south and west legs with a typed ID that the
            // Intersection dialog gives a north leg.
            AddSite();
            var tee = new Site(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardLeftModel, new List<(enumSILegOrientations, int)>
            {
                (enumSILegOrientations.East, 1), (enumSILegOrientations.South, 1), (enumSILegOrientations.West, 1)
            });
            Project.AddExternalSite(tee, tee.Model, 1, Project.SortedSiteFolders.First(), 1, enumSIIDSeparatorOptions.None);
            tee.Movement_peds.Single(p => p.Origin == enumSILegOrientations.South && p.Type == 2).Display_id = "X";
            Site copy = tee.CloneWithAllOrientations();
            copy.Legs.Single(l => l.Orientation == enumSILegOrientations.North).LegGeometry = (int)enumEditLegGeometry.EditTwoWayLeg;
            AcceptLegChanges(tee, copy);
            SaveAndReopen();

            // The Movement IDs pages: each crossing (full, slip lane, stages 1 and 2) its own ID.
            Assert.All(Project.AllSites, s => Assert.Equal(s.Movement_peds.Count, s.Movement_peds.Select(p => p.Display_id).Distinct().Count()));
            tee = Project.AllSites.Single(s => s.Movement_peds.Any(p => p.Display_id == "X"));
            Assert.Equal(new[] { "P1", "P1S", "P1A", "P1B", "P2" }, tee.SortedMovementPeds.Where(p => p.Type != 4).Take(5).Select(p => p.Display_id));
            Assert.Equal("X", tee.Movement_peds.Single(p => p.Origin == enumSILegOrientations.South && p.Type == 2).Display_id);

            // The Site Input Comparison pairs each leg's crossings in a phase by ID (a staged one
            // with a staged one): each with the crossing of its own kind, but the one of a typed ID.
            Phase phase1 = Project.AllSites.Single(s => s != tee).SiteSequences.First().SortedPhases.First(), phase2 = tee.SiteSequences.First().SortedPhases.First();
            var pairs = phase1.CurrentVersionPhaseMovementPeds.Select(ped1 =>
            {
                IEnumerable<Phasemovement_ped> legPeds2 = phase2.CurrentVersionPhaseMovementPeds.Where(p => p.MovementPed.Origin == ped1.MovementPed.Origin).OrderBy(p => p.MovementPed.Display_id);
                return (ped1, ped2: legPeds2.FirstOrDefault(p => p.MovementPed.Display_id == ped1.MovementPed.Display_id && (!ped1.MovementPed.IsStagedCrossing || p.MovementPed.IsStagedCrossing)));
            }).ToList();
            Assert.Equal(16, pairs.Count);
            Assert.Single(pairs, p => p.ped2 == null);
            Assert.All(pairs.Where(p => p.ped2 != null), p => Assert.Equal((p.ped1.Movement_ped_type, p.ped1.Movement_ped_stage_no), (p.ped2.Movement_ped_type, p.ped2.Movement_ped_stage_no)));
        }
    }
}
