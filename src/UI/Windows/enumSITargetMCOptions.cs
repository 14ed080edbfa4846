/*
 * Declares three MC target choices; AllMCs comes first, so it is the zero default.
 */
namespace AlroVex.SI.UI.Windows
{
    public enum enumSITargetMCOptions
    {
        AllMCs, CurrentMC, PedMovs
    }
}
