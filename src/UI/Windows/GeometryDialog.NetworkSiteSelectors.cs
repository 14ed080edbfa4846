/*
 * Supplies one-argument projections and predicates over network data. Some return a Network's
 * SortedNetworkSites, some map a NetworkSite to its Site, some read a Site's IsInputDataCompatible
 * flag, and some classify a Leg_item by its Island's Is_rou_splitter flag. The numbered variants
 * within each group give the same result for the same input and hold no state, so calls may come
 * in any order. The leg predicates return false when Island is null, in both the splitter and
 * non-splitter versions, so a leg without an Island passes neither test.
 */
using System.Collections.Generic;

using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Mapping;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        #region Methods

        private sealed partial class Selectors
        {
            /// <summary>
            /// Hands back the network's SortedNetworkSites unchanged, with no copy or filter, so
            /// any later sort or filter over it is the caller's. A null network throws
            /// NullReferenceException on the property access.
            /// </summary>
            internal IEnumerable<NetworkSite> GetNetworkSites1(Network n)
            {
                return n.SortedNetworkSites;
            }
            /// <summary>
            /// Projects a network site to its Site. A null ns throws rather than yielding null, so
            /// any sequence passed through this must hold no null entries.
            /// </summary>
            internal Site GetSite1(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// True only when the leg has an Island and that Island's Is_rou_splitter is true. A
            /// null Island gives false instead of throwing: Island null gives false, flag true
            /// gives true, flag false gives false. The leg itself must not be null.
            /// </summary>
            internal bool IsSplitterLeg1(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            /// <summary>
            /// Negates the flag, but only after the null check, so a null Island still gives false.
            /// Example: Island null gives false here and false in IsSplitterLeg1, so a leg without
            /// an Island is counted in neither group.
            /// </summary>
            internal bool IsNonSplitterLeg1(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            /// <summary>
            /// Gives the same result as IsNonSplitterLeg1, with the null case returned first.
            /// </summary>
            internal bool IsNonSplitterLeg2(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return !i.Island.Is_rou_splitter;
            }
            internal bool IsNonSplitterLeg3(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return !i.Island.Is_rou_splitter;
            }
            internal bool IsNonSplitterLeg4(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            /// <summary>
            /// Same projection as GetNetworkSites1; every GetNetworkSitesN here reads the same
            /// property.
            /// </summary>
            internal IEnumerable<NetworkSite> GetNetworkSites2(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite2(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// Null Island gives false; otherwise the negated Is_rou_splitter flag.
            /// </summary>
            internal bool IsNonSplitterLeg5(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return !i.Island.Is_rou_splitter;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites3(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite3(NetworkSite ns)
            {
                return ns.Site;
            }
            internal bool IsNonSplitterLeg6(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return !i.Island.Is_rou_splitter;
            }
            /// <summary>
            /// Same test as IsSplitterLeg1: true only for a non-null Island with the flag set.
            /// </summary>
            internal bool IsSplitterLeg2(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal bool IsSplitterLeg3(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal bool IsSplitterLeg4(Leg_item i)
            {
                // The early return for a null Island guards the property read on the following
                // line; without it, a leg lacking an Island would throw.
                if (i.Island == null)
                {
                    return false;
                }
                return i.Island.Is_rou_splitter;
            }
            internal bool IsSplitterLeg5(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites4(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite4(NetworkSite ns)
            {
                return ns.Site;
            }
            internal bool IsSplitterLeg6(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites5(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite5(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// True only for a non-null Island with Is_rou_splitter set; a leg without an Island
            /// counts as not a splitter here.
            /// </summary>
            internal bool IsSplitterLeg7(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return i.Island.Is_rou_splitter;
            }
            /// <summary>
            /// False for a null Island, so this is not the logical opposite of IsSplitterLeg7: the
            /// two return false together when Island is null.
            /// </summary>
            internal bool IsNonSplitterLeg7(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal bool IsNonSplitterLeg8(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal bool IsNonSplitterLeg9(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites6(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite6(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// Same rule as the other non-splitter checks: flag false gives true, flag true gives
            /// false, no Island gives false.
            /// </summary>
            internal bool IsNonSplitterLeg10(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites7(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite7(NetworkSite ns)
            {
                return ns.Site;
            }
            internal bool IsNonSplitterLeg11(Leg_item i)
            {
                if (i.Island != null)
                {
                    return !i.Island.Is_rou_splitter;
                }
                return false;
            }
            /// <summary>
            /// A null Island returns false before the flag is read.
            /// </summary>
            internal bool IsSplitterLeg8(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return i.Island.Is_rou_splitter;
            }
            internal bool IsSplitterLeg9(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            internal bool IsSplitterLeg10(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return i.Island.Is_rou_splitter;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites8(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite8(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// Same result as IsSplitterLeg8 for every input.
            /// </summary>
            internal bool IsSplitterLeg11(Leg_item i)
            {
                if (i.Island == null)
                {
                    return false;
                }
                return i.Island.Is_rou_splitter;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites9(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite9(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// Like every splitter check here, this returns the Island's flag as is and treats a
            /// missing Island as false.
            /// </summary>
            internal bool IsSplitterLeg12(Leg_item i)
            {
                if (i.Island != null)
                {
                    return i.Island.Is_rou_splitter;
                }
                return false;
            }
            /// <summary>
            /// Reads the site's IsInputDataCompatible flag as is; a null site throws, so nulls must
            /// be removed before this test is applied.
            /// </summary>
            internal bool IsCompatible1(Site s)
            {
                return s.IsInputDataCompatible;
            }
            internal bool IsCompatible2(Site s)
            {
                return s.IsInputDataCompatible;
            }
            /// <summary>
            /// Same projection as GetNetworkSites1, giving the network's sorted sites without
            /// change.
            /// </summary>
            internal IEnumerable<NetworkSite> GetNetworkSites10(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite10(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// Same flag read as IsCompatible1; for one site every IsCompatibleN returns the same
            /// value.
            /// </summary>
            internal bool IsCompatible3(Site s)
            {
                return s.IsInputDataCompatible;
            }
            internal IEnumerable<NetworkSite> GetNetworkSites11(Network n)
            {
                return n.SortedNetworkSites;
            }
            internal Site GetSite11(NetworkSite ns)
            {
                return ns.Site;
            }
            /// <summary>
            /// Returns IsInputDataCompatible unchanged; no other site state is consulted.
            /// </summary>
            internal bool IsCompatible4(Site s)
            {
                return s.IsInputDataCompatible;
            }
            internal bool IsCompatible5(Site s)
            {
                return s.IsInputDataCompatible;
            }
            internal bool IsCompatible6(Site s)
            {
                return s.IsInputDataCompatible;
            }
            /// <summary>
            /// Returns SortedNetworkSites again. If the property is computed on each read, each
            /// call gets the sequence current at that moment.
            /// </summary>
            internal IEnumerable<NetworkSite> GetNetworkSites12(Network n)
            {
                return n.SortedNetworkSites;
            }
            /// <summary>
            /// Maps a network site to its Site, as the other GetSiteN methods do; a null network
            /// site throws.
            /// </summary>
            internal Site GetSite12(NetworkSite ns)
            {
                return ns.Site;
            }
        }
        #endregion Methods
    }
}
