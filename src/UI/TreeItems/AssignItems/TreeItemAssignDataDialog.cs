/*
 * Defines tree items that open the assignment dialogs, each as its own class. Each constructor
 * sets a header and a small icon. Most headers come from application resources, and two are fixed
 * English text. Each CreateDialog call builds a new dialog window. The scenarios and user-routes
 * items hand their current AssignScheme to the dialog. Because every item derives from
 * TreeItemAssignBase, it is hidden until a scheme reaches it through the tree.
 */
using System.Windows;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.AssignWindows;

namespace AlroVex.SI.UI.TreeItems.AssignItems
{
  internal class TreeItemAssignDataDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemAssignDataDialog()
      : base()
    {
      // If the resource key is missing, TryFindResource returns null and the "as string" cast
      // keeps it null, so the header is empty rather than an error.
      this.Header = Application.Current.TryFindResource("dialogTitleAssignData") as string;
      // This item uses an SVG icon from the shared resources assembly, while several siblings use
      // a bitmap image from the application.
      LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Assign Data 19.svg");
    }

    /// <summary>
    /// Every call returns a fresh window, and nothing is cached between calls.
    /// </summary>
    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new AssignmentParametersWindow();
    }
  }

  internal class TreeItemAssignNetworkDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemAssignNetworkDialog()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitleAssignNetwork") as string;
      LeftSmallImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/NETWORKINPUT_NetworkData_19.png"));
    }

    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new AssignSchemeDialog();
    }
  }

  internal class TreeItemAssignScenariosDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemAssignScenariosDialog()
      : base()
    {
      // This header is a literal string rather than a resource lookup, so it does not follow the
      // resource dictionaries.
      this.Header = "Assign Scenarios";
      LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Assign Scenarios 19.svg");
    }

    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      // The scheme is read once, when the dialog is created. Later changes to this item's
      // AssignScheme are not pushed to an open dialog by this code.
      return new AssignSchemeDemandDialog() { AssignScheme = this.AssignScheme };
    }

    private void showErrorMessage(string msg)
    {
      MessageBox.Show(msg, "Scheme Demand Error", MessageBoxButton.OK, MessageBoxImage.Warning);
    }
  }

  internal class TreeItemGATripsDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemGATripsDialog()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitleGATrips") as string;
      // The same bitmap is used by the network, GA trips, reference volume, user routes and zones
      // items.
      LeftSmallImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/NETWORKINPUT_NetworkData_19.png"));
    }

    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new GATripsWindow();
    }
  }

  internal class TreeItemReferenceVolumeDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemReferenceVolumeDialog()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitleReferenceVolume") as string;
      LeftSmallImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/NETWORKINPUT_NetworkData_19.png"));
    }

    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new ReferenceVolumeWindow();
    }
  }

  internal class TreeItemUserRoutesDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemUserRoutesDialog()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitleUserRoutes") as string;
      LeftSmallImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/NETWORKINPUT_NetworkData_19.png"));
    }

    /// <summary>
    /// Like the scenarios item, this dialog receives the item's AssignScheme at creation.
    /// </summary>
    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new AssignFixedPathGroupDialog() { AssignScheme = this.AssignScheme };
    }
  }

  internal class TreeItemZonesDialog : TreeItemAssignBase, ITreeItemDialogBase
  {
    public TreeItemZonesDialog()
      : base()
    {
      this.Header = Application.Current.TryFindResource("dialogTitleZones") as string;
      LeftSmallImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/NETWORKINPUT_NetworkData_19.png"));
    }

    /// <summary>
    /// The zones dialog is created without the item's AssignScheme.
    /// </summary>
    public MasterSIProjectDBBasedDialog CreateDialog()
    {
      return new AddZonesDialog();
    }
  }
}
