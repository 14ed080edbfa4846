namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: a movement display (what the arrows of a site,
    /// network or route diagram show), with its lane and approach forms.
    /// </summary>
    public partial class Res_movementdisplay
    {
        public string Display_short_name { get; set; }
        public string Footnotes { get; set; }
        public bool Has_na_mov_class { get; set; }
        public bool Is_constant { get; set; }
        public int Lanedisplay_id { get; set; }
        public int Movementdisplay_group_id { get; set; }
        public int Movementdisplay_id { get; set; }
        public string Name { get; set; }
        public string Name_approach { get; set; }
        public string Name_lane { get; set; }
        public string Property_arrowcolor_vehicle { get; set; }
        public string Property_arrowtext_ped { get; set; }
        public string Property_arrowtext_vehicle { get; set; }
        public int Res_movementdisplay_id { get; set; }
        public string Resource_name { get; set; }
        public string Versions_legend { get; set; }
    }
}
