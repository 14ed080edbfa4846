/*
 * Wraps a stored network entity and exposes its route folders and analyses as wrapper objects,
 * plus ordered and filtered views of its other collections. The Analyses wrappers are built lazily
 * on first read and linked back to this network and its project; deserialization resets the entity
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region ProtoTypes
        static Network()
        {
            // One shared instance with an empty property name, so it is not allocated per change
            // notification.
            emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }

        private void LoadRouteFolders()
        {
            if (this.Entity != null)
            {
                // Skips entities that already have a wrapper in _RouteFolders, so a repeated load
                // does not create duplicates.
                var currentEntities = this.Entity.RouteFolders.Where(e => !_RouteFolders.Any(o => o.Entity == e)).ToList();
                foreach (var e in currentEntities)
                {
                    var obj = new RouteFolder(e);
                    obj.Network = this;
                }
            }
        }

        public void AddRouteFolder(RouteFolder obj)
        {
            obj.Network = this;
        }

        private void Initialize(Entities.ProjectDB.Network entity = null)
        {
            // With no entity given, a fresh empty entity is created, so Entity is non-null after
            // this runs.
            this.Entity = entity ?? new Entities.ProjectDB.Network();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            // Deserialization bypasses constructors, so the entity is set here before members are
            // filled in.
            Initialize();
        }


        public HashSet<Analysis> Analyses
        {
            get
            {
                if (_Analyses == null)
                {
                    // The set must exist before LoadAnalyses runs, because its filter reads
                    // _Analyses.
                    _Analyses = new HashSet<Analysis>();
                    LoadAnalyses();
                }
                return _Analyses;
            }
        }
        private void LoadAnalyses()
        {
            if (this.Entity != null)
            {
                var currentEntities = this.Entity.Analyses.Where(e => !_Analyses.Any(o => o.Entity == e)).ToList();
                foreach (var e in currentEntities)
                {
                    var obj = new Analysis(e);
                    _Analyses.Add(obj);
                    obj.Network = this;
                    obj.Project = this.Project;
                }
            }
        }


        public int NetworkFolderPosition
        {
            get
            {
                // Returns -1 when the network has no folder.
                return this.NetworkFolder == null ? -1 : this.NetworkFolder.Position;
            }
        }

        public IEnumerable<Route> SortedRoutes
        {
            get
            {
                // Lazy and re-sorted on each enumeration; equal positions keep their collection
                // order.
                return this.Routes.OrderBy(r => r.Position);
            }
        }

        public IEnumerable<NetworkCCG> SortedNetworkCCGs
        {
            get
            {
                return this.NetworkCCGs.OrderBy(i => i.Position);
            }
        }

        public NetworkResultTarget NetworkResultTarget_DemandSensitivity
        {
            get
            {
                // Null when no target has Analysis_level 1; with several, the first in collection
                // order wins.
                return this.NetworkResultTargets.FirstOrDefault(r => r.Analysis_level == 1);
            }
        }

        #endregion
    }
}
