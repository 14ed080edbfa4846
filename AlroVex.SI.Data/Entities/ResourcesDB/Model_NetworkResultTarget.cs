namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_NetworkResultTarget.
    /// </summary>
    public partial class Model_NetworkResultTarget
    {
        public int Analysis_level { get; set; }
        public int Model_NetworkResultTarget_id { get; set; }
        public int Model_id { get; set; }
        public int Option { get; set; }
        public Model Model { get; set; }
    }
}
