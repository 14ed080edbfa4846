using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_sequence
    {
        /// <summary>
        /// The sequence of the site whose outputs these are, among the sequences it ran: its
        /// network site's (its group's, or the site's own), which copies of the network do not
        /// change, else the site's own.
        /// </summary>
        public Sequence Sequence
        {
            get
            {
                if (Outputset?.Site == null)
                    return null;
                IEnumerable<Sequence> sequences = Outputset.Network?.NetworkSites.FirstOrDefault(ns => ns.Site == Outputset.Site)?.SortedSequences ?? Outputset.Site.SiteSequences;
                return sequences.FirstOrDefault(s => s.Entity.Sequence_id == Sequence_id)
                    ?? sequences.ElementAtOrDefault(Position);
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
