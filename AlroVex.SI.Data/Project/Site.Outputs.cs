using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlroVex.SI.Data.SIDRUN;
using AlroVex.SI.DataEngines;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region Output sets

        private HashSet<Outputset> _Outputsets;

        /// <summary>
        /// The output sets of the site: those of its own runs and those of the networks it is in.
        /// </summary>
        internal HashSet<Outputset> Outputsets
        {
            get { return LoadChildren(ref _Outputsets, Entity.Outputsets, e => new Outputset(e) { Site = this }); }
        }

        /// <summary>
        /// Puts a new output set of the site's own run among its output sets.
        /// </summary>
        internal void AddOutputset(Outputset outputset)
        {
            outputset.Site = this;
            AddChild(Outputsets, Entity.Outputsets, outputset, outputset.Entity);
        }

        /// <summary>
        /// The output set of the site's latest run on its own (not in a network).
        /// </summary>
        public Outputset Outputset_Mostrecent
        {
            get { return Outputsets.Where(o => o.Network_id == null && o.DBNetwork == null && o.Entity.DBNetwork == null).OrderByDescending(o => o.GeneratedTime_string, StringComparer.Ordinal).ThenByDescending(o => o.Outputset_id).FirstOrDefault(); }
        }

        public bool HasOutputset
        {
            get { return Outputset_Mostrecent != null; }
        }

        /// <summary>
        /// Removes outputs made from the site's input: its own output sets (includeSite), and the
        /// outputs of the networks it is in (includeNetworks); notify tells the displays.
        /// </summary>
        public void RemoveOutputset(bool includeNetworks, bool notify, bool includeSite)
        {
            if (includeSite)
            {
                SIProjectDB db = Project?.SIProjectDB;
                foreach (Outputset outputset in Outputsets.Where(o => o.Network_id == null && o.Entity.DBNetwork == null).ToList())
                {
                    RemoveChild(Outputsets, Entity.Outputsets, outputset, outputset.Entity);
                    // Deleted as a network's are, or the set and its output rows stay with no site.
                    if (db != null && db.Entry(outputset.Entity).State != Microsoft.EntityFrameworkCore.EntityState.Detached)
                        db.Remove(outputset.Entity);
                }
            }
            if (includeNetworks)
            {
                foreach (Network network in NetworkSites.Select(ns => ns.Network).Where(n => n != null).Distinct().ToList())
                    network.RemoveOutput(false, false);
            }
            if (notify)
                NotifyOutputset_MostrecentChanged();
        }

        /// <summary>
        /// The network sites of the networks the site is in.
        /// </summary>
        public IEnumerable<NetworkSite> NetworkSites
        {
            get { return Project == null ? Enumerable.Empty<NetworkSite>() : Project.AllNetworks.SelectMany(n => n.NetworkSites).Where(ns => ns.Site == this).ToList(); }
        }

        /// <summary>
        /// The routes that pass the site by a movement its legs no longer allow (one a leg made
        /// one-way ended).
        /// </summary>
        public IEnumerable<Route> RoutesThroughImpossibleMovements
        {
            get { return NetworkSites.SelectMany(ns => ns.RouteNwSites).Where(r => r.Route != null && !Movement_vehicle_ods.Any(m => m.Origin == r.Origin && m.Destination == r.Destination && m.IsPossible)).Select(r => r.Route).Distinct().ToList(); }
        }

        /// <summary>
        /// The ID of the assignment zone that lies at the site in an assignment scheme of its
        /// networks (null when no zone lies there).
        /// </summary>
        public string ZoneID
        {
            get
            {
                return NetworkSites.SelectMany(ns => ns.Network.AssignSchemeFolders.SelectMany(f => f.AssignSchemes).SelectMany(a => a.SchemeZones).Where(z => z.NetworkSite == ns))
                    .Select(z => z.Zone?.ID).FirstOrDefault(id => id != null);
            }
        }

        private HashSet<SIDiagnostic> _SIDiagnostics;

        internal HashSet<SIDiagnostic> SIDiagnostics
        {
            get { return LoadChildren(ref _SIDiagnostics, Entity.SIDiagnostics, e => new SIDiagnostic(e) { _Site = this }); }
        }

        internal void AddSIDiagnostic(SIDiagnostic diagnostic)
        {
            diagnostic._Site = this;
            // The stored message belongs to the site's project as well as to the site.
            diagnostic.Entity.Project = Entity.Project;
            AddChild(SIDiagnostics, Entity.SIDiagnostics, diagnostic, diagnostic.Entity);
        }

        internal void ClearSIDiagnostics()
        {
            foreach (SIDiagnostic diagnostic in SIDiagnostics.ToList())
            {
                RemoveChild(SIDiagnostics, Entity.SIDiagnostics, diagnostic, diagnostic.Entity);
                // Off the project too, or the stored message stays there with no site.
                diagnostic.Entity.Project = null;
            }
        }

        /// <summary>
        /// The messages of the site's latest run, errors first.
        /// </summary>
        public IEnumerable<SIDiagnostic> SortedSIDiagnostics
        {
            get { return SIDiagnostics.OrderByDescending(d => d.Message_type).ThenBy(d => d.Entity.Log_time_string, StringComparer.Ordinal).ToList(); }
        }

        #endregion

        #region Processing

        /// <summary>
        /// Raised for each warning of a run.
        /// </summary>
        public event AsyncCompletedEventHandler SIDRUNWarning;

        /// <summary>
        /// Raised when a run ends; Error holds an ESIDRUNProcessingCompletion when it failed.
        /// </summary>
        public event AsyncCompletedEventHandler SIDRUNSiteProcessingComplete;

        /// <summary>
        /// The name by which the analysis engine is loaded, as the native engine was.
        /// </summary>
        private const string SiteEngineTypeName = "AlroVex.SI.SIDNET.SiteEngine, AlroVex.SI.SIDNET";

        /// <summary>
        /// Runs the analysis of the site: its input is checked, the engine writes a new output set
        /// and the messages of the run, warnings are raised one by one and the end of the run is
        /// raised with the error that stopped it, if any.
        /// </summary>
        public void Process()
        {
            ESIDRUNProcessingCompletion completion = null;
            try
            {
                ClearSIDiagnostics();
                string inputError = CheckInputForProcessing();
                if (inputError != null)
                    throw new ESIDRUNProcessingCompletion(enumSIResourcesSIDRUNCompletionClass.ERROR, inputError);

                Type engineType = Type.GetType(SiteEngineTypeName, true);
                var engine = (ISiteEngine)Activator.CreateInstance(engineType);
                engine.Process(this);

                foreach (SIDiagnostic warning in SIDiagnostics.Where(d => d.Message_type == SIDiagnostic.TypeWarning))
                    SIDRUNWarning?.Invoke(this, new AsyncCompletedEventArgs(null, false, warning.Message));
            }
            catch (ESIDRUNProcessingCompletion ex)
            {
                completion = ex;
                AddSIDiagnostic(new SIDiagnostic { Message_type = SIDiagnostic.TypeError, Message_source = SIDiagnostic.SourceProcessing, Message = ex.Message });
            }
            DiagnosticStatus = completion == null ? enumSIDiagnosticStatus.Processed : enumSIDiagnosticStatus.Error;
            SIDRUNSiteProcessingComplete?.Invoke(this, new AsyncCompletedEventArgs(completion, false, this));
        }

        /// <summary>
        /// Why the site cannot be processed, or null: it needs legs with lanes, an existing vehicle
        /// movement, and valid volumes.
        /// </summary>
        internal string CheckInputForProcessing()
        {
            if (!Legs.Any(l => l.HasApproachLane))
                return "The site has no approach lanes.";
            if (!SortedExistingMovVehODs.Any())
                return "The site has no vehicle movements.";
            Movement_vehicle_od invalid = SortedExistingMovVehODs.FirstOrDefault(m => m.VolumeInputErrorCode != 0);
            if (invalid != null)
                return string.Format("The volumes of the movement {0} of {1} are not valid.", invalid.ODMovName, invalid.OriginName);
            return null;
        }

        #endregion
    }
}
