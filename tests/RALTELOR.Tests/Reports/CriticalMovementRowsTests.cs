using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments;
using Xunit;

namespace RALTELOR.Tests.Reports
{
    /// <summary>
    /// The rows of the critical movement pages of a site: one per movement of each timing path,
    /// its phases as indices into the phase sequence.
    /// </summary>
    public class CriticalMovementRowsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "raltelor-critmov-" + Guid.NewGuid().ToString("N"));
        private readonly SIProjectDB _db;

        public CriticalMovementRowsTests()
        {
            Directory.CreateDirectory(_folder);
            _db = SIProjectDB.CreateAndOpenSIProjectDB(Path.Combine(_folder, "working.sip"));
            _db.CreateSIProject("Critical movements");
        }

        public void Dispose()
        {
            _db.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The output set of a signalised site whose sequence has four phases; each path is
        /// "start-end,start-end" (phase positions), paths separated by "|"; dummy movements.
        /// </summary>
        private Outputset OutputsetWithPaths(string paths)
        {
            Project project = _db.CurrentProject;
            project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, project.SortedSiteFolders.First(), 4);
            Site site = project.AllSites.Last();
            Sequence sequence = site.SiteSequences.Single();
            while (sequence.Phases.Count < 4)
                sequence.AddEmptyPhase();

            var outputset = new Outputset { Site = site };
            var outputSequence = new Output_sequence { Outputset = outputset, Position = 0 };
            for (int i = 0; i < 4; i++)
                new Output_phase { Output_sequence = outputSequence, Position = i };

            string[] pathTexts = paths.Split('|');
            for (int p = 0; p < pathTexts.Length; p++)
            {
                var path = new Output_phase_mov_timing_path { Outputset = outputset, Position = p };
                string[] movs = pathTexts[p].Split(',');
                for (int m = 0; m < movs.Length; m++)
                {
                    string[] phases = movs[m].Split('-');
                    new Output_phase_mov_timing_path_mov
                    {
                        Output_phase_mov_timing_path = path,
                        Position = m,
                        Mov_type = 3,
                        Start_phase = int.Parse(phases[0]),
                        End_phase = int.Parse(phases[1]),
                    };
                }
            }
            return outputset;
        }

        [Theory]
        [InlineData("0-1,1-2,2-3", "1:0-1 1:1-2 1:2-3")]
        // a movement that ends in the next cycle keeps its end index; the next one starts before
        // that end (4 with the wrap), so both its indices move on by one cycle of four phases
        [InlineData("2-0,0-1", "1:2-0 1:4-5")]
        // each path starts afresh: the second path's movement is not moved on
        [InlineData("2-0|0-1", "1:2-0 2:0-1")]
        public void EachMovementOfAPathGetsItsPhaseIndicesMovedOnPastTheCycleWhereThePathWraps(string paths, string rows)
        {
            var infos = CriticalMovementsHelper.GenerateCriticalMovementDisplay(OutputsetWithPaths(paths));

            Assert.Equal(rows, string.Join(" ", infos.Select(i => $"{i.Path}:{i.FromPhaseIdx}-{i.ToPhaseIdx}")));
            Assert.All(infos, i => Assert.Equal("Dummy", i.MC));
            Assert.All(infos, i => Assert.Equal(2, i.iMovTimingInfoType));
        }
    }
}
