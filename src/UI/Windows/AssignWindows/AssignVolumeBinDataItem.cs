/*
 * Wraps a volume bin with an enabled flag for binding; the toolkit generates change-notifying
 * VolumeBin and IsEnabled properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using System.Diagnostics.CodeAnalysis;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignVolumeBinDataItem : ObservableObject
    {
        public AssignVolumeBinDataItem(AssignVolumeBin volumeBin, bool isEnabled = true)
        {
            VolumeBin = volumeBin;
            IsEnabled = isEnabled;
        }
        /// <summary>
        /// NotNull marks VolumeBin as non-null once the constructor has run.
        /// </summary>
        [ObservableProperty] 
        [NotNull]
        private AssignVolumeBin? _volumeBin;
        [ObservableProperty]
        private bool _isEnabled;       
    }
}
