using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;
using System;

namespace AlroVex.SI.Convert.SIP.DataV9;

/// <summary>
/// Class Network.
/// Implements the <see cref="System.ComponentModel.INotifyPropertyChanging" />
/// Implements the <see cref="System.ComponentModel.INotifyPropertyChanged" />
/// </summary>
/// <seealso cref="System.ComponentModel.INotifyPropertyChanging" />
/// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// Gets or sets the created by company.
    /// </summary>
    /// <value>The created by company.</value>
    [DataMember]
    public string Created_by_company
    {
        // The value is not cached on this wrapper. Every read goes to Entity, so a write made
        // directly on the stored record shows here at once. If Entity is null, every getter and
        // setter in this class throws.
        get => Entity.Created_by_company;
        set
        {
            // String != compares contents, not references, so an equal string from another source
            // raises no notification. Null and an empty string still differ, so setting "" over
            // null counts as a change.
            if (Entity.Created_by_company != value)
            {
                {
                    // This is raised before the stored record is written, so a handler that reads
                    // Created_by_company through the getter still sees the old value. Moving it
                    // after the write would hand those handlers the new value.
                    SendPropertyChanging();
                    // Entity is the only place the value lives. Writing it between the two
                    // notifications keeps one change to one Changing/Changed pair.
                    Entity.Created_by_company = value;
                    // The name passed here must match the property name exactly. If it drifts
                    // after a rename, listeners bound by name stop updating without any error.
                    SendPropertyChanged("Created_by_company");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the created by version.
    /// </summary>
    /// <value>The created by version.</value>
    [DataMember]
    public string Created_version
    {
        get => Entity.Created_version;
        set
        {
            // A version string that differs only in letter case is treated as a change.
            if (Entity.Created_version != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Created_version = value;
                    SendPropertyChanged("Created_version");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the created by license ID.
    /// </summary>
    /// <value>The created by license ID.</value>
    [DataMember]
    public int Created_by_license_ID
    {
        get => Entity.Created_by_license_ID;
        set
        {
            // Ints compare by value. Writing back the current ID, including 0, is a no-op and
            // raises nothing.
            if (Entity.Created_by_license_ID != value)
            {
                {
                    SendPropertyChanging();
                    // No range check is made on the ID. A negative or otherwise out-of-range
                    // number is stored and serialized as given.
                    Entity.Created_by_license_ID = value;
                    SendPropertyChanged("Created_by_license_ID");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the created by license category.
    /// </summary>
    /// <value>The created by license category.</value>
    [DataMember]
    public int Created_by_license_category
    {
        get => Entity.Created_by_license_category;
        set
        {
            // Category, type, expiry type, level and source application type are plain ints here.
            // Any value passes the setter unchanged, and only inequality with the stored value
            // matters.
            if (Entity.Created_by_license_category != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Created_by_license_category = value;
                    SendPropertyChanged("Created_by_license_category");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the created by license type.
    /// </summary>
    /// <value>The created by license type.</value>
    [DataMember]
    public int Created_by_license_type
    {
        get => Entity.Created_by_license_type;
        set
        {
            if (Entity.Created_by_license_type != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Created_by_license_type = value;
                    SendPropertyChanged("Created_by_license_type");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the type of the created by license expiry.
    /// </summary>
    /// <value>The type of the created by license expiry.</value>
    [DataMember]
    public int Created_by_license_expiry_type
    {
        get => Entity.Created_by_license_expiry_type;
        set
        {
            if (Entity.Created_by_license_expiry_type != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Created_by_license_expiry_type = value;
                    SendPropertyChanged("Created_by_license_expiry_type");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the created by license level.
    /// </summary>
    /// <value>The created by license level.</value>
    [DataMember]
    public int Created_by_license_level
    {
        get => Entity.Created_by_license_level;
        set
        {
            if (Entity.Created_by_license_level != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Created_by_license_level = value;
                    SendPropertyChanged("Created_by_license_level");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the type of the created by source application.
    /// </summary>
    /// <value>The type of the created by source application.</value>
    [DataMember]
    public int Created_by_source_app_type
    {
        get => Entity.Created_by_source_app_type;
        set
        {
            if (Entity.Created_by_source_app_type != value)
            {
                {
                    // As with the other setters, the Changing notice comes first so handlers can
                    // still read the previous source application type.
                    SendPropertyChanging();
                    Entity.Created_by_source_app_type = value;
                    SendPropertyChanged("Created_by_source_app_type");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by date string.
    /// </summary>
    /// <value>The modified by date string.</value>
    [DataMember]
    public string Modified_date_string
    {
        // The modified date is kept as text and is not parsed. An empty or malformed string is
        // stored and serialized without any error.
        get => Entity.Modified_date_string;
        set
        {
            // Text is compared exactly. The same date written in another format counts as a change
            // and raises both notifications.
            if (Entity.Modified_date_string != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_date_string = value;
                    SendPropertyChanged("Modified_date_string");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by.
    /// </summary>
    /// <value>The modified by.</value>
    [DataMember]
    public string Modified_by
    {
        get => Entity.Modified_by;
        set
        {
            // Setting Modified_by leaves the modified date and company untouched. Callers that
            // want a consistent modification record must set each of those properties themselves.
            if (Entity.Modified_by != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by = value;
                    SendPropertyChanged("Modified_by");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by company.
    /// </summary>
    /// <value>The modified by company.</value>
    [DataMember]
    public string Modified_by_company
    {
        get => Entity.Modified_by_company;
        set
        {
            if (Entity.Modified_by_company != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by_company = value;
                    SendPropertyChanged("Modified_by_company");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by version.
    /// </summary>
    /// <value>The modified by version.</value>
    [DataMember]
    public string Modified_version
    {
        get => Entity.Modified_version;
        set
        {
            // Each Modified_* setter works on its own field. This property never reads or alters
            // its Created_* counterpart, so created data stays as it is unless it is set directly.
            if (Entity.Modified_version != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_version = value;
                    SendPropertyChanged("Modified_version");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by license ID.
    /// </summary>
    /// <value>The modified by license ID.</value>
    [DataMember]
    public int Modified_by_license_ID
    {
        get => Entity.Modified_by_license_ID;
        set
        {
            // Only an actual difference triggers the write. Repeating the same assignment, for
            // example during a second conversion pass, raises no extra notifications.
            if (Entity.Modified_by_license_ID != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by_license_ID = value;
                    SendPropertyChanged("Modified_by_license_ID");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by license category.
    /// </summary>
    /// <value>The modified by license category.</value>
    [DataMember]
    public int Modified_by_license_category
    {
        get => Entity.Modified_by_license_category;
        set
        {
            if (Entity.Modified_by_license_category != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by_license_category = value;
                    SendPropertyChanged("Modified_by_license_category");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by license type.
    /// </summary>
    /// <value>The modified by license type.</value>
    [DataMember]
    public int Modified_by_license_type
    {
        get => Entity.Modified_by_license_type;
        set
        {
            if (Entity.Modified_by_license_type != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by_license_type = value;
                    SendPropertyChanged("Modified_by_license_type");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the type of the modified by license expiry.
    /// </summary>
    /// <value>The type of the modified by license expiry.</value>
    [DataMember]
    public int Modified_by_license_expiry_type
    {
        get => Entity.Modified_by_license_expiry_type;
        set
        {
            if (Entity.Modified_by_license_expiry_type != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by_license_expiry_type = value;
                    SendPropertyChanged("Modified_by_license_expiry_type");
                }
            }
        }
    }



    /// <summary>
    /// Gets or sets the modified by license level.
    /// </summary>
    /// <value>The modified by license level.</value>
    [DataMember]
    public int Modified_by_license_level
    {
        get => Entity.Modified_by_license_level;
        set
        {
            if (Entity.Modified_by_license_level != value)
            {
                {
                    SendPropertyChanging();
                    Entity.Modified_by_license_level = value;
                    // The literal name must match Modified_by_license_level, or bindings on this
                    // property miss the update.
                    SendPropertyChanged("Modified_by_license_level");
                }
            }
        }
    }


}
