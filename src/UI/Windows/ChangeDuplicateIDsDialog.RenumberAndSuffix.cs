/*
 * Renumbers or re-suffixes the new IDs in the dialog's active tab, then calls CheckDuplicates so
 * the duplicate state reflects the changes. Renumbering picks items whose IDType equals the tab
 * header, while suffixing maps each grid row's Source through the dictionary from
 * GenerateClonedUniqueIDs.
 */
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Interaction logic for ChangeDuplicateIDsDialog.xaml
/// </summary>
public partial class ChangeDuplicateIDsDialog : GeneralPurposeModelDialog
{
    #region === Events ===

    /// <summary>
    /// Renumber the IDs in the current tab.
    /// </summary>
    private void RenumberCurrentTab()
    {
        var selectedTab = tabControl.SelectedItem as TabItem;

        if (tabControl.FindChild<DataGrid>("idGrid") is not null)
        {
            // Route and assign-zone tabs restart at 1 whenever Folder differs from the previous
            // item's, so folders A, A, B give 1, 2, 1.
            if (selectedTab.Name == "tabItemRouteGrid"
            || selectedTab.Name == "tabItemAssignZoneGrid")
            {
                int newNum = 1;
                string currentFolder = null;

                foreach (var item in idCollection.Where(item => item.IDType == (string)selectedTab.Header))
                {
                    if (currentFolder != item.Folder)
                    {
                        newNum = 1;
                        currentFolder = item.Folder;
                    }
                    item.NewID = newNum.ToString();
                    newNum++;
                }
            }
            else
            {
                // Other tabs number every matching item consecutively from 1.
                var newNum = 1;

                foreach (var item in idCollection.Where(item => item.IDType == (string)selectedTab.Header))
                {
                    item.NewID = newNum.ToString();
                    newNum++;
                }
            }
        }

        CheckDuplicates();
    }

    /// <summary>
    /// Apply suffix to the current tab.
    /// </summary>
    private void ApplySuffixToCurrentTab()
    {
        // The suffix flag is true only when the suffix option is 0.
        var newIDs = GenerateClonedUniqueIDs(UserSettingsManager.UserOptions.ID_suffix_option is 0, UserSettingsManager.UserOptions.ID_separator_option);
        var items = tabControl.FindChild<DataGrid>("idGrid").ItemsSource;

        foreach (var item in items)
        {
            // Rows whose Source has no generated ID keep their current NewID.
            if (newIDs.ContainsKey((item as IDInfo).Source))
            {
                (item as IDInfo).NewID = newIDs[(item as IDInfo).Source];
            }
        }

        CheckDuplicates();
    }

    #endregion
}
