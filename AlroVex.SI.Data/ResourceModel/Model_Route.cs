using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_Route record of the resource database.
    /// </summary>
    public partial class Model_Route : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_Route>
    {
        public Model_Route()
            : this(null)
        {
        }

        public Model_Route(global::AlroVex.SI.Entities.ResourcesDB.Model_Route entity)
            : base(entity)
        {
        }

        public string Category
        {
            get { return Entity.Category; }
            set { Set(Entity.Category, value, v => Entity.Category = v, nameof(Category)); }
        }

        public bool IsIncludedInMultiRoutesSummary
        {
            get { return Entity.IsIncludedInMultiRoutesSummary; }
            set { Set(Entity.IsIncludedInMultiRoutesSummary, value, v => Entity.IsIncludedInMultiRoutesSummary = v, nameof(IsIncludedInMultiRoutesSummary)); }
        }

        public bool IsIncludedInSignalOffsetCal
        {
            get { return Entity.IsIncludedInSignalOffsetCal; }
            set { Set(Entity.IsIncludedInSignalOffsetCal, value, v => Entity.IsIncludedInSignalOffsetCal = v, nameof(IsIncludedInSignalOffsetCal)); }
        }

        public bool Is_time_distance_reverse_included
        {
            get { return Entity.Is_time_distance_reverse_included; }
            set { Set(Entity.Is_time_distance_reverse_included, value, v => Entity.Is_time_distance_reverse_included = v, nameof(Is_time_distance_reverse_included)); }
        }

        public int LOSMethod
        {
            get { return Entity.LOSMethod; }
            set { Set(Entity.LOSMethod, value, v => Entity.LOSMethod = v, nameof(LOSMethod)); }
        }

        public int LOSTarget
        {
            get { return Entity.LOSTarget; }
            set { Set(Entity.LOSTarget, value, v => Entity.LOSTarget = v, nameof(LOSTarget)); }
        }

        public int Model_Route_id
        {
            get { return Entity.Model_Route_id; }
            set { Set(Entity.Model_Route_id, value, v => Entity.Model_Route_id = v, nameof(Model_Route_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Percentile_travel_time
        {
            get { return Entity.Percentile_travel_time; }
            set { Set(Entity.Percentile_travel_time, value, v => Entity.Percentile_travel_time = v, nameof(Percentile_travel_time)); }
        }

        public int Percentile_travel_time_option
        {
            get { return Entity.Percentile_travel_time_option; }
            set { Set(Entity.Percentile_travel_time_option, value, v => Entity.Percentile_travel_time_option = v, nameof(Percentile_travel_time_option)); }
        }

        public int RouteDisplayMCClass
        {
            get { return Entity.RouteDisplayMCClass; }
            set { Set(Entity.RouteDisplayMCClass, value, v => Entity.RouteDisplayMCClass = v, nameof(RouteDisplayMCClass)); }
        }

        public int RouteDisplayOption
        {
            get { return Entity.RouteDisplayOption; }
            set { Set(Entity.RouteDisplayOption, value, v => Entity.RouteDisplayOption = v, nameof(RouteDisplayOption)); }
        }

        public int RouteSummaryMCClass
        {
            get { return Entity.RouteSummaryMCClass; }
            set { Set(Entity.RouteSummaryMCClass, value, v => Entity.RouteSummaryMCClass = v, nameof(RouteSummaryMCClass)); }
        }

        public int RouteSummaryOption
        {
            get { return Entity.RouteSummaryOption; }
            set { Set(Entity.RouteSummaryOption, value, v => Entity.RouteSummaryOption = v, nameof(RouteSummaryOption)); }
        }

        public bool ShowSecondaryPlatoons
        {
            get { return Entity.ShowSecondaryPlatoons; }
            set { Set(Entity.ShowSecondaryPlatoons, value, v => Entity.ShowSecondaryPlatoons = v, nameof(ShowSecondaryPlatoons)); }
        }

        public int SignalOffsetCalMCClass
        {
            get { return Entity.SignalOffsetCalMCClass; }
            set { Set(Entity.SignalOffsetCalMCClass, value, v => Entity.SignalOffsetCalMCClass = v, nameof(SignalOffsetCalMCClass)); }
        }

        public int SignalOffsetMethod
        {
            get { return Entity.SignalOffsetMethod; }
            set { Set(Entity.SignalOffsetMethod, value, v => Entity.SignalOffsetMethod = v, nameof(SignalOffsetMethod)); }
        }

        public int Time_distance_direction
        {
            get { return Entity.Time_distance_direction; }
            set { Set(Entity.Time_distance_direction, value, v => Entity.Time_distance_direction = v, nameof(Time_distance_direction)); }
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
                    previous.Entity.Model_Routes.Remove(Entity);
                    _model = null;
                    previous.Model_Routes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_Routes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_Routes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
