namespace AlroVex.SI.Data
{
    public partial class Opposingmovement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped>
    {
        public Opposingmovement_ped()
            : this(null)
        {
        }

        public Opposingmovement_ped(AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped entity)
            : base(entity)
        {
        }
    }
}
