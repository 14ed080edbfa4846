using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneOD : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneOD>
    {
        public AssignTripMatrixZoneOD()
            : this(null)
        {
        }

        public AssignTripMatrixZoneOD(AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneOD entity)
            : base(entity)
        {
        }

        public int AssignTripMatrixZoneOD_id { get => Entity.AssignTripMatrixZoneOD_id; set => Set(Entity.AssignTripMatrixZoneOD_id, value, v => Entity.AssignTripMatrixZoneOD_id = v, nameof(AssignTripMatrixZoneOD_id)); }
        public int TripMatrix_id { get => Entity.TripMatrix_id; set => Set(Entity.TripMatrix_id, value, v => Entity.TripMatrix_id = v, nameof(TripMatrix_id)); }
        public int? OriginZone_id { get => Entity.OriginZone_id; set => Set(Entity.OriginZone_id, value, v => Entity.OriginZone_id = v, nameof(OriginZone_id)); }
        public int? DestinationZone_id { get => Entity.DestinationZone_id; set => Set(Entity.DestinationZone_id, value, v => Entity.DestinationZone_id = v, nameof(DestinationZone_id)); }

        internal AssignTripMatrix _TripMatrix;

        public AssignTripMatrix TripMatrix
        {
            get => _TripMatrix;
            set
            {
                if (_TripMatrix == value)
                    return;
                SendPropertyChanging();
                if (_TripMatrix != null)
                {
                    _TripMatrix.Entity.MatrixZoneODs.Remove(Entity);
                    _TripMatrix.MatrixZoneODs.Remove(this);
                }
                _TripMatrix = value;
                Entity.TripMatrix = value?.Entity;
                if (value != null)
                {
                    value.MatrixZoneODs.Add(this);
                    if (!value.Entity.MatrixZoneODs.Contains(Entity))
                        value.Entity.MatrixZoneODs.Add(Entity);
                }
                SendPropertyChanged(nameof(TripMatrix));
            }
        }

        private HashSet<AssignTripMatrixZoneODMC> _MatrixZoneODMCs;

        public HashSet<AssignTripMatrixZoneODMC> MatrixZoneODMCs
        {
            get
            {
                if (_MatrixZoneODMCs == null)
                {
                    _MatrixZoneODMCs = new HashSet<AssignTripMatrixZoneODMC>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneODMC childEntity in Entity.MatrixZoneODMCs.ToList())
                        _MatrixZoneODMCs.Add(new AssignTripMatrixZoneODMC(childEntity) { _MatrixZoneOD = this });
                }
                return _MatrixZoneODMCs;
            }
        }
    }
}
