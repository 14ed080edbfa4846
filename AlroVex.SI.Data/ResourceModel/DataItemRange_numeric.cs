using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The valid range, display precision and units of a numeric data item.
    /// </summary>
    public partial class DataItemRange_numeric : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.DataItemRange_numeric>
    {
        public DataItemRange_numeric(global::AlroVex.SI.Entities.ResourcesDB.DataItemRange_numeric entity)
            : base(entity)
        {
        }

        public float Min
        {
            get { return Entity.Min; }
        }

        public float Max
        {
            get { return Entity.Max; }
        }

        public bool Minexclusive
        {
            get { return Entity.Minexclusive; }
        }

        public bool Maxexclusive
        {
            get { return Entity.Maxexclusive; }
        }

        public bool Minunbounded
        {
            get { return Entity.Minunbounded; }
        }

        public bool Maxunbounded
        {
            get { return Entity.Maxunbounded; }
        }

        public int Display_precision_min
        {
            get { return Entity.Display_precision_min; }
        }

        public int Display_precision_max
        {
            get { return Entity.Display_precision_max; }
        }

        public string Units_resource
        {
            get { return Entity.Units_resource; }
        }
    }
}
