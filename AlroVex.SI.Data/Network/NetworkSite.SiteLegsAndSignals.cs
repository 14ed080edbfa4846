using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkSite
    {
        private Site _Site;

        /// <summary>
        /// A network site for the site, with a network leg for each leg of the site and the
        /// model's network-site defaults.
        /// </summary>
        public NetworkSite(Site site, Model model)
            : this(null)
        {
            Site = site;
            if (model?.ModelNetworkSite != null)
                CoordinatedOption = model.ModelNetworkSite.CoordinatedOption;
            if (site != null)
            {
                foreach (Leg leg in site.Legs)
                    AddNetworkLeg(new NetworkLeg { Leg = leg });
            }
        }

        /// <summary>
        /// Raised when the outputs of this site in its network are replaced.
        /// </summary>
        public event EventHandler OutputsetChanged;

        /// <summary>
        /// The site that this network site places in the network.
        /// </summary>
        public Site Site
        {
            get
            {
                if (_Site == null && Entity.Site != null)
                    _Site = Network?.Project?.AllSites.FirstOrDefault(s => s.Entity == Entity.Site);
                return _Site;
            }
            set
            {
                if (_Site == value)
                    return;
                SendPropertyChanging();
                _Site = value;
                Entity.Site = value?.Entity;
                SendPropertyChanged(nameof(Site));
            }
        }

        public int Id
        {
            get { return NetworkSite_id; }
        }

        public int ID
        {
            get { return NetworkSite_id; }
        }

        public int Network_siteid
        {
            get { return NetworkSite_id; }
        }

        public string Name
        {
            get { return Site?.Name; }
        }

        public void AddNetworkLeg(NetworkLeg networkLeg)
        {
            networkLeg.NetworkSite = this;
        }

        public IEnumerable<NetworkLeg> SortedNetworkLegs
        {
            get { return NetworkLegs.Where(l => l.Leg != null).OrderBy(l => (int)l.Leg.Orientation).ToList(); }
        }

        /// <summary>
        /// True when a leg of this site is joined to a leg of another site of the network.
        /// </summary>
        public bool HasNwLegConnection
        {
            get { return NetworkLegs.Any(l => l.NetworkLegConnections.Any()); }
        }

        internal bool IsSignalised
        {
            get { return Site != null && Site.Sitecontroltype == enumSISiteControlTypes.Signalised; }
        }

        /// <summary>
        /// True when a joined leg leads to a signalised site.
        /// </summary>
        public bool IsConnectedToSignalSite
        {
            get { return NetworkLegs.SelectMany(l => l.ConnectedLegs).Any(l => l.NetworkSite != null && l.NetworkSite.IsSignalised); }
        }

        /// <summary>
        /// True when the signals of this site run coordinated: by its common control group when it
        /// has one, else by its own option (1 = coordinated).
        /// </summary>
        public bool IsEffectiveCoordinated
        {
            get
            {
                if (!IsSignalised)
                    return false;
                return NetworkCCG != null ? NetworkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal : CoordinatedOption == (int)enumSignalCoordination.MSignal;
            }
        }

        /// <summary>
        /// True when this site is the reference for the signal offsets of the network.
        /// </summary>
        public bool IsReference_active
        {
            get { return IsEffectiveCoordinated && (NetworkCCG != null ? NetworkCCG.IsReference : IsReference); }
        }

        public string NetworkCCGID_forUI
        {
            get { return NetworkCCG == null ? "-" : NetworkCCG.NetworkCCGID; }
        }

        public int Site_los_method
        {
            get { return Network == null ? 0 : Network.Site_los_method; }
        }

        public bool isLOSMethodDelayBased
        {
            get { return Network != null && Network.isLOSMethodDelayBased; }
        }

        /// <summary>
        /// The sequences the site runs in the network: those of its common control group when it
        /// is in one, else the site's own.
        /// </summary>
        public IEnumerable<Sequence> Sequences
        {
            get { return Site == null ? Enumerable.Empty<Sequence>() : Site.Sequences.Where(s => s.NetworkCCG == NetworkCCG).ToList(); }
        }

        /// <summary>
        /// The cycle time option of the site's selected sequence (0, practical, when the site has none).
        /// </summary>
        public int Cycle_time_option
        {
            get
            {
                Sequence sequence = Sequences.FirstOrDefault(s => s.Is_selected) ?? Sequences.FirstOrDefault();
                return sequence == null ? 0 : sequence.Cycle_time_option;
            }
        }

        public IEnumerable<Sequence> SortedSequences
        {
            get { return Sequences.OrderBy(s => s.Position).ToList(); }
        }

        public IEnumerable<SIDiagnostic> SortedSIDiagnostics
        {
            get { return SiteOutputset == null ? Enumerable.Empty<SIDiagnostic>() : SiteOutputset.SortedSIDiagnostics; }
        }

        /// <summary>
        /// The outputs of this site from the last processing of its network (not of a scheme).
        /// </summary>
        public Outputset SiteOutputset
        {
            get
            {
                if (Network == null || Site == null)
                    return null;
                return Network.Outputsets.Where(o => o.AssignScheme == null && o.Entity.DBSite == Site.Entity)
                    .OrderByDescending(o => o.Outputset_id).FirstOrDefault();
            }
        }

        public void NotifyOutputsetChanged()
        {
            SendPropertyChanged(nameof(SiteOutputset));
            OutputsetChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Used while importing a demand into the network: the site's place in the import list.
        /// </summary>
        public int NwSiteDemandPosition { get; set; }

        /// <summary>
        /// Used while importing a demand into the network: the site matches the geometry of
        /// another site.
        /// </summary>
        public bool NwMatchOtherGeometry { get; set; }

        public int NetworkSiteID
        {
            get { return NetworkSite_id; }
        }

        /// <summary>
        /// True when the offset of the site was found by the signal offset calculation (not given
        /// by the user); cleared when the user moves the site's timing.
        /// </summary>
        public bool IsOffsetCalculated { get; set; }

        public string GetApproachDisplayTitle(int displayNumber, bool isNetwork)
        {
            return Site?.GetApproachDisplayTitle(displayNumber, isNetwork);
        }

        public string GetMovementDisplayFormattedSubtitle(int displayNumber)
        {
            return Site?.GetMovementDisplayFormattedSubtitle(displayNumber);
        }

        public string GetLaneDisplayFormattedSubtitle(int displayNumber)
        {
            return Site?.GetLaneDisplayFormattedSubtitle(displayNumber);
        }

        public string GetTriptableFormattedSubtitle(int displayNumber)
        {
            return Site?.GetTriptableFormattedSubtitle(displayNumber);
        }
    }
}
