/*
 * Holds per-zone values for the dialog's OD volume bin grids and keeps them in step with
 * AssignTripMatrixZoneODMC objects. When a DataItemZone has a ZoneMC attached, its Volume,
 * RouteVolume and RouteVolumeGrowthRate setters copy each new value into that object. It also
 * subscribes to the object's PropertyChanged, so a Volume change made there is copied back. Every
 * notifying setter raises PropertyChanging with an empty property name before the write and
 * PropertyChanged with the property's name after it. DataItemZones only bundles two string-keyed
 * dictionaries, created empty.
 */
using CommunityToolkit.Mvvm.Input;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, GongSolutions.Wpf.DragDrop.IDropTarget
    {
        #region ODDataItemZone 
        /// <summary>
        /// RouteDialogで使うODVolume　Binのゾーン設定用クラス。
        /// </summary>
        public partial class DataItemZoneLabel : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// Builds the shared empty-name argument once per type, so raising PropertyChanging
            /// allocates nothing.
            /// </summary>
            static DataItemZoneLabel()
            {
                emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
            }

            /// <summary>
            /// Raises PropertyChanging with an empty property name, so listeners learn that
            /// something will change but not which property; nothing is raised when there are no
            /// subscribers.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                if ((PropertyChanging != null))
                    PropertyChanging(this, emptyChangingEventArgs);
            }

            protected virtual void SendPropertyChanged(string propertyName)
            {
                if ((PropertyChanged != null))
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        /// <summary>
        /// RouteDialogで使うZoneDataItemのゾーン設定用クラス。AssignTripMatrixZoneODMCとは値を同期させる。
        /// </summary>
        public class DataItemZone : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// True only while ZoneMC_PropertyChanged is attached to the current zoneMC, so the
            /// ZoneMC setter never detaches a handler it did not attach.
            /// </summary>
            bool isEventHandlerSet = false;

            private double volume;
            private double routeVolume;
            private float routeVolumeGrowthRate;
            private bool isUpdateFromSourceZoneMC = false;

            private AlroVex.SI.Data.AssignTripMatrixZoneODMC zoneMC;

            /// <summary>
            /// These are plain fields that start at zero, and writing them raises no change
            /// notifications.
            /// </summary>
            public int ZoneRowNumber = new int();
            public int ZoneColumnNumber = new int();
            public int ZoneMaxRowNumber = new int();
            public int TableGroupNumber = new int();
            public int ZoneMaxColumnNumber = new int();
            /// <summary>
            /// The width of a zone column of the square matrix grids (as the grids set it).
            /// </summary>
            public static readonly double DataGridZonesColumnWidth = 50;
            private bool isEnabled = new bool();
            public string rowHeaderName;
            /// <summary>
            /// One instance is reused for every PropertyChanging raised by any DataItemZone.
            /// </summary>
            private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

            public string RowHeaderName
            {
                get { return rowHeaderName; }
                set
                {
                    this.SendPropertyChanging();
                    this.rowHeaderName = value;
                    this.SendPropertyChanged("RowHeaderName");
                }
            }

            public double Volume
            {
                get { return volume; }
                set
                {
                    // Listeners are told before both the local field and the attached zoneMC
                    // change.
                    this.SendPropertyChanging();
                    this.volume = value;
                    if (zoneMC != null)
                        zoneMC.Volume = (float)value;
                    this.SendPropertyChanged("Volume");
                }
            }

            public double RouteVolume
            {
                get { return routeVolume; }
                set
                {
                    this.SendPropertyChanging();
                    this.routeVolume = value;
                    // Same mirroring as Volume, also narrowed to float, but the handler never
                    // copies RouteVolume back from zoneMC.
                    if (zoneMC != null)
                        zoneMC.RouteVolume = (float)value;
                    this.SendPropertyChanged("RouteVolume");
                }
            }

            public float RouteVolumeGrowthRate
            {
                get { return routeVolumeGrowthRate; }
                set
                {
                    this.SendPropertyChanging();
                    this.routeVolumeGrowthRate = value;
                    if (zoneMC != null)
                        zoneMC.RouteVolumeGrowthRate = value;
                    this.SendPropertyChanged("RouteVolumeGrowthRate");
                }

            }


            public AlroVex.SI.Data.AssignTripMatrixZoneODMC ZoneMC
            {
                get { return zoneMC; }
                set
                {
                    this.SendPropertyChanging();
                    // Detaches from the outgoing object first, so its later Volume changes no
                    // longer reach this item.
                    if (this.zoneMC != null && this.isEventHandlerSet)
                    {
                        this.zoneMC.PropertyChanged -= ZoneMC_PropertyChanged;
                        this.isEventHandlerSet = false;
                    }
                    // Replacing the object copies no values either way; the new zoneMC and this
                    // item keep whatever values they held until one of them is set again.
                    this.zoneMC = value;
                    // Assigning null leaves the item unsubscribed, and the value setters then
                    // change only local fields.
                    if (this.zoneMC != null)
                    {
                        this.zoneMC.PropertyChanged += ZoneMC_PropertyChanged;
                        this.isEventHandlerSet = true;
                    }
                    this.SendPropertyChanged("ZoneMC");
                }
            }

            public bool IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    this.SendPropertyChanging();
                    this.isEnabled = value;
                    this.SendPropertyChanged("IsEnabled");
                }
            }

            #region Constructor
            /// <summary>
            /// These setters run while zoneMC is null, so only the backing fields change, and
            /// nobody has subscribed yet to hear the events.
            /// </summary>
            public DataItemZone()
            {
                this.Volume = 0;
                this.RouteVolume = 0;
                this.RouteVolumeGrowthRate = 0;
                this.isUpdateFromSourceZoneMC = false;
                this.isEventHandlerSet = false;
            }
            #endregion

            #region Event Handler
            /// <summary>
            /// Only "Volume" is copied back; other property names from zoneMC are ignored, and its
            /// float value is widened to double on assignment.
            /// </summary>
            private void ZoneMC_PropertyChanged(object? sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Volume")
                {
                    this.isUpdateFromSourceZoneMC = true;
                    // This goes through the public setter, so this item's listeners are notified
                    // and the value is written to zoneMC again.
                    this.Volume = this.zoneMC.Volume;
                }
            }
            #endregion

            public event PropertyChangingEventHandler PropertyChanging;
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Same contract as DataItemZoneLabel's helper: an empty property name before the
            /// change, with no event when there are no subscribers.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                if ((PropertyChanging != null))
                    PropertyChanging(this, emptyChangingEventArgs);
            }
            /// <summary>
            /// A new argument is allocated for each raise because it carries the property name.
            /// </summary>
            protected virtual void SendPropertyChanged(string propertyName)
            {
                if ((PropertyChanged != null))
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// ZoneDataItemのゾーンデータ格納用クラス
        /// </summary>
        private class DataItemZones
        {
            // [zoneVolumeDict]
            private Dictionary<string, Tuple<double, double>> _zoneVolumeDict;
            /// <summary>
            /// What the two doubles in each tuple mean is decided by the code that fills the
            /// dictionary.
            /// </summary>
            public Dictionary<string, Tuple<double, double>> zoneVolumeDict
            { get { return _zoneVolumeDict; } set { _zoneVolumeDict = value; } }

            // [zoneMCDict]
            private Dictionary<string, AlroVex.SI.Data.AssignTripMatrixZoneODMC> _zoneMCDict;
            /// <summary>
            /// Holds zone objects by string key; a duplicate key in Add throws, while the indexer
            /// overwrites the existing entry.
            /// </summary>
            public Dictionary<string, AlroVex.SI.Data.AssignTripMatrixZoneODMC> zoneMCDict
            { get { return _zoneMCDict; } set { _zoneMCDict = value; } }

            /// <summary>
            /// Both dictionaries start empty rather than null; they are only null if a caller
            /// assigns null through a setter.
            /// </summary>
            public DataItemZones()
            {
                zoneVolumeDict = new Dictionary<string, Tuple<double, double>>();
                zoneMCDict = new Dictionary<string, AlroVex.SI.Data.AssignTripMatrixZoneODMC>();
            }
        }
        #endregion
    }
}
