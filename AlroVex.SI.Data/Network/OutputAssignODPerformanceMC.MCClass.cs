namespace AlroVex.SI.Data
{
    public partial class OutputAssignODPerformanceMC
    {
        public int MCClass
        {
            get { return MC_class; }
        }
    }
}
