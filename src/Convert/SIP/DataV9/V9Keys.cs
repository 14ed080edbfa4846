namespace AlroVex.SI.Convert.SIP.DataV9
{
    // The keys of V9 records under the names the V9 reader and SIP9Importer compare them by.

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

    public partial class Phasemovement_ped
    {
        /// <summary>
        /// The number of the crossing among the stages of a staged crossing (from 1), as the data
        /// model numbers its pedestrian movements.
        /// </summary>
        public int Crossing_no => Movement_ped_stage_no + 1;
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
