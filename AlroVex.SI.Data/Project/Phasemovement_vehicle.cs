namespace AlroVex.SI.Data
{
    public partial class Phasemovement_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle>
    {
        public Phasemovement_vehicle()
            : this(null)
        {
        }

        public Phasemovement_vehicle(AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle entity)
            : base(entity)
        {
        }
    }
}
