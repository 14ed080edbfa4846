using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_circulating_lane : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_circulating_lane>
    {
        public Output_circulating_lane()
            : this(null)
        {
        }

        public Output_circulating_lane(AlroVex.SI.Entities.ProjectDB.Output_circulating_lane entity)
            : base(entity)
        {
        }

        public int Laneno { get => Entity.Laneno; set => Set(Entity.Laneno, value, v => Entity.Laneno = v, nameof(Laneno)); }
        public float Roucircf_pcu { get => Entity.Roucircf_pcu; set => Set(Entity.Roucircf_pcu, value, v => Entity.Roucircf_pcu = v, nameof(Roucircf_pcu)); }
        public float Roucircf_percent { get => Entity.Roucircf_percent; set => Set(Entity.Roucircf_percent, value, v => Entity.Roucircf_percent = v, nameof(Roucircf_percent)); }
        public float Roucircf_veh { get => Entity.Roucircf_veh; set => Set(Entity.Roucircf_veh, value, v => Entity.Roucircf_veh = v, nameof(Roucircf_veh)); }
        public int Output_circulating_lane_id { get => Entity.Output_circulating_lane_id; set => Set(Entity.Output_circulating_lane_id, value, v => Entity.Output_circulating_lane_id = v, nameof(Output_circulating_lane_id)); }
        public int Output_leg_id { get => Entity.Output_leg_id; set => Set(Entity.Output_leg_id, value, v => Entity.Output_leg_id = v, nameof(Output_leg_id)); }

        internal Output_leg _Output_leg;

        public Output_leg Output_leg
        {
            get => _Output_leg;
            set
            {
                if (_Output_leg == value)
                    return;
                SendPropertyChanging();
                if (_Output_leg != null)
                {
                    _Output_leg.Entity.Output_circulating_lanes.Remove(Entity);
                    _Output_leg.Output_circulating_lanes.Remove(this);
                }
                _Output_leg = value;
                Entity.Output_leg = value?.Entity;
                if (value != null)
                {
                    value.Output_circulating_lanes.Add(this);
                    if (!value.Entity.Output_circulating_lanes.Contains(Entity))
                        value.Entity.Output_circulating_lanes.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_leg));
            }
        }
    }
}
