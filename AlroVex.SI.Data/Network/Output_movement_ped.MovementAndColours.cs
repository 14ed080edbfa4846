using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_ped
    {
        private Movement_ped _Movement_ped;

        /// <summary>
        /// The pedestrian movement of the site whose outputs these are (by origin, type and stage).
        /// </summary>
        public Movement_ped Movement_ped
        {
            get
            {
                if (_Movement_ped == null)
                    _Movement_ped = Outputset?.Site?.Movement_peds.FirstOrDefault(m => (int)m.Origin == Entity.Origin && m.Type == Entity.Type && m.Stage_no == Entity.Stage_no);
                return _Movement_ped;
            }
        }

        public string LOS
        {
            get { return OutputColours.LevelOfServiceText(Level_of_service); }
        }

        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Outputset, Level_of_service); }
        }

        public Brush NoColorCode
        {
            get { return OutputColours.None; }
        }

        public Brush LOSColorCode
        {
            get { return OutputColours.ByLevelOfService(Level_of_service); }
        }

        public Brush DegSatnColorCode
        {
            get { return OutputColours.ByBands(Deg_satn, OutputColours.BandLimits.DegSatn); }
        }

        public Brush DelayControlAverageColorCode
        {
            get { return OutputColours.ByBands(Delay_control_average, OutputColours.BandLimits.Delay); }
        }

        public Brush ProportionQueuedColorCode
        {
            get { return OutputColours.ByBands(Proportion_queued, OutputColours.BandLimits.Proportion); }
        }

        public Brush StopRateColorCode
        {
            get { return OutputColours.ByBands(Stop_rate, OutputColours.BandLimits.Proportion); }
        }

        /// <summary>
        /// The leg the pedestrians cross (by origin).
        /// </summary>
        public Leg MovementLeg
        {
            get { return Outputset?.Site?.Legs.FirstOrDefault(l => (int)l.Orientation == Entity.Origin); }
        }

        public Leg Leg
        {
            get { return MovementLeg; }
        }

        public string Leg_UUID
        {
            get { return MovementLeg?.Leg_UUID; }
        }

        /// <summary>
        /// True when outputs were calculated for the movement: the site's pedestrian movement exists.
        /// </summary>
        public bool Calc_exists
        {
            get { return Movement_ped != null && Movement_ped.Exists; }
        }

        public enumSIPedMovTypes Pedestriantype
        {
            get { return (enumSIPedMovTypes)Entity.Type; }
        }

        public int Stage
        {
            get { return Stage_no; }
        }
    }
}
