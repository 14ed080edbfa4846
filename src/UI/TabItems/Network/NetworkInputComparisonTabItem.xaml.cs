/*
 * Keeps an integer comparison option and sends focus to the tab's content whenever the report
 * receives a mouse press, unhooking that handler again when the tab is disposed.
 */
using System;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputComparisonTabItem : AlroVex.SI.UI.Controls.TwoNetworkBasedTabItem
    {
        int _compareOption;
        /// <summary>
        /// Any integer is stored unchecked, and setting it triggers no refresh or change
        /// notification on its own.
        /// </summary>
        public int CompareOption
        {
            get
            {
                return _compareOption;
            }
            set
            {
                _compareOption = value;
            }
        }

        /// <summary>
        /// Initialise
        /// </summary>
        public NetworkInputComparisonTabItem()
            : base()
        {

            InitializeComponent();

            report.ColumnWidth = Double.PositiveInfinity;

            //Special events that need specific indication of the focused control
            report.MouseDown += Document_MouseButtonDown;
        }

        /// <summary>
        /// Termination and cleanup
        /// </summary>
        public override void Dispose()
        {

            // First release resources in base class
            base.Dispose();

            // Now remove any events
            report.MouseDown -= Document_MouseButtonDown;
        }

        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button, not only the left one, calls FocusOnContent.
            FocusOnContent();
        }
    }
}
