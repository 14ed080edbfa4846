using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.SiteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="RoundaboutsDialog"/> dialog that inputs or outputs the data for <see cref="Site.RoundaboutType"/>,
    /// <see cref="Site.Diameter"/>, <see cref="Site.RoundaboutCapacity"/>, <see cref="Site.ISD1"/>, <see cref="Site.ISD2"/> and <see cref="Site.ISD3"/>.
    /// </summary>
    internal class TreeItemRoundaboutDataDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
       /// <summary>
       /// No CheckItemsSource override here, so visibility is left entirely to TreeItemSiteBase.
       /// </summary>
       public TreeItemRoundaboutDataDialog()
        {
           // A missing resource key gives a null header instead of an exception.
           Header = Application.Current.TryFindResource("dialogTitleRoundaboutData") as string;
           LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Roundabout 19.svg");
        }
       
        /// <summary>
        /// Creates A window for the <see cref="RoundaboutsDialog"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Always returns a fresh dialog; this item never declines to open, unlike the route
            // and network items.
            return new RoundaboutsDialog();
        }
    }
}
