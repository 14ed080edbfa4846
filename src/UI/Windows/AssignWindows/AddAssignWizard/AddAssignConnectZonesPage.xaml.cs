/*
 * Code-behind for the wizard page that connects zones. It keeps the shared ActionTriggered handler
 * from AddAssignPage subscribed to the wizard view model, which it reaches through its
 * AddAssignConnectZonesPageVM data context, and removes that subscription when the data context is
 * cleared. A button asks the configuration to connect the selected scheme's zones automatically.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard
{
    public partial class AddAssignConnectZonesPage : AddAssignPage, IWizardPage
    {
        public AddAssignConnectZonesPage()
        {
            InitializeComponent();
        }

        private void addConnectZonesPage_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as AddAssignConnectZonesPageVM).WizardViewModel.ActionTriggered -= new System.EventHandler(ViewModel_ActionTriggered);
            (DataContext as AddAssignConnectZonesPageVM).WizardViewModel.ActionTriggered += new System.EventHandler(ViewModel_ActionTriggered);
        }

        private void AddAssignPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing happens only when the data context becomes null, and it uses the old
            // view model to reach the wizard it was subscribed to.
            if (e.NewValue == null)
            {
                if (e.OldValue != null)
                {
                    (e.OldValue as AddAssignConnectZonesPageVM).WizardViewModel.ActionTriggered -= new System.EventHandler(ViewModel_ActionTriggered);
                }
            }
        }

        private void btnAutoConnectZones_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selected scheme; its zones are copied into a list before
            // being passed on.
            if ((this.DataContext as AddAssignConnectZonesPageVM)?.WizardViewModel?.SelectedAssignScheme != null)
            {
                (this.DataContext as AddAssignConnectZonesPageVM).WizardViewModel.Configuration.AutoConnectAssignZones(
                    (this.DataContext as AddAssignConnectZonesPageVM)?.WizardViewModel?.SelectedAssignScheme?.SchemeZones.ToList());
            }
        }
    }
}
