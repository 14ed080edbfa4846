using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignODRoute : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignODRoute>
    {
        public OutputAssignODRoute()
            : this(null)
        {
        }

        public OutputAssignODRoute(AlroVex.SI.Entities.ProjectDB.OutputAssignODRoute entity)
            : base(entity)
        {
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string RouteDescription { get => Entity.RouteDescription; set => Set(Entity.RouteDescription, value, v => Entity.RouteDescription = v, nameof(RouteDescription)); }
        public int OutputAssignODRoute_id { get => Entity.OutputAssignODRoute_id; set => Set(Entity.OutputAssignODRoute_id, value, v => Entity.OutputAssignODRoute_id = v, nameof(OutputAssignODRoute_id)); }
        public int OutputAssignOD_id { get => Entity.OutputAssignOD_id; set => Set(Entity.OutputAssignOD_id, value, v => Entity.OutputAssignOD_id = v, nameof(OutputAssignOD_id)); }
        public int? Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }
        public string Path { get => Entity.Path; set => Set(Entity.Path, value, v => Entity.Path = v, nameof(Path)); }

        internal OutputAssignOD _OutputAssignOD;

        public OutputAssignOD OutputAssignOD
        {
            get => _OutputAssignOD;
            set
            {
                if (_OutputAssignOD == value)
                    return;
                SendPropertyChanging();
                if (_OutputAssignOD != null)
                {
                    _OutputAssignOD.Entity.OutputAssignODRoutes.Remove(Entity);
                    _OutputAssignOD.OutputAssignODRoutes.Remove(this);
                }
                _OutputAssignOD = value;
                Entity.OutputAssignOD = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignODRoutes.Add(this);
                    if (!value.Entity.OutputAssignODRoutes.Contains(Entity))
                        value.Entity.OutputAssignODRoutes.Add(Entity);
                }
                SendPropertyChanged(nameof(OutputAssignOD));
            }
        }

        private HashSet<OutputAssignODRoutePerformance> _OutputAssignODRoutePerformances;

        public HashSet<OutputAssignODRoutePerformance> OutputAssignODRoutePerformances
        {
            get
            {
                if (_OutputAssignODRoutePerformances == null)
                {
                    _OutputAssignODRoutePerformances = new HashSet<OutputAssignODRoutePerformance>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignODRoutePerformance childEntity in Entity.OutputAssignODRoutePerformances.ToList())
                        _OutputAssignODRoutePerformances.Add(new OutputAssignODRoutePerformance(childEntity) { _OutputAssignODRoute = this });
                }
                return _OutputAssignODRoutePerformances;
            }
        }
    }
}
