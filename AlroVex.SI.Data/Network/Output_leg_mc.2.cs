using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_leg_mc
    {
        /// <summary>
        /// The share (%) of the leg's approach flow that this class makes.
        /// </summary>
        public float Flow_percent
        {
            get { return Percent(Flow, Output_leg?.Flow_total ?? 0); }
        }

        public float Flow_capconstr_percent
        {
            get { return Percent(Flow_capconstr, Output_leg?.Flow_total_capconstr ?? 0); }
        }

        public float Exiting_flow_percent
        {
            get { return Percent(Exiting_flow, Output_leg?.Exiting_flow ?? 0); }
        }

        public float Exiting_flow_capconstr_percent
        {
            get { return Percent(Exiting_flow_capconstr, Output_leg?.Exiting_flow_capconstr ?? 0); }
        }

        private static float Percent(float part, float total)
        {
            return total == 0 ? 0 : 100f * part / total;
        }

        public Movement_class MovementClass
        {
            get { return Output_leg?.Outputset?.Site?.Movement_classes.FirstOrDefault(m => m.MC_class == MC_class); }
        }

        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Output_leg?.Outputset, Level_of_service); }
        }
    }
}
