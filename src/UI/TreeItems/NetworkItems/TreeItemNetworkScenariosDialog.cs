/*
 * Defines tree items that open network dialogs, built on TreeItemNetworkBase. Each constructor
 * sets a header and an SVG icon. The scenarios and phasing-timing items create their dialog every
 * time. The timing item first checks that the network has at least one signal site. If there is
 * none, it shows a warning and returns null, so a caller of CreateDialog must handle a null
 * dialog.
 */
using System.Linq;
using System.Windows;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.TreeItems.NetworkItems
{
  internal class TreeItemNetworkScenariosDialog : TreeItemNetworkBase, ITreeItemDialogBase
  {
    public TreeItemNetworkScenariosDialog()
      : base()
    {
      // This header is fixed text, whereas the other two items look theirs up in resources.
      this.Header = "Network Scenarios";
      LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Scenarios 19.svg");
    }

    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new NetworkScenarioDialog();
    }
  }

  internal class TreeItemNetworkTimingDialog : TreeItemNetworkBase, ITreeItemDialogBase
  {
    public TreeItemNetworkTimingDialog()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitleNetworkTiming") as string;
      LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Timing 19.svg");
    }

    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      // Every signal site is enumerated just to test for emptiness. With zero sites, no timing
      // dialog is built.
      if (Network.SortedSignalNetworkSites.Count() == 0)
      {
        // The message is looked up through this element's resource chain, while the caption uses
        // the application's resources.
        showWarningMessage(TryFindResource("dialogtextNetworkTiming_NoSignals_Message") as string);
        // A null result means no dialog should open.
        return null;
      }
      return new NetworkTimingDialog();
    }

    private void showWarningMessage(string msg)
    {
      // The caption reuses the header's resource key, so the warning's title matches the tree
      // entry.
      MessageBox.Show(msg, Application.Current.TryFindResource("dialogTitleNetworkTiming") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
    }
  }

  internal class TreeItemSingleControllerPhasingTiming : TreeItemNetworkBase, ITreeItemDialogBase
  {
    public TreeItemSingleControllerPhasingTiming()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitlePhasingTimingCCG") as string;
      LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_CCG Phasing & Timing 19.svg");
    }

    /// <summary>
    /// Unlike the timing item, this creates its dialog without checking for signal sites.
    /// </summary>
    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new CommonControlPhasingTimingDialog();
    }

    private void showWarningMessage(string msg)
    {
      MessageBox.Show(msg, Application.Current.TryFindResource("dialogTitlePhasingTimingCCG") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
    }
  }
}
