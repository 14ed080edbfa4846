using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Printing;

namespace AlroVex.SI.UI.ReportFragments
{
    /// <summary>
    /// Pairs a movement with its start and end phase, type and number. Every value is set through
    /// properties after construction.
    /// </summary>
    class SortedMov
    {
        private object _p;

        private int _start_phase, _end_phase, _mov_type, _dummy_Mov_no;

        internal object Mov { get => _p; set => _p = value; }
        internal int Start_phase { get => _start_phase; set => _start_phase = value; }
        internal int End_phase { get => _end_phase; set => _end_phase = value; }
        internal int Mov_Type { get => _mov_type; set => _mov_type = value; }
        internal int Dummy_Mov_No { get => _dummy_Mov_no; set => _dummy_Mov_no = value; }

        public SortedMov()
        {

        }


    }

    /// <summary>
    /// The kinds of SortedMov.Mov_Type: a vehicle movement, a pedestrian movement or a dummy
    /// phase, in the order the critical movement tables sort them.
    /// </summary>
    static class RepMovementType
    {
        internal const int Vehicle = 0;
        internal const int Ped = 1;
        internal const int Dummy = 2;
    }

    /// <summary>
    /// Same shape as SortedMov, plus the Site the movement belongs to.
    /// </summary>
    class SortedMovCCG
    {

        private Site _site;
        private object _p;

        private int _start_phase, _end_phase, _mov_type, _dummy_Mov_no;

        internal Site Site { get => _site; set => _site = value; }
        internal object Mov { get => _p; set => _p = value; }
        internal int Start_phase { get => _start_phase; set => _start_phase = value; }
        internal int End_phase { get => _end_phase; set => _end_phase = value; }
        internal int Mov_Type { get => _mov_type; set => _mov_type = value; }
        internal int Dummy_Mov_No { get => _dummy_Mov_no; set => _dummy_Mov_no = value; }

        public SortedMovCCG()
        {

        }
    }


    /// <summary>
    /// Information of movement
    /// it is for InterGreenTimes.
    /// </summary>
    public class MovTimingInfo
    {
        public Object mov;
        public String site_id;
        public String mov_display_id; //Same as MovTimings.MovementDisplayID
        public int GreenperiodNum;
        public int MaxGreenPeriodForOD;
        public String MC;
        public int FromPhaseIdx;
        public String FromPhaseName;
        public int FromPhPos;
        public int ToPhaseIdx;
        public String ToPhaseName;
        public int ToPhPos;
        public Boolean Critical;
        /// <summary>
        /// The existing formula lists the parts this value is meant to hold.
        /// </summary>
        public Double ReqMovTime; //a required time for this movement = Clearance time(M1.11.) + MinTime(M1.7.) + anMvLoss + fLostTime
        public Double EffGreenTime; //An effective green time for this movement = TimingInfo.fEffGreenTimePu
        public Double DisplayedGreenTime;
        public int Path;
        public int sOrientation;
        public int Origin;
        public int LocalDestination;
        public int iCCGSitePosition;
        /// <summary>
        /// Readers branch on this code, so a new kind needs a new value here and in every reader.
        /// </summary>
        public int iMovTimingInfoType;     // 1=veh mov; 2 = ped mov; 3 = mov on split phase
        public int iPedCrossingType;
    }

    /// <summary>
    /// Origin designation.
    /// (Class for holding these values together as a pair).
    /// </summary>
    public class OriginDesignation
    {
        private enumSILegOrientations _origin;
        private enumSILocalTurnsWithDriveRule _turnDesignation;
        private enumSIMovementClasses _mc;

        /// <summary>
        /// Constructs a new origin designation.
        /// </summary>
        public OriginDesignation(enumSILegOrientations origin, enumSILocalTurnsWithDriveRule turnDesignation, enumSIMovementClasses mc)
        {
            Origin = origin;
            TurnDesignation = turnDesignation;
            MovementClass = mc;
        }

        /// <summary>
        /// Gets the origin.
        /// </summary>
        public enumSILegOrientations Origin
        {
            get { return _origin; }
            private set { _origin = value; }
        }

        /// <summary>
        /// Gets the turn designation.
        /// </summary>
        public enumSILocalTurnsWithDriveRule TurnDesignation
        {
            get { return _turnDesignation; }
            private set { _turnDesignation = value; }
        }

        /// <summary>
        /// Gets the movement class
        /// </summary>
        public enumSIMovementClasses MovementClass
        {
            get { return _mc; }
            private set { _mc = value; }
        }


        /// <summary>
        /// String representation of an origin designation.
        /// </summary>
        public override string ToString()
        {
            // Origin and turn are joined with no separator. The string feeds GetHashCode, so
            // changing its format changes every hash.
            return Origin.ToString() + TurnDesignation.ToString() + " " + MovementClass.ToString();
        }

        /// <summary>
        /// Compares two origin designations for equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any non-OriginDesignation, including null, is unequal. Two instances with the same
            // three values are equal regardless of identity.
            if (!(obj is OriginDesignation)) return false;
            var other = (OriginDesignation)obj;
            if (Origin != other.Origin) return false;
            if (TurnDesignation != other.TurnDesignation) return false;
            return MovementClass == other.MovementClass;
        }

        /// <summary>
        /// Gets the hash code of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // Equal objects give identical strings and so identical hashes, which keeps hashing
            // consistent with Equals. Any field added to Equals must also appear in ToString.
            return ToString().GetHashCode();
        }
    }

    /// <summary>
    /// Origin stage.
    /// (Class for holding these values together as a pair).
    /// </summary>
    public class OriginStage
    {
        private enumSILegOrientations _origin;
        private int _stage;
        private enumSIPedMovTypes _type;

        /// <summary>
        /// Constructs a new origin stage.
        /// </summary>
        public OriginStage(enumSILegOrientations origin, int stage, enumSIPedMovTypes type)
        {
            Origin = origin;
            Stage = stage;
            Type = type;
        }

        /// <summary>
        /// Gets the origin.
        /// </summary>
        public enumSILegOrientations Origin
        {
            get { return _origin; }
            private set { _origin = value; }
        }

        /// <summary>
        /// Gets the stage.
        /// </summary>
        public int Stage
        {
            get { return _stage; }
            private set { _stage = value; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public enumSIPedMovTypes Type
        {
            get { return _type; }
            private set { _type = value; }
        }

        /// <summary>
        /// String representation of an origin stage.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The hash is built from this text, so Origin, Stage and Type must all stay in it.
            return Origin.ToString() + Stage + " " + Type.ToString();
        }

        /// <summary>
        /// Gets the hash code of the object.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the same three values as OriginStageComparer.Equals, so items that comparer
            // treats as equal share a hash.
            return ToString().GetHashCode();
        }
    }


    /// <summary>
    /// Comparer for origin designations.
    /// Compares equality on origin, turn designation and mc.
    /// </summary>
    public class OriginDesignationComparer : IEqualityComparer<OriginDesignation>
    {
        /// <summary>
        /// Compares equality of two origin designations.
        /// </summary>
        public bool Equals(OriginDesignation od1, OriginDesignation od2)
        {
            // A null argument throws NullReferenceException here, so callers must filter nulls
            // first.
            if (od1.Origin != od2.Origin) return false;
            if (od1.TurnDesignation != od2.TurnDesignation) return false;
            return od1.MovementClass == od2.MovementClass;
        }

        /// <summary>
        /// Gets the hash code of an origin designation.
        /// </summary>
        public int GetHashCode(OriginDesignation od)
        {
            // Delegates to the type's own string-based hash, which covers the same three fields
            // compared above.
            return od.GetHashCode();
        }
    }

    /// <summary>
    /// Comparer for origin stages.
    /// Compares equality on origin, stage and type.
    /// </summary>
    public class OriginStageComparer : IEqualityComparer<OriginStage>
    {
        /// <summary>
        /// Compares equality of origin stages.
        /// </summary>
        public bool Equals(OriginStage os1, OriginStage os2)
        {
            // A null argument throws NullReferenceException, so collections passed in must not
            // contain nulls.
            if (os1.Origin != os2.Origin) return false;
            if (os1.Stage != os2.Stage) return false;
            return os1.Type == os2.Type;
        }

        /// <summary>
        /// Gets the hash code of an origin stage.
        /// </summary>
        public int GetHashCode(OriginStage os)
        {
            // Must stay in step with Equals above. The string-based hash already covers all three
            // compared fields.
            return os.GetHashCode();
        }
    }

}
