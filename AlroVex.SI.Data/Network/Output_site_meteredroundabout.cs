using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_site_meteredroundabout : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout>
    {
        public Output_site_meteredroundabout()
            : this(null)
        {
        }

        public Output_site_meteredroundabout(AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout entity)
            : base(entity)
        {
        }

        public float Blank_time_ratio { get => Entity.Blank_time_ratio; set => Set(Entity.Blank_time_ratio, value, v => Entity.Blank_time_ratio = v, nameof(Blank_time_ratio)); }
        public float Controlling_queue_detection_probability { get => Entity.Controlling_queue_detection_probability; set => Set(Entity.Controlling_queue_detection_probability, value, v => Entity.Controlling_queue_detection_probability = v, nameof(Controlling_queue_detection_probability)); }
        public int Metered_displayed_blank { get => Entity.Metered_displayed_blank; set => Set(Entity.Metered_displayed_blank, value, v => Entity.Metered_displayed_blank = v, nameof(Metered_displayed_blank)); }
        public int Metered_displayed_red { get => Entity.Metered_displayed_red; set => Set(Entity.Metered_displayed_red, value, v => Entity.Metered_displayed_red = v, nameof(Metered_displayed_red)); }
        public int Metered_effective_blank { get => Entity.Metered_effective_blank; set => Set(Entity.Metered_effective_blank, value, v => Entity.Metered_effective_blank = v, nameof(Metered_effective_blank)); }
        public int Metered_effective_red { get => Entity.Metered_effective_red; set => Set(Entity.Metered_effective_red, value, v => Entity.Metered_effective_red = v, nameof(Metered_effective_red)); }
        public int Output_site_meteredroundabout_id { get => Entity.Output_site_meteredroundabout_id; set => Set(Entity.Output_site_meteredroundabout_id, value, v => Entity.Output_site_meteredroundabout_id = v, nameof(Output_site_meteredroundabout_id)); }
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
                    _Outputset.Entity.Output_site_meteredroundabouts.Remove(Entity);
                    _Outputset.Output_site_meteredroundabouts.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_site_meteredroundabouts.Add(this);
                    if (!value.Entity.Output_site_meteredroundabouts.Contains(Entity))
                        value.Entity.Output_site_meteredroundabouts.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
