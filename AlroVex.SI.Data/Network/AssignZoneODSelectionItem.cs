using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignZoneODSelectionItem : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignZoneODSelectionItem>
    {
        public AssignZoneODSelectionItem()
            : this(null)
        {
        }

        public AssignZoneODSelectionItem(AlroVex.SI.Entities.ProjectDB.AssignZoneODSelectionItem entity)
            : base(entity)
        {
        }

        public int AssignZoneODSelectionItem_id { get => Entity.AssignZoneODSelectionItem_id; set => Set(Entity.AssignZoneODSelectionItem_id, value, v => Entity.AssignZoneODSelectionItem_id = v, nameof(AssignZoneODSelectionItem_id)); }
        public int AssignZoneODSelection_id { get => Entity.AssignZoneODSelection_id; set => Set(Entity.AssignZoneODSelection_id, value, v => Entity.AssignZoneODSelection_id = v, nameof(AssignZoneODSelection_id)); }
        public int? OriginZone_id { get => Entity.OriginZone_id; set => Set(Entity.OriginZone_id, value, v => Entity.OriginZone_id = v, nameof(OriginZone_id)); }
        public int? DestinationZone_id { get => Entity.DestinationZone_id; set => Set(Entity.DestinationZone_id, value, v => Entity.DestinationZone_id = v, nameof(DestinationZone_id)); }
        public bool IsSelected { get => Entity.IsSelected; set => Set(Entity.IsSelected, value, v => Entity.IsSelected = v, nameof(IsSelected)); }

        internal AssignZoneODSelection _AssignZoneODSelection;

        public AssignZoneODSelection AssignZoneODSelection
        {
            get => _AssignZoneODSelection;
            set
            {
                if (_AssignZoneODSelection == value)
                    return;
                SendPropertyChanging();
                if (_AssignZoneODSelection != null)
                {
                    _AssignZoneODSelection.Entity.AssignZoneODSelectionItems.Remove(Entity);
                    _AssignZoneODSelection.AssignZoneODSelectionItems.Remove(this);
                }
                _AssignZoneODSelection = value;
                Entity.AssignZoneODSelection = value?.Entity;
                if (value != null)
                {
                    value.AssignZoneODSelectionItems.Add(this);
                    if (!value.Entity.AssignZoneODSelectionItems.Contains(Entity))
                        value.Entity.AssignZoneODSelectionItems.Add(Entity);
                }
                SendPropertyChanged(nameof(AssignZoneODSelection));
            }
        }
    }
}
