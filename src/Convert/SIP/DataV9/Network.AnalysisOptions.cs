/*
 * Exposes a set of analysis settings on Network as read-write properties that forward to the
 * fields of the same name on Entity and keep no state of their own. Each setter compares the
 * incoming value with the stored one. Only when they differ does it raise a changing notification,
 * write through to Entity, and then raise a changed notification naming the property. Assigning an
 * equal value leaves Entity untouched and raises nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    #region Class: Network
    
    public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Projected properties: Entities.ProjectDB.Network

        /// <summary>
        /// DataMember opts the property into data contract serialization, and deserializing assigns
        /// through the setter, so an incoming value that differs is written to Entity and raises
        /// both notifications.
        /// </summary>
        [DataMember]
        public int NetworkType
        {
            // Reads straight from Entity with no cached copy, so a value written to Entity
            // directly shows up here but raises no notification.
            get => Entity.NetworkType;
            set
            {
                // The equality guard means setting NetworkType to 3 twice in a row notifies only
                // on the first call.
                if (Entity.NetworkType != value)
                {
                    // Raised before the write, so a handler that reads NetworkType at this point
                    // still gets the old value.
                    SendPropertyChanging();
                    Entity.NetworkType = value;
                    // Raised after the write with the name taken from nameof, so renaming the
                    // property keeps the notified name in step, and handlers reading the property
                    // now see the new value.
                    SendPropertyChanged(nameof(NetworkType));
                }
            }
        }

        [DataMember]
        public int LOSMethod
        {
            get => Entity.LOSMethod;
            set
            {
                if(Entity.LOSMethod != value)
                {
                    SendPropertyChanging();
                    // Every setter in this class uses the same changing, write, changed order,
                    // which listeners rely on to see the old value first and the new one second.
                    Entity.LOSMethod = value;
                    SendPropertyChanged(nameof(LOSMethod));
                }
            }
        }

        [DataMember]
        public int LOSTarget
        {
            get => Entity.LOSTarget;
            set
            {
                if (Entity.LOSTarget != value)
                {
                    SendPropertyChanging();
                    Entity.LOSTarget = value;
                    SendPropertyChanged(nameof(LOSTarget));
                }
            }
        }

        [DataMember]
        public int Peakflowperiod
        {
            get => Entity.Peakflowperiod;
            set
            {
                if(Entity.Peakflowperiod != value)
                {
                    SendPropertyChanging();
                    Entity.Peakflowperiod = value;
                    SendPropertyChanged(nameof(Peakflowperiod));
                }
            }
        }

        [DataMember]
        public int Site_los_method
        {
            get => Entity.Site_los_method;
            set
            {
                if (Entity.Site_los_method != value)
                {
                    SendPropertyChanging();
                    Entity.Site_los_method = value;
                    SendPropertyChanged(nameof(Site_los_method));
                }
            }
        }

        [DataMember]
        public int Performance_measure
        {
            get => Entity.Performance_measure;
            set
            {
                if (Entity.Performance_measure != value)
                {
                    SendPropertyChanging();
                    Entity.Performance_measure = value;
                    SendPropertyChanged(nameof(Performance_measure));
                }
            }
        }

        [DataMember]
        public int Percentile_queue_option
        {
            get => Entity.Percentile_queue_option;
            set
            {
                // Each setter touches only its own field, so setting Percentile_queue_option
                // neither checks nor changes Percentile_queue, and callers must keep any
                // relationship between the two.
                if (Entity.Percentile_queue_option != value)
                {
                    SendPropertyChanging();
                    Entity.Percentile_queue_option = value;
                    SendPropertyChanged(nameof(Percentile_queue_option));
                }
            }
        }

        [DataMember]
        public int Percentile_queue
        {
            get => Entity.Percentile_queue;
            set
            {
                if (Entity.Percentile_queue != value)
                {
                    SendPropertyChanging();
                    Entity.Percentile_queue = value;
                    SendPropertyChanged(nameof(Percentile_queue));
                }
            }
        }

        [DataMember]
        public float HoursPerYear
        {
            get => Entity.HoursPerYear;
            set
            {
                // The float comparison is exact, so 1.5f and 1.25f differ and notify. Because NaN
                // never equals itself, assigning NaN when NaN is already stored raises both
                // notifications every time.
                if(Entity.HoursPerYear != value)
                {
                    SendPropertyChanging();
                    Entity.HoursPerYear = value;
                    SendPropertyChanged(nameof(HoursPerYear));
                }
            }
        }

        [DataMember]
        public string CostUnit
        {
            get => Entity.CostUnit;
            set
            {
                // String != compares contents, not references, so an equal string built elsewhere
                // causes no notification. Null and empty count as different, so moving from null
                // to "" raises both.
                if(Entity.CostUnit != value)
                {
                    SendPropertyChanging();
                    Entity.CostUnit = value;
                    SendPropertyChanged(nameof(CostUnit));
                }
            }
        }

        [DataMember]
        public int PlatoonDispersionMethod
        {
            get => Entity.PlatoonDispersionMethod;
            set
            {
                if(Entity.PlatoonDispersionMethod != value)
                {
                    SendPropertyChanging();
                    Entity.PlatoonDispersionMethod = value;
                    SendPropertyChanged(nameof(PlatoonDispersionMethod));
                }
            }
        }

        [DataMember]
        public bool IsPlatoonDispersionApplied
        {
            get => Entity.IsPlatoonDispersionApplied;
            set
            {
                // For a bool only a real flip passes the guard, so false to true notifies once and
                // a repeated true does nothing.
                if(Entity.IsPlatoonDispersionApplied != value)
                {
                    SendPropertyChanging();
                    Entity.IsPlatoonDispersionApplied = value;
                    SendPropertyChanged(nameof(IsPlatoonDispersionApplied));
                }
            }
        }

        [DataMember]
        public bool IsShortlaneQueueStorageRatioIncl
        {
            get => Entity.IsShortlaneQueueStorageRatioIncl;
            set
            {
                if(Entity.IsShortlaneQueueStorageRatioIncl != value)
                {
                    SendPropertyChanging();
                    Entity.IsShortlaneQueueStorageRatioIncl = value;
                    SendPropertyChanged(nameof(IsShortlaneQueueStorageRatioIncl));
                }
            }
        }

        [DataMember]
        public int MaxIterations
        {
            get => Entity.MaxIterations;
            set
            {
                // No range check is made, so zero or negative counts are stored on Entity exactly
                // as given.
                if(Entity.MaxIterations != value)
                {
                    SendPropertyChanging();
                    Entity.MaxIterations = value;
                    SendPropertyChanged(nameof(MaxIterations));
                }
            }
        }

        [DataMember]
        public float StoppingDxPercent
        {
            get => Entity.StoppingDxPercent;
            set
            {
                // As with HoursPerYear, any exact difference passes the guard, including tiny
                // rounding differences left by arithmetic on the incoming value.
                if(Entity.StoppingDxPercent != value)
                {
                    SendPropertyChanging();
                    Entity.StoppingDxPercent = value;
                    SendPropertyChanged(nameof(StoppingDxPercent));
                }
            }
        }

        [DataMember]
        public float LBWeightCurrent
        {
            get => Entity.LBWeightCurrent;
            set
            {
                // A new projected property should follow this pattern, with DataMember plus the
                // guarded changing, write, changed setter, to be serialized and observed the same
                // way.
                if(Entity.LBWeightCurrent != value)
                {
                    SendPropertyChanging();
                    Entity.LBWeightCurrent = value;
                    SendPropertyChanged(nameof(LBWeightCurrent));
                }
            }
        }

        #endregion Projected properties: Entities.ProjectDB.Network
    }
    
    #endregion Class: Network
}
