using System.ComponentModel.DataAnnotations.Schema;

namespace AlroVex.SI.Entities.ProjectDB
{
    // Members the V9 project reader (src/Convert/SIP/DataV9) reads on the stored records: keys
    // under the names V9 gave them, and V9 values the data model does not keep.

    public partial class Analysis
    {
        [NotMapped]
        public int Id => Analysis_id;
    }

    public partial class Site
    {
        [NotMapped]
        public int ID => Site_id;
    }

    public partial class Opposingmovement_ped
    {
        [NotMapped]
        public int Destination { get; set; }
    }
}
