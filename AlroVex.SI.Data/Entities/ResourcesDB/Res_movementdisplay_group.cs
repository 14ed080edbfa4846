namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: a group of movement displays.
    /// </summary>
    public partial class Res_movementdisplay_group
    {
        public int Movementdisplay_group_id { get; set; }
        public string Name { get; set; }
        public int Res_movementdisplay_group_id { get; set; }
    }
}
