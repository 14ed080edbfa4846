namespace AlroVex.SI.Data
{
    public partial class AssignZone
    {
        public int ZoneId
        {
            get { return AssignZone_id; }
        }

        public int Id
        {
            get { return AssignZone_id; }
        }
    }
}
