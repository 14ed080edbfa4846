using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignVolumeBin : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignVolumeBin>
    {
        public AssignVolumeBin()
            : this(null)
        {
        }

        public AssignVolumeBin(AlroVex.SI.Entities.ProjectDB.AssignVolumeBin entity)
            : base(entity)
        {
        }

        public int BinType { get => Entity.BinType; set => Set(Entity.BinType, value, v => Entity.BinType = v, nameof(BinType)); }
        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool DriveOnLeft { get => Entity.DriveOnLeft; set => Set(Entity.DriveOnLeft, value, v => Entity.DriveOnLeft = v, nameof(DriveOnLeft)); }
        public int AssignVolumeBin_id { get => Entity.AssignVolumeBin_id; set => Set(Entity.AssignVolumeBin_id, value, v => Entity.AssignVolumeBin_id = v, nameof(AssignVolumeBin_id)); }
        public int VolumeBinFolder_id { get => Entity.VolumeBinFolder_id; set => Set(Entity.VolumeBinFolder_id, value, v => Entity.VolumeBinFolder_id = v, nameof(VolumeBinFolder_id)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public string Description { get => Entity.Description; set => Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        public int Units { get => Entity.Units; set => Set(Entity.Units, value, v => Entity.Units = v, nameof(Units)); }
        public string Created_date_string { get => Entity.Created_date_string; set => Set(Entity.Created_date_string, value, v => Entity.Created_date_string = v, nameof(Created_date_string)); }
        public string Created_version { get => Entity.Created_version; set => Set(Entity.Created_version, value, v => Entity.Created_version = v, nameof(Created_version)); }
        public string Created_by { get => Entity.Created_by; set => Set(Entity.Created_by, value, v => Entity.Created_by = v, nameof(Created_by)); }
        public string Created_by_company { get => Entity.Created_by_company; set => Set(Entity.Created_by_company, value, v => Entity.Created_by_company = v, nameof(Created_by_company)); }
        public string Modified_date_string { get => Entity.Modified_date_string; set => Set(Entity.Modified_date_string, value, v => Entity.Modified_date_string = v, nameof(Modified_date_string)); }
        public string Modified_version { get => Entity.Modified_version; set => Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }
        public string Modified_by { get => Entity.Modified_by; set => Set(Entity.Modified_by, value, v => Entity.Modified_by = v, nameof(Modified_by)); }
        public string Modified_by_company { get => Entity.Modified_by_company; set => Set(Entity.Modified_by_company, value, v => Entity.Modified_by_company = v, nameof(Modified_by_company)); }

        internal AssignVolumeBinFolder _VolumeBinFolder;

        public AssignVolumeBinFolder VolumeBinFolder
        {
            get => _VolumeBinFolder;
            set
            {
                if (_VolumeBinFolder == value)
                    return;
                SendPropertyChanging();
                if (_VolumeBinFolder != null)
                {
                    _VolumeBinFolder.Entity.VolumeBins.Remove(Entity);
                    _VolumeBinFolder.VolumeBins.Remove(this);
                }
                _VolumeBinFolder = value;
                Entity.VolumeBinFolder = value?.Entity;
                if (value != null)
                {
                    value.VolumeBins.Add(this);
                    if (!value.Entity.VolumeBins.Contains(Entity))
                        value.Entity.VolumeBins.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeBinFolder));
            }
        }

        private HashSet<AssignZoneODSelection> _ODSelections;

        public HashSet<AssignZoneODSelection> ODSelections
        {
            get
            {
                if (_ODSelections == null)
                {
                    _ODSelections = new HashSet<AssignZoneODSelection>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignZoneODSelection childEntity in Entity.ODSelections.ToList())
                        _ODSelections.Add(new AssignZoneODSelection(childEntity) { _VolumeBin = this });
                }
                return _ODSelections;
            }
        }

        private HashSet<AssignVolumeMC> _VolumeMCs;

        public HashSet<AssignVolumeMC> VolumeMCs
        {
            get
            {
                if (_VolumeMCs == null)
                {
                    _VolumeMCs = new HashSet<AssignVolumeMC>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignVolumeMC childEntity in Entity.VolumeMCs.ToList())
                        _VolumeMCs.Add(new AssignVolumeMC(childEntity) { _VolumeBin = this });
                }
                return _VolumeMCs;
            }
        }

        private HashSet<AssignVolumeSet> _VolumeSets;

        public HashSet<AssignVolumeSet> VolumeSets
        {
            get
            {
                if (_VolumeSets == null)
                {
                    _VolumeSets = new HashSet<AssignVolumeSet>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignVolumeSet childEntity in Entity.VolumeSets.ToList())
                        _VolumeSets.Add(new AssignVolumeSet(childEntity) { _VolumeBin = this });
                }
                return _VolumeSets;
            }
        }

        private HashSet<AssignZone> _Zones;

        public HashSet<AssignZone> Zones
        {
            get
            {
                if (_Zones == null)
                {
                    _Zones = new HashSet<AssignZone>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignZone childEntity in Entity.Zones.ToList())
                        _Zones.Add(new AssignZone(childEntity) { _VolumeBin = this });
                }
                return _Zones;
            }
        }

        private HashSet<AssignScheme> _AssignSchemes;

        public HashSet<AssignScheme> AssignSchemes
        {
            get
            {
                if (_AssignSchemes == null)
                {
                    _AssignSchemes = new HashSet<AssignScheme>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignScheme childEntity in Entity.AssignSchemes.ToList())
                        _AssignSchemes.Add(new AssignScheme(childEntity) { _VolumeBin = this });
                }
                return _AssignSchemes;
            }
        }
    }
}
