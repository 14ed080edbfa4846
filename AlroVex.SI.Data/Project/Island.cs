using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// An island of a leg (strip, triangular or seagull), possibly connected to an island of the
    /// next leg (as the splitter islands of a roundabout are).
    /// </summary>
    public partial class Island : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Island>
    {
        public Island()
            : this((AlroVex.SI.Entities.ProjectDB.Island)null)
        {
        }

        public Island(AlroVex.SI.Entities.ProjectDB.Island entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new island with the model's island values.
        /// </summary>
        public Island(AlroVex.SI.Resources.Model_island model)
            : this()
        {
            AlroVex.SI.Resources.ObjectReflector.CopySIDataClassToClass(model, this, false);
        }

        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public int Island_no { get => Entity.Island_no; set => Set(Entity.Island_no, value, v => Entity.Island_no = v, nameof(Island_no)); }
        public bool Is_pedstage_separator { get => Entity.Is_pedstage_separator; set => Set(Entity.Is_pedstage_separator, value, v => Entity.Is_pedstage_separator = v, nameof(Is_pedstage_separator)); }
        public bool Is_rou_splitter { get => Entity.Is_rou_splitter; set => Set(Entity.Is_rou_splitter, value, v => Entity.Is_rou_splitter = v, nameof(Is_rou_splitter)); }
        public bool Is_short { get => Entity.Is_short; set => Set(Entity.Is_short, value, v => Entity.Is_short = v, nameof(Is_short)); }
        public float Width { get => Entity.Width; set => Set(Entity.Width, value, v => Entity.Width = v, nameof(Width)); }
        public float Width_back { get => Entity.Width_back; set => Set(Entity.Width_back, value, v => Entity.Width_back = v, nameof(Width_back)); }
        public float Length { get => Entity.Length; set => Set(Entity.Length, value, v => Entity.Length = v, nameof(Length)); }
        public int Fill_style { get => Entity.Fill_style; set => Set(Entity.Fill_style, value, v => Entity.Fill_style = v, nameof(Fill_style)); }

        internal Leg_item _Leg_item;

        public Leg_item Leg_item
        {
            get { return _Leg_item; }
        }

        public Leg Leg
        {
            get { return _Leg_item?.Leg; }
        }

        private Site Site
        {
            get { return Leg?.Site; }
        }

        private HashSet<IslandConnection> _IslandConnection1s;

        public HashSet<IslandConnection> IslandConnection1s
        {
            get { return LoadChildren(ref _IslandConnection1s, Entity.IslandConnection1s, e => new IslandConnection(e) { _Island1 = this }); }
        }

        /// <summary>
        /// The connections that end at this island: those of the other islands of the site that
        /// point here.
        /// </summary>
        public IEnumerable<IslandConnection> IslandConnection2s
        {
            get
            {
                if (Site == null)
                    return Enumerable.Empty<IslandConnection>();
                return Site.Legs.SelectMany(l => l.Islands).SelectMany(i => i.IslandConnection1s).Where(c => c.Island2 == this).ToList();
            }
        }

        internal void AddIslandConnection(IslandConnection connection)
        {
            connection._Island1 = this;
            AddChild(IslandConnection1s, Entity.IslandConnection1s, connection, connection.Entity);
        }

        internal void RemoveIslandConnection(IslandConnection connection)
        {
            RemoveChild(IslandConnection1s, Entity.IslandConnection1s, connection, connection.Entity);
        }

        /// <summary>
        /// Drops every connection from and to this island.
        /// </summary>
        internal void RemoveConnections()
        {
            foreach (IslandConnection connection in IslandConnection1s.ToList())
                RemoveIslandConnection(connection);
            foreach (IslandConnection connection in IslandConnection2s.ToList())
                connection.Island1?.RemoveIslandConnection(connection);
        }

        /// <summary>
        /// The island this one connects to.
        /// </summary>
        public Island ConnectedIsland
        {
            get { return IslandConnection1s.Select(c => c.Island2).FirstOrDefault(i => i != null) ?? IslandConnection2s.Select(c => c.Island1).FirstOrDefault(); }
        }

        /// <summary>
        /// The other legs of the site that have islands, which this island may be connected to.
        /// </summary>
        public IEnumerable<Leg> PossibleLegs_ForConnection
        {
            get { return Site == null ? Enumerable.Empty<Leg>() : Site.SortedExistingLegs.Where(l => l != Leg && l.Islands.Any()).ToList(); }
        }

        /// <summary>
        /// The connected island as "N2" (leg short name and island number), or empty.
        /// </summary>
        public string ConnectedIsland_ShortName_ForDisplay_Str
        {
            get
            {
                Island other = ConnectedIsland;
                return other == null || other.Leg == null ? string.Empty : other.Leg.OrientationShortName + (other.Island_no + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public void NotifyConnectedIslandChanged()
        {
            SendPropertyChanged(nameof(ConnectedIsland));
            SendPropertyChanged(nameof(ConnectedIsland_ShortName_ForDisplay_Str));
        }
        public bool Is_for_freeway { get => Entity.Is_for_freeway; set => Set(Entity.Is_for_freeway, value, v => Entity.Is_for_freeway = v, nameof(Is_for_freeway)); }
    }
}
