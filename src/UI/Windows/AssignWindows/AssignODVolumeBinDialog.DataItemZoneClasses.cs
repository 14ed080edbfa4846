/*
 * Holds the per-zone row items behind a WPF-bound volume grid, plus a plain container of
 * string-keyed zone volumes and zone objects. DataItemZone raises a changing notification before
 * each property write and a changed notification after it, so bound controls can refresh. Its
 * Volume setter also pushes the new value into the attached AssignTripMatrixZoneODMC.
 * ZoneMC_PropertyChanged pulls that object's Volume back through the same setter. Both event types
 * use lock-free add and remove accessors.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.ComponentModel;
using AlroVex.SI.Utilities;
using System.Collections.Generic;
using AlroVex.SI.Graphics;
using System.Windows.Controls;
using System;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        public partial class DataItemZoneLabel : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// Builds the shared changing arguments once for the label type, before any instance
            /// raises a notification.
            /// </summary>
            static DataItemZoneLabel()
            {
                emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

            }
        }

        public class DataItemZone : INotifyPropertyChanging, INotifyPropertyChanged
        {
            private bool isEventHandlerSet;
            static DataItemZone()
            {
                // One arguments instance with no property name is reused for every
                // PropertyChanging raised by any zone.
                emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
            }

            public DataItemZone()
            {
                // This assignment goes through the Volume setter, but no handlers are attached yet
                // and zoneMC is still null, so it only stores 0.0.
                Volume = 0.0;
                isUpdateFromSourceZoneMC = false; ;
                isEventHandlerSet = false;
            }

            public string rowHeaderName;
            public string RowHeaderName
            {
                get { return rowHeaderName; }
                set
                {
                    // Listeners are told before the field changes, so they can still read the old
                    // name.
                    SendPropertyChanging();
                    rowHeaderName = value;
                    SendPropertyChanged("RowHeaderName");
                }
            }

            private double volume;
            private bool isUpdateFromSourceZoneMC;
            private AssignTripMatrixZoneODMC zoneMC;

            public double Volume
            {
                get { return volume; }
                set
                {
                    SendPropertyChanging();
                    volume = value;

                    // The zone object stores single precision, so a value such as 0.1 is held as
                    // about 0.10000000149 there.
                    if (zoneMC != null)
                        zoneMC.Volume = (float)value;

                    SendPropertyChanged("Volume");
                }
            }


            /// <summary>
            /// Mirrors the zone object's Volume into this row whenever that object reports a Volume
            /// change; other property names are ignored.
            /// </summary>
            private void ZoneMC_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
              

                if (e.PropertyName == "Volume")
                {
                    isUpdateFromSourceZoneMC = true;
                    // Going through the setter raises this row's own notifications and writes the
                    // value back into zoneMC.
                    Volume = zoneMC.Volume;

                }
            }

            /// <summary>
            /// These position fields are plain fields, so changing them raises no notification and
            /// bound views will not refresh.
            /// </summary>
            public int ZoneRowNumber;
            public int ZoneColumnNumber;
            public int ZoneMaxRowNumber;
            public int ZoneMaxColumnNumber;



            public AssignTripMatrixZoneODMC ZoneMC
            {
                get { return zoneMC; }
                set
                {
                    SendPropertyChanging();
                    // Swapping the zone object does not copy its Volume into this row; the two
                    // sync only through later Volume writes or Volume change events.
                    zoneMC = value;
                    SendPropertyChanged("ZoneMC");
                }
            }

            private bool isEnabled;
            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }
                set
                {
                    SendPropertyChanging();
                    isEnabled = value;
                    SendPropertyChanged("IsEnabled");
                }
            }

            private static PropertyChangingEventArgs emptyChangingEventArgs;
            private PropertyChangingEventHandler propertyChangingHandler;
            public event PropertyChangingEventHandler PropertyChanging
            {
                // Each pass combines onto the handler list it last read. CompareExchange stores
                // the result only if the field still holds that list, otherwise the loop retries
                // with the newer list, so concurrent subscribers are not lost.
                add
                {
                    var old = propertyChangingHandler;
                    PropertyChangingEventHandler comparison;
                    do
                    {
                        comparison = old;
                        var combination = Delegate.Combine(comparison, value);
                        old = System.Threading.Interlocked.CompareExchange(ref propertyChangingHandler, (PropertyChangingEventHandler)combination, comparison);
                    } while (old != comparison);
                }
                remove
                {
                    var old = propertyChangingHandler;
                    PropertyChangingEventHandler comparison;
                    do
                    {
                        comparison = old;
                        // Removing a delegate that was never added leaves the list as it is, and
                        // the exchange still succeeds.
                        var removal = Delegate.Remove(comparison, value);
                        old = System.Threading.Interlocked.CompareExchange(ref propertyChangingHandler, (PropertyChangingEventHandler)removal, comparison);
                    } while (old != comparison);
                }
            }

            private PropertyChangedEventHandler propertyChangedHandler;
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    var old = propertyChangedHandler;
                    PropertyChangedEventHandler comparison;
                    do
                    {
                        comparison = old;
                        // Same retry loop as PropertyChanging, applied to the changed-handler
                        // list.
                        var combination = Delegate.Combine(comparison, value);
                        old = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, (PropertyChangedEventHandler)combination, comparison);
                    } while (old != comparison);
                }
                remove
                {
                    var old = propertyChangedHandler;
                    PropertyChangedEventHandler comparison;
                    do
                    {
                        comparison = old;
                        var removal = Delegate.Remove(comparison, value);
                        old = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, (PropertyChangedEventHandler)removal, comparison);
                    } while (old != comparison);
                }
            }

            protected virtual void SendPropertyChanging()
            {
                // Raises the shared nameless arguments, so listeners cannot tell which property is
                // about to change.
                if (propertyChangingHandler != null) propertyChangingHandler(this, emptyChangingEventArgs);
            }

            protected virtual void SendPropertyChanged(string propertyName)
            {
                // Allocates new arguments on each call so that listeners receive the exact
                // property name.
                if (propertyChangedHandler != null) propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Groups two lookups that share string keys: one maps a key to a volume, the other to its
        /// zone object.
        /// </summary>
        private class DataItemZones
        {

            public Dictionary<string, double> zoneVolumeDict { get; set; }
            public Dictionary<string, AssignTripMatrixZoneODMC> zoneMCDict { get; set; }

            public DataItemZones()
            {
                // Both dictionaries start empty rather than null, so callers can add to them right
                // after construction.
                zoneVolumeDict = new Dictionary<string, double>();
                zoneMCDict = new Dictionary<string, AssignTripMatrixZoneODMC>();
            }
        }
    }
}
