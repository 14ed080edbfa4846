/*
 * Provides Option's change notification and two tri-state "all visible" switches over the
 * detailed-table and movement-display settings held by UserSettingsManager. Add and remove update
 * the two events' handler lists without locks, and the Send helpers invoke those lists. Each
 * switch's getter derives its value from the items' Visible flags. Its setter writes every item,
 * then raises one change for the switch and notifies UserSettingsManager. The Notify methods
 * re-raise a switch's change without touching any item.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace AlroVex.SI.UI.UserSettings
{
	public partial class Option : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private PropertyChangingEventHandler changingHandlers;

		private PropertyChangedEventHandler changedHandlers;

		protected virtual void SendPropertyChanging()
		{
			if (this.changingHandlers != null)
			{
				this.changingHandlers(this, Option.emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (this.changedHandlers != null)
			{
				this.changedHandlers(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				// Combines with a snapshot and publishes only if the field still holds that
				// snapshot. If another thread changed it meanwhile, CompareExchange returns the
				// newer list and the loop retries, so a concurrent add is not lost.
				PropertyChangingEventHandler current = this.changingHandlers;
				PropertyChangingEventHandler previous;
				do
				{
					previous = current;
					PropertyChangingEventHandler combined = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref this.changingHandlers, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				// Same retry loop as add, but removing. Removing a handler that isn't attached
				// leaves the list unchanged.
				PropertyChangingEventHandler current = this.changingHandlers;
				PropertyChangingEventHandler previous;
				do
				{
					previous = current;
					PropertyChangingEventHandler reduced = (PropertyChangingEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref this.changingHandlers, reduced, previous);
				}
				while (current != previous);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler current = this.changedHandlers;
				PropertyChangedEventHandler previous;
				do
				{
					previous = current;
					PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref this.changedHandlers, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				PropertyChangedEventHandler current = this.changedHandlers;
				PropertyChangedEventHandler previous;
				do
				{
					previous = current;
					PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref this.changedHandlers, reduced, previous);
				}
				while (current != previous);
			}
		}

		private void Initialize()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// Runs through the OnDeserializing attribute, before the serializer fills the
			// DataMember members.
			this.Initialize();
		}

		public bool? AllDetailedTableVisible
		{
			get
			{
				// True when every table is visible, null when visible and hidden tables are mixed,
				// and false when none is visible, including an empty collection.
				if (UserSettingsManager.Options_DetailedTables.Any((Options_DetailedTable t) => t.Visible))
				{
					if (!UserSettingsManager.Options_DetailedTables.Any((Options_DetailedTable t) => !t.Visible))
					{
						return new bool?(true);
					}
					return null;
				}
				else
				{
					return new bool?(false);
				}
			}
			set
			{
				// A null value is ignored. With an empty collection the getter gives false, so
				// setting true passes this check, changes no table and still raises both
				// notifications.
				if (value != null && this.AllDetailedTableVisible != value)
				{
					using (var t = UserSettingsManager.Options_DetailedTables.GetEnumerator())
					{
						while (t.MoveNext())
						{
							var table = t.Current;
							try
							{
								// The flag is reset in finally, so it returns to false even if
								// setting Visible throws. The switch's own notifications follow
								// once, after the loop.
								table.DisableNotifyVisibleChanged = true;
								table.Visible = value.Value;
							}
							finally
							{
								table.DisableNotifyVisibleChanged = false;
							}
						}
					}
					this.SendPropertyChanged("AllDetailedTableVisible");
					UserSettingsManager.NotifyDetailedTableOptionsChanged();
				}
			}
		}

		public void NotifyAllDetailedTableVisibleChanged()
		{
			this.SendPropertyChanged("AllDetailedTableVisible");
		}

		public bool? AllMovementDisplayVisible
		{
			get
			{
				// Only displays whose ResMovDisplay.Resource_name is non-null count. The setter
				// uses the same filter, so displays without a name are neither counted nor
				// changed.
				if (UserSettingsManager.Options_MovementDisplays.Where((Options_MovementDisplay d) => d.ResMovDisplay.Resource_name != null).Any((Options_MovementDisplay t) => t.Visible))
				{
					if (!UserSettingsManager.Options_MovementDisplays.Where((Options_MovementDisplay d) => d.ResMovDisplay.Resource_name != null).Any((Options_MovementDisplay t) => !t.Visible))
					{
						return new bool?(true);
					}
					return null;
				}
				else
				{
					return new bool?(false);
				}
			}
			set
			{
				if (value != null && this.AllMovementDisplayVisible != value)
				{
					using (var md = UserSettingsManager.Options_MovementDisplays.Where((Options_MovementDisplay d) => d.ResMovDisplay.Resource_name != null).GetEnumerator())
					{
						while (md.MoveNext())
						{
							var display = md.Current;
							try
							{
								display.DisableNotifyVisibleChanged = true;
								display.Visible = value.Value;
							}
							finally
							{
								display.DisableNotifyVisibleChanged = false;
							}
						}
					}
					this.SendPropertyChanged("AllMovementDisplayVisible");
					UserSettingsManager.NotifyOptionsMovementDisplaysChanged();
				}
			}
		}

		public void NotifyAllMovementDisplayVisibleChanged()
		{
			this.SendPropertyChanged("AllMovementDisplayVisible");
		}

		[DataMember]
		public bool Force_Software_Rendering
		{
			get
			{
				return this._Force_Software_Rendering;
			}
			set
			{
				// Assigning the current value raises neither event. Otherwise Changing fires
				// before the store and Changed after it.
				if (this._Force_Software_Rendering != value)
				{
					this.SendPropertyChanging();
					this._Force_Software_Rendering = value;
					this.SendPropertyChanged("Force_Software_Rendering");
				}
			}
		}
	}
}
