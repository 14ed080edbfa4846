/*
 * Decides when the main window's rename and project-properties commands are enabled, and runs
 * them. The rename CanExecute handler looks at the single selected item in the tree view that
 * ActiveTreeView names. The Executed handler then finds that item's TreeViewItem container and
 * takes the first ContentPresenter below it with FindVisualChild. It looks up a named
 * EditableTextBlock in that presenter's data template and starts in-place editing. The properties
 * command opens a modal dialog over the current ProjectContext. Both commands can only be enabled
 * when CheckLicence() passes and Project is not null.
 */
using GongSolutions.Wpf.DragDrop;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Extension;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Tenduke.Client.WinBase;

namespace AlroVex.SI.UI.Windows
{
    #region MainWindow

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rename is offered only when exactly one item is selected; zero or several selected items
        /// leave hasItemSelected false. Folders can always be renamed, while data items also need
        /// IsInputDataCompatible, and network and route items also need a site-count test.
        /// </summary>
        private void commandProjectItemRename_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool hasItemSelected = false;

            switch (ActiveTreeView)
            {
                case enumTreeViews.Site:
                    if (TreeViewSites.SelectedItems.Count == 1)
                    {
                        // Any selected object that is neither a SiteFolder nor a Site makes the
                        // as-cast return null, so hasItemSelected stays false.
                        if (TreeViewSites.SelectedItems[0] is SiteFolder)
                            hasItemSelected = true;
                        else
                        {
                            var selectedItem = TreeViewSites.SelectedItems[0] as Site;
                            if (selectedItem != null)
                                hasItemSelected = selectedItem.IsInputDataCompatible;
                        }
                    }
                    break;
                case enumTreeViews.Network:
                    if (TreeViewNetworks.SelectedItems.Count == 1)
                    {
                        if (TreeViewNetworks.SelectedItems[0] is not NetworkFolder)
                        {
                            if (TreeViewNetworks.SelectedItems[0] is Network)
                            {
                                // The preceding is-check means this cast cannot return null here.
                                var selectedItem = TreeViewNetworks.SelectedItems[0] as Network;
                                // The boolean passed to TestNumberOfSites is true for a
                                // network and false for a route, so the same site count can pass
                                // for one and fail for the other.
                                hasItemSelected = selectedItem.IsInputDataCompatible && EVMEVIK.SIApp.TestNumberOfSites(selectedItem.NetworkSites.Count, true);
                            }
                            else
                            {
                                // Any item that is neither a NetworkFolder nor a Network is tried
                                // as a Route. The route's compatibility and site count are judged
                                // through its parent Network, so a route with no Network stays
                                // disabled.
                                var selectedItem = TreeViewNetworks.SelectedItems[0] as Route;
                                if (selectedItem != null && selectedItem.Network != null)
                                    hasItemSelected = selectedItem.Network.IsInputDataCompatible && EVMEVIK.SIApp.TestNumberOfSites(selectedItem.Network.NetworkSites.Count, false);
                            }
                        }
                        else
                        {
                            hasItemSelected = true;
                        }
                    }

                    break;
                case enumTreeViews.VolumeStore:
                    // Of the two volume-bin trees, only the visible one is tested. If the site
                    // tree is visible with one selection, the assign tree is never looked at.
                    if (TreeViewSiteVolumeBins.IsVisible && TreeViewSiteVolumeBins.SelectedItems.Count == 1)
                    {
                        if (TreeViewSiteVolumeBins.SelectedItems[0] is SiteVolumeBinFolder)
                            hasItemSelected = true;
                        else
                        {
                            var selectedItem = TreeViewSiteVolumeBins.SelectedItems[0] as SiteVolumeBin;
                            if (selectedItem != null)
                                hasItemSelected = selectedItem.IsInputDataCompatible;
                        }
                    }
                    else if (TreeViewAssignVolumeBins.IsVisible && TreeViewAssignVolumeBins.SelectedItems.Count == 1)
                    {
                        if (TreeViewAssignVolumeBins.SelectedItems[0] is AssignVolumeBinFolder)
                            hasItemSelected = true;
                        else
                        {
                            var selectedItem = TreeViewAssignVolumeBins.SelectedItems[0] as AssignVolumeBin;
                            if (selectedItem != null)
                                hasItemSelected = selectedItem.IsInputDataCompatible;
                        }
                    }
                    break;
                // For an unknown ActiveTreeView the handler returns early, before the licence and
                // project checks run.
                default:
                    e.CanExecute = false;
                    return;
            }

            // The && chain short-circuits: once CheckLicence() fails, Project and the selection
            // are not consulted.
            e.CanExecute = CheckLicence() && (Project != null) && hasItemSelected;
        }

        /// <summary>
        /// Each branch maps the template's DataType to a fixed element name, such as Site to
        /// "editableTextSiteName" or Route to "editableTextRouteName". If the DataType matches none
        /// of the listed types, or FindName returns something that is not an EditableTextBlock, the
        /// handler does nothing.
        /// </summary>
        private void commandProjectItemRename_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch (ActiveTreeView)
            {
                case enumTreeViews.Site:
                    if (TreeViewSites.SelectedItems.Count == 1)
                    {
                        // The selected data object is turned back into its TreeViewItem container,
                        // because the editable name lives in the container's visual tree, not in
                        // the data object.
                        var selectedTreeViewSite = TreeViewSites.FindTviFromObjectRecursive(TreeViewSites.SelectedItems[0]);
                        var childContentPresenterSite = FindVisualChild<ContentPresenter>(selectedTreeViewSite);
                        var contentPresenterDataTemplateSite = childContentPresenterSite.ContentTemplate;
                        EditableTextBlock editableSiteName = null;

                        // DataType decides which named element to search for, because the Site and
                        // SiteFolder templates name their text blocks differently.
                        if (contentPresenterDataTemplateSite.DataType == typeof(Site))
                            editableSiteName = contentPresenterDataTemplateSite.FindName("editableTextSiteName", childContentPresenterSite) as EditableTextBlock;
                        else if (contentPresenterDataTemplateSite.DataType == typeof(SiteFolder))
                            editableSiteName = contentPresenterDataTemplateSite.FindName("editableTextSiteFolderName", childContentPresenterSite) as EditableTextBlock;

                        if (editableSiteName != null)
                        {
                            // These three assignments must stay in this order. Editing is switched
                            // on while IsEditable is true, and IsEditable is then set back to
                            // false, so the block returns to its non-editable default once editing
                            // has started.
                            editableSiteName.IsEditable = true;
                            editableSiteName.Editing = true;
                            editableSiteName.IsEditable = false;
                        }
                    }
                    break;

                case enumTreeViews.Network:
                    if (TreeViewNetworks.SelectedItems.Count == 1)
                    {
                        // The same container lookup is used as for sites. This tree holds three
                        // template types: networks, network folders and routes.
                        var selectedTreeViewNetwork = TreeViewNetworks.FindTviFromObjectRecursive(TreeViewNetworks.SelectedItems[0]);
                        var childContentPresenterNetwork = FindVisualChild<ContentPresenter>(selectedTreeViewNetwork);
                        var contentPresenterDataTemplateNetwork = childContentPresenterNetwork.ContentTemplate;
                        EditableTextBlock editableNetworkName = null;

                        if (contentPresenterDataTemplateNetwork.DataType == typeof(Network))
                            editableNetworkName = contentPresenterDataTemplateNetwork.FindName("editableTextNetworkName", childContentPresenterNetwork) as EditableTextBlock;
                        else if (contentPresenterDataTemplateNetwork.DataType == typeof(NetworkFolder))
                            editableNetworkName = contentPresenterDataTemplateNetwork.FindName("editableTextNetworkFolderName", childContentPresenterNetwork) as EditableTextBlock;
                        else if (contentPresenterDataTemplateNetwork.DataType == typeof(Route))
                            editableNetworkName = contentPresenterDataTemplateNetwork.FindName("editableTextRouteName", childContentPresenterNetwork) as EditableTextBlock;

                        if (editableNetworkName != null)
                        {
                            editableNetworkName.IsEditable = true;
                            editableNetworkName.Editing = true;
                            editableNetworkName.IsEditable = false;
                        }
                    }
                    break;

                case enumTreeViews.VolumeStore:
                    if ((TreeViewAssignVolumeBins.IsVisible && TreeViewAssignVolumeBins.SelectedItems.Count == 1)
                        || (TreeViewSiteVolumeBins.IsVisible && TreeViewSiteVolumeBins.SelectedItems.Count == 1))
                    {
                        // The site volume-bin tree wins whenever it is visible, which matches the
                        // precedence used in CanExecute. The assign tree is searched only when the
                        // site tree is hidden.
                        TreeViewItem selectedTreeViewVolumeBins = TreeViewSiteVolumeBins.IsVisible
                            ? TreeViewSiteVolumeBins.FindTviFromObjectRecursive(TreeViewSiteVolumeBins.SelectedItems[0])
                            : TreeViewAssignVolumeBins.FindTviFromObjectRecursive(TreeViewAssignVolumeBins.SelectedItems[0]);
                        var childContentPresenterVB = FindVisualChild<ContentPresenter>(selectedTreeViewVolumeBins);
                        var contentPresenterDataTemplateVB = childContentPresenterVB.ContentTemplate;
                        EditableTextBlock editableVolumeBinName = null;

                        // Four data types can appear across the two volume-bin trees, so all four
                        // element names are tried against whichever template was found.
                        if (contentPresenterDataTemplateVB.DataType == typeof(SiteVolumeBinFolder))
                            editableVolumeBinName = contentPresenterDataTemplateVB.FindName("editableTextSiteVolumeBinFolderName", childContentPresenterVB) as EditableTextBlock;
                        else if (contentPresenterDataTemplateVB.DataType == typeof(AssignVolumeBinFolder))
                            editableVolumeBinName = contentPresenterDataTemplateVB.FindName("editableTextAssignVolumeBinFolderName", childContentPresenterVB) as EditableTextBlock;
                        else if (contentPresenterDataTemplateVB.DataType == typeof(SiteVolumeBin))
                            editableVolumeBinName = contentPresenterDataTemplateVB.FindName("editableTextSiteVolumeBinName", childContentPresenterVB) as EditableTextBlock;
                        else if (contentPresenterDataTemplateVB.DataType == typeof(AssignVolumeBin))
                            editableVolumeBinName = contentPresenterDataTemplateVB.FindName("editableTextAssignVolumeBinName", childContentPresenterVB) as EditableTextBlock;

                        if (editableVolumeBinName != null)
                        {
                            editableVolumeBinName.IsEditable = true;
                            editableVolumeBinName.Editing = true;
                            editableVolumeBinName.IsEditable = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Searches depth-first, in visual-tree order, and returns the first descendant of the
        /// requested type; obj itself is never tested. Each child is type-checked before its own
        /// subtree is searched. For example, if child 0 is a Border that holds a ContentPresenter
        /// and child 1 is a ContentPresenter, the one inside the Border is returned. When nothing
        /// matches, the result is null.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // GetChildrenCount is read again on each loop pass, so the loop follows the child
            // count at that moment.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    // Recursion continues only when the child is not itself a match, so a match is
                    // never searched below for a deeper match.
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the project properties dialog for the current ProjectContext. The handler takes no
        /// action on the dialog's result.
        /// </summary>
        private void commandProjectProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting Owner to this window ties the dialog to the main window, so it stays above
            // it while open.
            ProjectPropertiesDialog projectPropertiesDialog = new()
            {
                Owner = this,
                ProjectContext = ProjectContext
            };

            // ShowDialog blocks until the dialog closes, and its return value is discarded.
            projectPropertiesDialog.ShowDialog();
        }

        /// <summary>
        /// Project properties are available only with a valid licence and an open project; no
        /// selection in any tree is needed.
        /// </summary>
        private void commandProjectProperties_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckLicence() && Project != null;
    }

    #endregion
}
