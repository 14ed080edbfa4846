namespace AlroVex.SI.Data
{
    public partial class Output_site_pedestrian
    {
        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Outputset, Level_of_service); }
        }
    }
}
