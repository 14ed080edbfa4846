/*
 * Makes any mouse press on the report call FocusOnContent, subscribing after the controls are
 * built and unsubscribing on disposal.
 */
namespace AlroVex.SI.UI.TabItems
{
    using System.Windows;
    using System.Windows.Input;

    public partial class InputComparisonTabItem
    {
        // ----------------------- Initialise

        public InputComparisonTabItem()
        {
            InitializeComponent();
            // report exists only after InitializeComponent, so the subscription must follow it.
            report.MouseDown += Document_MouseButtonDown;
        }

        // ----------------------- Other methods

        public override void Dispose()
        {
            base.Dispose();
            // Detaching stops the report's event from keeping a reference to this tab.
            report.MouseDown -= Document_MouseButtonDown;
        }


        // ----------------------- EVENT HANDLER METHODS

        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusOnContent();
        }


    }
}
