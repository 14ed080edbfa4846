/*
 * A serializable settings row that stores a report ID, a position and a selected flag, and raises
 * change notifications when any of them changes. Each setter compares the new value with the
 * stored one, raises PropertyChanging, stores the value, then raises PropertyChanged with the
 * property's name. Subscribers are added and removed through lock-free compare-and-swap loops.
 * Initialize is called by the constructor and again just before deserialization, so both ways of
 * creating an instance go through it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;
namespace AlroVex.SI.UI.UserSettings
{
	[DataContract]
	public class Options_AssignODPresetReports : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, so no PropertyChanging notification
		/// says which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs;

		private int _ReportID;

		private int _Position;

		private bool _IsSelected;

		private PropertyChangingEventHandler propertyChangingHandler;

		private PropertyChangedEventHandler propertyChangedHandler;

		[DataMember]
		public int ReportID
		{
			get
			{
				return _ReportID;
			}
			set
			{
				// Assigning the value already stored raises neither event. For example, setting
				// ReportID from 5 to 5 does nothing.
				if (_ReportID != value)
				{
					// PropertyChanging fires before the field is written, so listeners still read
					// the old value.
					SendPropertyChanging();
					_ReportID = value;
					SendPropertyChanged("ReportID");
				}
			}
		}

		[DataMember]
		public int Position
		{
			get
			{
				return _Position;
			}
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

		[DataMember]
		public bool IsSelected
		{
			get
			{
				return _IsSelected;
			}
			set
			{
				if (_IsSelected != value)
				{
					SendPropertyChanging();
					_IsSelected = value;
					SendPropertyChanged("IsSelected");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				// The current list is read as a snapshot and the new handler is combined with it.
				// The field is replaced only if it still holds that snapshot. If another thread
				// changed it in the meantime, CompareExchange returns the newer list and the loop
				// retries with it, so no concurrent add or remove is lost.
				PropertyChangingEventHandler propertyChangingEventHandler2 = propertyChangingHandler;
				PropertyChangingEventHandler propertyChangingEventHandler;
				do
				{
					propertyChangingEventHandler = propertyChangingEventHandler2;
					PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Combine(propertyChangingEventHandler, value);
					propertyChangingEventHandler2 = Interlocked.CompareExchange(ref propertyChangingHandler, value2, propertyChangingEventHandler);
				}
				while (propertyChangingEventHandler2 != propertyChangingEventHandler);
			}
			remove
			{
				PropertyChangingEventHandler propertyChangingEventHandler2 = propertyChangingHandler;
				PropertyChangingEventHandler propertyChangingEventHandler;
				do
				{
					propertyChangingEventHandler = propertyChangingEventHandler2;
					PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Remove(propertyChangingEventHandler, value);
					propertyChangingEventHandler2 = Interlocked.CompareExchange(ref propertyChangingHandler, value2, propertyChangingEventHandler);
				}
				while (propertyChangingEventHandler2 != propertyChangingEventHandler);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedHandler;
				PropertyChangedEventHandler propertyChangedEventHandler;
				do
				{
					propertyChangedEventHandler = propertyChangedEventHandler2;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value);
					propertyChangedEventHandler2 = Interlocked.CompareExchange(ref propertyChangedHandler, value2, propertyChangedEventHandler);
				}
				while (propertyChangedEventHandler2 != propertyChangedEventHandler);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedHandler;
				PropertyChangedEventHandler propertyChangedEventHandler;
				do
				{
					propertyChangedEventHandler = propertyChangedEventHandler2;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value);
					propertyChangedEventHandler2 = Interlocked.CompareExchange(ref propertyChangedHandler, value2, propertyChangedEventHandler);
				}
				while (propertyChangedEventHandler2 != propertyChangedEventHandler);
			}
		}

		static Options_AssignODPresetReports()
		{
			emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		}

		public Options_AssignODPresetReports()
		{
			Initialize();
		}

		protected virtual void SendPropertyChanging()
		{
			// Reading the field once makes the null check and the call use the same delegate, and
			// nothing is called when there are no subscribers.
			propertyChangingHandler?.Invoke(this, emptyChangingEventArgs);
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			// Unlike the changing event, each notification gets a new args object that carries the
			// property's name.
			propertyChangedHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void Initialize()
		{
		}

		/// <summary>
		/// DataContractSerializer does not run constructors, so this hook calls Initialize before
		/// the data members are filled in.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
