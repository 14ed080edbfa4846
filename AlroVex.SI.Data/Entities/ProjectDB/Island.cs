using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Island.
    /// </summary>
    public partial class Island
    {
        public int Island_id { get; set; }
        public int Colour { get; set; }
        public int Fill_style { get; set; }
        public bool Is_for_freeway { get; set; }
        public bool Is_pedstage_separator { get; set; }
        public bool Is_rou_splitter { get; set; }
        public bool Is_short { get; set; }
        public int Island_no { get; set; }
        public int? Lane_id { get; set; }
        public int Leg_item_id { get; set; }
        public float Length { get; set; }
        public bool Length_user { get; set; }
        public int Type { get; set; }
        public float Width { get; set; }
        public float Width_back { get; set; }
        public virtual Lane Lane { get; set; }
        public virtual Leg_item Leg_item { get; set; }
        [InverseProperty(nameof(IslandConnection.Island1))]
        public virtual ICollection<IslandConnection> IslandConnection1s { get; set; } = new HashSet<IslandConnection>();
        [InverseProperty(nameof(IslandConnection.Island2))]
        public virtual ICollection<IslandConnection> IslandConnection2s { get; set; } = new HashSet<IslandConnection>();
    }
}
