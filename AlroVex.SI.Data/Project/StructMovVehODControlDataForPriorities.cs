using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The control data of one vehicle movement that its priorities depend on, kept by the dialogs
    /// so they can tell whether an edit changed it.
    /// </summary>
    public struct StructMovVehODControlDataForPriorities
    {
        public bool Exists;

        public enumSIMovementControlTypes EffectiveControl;

        public double PcuVolume;
    }
}
