using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.ComponentModel;

namespace AlroVex.SI.UI.UserSettings
{
  /// <summary>
  /// Represents a set of categories for serialization
  /// </summary>
  [DataContract]
  public class CategoriesSerializationContainer : INotifyPropertyChanging, INotifyPropertyChanged
  {
    #region [Public Properties]

    /// <summary>
    /// Represents the minimum viable SI version to read data serialized by this version of SI
    /// </summary>
    [DataMember(Order = 1)]
    public string MinViableVersion
    {
      get
      {
        return _MinViableVersion;
      }
      set
      {
        // Setting the same value again raises no events. The comparison is ordinal, so a change in
        // letter case alone still counts as a change.
        if (_MinViableVersion != value)
        {
          // PropertyChanging is raised before the field is written, so listeners still see the old
          // value. PropertyChanged is raised after the write, so they see the new one.
          SendPropertyChanging();
          _MinViableVersion = value;
          SendPropertyChanged("MinViableVersion");
        }
      }
    }

    /// <summary>
    /// Version used to save the XML file
    /// </summary>
    [DataMember(Order = 2)]
    public string VersionString
    {
      get
      {
        return _VersionString;
      }
      set
      {
        if (_VersionString != value)
        {
          SendPropertyChanging();
          _VersionString = value;
          SendPropertyChanged("VersionString");
        }
      }
    }

    /// <summary>
    /// Collection of categories
    /// </summary>
    [DataMember(Order = 3, EmitDefaultValue = false)]
    public HashSet<Category> Categories
    {
      get
      {
        return _Categories;
      }
      set
      {
        // This compares references, not contents. Assigning a different set with the same items
        // still raises both events, while changes made inside the current set raise none.
        if (_Categories != value)
        {
          SendPropertyChanging();
          _Categories = value;
          SendPropertyChanged("Categories");
        }
      }
    }

    #endregion

    #region [Constructors]

    /// <summary>
    /// Constructor
    /// </summary>
    public CategoriesSerializationContainer()
    {
      Initialize();
    }

    /// <summary>
    /// Initializes the class. It is called by the constructors and
    /// after the deserialization, when the constructor is not executed
    /// </summary>
    private void Initialize()
    {
      // The set starts empty rather than null. Because Categories has EmitDefaultValue = false, a
      // null set is left out of the file when saving, and on reading this empty set is what
      // remains.
      _Categories = new HashSet<Category>();
    }

    /// <summary>
    /// Initializes the class after the deserialization
    /// </summary>
    /// <param name="context">Streaming context</param>
    [OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
      // DataContractSerializer creates the object without running the constructor, so this hook is
      // the only place the set gets created before members are read. Without it, a file that
      // leaves out Categories would leave the property null.
      Initialize();
    }

    #endregion

    #region [Private methods]

    /// <summary>
    /// Explicit event PropertyChanging (for WCF serialization)
    /// </summary>
    public event PropertyChangingEventHandler PropertyChanging
    {
      add
      {
        PropertyChangingEventHandler handler1 = this.propertyChangingHandler;
        PropertyChangingEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Combine(handler2, value);
          // CompareExchange publishes the combined delegate only if the field still holds the
          // snapshot taken in handler2; if another thread changed it in between, the loop retries
          // with the newer value, so no concurrent subscription is lost.
          handler1 = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
      remove
      {
        PropertyChangingEventHandler handler1 = this.propertyChangingHandler;
        PropertyChangingEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Remove(handler2, value);
          handler1 = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
    }

    /// <summary>
    /// Explicit event PropertyChanged (for WCF serialization)
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        PropertyChangedEventHandler handler1 = this.propertyChangedHandler;
        PropertyChangedEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
          handler1 = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
      remove
      {
        PropertyChangedEventHandler handler1 = this.propertyChangedHandler;
        PropertyChangedEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
          handler1 = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
    }

    /// <summary>
    /// Sends an event of type PropertyChanging, invoking the methods that subscribed to it.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
      // The handler is read from the field twice, so a subscriber removed on another thread
      // between the check and the call can leave a null delegate to invoke. Both events run on the
      // thread that calls the setter.
      if ((propertyChangingHandler != null))
      {
        // One shared instance with an empty name serves every PropertyChanging call. Listeners
        // learn that something is about to change but not which property.
        propertyChangingHandler(this, emptyChangingEventArgs);
      }
    }

    /// <summary>
    /// Sends an event of type PropertyChanged, invoking the methods that subscribed to it.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName)
    {
      if ((propertyChangedHandler != null))
      {
        propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    #region [Declarations]

    /// <summary>
    /// This is static and shared by all containers. It is only read, never changed, so sharing it
    /// is fine.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    private PropertyChangingEventHandler propertyChangingHandler;
    private PropertyChangedEventHandler propertyChangedHandler;
    private string _MinViableVersion;
    private string _VersionString;
    private HashSet<Category> _Categories;

    #endregion
  }


  /// <summary>
  /// Represents a category
  /// </summary>
  [DataContract]
  public class Category : INotifyPropertyChanging, INotifyPropertyChanged
  {
    #region [Public Properties]

    /// <summary>
    /// Name of the category
    /// </summary>
    [DataMember]
    public string Name
    {
      get
      {
        return _Name;
      }
      set
      {
        // Setting the same name again raises no events. The comparison is ordinal, so a change in
        // letter case alone still counts as a change.
        if (_Name != value)
        {
          SendPropertyChanging();
          _Name = value;
          SendPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Position of the category in the tree control where it is displayed
    /// </summary>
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
          // Position values are not checked for range or for uniqueness against other categories,
          // so any int, including a negative one, is accepted.
          SendPropertyChanging();
          _Position = value;
          SendPropertyChanged("Position");
        }
      }
    }

    /// <summary>
    /// True if the Category has been identified as a duplicate of another
    /// one in the UserSettings file (at least in terms of Name).
    /// </summary>
    public bool IsDuplicate
    {
      get
      {
        return _isDuplicate;
      }
      set
      {
        if (_isDuplicate != value)
        {
          SendPropertyChanging();
          _isDuplicate = value;
          SendPropertyChanged("IsDuplicate");
        }
      }
    }

    #endregion

    #region [Constructors]

    /// <summary>
    /// Constructor
    /// </summary>
    public Category()
    {
      // Initialize is empty here. It is kept only so the constructor and the deserialization hook
      // follow the same pattern as the container.
      Initialize();
    }

    /// <summary>
    /// Initializes the class. It is called by the constructors and
    /// after the deserialization, when the constructor is not executed
    /// </summary>
    private void Initialize()
    {
    }

    /// <summary>
    /// Initializes the class after the deserialization
    /// </summary>
    /// <param name="context">Streaming context</param>
    [OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
      Initialize();
    }

    #endregion

    #region [Private methods]

    /// <summary>
    /// Explicit event PropertyChanging (for WCF serialization)
    /// </summary>
    public event PropertyChangingEventHandler PropertyChanging
    {
      add
      {
        PropertyChangingEventHandler handler1 = this.propertyChangingHandler;
        PropertyChangingEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Combine(handler2, value);
          // This is the same lock-free retry as in the container: Combine or Remove builds a new
          // delegate, which is published only if the field has not changed since it was read.
          handler1 = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
      remove
      {
        PropertyChangingEventHandler handler1 = this.propertyChangingHandler;
        PropertyChangingEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Remove(handler2, value);
          handler1 = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
    }

    /// <summary>
    /// Explicit event PropertyChanged (for WCF serialization)
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        PropertyChangedEventHandler handler1 = this.propertyChangedHandler;
        PropertyChangedEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
          handler1 = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
      remove
      {
        PropertyChangedEventHandler handler1 = this.propertyChangedHandler;
        PropertyChangedEventHandler handler2;
        do
        {
          handler2 = handler1;
          PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
          handler1 = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
        }
        while (handler1 != handler2);
      }
    }

    /// <summary>
    /// Sends an event of type PropertyChanging, invoking the methods that subscribed to it.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
      if ((propertyChangingHandler != null))
      {
        // All Category instances share one empty-named args object, so listeners cannot tell which
        // property is about to change.
        propertyChangingHandler(this, emptyChangingEventArgs);
      }
    }

    /// <summary>
    /// Sends an event of type PropertyChanged, invoking the methods that subscribed to it.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName)
    {
      if ((propertyChangedHandler != null))
      {
        // A new args object is created for each notification so the property name reaches the
        // listener.
        propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    #region [Declarations]

    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    private string _Name;
    private int _Position;
    private PropertyChangingEventHandler propertyChangingHandler;
    private PropertyChangedEventHandler propertyChangedHandler;
    /// <summary>
    /// The explicit false only states the intent. The field would default to false even without it.
    /// </summary>
    private bool _isDuplicate = false;

    #endregion
  }
}
