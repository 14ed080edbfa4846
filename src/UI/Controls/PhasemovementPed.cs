namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The element of a pedestrian movement in a phase selector, beside
    /// <see cref="PhasemovementVehicle"/> for the vehicle movements; the selector shows its tooltip
    /// when the mouse is over it.
    /// </summary>
    public class PhasemovementPed : MovementPed
    {
    }
}
