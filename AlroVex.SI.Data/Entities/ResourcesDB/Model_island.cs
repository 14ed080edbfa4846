namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_island.
    /// </summary>
    public partial class Model_island
    {
        public int Colour { get; set; }
        public int Fill_style { get; set; }
        public bool Is_for_freeway { get; set; }
        public bool Is_rou_splitter { get; set; }
        public bool Is_short { get; set; }
        public float Length { get; set; }
        public bool Length_user { get; set; }
        public int Model_id { get; set; }
        public int Model_island_id { get; set; }
        public int Type { get; set; }
        public float Width { get; set; }
        public float Width_back { get; set; }
        public Model Model { get; set; }
    }
}
