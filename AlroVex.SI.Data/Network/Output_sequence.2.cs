using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_sequence
    {
        /// <summary>
        /// The sequence of the site whose outputs these are.
        /// </summary>
        public Sequence Sequence
        {
            get
            {
                if (Outputset?.Site == null)
                    return null;
                return Outputset.Site.Sequences.FirstOrDefault(s => s.Entity.Sequence_id == Sequence_id)
                    ?? Outputset.Site.SortedSequences.ElementAtOrDefault(Position);
            }
        }

        public IEnumerable<Output_phase> SortedOutputPhases
        {
            get { return Output_phases.OrderBy(p => p.Position).ToList(); }
        }

        /// <summary>
        /// The names of the phases in their order, e.g. "A B C".
        /// </summary>
        public string OutputPhaseNamesString
        {
            get { return string.Join(" ", SortedOutputPhases.Select(p => p.Phase?.Name).Where(n => !string.IsNullOrEmpty(n))); }
        }
    }
}
