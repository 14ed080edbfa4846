using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.SiteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="SiteScenariosDialog"/> dialog that inputs or outputs the data for Site <see cref="Scenario"/>s.
    /// </summary>
    internal class TreeItemSiteScenariosDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
       /// <summary>
       /// The header comes from application resources, so it follows the loaded language
       /// dictionary.
       /// </summary>
       public TreeItemSiteScenariosDialog()
        {
           // TryFindResource yields null for an absent key, leaving the header empty without
           // failing.
           Header = Application.Current.TryFindResource("dialogTitleSiteScenarios") as string;
           LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="SiteScenariosDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Opens unconditionally; whether scenarios exist is not checked before the dialog is
            // created.
            return new SiteScenariosDialog();
        }

        /// <summary>
        /// Sets visibility on This item, depending on wether <see cref="TreeItemBase.ItemsSource"/> holds A <see cref="Site"/> instance.
        /// </summary>
        protected override void CheckItemsSource()
        {
            // The override adds nothing yet; it stays as a hook for site-specific visibility
            // rules.
            base.CheckItemsSource();
        }
    }
}
