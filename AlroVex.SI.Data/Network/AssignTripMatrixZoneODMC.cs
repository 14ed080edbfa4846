using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneODMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneODMC>
    {
        public AssignTripMatrixZoneODMC()
            : this(null)
        {
        }

        public AssignTripMatrixZoneODMC(AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneODMC entity)
            : base(entity)
        {
        }

        public int MCClass { get => Entity.MCClass; set => Set(Entity.MCClass, value, v => Entity.MCClass = v, nameof(MCClass)); }
        public float RouteVolume { get => Entity.RouteVolume; set => Set(Entity.RouteVolume, value, v => Entity.RouteVolume = v, nameof(RouteVolume)); }
        public float RouteVolumeGrowthRate { get => Entity.RouteVolumeGrowthRate; set => Set(Entity.RouteVolumeGrowthRate, value, v => Entity.RouteVolumeGrowthRate = v, nameof(RouteVolumeGrowthRate)); }
        public float Volume { get => Entity.Volume; set => Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
        public int AssignTripMatrixZoneODMC_id { get => Entity.AssignTripMatrixZoneODMC_id; set => Set(Entity.AssignTripMatrixZoneODMC_id, value, v => Entity.AssignTripMatrixZoneODMC_id = v, nameof(AssignTripMatrixZoneODMC_id)); }
        public int MatrixZoneOD_id { get => Entity.MatrixZoneOD_id; set => Set(Entity.MatrixZoneOD_id, value, v => Entity.MatrixZoneOD_id = v, nameof(MatrixZoneOD_id)); }

        internal AssignTripMatrixZoneOD _MatrixZoneOD;

        public AssignTripMatrixZoneOD MatrixZoneOD
        {
            get => _MatrixZoneOD;
            set
            {
                if (_MatrixZoneOD == value)
                    return;
                SendPropertyChanging();
                if (_MatrixZoneOD != null)
                {
                    _MatrixZoneOD.Entity.MatrixZoneODMCs.Remove(Entity);
                    _MatrixZoneOD.MatrixZoneODMCs.Remove(this);
                }
                _MatrixZoneOD = value;
                Entity.MatrixZoneOD = value?.Entity;
                if (value != null)
                {
                    value.MatrixZoneODMCs.Add(this);
                    if (!value.Entity.MatrixZoneODMCs.Contains(Entity))
                        value.Entity.MatrixZoneODMCs.Add(Entity);
                }
                SendPropertyChanged(nameof(MatrixZoneOD));
            }
        }
    }
}
