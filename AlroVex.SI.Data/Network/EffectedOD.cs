using System;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// An origin-destination movement of a site touched by a change of the site's geometry or
    /// movements (the routes through the site that use it must be checked). Two are equal when
    /// their origin and destination are.
    /// </summary>
    public class EffectedOD : IEquatable<EffectedOD>
    {
        public enumSILegOrientations Origin { get; set; }

        public enumSILegOrientations Destination { get; set; }

        public bool Equals(EffectedOD other)
        {
            return other != null && other.Origin == Origin && other.Destination == Destination;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EffectedOD);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Origin, Destination);
        }
    }
}
