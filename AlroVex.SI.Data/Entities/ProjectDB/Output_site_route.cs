using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_route
    {
        public int Output_site_route_id { get; set; }
        public int Coord_mov_displayed_green_time { get; set; }
        public int Coord_mov_displayed_start_time { get; set; }
        public int Coord_mov_eff_start_time { get; set; }
        public int Coord_mov_effgreen { get; set; }
        public int Coord_mov_phasetime { get; set; }
        public int Outputset_id { get; set; }
        public int RouteSignalOffsetPriority { get; set; }
        public int Route_id { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
