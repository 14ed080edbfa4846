using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
  /// <summary>
  /// Interaction logic for IntersectionDialog.xaml
  /// </summary>
  public partial class IntersectionDialog
  {
    /// <summary>
    /// Both predicates exclude the dialog's own Site, so a site is never offered as compatible with
    /// itself; each then defers to that site's IsInputDataCompatible.
    /// </summary>
    private bool IsInputDataCompatible(Site s) => s != Site && s.IsInputDataCompatible;
    private bool IsProgressiveInputCompatible(Site s) => s != Site && s.IsInputDataCompatible;

    private void UniqueIDButton_Click(object sender, RoutedEventArgs e) {
      // The loop body always ends in break, so it runs exactly once.
      while (true) {
        Site.Project.GenerateUniqueIDs(true);

        var dialog = new ChangeDuplicateIDsDialog(Site.Project) {
          Owner = this,
          Title = "Unique IDs",
          IconVisibility = Visibility.Collapsed
        };

        dialog.ShowDialog();

        switch (dialog.ButtonClicked) {
          // The regenerated IDs are applied only when ButtonClicked is YES (OK); any other result
          // leaves them unapplied.
          case GeneralPurposeModelDialog.DlgResults.YES:
            Site.Project.ChangeUniqueIDs(dialog.AllIDs);
            break;
        }

        break;
      }

      // Always update binding when user checks - even if ID was not changed
      textBlockSiteIDNote.GetBindingExpression(VisibilityProperty).UpdateTarget();
    }
  }   // End class IntersectionDialog
}   // End namespace AlroVex.SI.UI.Windows
