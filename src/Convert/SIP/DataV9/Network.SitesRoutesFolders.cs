/*
 * Wraps a network's database entity children (sites, routes, Network_mc records and folders) in
 * in-memory objects that point back to this network. The Routes, Network_mcs and RouteFolders
 * getters build their set on first access, then call a loader. Each loader wraps only those entity
 * children that have no wrapper yet. The NetworkFolder setter keeps the wrapper and the entity
 * relationship in step, detaching from the old folder before attaching to the new one. The Add
 * methods only set the child's back-reference.
 */
using AlroVex.SI.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    using ProjectDB = Entities.ProjectDB;

    public partial class Network: INotifyPropertyChanging, INotifyPropertyChanged
    {
        private void LoadNetworkSites()
        {
            // All current child entities
            List<ProjectDB.NetworkSite> currentEntities = _NetworkSites.Select(o => o.Entity).ToList();

            // The project's sites are fetched once for all children. When there is no Project this
            // stays null, and Site links are skipped.
            List<Site> Sites = Project != null ? Project.Sites.ToList() : null;

            if (Entity != null && Entity.NetworkSites.Any())
            {
                // Get convenience entities not wrapped yet
                foreach (ProjectDB.NetworkSite childEntity in Entity.NetworkSites.Where(e => !currentEntities.Any(o => e == o)).ToList())
                {
                    // Convenience entities is converted into in memory object. 

                    // One NetworkCCG to one Network connection is build up
                    NetworkSite obj = new NetworkSite(childEntity);
                    obj.Network = this;
                    if (childEntity.NetworkCCG != null)
                    {
                        // FirstOrDefault leaves NetworkCCG null when no wrapped CCG has the
                        // entity's ID.
                        obj.NetworkCCG = NetworkCCGs.FirstOrDefault(o => o.ID == childEntity.NetworkCCG.ID);
                    }

                    // One Site to one Network connection is build up
                    if (childEntity.Site != null && (Sites != null))
                    {
                        // Unlike the CCG lookup, First throws InvalidOperationException when no
                        // project site has the matching ID.
                        obj.Site = Sites.First(o => o.ID == childEntity.Site.ID);
                    }
                }
            }
        }

        public void AddNetworkSite(NetworkSite obj)
        {
            obj.Network = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Route> Routes
        {
            get
            {
                // The empty set is assigned before loading because LoadRoutes reads _Routes to
                // skip entities that are already wrapped.
                if (_Routes == null)
                {
                    _Routes = new HashSet<Route>();
                    LoadRoutes();
                }
                return _Routes;
            }
        }

        private void LoadRoutes()
        {
            if (Entity != null)
            {
                // Entities are matched by reference against existing wrappers. ToList takes a
                // snapshot, so the set is not read while the loop adds to it.
                List<ProjectDB.Route> entities = Entity.Routes.Where(e => !_Routes.Any(o => o.Entity == e)).ToList();

                foreach (ProjectDB.Route objEntity in entities)
                {

                    Route obj = new Route() { Entity = objEntity };
                    // The route is added to the set directly, before its Network back-reference is
                    // assigned.
                    _Routes.Add(obj);
                    obj.Network = this;
                }
            }
        }

        public void AddRoute(Route obj)
        {
            obj.Network = this;
        }

        public HashSet<NetworkOutput> NetworkOutputs
        {
            get
            {
                if (_NetworkOutputs == null)
                {
                    // No loader runs here, so this set starts empty on every instance and holds
                    // only what other code adds to it.
                    _NetworkOutputs = new HashSet<NetworkOutput>();
                }
                return _NetworkOutputs;
            }
        }

        public void AddNetworkOutput(NetworkOutput obj)
        {
            // This child links back through DBNetwork, not Network.
            obj.DBNetwork = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Network_mc> Network_mcs
        {
            get
            {
                if (_Network_mcs == null)
                {
                    _Network_mcs = new HashSet<Network_mc>();
                    LoadNetwork_mcs();
                }
                return _Network_mcs;
            }
        }

        private void LoadNetwork_mcs()
        {
            if (Entity != null)
            {
                // All current child entities
                List<ProjectDB.Network_mc> currentEntities = _Network_mcs.Select(o => o.Entity).ToList();

                // Contains compares entity references. For example, if two of three entity
                // children are already wrapped, only the third gets a new wrapper.
                foreach (ProjectDB.Network_mc childEntity in Entity.Network_mcs.Where(o => !currentEntities.Contains(o)).ToList())
                {
                    // Convenience entities is converted into in memory object. 
                    // One Network_mc to many Network connection is build up

                    Network_mc obj = new Network_mc(childEntity);
                    obj.Network = this;
                }
            }
        }

        public void AddNetwork_mc(Network_mc obj)
        {
            obj.Network = this;
        }

        public NetworkFolder NetworkFolder
        {
            get
            {
                return _NetworkFolder;
            }
            set
            {
                // Assigning the same folder again returns early and raises no change
                // notifications.
                if (_NetworkFolder != value)
                {
                    SendPropertyChanging();
                    NetworkFolder previousFolder = _NetworkFolder;
                    if (previousFolder != null)
                    {
                        // The entity's folder link is cleared before the network entity is removed
                        // from the old folder's Networks collection.
                        Entity.NetworkFolder = null;
                        previousFolder.Entity.Networks.Remove(Entity);
                    }

                    _NetworkFolder = value;
                    if (value != null)
                    {
                        // This guard avoids a duplicate Add when the entity already points at the
                        // new folder. For example, with no previous folder and
                        // Entity.NetworkFolder already equal to value.Entity, only the wrapper
                        // field changes.
                        if (Entity.NetworkFolder != value.Entity)
                        {
                            Entity.NetworkFolder = value.Entity;
                            value.Entity.Networks.Add(Entity);
                        }
                    }

                    // PropertyChanged is raised only after both the wrapper and the entity side
                    // are updated.
                    SendPropertyChanged("NetworkFolder");
                }
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public HashSet<RouteFolder> RouteFolders
        {
            get
            {
                // This follows the same lazy pattern: the set exists before LoadRouteFolders fills
                // it.
                if (_RouteFolders == null)
                {
                    _RouteFolders = new HashSet<RouteFolder>();
                    LoadRouteFolders();
                }
                return _RouteFolders;
            }
        }
    }
}
