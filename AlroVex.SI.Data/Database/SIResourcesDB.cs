using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The resource database: a SQLite file holding the model defaults (the records of
    /// AlroVex.SI.Entities.ResourcesDB). A missing file is created empty.
    /// </summary>
    public partial class SIResourcesDB : DbContext
    {
        /// <summary>
        /// The stored form of dates: UTC, sortable, culture-independent.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly SqliteConnection _connection;
        private List<Model> _models;

        public SIResourcesDB(string filename)
            : base(new DbContextOptionsBuilder<SIResourcesDB>().UseSqlite(new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = filename, Pooling = false }.ToString())).Options)
        {
            DatabaseFileName = filename;
            _connection = (SqliteConnection)Database.GetDbConnection();
            _connection.Open();
            Database.EnsureCreated();
            foreach (var entityType in Model.GetEntityTypes())
                typeof(SIResourcesDB).GetMethod(nameof(LoadSet), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .MakeGenericMethod(entityType.ClrType).Invoke(this, null);
        }

        private void LoadSet<T>() where T : class
        {
            Set<T>().Load();
        }

        /// <summary>
        /// The full path of the SQLite file.
        /// </summary>
        public string DatabaseFileName { get; private set; }

        /// <summary>
        /// The models of the database, in their stored order.
        /// </summary>
        public IEnumerable<Model> Models
        {
            get
            {
                if (_models == null)
                {
                    _models = ChangeTracker.Entries<AlroVex.SI.Entities.ResourcesDB.Model>()
                        .Where(e => e.State != EntityState.Deleted && e.State != EntityState.Detached)
                        .Select(e => e.Entity)
                        .OrderBy(m => m.Position)
                        .Select(m => new Model(m))
                        .ToList();
                }
                return _models;
            }
        }

        /// <summary>
        /// Adds a model (with all its records) to the database.
        /// </summary>
        internal void AddModel(Model model)
        {
            Add(model.Entity);
            _models = null;
        }

        /// <summary>
        /// Undoes the unsaved changes: changed values go back to their saved ones, removed records
        /// come back and added records are dropped. The model list is kept: the models box, the
        /// model commands and new sites go on reading the same models.
        /// </summary>
        public void RejectChanges()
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

        /// <summary>
        /// Reads a stored date as a UTC time; an empty or unreadable text gives DateTime.MinValue.
        /// </summary>
        public static DateTime ParseStringToUtcDateTime(string value)
        {
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime result))
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
        }

        /// <summary>
        /// The stored text of a date: its UTC time in a sortable, culture-independent form.
        /// </summary>
        public static string ConvertDateTimeToString(DateTime value)
        {
            DateTime utc = value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
            return utc.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            ProjectDBModel.Configure(modelBuilder, ProjectDBModel.ResourcesNamespace);
        }

        public override void Dispose()
        {
            base.Dispose();
            _connection.Dispose();
        }
    }
}
