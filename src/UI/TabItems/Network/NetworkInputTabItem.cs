/*
 * Shows a report for the tab's Network and rebuilds it through PopulateReport whenever the
 * network, the assign scheme or IsAssignInputReport changes, or the network raises
 * ChangesSubmitted. When the Network property changes, handlers are moved from the old network to
 * the new one, so only the current network drives this tab. A QuickInputChangesSubmitted event
 * does not refresh the report; it asks the main window's tab manager to remove the network input
 * tabs for this network. Clicking the report moves focus to the tab's content.
 */
using System;
using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems.Network
{//START OF NameSpaceNetwork

    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
        /// <summary>
        /// Display strings are fixed in the constructor before InitializeComponent runs.
        /// </summary>
        private string _valueNAStr, _valueNAString;
        private string _valueTrueStr, _valueFalseStr;
        private string _valueRemarkStr;
        private string _valueRemarkNotConnectedStr;

        /// <summary>
        /// Defaults to false; the change callback casts the sender back to this tab and rebuilds
        /// the report.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsAssignInputReportProperty =
            System.Windows.DependencyProperty.Register("IsAssignInputReport", typeof(bool), typeof(NetworkInputTabItem), new UIPropertyMetadata(false, (s, e) => (s as NetworkInputTabItem).IsAssignInputReportPropertyChanged(e)));

        public bool IsAssignInputReport
        {
            get { return (bool)GetValue(IsAssignInputReportProperty); }
            set { SetValue(IsAssignInputReportProperty, value); }
        }

        protected virtual void IsAssignInputReportPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            RefreshReport();
        }

        public NetworkInputTabItem()
        {
            _valueNAStr = "-";
            _valueNAString = "NA";
            _valueTrueStr = "Yes";
            _valueFalseStr = "No";
            _valueRemarkStr = "Not connected to other Signal Sites.";
            _valueRemarkNotConnectedStr = "Not connected to any Site.";

            InitializeComponent();

            report.ColumnWidth = Double.PositiveInfinity;
            report.MouseDown += Document_MouseButtonDown;
        }

        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            switch (args.OldValue)
            {
                // A null old value means no earlier network was subscribed, so there is nothing to
                // detach.
                case null:
                    break;
                default:
                    (args.OldValue as AlroVex.SI.Data.Network).ChangesSubmitted -= Network_ChangesSubmitted;
                    (args.OldValue as AlroVex.SI.Data.Network).QuickInputChangesSubmitted -= Network_QuickInputChangesSubmitted;
                    break;
            }

            // The base handler runs before subscribing and populating, and PopulateReport works
            // from the Network property.
            base.NetworkPropertyChanged(args);

            switch (args.NewValue)
            {
                // When the network is cleared, the existing report is left as it is.
                case null:
                    break;
                default:
                    Network.ChangesSubmitted += Network_ChangesSubmitted;
                    Network.QuickInputChangesSubmitted += Network_QuickInputChangesSubmitted;
                    PopulateReport();
                    break;
            }
        }

        protected override void AssignSchemePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            PopulateReport();
        }

        private void Network_ChangesSubmitted(object sender, EventArgs e)
        {
            PopulateReport();
        }

        private void Network_QuickInputChangesSubmitted(object sender, EventArgs e)
        {
            (System.Windows.Application.Current.MainWindow as UI.Windows.MainWindow).TabItemsManager.RemoveNetworkInputTabItems(this.Network);
        }

        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as System.Windows.Controls.TextBlock);
        }

        public override void Dispose()
        {
            base.Dispose();

            // The report's mouse handler added in the constructor is detached here.
            report.MouseDown -= Document_MouseButtonDown;
        }

        private void Document_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FocusOnContent();
        }

        public void RefreshReport()
        {
            PopulateReport();
        }
    }
}//END OF NameSpaceNetwork
