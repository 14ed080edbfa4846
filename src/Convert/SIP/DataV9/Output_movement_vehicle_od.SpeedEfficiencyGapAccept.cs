/*
 * Exposes per-movement output values as data-contract properties that read and write straight
 * through to the matching members of Entity, so the wrapper keeps no copy of its own. Every setter
 * follows the same order: compare the incoming value with the stored one and return quietly if
 * they are equal; otherwise call SendPropertyChanging, write the member on Entity, then call
 * SendPropertyChanged with the property's name. Getters do no checks or conversion.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9;

public partial class Output_movement_vehicle_od : INotifyPropertyChanging, INotifyPropertyChanged
{
	#region Properties
	/// <summary>
	/// DataMember marks the property as a data-contract member; whatever Entity holds at that
	/// moment is the value it carries.
	/// </summary>
	[DataMember]
	public float Platoon_ratio
	{
		get => Entity.Platoon_ratio;
		set
		{
			// The equality check keeps redundant assignments, such as writing 0.5 over a stored
			// 0.5, from raising either notification. Float comparison is exact, and NaN never
			// equals itself, so assigning NaN over NaN still passes this test and notifies.
			if (Entity.Platoon_ratio != value)
			{
				// Changing is raised before the write, so a listener reading the getter at that
				// point still sees the old value.
				SendPropertyChanging();
				Entity.Platoon_ratio = value;
				// The name is a string literal, not nameof, so renaming the property means
				// updating this string as well or listeners receive a name that no longer matches.
				SendPropertyChanged("Platoon_ratio");
			}
		}
	}

	[DataMember]
	public int Equivalent_AT
	{
		get => Entity.Equivalent_AT;
		set
		{
			// Integer comparison is exact, so any different value, such as 2 replacing 1, counts
			// as a change.
			if (Entity.Equivalent_AT != value)
			{
				SendPropertyChanging();
				Entity.Equivalent_AT = value;
				SendPropertyChanged("Equivalent_AT");
			}
		}
	}

	[DataMember]
	public float SpeedEfficiency
	{
		get => Entity.SpeedEfficiency;
		set
		{
			if (Entity.SpeedEfficiency != value)
			{
				SendPropertyChanging();
				Entity.SpeedEfficiency = value;
				SendPropertyChanged("SpeedEfficiency");
			}
		}
	}

	[DataMember]
	public int SpeedEfficiencyFlag
	{
		get => Entity.SpeedEfficiencyFlag;
		set
		{
			if (Entity.SpeedEfficiencyFlag != value)
			{
				SendPropertyChanging();
				Entity.SpeedEfficiencyFlag = value;
				SendPropertyChanged("SpeedEfficiencyFlag");
			}
		}
	}

	[DataMember]
	public float CongestionCoefficient
	{
		get => Entity.CongestionCoefficient;
		set
		{
			if (Entity.CongestionCoefficient != value)
			{
				SendPropertyChanging();
				Entity.CongestionCoefficient = value;
				SendPropertyChanged("CongestionCoefficient");
			}
		}
	}

	[DataMember]
	public float TravelTimeIndex
	{
		get => Entity.TravelTimeIndex;
		set
		{
			if (Entity.TravelTimeIndex != value)
			{
				SendPropertyChanging();
				Entity.TravelTimeIndex = value;
				SendPropertyChanged("TravelTimeIndex");
			}
		}
	}

	[DataMember]
	public float Avg_num_of_cycles_to_depart
	{
		get => Entity.Avg_num_of_cycles_to_depart;
		set
		{
			if (Entity.Avg_num_of_cycles_to_depart != value)
			{
				SendPropertyChanging();
				Entity.Avg_num_of_cycles_to_depart = value;
				SendPropertyChanged("Avg_num_of_cycles_to_depart");
			}
		}
	}

	[DataMember]
	public float Unblocked_time_ratio
	{
		get => Entity.Unblocked_time_ratio;
		set
		{
			if (Entity.Unblocked_time_ratio != value)
			{
				SendPropertyChanging();
				Entity.Unblocked_time_ratio = value;
				SendPropertyChanged("Unblocked_time_ratio");
			}
		}
	}

	[DataMember]
	public float Gap_accept_cycle_time
	{
		get => Entity.Gap_accept_cycle_time;
		set
		{
			if (Entity.Gap_accept_cycle_time != value)
			{
				SendPropertyChanging();
				Entity.Gap_accept_cycle_time = value;
				SendPropertyChanged("Gap_accept_cycle_time");
			}
		}
	}

	[DataMember]
	public float Gap_accept_blocked_time
	{
		get => Entity.Gap_accept_blocked_time;
		set
		{
			if (Entity.Gap_accept_blocked_time != value)
			{
				SendPropertyChanging();
				Entity.Gap_accept_blocked_time = value;
				SendPropertyChanged("Gap_accept_blocked_time");
			}
		}
	}

	[DataMember]
	public float Gap_accept_unblocked_time
	{
		get => Entity.Gap_accept_unblocked_time;
		set
		{
			if (Entity.Gap_accept_unblocked_time != value)
			{
				SendPropertyChanging();
				Entity.Gap_accept_unblocked_time = value;
				SendPropertyChanged("Gap_accept_unblocked_time");
			}
		}
	}

	[DataMember]
	public float Minimum_delay
	{
		get => Entity.Minimum_delay;
		set
		{
			if (Entity.Minimum_delay != value)
			{
				SendPropertyChanging();
				Entity.Minimum_delay = value;
				SendPropertyChanged("Minimum_delay");
			}
		}
	}

	[DataMember]
	public bool Has_highangle_slip
	{
		get => Entity.Has_highangle_slip;
		set
		{
			// For bools the setter acts only when the flag actually flips; writing true over a
			// stored true raises nothing.
			if (Entity.Has_highangle_slip != value)
			{
				SendPropertyChanging();
				Entity.Has_highangle_slip = value;
				SendPropertyChanged("Has_highangle_slip");
			}
		}
	}

	[DataMember]
	public bool Has_lowangle_slip
	{
		get => Entity.Has_lowangle_slip;
		set
		{
			if (Entity.Has_lowangle_slip != value)
			{
				SendPropertyChanging();
				Entity.Has_lowangle_slip = value;
				SendPropertyChanged("Has_lowangle_slip");
			}
		}
	}

	[DataMember]
	public bool Has_signals_control
	{
		get => Entity.Has_signals_control;
		set
		{
			if (Entity.Has_signals_control != value)
			{
				SendPropertyChanging();
				Entity.Has_signals_control = value;
				SendPropertyChanged("Has_signals_control");
			}
		}
	}

	[DataMember]
	public bool Has_stop_control
	{
		get => Entity.Has_stop_control;
		set
		{
			if (Entity.Has_stop_control != value)
			{
				SendPropertyChanging();
				Entity.Has_stop_control = value;
				// As in every setter here, the changed notification comes after Entity is updated,
				// so handlers reading the property see the new value.
				SendPropertyChanged("Has_stop_control");
			}
		}
	}

	#endregion
}
