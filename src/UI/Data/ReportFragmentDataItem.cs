/*
 * Holds one report fragment's settings in a serializable form. Each property setter raises
 * PropertyChanging before a real change and PropertyChanged after it, and raises neither when the
 * new value equals the current one. The DataMember orders fix the serialized member order from 1
 * to 11. The fragment group is not serialized. It is looked up on first read from one of four
 * static lists on ReportFragmentDataContainer, chosen by ReportFragmentGroupID, and then kept in a
 * private field.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.Data {
	#region ReportFragmentDataItem class

	/// <summary>
    /// A report fragment with its display settings and its report fragment group
    /// </summary>
    [DataContract]
    public class ReportFragmentDataItem : INotifyPropertyChanged, INotifyPropertyChanging {

		#region Table fields

		/// <summary>
		/// Has no DataMember attribute, so it starts null after deserialization and is filled the
		/// first time ReportFragmentGroup is read.
		/// </summary>
		private ReportFragmentGroup _ReportFragmentGroup;

		private int _ReportFragmentID;
		private string _Name;
		private string _ShortName;
		private string _NameResourceString;
		private int _Position;
		private int _ReportDataType;
		private int _ReportFragmentGroupID;
		/// <summary>
		/// These defaults apply to instances built through the constructor. The flags are nullable,
		/// so null is a third state separate from true and false.
		/// </summary>
		private bool? _HasSummary = true;
		private bool? _HasFootnotes = true;
		private bool? _HasLegend = true;
		private bool? _HasOutputByMovementClass = false;

		[DataMember(Order = 1)]
		public int ReportFragmentID {

			get => _ReportFragmentID;
			set {
                
                // This guard means assigning the current value raises no events at all.
                if (_ReportFragmentID != value) {
                   
                    // The changing event carries an empty property name, so listeners learn that
                    // something will change but not which property. Only the changed event names
                    // it.
                    SendPropertyChanging();
                    
                    _ReportFragmentID = value;
					
                    SendPropertyChanged("ReportFragmentID");
                }

            }
        }
		
		[DataMember(Order = 2)]
		public string Name {

            get => _Name;
            set {
                
                // String inequality compares content, so an equal string in a different instance
                // raises nothing. A change from null to an empty string does count as a change.
                if (_Name != value) {
                   
                    SendPropertyChanging();
                    
                    _Name = value;
                    SendPropertyChanged("Name");
                }

            }
        }
		
		[DataMember(Order = 3)]
		public string ShortName {

            get => _ShortName;
            set {
                
                if (_ShortName != value) {
                   
                    SendPropertyChanging();
                    
                    _ShortName = value;
                    SendPropertyChanged("ShortName");
                }

            }
        }
		
		[DataMember(Order = 4)]
		public string NameResourceString {

            get => _NameResourceString;
            set {
                
                if (_NameResourceString != value) {
                   
                    SendPropertyChanging();
                    
                    _NameResourceString = value;
                    SendPropertyChanged("NameResourceString");
                }

            }
        }
		
		[DataMember(Order = 5)]
		public int Position {

            get => _Position;
            set {
                
                if (_Position != value) {
                   
                    SendPropertyChanging();
                    
                    _Position = value;
                    SendPropertyChanged("Position");
                }

            }
        }
		
		[DataMember(Order = 6)]
		public int ReportDataType {

            get => _ReportDataType;
            set {
                
                if (_ReportDataType != value) {
                   
                    SendPropertyChanging();
                    
                    _ReportDataType = value;
                    SendPropertyChanged("ReportDataType");
                }

            }
        }
		
		[DataMember(Order = 7)]
		public int ReportFragmentGroupID {

            get => _ReportFragmentGroupID;
            set {
                
                if (_ReportFragmentGroupID != value) {
                   
                    SendPropertyChanging();
                    
                    _ReportFragmentGroupID = value;
                    SendPropertyChanged("ReportFragmentGroupID");
                }

            }
        }
		
        [DataMember(Order = 8)]
		public bool? HasSummary {

			get => _HasSummary;
			set {

				// Nullable comparison treats null as different from false, so going from null to
				// false raises both events.
				if (_HasSummary != value) {

					SendPropertyChanging();

					_HasSummary = value;

					SendPropertyChanged("HasSummary");
				}

			}
		}

        [DataMember(Order = 9)]
		public bool? HasFootnotes {

			get => _HasFootnotes;
			set {

				if (_HasFootnotes != value) {

					SendPropertyChanging();

					_HasFootnotes = value;

					SendPropertyChanged("HasFootnotes");
				}

			}
		}

        [DataMember(Order = 10)]
		public bool? HasLegend {

			get => _HasLegend;
			set {

				if (_HasLegend != value) {

					SendPropertyChanging();

					_HasLegend = value;

					SendPropertyChanged("HasLegend");
				}

			}
		}

		[DataMember(Order = 11)]
		public bool? HasOutputByMovementClass {

			get => _HasOutputByMovementClass;
			set {

				if (_HasOutputByMovementClass != value) {

					SendPropertyChanging();

					_HasOutputByMovementClass = value;

					SendPropertyChanged("HasOutputByMovementClass");
				}

			}
		}

        #endregion

        public ReportFragmentGroup ReportFragmentGroup {

			get {

                // The lookup runs only while the cache is null. Once a group is found, it is kept
                // even if ReportFragmentGroupID changes later, because the ID setter does not
                // clear it.
                if (_ReportFragmentGroup == null) {

                    // Integer division picks the list from the hundreds part of the ID. For
                    // example, 105 / 100 = 1 selects the site list, 250 the network list, 399 the
                    // route list and 412 the assign list. IDs from 0 to 99, or 500 and up, match
                    // no branch and return null.
                    if ((ReportFragmentGroupID / 100) == 1) {

						// FirstOrDefault yields null when no group in the list has this ID, so the
						// search runs again on every read until a match appears.
						_ReportFragmentGroup = ReportFragmentDataContainer.SiteReportFragmentGroupList.FirstOrDefault(o => o.ReportFragmentGroupID == ReportFragmentGroupID);
					}

                    else if ((ReportFragmentGroupID / 100) == 2) {

						_ReportFragmentGroup = ReportFragmentDataContainer.NetworkReportFragmentGroupList.FirstOrDefault(o => o.ReportFragmentGroupID == ReportFragmentGroupID);
					}

					else if ((ReportFragmentGroupID / 100) == 3) {

						_ReportFragmentGroup = ReportFragmentDataContainer.RouteReportFragmentGroupList.FirstOrDefault(o => o.ReportFragmentGroupID == ReportFragmentGroupID);
					}

					else if ((ReportFragmentGroupID / 100) == 4) {

						_ReportFragmentGroup = ReportFragmentDataContainer.AssignReportFragmentGroupList.FirstOrDefault(o => o.ReportFragmentGroupID == ReportFragmentGroupID);
                    }
                }

                return _ReportFragmentGroup;
			}
		}

        public ReportFragmentDataItem() {
        }

        #region Event handling

		public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// One shared args instance with an empty name is reused for every changing notification on
        /// every item.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging() {

            // The event is raised only when it has subscribers. Without them, setters just store
            // the value.
            if ((PropertyChanging != null)) {

                PropertyChanging(this, emptyChangingEventArgs);
            }

        }

        protected virtual void SendPropertyChanged(String propertyName) {

            if (PropertyChanged != null) {

                // A new args object is built per call so that each notification carries the name
                // of the changed property.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        #endregion
    }

    #endregion
}
