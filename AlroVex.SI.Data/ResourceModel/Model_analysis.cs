using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_analysis record of the resource database.
    /// </summary>
    public partial class Model_analysis : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_analysis>
    {
        public Model_analysis()
            : this(null)
        {
        }

        public Model_analysis(global::AlroVex.SI.Entities.ResourcesDB.Model_analysis entity)
            : base(entity)
        {
        }

        public int Analysis_option
        {
            get { return Entity.Analysis_option; }
            set { Set(Entity.Analysis_option, value, v => Entity.Analysis_option = v, nameof(Analysis_option)); }
        }

        public int Model_analysis_id
        {
            get { return Entity.Model_analysis_id; }
            set { Set(Entity.Model_analysis_id, value, v => Entity.Model_analysis_id = v, nameof(Model_analysis_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Owner_type
        {
            get { return Entity.Owner_type; }
            set { Set(Entity.Owner_type, value, v => Entity.Owner_type = v, nameof(Owner_type)); }
        }

        public int Selected_sensitivity_groupno
        {
            get { return Entity.Selected_sensitivity_groupno; }
            set { Set(Entity.Selected_sensitivity_groupno, value, v => Entity.Selected_sensitivity_groupno = v, nameof(Selected_sensitivity_groupno)); }
        }

        /// <summary>
        /// The model this record belongs to; setting it moves the record (and its stored record)
        /// from the old model's set to the new one's.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                SendPropertyChanging();
                var previous = _model;
                if (previous != null)
                {
                    Entity.Model = null;
                    previous.Entity.Model_analyses.Remove(Entity);
                    _model = null;
                    previous.Model_analyses.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_analyses.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_analyses.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
