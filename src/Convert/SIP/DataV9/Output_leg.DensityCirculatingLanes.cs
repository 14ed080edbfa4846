/*
 * Exposes Output_leg's speed, density, spacing, headway, occupancy, delay and level-of-service
 * values as serializable properties that read and write straight through to the wrapped Entity,
 * and adds lazily built collections of circulating lanes and lanes. Each setter compares against
 * the Entity's current value and, only when it differs, raises the changing notification, writes
 * the Entity, then raises the changed notification with the property's name. The circulating-lane
 * set is created on first read and then filled by wrapping each Entity lane that is not yet
 * present.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Generic;


namespace AlroVex.SI.Convert.SIP.DataV9 
{
  public partial class Output_leg : INotifyPropertyChanging, INotifyPropertyChanged
  {
    #region Create with Entity

    [DataMember]
    public float Uninterrupted_speed
    {
      get {  return Entity.Uninterrupted_speed;}
      set
      { 
        // Float inequality means assigning the same value raises no notifications, while assigning
        // NaN always does because NaN never equals itself.
        if (Entity.Uninterrupted_speed != value)
        {
          // Changing is raised before the Entity is written and changed after, so listeners see
          // the old value first and the new value second; the same order holds in every setter
          // below.
          SendPropertyChanging();
          Entity.Uninterrupted_speed = value;
          SendPropertyChanged("Uninterrupted_speed");
        }
      }
    }
    [DataMember]
    public float Density
    {
      get {  return Entity.Density;}
      set
      { 
        if (Entity.Density != value)
        {
          SendPropertyChanging();
          Entity.Density = value;
          SendPropertyChanged("Density");
        }
      }
    }
    [DataMember]
    public float Density_pcu
    {
      get {  return Entity.Density_pcu;}
      set
      { 
        if (Entity.Density_pcu != value)
        {
          SendPropertyChanging();
          Entity.Density_pcu = value;
          SendPropertyChanged("Density_pcu");
        }
      }
    }
    [DataMember]
    public float Spacing
    {
      get {  return Entity.Spacing;}
      set
      { 
        if (Entity.Spacing != value)
        {
          SendPropertyChanging();
          Entity.Spacing = value;
          SendPropertyChanged("Spacing");
        }
      }
    }
    [DataMember]
    public float Headway
    {
      get {  return Entity.Headway;}
      set
      { 
        if (Entity.Headway != value)
        {
          SendPropertyChanging();
          Entity.Headway = value;
          SendPropertyChanged("Headway");
        }
      }
    }
    [DataMember]
    public float Occupancy_time
    {
      get {  return Entity.Occupancy_time;}
      set
      { 
        if (Entity.Occupancy_time != value)
        {
          SendPropertyChanging();
          Entity.Occupancy_time = value;
          SendPropertyChanged("Occupancy_time");
        }
      }
    }
    [DataMember]
    public float Space_time
    {
      get {  return Entity.Space_time;}
      set
      { 
        if (Entity.Space_time != value)
        {
          SendPropertyChanging();
          Entity.Space_time = value;
          SendPropertyChanged("Space_time");
        }
      }
    }
    [DataMember]
    public float Avg_veh_length
    {
      get {  return Entity.Avg_veh_length;}
      set
      { 
        if (Entity.Avg_veh_length != value)
        {
          SendPropertyChanging();
          Entity.Avg_veh_length = value;
          SendPropertyChanged("Avg_veh_length");
        }
      }
    }
    [DataMember]
    public float Space_occupancy_ratio
    {
      get {  return Entity.Space_occupancy_ratio;}
      set
      { 
        if (Entity.Space_occupancy_ratio != value)
        {
          SendPropertyChanging();
          Entity.Space_occupancy_ratio = value;
          SendPropertyChanged("Space_occupancy_ratio");
        }
      }
    }
    [DataMember]
    public float Time_occupancy_ratio
    {
      get {  return Entity.Time_occupancy_ratio;}
      set
      { 
        if (Entity.Time_occupancy_ratio != value)
        {
          SendPropertyChanging();
          Entity.Time_occupancy_ratio = value;
          SendPropertyChanged("Time_occupancy_ratio");
        }
      }
    }
    [DataMember]
    public float Uninterrupted_travel_delay
    {
      get {  return Entity.Uninterrupted_travel_delay;}
      set
      { 
        if (Entity.Uninterrupted_travel_delay != value)
        {
          SendPropertyChanging();
          Entity.Uninterrupted_travel_delay = value;
          SendPropertyChanged("Uninterrupted_travel_delay");
        }
      }
    }
    [DataMember]
    public int LOS_density
    {
      get {  return Entity.LOS_density;}
      set
      { 
        // LOS_density is an int, so this comparison is exact, unlike the float properties above.
        if (Entity.LOS_density != value)
        {
          SendPropertyChanging();
          Entity.LOS_density = value;
          SendPropertyChanged("LOS_density");
        }
      }
    }
    #endregion
  }
  public partial class Output_leg
  {
    #region Associations
    /// <summary>
    /// Because the getter builds the set on first read, a serializer reading this member triggers
    /// the load.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public HashSet<Output_circulating_lane> Output_circulating_lanes {
      get {
        // The load runs only while the field is null; later reads return the cached set and do not
        // pick up lanes added to the Entity afterwards.
        if (_Output_circulating_lanes == null)
        {
          _Output_circulating_lanes = new HashSet<Output_circulating_lane>();
          LoadOutput_circulating_lanes();
        } 
        return _Output_circulating_lanes;
      }
    }
    private void LoadOutput_circulating_lanes()
    {
      // With no Entity the set stays empty, and since the field is no longer null the load is
      // never retried.
      if (Entity != null)
        {
          // On the path from the getter the set was just created, so this list starts empty and
          // the filter skips nothing.
          var currentEntities = _Output_circulating_lanes.Select(o => o.Entity).ToList();
          // Skip the entities that are already loaded.
          var newEntities = Entity.Output_circulating_lanes.Where(e => !currentEntities.Contains(e)).ToList();
          foreach(var eLoc in newEntities)
          {
            // The loader never adds to the set itself; it only creates a wrapper for each new
            // entity and assigns this leg as its Output_leg.
            var DataObj = new Output_circulating_lane(eLoc);
            DataObj.Output_leg = this;
          }
        }
    }
    /// <summary>
    /// Like the loader, this only assigns Output_leg and does not touch the set directly.
    /// </summary>
    public void AddOutput_circulating_lane(Output_circulating_lane obj)
    {
      obj.Output_leg = this;
    }
    [DataMember(EmitDefaultValue = false)]
    public HashSet<Output_lane> Output_lanes {
      get {
        // Same lazy pattern as the circulating lanes: the set is created and loaded once, on the
        // first read while the field is null.
        if (_Output_lanes == null)
        {
          _Output_lanes = new HashSet<Output_lane>();
          LoadOutput_lanes();
        } 
        return _Output_lanes;
      }
    }
    #endregion
    #region AssociationFunctions
    #endregion
  }
}
