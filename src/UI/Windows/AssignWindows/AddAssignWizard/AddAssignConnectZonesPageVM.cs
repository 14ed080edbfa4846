/*
 * Builds the rows for the wizard's zone-connection step from the selected scheme, sorted by zone
 * position, and marks each row whose zone already has connections or is flagged as in the network.
 */
using System.Collections.Generic;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard;

internal partial class AddAssignConnectZonesPageVM : BaseAssignWizardPageViewModel
{
    [ObservableProperty]
    private IEnumerable<AssignConfigurationListItem> _ZoneListItems;

    public AddAssignConnectZonesPageVM(AddAssignWizardViewModel addAssignWizardViewModel, string title, int index)
        : base(addAssignWizardViewModel, title, index)
    {
    }

    public void InitialiseZoneListItems()
    {
        if (WizardViewModel.Configuration is not null &&
            WizardViewModel.SelectedAssignScheme is not null)
        {
            // ToArray builds the rows once, so the loop below flags the same objects the view
            // binds to. A lazy query would rebuild the rows on each enumeration and lose
            // IsInNetwork.
            ZoneListItems = WizardViewModel.SelectedAssignScheme.SchemeZones
                .OrderBy(z => z.Zone.Position)
                .Select(s => new AssignConfigurationListItem(WizardViewModel.Configuration, s))
                .ToArray();

            foreach (var zone in ZoneListItems)
            {
                if (zone.Zone.ZoneConnections.Any() || zone.Zone.IsInAssignNetwork)
                {
                    zone.IsInNetwork = true;
                }
            }
        }
    }

    public override void Dispose()
    {
        ZoneListItems = null;
        base.Dispose();
    }
}
