/*
 * Provides small selectors and predicates over networks, sites and legs. They return a network's
 * sorted network sites, return the site behind a network site, test a site for input-data
 * compatibility, test whether a leg carries traffic out, and test for a compatible signalled site.
 * Each member is one expression that reads only its argument, so the members can be called in any
 * order. Many members have identical bodies and differ only in their numeric suffix, so members of
 * one family give the same result for the same argument.
 */
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    ///  Interaction logic for IntersectionDialog.xaml
    /// </summary>
    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        private sealed partial class SiteQueries
        {
            /// <summary>
            /// Returns the network's SortedNetworkSites sequence unchanged, so the ordering comes
            /// from Network and not from this member; a null network throws NullReferenceException.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf1(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            /// <summary>
            /// Reads the Site behind a network site, so mapping the result of SortedSitesOf1
            /// through it gives sites in the same sorted order.
            /// </summary>
            internal Site SiteOf1(NetworkSite ns) => ns.Site;
            /// <summary>
            /// True only when the site reports IsInputDataCompatible; nothing else about the site
            /// is checked.
            /// </summary>
            internal bool IsCompatible1(Site s) => s.IsInputDataCompatible;
            /// <summary>
            /// True when the leg is two-way or a one-way exit, so only a one-way leg that is not an
            /// exit gives false; for example, IsTwoWay true returns true without reading
            /// IsOneWayExit, because || short-circuits.
            /// </summary>
            internal bool IsExitLeg1(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            /// <summary>
            /// Same rule as IsExitLeg1, so the two always agree for the same leg.
            /// </summary>
            internal bool IsExitLeg2(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            internal bool IsExitLeg3(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            internal bool IsCompatible2(Site s) => s.IsInputDataCompatible;
            /// <summary>
            /// Same two-way-or-exit rule as the other IsExitLeg members.
            /// </summary>
            internal bool IsExitLeg4(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            internal bool IsCompatible3(Site s) => s.IsInputDataCompatible;
            internal bool IsExitLeg5(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            /// <summary>
            /// Same pass-through of SortedNetworkSites as SortedSitesOf1.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf2(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf2(NetworkSite ns) => ns.Site;
            internal bool IsCompatible4(Site s) => s.IsInputDataCompatible;
            internal bool IsExitLeg6(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf3(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf3(NetworkSite ns) => ns.Site;
            internal bool IsCompatible5(Site s) => s.IsInputDataCompatible;
            /// <summary>
            /// Same two-way-or-exit rule; changing one IsExitLeg body makes the family disagree.
            /// </summary>
            internal bool IsExitLeg7(Leg i) => i.IsTwoWay || i.IsOneWayExit;
            internal bool IsCompatible6(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible7(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf4(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf4(NetworkSite ns) => ns.Site;
            internal bool IsCompatible8(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf5(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf5(NetworkSite ns) => ns.Site;
            internal bool IsCompatible9(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible10(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible11(Site s) => s.IsInputDataCompatible;
            /// <summary>
            /// Same pass-through of SortedNetworkSites as the other SortedSitesOf members.
            /// </summary>
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf6(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf6(NetworkSite ns) => ns.Site;
            internal bool IsCompatible12(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf7(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf7(NetworkSite ns) => ns.Site;
            internal bool IsCompatible13(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible14(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible15(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf8(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf8(NetworkSite ns) => ns.Site;
            internal bool IsCompatible16(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf9(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf9(NetworkSite ns) => ns.Site;
            internal bool IsCompatible17(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible18(Site s) => s.IsInputDataCompatible;
            internal bool IsCompatible19(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf10(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf10(NetworkSite ns) => ns.Site;
            /// <summary>
            /// Same compatibility check as IsCompatible1.
            /// </summary>
            internal bool IsCompatible20(Site s) => s.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf11(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf11(NetworkSite ns) => ns.Site;
            internal bool IsCompatible21(Site s) => s.IsInputDataCompatible;
            /// <summary>
            /// Requires both flags, so a compatible site without signals gives false; because
            /// &amp;&amp; short-circuits, IsInputDataCompatible is read only when IsSignals is
            /// true, for example IsSignals false returns false at once.
            /// </summary>
            internal bool IsCompatibleSignals1(Site i) => i.IsSignals && i.IsInputDataCompatible;
            /// <summary>
            /// Same signals-and-compatible rule as IsCompatibleSignals1.
            /// </summary>
            internal bool IsCompatibleSignals2(Site i) => i.IsSignals && i.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf12(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            internal Site SiteOf12(NetworkSite ns) => ns.Site;
            /// <summary>
            /// Same signals-and-compatible rule; a signalled site whose input data is not
            /// compatible gives false.
            /// </summary>
            internal bool IsCompatibleSignals3(Site i) => i.IsSignals && i.IsInputDataCompatible;
            internal System.Collections.Generic.IEnumerable<AlroVex.SI.Data.NetworkSite> SortedSitesOf13(AlroVex.SI.Data.Network n) => n.SortedNetworkSites;
            /// <summary>
            /// Same Site read as SiteOf1; together with SortedSitesOf13 it yields sites in network
            /// order.
            /// </summary>
            internal Site SiteOf13(NetworkSite ns) => ns.Site;
        }
    }

}
