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
    }
}
