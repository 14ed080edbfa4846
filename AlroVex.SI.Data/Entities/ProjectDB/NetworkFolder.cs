using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkFolder
    {
        public int NetworkFolder_id { get; set; }
        public bool IsExpanded { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public int Project_id { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<Network> Networks { get; set; } = new HashSet<Network>();
    }
}
