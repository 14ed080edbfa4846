/*
 * Holds the user's options for signal timing reports and displays, serialized as a data contract.
 * Each property setter ignores a value equal to the current one. Otherwise it raises
 * PropertyChanging, stores the value, then raises PropertyChanged with the property's name. Two
 * read-only format strings are derived from the integer flags. Initialize runs both from the
 * constructor and before deserialization, so setup placed there reaches every instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings;

#region Options for production of summary of signal timings report

[DataContract]
public class Options_SignalTimingOutput : INotifyPropertyChanging, INotifyPropertyChanged
{
	#region fields

	/// <summary>
	/// One shared instance is reused for every change, so PropertyChanging listeners never learn
	/// which property is about to change.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

	private int _MCForSignalTimingOutput;

	bool _IsPedNotIncludedForMovTimingDisplay;

	int _TimeDistanceDiagramOption;

	bool _ShowUnsigSlipLaneGreenPeriodsOption;

	bool _SignalTimingReportsIntegers;

	bool _SignalTimingDisplaysIntegers;

	#endregion

	#region Default constructor

	/// <summary>
	/// Called with the incoming value before the changing event fires and while the field still
	/// holds the old value.
	/// </summary>
	private void OnMCForSignalTimingOutputChanging(int value)
	{
	}

	public Options_SignalTimingOutput()
	{
		Initialize();
	}

	#endregion

	#region properties

	[DataMember]
	public int MCForSignalTimingOutput
	{
		get
		{
			return _MCForSignalTimingOutput;
		}
		set
		{
			// Assigning the current value raises no events.
			if ((_MCForSignalTimingOutput != value))
			{
				OnMCForSignalTimingOutputChanging(value);
				SendPropertyChanging();
				_MCForSignalTimingOutput = value;
				SendPropertyChanged("MCForSignalTimingOutput");
			}
		}
	}

	[DataMember]
	public bool IsPedNotIncludedForMovTimingDisplay
	{
		get
		{
			return _IsPedNotIncludedForMovTimingDisplay;
		}
		set
		{
			if ((_IsPedNotIncludedForMovTimingDisplay != value))
			{
				this.SendPropertyChanging();
				this._IsPedNotIncludedForMovTimingDisplay = value;
				this.SendPropertyChanged("IsPedNotIncludedForMovTimingDisplay");
			}
		}
	}

	[DataMember]
	public int TimeDistanceDiagramOption
	{
		get
		{
			return _TimeDistanceDiagramOption;
		}
		set
		{
			if ((_TimeDistanceDiagramOption != value))
			{
				this.SendPropertyChanging();
				this._TimeDistanceDiagramOption = value;
				this.SendPropertyChanged("TimeDistanceDiagramOption");
			}
		}
	}

	[DataMember]
	public bool ShowUnsigSlipLaneGreenPeriodsOption
	{
		get
		{
			return _ShowUnsigSlipLaneGreenPeriodsOption;
		}
		set
		{
			if ((_ShowUnsigSlipLaneGreenPeriodsOption != value))
			{
				this.SendPropertyChanging();
				this._ShowUnsigSlipLaneGreenPeriodsOption = value;
				this.SendPropertyChanged("ShowUnsigSlipLaneGreenPeriodsOption");
			}
		}
	}

	[DataMember]
	public bool SignalTimingReportsIntegers
	{
		get
		{
			return _SignalTimingReportsIntegers;
		}
		set
		{
			if ((_SignalTimingReportsIntegers != value))
			{
				this.SendPropertyChanging();
				this._SignalTimingReportsIntegers = value;
				this.SendPropertyChanged("SignalTimingReportsIntegers");
			}
		}
	}

	[DataMember]
	public bool SignalTimingDisplaysIntegers
	{
		get
		{
			return _SignalTimingDisplaysIntegers;
		}
		set
		{
			if ((_SignalTimingDisplaysIntegers != value))
			{
				this.SendPropertyChanging();
				this._SignalTimingDisplaysIntegers = value;
				this.SendPropertyChanged("SignalTimingDisplaysIntegers");
			}
		}
	}

	/// <summary>
	/// A value of 12.46 formats as "12" with F0 and as "12.5" with F1. This is not a data member
	/// and raises no event of its own, so bound listeners must watch SignalTimingReportsIntegers.
	/// </summary>
	public string SignalTimingReportNumberFormat { get => SignalTimingReportsIntegers ? "F0" : "F1"; }

	/// <summary>
	/// Same rule as the report format, driven by SignalTimingDisplaysIntegers instead.
	/// </summary>
	public string SignalTimingDisplayNumberFormat { get => SignalTimingDisplaysIntegers ? "F0" : "F1"; }

	#endregion
	#region events

	public event PropertyChangingEventHandler PropertyChanging;
	public event PropertyChangedEventHandler PropertyChanged;

	#endregion
	#region methods

	protected virtual void SendPropertyChanging()
	{
		if ((this.PropertyChanging != null))
		{
			this.PropertyChanging(this, emptyChangingEventArgs);
		}
	}

	/// <summary>
	/// A new args object carries the given name each time, unlike the changing event.
	/// </summary>
	protected virtual void SendPropertyChanged(String propertyName)
	{
		if ((this.PropertyChanged != null))
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	#endregion
	#region Initialization

	private void Initialize()
	{
	}

	/// <summary>
	/// DataContractSerializer does not run constructors, so this hook is the only place Initialize
	/// runs for deserialized objects, before their members are filled in.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[OnDeserializing]
	public void OnDeserializing(StreamingContext context)
	{
		Initialize();
	}

	#endregion
}

#endregion
