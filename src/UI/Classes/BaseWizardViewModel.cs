/*
 * Steps through an ordered page collection. MoveNext and MoveBack record the page being left in
 * PreviousPage, then move CurrentPage one index. Each CurrentPage change clears the old page's
 * IsCurrentPage flag, sets the new page's flag and then calls a virtual hook. Derived classes fill
 * Pages and implement FinishWizard, which can run only on the last page.
 */
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AlroVex.SI.UI.Classes;

public abstract partial class BaseWizardViewModel : BaseViewModel
{
    protected BaseWizardViewModel()
    {
        Pages = [];
    }

    [ObservableProperty] private ObservableCollection<BaseWizardPageViewModel> _Pages;

    /// <summary>
    /// Each change raises notifications for the index, count and last-page flag and re-checks all
    /// three commands, so bound buttons update after every move.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CurrentPageIndex))]
    [NotifyCanExecuteChangedFor(nameof(MoveBackCommand))]
    [NotifyCanExecuteChangedFor(nameof(MoveNextCommand))]
    [NotifyPropertyChangedFor(nameof(PageCount))]
    [NotifyPropertyChangedFor(nameof(IsOnLastPage))]
    [NotifyCanExecuteChangedFor(nameof(FinishWizardCommand))]
    private BaseWizardPageViewModel _CurrentPage;

    [ObservableProperty] private BaseWizardPageViewModel _PreviousPage;

    public int CurrentPageIndex => Pages.IndexOf(CurrentPage);

    public int PageCount => Pages.Count;

    /// <summary>
    /// This is true for an empty collection even though no page is current, because IndexOf returns
    /// -1 and Count - 1 is also -1.
    /// </summary>
    public bool IsOnLastPage => Pages.IndexOf(CurrentPage) >= Pages.Count - 1;

    partial void OnCurrentPageChanged(BaseWizardPageViewModel oldValue, BaseWizardPageViewModel newValue)
    {
        if (oldValue is not null)
        {
            oldValue.IsCurrentPage = false;
        }

        if (newValue is not null)
        {
            newValue.IsCurrentPage = true;
        }

        this.OnCurrentPageChangedOverride(oldValue, newValue);
    }

    protected virtual void OnCurrentPageChangedOverride(BaseWizardPageViewModel oldValue,
        BaseWizardPageViewModel newValue)
    {
    }

    /// <summary>
    /// If CurrentPage is not in Pages, the index is -1, so with at least one page MoveNext moves to
    /// Pages[0].
    /// </summary>
    protected virtual bool CanMoveNext() => CurrentPageIndex < Pages.Count - 1;

    [RelayCommand(CanExecute = nameof(CanMoveNext))]
    public void MoveNext()
    {
        if (CanMoveNext())
        {
            PreviousPage = CurrentPage;
            CurrentPage = Pages[CurrentPageIndex + 1];
        }
    }

    protected virtual bool CanMoveBack() => CurrentPageIndex > 0;

    [RelayCommand(CanExecute = nameof(CanMoveBack))]
    public void MoveBack()
    {
        if (CanMoveBack())
        {
            PreviousPage = CurrentPage;
            CurrentPage = Pages[CurrentPageIndex - 1];
        }
    }

    protected virtual bool CanFinishWizard() => CurrentPageIndex == Pages.Count - 1;

    [RelayCommand(CanExecute = nameof(CanFinishWizard))]
    protected abstract void FinishWizard();
}
