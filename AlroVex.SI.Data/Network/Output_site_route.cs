using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_site_route : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_site_route>
    {
        public Output_site_route()
            : this(null)
        {
        }

        public Output_site_route(AlroVex.SI.Entities.ProjectDB.Output_site_route entity)
            : base(entity)
        {
        }

        public int Output_site_route_id { get => Entity.Output_site_route_id; set => Set(Entity.Output_site_route_id, value, v => Entity.Output_site_route_id = v, nameof(Output_site_route_id)); }
        public int Coord_mov_displayed_green_time { get => Entity.Coord_mov_displayed_green_time; set => Set(Entity.Coord_mov_displayed_green_time, value, v => Entity.Coord_mov_displayed_green_time = v, nameof(Coord_mov_displayed_green_time)); }
        public int Coord_mov_displayed_start_time { get => Entity.Coord_mov_displayed_start_time; set => Set(Entity.Coord_mov_displayed_start_time, value, v => Entity.Coord_mov_displayed_start_time = v, nameof(Coord_mov_displayed_start_time)); }
        public int Coord_mov_eff_start_time { get => Entity.Coord_mov_eff_start_time; set => Set(Entity.Coord_mov_eff_start_time, value, v => Entity.Coord_mov_eff_start_time = v, nameof(Coord_mov_eff_start_time)); }
        public int Coord_mov_effgreen { get => Entity.Coord_mov_effgreen; set => Set(Entity.Coord_mov_effgreen, value, v => Entity.Coord_mov_effgreen = v, nameof(Coord_mov_effgreen)); }
        public int Coord_mov_phasetime { get => Entity.Coord_mov_phasetime; set => Set(Entity.Coord_mov_phasetime, value, v => Entity.Coord_mov_phasetime = v, nameof(Coord_mov_phasetime)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public int RouteSignalOffsetPriority { get => Entity.RouteSignalOffsetPriority; set => Set(Entity.RouteSignalOffsetPriority, value, v => Entity.RouteSignalOffsetPriority = v, nameof(RouteSignalOffsetPriority)); }
        public int Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }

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
                    _Outputset.Entity.Output_site_routes.Remove(Entity);
                    _Outputset.Output_site_routes.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_site_routes.Add(this);
                    if (!value.Entity.Output_site_routes.Contains(Entity))
                        value.Entity.Output_site_routes.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
