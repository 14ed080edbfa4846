/*
 * Exposes a group of numeric, boolean and text values of a Site as serializable properties that
 * read and write straight through to the wrapped Entity object, keeping no copy of their own. Each
 * setter compares the incoming value with the one the entity holds and returns early when they
 * match, so assigning the same value raises no notification. Otherwise it calls
 * SendPropertyChanging, writes the entity field, then calls SendPropertyChanged with the
 * property's name, so listeners see the change bracketed in that order.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9 {

    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged {

        /// <summary>
        /// DataMember marks the property for data contract serialization, and since the getter and
        /// setter pass through to Entity, serializing or deserializing a Site reads and writes the
        /// entity's field directly.
        /// </summary>
        [DataMember] public float Rou_stopline_setback_dist {
            get => Entity.Rou_stopline_setback_dist;
            set {
                // Float equality is exact: assigning 2.5 over 2.5 returns early, but 2.50001 over
                // 2.5 notifies, and because NaN never equals itself, assigning NaN runs the full
                // change sequence every time.
                if (Entity.Rou_stopline_setback_dist == value) return;
                // At this call the getter still returns the old value, since the entity field is
                // written only on the next line.
                SendPropertyChanging();
                Entity.Rou_stopline_setback_dist = value;
                // The name string must match the property's own name exactly, or a listener keyed
                // on the name would miss this update.
                SendPropertyChanged("Rou_stopline_setback_dist");
            }
        }
        /// <summary>
        /// Assigning the value already stored, such as 0 over 0, leaves the entity untouched and
        /// raises nothing.
        /// </summary>
        [DataMember] public int Rou_metered_start_loss {
            get => Entity.Rou_metered_start_loss;
            set {
                if (Entity.Rou_metered_start_loss == value) return;
                SendPropertyChanging();
                Entity.Rou_metered_start_loss = value;
                SendPropertyChanged("Rou_metered_start_loss");
            }
        }
        [DataMember] public int Rou_metered_end_gain {
            get => Entity.Rou_metered_end_gain;
            set {
                if (Entity.Rou_metered_end_gain == value) return;
                SendPropertyChanging();
                Entity.Rou_metered_end_gain = value;
                SendPropertyChanged("Rou_metered_end_gain");
            }
        }
        [DataMember] public float Rou_controlling_detector_setback_dist {
            get => Entity.Rou_controlling_detector_setback_dist;
            set {
                if (Entity.Rou_controlling_detector_setback_dist == value) return;
                SendPropertyChanging();
                Entity.Rou_controlling_detector_setback_dist = value;
                SendPropertyChanged("Rou_controlling_detector_setback_dist");
            }
        }
        [DataMember] public int Freeway_orientation {
            get => Entity.Freeway_orientation;
            set {
                if (Entity.Freeway_orientation == value) return;
                SendPropertyChanging();
                Entity.Freeway_orientation = value;
                SendPropertyChanged("Freeway_orientation");
            }
        }
        [DataMember] public int DiagnosticStatus {
            get => Entity.DiagnosticStatus;
            set {
                if (Entity.DiagnosticStatus == value) return;
                SendPropertyChanging();
                Entity.DiagnosticStatus = value;
                SendPropertyChanged("DiagnosticStatus");
            }
        }
        /// <summary>
        /// For a bool the guard means only a real flip, false to true or true to false, produces
        /// the changing and changed calls.
        /// </summary>
        [DataMember] public bool IsIncludedInProjectSummary {
            get => Entity.IsIncludedInProjectSummary;
            set {
                if (Entity.IsIncludedInProjectSummary == value) return;
                SendPropertyChanging();
                Entity.IsIncludedInProjectSummary = value;
                SendPropertyChanged("IsIncludedInProjectSummary");
            }
        }
        [DataMember] public string Created_date_string {
            get => Entity.Created_date_string;
            set {
                // String == compares content, not reference, so an equal string built elsewhere is
                // a no-op. Null over null also returns early, while null over an empty string
                // notifies because the two differ.
                if (Entity.Created_date_string == value) return;
                SendPropertyChanging();
                Entity.Created_date_string = value;
                SendPropertyChanged("Created_date_string");
            }
        }
        [DataMember] public string Created_by {
            get => Entity.Created_by;
            set {
                if (Entity.Created_by == value) return;
                SendPropertyChanging();
                Entity.Created_by = value;
                SendPropertyChanged("Created_by");
            }
        }
        [DataMember] public string Created_by_company {
            get => Entity.Created_by_company;
            set {
                if (Entity.Created_by_company == value) return;
                SendPropertyChanging();
                Entity.Created_by_company = value;
                SendPropertyChanged("Created_by_company");
            }
        }
        [DataMember] public string Created_version {
            get => Entity.Created_version;
            set {
                if (Entity.Created_version == value) return;
                SendPropertyChanging();
                Entity.Created_version = value;
                SendPropertyChanged("Created_version");
            }
        }
        /// <summary>
        /// These integers keep the same guard and notification order as the other properties, and
        /// the raw int is stored as given, with no range check.
        /// </summary>
        [DataMember] public int Created_by_license_ID {
            get => Entity.Created_by_license_ID;
            set {
                if (Entity.Created_by_license_ID == value) return;
                SendPropertyChanging();
                Entity.Created_by_license_ID = value;
                SendPropertyChanged("Created_by_license_ID");
            }
        }
        [DataMember] public int Created_by_license_category {
            get => Entity.Created_by_license_category;
            set {
                if (Entity.Created_by_license_category == value) return;
                SendPropertyChanging();
                Entity.Created_by_license_category = value;
                SendPropertyChanged("Created_by_license_category");
            }
        }
        [DataMember] public int Created_by_license_type {
            get => Entity.Created_by_license_type;
            set {
                if (Entity.Created_by_license_type == value) return;
                SendPropertyChanging();
                Entity.Created_by_license_type = value;
                SendPropertyChanged("Created_by_license_type");
            }
        }
        [DataMember] public int Created_by_license_expiry_type {
            get => Entity.Created_by_license_expiry_type;
            set {
                if (Entity.Created_by_license_expiry_type == value) return;
                SendPropertyChanging();
                Entity.Created_by_license_expiry_type = value;
                SendPropertyChanged("Created_by_license_expiry_type");
            }
        }
        /// <summary>
        /// Any property added to this group needs the DataMember attribute to be serialized and its
        /// own exact name string in SendPropertyChanged.
        /// </summary>
        [DataMember] public int Created_by_license_level {
            get => Entity.Created_by_license_level;
            set {
                if (Entity.Created_by_license_level == value) return;
                SendPropertyChanging();
                Entity.Created_by_license_level = value;
                SendPropertyChanged("Created_by_license_level");
            }
        }
    }
}
