using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_analysis_design_life : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life>
    {
        public Output_analysis_design_life()
            : this(null)
        {
        }

        public Output_analysis_design_life(AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life entity)
            : base(entity)
        {
        }

        public int Output_analysis_design_life_id { get => Entity.Output_analysis_design_life_id; set => Set(Entity.Output_analysis_design_life_id, value, v => Entity.Output_analysis_design_life_id = v, nameof(Output_analysis_design_life_id)); }
        public int Analysis_status { get => Entity.Analysis_status; set => Set(Entity.Analysis_status, value, v => Entity.Analysis_status = v, nameof(Analysis_status)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public int Selected_future_year { get => Entity.Selected_future_year; set => Set(Entity.Selected_future_year, value, v => Entity.Selected_future_year = v, nameof(Selected_future_year)); }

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
                    _Outputset.Entity.Output_analysis_design_lifes.Remove(Entity);
                    _Outputset.Output_analysis_design_lifes.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_analysis_design_lifes.Add(this);
                    if (!value.Entity.Output_analysis_design_lifes.Contains(Entity))
                        value.Entity.Output_analysis_design_lifes.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
