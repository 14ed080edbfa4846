namespace AlroVex.SI.Data
{
    public interface IOutput_movement_gp
    {
    }
}
