/*
 * A WPF tab item that shows a user report for a project and keeps its report settings and source
 * collections in dependency properties. Change events from report data objects come in on any
 * thread and are moved onto the UI thread with Dispatcher.Invoke. Content-change events rebuild
 * the report through CreateReport, but only when the current UserReportOption is one that the
 * event belongs to. Input and output events are forwarded to the selection and output handlers.
 * Dispose releases inner objects, detaches the document's mouse handler and clears the source
 * collections.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem
    {
        #region Fields

        /// <summary>
        /// Each of these is assigned once, in the static constructor, before any instance exists,
        /// so the property wrappers below never see a null key.
        /// </summary>
        public static readonly DependencyProperty UserReportOptionProperty;
        public static readonly DependencyProperty IsAllInOneProperty;
        public static readonly DependencyProperty SelectedTemplateProperty;
        public static readonly DependencyProperty MovementClassProperty;
        public static readonly DependencyProperty SitesProperty;
        public static readonly DependencyProperty NetworksProperty;
        public static readonly DependencyProperty RoutesProperty;
        public static readonly DependencyProperty NetworkSitesProperty;
        public static readonly DependencyProperty AssignSchemesProperty;

        /// <summary>
        /// Created in the constructor before the XAML is loaded, so it is never null once an
        /// instance exists.
        /// </summary>
        private List<object> _objectToDisposeList;
        private List<List<SimpleDisplayLinkPopupInfo>> sPopupStates;

        #endregion

        #region Properties

        /// <summary>
        /// Selects which content-change events rebuild the report: 1, 5 and 6 react to site events,
        /// 2 and 4 to network events, 8 and 9 to assign-network events, and 3 to route events. The
        /// default of -1 matches none of them.
        /// </summary>
        public int UserReportOption
        {
            get { return (int)GetValue(UserReportOptionProperty); }
            set { SetValue(UserReportOptionProperty, value); }
        }

        public bool IsAllInOne
        {
            get { return (bool)GetValue(IsAllInOneProperty); }
            set { SetValue(IsAllInOneProperty, value); }
        }

        public UserReportTemplate SelectedTemplate
        {
            get { return (UserReportTemplate)GetValue(SelectedTemplateProperty); }
            set { SetValue(SelectedTemplateProperty, value); }
        }

        /// <summary>
        /// Defaults to -3 through the metadata in the static constructor, not 0 as a plain int
        /// would.
        /// </summary>
        public int MovementClass
        {
            get { return (int)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }

        /// <summary>
        /// Setting any of these collection properties runs its changed callback, which is
        /// registered in the static constructor. Setting one to null, as Dispose does, runs that
        /// callback with a null new value whenever the old value was not null.
        /// </summary>
        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        public IEnumerable<SI.Data.Network> Networks
        {
            get { return (IEnumerable<SI.Data.Network>)GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }

        public IEnumerable<SI.Data.Route> Routes
        {
            get { return (IEnumerable<SI.Data.Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        public IEnumerable<NetworkSite> NetworkSites
        {
            get { return (IEnumerable<NetworkSite>)GetValue(NetworkSitesProperty); }
            set { SetValue(NetworkSitesProperty, value); }
        }

        public IEnumerable<AssignScheme> AssignSchemes
        {
            get { return (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); }
            set { SetValue(AssignSchemesProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the dependency properties, as the standard report tab registers its own.
        /// UserReportOption defaults to -1 and MovementClass to -3, as there.
        /// </summary>
        static UserReportTabItem()
        {
            // Each metadata lambda casts the sender to this type and calls that instance's own
            // handler, so the static registration reaches per-tab state.
            UserReportOptionProperty = DependencyProperty.Register("UserReportOption", typeof(int), typeof(UserReportTabItem),
                new UIPropertyMetadata(-1, (s, e) => ((UserReportTabItem)s).UserReportOptionPropertyChanged(e)));
            IsAllInOneProperty = DependencyProperty.Register("IsAllInOne", typeof(bool), typeof(UserReportTabItem),
                new UIPropertyMetadata(false, (s, e) => ((UserReportTabItem)s).IsAllInOnePropertyChanged(e)));
            SelectedTemplateProperty = DependencyProperty.Register("SelectedTemplate", typeof(UserReportTemplate), typeof(UserReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((UserReportTabItem)s).SelectedTemplatePropertyChanged(e)));
            MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(int), typeof(UserReportTabItem),
                new UIPropertyMetadata(-3, (s, e) => ((UserReportTabItem)s).MovementClassPropertyChanged(e)));
            SitesProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(UserReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((UserReportTabItem)s).SitesPropertyChanged(e)));
            NetworksProperty = DependencyProperty.Register("Networks", typeof(IEnumerable<SI.Data.Network>), typeof(UserReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((UserReportTabItem)s).NetworksPropertyChanged(e)));
            RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<SI.Data.Route>), typeof(UserReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((UserReportTabItem)s).RoutesPropertyChanged(e)));
            NetworkSitesProperty = DependencyProperty.Register("NetworkSites", typeof(IEnumerable<NetworkSite>), typeof(UserReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((UserReportTabItem)s).NetworkSitesPropertyChanged(e)));
            AssignSchemesProperty = DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(UserReportTabItem),
                new UIPropertyMetadata(null, (s, e) => ((UserReportTabItem)s).AssignSchemesPropertyChanged(e)));
        }

        public UserReportTabItem()
        {
            // The list is built before InitializeComponent, so code that runs while the XAML loads
            // can already add to it.
            _objectToDisposeList = new List<object>();
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the report for site-based options. For example, with UserReportOption = 5 the
        /// switch reaches the shared 5/6 branch and calls CreateReport. With the default -1,
        /// nothing happens.
        /// </summary>
        private void UserReport_SiteReportMCsChanged(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke is synchronous: the raising thread waits until the work
                // finishes on the UI thread. An exception thrown inside the delegate comes back
                // out of Invoke, so the surrounding catch also covers failures of CreateReport.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The option is read when the delegate runs, not when the event is raised, so
                    // the value in effect on the UI thread decides the outcome.
                    switch (UserReportOption)
                    {
                        case 1:
                            CreateReport();
                            break;
                        case 5:
                        case 6:
                            CreateReport();
                            break;
                    }
                }));
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Rebuilds the report only when the option is 2 or 4. Any other value, including the
        /// default, leaves the report untouched.
        /// </summary>
        private void UserReport_NetworkReportMCsChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    switch (UserReportOption)
                    {
                        case 2:
                        case 4:
                            CreateReport();
                            break;
                    }
                }));
            }
            catch (Exception)
            { }
        }
     
        /// <summary>
        /// Reacts only to options 8 and 9. Both share a single CreateReport call.
        /// </summary>
        private void UserReport_AssignNetworkReportMCsChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    switch (UserReportOption)
                    {
                        case 8:
                        case 9:
                            CreateReport();
                            break;
                    }
                }));
            }
            catch (Exception)
            { }
        }
     
        /// <summary>
        /// Only option 3 reacts to route content changes.
        /// </summary>
        private void UserReport_RouteReportMCsChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    switch (UserReportOption)
                    {
                        case 3:
                            CreateReport();
                            break;
                    }
                }));
            }
            catch (Exception)
            { }
        }
     
        #endregion
        /// <summary>
        /// The input and output change handlers below forward the original sender with null event
        /// args, so every target handler (the selection and output handlers of the site, network,
        /// scheme, network site and route) has to accept a null args value. None of them
        /// checks the report option; the target decides what to do with the change.
        /// </summary>
        private void UserReport_SiteInputChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs the site selection handler on the UI thread and waits for it to finish. The
                // forwarded sender is the object that raised the event, not this tab.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Site_Selected(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_SiteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Forwards site output changes in the same way. Any exception from the handler is
                // caught here and does not reach the raiser.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Site_Outputsets_Changed(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_NetworkInputChanged(object sender, EventArgs e)
        {
            try
            {
                // Network input events reuse the network selection handler, so a change made from
                // code takes the same path as a selection made by the user.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Network_Selected(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_NetworkOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Network_NetworkOutput_Changed(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_SchemeInputChanged(object sender, EventArgs e)
        {
            try
            {
                // Scheme input events go to the scheme selection handler with the raising object
                // as the sender.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Scheme_Selected(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_AssignSchemeOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Assign-scheme output changes are routed to the handler for scheme route changes.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Scheme_Routes_Changed(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_NetworkMultiRoutesOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Network_NetworkMultiRoutesOutput_Changed(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_NetworkSiteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Network-site output changes go to the handler for the network site's output set.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => NetworkSite_SiteOutputset_Changed(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_RouteInputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Route_Selected(sender, null)));
            }
            catch (Exception)
            { }
        }

        private void UserReport_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Route output changes are forwarded to the route output handler on the UI thread.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => Route_RouteOutput_Changed(sender, null)));
            }
            catch (Exception)
            { }
        }

        #region Disposing & IDisposable Members

        public override void Dispose()
        {
            // Base disposal runs first, and inner objects are released after it.
            base.Dispose();
            DisposeInnerObjects();
            // Unsubscribing removes the document's reference to this tab through the delegate, so
            // the document no longer keeps it reachable.
            document.MouseDown -= Document_MouseButtonDown;
            // Each assignment here runs the matching changed callback with a null new value, as
            // described on the collection properties.
            Sites = null;
            Networks = null;
            Routes = null;
            NetworkSites = null;
        }

        #endregion

        #region Dependency Property Changed Event Arg

        /// <summary>
        /// The static metadata routes every option change here. Because the content-change handlers
        /// read UserReportOption when they run, a new option takes effect on the next such event.
        /// </summary>
        private void UserReportOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            
        }

        private void IsAllInOnePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            
        }

        private void SelectedTemplatePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            
        }

        private void MovementClassPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            
        }

        #endregion
    }
}
