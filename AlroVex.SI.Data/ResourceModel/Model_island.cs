using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_island record of the resource database.
    /// </summary>
    public partial class Model_island : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_island>
    {
        public Model_island()
            : this(null)
        {
        }

        public Model_island(global::AlroVex.SI.Entities.ResourcesDB.Model_island entity)
            : base(entity)
        {
        }

        public int Colour
        {
            get { return Entity.Colour; }
            set { Set(Entity.Colour, value, v => Entity.Colour = v, nameof(Colour)); }
        }

        public int Fill_style
        {
            get { return Entity.Fill_style; }
            set { Set(Entity.Fill_style, value, v => Entity.Fill_style = v, nameof(Fill_style)); }
        }

        public bool Is_for_freeway
        {
            get { return Entity.Is_for_freeway; }
            set { Set(Entity.Is_for_freeway, value, v => Entity.Is_for_freeway = v, nameof(Is_for_freeway)); }
        }

        public bool Is_rou_splitter
        {
            get { return Entity.Is_rou_splitter; }
            set { Set(Entity.Is_rou_splitter, value, v => Entity.Is_rou_splitter = v, nameof(Is_rou_splitter)); }
        }

        public bool Is_short
        {
            get { return Entity.Is_short; }
            set { Set(Entity.Is_short, value, v => Entity.Is_short = v, nameof(Is_short)); }
        }

        public float Length
        {
            get { return Entity.Length; }
            set { Set(Entity.Length, value, v => Entity.Length = v, nameof(Length)); }
        }

        public bool Length_user
        {
            get { return Entity.Length_user; }
            set { Set(Entity.Length_user, value, v => Entity.Length_user = v, nameof(Length_user)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_island_id
        {
            get { return Entity.Model_island_id; }
            set { Set(Entity.Model_island_id, value, v => Entity.Model_island_id = v, nameof(Model_island_id)); }
        }

        public int Type
        {
            get { return Entity.Type; }
            set { Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        }

        public float Width
        {
            get { return Entity.Width; }
            set { Set(Entity.Width, value, v => Entity.Width = v, nameof(Width)); }
        }

        public float Width_back
        {
            get { return Entity.Width_back; }
            set { Set(Entity.Width_back, value, v => Entity.Width_back = v, nameof(Width_back)); }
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
                    previous.Entity.Model_islands.Remove(Entity);
                    _model = null;
                    previous.Model_islands.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_islands.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_islands.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
