namespace AlroVex.SI.Data
{
    /// <summary>
    /// The proportion of one movement class's flow from the source lane that goes into the
    /// destination lane.
    /// </summary>
    public partial class Lane_movement_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_movement_mc>
    {
        public Lane_movement_mc()
            : this(null)
        {
        }

        public Lane_movement_mc(AlroVex.SI.Entities.ProjectDB.Lane_movement_mc entity)
            : base(entity)
        {
        }

        public float Flow_proportion { get => Entity.Flow_proportion; set => Set(Entity.Flow_proportion, value, v => Entity.Flow_proportion = v, nameof(Flow_proportion)); }

        internal Lane_movement _Lane_movement;

        public Lane_movement Lane_movement
        {
            get { return _Lane_movement; }
        }

        private Movement_class _Movement_class;

        public Movement_class Movement_class
        {
            get { return _Movement_class ?? (_Movement_class = Movement_class.Find(Lane_movement?.SourceLane?.Leg?.Site, Entity.Movement_class)); }
            set { SendPropertyChanging(); _Movement_class = value; Entity.Movement_class = value?.Entity; SendPropertyChanged(nameof(Movement_class)); }
        }

        /// <summary>
        /// The movement class the proportion is given for (as the lane movements dialog selects by).
        /// </summary>
        public Movement_class Movement_class_mode
        {
            get { return Movement_class; }
        }
    }
}
