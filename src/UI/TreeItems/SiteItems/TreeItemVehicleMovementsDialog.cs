using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.SiteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="VehicleMovementDataDialog"/> dialog that inputs or outputs the data for <see cref="Site.IsDegreesToRightHandSide"/>
    /// and A collection of <see cref="CarMovement"/>s.
    /// </summary>
    internal class TreeItemVehicleMovementsDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Sets the header text and icon used in the tree for the vehicle movements entry.
        /// </summary>
        public TreeItemVehicleMovementsDialog()
        {
           // A missing or non-string resource leaves Header null, because of TryFindResource and
           // the "as" cast.
           Header = Application.Current.TryFindResource("dialogTitleVehicleMovements") as string;
           LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Vehicle Movement Data 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="VehicleMovementDataDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Returns a new dialog each time; callers own it and are expected to show it.
            return new VehicleMovementDataDialog();
        }

        /// <summary>
        /// Sets visibility on This item, depending on wether <see cref="TreeItemBase.ItemsSource"/> holds A <see cref="Site"/> instance.
        /// </summary>
        protected override void CheckItemsSource()
        {
            // Visibility stays exactly as the base class computes it from ItemsSource.
            base.CheckItemsSource();
        }
    }
}
