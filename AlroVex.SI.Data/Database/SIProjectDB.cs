using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The database of one project: the project file (.sip) is a SQLite file holding the stored
    /// records of AlroVex.SI.Entities.ProjectDB, one table each. The program works on a copy of the
    /// project file; Save writes the copy back.
    /// </summary>
    public partial class SIProjectDB : DbContext
    {
        private readonly SqliteConnection _connection;
        private Project _currentProject;

        /// <summary>
        /// Opens (or creates) the SQLite file; the records are not read yet.
        /// </summary>
        public SIProjectDB(string filename)
            : base(new DbContextOptionsBuilder<SIProjectDB>().UseSqlite(CreateConnection(filename)).Options)
        {
            DatabaseFileName = filename;
            _connection = (SqliteConnection)Database.GetDbConnection();
        }

        private static SqliteConnection CreateConnection(string filename)
        {
            // Pooling would keep the file open after Dispose, and the program copies and deletes the
            // working file as soon as it closes the project.
            return new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = filename, Pooling = false }.ToString());
        }

        #region Open, create, backup

        /// <summary>
        /// Opens a project file and reads its records. A file that fails the integrity check is
        /// closed and refused when forceCloseIfCorrupted is set; otherwise whatever can be read is
        /// opened. A file without the project tables is refused with SIIncompatibleException.
        /// </summary>
        public static SIProjectDB OpenSIProjectDB(string filename, bool forceCloseIfCorrupted = true)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException(null, filename);

            SIProjectDB db = new SIProjectDB(filename);
            try
            {
                db._connection.Open();
                // A new (empty) file gets the schema; an existing one must already hold it.
                if (new FileInfo(filename).Length == 0)
                    db.Database.EnsureCreated();
                else
                    db.CheckSchema();

                if (forceCloseIfCorrupted)
                {
                    string check = db.ExecuteScalar("PRAGMA quick_check") as string;
                    if (!string.Equals(check, "ok", StringComparison.OrdinalIgnoreCase))
                        throw new InvalidDataException(string.Format("The project file \"{0}\" is damaged: {1}", filename, check));
                }

                db.LoadAll();
                return db;
            }
            catch
            {
                db.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Creates an empty project database in the file (replacing its content) and opens it.
        /// </summary>
        public static SIProjectDB CreateAndOpenSIProjectDB(string filename)
        {
            if (File.Exists(filename))
                File.Delete(filename);

            SIProjectDB db = new SIProjectDB(filename);
            try
            {
                db._connection.Open();
                db.Database.EnsureCreated();
                return db;
            }
            catch
            {
                db.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Writes a copy of the database's saved state to filename; false when the copy fails.
        /// </summary>
        public static bool BackupSIProjectDB(string filename, SIProjectDB db)
        {
            try
            {
                db.WriteTo(filename);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The full path of the SQLite file this context works on.
        /// </summary>
        public string DatabaseFileName { get; private set; }

        /// <summary>
        /// The project of this file, or null before CreateSIProject.
        /// </summary>
        public Project CurrentProject
        {
            get
            {
                if (_currentProject == null)
                {
                    var record = ProjectRecord;
                    if (record != null)
                    {
                        _currentProject = new Project(record) { SIProjectDB = this };
                        // The sites' flags follow the stored output of their networks (the latest
                        // last), as the network run set them: 3 under an analysis, else 0.
                        foreach (Network network in _currentProject.AllNetworks.Where(n => n.HasNetworkOutput).OrderBy(n => n.NetworkOutput.GeneratedTime_string, StringComparer.Ordinal))
                            foreach (NetworkSite networkSite in network.NetworkSites.Where(ns => ns.Site != null))
                                networkSite.Site.Analysis_method_flag = network.NetworkOutput.Analysis_method != 0 ? 3 : 0;
                    }
                }
                return _currentProject;
            }
        }

        /// <summary>
        /// True when the working file holds changes that are not yet written to the project file.
        /// SaveChanges sets it; the program clears it when it writes the project file.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// The web licences checked out while this project was open.
        /// </summary>
        public IQueryable<AlroVex.SI.Entities.ProjectDB.WebLicenseInfo> WebLicenseInfoInfo
        {
            get { return Set<AlroVex.SI.Entities.ProjectDB.WebLicenseInfo>(); }
        }

        #endregion

        #region Save

        public override int SaveChanges()
        {
            ChangeTracker.DetectChanges();
            bool hasChanges = ChangeTracker.HasChanges();
            int count = base.SaveChanges();
            if (hasChanges)
                IsModified = true;
            return count;
        }

        /// <summary>
        /// Saves the changes into the working file and, with a filename, writes the database to it.
        /// </summary>
        public void Save(string filename)
        {
            SaveChanges();
            if (!string.IsNullOrEmpty(filename) && !string.Equals(Path.GetFullPath(filename), Path.GetFullPath(DatabaseFileName), StringComparison.OrdinalIgnoreCase))
                WriteTo(filename);
        }

        /// <summary>
        /// Save, with the outcome as a result instead of an exception.
        /// </summary>
        public SaveResult TrySave(string filename)
        {
            try
            {
                Save(filename);
                return new SaveResult(SaveStatus.Success, null);
            }
            catch (UnauthorizedAccessException ex)
            {
                return new SaveResult(SaveStatus.ReadOnlyError, ex.Message);
            }
            catch (Exception ex)
            {
                return new SaveResult(SaveStatus.Error, ex.Message);
            }
        }

        /// <summary>
        /// Writes the saved state of the database to filename through SQLite's backup, so the copy
        /// is whole even while the working file is open.
        /// </summary>
        private void WriteTo(string filename)
        {
            if (File.Exists(filename) && (File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                throw new UnauthorizedAccessException(string.Format("The file \"{0}\" is read-only.", filename));

            bool wasClosed = _connection.State != System.Data.ConnectionState.Open;
            if (wasClosed)
                _connection.Open();
            try
            {
                using (var target = CreateConnection(filename))
                {
                    target.Open();
                    _connection.BackupDatabase(target);
                }
            }
            finally
            {
                if (wasClosed)
                    _connection.Close();
            }
        }

        #endregion

        #region Edit sessions

        /// <summary>
        /// Starts an edit session: the changes made from here on are either saved (EndEdit after
        /// SaveChanges) or undone by CancelEdit.
        /// </summary>
        public void BeginEdit()
        {
            ChangeTracker.DetectChanges();
        }

        /// <summary>
        /// Ends the edit session; its changes are kept.
        /// </summary>
        public void EndEdit()
        {
        }

        /// <summary>
        /// Undoes the unsaved changes of the records: changed values go back to their saved ones,
        /// removed records come back and added records are dropped.
        /// </summary>
        public void CancelEdit()
        {
            ChangeTracker.DetectChanges();
            foreach (EntityEntry entry in ChangeTracker.Entries().ToList())
            {
                switch (entry.State)
                {
                    case EntityState.Modified:
                        entry.CurrentValues.SetValues(entry.OriginalValues);
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Deleted:
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Added:
                        entry.State = EntityState.Detached;
                        break;
                }
            }
        }

        #endregion

        #region Checks

        /// <summary>
        /// True for the movement classes of the current version: the classes the models of the
        /// resource database define.
        /// </summary>
        public static bool IsCurrentVersionMC(int mcClass)
        {
            return AlroVex.SI.Resources.SIResourceManager.Models.Any(m => m.Model_movement_classes.Any(c => c.MC_class == mcClass));
        }

        /// <summary>
        /// Checks that every movement of a site (checkSites) carries one class record for each
        /// movement class of its site, and that every route of a network (checkNetworks) carries one
        /// for each class of its network. Each fault is written to messages; false when any is
        /// found.
        /// </summary>
        public bool CheckNewMCAndPedData(bool checkSites, bool checkNetworks, StringBuilder messages)
        {
            bool ok = true;
            var project = ProjectRecord;
            if (project == null)
                return true;

            if (checkSites)
            {
                foreach (var site in project.Sites)
                {
                    var classes = new HashSet<int>(site.Movement_classes.Select(mc => mc.MC_class));
                    foreach (var mov in site.Movement_vehicle_ods)
                    {
                        var movClasses = mov.Movement_vehicle_od_mcs.Select(m => m.Movement_class?.MC_class ?? -1).ToList();
                        if (movClasses.Count != classes.Count || !classes.SetEquals(movClasses))
                        {
                            ok = false;
                            messages?.AppendLine(string.Format("Site \"{0}\": movement {1} has {2} movement class records for {3} movement classes.", site.Name, mov.Movement_vehicle_od_id, movClasses.Count, classes.Count));
                        }
                    }
                }
            }

            if (checkNetworks)
            {
                foreach (var network in project.Networks)
                {
                    var classes = new HashSet<int>(network.Network_mcs.Select(mc => mc.MC_class));
                    foreach (var route in network.Routes)
                    {
                        var routeClasses = route.Route_mcs.Select(m => m.MC_class).ToList();
                        if (routeClasses.Count != classes.Count || !classes.SetEquals(routeClasses))
                        {
                            ok = false;
                            messages?.AppendLine(string.Format("Network \"{0}\": route \"{1}\" has {2} movement class records for {3} movement classes.", network.Name, route.Name, routeClasses.Count, classes.Count));
                        }
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// A warning when the project was last saved by a newer version of the program than this
        /// one; null otherwise.
        /// </summary>
        public string CheckCompatibilityWarning()
        {
            Version program = ProgramVersion;
            var project = ProjectRecord;
            if (program == null || project == null)
                return null;

            if (Version.TryParse(project.Modified_version, out Version modified) && modified > program)
                return string.Format("This project was saved by version {0} of the program, newer than this version {1}. Data of the newer version may not be shown, and saving the project here may lose it.", modified, program);

            return null;
        }

        /// <summary>
        /// The stored record of the project of this file.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Project ProjectRecord
        {
            get
            {
                return ChangeTracker.Entries<AlroVex.SI.Entities.ProjectDB.Project>()
                    .Where(e => e.State != EntityState.Deleted && e.State != EntityState.Detached)
                    .Select(e => e.Entity)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// The version of the running program.
        /// </summary>
        internal static Version ProgramVersion
        {
            get { return Assembly.GetEntryAssembly()?.GetName().Version; }
        }

        /// <summary>
        /// Refuses a file that lacks the tables of this version's project records, and a project
        /// that needs a newer program.
        /// </summary>
        private void CheckSchema()
        {
            var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT name FROM sqlite_master WHERE type = $type";
                command.Parameters.AddWithValue("$type", "table");
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        tables.Add(reader.GetString(0));
                }
            }

            var missing = Model.GetEntityTypes().Select(t => t.GetTableName()).Where(t => !tables.Contains(t)).ToList();
            if (missing.Count > 0)
                throw new SIIncompatibleException(string.Format("The file \"{0}\" is not a project file of this version: it lacks {1}.", DatabaseFileName, string.Join(", ", missing.Take(5))));
        }

        private object ExecuteScalar(string sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Reads every record of the file; the relations are joined up as the records arrive, so
        /// the data model finds each record's children in its collections.
        /// </summary>
        private void LoadAll()
        {
            MethodInfo load = typeof(SIProjectDB).GetMethod(nameof(LoadSet), BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var entityType in Model.GetEntityTypes())
                load.MakeGenericMethod(entityType.ClrType).Invoke(this, null);

            Version program = ProgramVersion;
            var project = ProjectRecord;
            if (program != null && project != null && Version.TryParse(project.Min_version_required, out Version required) && required > program)
                throw new SIIncompatibleException(string.Format("The project file \"{0}\" needs version {1} of the program or later.", DatabaseFileName, required));
        }

        private void LoadSet<T>() where T : class
        {
            Set<T>().Load();
        }

        #endregion

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            ProjectDBModel.Configure(modelBuilder, ProjectDBModel.ProjectNamespace);
        }

        public override void Dispose()
        {
            base.Dispose();
            _connection.Dispose();
        }
    }
}
