using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a IslandConnection.
    /// </summary>
    public partial class IslandConnection
    {
        public int IslandConnection_id { get; set; }
        public int Island1_id { get; set; }
        public int? Island2_id { get; set; }
        public virtual Island Island1 { get; set; }
        public virtual Island Island2 { get; set; }
    }
}
