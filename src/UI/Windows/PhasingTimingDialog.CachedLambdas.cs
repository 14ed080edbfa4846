/*
 * Holds small stateless instance methods that each map or test one object from the network data.
 * There are four kinds of method: one reads a network's sorted sites, one maps a network site
 * entry to its Site, one keeps only signal sites whose input data is compatible, and one checks a
 * vehicle phase movement for an existing ODMC movement. The methods with numbered suffixes repeat
 * one of these four bodies, and none of them reads or writes shared state, so calling them in any
 * order gives the same results. PhaseCapture carries a single Phase in a public field.
 */
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        private sealed partial class CachedLambdas
        {
            /// <summary>
            /// Returns the Site of the given network site entry. GetSite1 through GetSite11 all
            /// have this body, so any of them gives the same Site for the same entry.
            /// </summary>
            internal Site GetSite1(NetworkSite ns) => ns.Site;
            /// <summary>
            /// Returns true only when both flags are true: a site with IsSignals true and
            /// IsInputDataCompatible false is rejected. Because &amp;&amp; short-circuits,
            /// IsInputDataCompatible is not read for a site that is not a signal site.
            /// IsCompatibleSignalsSite1 through IsCompatibleSignalsSite19 all repeat this test.
            /// </summary>
            internal bool IsCompatibleSignalsSite1(Site s) => s.IsSignals && s.IsInputDataCompatible;
            /// <summary>
            /// Returns the movement's IsMovODMCExisting flag unchanged. HasMovOdmc1 through
            /// HasMovOdmc14 have this same body.
            /// </summary>
            internal bool HasMovOdmc1(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            /// <summary>
            /// Returns the network's SortedNetworkSites sequence as it is, so any ordering comes
            /// from that property and not from this method. GetSortedNetworkSites1 through
            /// GetSortedNetworkSites10 are identical.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites1(Network n) => n.SortedNetworkSites;
            internal Site GetSite2(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite2(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites2(Network n) => n.SortedNetworkSites;
            internal Site GetSite3(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite3(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc2(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool HasMovOdmc3(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool HasMovOdmc4(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool IsCompatibleSignalsSite4(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool IsCompatibleSignalsSite5(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc5(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool IsCompatibleSignalsSite6(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool IsCompatibleSignalsSite7(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc6(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites3(Network n) => n.SortedNetworkSites;
            internal Site GetSite4(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite8(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites4(Network n) => n.SortedNetworkSites;
            internal Site GetSite5(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite9(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc7(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites5(Network n) => n.SortedNetworkSites;
            internal Site GetSite6(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite10(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites6(Network n) => n.SortedNetworkSites;
            internal Site GetSite7(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite11(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc8(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool HasMovOdmc9(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool HasMovOdmc10(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool IsCompatibleSignalsSite12(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool IsCompatibleSignalsSite13(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc11(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal bool IsCompatibleSignalsSite14(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool IsCompatibleSignalsSite15(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc12(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites7(Network n) => n.SortedNetworkSites;
            internal Site GetSite8(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite16(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites8(Network n) => n.SortedNetworkSites;
            internal Site GetSite9(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite17(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal bool HasMovOdmc13(Phasemovement_vehicle i) => i.IsMovODMCExisting;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites9(Network n) => n.SortedNetworkSites;
            internal Site GetSite10(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite18(Site s) => s.IsSignals && s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<NetworkSite> GetSortedNetworkSites10(Network n) => n.SortedNetworkSites;
            internal Site GetSite11(NetworkSite ns) => ns.Site;
            internal bool IsCompatibleSignalsSite19(Site s) => s.IsSignals && s.IsInputDataCompatible;
            /// <summary>
            /// This is the last ODMC check. Like the others, it returns only the flag and does not
            /// change the movement.
            /// </summary>
            internal bool HasMovOdmc14(Phasemovement_vehicle i) => i.IsMovODMCExisting;
        }

        private sealed partial class PhaseCapture
        {
            /// <summary>
            /// Holds one Phase value. Any code that holds this PhaseCapture can read or replace it,
            /// and no member of the class acts on it.
            /// </summary>
            public Phase phase;
        }
    }
}
