using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_site record of the resource database.
    /// </summary>
    public partial class Model_site : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_site>
    {
        public Model_site()
            : this(null)
        {
        }

        public Model_site(global::AlroVex.SI.Entities.ResourcesDB.Model_site entity)
            : base(entity)
        {
        }

        public string Category
        {
            get { return Entity.Category; }
            set { Set(Entity.Category, value, v => Entity.Category = v, nameof(Category)); }
        }

        public string Costunit
        {
            get { return Entity.Costunit; }
            set { Set(Entity.Costunit, value, v => Entity.Costunit = v, nameof(Costunit)); }
        }

        public bool Driveonleft
        {
            get { return Entity.Driveonleft; }
            set { Set(Entity.Driveonleft, value, v => Entity.Driveonleft = v, nameof(Driveonleft)); }
        }

        public int Freeway_orientation
        {
            get { return Entity.Freeway_orientation; }
            set { Set(Entity.Freeway_orientation, value, v => Entity.Freeway_orientation = v, nameof(Freeway_orientation)); }
        }

        public bool Hcm
        {
            get { return Entity.Hcm; }
            set { Set(Entity.Hcm, value, v => Entity.Hcm = v, nameof(Hcm)); }
        }

        public bool Is_multi_sequence_enabled
        {
            get { return Entity.Is_multi_sequence_enabled; }
            set { Set(Entity.Is_multi_sequence_enabled, value, v => Entity.Is_multi_sequence_enabled = v, nameof(Is_multi_sequence_enabled)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_site_id
        {
            get { return Entity.Model_site_id; }
            set { Set(Entity.Model_site_id, value, v => Entity.Model_site_id = v, nameof(Model_site_id)); }
        }

        public bool Nzrule
        {
            get { return Entity.Nzrule; }
            set { Set(Entity.Nzrule, value, v => Entity.Nzrule = v, nameof(Nzrule)); }
        }

        public int Peakflowperiod
        {
            get { return Entity.Peakflowperiod; }
            set { Set(Entity.Peakflowperiod, value, v => Entity.Peakflowperiod = v, nameof(Peakflowperiod)); }
        }

        public string Resource_intersectionid
        {
            get { return Entity.Resource_intersectionid; }
            set { Set(Entity.Resource_intersectionid, value, v => Entity.Resource_intersectionid = v, nameof(Resource_intersectionid)); }
        }

        public float Rou_controlling_detector_setback_dist
        {
            get { return Entity.Rou_controlling_detector_setback_dist; }
            set { Set(Entity.Rou_controlling_detector_setback_dist, value, v => Entity.Rou_controlling_detector_setback_dist = v, nameof(Rou_controlling_detector_setback_dist)); }
        }

        public int Rou_controlling_leg_orientation
        {
            get { return Entity.Rou_controlling_leg_orientation; }
            set { Set(Entity.Rou_controlling_leg_orientation, value, v => Entity.Rou_controlling_leg_orientation = v, nameof(Rou_controlling_leg_orientation)); }
        }

        public float Rou_metered_end_gain
        {
            get { return Entity.Rou_metered_end_gain; }
            set { Set(Entity.Rou_metered_end_gain, value, v => Entity.Rou_metered_end_gain = v, nameof(Rou_metered_end_gain)); }
        }

        public int Rou_metered_leg_orientation
        {
            get { return Entity.Rou_metered_leg_orientation; }
            set { Set(Entity.Rou_metered_leg_orientation, value, v => Entity.Rou_metered_leg_orientation = v, nameof(Rou_metered_leg_orientation)); }
        }

        public float Rou_metered_start_loss
        {
            get { return Entity.Rou_metered_start_loss; }
            set { Set(Entity.Rou_metered_start_loss, value, v => Entity.Rou_metered_start_loss = v, nameof(Rou_metered_start_loss)); }
        }

        public float Rou_stopline_setback_dist
        {
            get { return Entity.Rou_stopline_setback_dist; }
            set { Set(Entity.Rou_stopline_setback_dist, value, v => Entity.Rou_stopline_setback_dist = v, nameof(Rou_stopline_setback_dist)); }
        }

        public enumSISignalAnalysisMethods Signal_analysis_method
        {
            get { return (enumSISignalAnalysisMethods)Entity.Signal_analysis_method; }
            set { Set((enumSISignalAnalysisMethods)Entity.Signal_analysis_method, value, v => Entity.Signal_analysis_method = (int)v, nameof(Signal_analysis_method)); }
        }

        public int Units
        {
            get { return Entity.Units; }
            set { Set(Entity.Units, value, v => Entity.Units = v, nameof(Units)); }
        }

        public int Unittimeforvolumes
        {
            get { return Entity.Unittimeforvolumes; }
            set { Set(Entity.Unittimeforvolumes, value, v => Entity.Unittimeforvolumes = v, nameof(Unittimeforvolumes)); }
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

        public enumSIVolumeDataMethods Volume_data_method
        {
            get { return (enumSIVolumeDataMethods)Entity.Volume_data_method; }
            set { Set((enumSIVolumeDataMethods)Entity.Volume_data_method, value, v => Entity.Volume_data_method = (int)v, nameof(Volume_data_method)); }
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
                    previous.Entity.Model_sites.Remove(Entity);
                    _model = null;
                    previous.Model_sites.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sites.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sites.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
