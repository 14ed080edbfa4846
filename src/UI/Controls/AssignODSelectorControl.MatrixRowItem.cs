/*
 * Nested helper types for the origin-destination selector control. DataItemZoneOD gains predicates
 * that match trip-matrix entries by zone pair or by movement class. MatrixRowItem groups the
 * DataItemZoneOD cells of one matrix row under an origin zone ID and raises change notifications
 * when its collection is replaced. TaggedDataGridCheckBoxColumn is a check-box column that carries
 * an AssignZone in a dependency property.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using Newtonsoft.Json;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Mapping;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for AssignODSelectorControl.xaml
    /// </summary>
    public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
    {
        public partial class DataItemZoneOD : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// Returns true only when both the destination and the origin zone of the entry equal
            /// this item's; a match on just one of them gives false.
            /// </summary>
            bool comparer(AssignTripMatrixZoneOD z)
            {

                if (z.DestinationZone == DestinationZone
                 && z.OriginZone == OriginZone)
                {
                    return true;
                }
                return false;
            }


            /// <summary>
            /// Applies the same origin-and-destination test as comparer.
            /// </summary>
            bool comparer2(AssignTripMatrixZoneOD z)
            {
                if (z.DestinationZone == DestinationZone 
                    && z.OriginZone == OriginZone)
                {
                    return true; 
                }
                return false;
            }

            /// <summary>
            /// Matches a movement-class entry whose MCClass equals this item's MovementClass.
            /// </summary>
            bool comparer3(AssignTripMatrixZoneODMC odmc)
            {
                return odmc.MCClass == MovementClass;
            }
        }

        public class MatrixRowItem : INotifyPropertyChanging, INotifyPropertyChanged
        {
            public string OriginZoneID { get; set; }
            private bool isEventHandlerSet;
            /// <summary>
            /// The setter raises PropertyChanging before the swap and PropertyChanged after it, so
            /// listeners see the old collection first. Only replacing the whole collection notifies
            /// here; adding or removing cells raises the collection's own events.
            /// </summary>
            public ObservableCollection<DataItemZoneOD> DataZoneODs
            {
                get { return dataZoneODs; }
                set 
                {
                    SendPropertyChanging(); 
                    dataZoneODs = value;
                    SendPropertyChanged("DataZoneODs");
                }
            }

            public MatrixRowItem(ObservableCollection<DataItemZoneOD> dataZoneODs, string originZoneID)
            {
                // Assigning through the property raises both events, but no listener can be
                // attached yet inside the constructor.
                DataZoneODs = dataZoneODs;
                OriginZoneID = originZoneID;
                isEventHandlerSet = false;
            }

            ObservableCollection<DataItemZoneOD> dataZoneODs;

            /// <summary>
            /// One shared instance that names no particular property, reused by every
            /// PropertyChanging notification.
            /// </summary>
            private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

            public event PropertyChangingEventHandler PropertyChanging;


            protected virtual void SendPropertyChanging()
            {
                if ((PropertyChanging != null))
                {
                    PropertyChanging(this, emptyChangingEventArgs);
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;


            protected virtual void SendPropertyChanged(String propertyName)
            {
                if ((PropertyChanged != null))
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        public class TaggedDataGridCheckBoxColumn : DataGridCheckBoxColumn
        {
            /// <summary>
            /// Registered as attached with a null default, so DestZone is null until set. The
            /// wrapper below stores the value in the dependency-property system, which lets it be
            /// set from XAML or bound.
            /// </summary>
            public static readonly DependencyProperty DestZoneProperty =
DependencyProperty.RegisterAttached("DestZone", typeof(AssignZone), typeof(TaggedDataGridCheckBoxColumn),
             new FrameworkPropertyMetadata(null));
            // Define the DestZone of the custom column.
            public AssignZone DestZone
            {
                // Get the DestZone.
                get { return (AssignZone)base.GetValue(DestZoneProperty); }
                // Set the DestZone.
                set { base.SetValue(DestZoneProperty, value); }
            }

        }
    }
}
