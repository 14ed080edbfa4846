/*
 * These predicates test route network sites, and whole routes, against the two legs of the
 * connection held by this matcher. Each site test first requires the site's NetworkSite to be the
 * same object as a leg's NetworkSite. It then compares the site's Origin and/or Destination with
 * that leg's Orientation. The IsLast variants also require the site to be the final element of a
 * sorted, distinct site sequence reached through aofq. The Route-level methods combine two site
 * tests with Any, and store each delegate in a field on first use so later calls reuse it.
 */
using System;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {
        private sealed partial class ConnectionRouteSiteMatcher
        {
            /// <summary>
            /// True only when the site is the leg-2 site object and its Destination equals leg 2's
            /// Orientation; &amp;&amp; skips the Destination comparison when the site differs.
            /// </summary>
            internal bool IsLeg2Destination(RouteNwSite rns)
            {
                // Casting both sides to object forces reference identity, so two distinct
                // NetworkSite instances with equal contents do not match, and no overloaded == on
                // the site type is used.
                return (object)rns.NetworkSite == (object)this.connection.NetworkLeg2.NetworkSite
                    && rns.Destination == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Matches the leg-1 site when either end fits leg 1's Orientation. Destination is
            /// checked first, so Origin is read only when Destination differs. For example, with
            /// Orientation X, Destination Y and Origin X, the result comes from the final line and
            /// is true.
            /// </summary>
            internal bool IsLeg1OriginOrDestination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination == this.connection.NetworkLeg1.Orientation)
                {
                    return true;
                }
                return rns.Origin == this.connection.NetworkLeg1.Orientation;
            }

            internal bool IsLeg2OriginOrDestination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination == this.connection.NetworkLeg2.Orientation)
                {
                    return true;
                }
                return rns.Origin == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Requires all three conditions in order: the same leg-1 site, a Destination equal to
            /// leg 1's Orientation, and this exact instance being the last of the sorted distinct
            /// sequence. An equal but different RouteNwSite object fails the final reference test.
            /// </summary>
            internal bool IsLastAtLeg1Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination != this.connection.NetworkLeg1.Orientation)
                {
                    return false;
                }
                // Enumerable.Last throws InvalidOperationException on an empty sequence, but this
                // line is reached only after both cheaper checks pass. The sequence is fetched and
                // its last element found again on every call.
                return (object)rns == (object)Enumerable.Last(this.aofq.aofj.aocw.Route.SortedRouteNwSites_Distinct);
            }

            /// <summary>
            /// Leg-2 mirror of IsLastAtLeg1Destination, but it tests Origin rather than Destination
            /// before the last-element check.
            /// </summary>
            internal bool IsLastAtLeg2Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                if (rns.Origin != this.connection.NetworkLeg2.Orientation)
                {
                    return false;
                }
                return (object)rns == (object)Enumerable.Last(this.aofq.aofj.aocw.Route.SortedRouteNwSites_Distinct);
            }

            /// <summary>
            /// Same site, then Destination, then Origin test as IsLeg1OriginOrDestination.
            /// </summary>
            internal bool MatchesLeg1OriginOrDestination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination == this.connection.NetworkLeg1.Orientation)
                {
                    return true;
                }
                return rns.Origin == this.connection.NetworkLeg1.Orientation;
            }

            /// <summary>
            /// Origin counterpart of IsLastAtLeg1Destination: it returns false on a different site
            /// or Origin before touching the route's site sequence.
            /// </summary>
            internal bool IsLastAtLeg1Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                if (rns.Origin != this.connection.NetworkLeg1.Orientation)
                {
                    return false;
                }
                return (object)rns == (object)Enumerable.Last(this.aofq.aofj.aocw.Route.SortedRouteNwSites_Distinct);
            }

            /// <summary>
            /// Leg-2 form of IsLastAtLeg1Destination, with the same three conditions in the same
            /// order.
            /// </summary>
            internal bool IsLastAtLeg2Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination != this.connection.NetworkLeg2.Orientation)
                {
                    return false;
                }
                return (object)rns == (object)Enumerable.Last(this.aofq.aofj.aocw.Route.SortedRouteNwSites_Distinct);
            }

            /// <summary>
            /// Same test as IsLeg2OriginOrDestination.
            /// </summary>
            internal bool MatchesLeg2OriginOrDestination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination == this.connection.NetworkLeg2.Orientation)
                {
                    return true;
                }
                return rns.Origin == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Site identity first, then only Destination; Origin is never read.
            /// </summary>
            internal bool IsLeg1Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                return rns.Destination == this.connection.NetworkLeg1.Orientation;
            }

            /// <summary>
            /// Site identity first, then only Origin; Destination is never read.
            /// </summary>
            internal bool IsLeg2Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                return rns.Origin == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Written as a positive site check, but gives the same result as the guard-clause form
            /// used by MatchesLeg1Origin.
            /// </summary>
            internal bool IsLeg1Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite == (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return rns.Origin == this.connection.NetworkLeg1.Orientation;
                }
                return false;
            }

            internal bool MatchesLeg2Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                return rns.Destination == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Checks site identity only, so any entry at leg 2's site passes whatever its Origin
            /// or Destination.
            /// </summary>
            internal bool IsAtLeg2Site(RouteNwSite rns)
            {
                return (object)rns.NetworkSite == (object)this.connection.NetworkLeg2.NetworkSite;
            }

            internal bool IsAtLeg1Site(RouteNwSite rns)
            {
                return (object)rns.NetworkSite == (object)this.connection.NetworkLeg1.NetworkSite;
            }

            /// <summary>
            /// A route qualifies when some site ends at leg 1 and some site, possibly a different
            /// one, starts at leg 2. The two Any scans are independent, so their order within
            /// RouteNwSites is not checked. A route with no sites returns false from the first Any.
            /// </summary>
            internal bool RouteLinksLeg1DestinationToLeg2Origin(Route r)
            {
                // ??= builds the delegate from the method group only while the field is null and
                // reuses it afterwards. The leg-2 scan runs only if this scan finds a match.
                if (!r.RouteNwSites.Any(this.matchesLeg1DestinationFilter ??= this.MatchesLeg1Destination))
                {
                    return false;
                }
                return r.RouteNwSites.Any(this.matchesLeg2OriginFilter ??= this.MatchesLeg2Origin);
            }

            /// <summary>
            /// Same test as IsLeg1Destination; it backs the cached leg-1 Destination filter above.
            /// </summary>
            internal bool MatchesLeg1Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                return rns.Destination == this.connection.NetworkLeg1.Orientation;
            }

            /// <summary>
            /// Same test as IsLeg2Origin; it backs the cached leg-2 Origin filter.
            /// </summary>
            internal bool MatchesLeg2Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                return rns.Origin == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Pairs leg 1's Origin with leg 2's Destination. Example: site A at leg 1's site with
            /// Origin equal to leg 1's Orientation, and site B at leg 2's site with Destination
            /// equal to leg 2's Orientation, give true.
            /// </summary>
            internal bool RouteLinksLeg1OriginToLeg2Destination(Route r)
            {
                if (!r.RouteNwSites.Any(this.matchesLeg1OriginFilter ??= this.MatchesLeg1Origin))
                {
                    return false;
                }
                return r.RouteNwSites.Any(this.reachesLeg2DestinationFilter ??= this.ReachesLeg2Destination);
            }

            internal bool MatchesLeg1Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite == (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return rns.Origin == this.connection.NetworkLeg1.Orientation;
                }
                return false;
            }

            /// <summary>
            /// Positive-check form that gives the same result as MatchesLeg2Destination.
            /// </summary>
            internal bool ReachesLeg2Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite == (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return rns.Destination == this.connection.NetworkLeg2.Orientation;
                }
                return false;
            }

            /// <summary>
            /// Same test as MatchesLeg2Origin.
            /// </summary>
            internal bool ReachesLeg2Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                return rns.Origin == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Either-end test for leg 2, as in IsLeg2OriginOrDestination; it returns false at once
            /// for any other site object.
            /// </summary>
            internal bool ReachesLeg2OriginOrDestination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg2.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination == this.connection.NetworkLeg2.Orientation)
                {
                    return true;
                }
                return rns.Origin == this.connection.NetworkLeg2.Orientation;
            }

            /// <summary>
            /// Same test as IsLeg1Origin.
            /// </summary>
            internal bool ReachesLeg1Origin(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                return rns.Origin == this.connection.NetworkLeg1.Orientation;
            }

            /// <summary>
            /// Either-end test for leg 1, checking Destination before Origin.
            /// </summary>
            internal bool ReachesLeg1OriginOrDestination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                if (rns.Destination == this.connection.NetworkLeg1.Orientation)
                {
                    return true;
                }
                return rns.Origin == this.connection.NetworkLeg1.Orientation;
            }

            /// <summary>
            /// First requires a site that ends at leg 1, using the cached ReachesLeg1Destination
            /// delegate; only then does it run the second scan.
            /// </summary>
            internal bool RouteMatchesBothLegs(Route r)
            {
                if (!r.RouteNwSites.Any(this.reachesLeg1DestinationFilter ??= this.ReachesLeg1Destination))
                {
                    return false;
                }
                // aofw is assigned from aohg once and then reused, in the same caching pattern as
                // the filters above.
                return r.RouteNwSites.Any(this.aofw ??= this.aohg);
            }

            /// <summary>
            /// Same test as MatchesLeg1Destination; RouteMatchesBothLegs uses it as its first
            /// filter.
            /// </summary>
            internal bool ReachesLeg1Destination(RouteNwSite rns)
            {
                if ((object)rns.NetworkSite != (object)this.connection.NetworkLeg1.NetworkSite)
                {
                    return false;
                }
                return rns.Destination == this.connection.NetworkLeg1.Orientation;
            }
        }
    }
}
