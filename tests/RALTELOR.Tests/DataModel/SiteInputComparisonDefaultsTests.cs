using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The data side of the Site Input Comparison with the model defaults (the report itself is a
    /// WPF flow document): the defaults site the dialog makes for the core and the external model
    /// has the scenario and sequence the report reads, and a value site A changed compares as
    /// different from the defaults.
    /// </summary>
    public partial class SiteTests
    {
        [Fact]
        public void ASiteComparesWithItsCoreAndExternalModelDefaults()
        {
            Project project = _db.CurrentProject;
            project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.Models.First(m => m.Usermodel), null, project.SortedSiteFolders.First(), 4);
            Site siteA = project.AllSites.Last();
            Lane_approach approachA = siteA.Legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedApproachLanes.First().LaneApproach;
            approachA.Basic_saturation_flow += 150;

            // The dialog's core model (a user model's base model) and external model (the site's).
            Model core = SIResourceManager.Models.FirstOrDefault(i => i.Base_model_id == siteA.Model.Base_model_id);
            foreach (Model model in new[] { core, siteA.Model })
            {
                var defaults = new Site("Defaults - " + model.DisplayName, siteA.Sitetype, model, siteA);
                if (!defaults.IsMovControlDataInitiated)
                    defaults.ResetMovControlData();

                Assert.Equal(enumSISiteScenarioVolumeTypes.Standard, defaults.SelectedSiteScenario.VolumeType);
                Assert.Contains(defaults.SortedSequences, s => s.Is_selected && siteA.SortedSequences.Any(a => a.Name == s.Name));
                Lane_approach approachB = defaults.Legs.Single(l => l.Orientation == enumSILegOrientations.South).SortedApproachLanes.First().LaneApproach;
                Assert.False(new ValueComparer("Basic_saturation_flow", approachA.Basic_saturation_flow, approachB.Basic_saturation_flow, "{0}").IsEquals);
                Assert.True(new ValueComparer("Capacity_adjustment", approachA.Capacity_adjustment, approachB.Capacity_adjustment, "{0}").IsEquals);
            }
            Assert.NotSame(core, siteA.Model);
        }

        [Fact]
        public void TwoSitesThatDifferOnlyInAShortLanesMergeLaneCompareAsDifferent()
        {
            // The input comparison's lane rows read a short lane's first segment under
            // String_Overflow_merge_lane_num_1: the merge lane number shown from 1.
            object[] shown = new[] { 1, 2 }.Select(mergeLane =>
            {
                Leg north = AddSite().Legs.Single(l => l.Orientation == enumSILegOrientations.North);
                north.AddExitLane(north.Leg_items.Count);
                north.AddExitLane(north.Leg_items.Count);
                Lane shortLane = north.SortedExitLanes.First();
                shortLane.Configuration = Lane.Lane_configuration.SHORT;
                shortLane.Segment1.Overflow_merge_lane_num_1 = mergeLane;
                return typeof(Lane_segment).GetProperty("String_Overflow_merge_lane_num_1")?.GetValue(shortLane.Segment1);
            }).ToArray();

            Assert.Equal(new object[] { "2", "3" }, shown);
            Assert.False(new ValueComparer("String_Overflow_merge_lane_num_1", shown[0], shown[1], "{0}").IsEquals);
        }
    }
}
