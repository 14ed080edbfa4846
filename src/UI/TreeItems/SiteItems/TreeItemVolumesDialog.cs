using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.SiteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="VolumesDialog"/> dialog that inputs or outputs the volume data for A <see cref="Site"/>.
    /// </summary>
    internal class TreeItemVolumesDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// The icon is loaded from a pack URI, so the SVG must be built as a resource in the
        /// GUIResources assembly.
        /// </summary>
        public TreeItemVolumesDialog()
        {
           // Null header if the key is absent from the resource dictionaries.
           Header = Application.Current.TryFindResource("dialogTitleVolumes") as string;
           LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Volumes 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="VolumesDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // No precondition on volume data; the dialog is always created.
            return new VolumesDialog();
        }

        /// <summary>
        /// Sets visibility on This item, depending on wether <see cref="TreeItemBase.ItemsSource"/> holds A <see cref="Site"/> instance.
        /// </summary>
        protected override void CheckItemsSource()
        {
            // Defers to the base visibility check without further conditions.
            base.CheckItemsSource();
        }
    }
}
