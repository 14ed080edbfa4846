/*
 * A bindable row for one origin-destination zone pair in the selector control. Its trip volume is
 * read from an assigned trip matrix, either for one movement class or summed over all classes. Its
 * selection state is stored in a shared zone selection object. Every property setter raises
 * PropertyChanging before the change and PropertyChanged after it.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Interaction logic for AssignODSelectorControl.xaml
	/// </summary>
	public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
	{
		public partial class ZoneSelectionItem : INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler PropertyChanged;
		}

		public partial class DataItemZoneOD : INotifyPropertyChanging, INotifyPropertyChanged
		{
			private bool isEventHandlerSet;

			private AssignZoneODSelection odSelection;

			private AssignTripMatrix tripMatrix;

			private double tripVolume;

			private bool isAlwaysZeroVolume;

			private int movementClass;

			/// <summary>
			/// refreshVolume matches matrix entries against this field and DestinationZone, so set
			/// both zones before TripMatrix or MovementClass. The zone ID and name getters read
			/// them without null checks.
			/// </summary>
			public AssignZone OriginZone;

			public AssignZone DestinationZone;

			private bool isSelected;

			/// <summary>
			/// Built once in the static constructor and reused for every PropertyChanging
			/// notification.
			/// </summary>
			private static PropertyChangingEventArgs emptyChangingEventArgs;

			public AssignZoneODSelection ODSelection
			{
				get
				{
					return odSelection;
				}
				set
				{
					SendPropertyChanging();
					odSelection = value;
					SendPropertyChanged("ODSelection");
					// IsSelected is also notified because its getter reads from the selection
					// object.
					SendPropertyChanged("IsSelected");
				}
			}

			public string OriginZoneID => OriginZone.ID;

			public string OriginZoneName => OriginZone.Name;

			public string DestinationZoneID => DestinationZone.ID;

			public string DestinationZoneName => DestinationZone.Name;

			public AssignTripMatrix TripMatrix
			{
				get
				{
					return tripMatrix;
				}
				set
				{
					SendPropertyChanging();
					tripMatrix = value;
					// The field is assigned before refreshVolume reads it through the property.
					refreshVolume();
					SendPropertyChanged("TripMatrix");
				}
			}

			public int MovementClass
			{
				get
				{
					return movementClass;
				}
				set
				{
					SendPropertyChanging();
					movementClass = value;
					refreshVolume();
					SendPropertyChanged("MovementClass");
				}
			}

			/// <summary>
			/// Finds the matrix entry whose zones match this pair. Class 0 sums all class volumes:
			/// classes with 3 and 5 give 8. Any other class takes only that class's volume, so
			/// class 2 gives the class 2 entry's volume.
			/// </summary>
			public void refreshVolume()
			{
				double? num;
				if (MovementClass != 0)
				{
					num = TripMatrix?.SortedZoneODs.FirstOrDefault((AssignTripMatrixZoneOD z) => z.DestinationZone == DestinationZone && z.OriginZone == OriginZone)?.SortedMatrixZoneODMCs.FirstOrDefault((AssignTripMatrixZoneODMC odmc) => odmc.MCClass == MovementClass)?.Volume;
				}
				else
				{
					num = TripMatrix?.SortedZoneODs.FirstOrDefault((AssignTripMatrixZoneOD z) => z.DestinationZone == DestinationZone && z.OriginZone == OriginZone)?.SortedMatrixZoneODMCs.Sum((AssignTripMatrixZoneODMC odmc) => odmc.Volume);
				}
				// With no matrix, no matching pair or no matching class, the result is null and
				// tripVolume keeps its previous value.
				if (num.HasValue)
				{
					tripVolume = num.Value;
				}
				SendPropertyChanged("TripVolume");
			}

			public double TripVolume => tripVolume;

			public bool IsSelected
			{
				get
				{
					if (odSelection == null)
					{
						return false;
					}
					// A default all-zones selection counts every pair as selected.
					if (odSelection.IsDefaultAllZonesOD)
					{
						return true;
					}
					// The isSelected field is never read here; the shared selection object
					// decides.
					return odSelection.GetODIsSelected(OriginZone, DestinationZone);
				}
				set
				{
					SendPropertyChanging();
					isSelected = value;
					// Without a selection object, the value is kept only in the field and the
					// getter still returns false.
					if (odSelection != null)
					{
						odSelection.SetODIsSelected(OriginZone, DestinationZone, isSelected);
					}
					SendPropertyChanged("IsSelected");
				}
			}

			public bool IsAlwaysZeroVolume
			{
				get
				{
					return isAlwaysZeroVolume;
				}
				set
				{
					SendPropertyChanging();
					isAlwaysZeroVolume = value;
					SendPropertyChanged("IsAlwaysZeroVolume");
				}
			}

			public DataItemZoneOD()
			{
				isEventHandlerSet = false;
			}

			public event PropertyChangingEventHandler PropertyChanging;

			public event PropertyChangedEventHandler PropertyChanged;

			protected virtual void SendPropertyChanging()
			{
				this.PropertyChanging?.Invoke(this, emptyChangingEventArgs);
			}

			protected virtual void SendPropertyChanged(string propertyName)
			{
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}

			static DataItemZoneOD()
			{
				emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
			}
		}
	}
}
