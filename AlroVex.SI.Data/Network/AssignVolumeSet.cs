using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignVolumeSet : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignVolumeSet>
    {
        public AssignVolumeSet()
            : this(null)
        {
        }

        public AssignVolumeSet(AlroVex.SI.Entities.ProjectDB.AssignVolumeSet entity)
            : base(entity)
        {
        }

        public float HoursPerYear { get => Entity.HoursPerYear; set => Set(Entity.HoursPerYear, value, v => Entity.HoursPerYear = v, nameof(HoursPerYear)); }
        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public bool IsSelectedForODReport { get => Entity.IsSelectedForODReport; set => Set(Entity.IsSelectedForODReport, value, v => Entity.IsSelectedForODReport = v, nameof(IsSelectedForODReport)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int UnitTimeForVolumes { get => Entity.UnitTimeForVolumes; set => Set(Entity.UnitTimeForVolumes, value, v => Entity.UnitTimeForVolumes = v, nameof(UnitTimeForVolumes)); }
        public float PeakFlowFactor { get => Entity.PeakFlowFactor; set => Set(Entity.PeakFlowFactor, value, v => Entity.PeakFlowFactor = v, nameof(PeakFlowFactor)); }
        public int PeakFlowPeriod { get => Entity.PeakFlowPeriod; set => Set(Entity.PeakFlowPeriod, value, v => Entity.PeakFlowPeriod = v, nameof(PeakFlowPeriod)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public int AssignVolumeSet_id { get => Entity.AssignVolumeSet_id; set => Set(Entity.AssignVolumeSet_id, value, v => Entity.AssignVolumeSet_id = v, nameof(AssignVolumeSet_id)); }
        public int VolumeBin_id { get => Entity.VolumeBin_id; set => Set(Entity.VolumeBin_id, value, v => Entity.VolumeBin_id = v, nameof(VolumeBin_id)); }

        internal AssignVolumeBin _VolumeBin;

        public AssignVolumeBin VolumeBin
        {
            get => _VolumeBin;
            set
            {
                if (_VolumeBin == value)
                    return;
                SendPropertyChanging();
                if (_VolumeBin != null)
                {
                    _VolumeBin.Entity.VolumeSets.Remove(Entity);
                    _VolumeBin.VolumeSets.Remove(this);
                }
                _VolumeBin = value;
                Entity.VolumeBin = value?.Entity;
                if (value != null)
                {
                    value.VolumeSets.Add(this);
                    if (!value.Entity.VolumeSets.Contains(Entity))
                        value.Entity.VolumeSets.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeBin));
            }
        }

        private HashSet<AssignTripMatrix> _TripMatrices;

        public HashSet<AssignTripMatrix> TripMatrices
        {
            get
            {
                if (_TripMatrices == null)
                {
                    _TripMatrices = new HashSet<AssignTripMatrix>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignTripMatrix childEntity in Entity.TripMatrices.ToList())
                        _TripMatrices.Add(new AssignTripMatrix(childEntity) { _VolumeSet = this });
                }
                return _TripMatrices;
            }
        }
    }
}
