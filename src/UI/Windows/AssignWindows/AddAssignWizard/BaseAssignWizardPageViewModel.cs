/*
 * Base for the assign-wizard page view models. Beside the title and index kept by its own base, it
 * holds the one wizard view model whose shared state the pages read.
 */
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

public class BaseAssignWizardPageViewModel : BaseWizardPageViewModel
{
    private readonly AddAssignWizardViewModel _addAssignWizardViewModel;
    public AddAssignWizardViewModel WizardViewModel => _addAssignWizardViewModel;

    public BaseAssignWizardPageViewModel(AddAssignWizardViewModel addAssignWizardViewModel, string title, int index)
        : base(title, index)
    {
        _addAssignWizardViewModel = addAssignWizardViewModel;
    }
}
