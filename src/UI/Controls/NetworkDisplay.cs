/*
 * Maps an angle in degrees to one of eight orientations, one per 45-degree sector, with 0 as East,
 * 90 as South, 180 as West and 270 as North.
 */
using System;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The class NetworkDisplay creates the network display.
    /// </summary>
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {

        /// <summary>
        /// Translate angle to an orientation
        /// </summary>
        /// <param name="angle">Angle.</param>
        /// <returns><see cref="enumSILegOrientations">Orientation.</see></returns>
        private enumSILegOrientations ConvertAngleToZoneOrientation(double angle)
        {
            // Each sector includes its lower bound and excludes its upper one, so 45 gives
            // SouthEast and 100 gives South.
            if (angle >= 0 && angle < 45) return enumSILegOrientations.East;
            if (angle >= 45 && angle < 90) return enumSILegOrientations.SouthEast;
            if (angle >= 90 && angle < 135) return enumSILegOrientations.South;
            if (angle >= 135 && angle < 180) return enumSILegOrientations.SouthWest;
            if (angle >= 180 && angle < 225) return enumSILegOrientations.West;
            if (angle >= 225 && angle < 270) return enumSILegOrientations.NorthWest;
            if (angle >= 270 && angle < 315) return enumSILegOrientations.North;
            if (angle >= 315 && angle < 360) return enumSILegOrientations.NorthEast;
            // Angles such as -10, 360 or NaN match no sector and fall back to North without
            // wrapping.
            return enumSILegOrientations.North;
        }




    }




}
