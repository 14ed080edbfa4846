/*
 * Holds one user's settings for an approach display: its id, position, visibility and four
 * selection flags, serialised as a data contract. Every setter compares first and only on a real
 * change raises PropertyChanging, stores the value and raises PropertyChanged; Visible then also
 * notifies UserSettingsManager. The two events keep their handlers in private fields that are
 * updated through a lock-free compare-and-swap loop. Name and Name_Movement read from
 * ResMovDisplay, which looks up the matching movement display resource by ApproachDisplay_id and
 * caches it once found.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract()]
    public class Options_ApproachDisplay : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every PropertyChanging raise, so listeners of that event get an empty property
        /// name and cannot tell which property is about to change.
        /// </summary>
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _ApproachDisplay_id;
        private int _Position;
        private bool _Visible;
        private bool _IsSelected_Site;
        private bool _IsSelected_Network;
        private bool _IsSelected_Route;
        private bool _IsSelected_Assign;
        private PropertyChangingEventHandler? _PropertyChanging;
        private PropertyChangedEventHandler? _PropertyChanged;
        /// <summary>
        /// Not a data member, so it is never serialised; it is filled lazily by ResMovDisplay and
        /// keeps the first match found.
        /// </summary>
        private Res_movementdisplay? _resMovDisplay;

        public Options_ApproachDisplay()
        {
            // Initialize is also called from OnDeserializing, because the data contract serializer
            // does not run this constructor on objects it creates.
            Initialize();
        }

        private void OnVisibleChanged()
        {
            UserSettingsManager.NotifyOptionsApproachDisplaysChanged();
        }

        [DataMember()]
        public int ApproachDisplay_id
        {
            get { return this._ApproachDisplay_id; }
            set
            {
                // Setting the same value again raises no events; the same guard is used by every
                // setter below.
                if (_ApproachDisplay_id != value)
                {
                    SendPropertyChanging();
                    _ApproachDisplay_id = value;
                    SendPropertyChanged("ApproachDisplay_id");
                }
            }
        }

        [DataMember()]
        public int Position
        {
            get { return this._Position; }
            set
            {
                if (_Position != value)
                {
                    SendPropertyChanging();
                    _Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        [DataMember()]
        public bool Visible
        {
            get { return this._Visible; }
            set
            {
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    // Runs only after the new value is stored and PropertyChanged has been raised,
                    // so whatever UserSettingsManager does already sees the new visibility.
                    OnVisibleChanged();
                }
            }
        }

        [DataMember()]
        public bool IsSelected_Site
        {
            get { return this._IsSelected_Site; }
            set
            {
                if (_IsSelected_Site != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Site = value;
                    SendPropertyChanged("IsSelected_Site");
                }
            }
        }

        [DataMember()]
        public bool IsSelected_Network
        {
            get { return this._IsSelected_Network; }
            set
            {
                if (_IsSelected_Network != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Network = value;
                    SendPropertyChanged("IsSelected_Network");
                }
            }
        }

        [DataMember()]
        public bool IsSelected_Route
        {
            get { return this._IsSelected_Route; }
            set
            {
                if (_IsSelected_Route != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Route = value;
                    SendPropertyChanged("IsSelected_Route");
                }
            }
        }

        [DataMember()]
        public bool IsSelected_Assign
        {
            get { return this._IsSelected_Assign; }
            set
            {
                if (_IsSelected_Assign != value)
                {
                    SendPropertyChanging();
                    _IsSelected_Assign = value;
                    SendPropertyChanged("IsSelected_Assign");
                }
            }
        }

        /// <inheritdoc/>
        public event PropertyChangingEventHandler? PropertyChanging
        {
            // Delegates are immutable, so each add builds a new combined delegate and
            // CompareExchange stores it only if the field still holds the delegate it was built
            // from; if another thread swapped the field in between, the returned value differs,
            // becomes the new comparand and the loop retries.
            add
            {
                PropertyChangingEventHandler? handler = this._PropertyChanging;

                PropertyChangingEventHandler? comparand;

                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref this._PropertyChanging, (PropertyChangingEventHandler?)Delegate.Combine(comparand, value), comparand);
                }

                while (handler != comparand);
            }

            // Same retry loop as add, but with Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                PropertyChangingEventHandler? handler = this._PropertyChanging;

                PropertyChangingEventHandler? comparand;

                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref this._PropertyChanging, (PropertyChangingEventHandler?)Delegate.Remove(comparand, value), comparand);
                }

                while (handler != comparand);
            }
        }

        /// <inheritdoc/>
        public event PropertyChangedEventHandler? PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? handler = this._PropertyChanged;

                PropertyChangedEventHandler? comparand;

                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref this._PropertyChanged, (PropertyChangedEventHandler?)Delegate.Combine(comparand, value), comparand);
                }

                while (handler != comparand);
            }

            remove
            {
                PropertyChangedEventHandler? handler = this._PropertyChanged;

                PropertyChangedEventHandler? comparand;

                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref this._PropertyChanged, (PropertyChangedEventHandler?)Delegate.Remove(comparand, value), comparand);
                }

                while (handler != comparand);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // With no subscriber nothing is raised and nothing is allocated.
            if (this._PropertyChanging is not null)
            {
                this._PropertyChanging(this, Options_ApproachDisplay.emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (this._PropertyChanged is not null)
            {
                // Unlike the changing event, a new argument object carrying the property name is
                // created on every raise.
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Initializes the object before the deserialisation starts
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // Runs before any data member is set from the stream, so anything Initialize prepares
            // is in place before the values arrive.
            Initialize();
        }

        public Res_movementdisplay? ResMovDisplay
        {
            get
            {
                if (_resMovDisplay is null)
                {
                    // FirstOrDefault yields null when no resource has this id; since null is not
                    // cached, every later access searches the list again until a match appears.
                    // For example, with ApproachDisplay_id 5 and resources with ids 3 and 5, the
                    // one with id 5 is stored and returned from then on.
                    _resMovDisplay = SIResourceManager.ResMovementDisplays.FirstOrDefault(d => d.Movementdisplay_id == ApproachDisplay_id);
                }

                return _resMovDisplay;
            }
        }

        /// <summary>
        /// Name for this approach
        /// </summary>
        public string? Name
        {
            get
            {
                // When no resource matches ApproachDisplay_id, both Name and Name_Movement return
                // null rather than throwing.
                if (ResMovDisplay is not null)
                {
                    return ResMovDisplay.Name_Approach;
                }

                return null;
            }
        }

        /// <summary>
        /// Name for this movement
        /// </summary>
        public string? Name_Movement
        {
            get
            {
                if (ResMovDisplay is not null)
                {
                    return ResMovDisplay.Name;
                }

                return null;
            }
        }
    }
}
