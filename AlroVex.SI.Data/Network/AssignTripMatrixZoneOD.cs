using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common = AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneOD : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public AssignTripMatrixZoneOD()
            : this(null)
        {
        }

        public AssignTripMatrixZoneOD(Common.AssignTripMatrixZoneOD entity)
        {
            // A null entity gets an empty new record, so Entity is never null after construction.
            Entity = entity ?? new Common.AssignTripMatrixZoneOD();
        }

        /// <summary>
        /// The stored record: every stored property reads and writes through it.
        /// </summary>
        internal Common.AssignTripMatrixZoneOD Entity { get; set; }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
