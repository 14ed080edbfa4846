/*
 * Wraps a project-database Site entity with change-notifying properties, lazily built wrapper
 * collections and read-only derived views for the SIP data model. Sitemodelparameters and Analyses
 * are filled from the entity on first access. The SiteFolder setter keeps the wrapper and both
 * entity sides in step. The sorted and filtered views are deferred LINQ queries that are
 * re-evaluated on every enumeration.
 */
using GongSolutions.Wpf.DragDrop;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public HashSet<Outputset> Outputsets
        {
            get
            {
                // Created empty on first access; nothing is loaded from the entity here.
                return _Outputsets ?? (_Outputsets = []);
            }
        }
        public void AddOutputset(Outputset obj)
        {
            obj.DBSite = this;
        }
        public SiteFolder SiteFolder
        {
            get
            {
                return _SiteFolder;
            }
            set
            {
                // Assigning the current folder again raises no change events.
                if (SiteFolder != value)
                {
                    SendPropertyChanging();
                    var previous = _SiteFolder;
                    // Detach from the old folder on both entity sides first, so a moved site is
                    // never listed in two folders; assigning null only detaches.
                    if (previous != null)
                    {
                        Entity.SiteFolder = null;
                        previous.Entity.Sites.Remove(Entity);
                    }
                    _SiteFolder = value;
                    // The check avoids adding the entity to the folder's Sites a second time when
                    // it already points there.
                    if (value != null && Entity.SiteFolder != value.Entity)
                    {
                        Entity.SiteFolder = value.Entity;
                        value.Entity.Sites.Add(Entity);
                    }
                    SendPropertyChanged("SiteFolder");
                }
            }
        }
        [DataMember(EmitDefaultValue = false)] // EmitDefaultValue needs to be set to false so that old versions (before 6.4.0 beta) can open the latest .sip files
        public HashSet<Sitemodelparameter> Sitemodelparameters
        {
            get
            {
                // The null check makes loading run once; later entity additions are not picked up
                // by this getter.
                if (_Sitemodelparameters == null)
                {
                    _Sitemodelparameters = [];
                    LoadSitemodelparameters();
                }
                return _Sitemodelparameters;
            }
        }
        private void LoadSitemodelparameters()
        {
            if (Entity != null)
            {
                // Existing wrappers are matched by entity reference, so an entity that already has
                // a wrapper is skipped.
                var currentEntities = _Sitemodelparameters.Select(o => o.Entity).ToList();
                foreach (var entity in Entity.Sitemodelparameters.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    // The wrapper is not added to the set here; only the Site assignment links it.
                    var wrapper = new Sitemodelparameter(entity) { Site = this };
                }
            }
        }
        public void AddSitemodelparameter(Sitemodelparameter obj)
        {
            obj.Site = this;
        }
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Site entity = null)
        {
            Entity = entity == null ? new AlroVex.SI.Entities.ProjectDB.Site() : entity;
        }

        // Standard code
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // Runtime deserialization skips constructors, so a fresh entity is created before
            // member values are set.
            Initialize();
        }    

        // Other accesors
        public bool IsRoundabout
        {
            get
            {
                return Sitecontroltype == 1;
            }
        }
        public bool IsZebraCrossing
        {
            get
            {
                return Sitetype == 8;
            }
        }
        public bool IsSPUI
        {
            get
            {
                return Sitetype == 5;
            }
        }

        public int SiteFolderPosition
        {
            get
            {
                // -1 means the site has no folder.
                return SiteFolder == null ? -1 : SiteFolder.Position;
            }
        }

        public HashSet<Analysis> Analyses
        {
            get
            {
                if (_Analyses == null)
                {
                    _Analyses = [];
                    LoadAnalyses();
                }
                return _Analyses;
            }
        }

        private void LoadAnalyses()
        {
            if (Entity != null)
            {
                // ToList snapshots the query before the loop, because the Where clause reads
                // _Analyses while the loop adds to it. Matching is by Id: an entity with Id 7 is
                // skipped if any wrapper already has Id 7.
                foreach (var e in Entity.Analyses.Where(e => !_Analyses.Any(o => o.Id == e.Id)).ToList())
                {
                    var obj = new Analysis(e);
                    _Analyses.Add(obj);
                    obj.Site = this;
                    obj.Project = this.Project;
                }
            }
        }

        public IEnumerable<Leg> SortedLegs
        {
            get
            {
                return Legs.OrderBy(leg => leg.Orientation);
            }
        }

        public IEnumerable<Movement_class> SortedMovementClasses
        {
            get
            {
                return Movement_classes.OrderBy(mc => mc.MC_class);
            }
        }

        public IEnumerable<Sequence> SiteSequences
        {
            get
            {
                // Keeps only sequences whose NetworkCCG is null.
                return Sequences.Where(s => s.NetworkCCG == null);
            }
        }

        public IEnumerable<Sequence> SortedSequences
        {
            get
            {
                return SiteSequences.OrderBy(s => s.Position);
            }
        }


        public IEnumerable<NetworkSite> NetworkSites
        {
            get
            {
                // Scans every network of the project; without a Project the result is an empty
                // list rather than null.
                return this.Project != null ? this.Project.Networks.SelectMany(n => n.NetworkSites.Where(ns => ns.Site == this)) : new List<NetworkSite>();
            }
        }
    }
}
