namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: the valid range, display precision and units of a
    /// numeric data item for a base model and site control type (0 in either: any).
    /// </summary>
    public partial class DataItemRange_numeric
    {
        public int Base_model_id { get; set; }
        public int DataItemRange_numeric_id { get; set; }
        public int DataItem_numeric_id { get; set; }
        public int Display_precision_max { get; set; }
        public int Display_precision_min { get; set; }
        public float Max { get; set; }
        public bool Maxexclusive { get; set; }
        public bool Maxunbounded { get; set; }
        public float Min { get; set; }
        public bool Minexclusive { get; set; }
        public bool Minunbounded { get; set; }
        public int Sitecontroltype { get; set; }
        public string Units_resource { get; set; }
        public DataItem_numeric DataItem_numeric { get; set; }
    }
}
