/*
 * Wraps a project-database output row in a serializable type that raises change notifications.
 * Every scalar property reads and writes straight through to the wrapped entity, so the wrapper
 * holds no copy of those values. A setter first checks whether the value differs, then raises
 * PropertyChanging, writes the entity, and raises PropertyChanged with the property's name. The
 * Output_leg property keeps two parallel links in step: the wrapper-level leg and its
 * Output_leg_mcs collection, and the entity-level leg and its own collection. Both constructors
 * and deserialization go through Initialize, so an entity exists before any property is read or
 * written.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9;

/// <summary>
/// IsReference = true makes DataContractSerializer keep object identity, so an instance reached
/// twice in one graph is written once and read back as a single shared object.
/// </summary>
[DataContract(IsReference = true)]
public class Output_leg_mc : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// One args instance with an empty name is reused for every PropertyChanging raise, so
    /// listeners cannot tell which property is about to change; only PropertyChanged carries the
    /// name.
    /// </summary>
    private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new(string.Empty);

    /// <summary>
    /// Hidden from the debugger so watch windows show the wrapper's properties instead of listing
    /// the same values a second time through the backing row.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Entities.ProjectDB.Output_leg_mc entity;

    /// <summary>
    /// Creates a fresh, empty entity through Initialize, so a new wrapper never starts without
    /// backing storage.
    /// </summary>
    public Output_leg_mc() => Initialize();

    /// <summary>
    /// Keeps a reference to the passed entity, so later writes through this wrapper change that
    /// same object; a null argument is replaced by a new entity in Initialize.
    /// </summary>
    public Output_leg_mc(Entities.ProjectDB.Output_leg_mc entity) => Initialize(entity);

    /// <summary>
    /// Internal so other wrappers can reach the row, as the Output_leg setter does with
    /// value.Entity; assigning it swaps the backing store without raising any notification.
    /// </summary>
    internal Entities.ProjectDB.Output_leg_mc Entity { get => entity; set => entity = value; }

    public event PropertyChangingEventHandler PropertyChanging;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Virtual so a derived type can intercept or suppress the event; every setter in this class
    /// calls it before writing.
    /// </summary>
    protected virtual void SendPropertyChanging() => PropertyChanging?.Invoke(this, emptyChangingEventArgs);

    protected virtual void SendPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>
    /// Marked as the key, yet changing it follows the same path as any other field, with no extra
    /// checks on uniqueness.
    /// </summary>
    [Key]
    [DataMember]
    public int Output_leg_mc_id
    {
        // Like every scalar getter here, this throws NullReferenceException if Entity has been set
        // to null through the internal setter.
        get => Entity.Output_leg_mc_id;
        set
        {
            // Assigning the value already stored raises no events, so bindings that write back the
            // same value do not loop.
            if (Entity.Output_leg_mc_id != value)
            {
                // Raised before the write, so PropertyChanging handlers still see the old value on
                // the entity.
                SendPropertyChanging();
                Entity.Output_leg_mc_id = value;
                // The name is a plain string and must match the property name exactly; renaming
                // the property without this literal leaves bindings listening for a name that is
                // never raised.
                SendPropertyChanged("Output_leg_mc_id");
            }
        }
    }

    [DataMember]
    public int Output_leg_id
    {
        get => Entity.Output_leg_id;
        set
        {
            if (Entity.Output_leg_id != value)
            {
                SendPropertyChanging();
                Entity.Output_leg_id = value;
                SendPropertyChanged("Output_leg_id");
            }
        }
    }

    [DataMember]
    public int MC_class
    {
        get => Entity.MC_class;
        set
        {
            if (Entity.MC_class != value)
            {
                SendPropertyChanging();
                Entity.MC_class = value;
                SendPropertyChanged("MC_class");
            }
        }
    }

    /// <summary>
    /// Bool fields follow the same compare-then-notify pattern; setting false on a fresh entity
    /// raises nothing because false is already the default.
    /// </summary>
    [DataMember]
    public bool Calc_exists
    {
        get => Entity.Calc_exists;
        set
        {
            if (Entity.Calc_exists != value)
            {
                SendPropertyChanging();
                Entity.Calc_exists = value;
                SendPropertyChanged("Calc_exists");
            }
        }
    }

    /// <summary>
    /// Float comparison is exact: 1.0f and 1.0000001f count as different and notify, while NaN
    /// never equals itself, so assigning NaN over NaN raises both events every time.
    /// </summary>
    [DataMember]
    public float Flow
    {
        get => Entity.Flow;
        set
        {
            if (Entity.Flow != value)
            {
                SendPropertyChanging();
                Entity.Flow = value;
                SendPropertyChanged("Flow");
            }
        }
    }

    [DataMember]
    public float Flow_capconstr
    {
        get => Entity.Flow_capconstr;
        set
        {
            if (Entity.Flow_capconstr != value)
            {
                SendPropertyChanging();
                Entity.Flow_capconstr = value;
                SendPropertyChanged("Flow_capconstr");
            }
        }
    }

    /// <summary>
    /// Int fields compare by exact value, so a flag going from 0 to 0 is silent and from 0 to 1
    /// notifies once.
    /// </summary>
    [DataMember]
    public int Arrival_flow_flag
    {
        get => Entity.Arrival_flow_flag;
        set
        {
            if (Entity.Arrival_flow_flag != value)
            {
                SendPropertyChanging();
                Entity.Arrival_flow_flag = value;
                SendPropertyChanged("Arrival_flow_flag");
            }
        }
    }

    [DataMember]
    public float Deg_satn
    {
        get => Entity.Deg_satn;
        set
        {
            if (Entity.Deg_satn != value)
            {
                SendPropertyChanging();
                Entity.Deg_satn = value;
                SendPropertyChanged("Deg_satn");
            }
        }
    }

    [DataMember]
    public float Delay_control_average
    {
        get => Entity.Delay_control_average;
        set
        {
            if (Entity.Delay_control_average != value)
            {
                SendPropertyChanging();
                Entity.Delay_control_average = value;
                SendPropertyChanged("Delay_control_average");
            }
        }
    }

    [DataMember]
    public int Level_of_service
    {
        get => Entity.Level_of_service;
        set
        {
            if (Entity.Level_of_service != value)
            {
                SendPropertyChanging();
                Entity.Level_of_service = value;
                SendPropertyChanged("Level_of_service");
            }
        }
    }

    [DataMember]
    public float Queue_maxback_mean
    {
        get => Entity.Queue_maxback_mean;
        set
        {
            if (Entity.Queue_maxback_mean != value)
            {
                SendPropertyChanging();
                Entity.Queue_maxback_mean = value;
                SendPropertyChanged("Queue_maxback_mean");
            }
        }
    }

    [DataMember]
    public float Queue_maxback_percentile
    {
        get => Entity.Queue_maxback_percentile;
        set
        {
            if (Entity.Queue_maxback_percentile != value)
            {
                SendPropertyChanging();
                Entity.Queue_maxback_percentile = value;
                SendPropertyChanged("Queue_maxback_percentile");
            }
        }
    }

    [DataMember]
    public float Queue_dist_maxback_mean
    {
        get => Entity.Queue_dist_maxback_mean;
        set
        {
            if (Entity.Queue_dist_maxback_mean != value)
            {
                SendPropertyChanging();
                Entity.Queue_dist_maxback_mean = value;
                SendPropertyChanged("Queue_dist_maxback_mean");
            }
        }
    }

    [DataMember]
    public float Queue_dist_maxback_percentile
    {
        get => Entity.Queue_dist_maxback_percentile;
        set
        {
            if (Entity.Queue_dist_maxback_percentile != value)
            {
                SendPropertyChanging();
                Entity.Queue_dist_maxback_percentile = value;
                SendPropertyChanged("Queue_dist_maxback_percentile");
            }
        }
    }

    [DataMember]
    public float Proportion_queued
    {
        get => Entity.Proportion_queued;
        set
        {
            if (Entity.Proportion_queued != value)
            {
                SendPropertyChanging();
                Entity.Proportion_queued = value;
                SendPropertyChanged("Proportion_queued");
            }
        }
    }

    [DataMember]
    public float Stop_rate
    {
        get => Entity.Stop_rate;
        set
        {
            if (Entity.Stop_rate != value)
            {
                SendPropertyChanging();
                Entity.Stop_rate = value;
                SendPropertyChanged("Stop_rate");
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
    public float Travel_speed
    {
        get => Entity.Travel_speed;
        set
        {
            if (Entity.Travel_speed != value)
            {
                SendPropertyChanging();
                Entity.Travel_speed = value;
                SendPropertyChanged("Travel_speed");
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

    /// <summary>
    /// The flag is stored next to its value but written independently; setting SpeedEfficiency does
    /// not touch this field, and callers must set both.
    /// </summary>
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
    public float Total_lane_changes
    {
        get => Entity.Total_lane_changes;
        set
        {
            if (Entity.Total_lane_changes != value)
            {
                SendPropertyChanging();
                Entity.Total_lane_changes = value;
                SendPropertyChanged("Total_lane_changes");
            }
        }
    }

    [DataMember]
    public float Exiting_flow
    {
        get => Entity.Exiting_flow;
        set
        {
            if (Entity.Exiting_flow != value)
            {
                SendPropertyChanging();
                Entity.Exiting_flow = value;
                SendPropertyChanged("Exiting_flow");
            }
        }
    }

    [DataMember]
    public float Exiting_flow_capconstr
    {
        get => Entity.Exiting_flow_capconstr;
        set
        {
            if (Entity.Exiting_flow_capconstr != value)
            {
                SendPropertyChanging();
                Entity.Exiting_flow_capconstr = value;
                SendPropertyChanged("Exiting_flow_capconstr");
            }
        }
    }

    [DataMember]
    public float Circulating_flow
    {
        get => Entity.Circulating_flow;
        set
        {
            if (Entity.Circulating_flow != value)
            {
                SendPropertyChanging();
                Entity.Circulating_flow = value;
                SendPropertyChanged("Circulating_flow");
            }
        }
    }

    [DataMember]
    public float Circulating_flow_pcu
    {
        get => Entity.Circulating_flow_pcu;
        set
        {
            if (Entity.Circulating_flow_pcu != value)
            {
                SendPropertyChanging();
                Entity.Circulating_flow_pcu = value;
                SendPropertyChanged("Circulating_flow_pcu");
            }
        }
    }

    [DataMember]
    public bool Exist_in_nw_upstream_only
    {
        get => Entity.Exist_in_nw_upstream_only;
        set
        {
            if (Entity.Exist_in_nw_upstream_only != value)
            {
                SendPropertyChanging();
                Entity.Exist_in_nw_upstream_only = value;
                SendPropertyChanged("Exist_in_nw_upstream_only");
            }
        }
    }

    [DataMember]
    public float Net_inflow
    {
        get => Entity.Net_inflow;
        set
        {
            if (Entity.Net_inflow != value)
            {
                SendPropertyChanging();
                Entity.Net_inflow = value;
                SendPropertyChanged("Net_inflow");
            }
        }
    }

    [DataMember]
    public float Net_inflow_capconstr
    {
        get => Entity.Net_inflow_capconstr;
        set
        {
            if (Entity.Net_inflow_capconstr != value)
            {
                SendPropertyChanging();
                Entity.Net_inflow_capconstr = value;
                SendPropertyChanged("Net_inflow_capconstr");
            }
        }
    }

    [DataMember]
    public float Net_outflow
    {
        get => Entity.Net_outflow;
        set
        {
            if (Entity.Net_outflow != value)
            {
                SendPropertyChanging();
                Entity.Net_outflow = value;
                SendPropertyChanged("Net_outflow");
            }
        }
    }

    [DataMember]
    public float Net_outflow_capconstr
    {
        get => Entity.Net_outflow_capconstr;
        set
        {
            if (Entity.Net_outflow_capconstr != value)
            {
                SendPropertyChanging();
                Entity.Net_outflow_capconstr = value;
                SendPropertyChanged("Net_outflow_capconstr");
            }
        }
    }

    [DataMember]
    public float Prob_blockage
    {
        get => Entity.Prob_blockage;
        set
        {
            if (Entity.Prob_blockage != value)
            {
                SendPropertyChanging();
                Entity.Prob_blockage = value;
                SendPropertyChanged("Prob_blockage");
            }
        }
    }

    [DataMember]
    public float Queue_storage_ratio_avg
    {
        get => Entity.Queue_storage_ratio_avg;
        set
        {
            if (Entity.Queue_storage_ratio_avg != value)
            {
                SendPropertyChanging();
                Entity.Queue_storage_ratio_avg = value;
                SendPropertyChanged("Queue_storage_ratio_avg");
            }
        }
    }

    [DataMember]
    public float Queue_storage_ratio_percentile
    {
        get => Entity.Queue_storage_ratio_percentile;
        set
        {
            if (Entity.Queue_storage_ratio_percentile != value)
            {
                SendPropertyChanging();
                Entity.Queue_storage_ratio_percentile = value;
                SendPropertyChanged("Queue_storage_ratio_percentile");
            }
        }
    }

    [DataMember]
    public float Capacity_adj_worstlane
    {
        get => Entity.Capacity_adj_worstlane;
        set
        {
            if (Entity.Capacity_adj_worstlane != value)
            {
                SendPropertyChanging();
                Entity.Capacity_adj_worstlane = value;
                SendPropertyChanged("Capacity_adj_worstlane");
            }
        }
    }

    /// <summary>
    /// As with the other flag fields, this is updated separately from Capacity_adj_worstlane; each
    /// raises its own pair of events.
    /// </summary>
    [DataMember]
    public int Capacity_adj_flag_worstlane
    {
        get => Entity.Capacity_adj_flag_worstlane;
        set
        {
            if (Entity.Capacity_adj_flag_worstlane != value)
            {
                SendPropertyChanging();
                Entity.Capacity_adj_flag_worstlane = value;
                SendPropertyChanged("Capacity_adj_flag_worstlane");
            }
        }
    }

    [DataMember]
    public int DesiredSpeedMethod
    {
        get => Entity.DesiredSpeedMethod;
        set
        {
            if (Entity.DesiredSpeedMethod != value)
            {
                SendPropertyChanging();
                Entity.DesiredSpeedMethod = value;
                SendPropertyChanged("DesiredSpeedMethod");
            }
        }
    }

    [DataMember]
    public float DesiredSpeed
    {
        get => Entity.DesiredSpeed;
        set
        {
            if (Entity.DesiredSpeed != value)
            {
                SendPropertyChanging();
                Entity.DesiredSpeed = value;
                SendPropertyChanged("DesiredSpeed");
            }
        }
    }

    [DataMember]
    public float DesiredSpeedProgram
    {
        get => Entity.DesiredSpeedProgram;
        set
        {
            if (Entity.DesiredSpeedProgram != value)
            {
                SendPropertyChanging();
                Entity.DesiredSpeedProgram = value;
                SendPropertyChanged("DesiredSpeedProgram");
            }
        }
    }

    /// <summary>
    /// Wrapper-level back reference, kept apart from the entity's own link and not marked
    /// DataMember, so it is not serialized and is null after deserialization until assigned again.
    /// </summary>
    private Output_leg _Output_leg;

    public Output_leg Output_leg
    {
        get => _Output_leg;
        set
        {
            // Assigning the leg already linked does nothing; this check also ends any re-entrant
            // call that sets the same value while the collections are being updated.
            if (_Output_leg != value)
            {
                SendPropertyChanging();
                // The old leg is saved because _Output_leg is cleared below, before this wrapper
                // is removed from the old leg's collection.
                Output_leg previousValue = _Output_leg;

                if (previousValue != null)
                {
                    // The entity side is detached first: the row's link is cleared and the row is
                    // removed from the old leg entity's collection.
                    Entity.Output_leg = null;
                    previousValue.Entity.Output_leg_mcs.Remove(Entity);
                    // The field is cleared before removing this from the old collection, so if
                    // that removal calls back into this setter with null, the equality check stops
                    // it at once.
                    _Output_leg = null;
                    previousValue.Output_leg_mcs.Remove(this);
                }

                // Set before touching the new collection, so a call back into this setter with the
                // same leg during the Add is a no-op.
                _Output_leg = value;

                if (value != null)
                {
                    // Drops any other wrapper built around the same row, so the leg holds one
                    // wrapper per entity; for example, a second wrapper over this row that was
                    // added earlier is replaced by this one.
                    value.Output_leg_mcs.RemoveWhere(o => o.Entity == Entity);
                    value.Output_leg_mcs.Add(this);

                    // Skips the entity-side update when the row already points at this leg's
                    // entity, such as a row loaded under that leg, so the row is not added to its
                    // collection a second time.
                    if (Entity.Output_leg != value.Entity)
                    {
                        Entity.Output_leg = value.Entity;
                        value.Entity.Output_leg_mcs.Add(Entity);
                    }
                }
                // Raised only after both the wrapper and entity links agree, so handlers see a
                // consistent graph.
                SendPropertyChanged("Output_leg");
            }
        }
    }

    /// <summary>
    /// The single place that sets Entity at creation time; a null argument, including the default,
    /// produces a new empty entity.
    /// </summary>
    private void Initialize(Entities.ProjectDB.Output_leg_mc entity = null)
    {
        Entity = entity ?? new();
    }

    /// <summary>
    /// DataContractSerializer does not run constructors, so without this hook Entity would be null
    /// and the first data member written during deserialization would throw; it runs before members
    /// are assigned and gives them a fresh entity to write into.
    /// </summary>
    [OnDeserializing,
     EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context) => Initialize();
}
