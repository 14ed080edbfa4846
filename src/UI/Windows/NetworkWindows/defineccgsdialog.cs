/*
 * Lets the user add, delete, reorder and rename the CCGs of the dialog's network, and validates,
 * commits or rolls back those edits. On each network change it snapshots the CCG list and each
 * site's CCG and sequences. It also tracks the CCGs created and deleted since that snapshot.
 * Accept deletes removed CCGs, reconciles sites whose CCG changed, prepares newly added CCGs and
 * refreshes the main window's tabs and tree. Reject rebuilds the CCG list and site assignments
 * from the snapshot. Validation requires non-blank IDs, 2 to 6 sites per CCG and connected sites.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

#nullable disable
namespace AlroVex.SI.UI.Windows.NetworkWindows;

public partial class DefineCCGsDialog : MasterNetworkBasedDialog
{
    /// <summary>
    /// Set when a CCG row gets focus, together with _previousCCGID, so CCGID_LostFocus can restore
    /// that CCG's ID after a duplicate is found.
    /// </summary>
    private NetworkCCG _previousCCG;
    private string _previousCCGID;
    /// <summary>
    /// Cleared after a duplicate ID is detected, so gridCCG_GotFocus stops overwriting the
    /// remembered CCG and ID until the IDs are unique again.
    /// </summary>
    private bool _isOKtoRUN;
    /// <summary>
    /// CCGs created since the snapshot. Deleting one of them removes it from here instead of adding
    /// it to _removedCCGList, so a CCG created and deleted in one session ends up in neither list.
    /// </summary>
    private List<NetworkCCG> _addedCCGList;
    private List<NetworkCCG> _removedCCGList;
    /// <summary>
    /// Copy of the network's CCG list at snapshot time, which DoRejectChanges re-adds in this
    /// order.
    /// </summary>
    private List<NetworkCCG> _initialCCGList;
    /// <summary>
    /// Each site's CCG at snapshot time, null when the site had none. Accept and reject compare it
    /// with the site's current CCG to find the sites that were reassigned.
    /// </summary>
    private Dictionary<NetworkSite, NetworkCCG> _oriSiteCCGDic;
    /// <summary>
    /// Each site's sequences at snapshot time, held as a ToList copy, so clearing it leaves the
    /// site's own collection untouched.
    /// </summary>
    private Dictionary<NetworkSite, List<Sequence>> _oriSiteCCGSeqListDic;
    public static RoutedCommand NewCCG = new RoutedCommand("NewCCG", typeof (DefineCCGsDialog));
    public static RoutedCommand DeleteCCG = new RoutedCommand("DeleteCCG", typeof (DefineCCGsDialog));
    public static RoutedCommand MoveCCGUp = new RoutedCommand("MoveCCGUp", typeof (DefineCCGsDialog));
    public static RoutedCommand MoveCCGDown = new RoutedCommand("MoveCCGDown", typeof (DefineCCGsDialog));

    public DefineCCGsDialog()
    {
      this._previousCCGID = "";
      this._isOKtoRUN = true;
      this.InitializeComponent();
      this._addedCCGList = new List<NetworkCCG>();
      this._removedCCGList = new List<NetworkCCG>();
      this._initialCCGList = new List<NetworkCCG>();
      this._oriSiteCCGDic = new Dictionary<NetworkSite, NetworkCCG>();
      this._oriSiteCCGSeqListDic = new Dictionary<NetworkSite, List<Sequence>>();
    }

    /// <summary>
    /// Empties every snapshot collection. Must run before initiateCachedDataForCancel, because
    /// Dictionary.Add throws on a site that is already a key.
    /// </summary>
    private void clearCachedDataForCancel()
    {
      this._addedCCGList.Clear();
      this._removedCCGList.Clear();
      this._oriSiteCCGDic.Clear();
      this._initialCCGList.Clear();
      foreach (List<Sequence> sequenceList in this._oriSiteCCGSeqListDic.Values)
        sequenceList.Clear();
      this._oriSiteCCGSeqListDic.Clear();
    }

    /// <summary>
    /// Takes the snapshot used by reject and by accept's reconciliation. Does nothing when there is
    /// no network, which leaves the caches empty.
    /// </summary>
    private void initiateCachedDataForCancel()
    {
      if (this.Network == null)
        return;
      // ToList takes a copy, so the later Clear of Network.NetworkCCGs in DoRejectChanges does not
      // empty this snapshot.
      foreach (NetworkCCG networkCcg in this.Network.NetworkCCGs.ToList<NetworkCCG>())
        this._initialCCGList.Add(networkCcg);
      foreach (NetworkSite networkSite in this.Network.NetworkSites)
      {
        this._oriSiteCCGDic.Add(networkSite, networkSite.NetworkCCG);
        this._oriSiteCCGSeqListDic.Add(networkSite, networkSite.Sequences.ToList<Sequence>());
      }
    }

    /// <summary>
    /// When the dialog is pointed at another network, drops the old snapshot, selects the first CCG
    /// in sorted order if any exist, and snapshots the new network.
    /// </summary>
    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.NetworkPropertyChanged(args);
      this.clearCachedDataForCancel();
      if (this.Network != null)
      {
        if (this.Network.NetworkCCGs.Count > 0)
          listbox_CCG.SelectedItem = this.Network.SortedNetworkCCGs.FirstOrDefault<NetworkCCG>();
        this.initiateCachedDataForCancel();
      }
    }

    protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
    {
      base.QuickInputTarget_GotFocus(sender, e);
    }

    protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
    {
      base.QuickInputTarget_LostFocus(sender, e);
    }

    /// <summary>
    /// Enables quick input only when the last focused input control sits in the same TabItem as the
    /// clicked button. With no previously focused control it stays disabled.
    /// </summary>
    private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
    {
      if (this.PreviousFocusedControl != null && this.PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
        this.IsQuickInputEnabled = true;
      else
        this.IsQuickInputEnabled = false;
    }

    private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
    {
      // Both are reset, so quick input needs a fresh focus on an input control before it can be
      // enabled again.
      this.IsQuickInputEnabled = false;
      this.PreviousFocusedControl = null;
    }

    protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.PreviousFocusedControlPropertyChanged(args);
      this.refreshQuickInputButton();
    }

    /// <summary>
    /// Reads the binding path through which the focused control's value is bound: IsChecked for
    /// check and radio buttons, Text for numeric and text boxes, SelectedValue for combo boxes. The
    /// first matching case wins.
    /// </summary>
    private void refreshQuickInputButton()
    {
      switch (this.PreviousFocusedControl)
      {
        case null:
          break;
        case System.Windows.Controls.CheckBox _:
          string path1 = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
          break;
        case AlroVex.SI.UI.Controls.ValidatedNumericBox _:
          string path2 = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
          break;
        case ComboBox _:
          string path3 = BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.Selector.SelectedValueProperty).Path.Path;
          break;
        case System.Windows.Controls.TextBox _:
          string path4 = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
          break;
        case System.Windows.Controls.RadioButton _:
          string path5 = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
          break;
      }
    }

    /// <summary>
    /// When the focused element's data context is a collection, takes the current item of its
    /// default collection view, then reads the binding path the same way refreshQuickInputButton
    /// does.
    /// </summary>
    private void QuickInputButton_Click(object sender, RoutedEventArgs e)
    {
      if (this.PreviousFocusedControl is FrameworkElement focusedElement)
      {
        object dataContext = focusedElement.DataContext;
        if (dataContext is IEnumerable)
        {
          object currentItem = CollectionViewSource.GetDefaultView(dataContext).CurrentItem;
        }
      }
      switch (this.PreviousFocusedControl)
      {
        case null:
          break;
        case System.Windows.Controls.CheckBox _:
          string path1 = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
          break;
        case AlroVex.SI.UI.Controls.ValidatedNumericBox _:
          string path2 = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
          break;
        case ComboBox _:
          string path3 = BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.Selector.SelectedValueProperty).Path.Path;
          break;
        case System.Windows.Controls.TextBox _:
          string path4 = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
          break;
        case System.Windows.Controls.RadioButton _:
          string path5 = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
          break;
      }
    }

    /// <summary>
    /// Commits only when a network is present and the dialog was edited. Removed CCGs are deleted
    /// first, then reassigned sites are reconciled, then added CCGs that have sites are prepared.
    /// </summary>
    protected override void DoAcceptChanges()
    {
      if (this.Network != null && this.DialogEdited)
      {
        foreach (NetworkCCG removed in this._removedCCGList)
          this.Network.DeleteNetworkCCG(removed);
        foreach (KeyValuePair<NetworkSite, NetworkCCG> dicItem in this._oriSiteCCGDic)
        {
          NetworkSite networkSite = dicItem.Key;
          // A site whose CCG is unchanged needs no sequence changes.
          if (dicItem.Value == networkSite.NetworkCCG)
            continue;
          // The site's former CCG drops those sequences of the site's Site that belong to it.
          if (dicItem.Value != null)
            dicItem.Value.DeleteSequences(networkSite.Site.Sequences.Where<Sequence>(s => s.NetworkCCG == dicItem.Value));
          // The new CCG brings its sequences to the site, except for CCGs added in this session,
          // which get theirs through AddDefaultSequence in the loop below.
          if (networkSite.NetworkCCG != null && !this._addedCCGList.Contains(networkSite.NetworkCCG))
            networkSite.NetworkCCG.AddSequencesToNetworkSite(networkSite);
          ((MainWindow) System.Windows.Application.Current.MainWindow).TabItemsManager.RemoveNetworkSiteInCCGTabItems(networkSite);
        }
        // Added CCGs with no sites are skipped, so no sequence check or default sequence is made
        // for them.
        IEnumerable<NetworkCCG> source = this._addedCCGList.Where<NetworkCCG>(c => c.SortedNetworkSites.Any<NetworkSite>());
        foreach (NetworkCCG networkCcg in source)
        {
          networkCcg.CheckAllSiteSequenceAndPhase(false);
          networkCcg.AddDefaultSequence();
        }
        (System.Windows.Application.Current.MainWindow as MainWindow).networkProjectPane.TreeItemNetworkInput.RefreshItemsVisibility();
        // Tabs are cleared for every site of each added CCG and for each removed CCG.
        if (this._addedCCGList.Any<NetworkCCG>() || this._removedCCGList.Any<NetworkCCG>())
        {
          foreach (NetworkCCG added in this._addedCCGList)
          {
            foreach (NetworkSite networkSite in added.SortedNetworkSites)
              ((MainWindow) System.Windows.Application.Current.MainWindow).TabItemsManager.RemoveNetworkSiteInCCGTabItems(networkSite);
          }
          foreach (NetworkCCG removed in this._removedCCGList)
            ((MainWindow) System.Windows.Application.Current.MainWindow).TabItemsManager.RemoveNetworkCCGTabItems(removed);
        }
        // Network-wide coordination and reference checks run after all reassignments are in place.
        this.Network.InitiateCoordinatedOption();
        this.Network.CheckReferenceSiteOrCCG();
        ((MainWindow) System.Windows.Application.Current.MainWindow).TreeViewNetworks.NotifySelectedItemEnhancedChanged();
      }
      base.DoAcceptChanges();
      // When DialogResult is not true, the accepted state becomes the new baseline. A later reject
      // then returns here rather than to the opening state, and the added and removed lists start
      // empty.
      if (!this.DialogResult.GetValueOrDefault())
      {
        this.clearCachedDataForCancel();
        this.initiateCachedDataForCancel();
      }
      // These are warnings shown after the commit; nothing is undone. A missing primary reference
      // site returns early, so only one message appears.
      if (!this.Network.ValidateSignalOffsetPrimaryRouteRefSite())
      {
        System.Windows.MessageBox.Show(this.TryFindResource((object) "msgboxtextModifyCCGNoReferenceSite") as string, this.TryFindResource((object) "msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        return;
      }
      if (!this.Network.ValidateSignalOffsetRoutePriorityOrder())
        System.Windows.MessageBox.Show(this.TryFindResource((object) "msgboxtextModifyCCGRoutePriorityOrder") as string, this.TryFindResource((object) "msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }

    /// <summary>
    /// Only an edited dialog restores state. Each current CCG's Network link is cleared before the
    /// list is emptied, and the snapshot CCGs are re-added in their original order.
    /// </summary>
    protected override void DoRejectChanges()
    {
      if (this.Network != null && this.DialogEdited)
      {
        foreach (NetworkCCG networkCcg in this.Network.NetworkCCGs)
          networkCcg.Network = null;
        this.Network.NetworkCCGs.Clear();
        this.Network.NetworkCCGs.TrimExcess();
        foreach (NetworkCCG networkCcg in this._initialCCGList)
          this.Network.AddNetworkCCG(networkCcg);
        foreach (KeyValuePair<NetworkSite, NetworkCCG> keyValuePair in this._oriSiteCCGDic)
        {
          NetworkSite key = keyValuePair.Key;
          // Sites that still have their snapshot CCG are left as they are.
          if (keyValuePair.Value == key.NetworkCCG)
            continue;
          NetworkCCG newCCG = key.NetworkCCG;
          if (newCCG != null)
          {
            // The site's sequences are detached temporarily from the CCG it was moved to, and the
            // site is then removed from that CCG.
            newCCG.DeleteSequencesTemporary(key.Site.Sequences.Where<Sequence>(s => s.NetworkCCG == newCCG));
            newCCG.DeleteNetworkSite(key);
          }
          NetworkCCG originalCCG = keyValuePair.Value;
          // The site had no CCG at snapshot time, so it is left unassigned.
          if (originalCCG == null)
          {
            key.NetworkCCG = null;
          }
          else
          {
            originalCCG.AddNetworkSite(key);
            // The snapshot sequences are pointed back at the original CCG and the site's Site.
            if (this._oriSiteCCGSeqListDic.ContainsKey(key))
            {
              foreach (Sequence sequence in this._oriSiteCCGSeqListDic[key])
              {
                sequence.NetworkCCG = originalCCG;
                sequence.Site = key.Site;
              }
            }
          }
        }
      }
      base.DoRejectChanges();
      if (this.Network == null)
        return;
      // Listeners of the sorted list are always notified. Per-CCG name, ID and rejection notices
      // go out only when edits were made and the network reports valid CCGs.
      this.Network.NotifySortedNetworkCCGsChanged();
      if (!this.DialogEdited || !this.Network.HasValidCCGs)
        return;
      foreach (NetworkCCG sortedNetworkCcg in this.Network.SortedNetworkCCGs)
      {
        sortedNetworkCcg.NotifyNameChanged();
        sortedNetworkCcg.NotifyNetworkCCGIDChanged();
        sortedNetworkCcg.NotifyChangesRejected();
      }
    }

    /// <summary>
    /// Shows an error box owned by this dialog with the general error caption and Hand icon. It is
    /// used only for blank IDs.
    /// </summary>
    private void ShowErrorMessage(string msg)
    {
      System.Windows.MessageBox.Show(this, msg, this.TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure with a single message. A CCG with
    /// 0 sites gets the zero message, 1 site the fewer-than-2 message, and 7 sites the more-than-6
    /// message.
    /// </summary>
    protected override bool DoValidateChanges()
    {
      if (HasInputError(this))
        return false;
      // Only an exactly empty ID is rejected; an ID made of spaces passes.
      if (this.Network.SortedNetworkCCGs.Any<NetworkCCG>(n => n.NetworkCCGID == ""))
      {
        this.ShowErrorMessage("Blank CCG ID(s) are not allowed.");
        return false;
      }
      foreach (NetworkCCG sortedNetworkCcg in this.Network.SortedNetworkCCGs)
      {
        int num = sortedNetworkCcg.SortedNetworkSites.Count<NetworkSite>();
        if (num == 0)
        {
          this.showErrorMessage(string.Format(System.Windows.Application.Current.TryFindResource((object) "dialogtextDefineCCGs_ErrorMessageCCGSiteCount_Zero") as string, (object) sortedNetworkCcg.NetworkCCGID));
          return false;
        }
        if (num < 2)
        {
          this.showErrorMessage(string.Format(System.Windows.Application.Current.TryFindResource((object) "dialogtextDefineCCGs_ErrorMessageCCGSiteCount_LessThan2") as string, (object) sortedNetworkCcg.NetworkCCGID));
          return false;
        }
        if (num > 6)
        {
          this.showErrorMessage(string.Format(System.Windows.Application.Current.TryFindResource((object) "dialogtextDefineCCGs_ErrorMessageCCGSiteCount_GreaterThan6") as string, (object) sortedNetworkCcg.NetworkCCGID));
          return false;
        }
      }
      // Connectivity is checked only after every CCG has passed the site-count checks.
      foreach (NetworkCCG sortedNetworkCcg in this.Network.SortedNetworkCCGs)
      {
        if (!sortedNetworkCcg.IsAllSitesConnected)
        {
          this.showErrorMessage(string.Format(System.Windows.Application.Current.TryFindResource((object) "dialogtextDefineCCGs_ErrorMessageCCGSite_NotConnected") as string, (object) sortedNetworkCcg.NetworkCCGID));
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Unlike ShowErrorMessage, this box has no owner window and uses the CCG error caption with an
    /// Exclamation icon.
    /// </summary>
    private void showErrorMessage(string msg)
    {
      System.Windows.MessageBox.Show(msg, this.TryFindResource((object) "msgboxtextDefineCCGErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }

    /// <summary>
    /// Creates a CCG on the network, selects it and records it as added, so reject or accept can
    /// treat it as new.
    /// </summary>
    private void NewCCGExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      NetworkCCG networkCcg = this.Network.AddNetworkCCG();
      listbox_CCG.SelectedItem = networkCcg;
      this._addedCCGList.Add(networkCcg);
      this.DialogEdited = true;
    }

    private void NewCCGCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.Network == null)
        return;
      // Enabled when there are at least two signal sites and fewer than 10 CCGs; with 10 CCGs the
      // command is disabled. With no network, CanExecute keeps its default of false.
      e.CanExecute = this.Network.SortedSignalNetworkSites.Count<NetworkSite>() > 1 && this.Network.NetworkCCGs.Count < 10;
    }

    /// <summary>
    /// Keeps a nearby item selected after the deletion. With 3 CCGs, deleting index 2 leaves a
    /// count of 2, so index 1 is selected. Deleting index 0 selects the new index 0. Deleting the
    /// only CCG sets the index to -1, which clears the selection.
    /// </summary>
    private void DeleteCCGExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (listbox_CCG.SelectedItem is NetworkCCG networkCcg && networkCcg != null)
      {
        int selectedIndex = listbox_CCG.SelectedIndex;
        this.Network.DeleteNetworkCCG(networkCcg);
        if (selectedIndex <= this.Network.NetworkCCGs.Count)
          listbox_CCG.SelectedIndex = selectedIndex == this.Network.NetworkCCGs.Count ? this.Network.NetworkCCGs.Count - 1 : selectedIndex;
        // A CCG created in this session is simply forgotten; a pre-existing one is queued for
        // deletion on accept.
        if (!this._addedCCGList.Contains(networkCcg))
          this._removedCCGList.Add(networkCcg);
        else
          this._addedCCGList.Remove(networkCcg);
        this.DialogEdited = true;
      }
    }

    private void DeleteCCGCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.Network == null)
        return;
      e.CanExecute = this.Network.NetworkCCGs.Count > 0;
    }

    private void MoveCCGDownExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The false argument moves the CCG down; MoveCCGUpExecuted passes true to move it up.
      this.Network.MoveNetworkCCG(listbox_CCG.SelectedItem as NetworkCCG, false);
      this.DialogEdited = true;
    }

    private void MoveCCGDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.Network == null)
        return;
      NetworkCCG selectedItem = listbox_CCG.SelectedItem as NetworkCCG;
      if (selectedItem == null)
        return;
      // Allowed while the selected CCG is not last. With 3 CCGs, positions 0 and 1 can move down.
      e.CanExecute = selectedItem.Position < this.Network.NetworkCCGs.Count - 1;
    }

    private void MoveCCGUpExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.Network.MoveNetworkCCG(listbox_CCG.SelectedItem as NetworkCCG, true);
      this.DialogEdited = true;
    }

    private void MoveCCGUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.Network == null)
        return;
      NetworkCCG selectedItem = listbox_CCG.SelectedItem as NetworkCCG;
      if (selectedItem == null)
        return;
      // Allowed for every position after the first.
      e.CanExecute = selectedItem.Position > 0;
    }

    /// <summary>
    /// Selects the CCG whose row received focus and remembers its ID before any edit. This is
    /// skipped while a duplicate is pending, so the remembered value stays the last valid ID.
    /// </summary>
    private void gridCCG_GotFocus(object sender, RoutedEventArgs e)
    {
      if (!this._isOKtoRUN)
        return;
      listbox_CCG.SelectedItem = (sender as System.Windows.Controls.Grid).DataContext;
      this._previousCCG = listbox_CCG.SelectedItem as NetworkCCG;
      this._previousCCGID = this._previousCCG.NetworkCCGID;
    }

    private void nwCCGComboBox_SelectionChanged(
      object sender,
      System.Windows.Controls.SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Compares every pair of IDs with ordinal, case-sensitive Equals, so "a" and "A" may coexist.
    /// If CCGs "1" and "2" exist and "2" is renamed to "1", the message names "1". The remembered
    /// CCG gets "2" back and is reselected.
    /// </summary>
    private void CCGID_LostFocus(object sender, RoutedEventArgs e)
    {
      foreach (NetworkCCG ccg in this.Network.SortedNetworkCCGs)
      {
        if (this.Network.SortedNetworkCCGs.Any<NetworkCCG>(c => c != ccg && c.NetworkCCGID.Equals(ccg.NetworkCCGID)))
        {
          this.showErrorMessage(string.Format(this.TryFindResource("dialogtextNetworkTiming_CCGID_Message") as string, ccg.NetworkCCGID));
          // The restore is skipped when the remembered CCG's current ID is empty.
          if (this._previousCCG != null && !this._previousCCG.NetworkCCGID.Equals(""))
          {
            this.Network.SortedNetworkCCGs.Where<NetworkCCG>(c => c == this._previousCCG).FirstOrDefault<NetworkCCG>().NetworkCCGID = this._previousCCGID;
            listbox_CCG.SelectedItem = _previousCCG;
          }
          this._isOKtoRUN = false;
          return;
        }
      }
      this._isOKtoRUN = true;
    }

    private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
    {
      this.dialogtips_bd.Visibility = Visibility.Visible;
    }

    private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
    {
      // Hidden keeps the tips border's layout space, so the dialog does not resize when tips are
      // toggled.
      this.dialogtips_bd.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Expects the template to contain a Grid named rootGrid with at least two columns. The first
    /// column takes all remaining width, and the second is fixed at 5 pixels.
    /// </summary>
    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
      Grid templateChild = (Grid) this.Template.FindName("rootGrid", this);
      templateChild.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
      templateChild.ColumnDefinitions[1].Width = new GridLength(5.0, GridUnitType.Pixel);
    }
}
