/*
 * Builds the state for a dialog that picks a volume bin for an assign scheme. The constructor
 * lists every non-null bin from the project's folders in position order, marks each as compatible
 * when its drive side and units match the scheme's network, then resolves the current bin and the
 * scheme's bin. CanSave and HasChanged both compare against that selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignModifyNetworkChangeBinModel : ObservableObject
    {
        [ObservableProperty] private AssignScheme _assignScheme;
        
        [ObservableProperty] private ObservableCollection<AssignVolumeBinDataItem>? _volumeBins;

        [ObservableProperty] private AssignVolumeBinDataItem _selectedVolumeBinDataItem;

        [ObservableProperty] private AssignVolumeBinDataItem _currentVolumeBinDataItem;

        public AssignModifyNetworkChangeBinModel(AssignScheme scheme,AssignVolumeBin currentVolumeBin)
        {
            AssignScheme = scheme ?? throw new ArgumentNullException(nameof(scheme));
            
            VolumeBins = new ObservableCollection<AssignVolumeBinDataItem>(scheme.Network.Project
                .AssignVolumeBinFolders.SelectMany(v => v.VolumeBins).Where(v => v != null)
                .OrderBy(s => s.Position).Select(v =>
                {
                    return new AssignVolumeBinDataItem(v,
                        v.DriveOnLeft == scheme.Network.DriveOnLeft && v.Units == scheme.Network.Units);
                }));

            // A bin missing from the list throws here, and so does a null argument, since the list
            // holds no null bins.
            CurrentVolumeBinDataItem = (VolumeBins.FirstOrDefault(v => v.VolumeBin == currentVolumeBin) ??
                                        throw new ArgumentNullException(nameof(currentVolumeBin)));

            // This is null when the scheme's bin is not in the list; the null-forgiving operator
            // only silences the compiler, so CanSave is then false.
            SelectedVolumeBinDataItem = (VolumeBins.FirstOrDefault(v => v.VolumeBin == scheme.VolumeBin))!;

        }
        
        public bool CanSave => SelectedVolumeBinDataItem != null;

        /// <summary>
        /// This is a reference comparison. Both items come from the same list, so selecting the
        /// current bin gives back the same instance and this reads false.
        /// </summary>
        public bool HasChanged => SelectedVolumeBinDataItem != CurrentVolumeBinDataItem;
    }
}
