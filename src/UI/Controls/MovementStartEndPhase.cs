/*
 * Holds a start/end span with its movement green periods, sorted and reduced to pedestrian and
 * vehicle kinds, and picks one primary green period. Crosses and Covers compare two spans by their
 * Start and End bounds; IsDrawn is a flag that callers set and read.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    public class MovementStartEndPhase
    {
        private int _start;
        private int _end;
        private IOutput_movement_gp[] _greenPeriods;
        private bool _isDrawn;
        private IOutput_movement_gp _primaryGreenPeriod;
        public MovementStartEndPhase(int start, int end, IEnumerable<IOutput_movement_gp> greenPeriods)
        {
            Start = start;
            End = end;
            // Pedestrian periods come first, by origin then stage number, followed by vehicle
            // periods by origin then destination; periods of any other kind are dropped.
            GreenPeriods = greenPeriods.OfType<Output_movement_ped_gp>()
                .OrderBy(gp => gp.Output_movement_ped.Origin)
                .ThenBy(gp => gp.Output_movement_ped.Stage_no)
                .Cast<IOutput_movement_gp>()
                .Concat(greenPeriods.OfType<Output_movement_vehicle_od_mc_gp>()
                    .OrderBy(gp => gp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin)
                    .ThenBy(gp => gp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.LocalDestinationForSorting))
                .ToArray();
            // The maximum is taken over the unfiltered input, so if it belongs to a dropped kind,
            // and no period is critical, PrimaryGreenPeriod ends up null.
            var requiredTime = greenPeriods.Max(gp => gp.Reqd_time);
            PrimaryGreenPeriod = GreenPeriods.FirstOrDefault(gp => gp.Critical_mov)
                ?? GreenPeriods.FirstOrDefault(gp => gp.Reqd_time == requiredTime);
        }

        public int Start
        {
            get
            {
                return _start;
            }
            private set
            {
                _start = value;
            }
        }

        public int End
        {
            get
            {
                return _end;
            }
            private set
            {
                _end = value;
            }
        }

        public IOutput_movement_gp[] GreenPeriods
        {
            get
            {
                return _greenPeriods;
            }
            private set
            {
                _greenPeriods = value;
            }
        }

        public bool IsDrawn
        {
            get
            {
                return _isDrawn;
            }
            set
            {
                _isDrawn = value;
            }
        }

        public IOutput_movement_gp PrimaryGreenPeriod
        {
            get
            {
                return _primaryGreenPeriod;
            }
            private set
            {
                _primaryGreenPeriod = value;
            }
        }

        public bool Crosses(MovementStartEndPhase other)
        {
            // Partial overlap from the left: for example, 10–30 crosses 20–40.
            if (Start < other.Start && End > other.Start && End < other.End)
            {
                return true;
            }

            // This branch needs End below other.Start yet above other.End, so it can hold only
            // when other.End is less than other.Start.
            if (Start > other.Start && End < other.Start && End > other.End)
            {
                return true;
            }

            return false;
        }

        public bool Covers(MovementStartEndPhase other)
        {
            // Bounds are inclusive, so a span covers an identical span, such as 10–50 covering
            // 10–50.
            if (Start <= other.Start && End >= other.End)
            {
                return true;
            }

            return false;
        }
    }
}
