using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignSchemeFolder
    {
        public int AssignSchemeFolder_id { get; set; }
        public int Network_id { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsExpanded { get; set; }
        public virtual Network Network { get; set; }
        public virtual ICollection<AssignScheme> AssignSchemes { get; set; } = new HashSet<AssignScheme>();
    }
}
