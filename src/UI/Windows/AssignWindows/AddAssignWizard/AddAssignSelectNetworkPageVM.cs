/*
 * Builds the network list for one page of the add-assign wizard and passes the user's pick back to
 * the wizard. On construction it keeps the project's networks whose units and driving side match
 * the current model's network, drops Donut networks, sorts them by folder position and then by
 * network position, and wraps them in a view grouped by folder. Each selection change replaces the
 * wizard's selected networks with that one network.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

internal partial class AddAssignSelectNetworkPageVM : BaseAssignWizardPageViewModel
{
    [ObservableProperty]
    private IEnumerable<Network> _networkListItems;
    
    [ObservableProperty]
    private ICollectionView _networkListView;
        
    [ObservableProperty]
    Network _selectedNetwork;

    public AddAssignSelectNetworkPageVM(AddAssignWizardViewModel addAssignWizardViewModel, string title, int index) : base(addAssignWizardViewModel, title, index)
    {
        InitialiseNetworkListItems();
    }

    private void InitialiseNetworkListItems()
    {
        // The model is looked up by the signature stored in the user options, and its network sets
        // the units and driving side to match.
        var model = SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature).ModelNetwork;

        // ToArray fixes the filtered list, so the view does not run the query again.
        NetworkListItems = WizardViewModel.ProjectContext.AllNetworks
                                   .Where(s => s.Units == model.Units && s.DriveOnLeft == model.DriveOnLeft && s.NetworkType != enumSINetworkTypes.Donut)
                                   .OrderBy(s => s.NetworkFolder.Position)
                                   .ThenBy(s => s.Position)
                                   .ToArray();

        NetworkListView = System.Windows.Data.CollectionViewSource.GetDefaultView(NetworkListItems);

        // Clearing first means the view never holds two folder groupings, even when it has been
        // set up before.
        NetworkListView.GroupDescriptions.Clear();
        NetworkListView.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("NetworkFolder"));
    }
    
    partial void OnSelectedNetworkChanged(Network value)
    {
        if (WizardViewModel == null) return;

        try
        {
            // Clear before Add keeps at most one network selected; a null value leaves the list
            // empty.
            WizardViewModel.SelectedNetworks.Clear();
            if (value != null) WizardViewModel.SelectedNetworks.Add(value);
        }
        catch
        {
            // If updating the list throws, the value is set through a SelectedNetwork property
            // when one accepts a Network; otherwise the error is ignored.
            var propertyInfo = WizardViewModel.GetType().GetProperty("SelectedNetwork");
            if (propertyInfo != null && propertyInfo.PropertyType.IsAssignableFrom(typeof(Network)))
            {
                propertyInfo.SetValue(WizardViewModel, value);
            }
        }
    }

    public override void Dispose()
    {
        NetworkListItems = null;

        base.Dispose();
    }
}
