using AlroVex.SI.Resources;

namespace AlroVex.SI.Utilities
{
    /// <summary>
    /// Conditions the ribbon tabs test on counts and network types before they enable a command.
    /// </summary>
    public static class UtilityExtensions
    {
        /// <summary>
        /// True when the value lies from min to max inclusive, or is 0 and an empty item is allowed.
        /// </summary>
        public static bool Within(this int value, int min, int max, bool allowEmpty)
        {
            return (value >= min && value <= max) || (allowEmpty && value == 0);
        }

        /// <summary>
        /// True when the network is one the network commands take: every type of
        /// <see cref="enumSINetworkTypes"/> is a network of sites (an assignment network included),
        /// none a vehicle-only one.
        /// </summary>
        public static bool NotVehicle(this enumSINetworkTypes networkType)
        {
            return System.Enum.IsDefined(typeof(enumSINetworkTypes), networkType);
        }

        /// <summary>
        /// True when a network of this many sites can take routes: two sites or more, as the
        /// network commands count them, or none where an empty network is allowed.
        /// </summary>
        public static bool IsInRange(this int siteCount, bool allowEmpty)
        {
            return siteCount.Within(2, int.MaxValue, allowEmpty);
        }

        /// <summary>
        /// True when routes can be set up and analysed on a network of this type: every type of
        /// <see cref="enumSINetworkTypes"/>, the assignment networks included.
        /// </summary>
        public static bool IsRouteAnalysisSupported(this enumSINetworkTypes networkType)
        {
            return System.Enum.IsDefined(typeof(enumSINetworkTypes), networkType);
        }

        /// <summary>
        /// True when the value equals the other one.
        /// </summary>
        public static bool Eq<T>(this T value, T other)
        {
            return System.Collections.Generic.EqualityComparer<T>.Default.Equals(value, other);
        }

        /// <summary>
        /// True when the value equals one of the values given.
        /// </summary>
        public static bool In<T>(this T value, params T[] values)
        {
            return System.Array.IndexOf(values, value) >= 0;
        }
    }
}
