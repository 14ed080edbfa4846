/*
 * Builds a tab that sets up a report document and its text styles, then keeps keyboard focus on
 * the content when the document is clicked. The constructor loads the XAML, looks up three named
 * styles, and subscribes to the document's mouse presses; Dispose removes that subscription after
 * the base cleanup. The handlers for changes to the two network properties only pass the change to
 * the base class. The licence category title is filled in by passing a TextBlock found by name to
 * the base helper.
 */
#region Using directives

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace AlroVex.SI.UI.TabItems.Network
{
    /// <summary>
    /// Interaction logic for NetworkSiteOutputComparisonTabItem.xaml
    /// </summary>
    public partial class NetworkSiteOutputComparisonTabItem : TwoNetworkSiteOutputBasedTabItem
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        public NetworkSiteOutputComparisonTabItem()
        {
            InitializeComponent();
            // These lookups come after InitializeComponent so that resources declared in the XAML
            // can be found. A missing key or a non-Style value leaves the field null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;

            document.MouseDown += Document_MouseButtonDown;
        }

        #region Property event handlers

        #region Project

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        #endregion

        #region Site

        protected override void Network2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.Network2PropertyChanged(args);
        }

        #endregion

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            document.MouseDown -= Document_MouseButtonDown;
        }

        /// <summary>
        /// Focuses the content when the document is clicked.
        /// </summary>
        private void Document_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FocusOnContent();
        }

        #region Reporting

        public override void updateLicenceCategoryTitle()
        {
            // If no element has this name, FindName returns null and null is passed on. An element
            // of another type makes the cast throw.
            AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
        }
        #endregion
    }
}
