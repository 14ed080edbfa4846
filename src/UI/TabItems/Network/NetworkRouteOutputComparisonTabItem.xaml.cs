/*
 * A tab that compares two network outputs: it builds its XAML content, loads report styles and
 * placeholder text from resources, and routes mouse presses on its document to content focus until
 * disposed.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems.Network
{
    /// <summary>
    /// Interaction logic for NetworkRouteOutputComparisonTabItem.xaml
    /// </summary>
    public partial class NetworkRouteOutputComparisonTabItem : Controls.TwoNetworkOutputBasedTabItem
    {
        private System.Windows.Style _styleOutputReportParagraphHeader;
        private System.Windows.Style _styleBlockValue;
        private System.Windows.Style _styleBlockUnit;
        private string _strNA;      
        private string strNA1;
        private string strNA2;

        public NetworkRouteOutputComparisonTabItem()
        {
            // The library initializer runs before InitializeComponent, so its setup comes before
            // the XAML elements are created.
            AlroVex._0_Library_Initializer object20 = new AlroVex._0_Library_Initializer();     
            object20.Initialize();
            InitializeComponent();

            // document exists only after InitializeComponent, so the handler is attached here;
            // Dispose detaches it.
            document.MouseDown += Document_MouseButtonDown;
            // TryFindResource returns null for a missing key and as returns null for a wrong type,
            // so these fields may be null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as System.Windows.Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as System.Windows.Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as System.Windows.Style;
            _strNA = TryFindResource("reportValueNAText") as string;

            // A fixed text, unlike strNA2, which reads the same resource as _strNA.
            strNA1 = "0.0";
            strNA2 = TryFindResource("reportValueNAText") as string;
        }

        public override void Dispose()
        {
            base.Dispose();
            document.MouseDown -= Document_MouseButtonDown;
        }

        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusOnContent();
        }

        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle((System.Windows.Controls.TextBlock)this.FindName("txtBlockLicenseCategory"));
        }
    }

}
