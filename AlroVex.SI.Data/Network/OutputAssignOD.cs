using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignOD : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignOD>
    {
        public OutputAssignOD()
            : this(null)
        {
        }

        public OutputAssignOD(AlroVex.SI.Entities.ProjectDB.OutputAssignOD entity)
            : base(entity)
        {
        }

        public bool Calc_exists { get => Entity.Calc_exists; set => Set(Entity.Calc_exists, value, v => Entity.Calc_exists = v, nameof(Calc_exists)); }
        public int OutputAssignOD_id { get => Entity.OutputAssignOD_id; set => Set(Entity.OutputAssignOD_id, value, v => Entity.OutputAssignOD_id = v, nameof(OutputAssignOD_id)); }
        public int OutputAssignScheme_id { get => Entity.OutputAssignScheme_id; set => Set(Entity.OutputAssignScheme_id, value, v => Entity.OutputAssignScheme_id = v, nameof(OutputAssignScheme_id)); }
        public int Origin_Zone_Number { get => Entity.Origin_Zone_Number; set => Set(Entity.Origin_Zone_Number, value, v => Entity.Origin_Zone_Number = v, nameof(Origin_Zone_Number)); }
        public int Destination_Zone_Number { get => Entity.Destination_Zone_Number; set => Set(Entity.Destination_Zone_Number, value, v => Entity.Destination_Zone_Number = v, nameof(Destination_Zone_Number)); }

        internal OutputAssignScheme _OutputAssignScheme;

        public OutputAssignScheme OutputAssignScheme
        {
            get => _OutputAssignScheme;
            set
            {
                if (_OutputAssignScheme == value)
                    return;
                SendPropertyChanging();
                if (_OutputAssignScheme != null)
                {
                    _OutputAssignScheme.Entity.OutputAssignODs.Remove(Entity);
                    _OutputAssignScheme.OutputAssignODs.Remove(this);
                }
                _OutputAssignScheme = value;
                Entity.OutputAssignScheme = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignODs.Add(this);
                    if (!value.Entity.OutputAssignODs.Contains(Entity))
                        value.Entity.OutputAssignODs.Add(Entity);
                }
                SendPropertyChanged(nameof(OutputAssignScheme));
            }
        }

        private HashSet<OutputAssignODRoute> _OutputAssignODRoutes;

        public HashSet<OutputAssignODRoute> OutputAssignODRoutes
        {
            get
            {
                if (_OutputAssignODRoutes == null)
                {
                    _OutputAssignODRoutes = new HashSet<OutputAssignODRoute>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignODRoute childEntity in Entity.OutputAssignODRoutes.ToList())
                        _OutputAssignODRoutes.Add(new OutputAssignODRoute(childEntity) { _OutputAssignOD = this });
                }
                return _OutputAssignODRoutes;
            }
        }

        private HashSet<OutputAssignODPerformance> _OutputAssignODPerformances;

        public HashSet<OutputAssignODPerformance> OutputAssignODPerformances
        {
            get
            {
                if (_OutputAssignODPerformances == null)
                {
                    _OutputAssignODPerformances = new HashSet<OutputAssignODPerformance>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignODPerformance childEntity in Entity.OutputAssignODPerformances.ToList())
                        _OutputAssignODPerformances.Add(new OutputAssignODPerformance(childEntity) { _OutputAssignOD = this });
                }
                return _OutputAssignODPerformances;
            }
        }
    }
}
