using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Common part of the project-and-site classes: each wraps one stored record, reads and writes
    /// it through its properties and raises PropertyChanging/PropertyChanged around each change.
    /// </summary>
    public abstract class EntityWrapper<TEntity> : INotifyPropertyChanging, INotifyPropertyChanged
        where TEntity : class, new()
    {
        /// <summary>
        /// Shared by every notice, so PropertyChanging never says which property is about to change.
        /// </summary>
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        protected EntityWrapper(TEntity entity)
        {
            // A null record gets an empty new one, so Entity is never null after construction.
            Entity = entity ?? new TEntity();
        }

        /// <summary>
        /// The stored record: every stored property reads and writes through it.
        /// </summary>
        internal TEntity Entity { get; set; }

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

        /// <summary>
        /// The wrappers of a child collection of the record, made on first read; later reads return
        /// the same set, which Add/Remove methods keep in step with the record.
        /// </summary>
        protected static HashSet<TChild> LoadChildren<TChildEntity, TChild>(ref HashSet<TChild> set, ICollection<TChildEntity> entities, Func<TChildEntity, TChild> wrap)
        {
            if (set == null)
                set = new HashSet<TChild>(entities.ToList().Select(wrap));
            return set;
        }

        /// <summary>
        /// Puts a child into the wrapper set and its record into the record's collection.
        /// </summary>
        protected static void AddChild<TChildEntity, TChild>(HashSet<TChild> set, ICollection<TChildEntity> entities, TChild child, TChildEntity childEntity)
        {
            if (!entities.Contains(childEntity))
                entities.Add(childEntity);
            set.Add(child);
        }

        /// <summary>
        /// Takes a child out of the wrapper set and its record out of the record's collection, so
        /// the record is deleted when the changes are saved.
        /// </summary>
        protected static void RemoveChild<TChildEntity, TChild>(HashSet<TChild> set, ICollection<TChildEntity> entities, TChild child, TChildEntity childEntity)
        {
            set.Remove(child);
            entities.Remove(childEntity);
        }

        /// <summary>
        /// Writes a stored value when it differs from the current one, with the change notices
        /// around the write.
        /// </summary>
        protected void Set<T>(T current, T value, Action<T> write, string propertyName)
        {
            if (Equals(current, value)) return;
            SendPropertyChanging();
            write(value);
            SendPropertyChanged(propertyName);
        }
    }
}
