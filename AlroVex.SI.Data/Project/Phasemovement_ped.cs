namespace AlroVex.SI.Data
{
    public partial class Phasemovement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Phasemovement_ped>
    {
        public Phasemovement_ped()
            : this(null)
        {
        }

        public Phasemovement_ped(AlroVex.SI.Entities.ProjectDB.Phasemovement_ped entity)
            : base(entity)
        {
        }
    }
}
