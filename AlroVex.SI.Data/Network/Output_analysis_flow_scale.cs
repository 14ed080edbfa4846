using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_analysis_flow_scale : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_analysis_flow_scale>
    {
        public Output_analysis_flow_scale()
            : this(null)
        {
        }

        public Output_analysis_flow_scale(AlroVex.SI.Entities.ProjectDB.Output_analysis_flow_scale entity)
            : base(entity)
        {
        }

        public int Output_analysis_flow_scale_id { get => Entity.Output_analysis_flow_scale_id; set => Set(Entity.Output_analysis_flow_scale_id, value, v => Entity.Output_analysis_flow_scale_id = v, nameof(Output_analysis_flow_scale_id)); }
        public int Analysis_status { get => Entity.Analysis_status; set => Set(Entity.Analysis_status, value, v => Entity.Analysis_status = v, nameof(Analysis_status)); }
        public float Largest_movement_flow_scale { get => Entity.Largest_movement_flow_scale; set => Set(Entity.Largest_movement_flow_scale, value, v => Entity.Largest_movement_flow_scale = v, nameof(Largest_movement_flow_scale)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }

        internal Outputset _Outputset;

        public Outputset Outputset
        {
            get => _Outputset;
            set
            {
                if (_Outputset == value)
                    return;
                SendPropertyChanging();
                if (_Outputset != null)
                {
                    _Outputset.Entity.Output_analysis_flow_scales.Remove(Entity);
                    _Outputset.Output_analysis_flow_scales.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_analysis_flow_scales.Add(this);
                    if (!value.Entity.Output_analysis_flow_scales.Contains(Entity))
                        value.Entity.Output_analysis_flow_scales.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
