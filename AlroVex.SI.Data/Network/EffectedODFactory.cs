using System.Collections.Generic;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Makes the sets that collect the movements a change touches (each movement once).
    /// </summary>
    public static class EffectedODFactory
    {
        public static HashSet<EffectedOD> CreateEffectedODHashSet()
        {
            return new HashSet<EffectedOD>();
        }

        public static HashSet<EffectedODMC> CreateEffectedODMCHashSet()
        {
            return new HashSet<EffectedODMC>();
        }
    }
}
