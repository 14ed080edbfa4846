namespace AlroVex.SI.Data
{
    public partial class Mc_fuel_emission : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission>
    {
        public Mc_fuel_emission()
            : this(null)
        {
        }

        public Mc_fuel_emission(AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission entity)
            : base(entity)
        {
        }
    }
}
