/*
 * Exposes an output set's child records as lazily built sets of wrapper objects, each wrapping one
 * record from the underlying Entity. A collection getter creates an empty set on first access and
 * then calls its Load method, which wraps the Entity's children that are not yet wrapped. Load and
 * Add methods never insert into a set themselves; they only assign the wrapper's Outputset to this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Outputset: INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Navigation Properties

        /// <summary>
        /// Does nothing when Entity is null, so the collection stays as it is.
        /// </summary>
        private void LoadOutput_site_persons()
        {
            if (Entity != null)
            {
                // Entities already wrapped in the set, used so repeated loads skip them; for
                // example, with three children and one already wrapped, only two new wrappers are
                // made.
                var currentEntities = _Output_site_persons.Select(o => o.Entity).ToList();
                // The filtered children are copied to a list first, so the loop below does not
                // enumerate the entity's collection while wrappers are being attached.
                var children = Entity.Output_site_persons.Where(e => !currentEntities.Contains(e)).ToList();
                foreach (var child in children)
                {
                    Output_site_person o = new Output_site_person(child);
                    // The new wrapper is not added to the set here; assigning Outputset is the
                    // only step that links it to this instance.
                    o.Outputset = this;
                }
            }
        }

        /// <summary>
        /// Links an existing wrapper to this instance by the same assignment that Load uses for new
        /// wrappers.
        /// </summary>
        public void AddOutput_site_person(Output_site_person obj)
        {
            obj.Outputset = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_person_annual> Output_site_person_annuals
        {
            get
            {
                // Loading runs only while the field is null, so a set created while Entity was
                // null stays empty even if Entity is assigned later.
                if (_Output_site_person_annuals == null)
                {
                    // The set must exist before the Load call, because the Load method reads it to
                    // find which entities are already wrapped.
                    _Output_site_person_annuals = new HashSet<Output_site_person_annual>();
                    LoadOutput_site_person_annuals();
                }
                // Never returns null, so callers can enumerate the result without a null check.
                return _Output_site_person_annuals;
            }
        }

        private void LoadOutput_site_person_annuals()
        {
            if (Entity != null)
            {
                // Same already-wrapped filter as for site persons, applied to the annual person
                // records.
                var currentEntities = _Output_site_person_annuals.Select(o => o.Entity).ToList();
                var children = Entity.Output_site_person_annuals.Where(e => !currentEntities.Contains(e)).ToList();
                foreach (var child in children)
                {
                    Output_site_person_annual o = new Output_site_person_annual(child);
                    o.Outputset = this;
                }
            }
        }

        public void AddOutput_site_person_annual(Output_site_person_annual obj)
        {
            obj.Outputset = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_route> Output_site_routes
        {
            get
            {
                if (_Output_site_routes == null)
                {
                    _Output_site_routes = new HashSet<Output_site_route>();
                    LoadOutput_site_routes();
                }
                return _Output_site_routes;
            }
        }

        private void LoadOutput_site_routes()
        {
            if (Entity != null)
            {
                // Skips route entities that already have a wrapper in the set.
                var currentEntities = _Output_site_routes.Select(o => o.Entity).ToList();
                var children = Entity.Output_site_routes.Where(e => !currentEntities.Contains(e)).ToList();
                foreach (var child in children)
                {
                    Output_site_route o = new Output_site_route(child);
                    o.Outputset = this;
                }
            }
        }

        public void AddOutput_site_route(Output_site_route obj)
        {
            obj.Outputset = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_vehicle> Output_site_vehicles
        {
            get
            {
                if (_Output_site_vehicles == null)
                {
                    _Output_site_vehicles = new HashSet<Output_site_vehicle>();
                    LoadOutput_site_vehicles();
                }
                return _Output_site_vehicles;
            }
        }

        private void LoadOutput_site_vehicles()
        {
            if (Entity != null)
            {
                // Skips vehicle entities that already have a wrapper in the set.
                var currentEntities = _Output_site_vehicles.Select(o => o.Entity).ToList();
                var children = Entity.Output_site_vehicles.Where(e => !currentEntities.Contains(e)).ToList();
                foreach (var child in children)
                {
                    Output_site_vehicle o = new Output_site_vehicle(child);
                    o.Outputset = this;
                }
            }
        }

        /// <summary>
        /// Only assigns the owner; the wrapper's own Outputset property decides what happens beyond
        /// that.
        /// </summary>
        public void AddOutput_site_vehicle(Output_site_vehicle obj)
        {
            obj.Outputset = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_vehicle_annual> Output_site_vehicle_annuals
        {
            get
            {
                // Same lazy creation as the other collections: create the set first, then fill it
                // from Entity once.
                if (_Output_site_vehicle_annuals == null)
                {
                    _Output_site_vehicle_annuals = new HashSet<Output_site_vehicle_annual>();
                    LoadOutput_site_vehicle_annuals();
                }
                return _Output_site_vehicle_annuals;
            }
        }
        #endregion
    }
}
