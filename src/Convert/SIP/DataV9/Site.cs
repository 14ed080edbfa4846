/*
 * Gives a Site eight lazily filled sets of output wrappers, one for each kind of output row on its
 * ProjectDB entity. Each getter creates its backing set on first read and then calls the matching
 * Load method. That method wraps every entity child not yet represented and sets the wrapper's
 * Site to this object. The set must be assigned before Load runs, since Load filters against it.
 * The Add methods only assign the Site back reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Children

        /// <summary>
        /// Null until first read; the getter fills it once and does not reset it.
        /// </summary>
        private HashSet<Output_site_meteredroundabout> _Output_site_meteredroundabouts;
        
        /// <summary>
        /// Creating the set before calling the loader keeps the loader's Any call from hitting
        /// null. All eight sets in this part carry DataMember with EmitDefaultValue set to false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_meteredroundabout> Output_site_meteredroundabouts { get { if (_Output_site_meteredroundabouts == null) { _Output_site_meteredroundabouts = new HashSet<Output_site_meteredroundabout>(); LoadOutput_site_meteredroundabouts(); } return _Output_site_meteredroundabouts; } }

        private void LoadOutput_site_meteredroundabouts()
        {
            // A missing entity leaves the set empty, and since the set is now non-null the load is
            // not retried on later reads.
            if (Entity == null) return;

            // Example: the entity holds four rows and one wrapper with a matching Entity already
            // sits in the set, so the filter keeps three and three wrappers are created. ToList
            // takes this snapshot before any wrapper is linked.
            var currentEntities = Entity.Output_site_meteredroundabouts.Where(e => !_Output_site_meteredroundabouts.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_meteredroundabout(e);
                // The wrapper reaches this Site only through its Site property; no Add call on the
                // set happens here.
                o.Site = this;
            }
        }

        /// <summary>
        /// Only assigns obj.Site; a null obj throws NullReferenceException.
        /// </summary>
        public void AddOutput_site_meteredroundabout(Output_site_meteredroundabout obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_pedestrian> _Output_site_pedestrians;
        
        /// <summary>
        /// Lazily created and loaded once, in the same order as the set above.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_pedestrian> Output_site_pedestrians { get { if (_Output_site_pedestrians == null) { _Output_site_pedestrians = new HashSet<Output_site_pedestrian>(); LoadOutput_site_pedestrians(); } return _Output_site_pedestrians; } }

        private void LoadOutput_site_pedestrians()
        {
            if (Entity == null) return;

            // Rows already wrapped, compared by Entity with ==, are left out.
            var currentEntities = Entity.Output_site_pedestrians.Where(e => !_Output_site_pedestrians.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_pedestrian(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_pedestrian(Output_site_pedestrian obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_pedestrian_annual> _Output_site_pedestrian_annuals;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_pedestrian_annual> Output_site_pedestrian_annuals { get { if (_Output_site_pedestrian_annuals == null) { _Output_site_pedestrian_annuals = new HashSet<Output_site_pedestrian_annual>(); LoadOutput_site_pedestrian_annuals(); } return _Output_site_pedestrian_annuals; } }

        private void LoadOutput_site_pedestrian_annuals()
        {
            if (Entity == null) return;

            // Same snapshot-then-link pattern; each unmatched row gets exactly one new wrapper.
            var currentEntities = Entity.Output_site_pedestrian_annuals.Where(e => !_Output_site_pedestrian_annuals.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_pedestrian_annual(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_pedestrian_annual(Output_site_pedestrian_annual obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_person> _Output_site_persons;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_person> Output_site_persons { get { if (_Output_site_persons == null) { _Output_site_persons = new HashSet<Output_site_person>(); LoadOutput_site_persons(); } return _Output_site_persons; } }

        private void LoadOutput_site_persons()
        {
            if (Entity == null) return;

            // Wrapping is skipped for rows whose wrapper is already in the set.
            var currentEntities = Entity.Output_site_persons.Where(e => !_Output_site_persons.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_person(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_person(Output_site_person obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_person_annual> _Output_site_person_annuals;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_person_annual> Output_site_person_annuals { get { if (_Output_site_person_annuals == null) { _Output_site_person_annuals = new HashSet<Output_site_person_annual>(); LoadOutput_site_person_annuals(); } return _Output_site_person_annuals; } }

        private void LoadOutput_site_person_annuals()
        {
            if (Entity == null) return;

            // Follows the same filter; an empty entity collection produces no wrappers.
            var currentEntities = Entity.Output_site_person_annuals.Where(e => !_Output_site_person_annuals.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_person_annual(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_person_annual(Output_site_person_annual obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_route> _Output_site_routes;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_route> Output_site_routes { get { if (_Output_site_routes == null) { _Output_site_routes = new HashSet<Output_site_route>(); LoadOutput_site_routes(); } return _Output_site_routes; } }

        private void LoadOutput_site_routes()
        {
            if (Entity == null) return;

            // Unmatched route rows are collected with ToList before any Site is assigned.
            var currentEntities = Entity.Output_site_routes.Where(e => !_Output_site_routes.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_route(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_route(Output_site_route obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_vehicle> _Output_site_vehicles;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_vehicle> Output_site_vehicles { get { if (_Output_site_vehicles == null) { _Output_site_vehicles = new HashSet<Output_site_vehicle>(); LoadOutput_site_vehicles(); } return _Output_site_vehicles; } }

        private void LoadOutput_site_vehicles()
        {
            if (Entity == null) return;

            // Already-wrapped vehicle rows are skipped, as in every loader here.
            var currentEntities = Entity.Output_site_vehicles.Where(e => !_Output_site_vehicles.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_vehicle(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_vehicle(Output_site_vehicle obj)
        {
            obj.Site = this;
        }

        private HashSet<Output_site_vehicle_annual> _Output_site_vehicle_annuals;
        
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_vehicle_annual> Output_site_vehicle_annuals { get { if (_Output_site_vehicle_annuals == null) { _Output_site_vehicle_annuals = new HashSet<Output_site_vehicle_annual>(); LoadOutput_site_vehicle_annuals(); } return _Output_site_vehicle_annuals; } }

        private void LoadOutput_site_vehicle_annuals()
        {
            if (Entity == null) return;

            // Last loader in this class, with the same matching and snapshot rules.
            var currentEntities = Entity.Output_site_vehicle_annuals.Where(e => !_Output_site_vehicle_annuals.Any(o => o.Entity == e)).ToList();
            foreach (var e in currentEntities){
                var o = new Output_site_vehicle_annual(e);
                o.Site = this;
            }
        }

        public void AddOutput_site_vehicle_annual(Output_site_vehicle_annual obj)
        {
            // As with the other Add methods, nothing is done beyond assigning the back reference.
            obj.Site = this;
        }

        #endregion
    }
}
