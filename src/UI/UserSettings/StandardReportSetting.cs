/*
 * Holds one standard report's user settings as a data-contract object that can be serialized and
 * that raises change notifications. Each setter compares the new value with the stored one and,
 * only if they differ, raises PropertyChanging, stores the value, then raises PropertyChanged with
 * the property name. The fragment settings set is created by the constructor and again before
 * deserialization, so it is never null after either path. The fragment helpers read from that same
 * set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
	[DataContract]
	public class StandardReportSetting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance set in the static constructor, so PropertyChanging events don't say
		/// which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs;

		private int _ReportID;

		private int _Position;

		private bool _Editable;

		private bool _HasBreakLineBefore;

		private bool _CCGCompatible;

		private string _Comment;

		/// <summary>
		/// Has no setter; callers change the contents of the set, not the set itself.
		/// </summary>
		private HashSet<StandardReportFragmentSetting> _StandardReportFragmentSettings;

		private bool? _Visible;

		[DataMember]
		public int ReportID
		{
			get
			{
				return _ReportID;
			}
			set
			{
				if (_ReportID != value)
				{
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
		public bool Editable
		{
			get
			{
				return _Editable;
			}
			set
			{
				if (_Editable != value)
				{
					SendPropertyChanging();
					_Editable = value;
					SendPropertyChanged("Editable");
				}
			}
		}

		[DataMember]
		public bool HasBreakLineBefore
		{
			get
			{
				return _HasBreakLineBefore;
			}
			set
			{
				if (_HasBreakLineBefore == value)
				{
					return;
				}
				SendPropertyChanging();
				_HasBreakLineBefore = value;
				SendPropertyChanged("HasBreakLineBefore");
			}
		}

		[DataMember]
		public bool CCGCompatible
		{
			get
			{
				return _CCGCompatible;
			}
			set
			{
				if (_CCGCompatible == value)
				{
					return;
				}
				SendPropertyChanging();
				_CCGCompatible = value;
				SendPropertyChanged("CCGCompatible");
			}
		}

		[DataMember]
		public string Comment
		{
			get
			{
				return _Comment;
			}
			set
			{
				// String inequality compares by value, so assigning an equal but separate string
				// raises no events.
				if (_Comment != value)
				{
					SendPropertyChanging();
					_Comment = value;
					SendPropertyChanged("Comment");
				}
			}
		}

		/// <summary>
		/// With EmitDefaultValue false, a null set is left out of the serialized output.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public HashSet<StandardReportFragmentSetting> StandardReportFragmentSettings
		{
			get
			{
				return _StandardReportFragmentSettings;
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copying the handler to a local would avoid a race if the last subscriber detaches
		/// between the null check and the call.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public StandardReportSetting()
		{
			Initialize();
		}

		private void Initialize()
		{
			_StandardReportFragmentSettings = new HashSet<StandardReportFragmentSetting>();
		}

		/// <summary>
		/// The data-contract serializer skips constructors, so without this call the set would be
		/// null while members are read back.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// Has no DataMember, so it isn't serialized and is null again after deserialization; the
		/// nullable type allows a third, unset state.
		/// </summary>
		public bool? Visible
		{
			get
			{
				return _Visible;
			}
			set
			{
				if (_Visible != value)
				{
					SendPropertyChanging();
					_Visible = value;
					SendPropertyChanged("Visible");
				}
			}
		}

		/// <summary>
		/// The query runs lazily, so each enumeration reads the set as it is at that moment and
		/// returns only fragments whose ID is in this fixed list.
		/// </summary>
		public IEnumerable<StandardReportFragmentSetting> CustomiseOutputDisplayFragmentList => from s in StandardReportFragmentSettings
			where s.ReportFragmentID == 12202 || s.ReportFragmentID == 13003 || s.ReportFragmentID == 12201 || s.ReportFragmentID == 20701 || s.ReportFragmentID == 11001 || s.ReportFragmentID == 30101 || s.ReportFragmentID == 41101 || s.ReportFragmentID == 20101 || s.ReportFragmentID == 20102 || s.ReportFragmentID == 40901 || s.ReportFragmentID == 20501 || s.ReportFragmentID == 13301 || s.ReportFragmentID == 41001 || s.ReportFragmentID == 10603 || s.ReportFragmentID == 40301 || s.ReportFragmentID == 20601 || s.ReportFragmentID == 30601 || s.ReportFragmentID == 40202 || s.ReportFragmentID == 10501 || s.ReportFragmentID == 40201 || s.ReportFragmentID == 10201 || s.ReportFragmentID == 20103 || s.ReportFragmentID == 20801 || s.ReportFragmentID == 30102 || s.ReportFragmentID == 40401 || s.ReportFragmentID == 41201
			select s;

		/// <summary>
		/// Forwards the notice to each fragment in the set, so each can refresh its own page-break
		/// binding.
		/// </summary>
		public void NotifyFragmentsPageBreakAllowedChanged()
		{
			foreach (StandardReportFragmentSetting fragmentSetting in StandardReportFragmentSettings)
			{
				fragmentSetting.NotifyPageBreakAllowedChanged();
			}
		}

		static StandardReportSetting()
		{
			emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		}
	}
}
