/*
 * Holds five boolean trip-matrix options in an object that can be serialized as a data contract
 * and that raises change notifications. Each setter compares the new value with its backing field.
 * Only when the value really changes does it raise PropertyChanging, store the value, and then
 * raise PropertyChanged with the property's name. Initialize runs from the constructor and again
 * before deserialization, so both creation paths start from the same state. It currently sets
 * nothing, which leaves all five flags false.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public class Options_TripMatrix : INotifyPropertyChanging, INotifyPropertyChanged
    {
        static Options_TripMatrix()
        {
            // One PropertyChanging argument with an empty name is built once and reused for every
            // change, so handlers of that event are not told which property is changing.
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }

        public Options_TripMatrix()
            {
            Initialize();
            }

          /// <summary>
          /// Shared by every instance and never replaced after the static constructor assigns it.
          /// </summary>
          private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
          private bool _IsSelected_SquareMatrix;

          private bool _IsSelected_ColumnMatrixOD;

          private bool _IsSelected_ColumnMatrixDO;
          private bool _Include_Assign_Volumes;
          private bool _Include_Fixed_Volumes;

        [DataMember]
        public bool IsSelected_SquareMatrix { 
            get 
            { 
            return _IsSelected_SquareMatrix; 
            } 
            set
            {
                // Assigning the value the property already holds returns here, so neither event is
                // raised.
                if ((_IsSelected_SquareMatrix != value))
                {
                    // Changing fires before the field is written, so its handlers still read the
                    // old value; Changed fires after, when the getter already returns the new one.
                    this.SendPropertyChanging();
                    this._IsSelected_SquareMatrix = value;
                    this.SendPropertyChanged("IsSelected_SquareMatrix");
                }
            }
            }

        [DataMember]
        public bool IsSelected_ColumnMatrixOD { 
            get 
            {  
            return _IsSelected_ColumnMatrixOD;
            } 
            set
            {
                if ((_IsSelected_ColumnMatrixOD != value))
                {
                    this.SendPropertyChanging();
                    this._IsSelected_ColumnMatrixOD = value;
                    this.SendPropertyChanged("IsSelected_ColumnMatrixOD");
                }
            }
            }

        [DataMember]
        public bool IsSelected_ColumnMatrixDO { 
            get 
            {  
            return _IsSelected_ColumnMatrixDO; 
            } 
            set
            {
                if ((_IsSelected_ColumnMatrixDO != value))
                {
                    this.SendPropertyChanging();
                    this._IsSelected_ColumnMatrixDO = value;
                    this.SendPropertyChanged("IsSelected_ColumnMatrixDO");
                }
            }
            }

        [DataMember]
        public bool Include_Fixed_Volumes { 
            get 
            {  
            return _Include_Fixed_Volumes; 
            } 
            set
            {
                if ((_Include_Fixed_Volumes != value))
                {
                    this.SendPropertyChanging();
                    this._Include_Fixed_Volumes = value;
                    this.SendPropertyChanged("Include_Fixed_Volumes");
                }
            }
            }

        [DataMember]
        public bool Include_Assign_Volumes { 
            get 
            {  
            return _Include_Assign_Volumes; 
            } 
            set
            {
                if ((_Include_Assign_Volumes != value))
                {
                    this.SendPropertyChanging();
                    this._Include_Assign_Volumes = value;
                    this.SendPropertyChanged("Include_Assign_Volumes");
                }
            }
            }

#region INotifyPropertyChanged and INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the event is null, and this check skips the call instead of
            // throwing.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // A new argument is built on each call, carrying whatever name the setter passes
                // in.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

#region Initialize

        private void Initialize()
        {
        }

        /// <summary>
        /// The serializer calls this before it fills the members, because the constructor does not
        /// run on that path; members missing from the stream keep what Initialize leaves.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
            {
            Initialize();
            }
        #endregion

        }
}
