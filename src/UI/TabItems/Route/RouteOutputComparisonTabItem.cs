using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Controls;


using Microsoft.Extensions.Logging;

namespace AlroVex.SI.UI.TabItems.Route
    {
    /// <summary>
    /// Interaction logic for RouteOutputComparisonTabItem.xaml
    /// </summary>
    public partial class RouteOutputComparisonTabItem : TwoRouteOutputBasedTabItem
        {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        private string _strNA;
        private string strNA1;
        private string strNA2;

        #region Constructor and Dispose
        /// <summary>
        /// Initializes a new instance of the <see cref="RouteOutputComparisonTabItem" /> class.
        /// </summary>
        public RouteOutputComparisonTabItem() : base()
            {
            InitializeLayout();
            report.MouseDown += new System.Windows.Input.MouseButtonEventHandler(Document_MouseButtonDown);

            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            // TryFindResource returns null when a key is missing. The styles and texts may then be
            // null, and runs built from them are unstyled or empty.
            _strNA = TryFindResource("reportValueNAText") as string;
            // The two route value cells of a row with no data show this fixed "0.0", not the
            // resource text.
            strNA1 = "0.0";
            strNA2 = TryFindResource("reportValueNAText") as string;
            }

        public override void updateLicenceCategoryTitle()
            {
            AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
            }

        public override void Dispose()
            {
            // Call overriden method below
            base.Dispose();
            // Removing a newly created delegate still detaches the handler, because delegate
            // equality compares target and method.
            report.MouseDown -= new System.Windows.Input.MouseButtonEventHandler(Document_MouseButtonDown);
            }

        /// <summary>
        /// Moves the focus to the content when the report is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
            {
            this.FocusOnContent();
            }
        #endregion

    }
    }
