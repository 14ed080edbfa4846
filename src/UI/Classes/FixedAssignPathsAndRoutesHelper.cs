/*
 * Offers one static check on a network and an optional assign scheme, returning false for every
 * input.
 */
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public class FixedAssignPathsAndRoutesHelper
    {
        public static bool ValidateAndProcessAssignPathsAgainstRoutes(Network network, AssignScheme schemeAddedOrModified = null)
        {
            return false;
        }
    }
}
