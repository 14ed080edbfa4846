/*
 * Holds one wizard step's observable title, position and current-page flag; the wizard below sets
 * and clears that flag whenever its current page changes.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;

namespace AlroVex.SI.UI.Classes;

public partial class BaseWizardPageViewModel : BaseViewModel
{
    public BaseWizardPageViewModel(string title, int index)
    {
        Title = title;
        Index = index;
    }

    [ObservableProperty] private string _Title;

    [ObservableProperty] private bool _IsCurrentPage;

    [ObservableProperty] private int _Index;

    public virtual void Dispose()
    {
    }
}
