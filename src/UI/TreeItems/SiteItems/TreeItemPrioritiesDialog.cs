using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.SiteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="PrioritiesDialog"/> dialog that inputs or outputs the priorities data for A <see cref="Site"/>.
    /// </summary>
    internal class TreeItemPrioritiesDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Header and icon are set once here; a resource missing from the application dictionaries
        /// leaves the header null rather than throwing.
        /// </summary>
        public TreeItemPrioritiesDialog()
        {
           // TryFindResource returns null for a missing key, and the "as string" cast also yields
           // null for a non-string resource.
           Header = Application.Current.TryFindResource("dialogTitlePriorities") as string;
           LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Priorities 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="PrioritiesDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // A new dialog instance is created on every call, so no dialog state carries over
            // between openings.
            return new PrioritiesDialog();
        }

        /// <summary>
        /// Sets visibility on This item, depending on wether <see cref="TreeItemBase.ItemsSource"/> holds A <see cref="Site"/> instance.
        /// </summary>
        protected override void CheckItemsSource()
        {
            // Only defers to the base rule, so visibility follows whatever TreeItemSiteBase
            // decides for the current ItemsSource.
            base.CheckItemsSource();
        }
    }
}
