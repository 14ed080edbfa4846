namespace AlroVex.SI.Convert.SIP.DataV9
{
    // The keys of V9 records under the names the V9 reader compares them by.

    public partial class Analysis
    {
        public int Id => Entity.Id;
    }

    public partial class NetworkCCG
    {
        public int ID => Entity.ID;

        public int KeyValue => Entity.KeyValue;
    }

    public partial class Site
    {
        public int ID => Entity.ID;
    }

    public partial class Opposingmovement_ped
    {
        public int Destination
        {
            get { return Entity.Destination; }
            set { Entity.Destination = value; }
        }
    }
}
