/*
 * Declares four display choices for layout testing, ranging from None through Changed and FinalIR
 * to All.
 */
namespace AlroVex.SI.UI.Windows.Testing
{
    public enum enumSILayoutTestingDisplayOptions
    {
        None, Changed, FinalIR, All

    }
}
