using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignScheme : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignScheme>
    {
        public AssignScheme()
            : this(null)
        {
        }

        public AssignScheme(AlroVex.SI.Entities.ProjectDB.AssignScheme entity)
            : base(entity)
        {
        }

        public string AssignFixedPathIDsSelectedForFixedPathsReport { get => Entity.AssignFixedPathIDsSelectedForFixedPathsReport; set => Set(Entity.AssignFixedPathIDsSelectedForFixedPathsReport, value, v => Entity.AssignFixedPathIDsSelectedForFixedPathsReport = v, nameof(AssignFixedPathIDsSelectedForFixedPathsReport)); }
        public string AssignSchemeRoutePickerSelectedRoutesIDs { get => Entity.AssignSchemeRoutePickerSelectedRoutesIDs; set => Set(Entity.AssignSchemeRoutePickerSelectedRoutesIDs, value, v => Entity.AssignSchemeRoutePickerSelectedRoutesIDs = v, nameof(AssignSchemeRoutePickerSelectedRoutesIDs)); }
        public int DiagnosticStatus { get => Entity.DiagnosticStatus; set => Set(Entity.DiagnosticStatus, value, v => Entity.DiagnosticStatus = v, nameof(DiagnosticStatus)); }
        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }
        public int AssignSchemeFolder_id { get => Entity.AssignSchemeFolder_id; set => Set(Entity.AssignSchemeFolder_id, value, v => Entity.AssignSchemeFolder_id = v, nameof(AssignSchemeFolder_id)); }
        public int? VolumeBin_id { get => Entity.VolumeBin_id; set => Set(Entity.VolumeBin_id, value, v => Entity.VolumeBin_id = v, nameof(VolumeBin_id)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public string Created_date_string { get => Entity.Created_date_string; set => Set(Entity.Created_date_string, value, v => Entity.Created_date_string = v, nameof(Created_date_string)); }
        public string Created_version { get => Entity.Created_version; set => Set(Entity.Created_version, value, v => Entity.Created_version = v, nameof(Created_version)); }
        public string Created_by { get => Entity.Created_by; set => Set(Entity.Created_by, value, v => Entity.Created_by = v, nameof(Created_by)); }
        public string Created_by_company { get => Entity.Created_by_company; set => Set(Entity.Created_by_company, value, v => Entity.Created_by_company = v, nameof(Created_by_company)); }
        public string Modified_date_string { get => Entity.Modified_date_string; set => Set(Entity.Modified_date_string, value, v => Entity.Modified_date_string = v, nameof(Modified_date_string)); }
        public string Modified_version { get => Entity.Modified_version; set => Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }
        public string Modified_by { get => Entity.Modified_by; set => Set(Entity.Modified_by, value, v => Entity.Modified_by = v, nameof(Modified_by)); }
        public string Modified_by_company { get => Entity.Modified_by_company; set => Set(Entity.Modified_by_company, value, v => Entity.Modified_by_company = v, nameof(Modified_by_company)); }

        private HashSet<AssignSchemeDemandScenario> _SchemeDemandScenarios;

        public HashSet<AssignSchemeDemandScenario> SchemeDemandScenarios
        {
            get
            {
                if (_SchemeDemandScenarios == null)
                {
                    _SchemeDemandScenarios = new HashSet<AssignSchemeDemandScenario>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignSchemeDemandScenario childEntity in Entity.SchemeDemandScenarios.ToList())
                        _SchemeDemandScenarios.Add(new AssignSchemeDemandScenario(childEntity) { _AssignScheme = this });
                }
                return _SchemeDemandScenarios;
            }
        }

        private HashSet<AssignSchemeZone> _SchemeZones;

        public HashSet<AssignSchemeZone> SchemeZones
        {
            get
            {
                if (_SchemeZones == null)
                {
                    _SchemeZones = new HashSet<AssignSchemeZone>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignSchemeZone childEntity in Entity.SchemeZones.ToList())
                        _SchemeZones.Add(new AssignSchemeZone(childEntity) { _AssignScheme = this });
                }
                return _SchemeZones;
            }
        }

        private HashSet<AssignSchemeParameter> _AssignSchemeParameters;

        public HashSet<AssignSchemeParameter> AssignSchemeParameters
        {
            get
            {
                if (_AssignSchemeParameters == null)
                {
                    _AssignSchemeParameters = new HashSet<AssignSchemeParameter>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignSchemeParameter childEntity in Entity.AssignSchemeParameters.ToList())
                        _AssignSchemeParameters.Add(new AssignSchemeParameter(childEntity) { _AssignScheme = this });
                }
                return _AssignSchemeParameters;
            }
        }

        private HashSet<OutputAssignScheme> _OutputAssignSchemes;

        public HashSet<OutputAssignScheme> OutputAssignSchemes
        {
            get
            {
                if (_OutputAssignSchemes == null)
                {
                    _OutputAssignSchemes = new HashSet<OutputAssignScheme>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignScheme childEntity in Entity.OutputAssignSchemes.ToList())
                        _OutputAssignSchemes.Add(new OutputAssignScheme(childEntity) { _AssignScheme = this });
                }
                return _OutputAssignSchemes;
            }
        }
    }
}
