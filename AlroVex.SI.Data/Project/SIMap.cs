namespace AlroVex.SI.Data
{
    /// <summary>
    /// The map a project shows: the map file and the view (zoom and centre) it was left at.
    /// </summary>
    public partial class SIMap : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SIMap>
    {
        public SIMap()
            : this(null)
        {
        }

        public SIMap(AlroVex.SI.Entities.ProjectDB.SIMap entity)
            : base(entity)
        {
        }

        public string Map_file_path { get => Entity.Map_file_path; set => Set(Entity.Map_file_path, value, v => Entity.Map_file_path = v, nameof(Map_file_path)); }

        /// <summary>
        /// The map file's full path: a path stored relative to the project's file is taken from
        /// that file's folder, whatever the working folder.
        /// </summary>
        public string Map_file_full_path
        {
            get
            {
                string projectFile = Project?.OriginalProjectFileFullPath;
                if (string.IsNullOrWhiteSpace(Map_file_path) || string.IsNullOrWhiteSpace(projectFile) || System.IO.Path.IsPathFullyQualified(Map_file_path))
                    return Map_file_path;
                return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projectFile), Map_file_path));
            }
        }
        /// <summary>
        /// The project of the map; setting it puts the map among the project's maps.
        /// </summary>
        public Project Project
        {
            get { return _Project; }
            set
            {
                _Project = value;
                if (value != null && !value.SIMaps.Contains(this))
                {
                    value.Entity.SIMaps.Add(Entity);
                    value.SIMaps.Add(this);
                }
            }
        }

        internal Project _Project;

        public double Zoom_level { get => Entity.Zoom_level; set => Set(Entity.Zoom_level, value, v => Entity.Zoom_level = v, nameof(Zoom_level)); }

        private MapCoordinate _Pan_centre_point;

        public MapCoordinate Pan_centre_point
        {
            get
            {
                if (_Pan_centre_point == null && Entity.Pan_centre_point != null)
                    _Pan_centre_point = new MapCoordinate(Entity.Pan_centre_point);
                return _Pan_centre_point;
            }
            set
            {
                SendPropertyChanging();
                _Pan_centre_point = value;
                Entity.Pan_centre_point = value?.Entity;
                SendPropertyChanged(nameof(Pan_centre_point));
            }
        }
    }
}
