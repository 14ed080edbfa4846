/*
 * Shows a comparison of two network outputs. The constructor loads the XAML, caches report styles
 * and the not-available text from resources, and hooks a mouse handler so that clicks on the
 * document return focus to the content. Dispose removes that handler, and the licence category
 * title is written into a named text block.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkOutputComparisonTabItem : TwoNetworkOutputBasedTabItem
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        private string _strNA;
        private string strNA1;
        private string strNA2;


        public NetworkOutputComparisonTabItem()
        {
            InitializeComponent();
            document.MouseDown += Document_MouseButtonDown;
            // TryFindResource returns null for a missing key, and the as casts give null for a
            // resource of another type, so these fields may be null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _strNA = TryFindResource("reportValueNAText") as string;
            strNA1 = "0.0";
            strNA2 = TryFindResource("reportValueNAText") as string;
        }

        public override void Dispose()
        {

            base.Dispose();

            // The handler is an instance method, so removing it stops the document's event from
            // keeping this tab referenced after disposal.
            document.MouseDown -= Document_MouseButtonDown;
        }

        void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusOnContent();
        }


        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
        }
    }
}
