using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeParameter : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignSchemeParameter>
    {
        public AssignSchemeParameter()
            : this(null)
        {
        }

        public AssignSchemeParameter(AlroVex.SI.Entities.ProjectDB.AssignSchemeParameter entity)
            : base(entity)
        {
        }

        public int IncrementalNumberIncrements { get => Entity.IncrementalNumberIncrements; set => Set(Entity.IncrementalNumberIncrements, value, v => Entity.IncrementalNumberIncrements = v, nameof(IncrementalNumberIncrements)); }
        public bool IsMinimumSiteMovementDemandApplied { get => Entity.IsMinimumSiteMovementDemandApplied; set => Set(Entity.IsMinimumSiteMovementDemandApplied, value, v => Entity.IsMinimumSiteMovementDemandApplied = v, nameof(IsMinimumSiteMovementDemandApplied)); }
        public float MinimumSiteMovementDemand { get => Entity.MinimumSiteMovementDemand; set => Set(Entity.MinimumSiteMovementDemand, value, v => Entity.MinimumSiteMovementDemand = v, nameof(MinimumSiteMovementDemand)); }
        public float SUEGapTolerance { get => Entity.SUEGapTolerance; set => Set(Entity.SUEGapTolerance, value, v => Entity.SUEGapTolerance = v, nameof(SUEGapTolerance)); }
        public int SUEMaxNewRoutesPerIterations { get => Entity.SUEMaxNewRoutesPerIterations; set => Set(Entity.SUEMaxNewRoutesPerIterations, value, v => Entity.SUEMaxNewRoutesPerIterations = v, nameof(SUEMaxNewRoutesPerIterations)); }
        public int SUEMaxNumberIterations { get => Entity.SUEMaxNumberIterations; set => Set(Entity.SUEMaxNumberIterations, value, v => Entity.SUEMaxNumberIterations = v, nameof(SUEMaxNumberIterations)); }
        public float SUEPerceptionFactor { get => Entity.SUEPerceptionFactor; set => Set(Entity.SUEPerceptionFactor, value, v => Entity.SUEPerceptionFactor = v, nameof(SUEPerceptionFactor)); }
        public float UEGapTolerance { get => Entity.UEGapTolerance; set => Set(Entity.UEGapTolerance, value, v => Entity.UEGapTolerance = v, nameof(UEGapTolerance)); }
        public int UEMaxNumberIterations { get => Entity.UEMaxNumberIterations; set => Set(Entity.UEMaxNumberIterations, value, v => Entity.UEMaxNumberIterations = v, nameof(UEMaxNumberIterations)); }
        public int AssignSchemeParameter_id { get => Entity.AssignSchemeParameter_id; set => Set(Entity.AssignSchemeParameter_id, value, v => Entity.AssignSchemeParameter_id = v, nameof(AssignSchemeParameter_id)); }
        public int AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }
        public enumSIAssignParamMethod AssignmentMethod { get => (enumSIAssignParamMethod)Entity.AssignmentMethod; set => Set(Entity.AssignmentMethod, (int)value, v => Entity.AssignmentMethod = v, nameof(AssignmentMethod)); }
        public bool DisableLaneBlockageForInitialLoading { get => Entity.DisableLaneBlockageForInitialLoading; set => Set(Entity.DisableLaneBlockageForInitialLoading, value, v => Entity.DisableLaneBlockageForInitialLoading = v, nameof(DisableLaneBlockageForInitialLoading)); }
        public float DisableLaneBlockageForInitialLoadingFactor { get => Entity.DisableLaneBlockageForInitialLoadingFactor; set => Set(Entity.DisableLaneBlockageForInitialLoadingFactor, value, v => Entity.DisableLaneBlockageForInitialLoadingFactor = v, nameof(DisableLaneBlockageForInitialLoadingFactor)); }
        public float UE_A { get => Entity.UE_A; set => Set(Entity.UE_A, value, v => Entity.UE_A = v, nameof(UE_A)); }
        public float UE_B { get => Entity.UE_B; set => Set(Entity.UE_B, value, v => Entity.UE_B = v, nameof(UE_B)); }
        public float UE_C { get => Entity.UE_C; set => Set(Entity.UE_C, value, v => Entity.UE_C = v, nameof(UE_C)); }
        public float UE_D { get => Entity.UE_D; set => Set(Entity.UE_D, value, v => Entity.UE_D = v, nameof(UE_D)); }
        public float UE_E { get => Entity.UE_E; set => Set(Entity.UE_E, value, v => Entity.UE_E = v, nameof(UE_E)); }
        public float SUE_A { get => Entity.SUE_A; set => Set(Entity.SUE_A, value, v => Entity.SUE_A = v, nameof(SUE_A)); }
        public float SUE_B { get => Entity.SUE_B; set => Set(Entity.SUE_B, value, v => Entity.SUE_B = v, nameof(SUE_B)); }
        public float SUE_C { get => Entity.SUE_C; set => Set(Entity.SUE_C, value, v => Entity.SUE_C = v, nameof(SUE_C)); }
        public float SUE_D { get => Entity.SUE_D; set => Set(Entity.SUE_D, value, v => Entity.SUE_D = v, nameof(SUE_D)); }
        public float SUE_E { get => Entity.SUE_E; set => Set(Entity.SUE_E, value, v => Entity.SUE_E = v, nameof(SUE_E)); }
        public float SUE_F { get => Entity.SUE_F; set => Set(Entity.SUE_F, value, v => Entity.SUE_F = v, nameof(SUE_F)); }

        internal AssignScheme _AssignScheme;

        public AssignScheme AssignScheme
        {
            get => _AssignScheme;
            set
            {
                if (_AssignScheme == value)
                    return;
                SendPropertyChanging();
                if (_AssignScheme != null)
                {
                    _AssignScheme.Entity.AssignSchemeParameters.Remove(Entity);
                    _AssignScheme.AssignSchemeParameters.Remove(this);
                }
                _AssignScheme = value;
                Entity.AssignScheme = value?.Entity;
                if (value != null)
                {
                    value.AssignSchemeParameters.Add(this);
                    if (!value.Entity.AssignSchemeParameters.Contains(Entity))
                        value.Entity.AssignSchemeParameters.Add(Entity);
                }
                SendPropertyChanged(nameof(AssignScheme));
            }
        }
    }
}
