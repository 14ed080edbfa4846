using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_phase_mov_timing_path : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path>
    {
        public Output_phase_mov_timing_path()
            : this(null)
        {
        }

        public Output_phase_mov_timing_path(AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path entity)
            : base(entity)
        {
        }

        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int Output_phase_mov_timing_path_id { get => Entity.Output_phase_mov_timing_path_id; set => Set(Entity.Output_phase_mov_timing_path_id, value, v => Entity.Output_phase_mov_timing_path_id = v, nameof(Output_phase_mov_timing_path_id)); }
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
                    _Outputset.Entity.Output_phase_mov_timing_paths.Remove(Entity);
                    _Outputset.Output_phase_mov_timing_paths.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_phase_mov_timing_paths.Add(this);
                    if (!value.Entity.Output_phase_mov_timing_paths.Contains(Entity))
                        value.Entity.Output_phase_mov_timing_paths.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }

        private HashSet<Output_phase_mov_timing_path_mov> _Output_phase_mov_timing_path_movs;

        public HashSet<Output_phase_mov_timing_path_mov> Output_phase_mov_timing_path_movs
        {
            get
            {
                if (_Output_phase_mov_timing_path_movs == null)
                {
                    _Output_phase_mov_timing_path_movs = new HashSet<Output_phase_mov_timing_path_mov>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov childEntity in Entity.Output_phase_mov_timing_path_movs.ToList())
                        _Output_phase_mov_timing_path_movs.Add(new Output_phase_mov_timing_path_mov(childEntity) { _Output_phase_mov_timing_path = this });
                }
                return _Output_phase_mov_timing_path_movs;
            }
        }
    }
}
