/*
 * Defines bindable item classes for the fixed-route volume bin dialog: a route selection entry, a
 * route name label and a route ID/MC label. Each notifying setter raises PropertyChanging, stores
 * the new value, then raises PropertyChanged with a property name, so listeners see the change
 * before and after the field is written. Setters do not compare old and new values, so both events
 * fire on every assignment, even an unchanged one. Changing notifications reuse a static argument
 * object whose property name is empty, so handlers of that event cannot tell which property is
 * about to change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        public partial class DataItemRouteSelection : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// Raises the changing event, stores the flag, then raises the changed event as
            /// "IsSelected", so a bound check box updates even when the same value is assigned
            /// again.
            /// </summary>
            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    this.SendPropertyChanging();
                    isSelected = value;
                    this.SendPropertyChanged("IsSelected");
                }
            }

            /// <summary>
            /// Follows the same changing, store, changed order as IsSelected, and reports its
            /// change under the name "IsMCsShown".
            /// </summary>
            public bool IsMCsShown
            {
                get { return isMCsShown; }
                set
                {
                    this.SendPropertyChanging();
                    isMCsShown = value;
                    this.SendPropertyChanged("IsMCsShown");
                }
            }

            /// <summary>
            /// Starts Content as an empty string rather than null.
            /// </summary>
            public DataItemRouteSelection()
            {
                Content = "";
            }

            // The handlers of the two change events, kept in fields so the accessors below can
            // swap them atomically.
            private PropertyChangingEventHandler changingHandlers;
            private PropertyChangedEventHandler changedHandlers;

            /// <summary>
            /// Subscribing and unsubscribing use a compare-and-swap loop instead of a lock. If
            /// another thread replaces the handler list between the read and the swap, the swap
            /// fails and the loop retries on the newer list, so no concurrent subscription is lost.
            /// </summary>
            public event PropertyChangingEventHandler PropertyChanging
            {
                add
                {
                    PropertyChangingEventHandler current = changingHandlers;
                    PropertyChangingEventHandler previous;
                    do
                    {
                        previous = current;
                        // If no handler is registered yet, previous is null and Delegate.Combine
                        // returns value itself.
                        PropertyChangingEventHandler combined = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
                        // CompareExchange writes combined only if the field still holds previous,
                        // and it always returns the field's prior content. The two references
                        // differ only when another thread got in first, and that difference is
                        // what triggers the retry.
                        current = System.Threading.Interlocked.CompareExchange(ref changingHandlers, combined, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove
                {
                    PropertyChangingEventHandler current = changingHandlers;
                    PropertyChangingEventHandler previous;
                    do
                    {
                        previous = current;
                        // Delegate.Remove drops the last matching occurrence of value. Removing
                        // the only handler yields null, which SendPropertyChanging treats as
                        // having no subscribers.
                        PropertyChangingEventHandler reduced = (PropertyChangingEventHandler)Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref changingHandlers, reduced, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Invokes the backing field directly, because an event with custom accessors cannot be
            /// invoked by name. It passes the shared empty-name args rather than the name of the
            /// changing property.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                if ((this.changingHandlers != null))
                {
                    this.changingHandlers(this, emptyChangingEventArgs);
                }
            }

            /// <summary>
            /// Uses the same lock-free subscription loop as PropertyChanging, but on the
            /// changed-handler field.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    PropertyChangedEventHandler current = changedHandlers;
                    PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref changedHandlers, combined, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove
                {
                    PropertyChangedEventHandler current = changedHandlers;
                    PropertyChangedEventHandler previous;
                    do
                    {
                        previous = current;
                        PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref changedHandlers, reduced, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Builds new args on each call, so the given propertyName reaches every subscriber. A
            /// null handler field means nothing is raised.
            /// </summary>
            protected virtual void SendPropertyChanged(String propertyName)
            {
                if ((this.changedHandlers != null))
                {
                    this.changedHandlers(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }



        /// <summary>
        /// Unlike DataItemRouteSelection, this label uses plain field-like events, so subscribing
        /// needs no hand-written accessors.
        /// </summary>
        public class DataItemRouteNameLabel : INotifyPropertyChanging, INotifyPropertyChanged
        {
            private object fixedRoute = null;

            private string content = null;
            public string Content
            {
                get { return content; }
                set
                {
                    this.SendPropertyChanging();
                    content = value;
                    this.SendPropertyChanged("content");
                }
            }

            /// <summary>
            /// Grid position values are plain public fields. Assigning them raises no events, so
            /// bindings on them do not refresh by themselves.
            /// </summary>
            public int RouteItemRowNumber = 0;
            public int RouteItemColumnNumber = 0;

            public int RouteItemMaxRowNumber = 0;
            public int RouteItemLastRowInRouteNumber = 0;

            /// <summary>
            /// Writing this public field directly skips both notifications. Only the IsEnabled
            /// setter raises them.
            /// </summary>
            public bool isEnabled = false;

            public bool IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    this.SendPropertyChanging();
                    isEnabled = value;
                    this.SendPropertyChanged("IsEnabled");
                }
            }

            /// <summary>
            /// Replacing the ItemSource reference notifies listeners, but adding to or removing
            /// from the existing collection does not go through this setter.
            /// </summary>
            private System.Collections.IEnumerable itemSource = null;
            public System.Collections.IEnumerable ItemSource
            {
                get { return itemSource; }
                set
                {
                    this.SendPropertyChanging();
                    itemSource = value;
                    this.SendPropertyChanged("ItemSource");
                }
            }

            /// <summary>
            /// FixedRoute is typed as object, so callers must cast it to whatever route type they
            /// stored.
            /// </summary>
            public object FixedRoute
            {
                get { return fixedRoute; }
                set
                {
                    this.SendPropertyChanging();
                    fixedRoute = value;
                    this.SendPropertyChanged("FixedRoute");
                }
            }

            public DataItemRouteNameLabel()
            {
                Content = "";
            }

            public event PropertyChangingEventHandler PropertyChanging;

            /// <summary>
            /// A single static instance serves every label, and its empty name is passed for all
            /// changing notifications.
            /// </summary>
            private static PropertyChangingEventArgs emptyChangingEventArgs =
                new PropertyChangingEventArgs(String.Empty);

            protected virtual void SendPropertyChanging()
            {
                if ((this.PropertyChanging != null))
                {
                    this.PropertyChanging(this, emptyChangingEventArgs);
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Creates args carrying propertyName on each call and does nothing when no handler is
            /// attached.
            /// </summary>
            protected virtual void SendPropertyChanged(String propertyName)
            {
                if ((this.PropertyChanged != null))
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }


        public partial class DataItemRouteIDMCLabel : INotifyPropertyChanging, INotifyPropertyChanged
        {
            private object fixedRoute = null;
            /// <summary>
            /// Holds the display-content kind for this label. Unlike the members that have setters,
            /// it raises no change events.
            /// </summary>
            private enumSIFixedRouteIDMCDisplayContent contentType;

            private string content = null;
            public string Content
            {
                get { return content; }
                set
                {
                    this.SendPropertyChanging();
                    content = value;
                    this.SendPropertyChanged("content");
               }
            }

            public int RouteItemRowNumber = 0;
            public int RouteItemColumnNumber = 0;

            public int RouteItemMaxRowNumber = 0;
            public int RouteItemLastRowInRouteNumber = 0;

            public bool isEnabled = false;

            /// <summary>
            /// This class keeps its own static empty-name args, which are used for its changing
            /// notifications.
            /// </summary>
            private static PropertyChangingEventArgs emptyChangingEventArgs =
                new PropertyChangingEventArgs(String.Empty);

            /// <summary>
            /// Notifies around the write in the same order as the other items: changing first, then
            /// store, then changed as "FixedRoute".
            /// </summary>
            public object FixedRoute
            {
                get { return fixedRoute; }
                set
                {
                    this.SendPropertyChanging();
                    fixedRoute = value;
                    this.SendPropertyChanged("FixedRoute");
                }
            }
        }
    }
}
