using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_NetworkCCG record of the resource database.
    /// </summary>
    public partial class Model_NetworkCCG : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkCCG>
    {
        public Model_NetworkCCG()
            : this(null)
        {
        }

        public Model_NetworkCCG(global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkCCG entity)
            : base(entity)
        {
        }

        public int CoordinatedOption
        {
            get { return Entity.CoordinatedOption; }
            set { Set(Entity.CoordinatedOption, value, v => Entity.CoordinatedOption = v, nameof(CoordinatedOption)); }
        }

        public bool Is_multi_sequence_enabled
        {
            get { return Entity.Is_multi_sequence_enabled; }
            set { Set(Entity.Is_multi_sequence_enabled, value, v => Entity.Is_multi_sequence_enabled = v, nameof(Is_multi_sequence_enabled)); }
        }

        public int Model_NetworkCCG_id
        {
            get { return Entity.Model_NetworkCCG_id; }
            set { Set(Entity.Model_NetworkCCG_id, value, v => Entity.Model_NetworkCCG_id = v, nameof(Model_NetworkCCG_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Offset
        {
            get { return Entity.Offset; }
            set { Set(Entity.Offset, value, v => Entity.Offset = v, nameof(Offset)); }
        }

        public int Signal_analysis_method
        {
            get { return Entity.Signal_analysis_method; }
            set { Set(Entity.Signal_analysis_method, value, v => Entity.Signal_analysis_method = v, nameof(Signal_analysis_method)); }
        }

        public int Variable_seq_perf_measure_1
        {
            get { return Entity.Variable_seq_perf_measure_1; }
            set { Set(Entity.Variable_seq_perf_measure_1, value, v => Entity.Variable_seq_perf_measure_1 = v, nameof(Variable_seq_perf_measure_1)); }
        }

        public int Variable_seq_perf_measure_2
        {
            get { return Entity.Variable_seq_perf_measure_2; }
            set { Set(Entity.Variable_seq_perf_measure_2, value, v => Entity.Variable_seq_perf_measure_2 = v, nameof(Variable_seq_perf_measure_2)); }
        }

        public int Variable_seq_perf_measure_3
        {
            get { return Entity.Variable_seq_perf_measure_3; }
            set { Set(Entity.Variable_seq_perf_measure_3, value, v => Entity.Variable_seq_perf_measure_3 = v, nameof(Variable_seq_perf_measure_3)); }
        }

        public int Variable_seq_perf_measure_4
        {
            get { return Entity.Variable_seq_perf_measure_4; }
            set { Set(Entity.Variable_seq_perf_measure_4, value, v => Entity.Variable_seq_perf_measure_4 = v, nameof(Variable_seq_perf_measure_4)); }
        }

        public int Variable_seq_perf_measure_5
        {
            get { return Entity.Variable_seq_perf_measure_5; }
            set { Set(Entity.Variable_seq_perf_measure_5, value, v => Entity.Variable_seq_perf_measure_5 = v, nameof(Variable_seq_perf_measure_5)); }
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
                    previous.Entity.Model_NetworkCCGs.Remove(Entity);
                    _model = null;
                    previous.Model_NetworkCCGs.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_NetworkCCGs.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_NetworkCCGs.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
