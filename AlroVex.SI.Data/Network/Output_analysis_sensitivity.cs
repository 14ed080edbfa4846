using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_analysis_sensitivity : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity>
    {
        public Output_analysis_sensitivity()
            : this(null)
        {
        }

        public Output_analysis_sensitivity(AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity entity)
            : base(entity)
        {
        }

        public int Output_analysis_sensitivity_id { get => Entity.Output_analysis_sensitivity_id; set => Set(Entity.Output_analysis_sensitivity_id, value, v => Entity.Output_analysis_sensitivity_id = v, nameof(Output_analysis_sensitivity_id)); }
        public int Analysis_status { get => Entity.Analysis_status; set => Set(Entity.Analysis_status, value, v => Entity.Analysis_status = v, nameof(Analysis_status)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public float Selected_parameter_scale { get => Entity.Selected_parameter_scale; set => Set(Entity.Selected_parameter_scale, value, v => Entity.Selected_parameter_scale = v, nameof(Selected_parameter_scale)); }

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
                    _Outputset.Entity.Output_analysis_sensitivities.Remove(Entity);
                    _Outputset.Output_analysis_sensitivities.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_analysis_sensitivities.Add(this);
                    if (!value.Entity.Output_analysis_sensitivities.Contains(Entity))
                        value.Entity.Output_analysis_sensitivities.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
