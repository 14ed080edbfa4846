/*
 * Defines two change-notifying data items for the dialog: a route ID/MC label and a route MC cell.
 * Each property setter raises PropertyChanging, stores the new value, then raises PropertyChanged
 * with the property's name, so a bound view sees the change from both sides. Subscribing and
 * unsubscribing go through lock-free compare-exchange loops, so handlers added or removed at the
 * same moment on different threads are not lost. A static constructor in each class builds one
 * shared empty-name PropertyChangingEventArgs that every changing notification reuses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Microsoft.Win32;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        public partial class DataItemRouteIDMCLabel : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// Raises both notifications on every assignment, even when the new value equals the
            /// stored one.
            /// </summary>
            public bool IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    SendPropertyChanging();
                    this.isEnabled = value;
                    this.SendPropertyChanged("IsEnabled");
                }
            }

            /// <summary>
            /// Same notify-store-notify order as IsEnabled; the content type is stored as given,
            /// with no check of its value.
            /// </summary>
            public enumSIFixedRouteIDMCDisplayContent ContentType
            {
                get { return contentType; }
                set
                {
                    SendPropertyChanging();
                    this.contentType = value;
                    this.SendPropertyChanged("ContentType");
                }
            }

            /// <summary>
            /// Starts Content as an empty string rather than null.
            /// </summary>
            public DataItemRouteIDMCLabel()
            {
                Content = "";
            }

            // The handlers of the two change events, kept in fields so the accessors below can
            // swap them atomically.
            private PropertyChangingEventHandler propertyChangingHandler;
            private PropertyChangedEventHandler propertyChangedHandler;

            /// <summary>
            /// The add accessor snapshots the current handler list, builds a combined list from it,
            /// and installs it only if the field still holds that snapshot. If another thread
            /// changed the field first, CompareExchange returns the newer list and the loop retries
            /// with it. For example, with field A, thread 1 builds A+X while thread 2 stores A+Y;
            /// thread 1's exchange fails, returns A+Y, and the next pass stores A+Y+X.
            /// </summary>
            public event PropertyChangingEventHandler PropertyChanging
            {
                add
                {
                    PropertyChangingEventHandler argCompareTocs = this.propertyChangingHandler;
                    PropertyChangingEventHandler previous;
                    do
                    {
                        previous = argCompareTocs;
                        PropertyChangingEventHandler c0 = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
                        argCompareTocs = Interlocked.CompareExchange(ref this.propertyChangingHandler, c0, previous);
                    }
                    while ((object)argCompareTocs != previous);
                }

                // Delegate.Remove drops the last occurrence of value from the list; when value is
                // not subscribed, the list comes back unchanged and the exchange stores the same
                // list again.
                remove
                {
                    PropertyChangingEventHandler argCompareTocs = propertyChangingHandler;
                    PropertyChangingEventHandler pceh;
                    do
                    {
                        pceh = argCompareTocs;
                        argCompareTocs = Interlocked.CompareExchange(ref this.propertyChangingHandler, (PropertyChangingEventHandler)Delegate.Remove(pceh, value), pceh);
                    }
                    while ((object)argCompareTocs != pceh);
                }
            }

            /// <summary>
            /// Same compare-exchange retry pattern as PropertyChanging, applied to the
            /// PropertyChanged handler field.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler pceh = this.propertyChangedHandler;
                    PropertyChangedEventHandler c0;
                    do
                    {
                        c0 = pceh;
                        pceh = Interlocked.CompareExchange(ref this.propertyChangedHandler, (PropertyChangedEventHandler)Delegate.Combine(c0, value), c0);
                    }
                    while ((object)pceh != c0);
                }

                remove
                {
                    PropertyChangedEventHandler myEventHandler;
                    PropertyChangedEventHandler c0 = propertyChangedHandler;
                    do
                    {
                        myEventHandler = c0;
                        c0 = Interlocked.CompareExchange( ref this.propertyChangedHandler, (PropertyChangedEventHandler)Delegate.Remove(myEventHandler, value), myEventHandler);
                    }
                    while (c0 != myEventHandler);
                }
            }

            /// <summary>
            /// Copies the handler list to a local, so the null check and the call use the same
            /// snapshot even if a handler is removed in between. Subscribers get the shared
            /// empty-name args, so they cannot tell which property is about to change.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                var h = this.propertyChangingHandler;
                if (h != null)
                    h(this, emptyChangingEventArgs);
            }

            /// <summary>
            /// Builds a new PropertyChangedEventArgs per call, carrying the name passed by the
            /// setter.
            /// </summary>
            protected virtual void SendPropertyChanged(System.String propertyName)
            {
                if (this.propertyChangedHandler != null)
                    this.propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Runs once before the class is first used, so the shared changing args exist before
            /// any setter can fire.
            /// </summary>
            static DataItemRouteIDMCLabel()
            {
                DataItemRouteIDMCLabel.emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
            }
        }

        /// <summary>
        /// Suppresses the IDE0051 analyzer rule for the whole class.
        /// </summary>
        [SuppressMessage("CodeQuality", "IDE0051")]
        public class DataItemRouteMC : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// One instance shared by all items of this class and reused for every PropertyChanging
            /// notification.
            /// </summary>
            private static PropertyChangingEventArgs emptyChangingEventArgs;
            /// <summary>
            /// Backing fields for the two events; the accessors below replace them only through
            /// Interlocked.CompareExchange.
            /// </summary>
            private PropertyChangingEventHandler PropertyChangingEvent;
            private PropertyChangedEventHandler PropertyChangedEvent;
            private enumSIFixedRouteMCDisplayContent contentType;
            private double numericContent;
            private object routeMC;
            /// <summary>
            /// These position counters are plain public fields, all starting at 0; writing them
            /// raises no notification, so a bound view will not see changes to them.
            /// </summary>
            public int RouteItemMaxRowNumber = 0;
            public int RouteItemRowNumber = 0;
            public int RouteItemColumnNumber = 0;
            public int RouteItemLastRowInRouteNumber = 0;
            // General item data
            private bool isEnabled;
            /// <summary>
            /// Set to 10 when ContentType becomes FlowScale; switching to another content type
            /// leaves it at 10.
            /// </summary>
            private double minValue;

            /// <summary>
            /// Notifies on every assignment, including the one made by the constructor.
            /// </summary>
            public double NumericContent
            {
                get { return numericContent; }
                set
                {
                    SendPropertyChanging();
                    this.numericContent = value;
                    this.SendPropertyChanged("NumericContent");
                }
            }

            /// <summary>
            /// minValue is updated between the two notifications, so PropertyChanged handlers
            /// already see the new minimum alongside the new content type.
            /// </summary>
            public enumSIFixedRouteMCDisplayContent ContentType
            {
                get { return contentType; }
                set
                {
                    SendPropertyChanging();
                    this.contentType = value;
                    if (value == enumSIFixedRouteMCDisplayContent.FlowScale)
                    {
                        minValue = 10;
                    }
                    this.SendPropertyChanged("ContentType");
                }

            }

            /// <summary>
            /// Held as object, so any value is accepted and stored as given.
            /// </summary>
            public object RouteMC
            {
                get { return routeMC; }
                set
                {
                    SendPropertyChanging();
                    this.routeMC = value;
                    this.SendPropertyChanged("RouteMC");
                }
            }

            /// <summary>
            /// Same notify-store-notify order as the other setters; the value is not compared with
            /// the old one.
            /// </summary>
            public bool IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    SendPropertyChanging();
                    this.isEnabled = value;
                    this.SendPropertyChanged("IsEnabled");
                }
            }

            /// <summary>
            /// Assigns through the NumericContent setter, but no handler can be subscribed yet, so
            /// both notifications find a null list and do nothing.
            /// </summary>
            public DataItemRouteMC()
            {
                NumericContent = 0;
            }

            /// <summary>
            /// Same compare-exchange retry loop as the label class: combine with the snapshot,
            /// install only if unchanged, otherwise retry with the list CompareExchange returned.
            /// </summary>
            public event PropertyChangingEventHandler PropertyChanging
            {
                add
                {
                    PropertyChangingEventHandler myEventHandler;
                    PropertyChangingEventHandler c0 = this.PropertyChangingEvent;
                    do
                    {
                        myEventHandler = c0;
                        c0 = Interlocked.CompareExchange( ref this.PropertyChangingEvent, (PropertyChangingEventHandler)Delegate.Combine(myEventHandler, value),
                            myEventHandler);
                    }
                    while ((object)c0 != myEventHandler);
                }
                // Removing an unsubscribed handler leaves the list as it was; the loop still
                // finishes after one successful exchange.
                remove
                {
                    PropertyChangingEventHandler pceh;
                    PropertyChangingEventHandler c0 = PropertyChangingEvent;
                    do
                    {
                        pceh = c0;
                        c0 = Interlocked.CompareExchange(ref this.PropertyChangingEvent, (PropertyChangingEventHandler)Delegate.Remove(
                            pceh, value), pceh);
                    }
                    while ((object)c0 != pceh);
                }
            }

            /// <summary>
            /// Same lock-free pattern for the PropertyChanged handler field.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler c0 = this.PropertyChangedEvent;
                    PropertyChangedEventHandler pceh;
                    do
                    {
                        pceh = c0;
                        c0 = Interlocked.CompareExchange(ref this.PropertyChangedEvent, (PropertyChangedEventHandler)Delegate.Combine(pceh,
                            value), pceh);
                    }
                    while ((object)c0 != pceh);
                }

                // Retries until the removal is applied to the list current at exchange time.
                remove
                {
                    PropertyChangedEventHandler c0 = this.PropertyChangedEvent;
                    PropertyChangedEventHandler pceh;
                    do
                    {
                        pceh = c0;
                        c0 = Interlocked.CompareExchange(ref this.PropertyChangedEvent, (PropertyChangedEventHandler)
                            Delegate.Remove(pceh, value), pceh);
                    }
                    while ((object)c0 != pceh);
                }
            }

            /// <summary>
            /// Local copy keeps the null check and the call on one snapshot; the shared args carry
            /// an empty property name.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                var h = this.PropertyChangingEvent;
                if (h != null)
                    h(this, emptyChangingEventArgs);
            }

            /// <summary>
            /// Also reads the handler once into a local before testing and calling it.
            /// </summary>
            protected virtual void SendPropertyChanged(System.String propertyName)
            {
                var h = this.PropertyChangedEvent;
                if (h != null)
                    h(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Creates the shared changing args once, before the first instance or static member of
            /// the class is used.
            /// </summary>
            static DataItemRouteMC()
            {
                DataItemRouteMC.emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
            }
        }
    }
}
