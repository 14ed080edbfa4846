namespace AlroVex.SI.Data
{
    public partial class Opposingmovement_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle>
    {
        public Opposingmovement_vehicle()
            : this(null)
        {
        }

        public Opposingmovement_vehicle(AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle entity)
            : base(entity)
        {
        }
    }
}
