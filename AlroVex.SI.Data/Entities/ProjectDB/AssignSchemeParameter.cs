using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignSchemeParameter
    {
        public int AssignSchemeParameter_id { get; set; }
        public int AssignScheme_id { get; set; }
        public int AssignmentMethod { get; set; }
        public int UEMaxNumberIterations { get; set; }
        public float UEGapTolerance { get; set; }
        public int SUEMaxNumberIterations { get; set; }
        public int SUEMaxNewRoutesPerIterations { get; set; }
        public float SUEPerceptionFactor { get; set; }
        public float SUEGapTolerance { get; set; }
        public int IncrementalNumberIncrements { get; set; }
        public bool IsMinimumSiteMovementDemandApplied { get; set; }
        public float MinimumSiteMovementDemand { get; set; }
        public bool DisableLaneBlockageForInitialLoading { get; set; }
        public float DisableLaneBlockageForInitialLoadingFactor { get; set; }
        public float UE_A { get; set; }
        public float UE_B { get; set; }
        public float UE_C { get; set; }
        public float UE_D { get; set; }
        public float UE_E { get; set; }
        public float SUE_A { get; set; }
        public float SUE_B { get; set; }
        public float SUE_C { get; set; }
        public float SUE_D { get; set; }
        public float SUE_E { get; set; }
        public float SUE_F { get; set; }
        public virtual AssignScheme AssignScheme { get; set; }
    }
}
