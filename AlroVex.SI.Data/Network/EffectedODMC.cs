using System;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A movement class of an origin-destination movement touched by a change of the site. Two
    /// are equal when their origin, destination and class are.
    /// </summary>
    public class EffectedODMC : IEquatable<EffectedODMC>
    {
        public enumSILegOrientations Origin { get; set; }

        public enumSILegOrientations Destination { get; set; }

        public int MC_class { get; set; }

        public bool Equals(EffectedODMC other)
        {
            return other != null && other.Origin == Origin && other.Destination == Destination && other.MC_class == MC_class;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EffectedODMC);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Origin, Destination, MC_class);
        }
    }
}
