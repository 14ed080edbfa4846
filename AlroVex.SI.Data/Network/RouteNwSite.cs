using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class RouteNwSite : EntityWrapper<AlroVex.SI.Entities.ProjectDB.RouteNwSite>
    {
        public RouteNwSite()
            : this(null)
        {
        }

        public RouteNwSite(AlroVex.SI.Entities.ProjectDB.RouteNwSite entity)
            : base(entity)
        {
        }

        public enumSILegOrientations Destination { get => (enumSILegOrientations)Entity.Destination; set => Set(Entity.Destination, (int)value, v => Entity.Destination = v, nameof(Destination)); }
        public enumSILegOrientations Origin { get => (enumSILegOrientations)Entity.Origin; set => Set(Entity.Origin, (int)value, v => Entity.Origin = v, nameof(Origin)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int RouteNwSite_id { get => Entity.RouteNwSite_id; set => Set(Entity.RouteNwSite_id, value, v => Entity.RouteNwSite_id = v, nameof(RouteNwSite_id)); }
        public int CoordinatedOption { get => Entity.CoordinatedOption; set => Set(Entity.CoordinatedOption, value, v => Entity.CoordinatedOption = v, nameof(CoordinatedOption)); }
        public bool IsRefSite { get => Entity.IsRefSite; set => Set(Entity.IsRefSite, value, v => Entity.IsRefSite = v, nameof(IsRefSite)); }
        public int? NetworkSite_id { get => Entity.NetworkSite_id; set => Set(Entity.NetworkSite_id, value, v => Entity.NetworkSite_id = v, nameof(NetworkSite_id)); }
        public int Offset { get => Entity.Offset; set => Set(Entity.Offset, value, v => Entity.Offset = v, nameof(Offset)); }
        public int Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }

        internal Route _Route;

        public Route Route
        {
            get => _Route ??= Entity.Route == null ? null : _NetworkSite?.Network?.Routes.FirstOrDefault(r => r.Entity == Entity.Route);
            set
            {
                if (_Route == value)
                    return;
                SendPropertyChanging();
                if (_Route != null)
                {
                    _Route.Entity.RouteNwSites.Remove(Entity);
                    _Route.RouteNwSites.Remove(this);
                    if (value == null)
                        NetworkSite?.RouteNwSites.RemoveWhere(r => r.Entity == Entity);
                }
                _Route = value;
                Entity.Route = value?.Entity;
                if (value != null)
                {
                    value.RouteNwSites.Add(this);
                    if (!value.Entity.RouteNwSites.Contains(Entity))
                        value.Entity.RouteNwSites.Add(Entity);
                }
                SendPropertyChanged(nameof(Route));
            }
        }
    }
}
