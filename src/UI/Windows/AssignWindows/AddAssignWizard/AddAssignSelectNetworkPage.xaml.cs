/*
 * Code-behind for the network-selection page. On each load it subscribes once to the wizard's
 * ActionTriggered event. It also preselects the wizard's network unless the page already holds a
 * selection, so a choice the user made survives a reload.
 */
using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

public partial class AddAssignSelectNetworkPage : IWizardPage
{
    public AddAssignSelectNetworkPage()
    {
        InitializeComponent();
    }

    private void selectNetworkPage_Loaded(object sender, RoutedEventArgs e)
    {
        ((AddAssignSelectNetworkPageVM)DataContext).WizardViewModel.ActionTriggered -= ViewModel_ActionTriggered;
        ((AddAssignSelectNetworkPageVM)DataContext).WizardViewModel.ActionTriggered += ViewModel_ActionTriggered;
        // The list shows the network the wizard was opened with as chosen.
        ((AddAssignSelectNetworkPageVM)DataContext).SelectedNetwork ??= ((AddAssignSelectNetworkPageVM)DataContext).WizardViewModel.SelectedNetwork;
    }
}
