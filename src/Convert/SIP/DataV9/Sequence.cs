/*
 * Wraps a ProjectDB Sequence entity so that each of its columns becomes a serializable property
 * that raises change notifications, and keeps the links to NetworkCCG, Site and Phase wrappers in
 * step with the entity graph. Every scalar property reads and writes the wrapped Entity directly.
 * Each setter first compares the new value with the stored one, then raises PropertyChanging,
 * writes the value and raises PropertyChanged with the property's name. The relationship setters
 * detach from the old owner on the entity side, and for Site on the wrapper side too, before
 * attaching to the new owner. Phases are built lazily from the entity's own Phases the first time
 * they are read. Both constructors and deserialization go through Initialize, so Entity is set
 * before any property is touched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace AlroVex.SI.Convert.SIP.DataV9 {
  /// <summary>
  /// IsReference=true makes the serializer write a shared Sequence instance once and refer back to
  /// it after that, so the cycles between sequences, sites and phases don't recurse endlessly.
  /// </summary>
  [DataContract(IsReference=true)]
  public class Sequence : INotifyPropertyChanging, INotifyPropertyChanged {
    /// <summary>
    /// One shared instance with an empty property name is reused for every PropertyChanging event,
    /// so listeners learn that something is about to change but not which property.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

    public Sequence() {
      this.Initialize();
    }
    
    /// <summary>
    /// Wraps an existing entity without copying it, so changes made through this wrapper write
    /// straight into that entity. Passing null gets a fresh entity through Initialize.
    /// </summary>
    public Sequence(AlroVex.SI.Entities.ProjectDB.Sequence entity) {
      this.Initialize(entity);
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AlroVex.SI.Entities.ProjectDB.Sequence Entity { 
      get; 
      set; 
    }
    
    public event PropertyChangingEventHandler PropertyChanging;
    public event PropertyChangedEventHandler PropertyChanged;
    
    /// <summary>
    /// Raised before the entity is written, so handlers still see the old value.
    /// </summary>
    protected virtual void SendPropertyChanging() {
      if ((this.PropertyChanging != null)) {
        this.PropertyChanging(this, Sequence.emptyChangingEventArgs);
      }
    }
    
    /// <summary>
    /// The name passed in must match the property's name exactly, or bindings listening for it
    /// won't refresh.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName) {
      if ((this.PropertyChanged != null)) {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #region Properties

    /// <summary>
    /// Key marks this as the identifying member for data-annotation consumers.
    /// </summary>
    [DataMember]
    [Key]
    public int Sequence_id {
      get {
        return this.Entity.Sequence_id;
      }
      set {
        // The equality guard means that assigning the current value raises no events and leaves
        // the entity untouched; the same pattern repeats in every setter below.
        if ((this.Entity.Sequence_id != value)) {
          this.SendPropertyChanging(); 
          this.Entity.Sequence_id = value;
          this.SendPropertyChanged("Sequence_id");
        }
      }
    }

    [DataMember]
    public int Site_id {
      get {
        return Entity.Site_id;
      }
      set {
        if ((this.Entity.Site_id != value)) {
          this.SendPropertyChanging();
          this.Entity.Site_id = value;
          this.SendPropertyChanged("Site_id");
        }
      }
    }
       
    /// <summary>
    /// Nullable comparison uses lifted operators: null over null counts as equal and raises
    /// nothing, while null over 5 or 5 over null counts as a change and raises both events.
    /// </summary>
    [DataMember]
    public Nullable<int> NetworkCCG_id {
      get {
        return Entity.NetworkCCG_id;
      }
      set {
        if ((this.Entity.NetworkCCG_id != value)) {
          this.SendPropertyChanging();
          Entity.NetworkCCG_id = value;
          this.SendPropertyChanged("NetworkCCG_id");
        }
      }
    }
       
    [DataMember]
    public String Name {
      get {      
        return this.Entity.Name;
      }
      set {
        // String inequality compares contents, so assigning a different string instance with the
        // same text raises no events.
        if ((this.Entity.Name != value)) {
          this.SendPropertyChanging();
          this.Entity.Name = value;
          this.SendPropertyChanged("Name");
        }
      }
    }
       
    [DataMember]
    public int Position {
      get {      
        return this.Entity.Position;
      }
      set {
        if ((this.Entity.Position != value)) {
          this.SendPropertyChanging();
          this.Entity.Position = value;
          this.SendPropertyChanged("Position");
        }
      }
    }
       
    [DataMember]
    public bool Is_selected {
      get {      
        return this.Entity.Is_selected;
      }
      set {
        if ((this.Entity.Is_selected != value)) {
          this.SendPropertyChanging();
          this.Entity.Is_selected = value;
          this.SendPropertyChanged("Is_selected");
        }
      }
    }
       
    /// <summary>
    /// Like the other option and method fields below, this is an int stored as-is, with no range
    /// check here; any int reaches the entity.
    /// </summary>
    [DataMember]
    public int Cycle_time_option {
      get {
        return this.Entity.Cycle_time_option;
      }
      set {
        if ((this.Entity.Cycle_time_option != value)) {
          this.SendPropertyChanging();
          this.Entity.Cycle_time_option = value;
          this.SendPropertyChanged("Cycle_time_option");
        }
      }
    }
       
    [DataMember]
    public int Practical_max_cycle_time {
      get {
        return Entity.Practical_max_cycle_time;
      }
      set {
        if ((this.Entity.Practical_max_cycle_time != value)) {
          this.SendPropertyChanging();
          Entity.Practical_max_cycle_time = value;
          this.SendPropertyChanged("Practical_max_cycle_time");
        }
      }
    }
       
    [DataMember]
    public int Practical_cycle_rounding {
      get {      
        return Entity.Practical_cycle_rounding;
      }
      set {
        if ((this.Entity.Practical_cycle_rounding != value)) {
          this.SendPropertyChanging();
          Entity.Practical_cycle_rounding = value;
          this.SendPropertyChanged("Practical_cycle_rounding");
        }
      }
    }
       
    [DataMember]
    public int Lane_blockage_effect_option {
      get {
        return Entity.Lane_blockage_effect_option;
      }
      set {
        if ((this.Entity.Lane_blockage_effect_option != value)) {
          this.SendPropertyChanging();
          Entity.Lane_blockage_effect_option = value;
          this.SendPropertyChanged("Lane_blockage_effect_option");
        }
      }
    }
       
    /// <summary>
    /// This flag is stored independently of Optimum_cycle_time_lower; nothing here ties one to the
    /// other.
    /// </summary>
    [DataMember]
    public bool Optimum_cycle_time_lower_user {
      get {
        return this.Entity.Optimum_cycle_time_lower_user;
      }
      set {
        if ((this.Entity.Optimum_cycle_time_lower_user != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_cycle_time_lower_user = value;
          this.SendPropertyChanged("Optimum_cycle_time_lower_user");
        }
      }
    }
       
    [DataMember]
    public int Optimum_cycle_time_lower {
      get {
        return this.Entity.Optimum_cycle_time_lower;
      }
      set {
        if ((this.Entity.Optimum_cycle_time_lower != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_cycle_time_lower = value;
          this.SendPropertyChanged("Optimum_cycle_time_lower");
        }
      }
    }
       
    [DataMember]
    public int Optimum_cycle_time_upper {
      get {
        return this.Entity.Optimum_cycle_time_upper;
      }
      set {
        if ((this.Entity.Optimum_cycle_time_upper != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_cycle_time_upper = value;
          this.SendPropertyChanged("Optimum_cycle_time_upper");
        }
      }
    }
       
    [DataMember]
    public int Optimum_cycle_time_increment {
      get {
        return this.Entity.Optimum_cycle_time_increment;
      }
      set {
        if ((this.Entity.Optimum_cycle_time_increment != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_cycle_time_increment = value;
          this.SendPropertyChanged("Optimum_cycle_time_increment");
        }
      }
    }
       
    [DataMember]
    public int Optimum_cycle_time_perf_measure {
      get {
        return Entity.Optimum_cycle_time_perf_measure;
      }
      set {
        if ((this.Entity.Optimum_cycle_time_perf_measure != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_cycle_time_perf_measure = value;
          this.SendPropertyChanged("Optimum_cycle_time_perf_measure");
        }
      }
    }
       
    [DataMember]
    public int Optimum_cycle_time_optim_method {
      get {
        return this.Entity.Optimum_cycle_time_optim_method;
      }
      set {
        if ((this.Entity.Optimum_cycle_time_optim_method != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_cycle_time_optim_method = value;
          this.SendPropertyChanged("Optimum_cycle_time_optim_method");
        }
      }
    }
       
    [DataMember]
    public int Optimum_max_green_percent_lower {
      get {
        return this.Entity.Optimum_max_green_percent_lower;
      }
      set {
        if ((this.Entity.Optimum_max_green_percent_lower != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_max_green_percent_lower = value;
          this.SendPropertyChanged("Optimum_max_green_percent_lower");
        }
      }
    }
       
    [DataMember]
    public int Optimum_max_green_percent_upper {
      get {
        return this.Entity.Optimum_max_green_percent_upper;
      }
      set {
        if ((this.Entity.Optimum_max_green_percent_upper != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_max_green_percent_upper = value;
          this.SendPropertyChanged("Optimum_max_green_percent_upper");
        }
      }
    }
       
    [DataMember]
    public int Optimum_max_green_percent_increment {
      get {
        return this.Entity.Optimum_max_green_percent_increment;
      }
      set {
        if ((this.Entity.Optimum_max_green_percent_increment != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_max_green_percent_increment = value;
          this.SendPropertyChanged("Optimum_max_green_percent_increment");
        }
      }
    }
       
    [DataMember]
    public int Optimum_max_green_perf_measure {
      get {
        return Entity.Optimum_max_green_perf_measure;
      }
      set {
        if ((this.Entity.Optimum_max_green_perf_measure != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_max_green_perf_measure = value;
          this.SendPropertyChanged("Optimum_max_green_perf_measure");
        }
      }
    }
       
    [DataMember]
    public int Optimum_max_green_optim_method {
      get {
        return Entity.Optimum_max_green_optim_method;
      }
      set {
        if ((this.Entity.Optimum_max_green_optim_method != value)) {
          this.SendPropertyChanging();
          Entity.Optimum_max_green_optim_method = value;
          this.SendPropertyChanged("Optimum_max_green_optim_method");
        }
      }
    }
       
    [DataMember]
    public int Variable_phasing_perf_measure {
      get {
        return this.Entity.Variable_phasing_perf_measure;
      }
      set {
        if ((this.Entity.Variable_phasing_perf_measure != value)) {
          this.SendPropertyChanging();
          Entity.Variable_phasing_perf_measure = value;
          this.SendPropertyChanged("Variable_phasing_perf_measure");
        }
      }
    }
       
    [DataMember]
    public int Usergiven_cycle_time {
      get {      
        return Entity.Usergiven_cycle_time;
      }
      set {
        if ((this.Entity.Usergiven_cycle_time != value)) {
          this.SendPropertyChanging();
          Entity.Usergiven_cycle_time = value;
          this.SendPropertyChanged("Usergiven_cycle_time");
        }
      }
    }

    [DataMember]
    public int Green_split_priority_option {
      get {
        return this.Entity.Green_split_priority_option;
      }
      set {
        if ((this.Entity.Green_split_priority_option != value)) {
          this.SendPropertyChanging();
          this.Entity.Green_split_priority_option = value;
          this.SendPropertyChanged("Green_split_priority_option");
        }
      }
    }
       
    [DataMember]
    public bool Is_timing_optimised_for_selected_result {
      get {
        return Entity.Is_timing_optimised_for_selected_result;
      }
      set {
        if ((Entity.Is_timing_optimised_for_selected_result != value)) {
          this.SendPropertyChanging();
          Entity.Is_timing_optimised_for_selected_result = value;
          this.SendPropertyChanged("Is_timing_optimised_for_selected_result");
        }
      }
    }
       
    /// <summary>
    /// Float comparison: assigning NaN over NaN counts as a change, because NaN never equals
    /// itself, so both events fire every time.
    /// </summary>
    [DataMember]
    public float Eff_det_zone_len_major_mov {
      get {
        return Entity.Eff_det_zone_len_major_mov;
      }
      set {
        if ((Entity.Eff_det_zone_len_major_mov != value)) {
          this.SendPropertyChanging();
          Entity.Eff_det_zone_len_major_mov = value;
          this.SendPropertyChanged("Eff_det_zone_len_major_mov");
        }
      }
    }
       
    [DataMember]
    public float Eff_det_zone_len_minor_mov {
      get {
        return Entity.Eff_det_zone_len_minor_mov;
      }
      set {
        if ((this.Entity.Eff_det_zone_len_minor_mov != value)) {
          this.SendPropertyChanging();
          Entity.Eff_det_zone_len_minor_mov = value;
          this.SendPropertyChanged("Eff_det_zone_len_minor_mov");
        }
      }
    }
       
    [DataMember]
    public float Actuated_max_green_major_mov {
      get {
        return Entity.Actuated_max_green_major_mov;
      }
      set {
        if ((this.Entity.Actuated_max_green_major_mov != value)) {
          this.SendPropertyChanging();
          Entity.Actuated_max_green_major_mov = value;
          this.SendPropertyChanged("Actuated_max_green_major_mov");
        }
      }
    }
       
    [DataMember]
    public float Actuated_max_green_minor_mov {
      get {
        return Entity.Actuated_max_green_minor_mov;
      }
      set {
        if ((this.Entity.Actuated_max_green_minor_mov != value)) {
          this.SendPropertyChanging();
          Entity.Actuated_max_green_minor_mov = value;
          this.SendPropertyChanged("Actuated_max_green_minor_mov");
        }
      }
    }
       
    [DataMember]
    public float Actuated_gap_major_mov {
      get {
        return Entity.Actuated_gap_major_mov;
      }
      set {
        if ((this.Entity.Actuated_gap_major_mov != value)) {
          this.SendPropertyChanging();
          Entity.Actuated_gap_major_mov = value;
          this.SendPropertyChanged("Actuated_gap_major_mov");
        }
      }
    }

    [DataMember]
    public float Actuated_gap_minor_mov {
      get {
        return this.Entity.Actuated_gap_minor_mov;
      }
      set {
        if ((this.Entity.Actuated_gap_minor_mov != value)) {
          this.SendPropertyChanging();
          Entity.Actuated_gap_minor_mov = value;
          this.SendPropertyChanged("Actuated_gap_minor_mov");
        }
      }
    }
       
    /// <summary>
    /// Kept separately from Is_selected; setting one never changes the other here.
    /// </summary>
    [DataMember]
    public bool Is_selected_for_editing {
      get {
        return Entity.Is_selected_for_editing;
      }
      set {
        if ((Entity.Is_selected_for_editing != value)) {
          this.SendPropertyChanging();
          Entity.Is_selected_for_editing = value;
          this.SendPropertyChanged("Is_selected_for_editing");
        }
      }
    }

    /// <summary>
    /// Not a DataMember, so this link is not serialized and is null after deserialization until it
    /// is assigned again.
    /// </summary>
    private NetworkCCG _NetworkCCG;
    public NetworkCCG NetworkCCG {
      get {
        return _NetworkCCG;
      }
      
      set {
        // Assigning the wrapper already held does nothing and raises no events.
        if ((_NetworkCCG != value)) {
          SendPropertyChanging();
          NetworkCCG previousValue = _NetworkCCG;
          // Detaches on the entity side only: the entity's reference is cleared and the entity is
          // removed from the old owner's entity collection. No wrapper-side collection on
          // NetworkCCG is touched here.
          if ((previousValue != null)) {
            Entity.NetworkCCG = null;
            previousValue.Entity.Sequences.Remove(Entity);
          }

          _NetworkCCG = value;
          if ((value != null)) {
            // This guard skips re-adding when the entity already points at the new owner's entity,
            // for example when the wrapper was built around an entity loaded with its NetworkCCG,
            // so Sequences doesn't get a second add.
            if ((Entity.NetworkCCG != value.Entity)) {
              Entity.NetworkCCG = value.Entity;
              value.Entity.Sequences.Add(Entity);
            }
          }
          SendPropertyChanged("NetworkCCG");
        }
      }
    }

    private HashSet<Phase> _Phases;
    
    /// <summary>
    /// The getter never returns null, so EmitDefaultValue=false never suppresses it. Reading it
    /// during serialization triggers the lazy load below.
    /// </summary>
    [DataMember(EmitDefaultValue=false)]
    public HashSet<Phase> Phases { 
      get {
        if ((_Phases == null)) {
          // The set is assigned before LoadPhases runs. Any read of Phases during loading then
          // sees a non-null set and doesn't start loading again.
          _Phases = new HashSet<Phase>();
          this.LoadPhases();
        }
        return _Phases;
      }
    }
    
    private void LoadPhases() {
      // Without an entity, the set stays empty.
      if ((Entity != null)) {
        // Takes a snapshot of the entities that already have a wrapper, so only entities with no
        // wrapper in the set get a new one. On the first load the snapshot is empty, so every
        // entity phase is wrapped.
        List<AlroVex.SI.Entities.ProjectDB.Phase> currentEntities = _Phases.Select(o => o.Entity).ToList();
        // The filtered list is copied before the loop, so the loop doesn't enumerate Entity.Phases
        // live while assigning Sequence runs code that could change it.
        foreach (AlroVex.SI.Entities.ProjectDB.Phase entity in Entity.Phases.Where(
            (e) => !currentEntities.Contains(e)).ToList()) {
          Phase phase = new Phase(entity);
          // No line here adds the new wrapper to _Phases; the only link made is assigning its
          // Sequence.
          phase.Sequence = this;
        }
      }
    }
    
    /// <summary>
    /// All linking is done by assigning the phase's Sequence; this method adds nothing to Phases
    /// itself.
    /// </summary>
    public void AddPhase(Phase obj) {
      obj.Sequence = this;
    }
    
    private Site _Site;
    public Site Site {
      get {
        return _Site;
      }
      
      set {
        if ((_Site != value)) {
          SendPropertyChanging();
          Site previousValue = _Site;
          // The old site is detached on both sides: the entity link and the old site's entity
          // collection, then this wrapper's field and the old site's wrapper set. _Site is cleared
          // before the removal from that set.
          if ((previousValue != null)) {
            Entity.Site = null;
            previousValue.Entity.Sequences.Remove(Entity);
            _Site = null;
            previousValue.Sequences.Remove(this);
          }

          _Site = value;
          if ((value != null)) {
            // Drops any other wrapper for the same entity from the new site's set before adding
            // this one, so the set holds at most one wrapper per entity. For example, if the site
            // already held wrapper A for this entity, A is replaced by this instance.
            value.Sequences.RemoveWhere(o => o.Entity == Entity);
            value.Sequences.Add(this);
            // The same guard as for NetworkCCG: the entity is added to the site's entity
            // collection only when it isn't already linked there.
            if ((Entity.Site != value.Entity)) {
              Entity.Site = value.Entity;
              value.Entity.Sequences.Add(Entity);
            }
          }
          SendPropertyChanged("Site");
        }
      }
    }

    #endregion

    /// <summary>
    /// The optional parameter lets the parameterless constructor and deserialization share this
    /// path with the wrapping constructor. A null argument creates a blank entity.
    /// </summary>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.Sequence entity = null) {
      this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Sequence();
    }

    /// <summary>
    /// The data contract serializer creates the object without running a constructor, so Entity
    /// would be null and the first DataMember setter it calls would throw. Initializing here gives
    /// those setters a blank entity to write into. _Phases stays null and is loaded lazily later.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
      this.Initialize();
    }
  }
}
