using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrix : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignTripMatrix>
    {
        public AssignTripMatrix()
            : this(null)
        {
        }

        public AssignTripMatrix(AlroVex.SI.Entities.ProjectDB.AssignTripMatrix entity)
            : base(entity)
        {
        }

        public enumSITripMatrixFlowScaleGrowthRateApplyOption FlowScaleGrowthRateApplyOption { get => (enumSITripMatrixFlowScaleGrowthRateApplyOption)Entity.FlowScaleGrowthRateApplyOption; set => Set(Entity.FlowScaleGrowthRateApplyOption, (int)value, v => Entity.FlowScaleGrowthRateApplyOption = v, nameof(FlowScaleGrowthRateApplyOption)); }
        public int AssignTripMatrix_id { get => Entity.AssignTripMatrix_id; set => Set(Entity.AssignTripMatrix_id, value, v => Entity.AssignTripMatrix_id = v, nameof(AssignTripMatrix_id)); }
        public int VolumeSet_id { get => Entity.VolumeSet_id; set => Set(Entity.VolumeSet_id, value, v => Entity.VolumeSet_id = v, nameof(VolumeSet_id)); }
        public float FurnessMethodPercentageStoppingCondition { get => Entity.FurnessMethodPercentageStoppingCondition; set => Set(Entity.FurnessMethodPercentageStoppingCondition, value, v => Entity.FurnessMethodPercentageStoppingCondition = v, nameof(FurnessMethodPercentageStoppingCondition)); }
        public int FurnessMethodMaximumStoppingIterations { get => Entity.FurnessMethodMaximumStoppingIterations; set => Set(Entity.FurnessMethodMaximumStoppingIterations, value, v => Entity.FurnessMethodMaximumStoppingIterations = v, nameof(FurnessMethodMaximumStoppingIterations)); }

        internal AssignVolumeSet _VolumeSet;

        public AssignVolumeSet VolumeSet
        {
            get => _VolumeSet;
            set
            {
                if (_VolumeSet == value)
                    return;
                SendPropertyChanging();
                if (_VolumeSet != null)
                {
                    _VolumeSet.Entity.TripMatrices.Remove(Entity);
                    _VolumeSet.TripMatrices.Remove(this);
                }
                _VolumeSet = value;
                Entity.VolumeSet = value?.Entity;
                if (value != null)
                {
                    value.TripMatrices.Add(this);
                    if (!value.Entity.TripMatrices.Contains(Entity))
                        value.Entity.TripMatrices.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeSet));
            }
        }

        private HashSet<AssignTripMatrixZoneOD> _MatrixZoneODs;

        public HashSet<AssignTripMatrixZoneOD> MatrixZoneODs
        {
            get
            {
                if (_MatrixZoneODs == null)
                {
                    _MatrixZoneODs = new HashSet<AssignTripMatrixZoneOD>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneOD childEntity in Entity.MatrixZoneODs.ToList())
                        _MatrixZoneODs.Add(new AssignTripMatrixZoneOD(childEntity) { _TripMatrix = this });
                }
                return _MatrixZoneODs;
            }
        }

        private HashSet<AssignTripMatrixZone> _MatrixZones;

        public HashSet<AssignTripMatrixZone> MatrixZones
        {
            get
            {
                if (_MatrixZones == null)
                {
                    _MatrixZones = new HashSet<AssignTripMatrixZone>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZone childEntity in Entity.MatrixZones.ToList())
                        _MatrixZones.Add(new AssignTripMatrixZone(childEntity) { _TripMatrix = this });
                }
                return _MatrixZones;
            }
        }
    }
}
