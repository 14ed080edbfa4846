using System.Collections.Generic;

namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: a numeric data item (an input or output value the
    /// program validates and formats), known by its name.
    /// </summary>
    public partial class DataItem_numeric
    {
        public int DataItem_numeric_id { get; set; }
        public int Datatype { get; set; }
        public string Name { get; set; }
        public string Name_resource { get; set; }
        public bool Universalmodel { get; set; }
        public ICollection<DataItemRange_numeric> DataItemRange_numerics { get; set; } = new HashSet<DataItemRange_numeric>();
    }
}
