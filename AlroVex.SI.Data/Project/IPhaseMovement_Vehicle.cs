namespace AlroVex.SI.Data
{
    public interface IPhaseMovement_Vehicle
    {
    }
}
