using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_phase
    {
        /// <summary>
        /// The phase of the sequence whose outputs these are.
        /// </summary>
        public Phase Phase
        {
            get
            {
                Sequence sequence = Output_sequence?.Sequence;
                if (sequence == null)
                    return null;
                return sequence.Phases.FirstOrDefault(p => p.Entity.Phase_id == Phase_id)
                    ?? sequence.Phases.OrderBy(p => p.Position).ElementAtOrDefault(Position);
            }
        }
    }
}
