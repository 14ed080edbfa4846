using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_phase_mov_timing_path_mov : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov>
    {
        public Output_phase_mov_timing_path_mov()
            : this(null)
        {
        }

        public Output_phase_mov_timing_path_mov(AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov entity)
            : base(entity)
        {
        }

        public bool Critical_mov { get => Entity.Critical_mov; set => Set(Entity.Critical_mov, value, v => Entity.Critical_mov = v, nameof(Critical_mov)); }
        public float Eff_green { get => Entity.Eff_green; set => Set(Entity.Eff_green, value, v => Entity.Eff_green = v, nameof(Eff_green)); }
        public int End_phase { get => Entity.End_phase; set => Set(Entity.End_phase, value, v => Entity.End_phase = v, nameof(End_phase)); }
        public int Green_time { get => Entity.Green_time; set => Set(Entity.Green_time, value, v => Entity.Green_time = v, nameof(Green_time)); }
        public int Greenperiod { get => Entity.Greenperiod; set => Set(Entity.Greenperiod, value, v => Entity.Greenperiod = v, nameof(Greenperiod)); }
        public int MaxGreenPeriod { get => Entity.MaxGreenPeriod; set => Set(Entity.MaxGreenPeriod, value, v => Entity.MaxGreenPeriod = v, nameof(MaxGreenPeriod)); }
        public int Mov_type { get => Entity.Mov_type; set => Set(Entity.Mov_type, value, v => Entity.Mov_type = v, nameof(Mov_type)); }
        public int Ped_type { get => Entity.Ped_type; set => Set(Entity.Ped_type, value, v => Entity.Ped_type = v, nameof(Ped_type)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public float Reqd_time { get => Entity.Reqd_time; set => Set(Entity.Reqd_time, value, v => Entity.Reqd_time = v, nameof(Reqd_time)); }
        public int Start_phase { get => Entity.Start_phase; set => Set(Entity.Start_phase, value, v => Entity.Start_phase = v, nameof(Start_phase)); }
        public int Output_phase_mov_timing_path_mov_id { get => Entity.Output_phase_mov_timing_path_mov_id; set => Set(Entity.Output_phase_mov_timing_path_mov_id, value, v => Entity.Output_phase_mov_timing_path_mov_id = v, nameof(Output_phase_mov_timing_path_mov_id)); }
        public int Destination { get => Entity.Destination; set => Set(Entity.Destination, value, v => Entity.Destination = v, nameof(Destination)); }
        public int Dummy_phase_original_position { get => Entity.Dummy_phase_original_position; set => Set(Entity.Dummy_phase_original_position, value, v => Entity.Dummy_phase_original_position = v, nameof(Dummy_phase_original_position)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public int Origin { get => Entity.Origin; set => Set(Entity.Origin, value, v => Entity.Origin = v, nameof(Origin)); }
        public int Output_phase_mov_timing_path_id { get => Entity.Output_phase_mov_timing_path_id; set => Set(Entity.Output_phase_mov_timing_path_id, value, v => Entity.Output_phase_mov_timing_path_id = v, nameof(Output_phase_mov_timing_path_id)); }
        public int Ped_stage_no { get => Entity.Ped_stage_no; set => Set(Entity.Ped_stage_no, value, v => Entity.Ped_stage_no = v, nameof(Ped_stage_no)); }

        internal Output_phase_mov_timing_path _Output_phase_mov_timing_path;

        public Output_phase_mov_timing_path Output_phase_mov_timing_path
        {
            get => _Output_phase_mov_timing_path;
            set
            {
                if (_Output_phase_mov_timing_path == value)
                    return;
                SendPropertyChanging();
                if (_Output_phase_mov_timing_path != null)
                {
                    _Output_phase_mov_timing_path.Entity.Output_phase_mov_timing_path_movs.Remove(Entity);
                    _Output_phase_mov_timing_path.Output_phase_mov_timing_path_movs.Remove(this);
                }
                _Output_phase_mov_timing_path = value;
                Entity.Output_phase_mov_timing_path = value?.Entity;
                if (value != null)
                {
                    value.Output_phase_mov_timing_path_movs.Add(this);
                    if (!value.Entity.Output_phase_mov_timing_path_movs.Contains(Entity))
                        value.Entity.Output_phase_mov_timing_path_movs.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_phase_mov_timing_path));
            }
        }
    }
}
