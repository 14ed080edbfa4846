using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_vehicle_od_signalised record of the resource database.
    /// </summary>
    public partial class Model_movement_vehicle_od_signalised : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signalised>
    {
        public Model_movement_vehicle_od_signalised()
            : this(null)
        {
        }

        public Model_movement_vehicle_od_signalised(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signalised entity)
            : base(entity)
        {
        }

        public float Critical_gap
        {
            get { return Entity.Critical_gap; }
            set { Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        }

        public float End_departures
        {
            get { return Entity.End_departures; }
            set { Set(Entity.End_departures, value, v => Entity.End_departures = v, nameof(End_departures)); }
        }

        public float Exit_flow_effect
        {
            get { return Entity.Exit_flow_effect; }
            set { Set(Entity.Exit_flow_effect, value, v => Entity.Exit_flow_effect = v, nameof(Exit_flow_effect)); }
        }

        public float Followup_headway
        {
            get { return Entity.Followup_headway; }
            set { Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        }

        public enumSILocalTurns Local_dest
        {
            get { return (enumSILocalTurns)Entity.Local_dest; }
            set { Set((enumSILocalTurns)Entity.Local_dest, value, v => Entity.Local_dest = (int)v, nameof(Local_dest)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_movement_vehicle_od_signalised_id
        {
            get { return Entity.Model_movement_vehicle_od_signalised_id; }
            set { Set(Entity.Model_movement_vehicle_od_signalised_id, value, v => Entity.Model_movement_vehicle_od_signalised_id = v, nameof(Model_movement_vehicle_od_signalised_id)); }
        }

        public enumSIModelMovVehODMovTypes Mov_type
        {
            get { return (enumSIModelMovVehODMovTypes)Entity.Mov_type; }
            set { Set((enumSIModelMovVehODMovTypes)Entity.Mov_type, value, v => Entity.Mov_type = (int)v, nameof(Mov_type)); }
        }

        public float Percent_opposed_by_nearest
        {
            get { return Entity.Percent_opposed_by_nearest; }
            set { Set(Entity.Percent_opposed_by_nearest, value, v => Entity.Percent_opposed_by_nearest = v, nameof(Percent_opposed_by_nearest)); }
        }

        public float Practical_degree_of_saturation
        {
            get { return Entity.Practical_degree_of_saturation; }
            set { Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        }

        public bool Practical_degree_of_saturation_user
        {
            get { return Entity.Practical_degree_of_saturation_user; }
            set { Set(Entity.Practical_degree_of_saturation_user, value, v => Entity.Practical_degree_of_saturation_user = v, nameof(Practical_degree_of_saturation_user)); }
        }

        public bool Turn_on_red
        {
            get { return Entity.Turn_on_red; }
            set { Set(Entity.Turn_on_red, value, v => Entity.Turn_on_red = v, nameof(Turn_on_red)); }
        }

        /// <summary>
        /// The model this record belongs to; setting it moves the record (and its stored record)
        /// from the old model's set to the new one's.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                SendPropertyChanging();
                var previous = _model;
                if (previous != null)
                {
                    Entity.Model = null;
                    previous.Entity.Model_movement_vehicle_od_signaliseds.Remove(Entity);
                    _model = null;
                    previous.Model_movement_vehicle_od_signaliseds.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_vehicle_od_signaliseds.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_vehicle_od_signaliseds.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
