/*
 * A serializable report template entry that holds an ordinal position and an identifier. Changing
 * Position raises changing and changed notifications around the assignment, but only when the
 * value differs. Id is assigned a new Guid on construction and can be replaced through its setter.
 * The data contract writes Position first, then Id.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.Data;

[DataContract]
public class PageBreakItem : INotifyPropertyChanging, INotifyPropertyChanged, IReportTemplateItem
{
    #region INotifyPropertyChanging  &  INotifyPropertyChanged

    public event PropertyChangingEventHandler PropertyChanging;
    /// <summary>
    /// One static instance with an empty property name is shared by every changing event, so
    /// listeners learn that a change is coming but not which property.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new(String.Empty);
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    protected virtual void SendPropertyChanging()
    {
        PropertyChanging?.Invoke(this, emptyChangingEventArgs);
    }
    
    protected virtual void SendPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    private int _Position;
    private Guid _Id;

    [DataMember(Order = 1)]
    public int Position
    { 
        get => _Position; 
        set 
        {
            // Assigning the current value returns without raising either event.
            if (_Position != value) 
            {
                SendPropertyChanging();
                _Position = value;
                SendPropertyChanged("Position");
            }
        }
    }

    #region IReportTemplateItem implementation

    [DataMember(Order = 2)]
    public Guid Id { get => _Id; set => _Id = value; }
    
    public PageBreakItem()
    {
        _Id = Guid.NewGuid();
    }
    
    #endregion
}
