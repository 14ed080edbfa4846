using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The exit data of an exit lane: whether and how traffic merges into it.
    /// </summary>
    public partial class Lane_exit : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_exit>
    {
        public Lane_exit()
            : this(null)
        {
        }

        public Lane_exit(AlroVex.SI.Entities.ProjectDB.Lane_exit entity)
            : base(entity)
        {
        }

        public bool Is_merge_applied { get => Entity.Is_merge_applied; set => Set(Entity.Is_merge_applied, value, v => Entity.Is_merge_applied = v, nameof(Is_merge_applied)); }
        public int Merge_type { get => Entity.Merge_type; set => Set(Entity.Merge_type, value, v => Entity.Merge_type = v, nameof(Merge_type)); }

        internal Lane _Lane;

        public Lane Lane
        {
            get { return _Lane; }
        }

        private HashSet<Lane_exit_merge_param> _Lane_exit_merge_params;

        public HashSet<Lane_exit_merge_param> Lane_exit_merge_params
        {
            get { return LoadChildren(ref _Lane_exit_merge_params, Entity.Lane_exit_merge_params, e => new Lane_exit_merge_param(e) { _Lane_exit = this }); }
        }

        /// <summary>
        /// New exit data with the model's lane exit defaults and its merge parameters (priority and
        /// zipper merge).
        /// </summary>
        internal static Lane_exit FromModel(Model model)
        {
            var exit = new Lane_exit();
            if (model?.ModelLaneExit != null)
                ObjectReflector.CopySIDataClassToClass(model.ModelLaneExit, exit, false, new string[] { "Lane_exit_id", "Lane_id" });
            foreach (object modelParam in new object[] { model?.ModelLaneExitMergeParamPriority, model?.ModelLaneExitMergeParamZipper })
            {
                var param = new Lane_exit_merge_param();
                if (modelParam != null)
                    ObjectReflector.CopySIDataClassToClass(modelParam, param, false, new string[] { "Lane_exit_merge_param_id", "Lane_exit_id" });
                param._Lane_exit = exit;
                AddChild(exit.Lane_exit_merge_params, exit.Entity.Lane_exit_merge_params, param, param.Entity);
            }
            return exit;
        }

        private Lane_exit_merge_param _CurrentLaneExitMergeParam;

        /// <summary>
        /// The merge parameters shown in the geometry dialog.
        /// </summary>
        public Lane_exit_merge_param CurrentLaneExitMergeParam
        {
            get { return _CurrentLaneExitMergeParam ?? Lane_exit_merge_params.FirstOrDefault(p => p.Merge_type == Merge_type); }
            set { _CurrentLaneExitMergeParam = value; SendPropertyChanged(nameof(CurrentLaneExitMergeParam)); }
        }
    }
}
