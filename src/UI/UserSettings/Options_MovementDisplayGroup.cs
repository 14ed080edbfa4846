/*
 * Holds a movement-display group's id, its sort position and its set of displays as a
 * data-contract settings entity with change notifications. Each column setter does nothing on an
 * equal value; otherwise it raises PropertyChanging, writes the field, then raises PropertyChanged
 * with the property's name. The display set is created in the constructor and again before
 * deserialization. The group's name is looked up once from the resource manager by matching id,
 * then cached.
 */
namespace AlroVex.SI.UI.UserSettings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using AlroVex.SI.Resources;

    [DataContract]
    public class Options_MovementDisplayGroup : INotifyPropertyChanging , INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Shared by every instance and built once in the static constructor; its empty property
        /// name signals a change without naming the property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        private int _MovementDisplayGroup_id;
        private int _Position;
        private HashSet<Options_MovementDisplay> _Options_MovementDisplays;

        #endregion
        public Options_MovementDisplayGroup()
        {
            Initialize();
        }

        #region Properties
        #region Columns (OnChanging)

        [DataMember]
        public int MovementDisplayGroup_id
        {
            get { return _MovementDisplayGroup_id; }
            set
            {
                if (_MovementDisplayGroup_id != value)
                {
                    // Raised before the write so listeners still read the old value.
                    SendPropertyChanging();
                    _MovementDisplayGroup_id = value;
                    SendPropertyChanged("MovementDisplayGroup_id");
                }
            }
        }
        [DataMember]
        public int Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    SendPropertyChanging();
                    _Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }



        #endregion
        #region Associations

        /// <summary>
        /// No setter exists, so callers change the group's displays by editing the returned set in
        /// place.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public HashSet<Options_MovementDisplay> Options_MovementDisplays
        {
            get { return this._Options_MovementDisplays; }
        }


        #endregion


        #endregion

        #region INotifyPropertyChanging and INotifyPropertyChanged
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
 
        #endregion

        #region Support & utilities

        private void Initialize()
        {
            _Options_MovementDisplays = new HashSet<Options_MovementDisplay>();
        }

        /// <summary>
        /// DataContractSerializer creates objects without running constructors, so without this
        /// hook the display set would be null after deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion

        #region Resource related
        private AlroVex.SI.Resources.Res_movementdisplay_group _resMovDisplayGroup;
        public AlroVex.SI.Resources.Res_movementdisplay_group ResMovDisplayGroup
        {
            get
            {
              // Only a found group is cached, so a missing id repeats the search on each read;
              // once a group is cached, later changes to MovementDisplayGroup_id do not refresh
              // it.
              if (_resMovDisplayGroup == null)
              {
                  _resMovDisplayGroup =
                    SIResourceManager.ResMovementDisplayGroups.FirstOrDefault(d => d.Movementdisplay_group_id ==
                        this.MovementDisplayGroup_id);
              }

              return _resMovDisplayGroup;
            }
        }

        public string Name
        {
            get
            {
                // A null name means no resource group matches this id.
                if (ResMovDisplayGroup == null)
                {
                    return null;
                }

                return ResMovDisplayGroup.Name;
            } 
        } 
        #endregion
        #region Preset FlowDirections

        static Options_MovementDisplayGroup()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }

        #endregion
    }

}
