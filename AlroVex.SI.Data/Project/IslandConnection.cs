using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A connection between two islands of neighbouring legs.
    /// </summary>
    public partial class IslandConnection : EntityWrapper<AlroVex.SI.Entities.ProjectDB.IslandConnection>
    {
        public IslandConnection()
            : this(null)
        {
        }

        public IslandConnection(AlroVex.SI.Entities.ProjectDB.IslandConnection entity)
            : base(entity)
        {
        }

        internal Island _Island1;

        /// <summary>
        /// The island the connection starts from; setting it moves the connection to that island.
        /// </summary>
        public Island Island1
        {
            get { return _Island1; }
            set
            {
                if (_Island1 == value)
                    return;
                SendPropertyChanging();
                _Island1?.RemoveIslandConnection(this);
                value?.AddIslandConnection(this);
                SendPropertyChanged(nameof(Island1));
            }
        }

        private Island _Island2;

        public Island Island2
        {
            get
            {
                if (_Island2 == null && Entity.Island2 != null)
                    _Island2 = _Island1?.Leg?.Site?.Legs.SelectMany(l => l.Islands).FirstOrDefault(i => i.Entity == Entity.Island2);
                return _Island2;
            }
            set
            {
                SendPropertyChanging();
                _Island2 = value;
                Entity.Island2 = value?.Entity;
                SendPropertyChanged(nameof(Island2));
            }
        }
    }
}
