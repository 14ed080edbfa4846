/*
 * Lets the user pick a site that has pedestrian data and choose whether to copy all data. The
 * caller passes the sites in, shows the dialog, and after OK reads the choices through
 * GetCopyOptionAll and GetSelectedSite.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows;

public partial class CopyPedestrianDataDialog
{
    public CopyPedestrianDataDialog(IEnumerable<Site> enumSites)
    {
        InitializeComponent();
        
        PopulateSiteCombobox(enumSites);
    }

    public bool GetCopyOptionAll()
    {
        // A null IsChecked counts as unchecked.
        return radioAllData.IsChecked ?? false;
    }

    public int GetSelectedSite()
    {
        return (int)((ComboBoxItem)comboboxSites.SelectedItem).Tag;
    }

    private void PopulateSiteCombobox(IEnumerable<Site> enumSites)
    {
        foreach (var site in enumSites)
        {
            var item = new ComboBoxItem { Tag = site.Site_id, Content = site.Name };
            // Sites without pedestrian data are skipped, so combo box indices don't line up with
            // positions in enumSites.
            if (site.HasPeds) comboboxSites.Items.Add(item);
        }
        
        comboboxSites.SelectedIndex = 0;
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Only OK sets DialogResult to true.
        DialogResult = true;
        Close();
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        Close();
    }

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        // The icon is copied only from a MasterDialog owner.
        if (Owner is MasterDialog master) Icon = master.Icon;
    }
}
