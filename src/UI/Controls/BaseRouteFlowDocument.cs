/*
 * Abstract WPF flow document that shows a Route, with an AssignScheme and a report fragment as
 * further dependency properties, and rebuilds its content whenever the route is replaced or
 * reports changed output. Setting Route moves the output-changed subscription from the old route
 * to the new one and rebuilds at once if the document is already loaded. Every rebuild is sent
 * synchronously through the dispatcher and calls the subclass's CreateDocumentContent only while a
 * route is set. Helpers let subclasses show or hide a trial notice row and fill a title paragraph
 * from the route.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Controls
{
    public abstract class BaseRouteFlowDocument : BaseFlowDocument, IDisposable
    {
        #region Attributes

        public static DependencyProperty AssignSchemeProperty;
        public static DependencyProperty RouteProperty;

        public static readonly DependencyProperty UserRepTemplateReportFragmentProperty;

        #endregion

        #region Construction

        static BaseRouteFlowDocument()
        {
            AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(BaseRouteFlowDocument),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((BaseRouteFlowDocument)s).AssignSchemePropertyChanged(e))));

            RouteProperty = DependencyProperty.Register("Route", typeof(Route), typeof(BaseRouteFlowDocument),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((BaseRouteFlowDocument)s).RoutePropertyChanged(e))));

            UserRepTemplateReportFragmentProperty = DependencyProperty.Register("UserRepTemplateReportFragment", typeof(UserReportTemplateReportFragment), typeof(BaseRouteFlowDocument),
                new UIPropertyMetadata(null, new PropertyChangedCallback((s, e) => ((BaseRouteFlowDocument)s).UserReportTemplateReportFragmentPropertyChanged(e))));
        }

        public BaseRouteFlowDocument()
            : base()
        {
            // An infinite column width makes the FlowDocument lay its content out as one column
            // across the full width instead of splitting it into several columns.
            ColumnWidth = double.PositiveInfinity;
        }

        #endregion

        #region Public properties

        public AssignScheme AssignScheme
        {
            get { return (AssignScheme)GetValue(AssignSchemeProperty); }
            set { SetValue(AssignSchemeProperty, value); }
        }

        protected virtual void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        public Route Route
        {
            get { return (Route)GetValue(RouteProperty); }
            set { SetValue(RouteProperty, value); }
        }

        /// <summary>
        /// Unhooking the previous route first stops a replaced route from keeping this document
        /// alive and from triggering rebuilds after it is gone.
        /// </summary>
        protected virtual void RoutePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is Route)
            {
                ((Route)e.OldValue).RouteOutputChanged -= Route_RouteOutputChanged;
            }

            if (Route != null)
            {
                // Before the document is loaded nothing is built here; the subscription is still
                // made, so later output changes do rebuild it.
                if (IsLoaded)
                {
                    CreateDocumentContent_Thread();
                }

                Route.RouteOutputChanged += Route_RouteOutputChanged;
            }
        }

        private void Route_RouteOutputChanged(object sender, EventArgs e)
        {
            CreateDocumentContent_Thread();
        }

        public UserReportTemplateReportFragment UserRepTemplateReportFragment
        {
            get { return (UserReportTemplateReportFragment)GetValue(UserRepTemplateReportFragmentProperty); }
            set { SetValue(UserRepTemplateReportFragmentProperty, value); }
        }

        protected virtual void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {

        }

        #endregion

        #region Public methods

        /// <summary>
        /// Clearing Route goes through RoutePropertyChanged, which detaches the handler from the
        /// route's output-changed event.
        /// </summary>
        public virtual void Dispose()
        {
            Route = null;
            AssignScheme = null;
            UserRepTemplateReportFragment = null;
        }

        #endregion

        #region Protected methods

        protected abstract void CreateDocumentContent();

        #endregion

        #region Private methods

        /// <summary>
        /// Dispatcher.Invoke blocks until the work has run on the document's own thread, so a route
        /// may raise its output-changed event from another thread. Exceptions raised by the build
        /// are caught here and never reach the code that raised the event.
        /// </summary>
        private void CreateDocumentContent_Thread()
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal,
                (() =>
                {
                    // Route is read again on the dispatcher thread, where dependency properties
                    // can be accessed; with no route there is nothing to build.
                    if (Route == null)
                    {
                        return;
                    }

                    CreateDocumentContent();
                }
                ));
            }
            catch { }
        }

        protected override bool IsEnabledCore
        {
            get
            {
                // Returning true keeps the document enabled even when its parent element is
                // disabled.
                return true;
            }
        }

        #endregion

        #region Licensing

        /// <summary>
        /// Repeated calls are idempotent: outside trial mode the row is removed, and in trial mode
        /// it is inserted at the top only if it is not already present.
        /// </summary>
        protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
        {
            if (row == null)
            {
                return;
            }

            if (rowgroup == null)
            {
                return;
            }

            if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsTrialProperty))
            {
                rowgroup.Rows.Remove(row);

                return;
            }

            if (rowgroup.Rows.Contains(row))
            {
                return;
            }

            rowgroup.Rows.Insert(0, row);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Example: the title "A\nB\r\nC\nD" adds A, B and C, each followed by a line break, and
        /// drops D. An empty title adds "NA" and then an empty line.
        /// </summary>
        protected virtual void AddRouteTitle(Paragraph paragTitle)
        {
            paragTitle.Inlines.Clear();

            if (Route == null)
            {
                return;
            }

            string[] title = Route.Title.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            if ((title.Length == 1) && (title[0] == ""))
            {
                paragTitle.Inlines.Add(new Run("NA"));
            }

            int index = 0;

            while (index < title.Length)
            {
                // At most the first three lines of the title are shown.
                if (index >= 3)
                {
                    break;
                }

                paragTitle.Inlines.Add(new Run(title[index]));
                paragTitle.Inlines.Add(new LineBreak());

                index++;
            }

            // The network category line is added only when a real category is shown, so "NA" is
            // left out.
            if (Route.Network.Category_ForDisplay != "NA")
            {
                paragTitle.Inlines.Add(string.Format(TryFindResource("reporttextNetworkCategoryColon") as string, Route.Network.Category_ForDisplay));
                paragTitle.Inlines.Add(new LineBreak());
            }
        }

        #endregion
    }
}
