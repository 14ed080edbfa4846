using System;
using AlroVex.SI.Data;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// A version 9 project file opened for conversion: the same stored records as SIProjectDB,
    /// read through the DataV9 classes.
    /// </summary>
    public class SIP9DB : IDisposable
    {
        private readonly SIProjectDB _db;
        private Project _currentProject;

        private SIP9DB(SIProjectDB db)
        {
            _db = db;
        }

        /// <summary>
        /// Opens the file and reads its records; whatever can be read is opened.
        /// </summary>
        public static SIP9DB OpenSIProjectDB(string filename)
        {
            return new SIP9DB(SIProjectDB.OpenSIProjectDB(filename, false));
        }

        /// <summary>
        /// The project of the file, or null when it holds none.
        /// </summary>
        public Project CurrentProject
        {
            get
            {
                if (_currentProject == null && _db.ProjectRecord != null)
                    _currentProject = new Project(_db.ProjectRecord) { SIProjectDB = this };
                return _currentProject;
            }
        }

        public void Dispose()
        {
            _db.Dispose();
        }
    }
}
