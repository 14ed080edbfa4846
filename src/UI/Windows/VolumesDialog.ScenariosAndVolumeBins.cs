/*
 * Event handlers that make the scenario row a user works with (ID box focus, radio check, combo
 * box focus) the only scenario marked Analyse, then refresh the dialog's selected scenario and
 * volume bin from the site. Every selection handler clears the shared moved flag first and calls
 * UpdateSelectedSiteScenariosAndVolumeBins only after all Analyse flags are set. The command
 * handler enables data-source editing only for project volume bin scenarios.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
  public partial class VolumesDialog : MasterSiteBasedDialog
  {
    #region Command Events

    private void commandModifyDataSource_Executed(object sender, ExecutedRoutedEventArgs e)
    {

    }


    private void commandModifyDataSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // The checks short-circuit left to right, so each null test guards the member accesses after
      // it; the command stays disabled unless the project's folders hold at least one volume bin
      // in total.
      e.CanExecute = Site is not null &&
                     Site.Scenarios is not null &&
                     Site.Scenarios.Count() > 0 &&
                     Site.SelectedSiteScenario is not null &&
                     Site.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.ProjectVolumeBins &&
                     Site.Project.HasSiteVolumeBinFolders &&
                     Site.Project.SiteVolumeBinFolders.SelectMany(m => m.VolumeBins).Any();
    }
    #endregion

    private void ValidatedIDBox_GotFocus(object sender, RoutedEventArgs e)
    {
      // else Scenarios are not selected by clicking in the ID box
      moved = false;

      // The text box's DataContext is the scenario row it sits in.
      SiteScenario siteScenario = (sender as System.Windows.Controls.TextBox).DataContext as SiteScenario;
      // Exactly one scenario ends up with Analyse true; if the DataContext is null or not in
      // SortedSiteScenarios, every scenario is cleared.
      foreach (SiteScenario scen in Site.SortedSiteScenarios)
      {
        if (siteScenario != scen)
        {
          scen.Analyse = false;
          continue;
        }
        scen.Analyse = true;
      }
      UpdateSelectedSiteScenariosAndVolumeBins();
    }

    private void SelectedBox_Checked(object sender, RoutedEventArgs e)
    {
      moved = false;

      SiteScenario siteScenario = (sender as RadioButton).DataContext as SiteScenario;
      foreach (SiteScenario scen in Site.SortedSiteScenarios)
      {
        if (siteScenario != scen)
          scen.Analyse = false;
        else
          scen.Analyse = true;
      }

      UpdateSelectedSiteScenariosAndVolumeBins();
    }

    private void UpdateSelectedSiteScenariosAndVolumeBins()
    {
      if (Site is null) return;

      // The site is notified before its SelectedSiteScenario is read, so the window copies the
      // value after the notification.
      Site.NotifySelectedSiteScenarioChanged();
      SelectedSiteScenario = Site.SelectedSiteScenario;

      // Note: we have direct references to the SiteScenarioVolumeBin contained in the SiteScenario
      // (i.e., not a clone of it). It may be convenient to have a clone here in the Window, as that
      // would give more protection against accidental transfer of configuration parameter values
      // between VolumeBins.

      if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.VolumeBins)
      {
        // For VolumeBins scenarios the first bin in sorted order is selected, or null when the
        // scenario has none; any other volume type clears the selection.
        SelectedSiteScenarioVolumeBin = SelectedSiteScenario.SortedSiteScenarioVolumeBins.FirstOrDefault();
      }
      else
      {
        SelectedSiteScenarioVolumeBin = null;
      }
    }

    private void Combobox_GotFocus(object sender, RoutedEventArgs e)
    {
      moved = false;

      ComboBox thebox = sender as ComboBox;
      SiteScenario siteScenario = thebox.DataContext as SiteScenario;
      // The bin is read from the combo box before the update so it can be reapplied after it.
      SiteVolumeBin siteVolumeBin = thebox.SelectedItem as SiteVolumeBin;

      foreach (SiteScenario scen in Site.SortedSiteScenarios)
      {
        if (siteScenario != scen)
        {
          scen.Analyse = false;
          continue;
        }

        scen.Analyse = true;
      }

      UpdateSelectedSiteScenariosAndVolumeBins();

      // When the combo box has no bin selected, SelectedSiteVolumeBin keeps its previous value.
      if (siteVolumeBin != null)
      {
        SelectedSiteVolumeBin = siteVolumeBin;
      }
    }

    private void comboboxVolumeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }

    private void listbox_Scenarios_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }

    private void CboBoxScenario_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    private void MainCrossing2_Click(object sender, RoutedEventArgs e)
    {
      // The display table is rebuilt before the panel itself is refreshed.
      volumesSlidePanel.RefreshVolumeDisplayTable();
      volumesSlidePanel.Refresh();
    }
  }
}
