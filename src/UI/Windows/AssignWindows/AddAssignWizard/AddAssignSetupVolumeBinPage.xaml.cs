/*
 * Code-behind for the volume bin setup page: it keeps one subscription to the wizard's
 * ActionTriggered event while loaded, drops it when the data context is cleared, and rechecks the
 * zone count on each text change.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

/// <summary>
/// Interaction logic for AddAssignSetupVolumeBinPage.xaml
/// </summary>
public partial class AddAssignSetupVolumeBinPage : AddAssignPage, IWizardPage
{
    public AddAssignSetupVolumeBinPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Removing the handler before adding it means a page loaded twice does not handle each action
    /// twice.
    /// </summary>
    private void setupVolumeBinPage_Loaded(object sender, RoutedEventArgs e)
    {
        ((AddAssignSetupVolumeBinPageVM)DataContext).WizardViewModel.ActionTriggered -= ViewModel_ActionTriggered;
        ((AddAssignSetupVolumeBinPageVM)DataContext).WizardViewModel.ActionTriggered += ViewModel_ActionTriggered;
    }

    
    /// <summary>
    /// Passes the wizard's NumberZones value, not the text of the box.
    /// </summary>
    private void numericBoxNumberZones_TextChanged(object sender, TextChangedEventArgs e)
    {
        if ((DataContext as AddAssignSetupVolumeBinPageVM) != null)
            ((AddAssignSetupVolumeBinPageVM)DataContext).WizardViewModel.CheckNumberZones(((AddAssignSetupVolumeBinPageVM)DataContext).WizardViewModel.NumberZones);
    }

    private void AddAssignPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The handler is removed only when the data context is cleared, and then from the old
        // wizard.
        if (e.NewValue != null) return;
        if (e.OldValue != null)
            ((AddAssignSetupVolumeBinPageVM) e.OldValue).WizardViewModel.ActionTriggered -= ViewModel_ActionTriggered;
    }
}
