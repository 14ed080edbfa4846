using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A vehicle movement in a phase, as the phase editor selects it: one class's phase movement or
    /// all classes of a movement together.
    /// </summary>
    public interface IPhaseMovement_Vehicle
    {
        enumSILegOrientations Movement_vehicle_origin { get; }

        enumSILegOrientations Movement_vehicle_destination { get; }

        Phase Phase { get; }
    }
}
