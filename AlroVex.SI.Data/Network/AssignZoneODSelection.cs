using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignZoneODSelection : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignZoneODSelection>
    {
        public AssignZoneODSelection()
            : this(null)
        {
        }

        public AssignZoneODSelection(AlroVex.SI.Entities.ProjectDB.AssignZoneODSelection entity)
            : base(entity)
        {
        }

        public bool IsDefaultAllZonesOD { get => Entity.IsDefaultAllZonesOD; set => Set(Entity.IsDefaultAllZonesOD, value, v => Entity.IsDefaultAllZonesOD = v, nameof(IsDefaultAllZonesOD)); }
        public bool IsSelected { get => Entity.IsSelected; set => Set(Entity.IsSelected, value, v => Entity.IsSelected = v, nameof(IsSelected)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int ODSelectionType { get => Entity.ODSelectionType; set => Set(Entity.ODSelectionType, value, v => Entity.ODSelectionType = v, nameof(ODSelectionType)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int AssignZoneODSelection_id { get => Entity.AssignZoneODSelection_id; set => Set(Entity.AssignZoneODSelection_id, value, v => Entity.AssignZoneODSelection_id = v, nameof(AssignZoneODSelection_id)); }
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
                    _VolumeBin.Entity.ODSelections.Remove(Entity);
                    _VolumeBin.ODSelections.Remove(this);
                }
                _VolumeBin = value;
                Entity.VolumeBin = value?.Entity;
                if (value != null)
                {
                    value.ODSelections.Add(this);
                    if (!value.Entity.ODSelections.Contains(Entity))
                        value.Entity.ODSelections.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeBin));
            }
        }

        private HashSet<AssignZoneODSelectionItem> _AssignZoneODSelectionItems;

        public HashSet<AssignZoneODSelectionItem> AssignZoneODSelectionItems
        {
            get
            {
                if (_AssignZoneODSelectionItems == null)
                {
                    _AssignZoneODSelectionItems = new HashSet<AssignZoneODSelectionItem>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignZoneODSelectionItem childEntity in Entity.AssignZoneODSelectionItems.ToList())
                        _AssignZoneODSelectionItems.Add(new AssignZoneODSelectionItem(childEntity) { _AssignZoneODSelection = this });
                }
                return _AssignZoneODSelectionItems;
            }
        }
    }
}
