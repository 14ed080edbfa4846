using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The demand and sensitivity analysis settings of a site: the option, its design life and flow
    /// scale settings and the sensitivity groups (general and roundabout).
    /// </summary>
    public partial class Analysis : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Analysis>
    {
        /// <summary>
        /// The Groupno of the general and the roundabout sensitivity groups.
        /// </summary>
        private const int GeneralGroup = 0, RoundaboutGroup = 1;

        public Analysis()
            : this(null)
        {
        }

        public Analysis(AlroVex.SI.Entities.ProjectDB.Analysis entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The site of the analysis (none for a network's analysis).
        /// </summary>
        internal Site _Site;

        /// <summary>
        /// The name of the analysis option, as the reports give it.
        /// </summary>
        public string AnalysisMethodDescription
        {
            get { return SIResourceManager.GetStringResource("dialogtextDemandAndSensitivityAnalysisMethod_" + Analysis_option); }
        }

        /// <summary>
        /// The parameter the selected sensitivity group varies.
        /// </summary>
        public int SelectedSensitivityParameter
        {
            get { return SelectedSensitivityGroup?.Entity.Selected_parameter ?? 0; }
        }

        /// <summary>
        /// The pedestrian movement the site's demand and sensitivity results are for.
        /// </summary>
        public Movement_ped SelectedResultPedMov
        {
            get
            {
                Result_target target = _Site?.ResultTarget_DemandSensitivity;
                return target == null ? null : _Site.Movement_peds.FirstOrDefault(m => (int)m.Origin == target.Pedmov_origin && m.Type == target.Pedmov_type && m.Stage_no == target.Pedmov_stage_no);
            }
        }

        public int Analysis_option { get => Entity.Analysis_option; set => Set(Entity.Analysis_option, value, v => Entity.Analysis_option = v, nameof(Analysis_option)); }
        /// <summary>
        /// The group the analysis varies; a change tells the views of the selected group too.
        /// </summary>
        public int Selected_sensitivity_groupno { get => Entity.Selected_sensitivity_groupno; set => Set(Entity.Selected_sensitivity_groupno, value, v => { Entity.Selected_sensitivity_groupno = v; SendPropertyChanged(nameof(SelectedSensitivityGroup)); }, nameof(Selected_sensitivity_groupno)); }

        /// <summary>
        /// The design life settings; an analysis gets them the first time they are asked for.
        /// </summary>
        public Designlife DesignLife
        {
            get
            {
                var record = Entity.Designlifes.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Designlife { Analysis = Entity };
                    Entity.Designlifes.Add(record);
                }
                return _DesignLife != null && _DesignLife.Entity == record ? _DesignLife : (_DesignLife = new Designlife(record));
            }
        }

        private Designlife _DesignLife;

        public Flowscale Flowscale
        {
            get
            {
                var record = Entity.Flowscales.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Flowscale { Analysis = Entity };
                    Entity.Flowscales.Add(record);
                }
                return _Flowscale != null && _Flowscale.Entity == record ? _Flowscale : (_Flowscale = new Flowscale(record));
            }
        }

        private Flowscale _Flowscale;

        private readonly Dictionary<int, Sensitivity_group> _groups = new Dictionary<int, Sensitivity_group>();

        private Sensitivity_group Group(int groupno)
        {
            var record = Entity.Sensitivity_groups.FirstOrDefault(g => g.Groupno == groupno);
            if (record == null)
            {
                record = new AlroVex.SI.Entities.ProjectDB.Sensitivity_group { Groupno = groupno, Analysis = Entity };
                Entity.Sensitivity_groups.Add(record);
            }
            if (!_groups.TryGetValue(groupno, out Sensitivity_group group) || group.Entity != record)
                _groups[groupno] = group = new Sensitivity_group(record);
            return group;
        }

        public Sensitivity_group SensitivityGeneralGroup
        {
            get { return Group(GeneralGroup); }
        }

        public Sensitivity_group SensitivityRoundaboutGroup
        {
            get { return Group(RoundaboutGroup); }
        }

        /// <summary>
        /// The sensitivity group the analysis varies.
        /// </summary>
        public Sensitivity_group SelectedSensitivityGroup
        {
            get { return Group(Selected_sensitivity_groupno); }
        }
    }
}
