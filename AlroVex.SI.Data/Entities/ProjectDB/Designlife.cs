using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Designlife.
    /// </summary>
    public partial class Designlife
    {
        public int Designlife_id { get; set; }
    }
}
