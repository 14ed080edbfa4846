/*
 * Exposes the model's lane, lane approach, lane segment, leg and leg label collections as sets
 * that are built lazily, the first time each getter runs. Each Load method reads the matching
 * collection on Entity, makes a wrapper for every item that no wrapper in the set already holds,
 * and gives that wrapper this model as its Model. The Add methods only set Model on the object
 * they are given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    public partial class Model
    {
        /// <summary>
        /// With Entity null nothing is loaded. Unlike the other loaders, this one has no getter in
        /// this part of the class.
        /// </summary>
        private void LoadModel_lanes()
        {
            if (Entity != null)
            {
                // Wrappers are matched by the Entity they hold. For example, if the set holds
                // wrappers for A and B and Entity lists A, B and C, only C gets a new wrapper.
                var currentEntities = _Model_lanes.Select(o => o.Entity).ToList();
                // ToList takes a snapshot of the source items, so a change to that collection
                // during the loop cannot break the enumeration.
                foreach (var o in Entity.Model_lanes.Where(o => !currentEntities.Contains(o)).ToList())
                {
                    var entity = new Model_lane(o);
                    entity.Model = this; 
                }
            }
        }
        /// <summary>
        /// Nothing is added to a set here. The object only gets this model as its Model.
        /// </summary>
        public void AddModel_lane(Model_lane obj)
        {
            obj.Model = this;
        }


        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_lane_approach> Model_lane_approaches
        {
            get
            {
                if (_Model_lane_approaches == null)
                {
                    // The field is assigned before loading, so a get made during the load returns
                    // this same set instead of starting a second load.
                    _Model_lane_approaches = new HashSet<Model_lane_approach>();
                    // A null Entity leaves the set empty. The set stays non-null afterwards, so
                    // this load is not tried again.
                    LoadModel_lane_approaches();
                }
                return _Model_lane_approaches;
            }
        }
        private void LoadModel_lane_approaches()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_lane_approaches.Select(o => o.Entity).ToList();
                // Items already wrapped are skipped, as in LoadModel_lanes.
                foreach (var o in Entity.Model_lane_approaches.Where(o => !currentEntities.Contains(o)).ToList())
                {
                    var entity = new Model_lane_approach(o);
                    entity.Model = this; 
                }
            }
        }
        public void AddModel_lane_approach(Model_lane_approach obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_lane_segment> Model_lane_segments
        {
            get
            {
                if (_Model_lane_segments == null)
                {
                    _Model_lane_segments = new HashSet<Model_lane_segment>();
                    // This runs once per model, only while the field is still null.
                    LoadModel_lane_segments();
                }
                return _Model_lane_segments;
            }
        }
        private void LoadModel_lane_segments()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_lane_segments.Select(o => o.Entity).ToList();
                foreach (var o in Entity.Model_lane_segments.Where(o => !currentEntities.Contains(o)).ToList())
                {
                    var entity = new Model_lane_segment(o);
                    entity.Model = this; 
                }
            }
        }
        public void AddModel_lane_segment(Model_lane_segment obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_leg> Model_legs
        {
            get
            {
                if (_Model_legs == null)
                {
                    _Model_legs = new HashSet<Model_leg>();
                    // Once the set exists, later changes to Entity.Model_legs are not picked up by
                    // this getter.
                    LoadModel_legs();
                }
                return _Model_legs;
            }
        }
        private void LoadModel_legs()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_legs.Select(o => o.Entity).ToList();
                foreach (var o in Entity.Model_legs.Where(o => !currentEntities.Contains(o)).ToList())
                {
                    var entity = new Model_leg(o);
                    entity.Model = this; 
                }
            }
        }
        public void AddModel_leg(Model_leg obj)
        {
            obj.Model = this;
        }


        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_leg_label> Model_leg_labels
        {
            get
            {
                if (_Model_leg_labels == null)
                {
                    // The set is created first, then filled from Entity, as in the other getters.
                    _Model_leg_labels = new HashSet<Model_leg_label>();
                    LoadModel_leg_labels();
                }
                return _Model_leg_labels;
            }
        }
    }
}
