/*
 * Exposes the analysis settings of a Site as data-contract properties that read and write straight
 * through to the matching members of Entity, so the object keeps no copy of these values itself.
 * Every setter uses the same sequence. It compares the incoming value with the stored one. Only if
 * they differ does it raise the changing notification, write the value to Entity, and then raise
 * the changed notification with the property's own name.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged
    {

  
  /// <summary>
  /// DataMember puts Units in the serialized contract, and the serializer reads and writes it
  /// through this getter and setter, so the value lives in Entity.
  /// </summary>
  [System.Runtime.Serialization.DataMember]
  public int Units
  {
    get { return Entity.Units; }
    set
    {
      // Equals on the stored int skips the write and both notifications when nothing changes:
      // setting 3 over a stored 3 raises no events at all.
      if (!Entity.Units.Equals(value))
      {
       // Changing fires before the write, so any handler that reads Entity at that moment still
       // sees the old value.
       SendPropertyChanging(); 
        Entity.Units = value;
        // The name string must match the property name exactly, because it is the only link a
        // listener has to this property.
        SendPropertyChanged("Units");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public bool Hcm
  {
    get { return Entity.Hcm; }
    set
    {
      // Bool settings follow the same check, so assigning true over a stored true does nothing.
      if (!Entity.Hcm.Equals(value))
      {
      SendPropertyChanging();
        Entity.Hcm = value;
        SendPropertyChanged("Hcm");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public bool Nzrule
  {
    get { return Entity.Nzrule; }
    set
    {
      if (!Entity.Nzrule.Equals(value))
      {
      SendPropertyChanging();
        Entity.Nzrule = value;
        SendPropertyChanged("Nzrule");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Unittimeforvolumes
  {
    get { return Entity.Unittimeforvolumes; }
    set
    {
      if (!Entity.Unittimeforvolumes.Equals(value))
      {
      SendPropertyChanging();
        Entity.Unittimeforvolumes = value;
        SendPropertyChanged("Unittimeforvolumes");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Peakflowperiod
  {
    get { return Entity.Peakflowperiod; }
    set
    {
      if (!Entity.Peakflowperiod.Equals(value))
      {
      SendPropertyChanging();
        Entity.Peakflowperiod = value;
        SendPropertyChanged("Peakflowperiod");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public bool Isusermodel
  {
    get { return Entity.Isusermodel; }
    set
    {
      if (!Entity.Isusermodel.Equals(value))
      {
      SendPropertyChanging();
        Entity.Isusermodel = value;
        SendPropertyChanged("Isusermodel");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public string Modelsignature
  {
    get { return Entity.Modelsignature; }
    set
    {
      // For strings, != compares contents rather than references and accepts null on either side.
      // An equal string built elsewhere counts as no change, while replacing null with any string
      // does notify.
      if (Entity.Modelsignature != value)
      {
      SendPropertyChanging();
        Entity.Modelsignature = value;
        SendPropertyChanged("Modelsignature");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public string Category
  {
    get { return Entity.Category; }
    set
    {
      // The comparison is ordinal and case-sensitive, so changing only the case of Category still
      // counts as a change.
      if (Entity.Category != value)
      {
      SendPropertyChanging();
        Entity.Category = value;
        SendPropertyChanged("Category");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Signal_analysis_method
  {
    get { return Entity.Signal_analysis_method; }
    set
    {
      if (!Entity.Signal_analysis_method.Equals(value))
      {
      // Ints of this kind are stored as given, and the setter checks no range.
      SendPropertyChanging();
        Entity.Signal_analysis_method = value;
        SendPropertyChanged("Signal_analysis_method");
      }
    }
  }

  
  /// <summary>
  /// The five numbered measures are separate members of Entity, and each notifies only under its
  /// own name.
  /// </summary>
  [System.Runtime.Serialization.DataMember]
  public int Variable_seq_perf_measure_1
  {
    get { return Entity.Variable_seq_perf_measure_1; }
    set
    {
      if (!Entity.Variable_seq_perf_measure_1.Equals(value))
      {
      SendPropertyChanging();
        Entity.Variable_seq_perf_measure_1 = value;
        SendPropertyChanged("Variable_seq_perf_measure_1");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Variable_seq_perf_measure_2
  {
    get { return Entity.Variable_seq_perf_measure_2; }
    set
    {
      if (!Entity.Variable_seq_perf_measure_2.Equals(value))
      {
      SendPropertyChanging();
        Entity.Variable_seq_perf_measure_2 = value;
        SendPropertyChanged("Variable_seq_perf_measure_2");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Variable_seq_perf_measure_3
  {
    get { return Entity.Variable_seq_perf_measure_3; }
    set
    {
      if (!Entity.Variable_seq_perf_measure_3.Equals(value))
      {
      SendPropertyChanging();
        Entity.Variable_seq_perf_measure_3 = value;
        SendPropertyChanged("Variable_seq_perf_measure_3");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Variable_seq_perf_measure_4
  {
    get { return Entity.Variable_seq_perf_measure_4; }
    set
    {
      if (!Entity.Variable_seq_perf_measure_4.Equals(value))
      {
      SendPropertyChanging();
        Entity.Variable_seq_perf_measure_4 = value;
        SendPropertyChanged("Variable_seq_perf_measure_4");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Variable_seq_perf_measure_5
  {
    get { return Entity.Variable_seq_perf_measure_5; }
    set
    {
      if (!Entity.Variable_seq_perf_measure_5.Equals(value))
      {
      // The fifth measure follows the same order: changing, then the write, then changed.
      SendPropertyChanging();
        Entity.Variable_seq_perf_measure_5 = value;
        SendPropertyChanged("Variable_seq_perf_measure_5");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public int Volume_data_method
  {
    get { return Entity.Volume_data_method; }
    set
    {
      if (!Entity.Volume_data_method.Equals(value))
      {
      SendPropertyChanging();
        Entity.Volume_data_method = value;
        SendPropertyChanged("Volume_data_method");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public bool Is_ped_in_volume_display
  {
    get { return Entity.Is_ped_in_volume_display; }
    set
    {
      // Comparing before the write keeps repeated assignments of the same flag from sending
      // notifications.
      if (!Entity.Is_ped_in_volume_display.Equals(value))
      {
      SendPropertyChanging();
        Entity.Is_ped_in_volume_display = value;
        SendPropertyChanged("Is_ped_in_volume_display");
      }
    }
  }

  
  [System.Runtime.Serialization.DataMember]
  public string Costunit
  {
    get { return Entity.Costunit; }
    set
    {
      // Costunit uses the same content comparison as the other strings, so a null-to-text change
      // notifies, but reassigning equal text does not.
      if (Entity.Costunit != value)
      {
      SendPropertyChanging();
        Entity.Costunit = value;
        SendPropertyChanged("Costunit");
      }
    }
  }
    }
}
