using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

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

        /// <summary>
        /// The full path of the SQLite file this context works on.
        /// </summary>
        public string DatabaseFileName { get; private set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            ProjectDBModel.Configure(modelBuilder);
        }

        public override void Dispose()
        {
            base.Dispose();
            _connection.Dispose();
        }
    }
}
