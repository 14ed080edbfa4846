using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneMC>
    {
        public AssignTripMatrixZoneMC()
            : this(null)
        {
        }

        public AssignTripMatrixZoneMC(AlroVex.SI.Entities.ProjectDB.AssignTripMatrixZoneMC entity)
            : base(entity)
        {
        }

        public int AssignTripMatrixZoneMC_id { get => Entity.AssignTripMatrixZoneMC_id; set => Set(Entity.AssignTripMatrixZoneMC_id, value, v => Entity.AssignTripMatrixZoneMC_id = v, nameof(AssignTripMatrixZoneMC_id)); }
        public int MatrixZone_id { get => Entity.MatrixZone_id; set => Set(Entity.MatrixZone_id, value, v => Entity.MatrixZone_id = v, nameof(MatrixZone_id)); }
        public int MCClass { get => Entity.MCClass; set => Set(Entity.MCClass, value, v => Entity.MCClass = v, nameof(MCClass)); }
        public float GenerationGrowthRate { get => Entity.GenerationGrowthRate; set => Set(Entity.GenerationGrowthRate, value, v => Entity.GenerationGrowthRate = v, nameof(GenerationGrowthRate)); }
        public float AttractionGrowthRate { get => Entity.AttractionGrowthRate; set => Set(Entity.AttractionGrowthRate, value, v => Entity.AttractionGrowthRate = v, nameof(AttractionGrowthRate)); }
        public float GenerationFlowScale { get => Entity.GenerationFlowScale; set => Set(Entity.GenerationFlowScale, value, v => Entity.GenerationFlowScale = v, nameof(GenerationFlowScale)); }
        public float AttractionFlowScale { get => Entity.AttractionFlowScale; set => Set(Entity.AttractionFlowScale, value, v => Entity.AttractionFlowScale = v, nameof(AttractionFlowScale)); }

        internal AssignTripMatrixZone _MatrixZone;

        public AssignTripMatrixZone MatrixZone
        {
            get => _MatrixZone;
            set
            {
                if (_MatrixZone == value)
                    return;
                SendPropertyChanging();
                if (_MatrixZone != null)
                {
                    _MatrixZone.Entity.ZoneMCs.Remove(Entity);
                    _MatrixZone.ZoneMCs.Remove(this);
                }
                _MatrixZone = value;
                Entity.MatrixZone = value?.Entity;
                if (value != null)
                {
                    value.ZoneMCs.Add(this);
                    if (!value.Entity.ZoneMCs.Contains(Entity))
                        value.Entity.ZoneMCs.Add(Entity);
                }
                SendPropertyChanged(nameof(MatrixZone));
            }
        }
    }
}
