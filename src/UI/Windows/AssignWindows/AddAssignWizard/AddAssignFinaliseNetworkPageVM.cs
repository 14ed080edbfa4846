/*
 * View model for the finalise-network step; it adds nothing to the wizard access, title and index
 * held by its base.
 */
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

internal class AddAssignFinaliseNetworkPageVM : BaseAssignWizardPageViewModel
{
    public AddAssignFinaliseNetworkPageVM(AddAssignWizardViewModel addAssignWizardViewModel, string title, int index)
        : base(addAssignWizardViewModel, title, index)
    {
    }
}
