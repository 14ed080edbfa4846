using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZone : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZone>
    {
        public AssignTripMatrixZone()
            : this(null)
        {
        }

        public AssignTripMatrixZone(AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZone entity)
            : base(entity)
        {
        }

        public int AssignTripMatrixZone_id { get => Entity.AssignTripMatrixZone_id; set => Set(Entity.AssignTripMatrixZone_id, value, v => Entity.AssignTripMatrixZone_id = v, nameof(AssignTripMatrixZone_id)); }
        public int TripMatrix_id { get => Entity.TripMatrix_id; set => Set(Entity.TripMatrix_id, value, v => Entity.TripMatrix_id = v, nameof(TripMatrix_id)); }
        public int? Zone_id { get => Entity.Zone_id; set => Set(Entity.Zone_id, value, v => Entity.Zone_id = v, nameof(Zone_id)); }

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
                    _TripMatrix.Entity.MatrixZones.Remove(Entity);
                    _TripMatrix.MatrixZones.Remove(this);
                }
                _TripMatrix = value;
                Entity.TripMatrix = value?.Entity;
                if (value != null)
                {
                    value.MatrixZones.Add(this);
                    if (!value.Entity.MatrixZones.Contains(Entity))
                        value.Entity.MatrixZones.Add(Entity);
                }
                SendPropertyChanged(nameof(TripMatrix));
            }
        }

        private HashSet<AssignTripMatrixZoneMC> _ZoneMCs;

        public HashSet<AssignTripMatrixZoneMC> ZoneMCs
        {
            get
            {
                if (_ZoneMCs == null)
                {
                    _ZoneMCs = new HashSet<AssignTripMatrixZoneMC>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneMC childEntity in Entity.ZoneMCs.ToList())
                        _ZoneMCs.Add(new AssignTripMatrixZoneMC(childEntity) { _MatrixZone = this });
                }
                return _ZoneMCs;
            }
        }
    }
}
