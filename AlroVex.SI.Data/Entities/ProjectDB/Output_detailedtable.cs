using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_detailedtable
    {
        public int Output_detailedtable_id { get; set; }
        public string Content { get; set; }
        public int Groupid { get; set; }
        public int Outputset_id { get; set; }
        public int Tableid { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
