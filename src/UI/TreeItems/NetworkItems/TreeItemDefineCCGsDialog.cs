using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.NetworkItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="DefineCCGsDialog"/> dialog that inputs or outputs the data for
    /// <see cref="Network.TimingReferenceCandidateGroups"/>.
    /// </summary>
    internal class TreeItemDefineCCGsDialog : TreeItemNetworkBase, ITreeItemDialogBase
    {
        public TreeItemDefineCCGsDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleDefineCCGs") as string;
            LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Define CCGs 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="DefineCCGsDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // With no signalised sites there is nothing to group, so the dialog is refused with a
            // warning.
            if (Network.SortedSignalNetworkSites.Count() == 0)
            {
                // The message is looked up from this element's resource scope, unlike the caption,
                // which uses the application scope.
                showWarningMessage(TryFindResource("dialogtextNetworkTiming_NoSignals_Message") as string);
                // Null signals the caller not to show any dialog.
                return null;
            }
            else
            {
                return new DefineCCGsDialog();
            }
        }

        /// <summary>
        /// Opens A message box with the message <paramref name="msg"/>.
        /// </summary>
        private void showWarningMessage(string msg)
        {
            // Uses the dialog title as the caption so the warning names the entry that refused to
            // open.
            MessageBox.Show(msg, Application.Current.TryFindResource("dialogTitleDefineCCGs") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
