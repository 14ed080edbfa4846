namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard
{
    /// <summary>
    /// Marks a page control of the add assignment wizard.
    /// </summary>
    public interface IWizardPage
    {
    }
}
