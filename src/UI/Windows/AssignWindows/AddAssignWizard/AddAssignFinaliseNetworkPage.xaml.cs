/*
 * Code-behind for the finalise-network page that ties the page to the shared wizard view model's
 * ActionTriggered event when it loads, and unties it when its view model is cleared.
 */
using System.Windows;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

public partial class AddAssignFinaliseNetworkPage : IWizardPage
{
    public AddAssignFinaliseNetworkPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Removing the handler before adding it keeps a single subscription when Loaded fires more
    /// than once.
    /// </summary>
    private void addConnectZonesPage_Loaded(object sender, RoutedEventArgs e)
    {
        ((AddAssignFinaliseNetworkPageVM)DataContext).WizardViewModel.ActionTriggered -= ViewModel_ActionTriggered;
        ((AddAssignFinaliseNetworkPageVM)DataContext).WizardViewModel.ActionTriggered += ViewModel_ActionTriggered;
    }

    private void AddAssignPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is null && e.OldValue is not null)
        {
            ((AddAssignFinaliseNetworkPageVM)e.OldValue).WizardViewModel.ActionTriggered -= ViewModel_ActionTriggered;
        }
    }
}
