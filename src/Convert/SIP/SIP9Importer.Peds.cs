using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {
        /// <summary>
        /// The old pedestrian movements of one leg that ConvertMovementPeds takes over: the full
        /// crossing, the two stages of a staged crossing and the slip lane crossing (the type and
        /// stage codes of the new movements it makes from them).
        /// </summary>
        private sealed class LegCrossingMatch
        {
            internal enumSILegOrientations origin;

            internal bool IsFullCrossing(DataV9.Movement_ped m)
            {
                return m.Origin == (int)origin && m.Type == 1;
            }

            internal bool IsStagedFirstStage(DataV9.Movement_ped m)
            {
                return m.Origin == (int)origin && m.Type == 3 && m.Stage_no == 0;
            }

            internal bool IsStagedSecondStage(DataV9.Movement_ped m)
            {
                return m.Origin == (int)origin && m.Type == 3 && m.Stage_no == 1;
            }

            internal bool IsSlipCrossing(DataV9.Movement_ped m)
            {
                return m.Origin == (int)origin && m.Type == 2;
            }
        }
    }
}
