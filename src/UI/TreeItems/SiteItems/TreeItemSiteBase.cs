/*
 * Builds the site-related items of a WPF tree. A base item holds a Site dependency property. An
 * input node creates a fixed set of dialog children and shows or hides them. Leaf items each
 * supply a header, a small icon, and a dialog or tab to open. Assigning Site on a parent passes
 * the same Site down to every descendant that derives from the base, so one assignment updates the
 * whole branch. The input node's CreateChildTreeItems must run before a non-null Site reaches it,
 * because the visibility refresh reads the child references that method stores.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;



namespace AlroVex.SI.UI.TreeItems.SiteItems
{
    /// <summary>
    /// Generic site item.
    /// </summary>
    public class TreeItemSiteBase : TreeItemBase
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemSiteBase()
        {

        }

        #endregion

        #region Public properties

        /// <summary>
        /// Site.
        /// </summary>
        public static readonly DependencyProperty SiteProperty =
            DependencyProperty.Register("Site", typeof(Site), typeof(TreeItemSiteBase),
            new UIPropertyMetadata(null, new PropertyChangedCallback(SitePropertyChanged)));

        /// <summary>
        /// Call item's callback method when the site property changes.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void SitePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as TreeItemSiteBase).SitePropertyChanged(args);
        }

        /// <summary>
        /// Site.
        /// </summary>
        public Site Site
        {
            get
            {
                return (Site)GetValue(SiteProperty);
            }
            set
            {
                // Goes through the dependency property system, so bindings and the change callback
                // both apply. Assigning the Site the item already holds triggers no propagation.
                SetValue(SiteProperty, value);
            }
        }

        /// <summary>
        /// Update the data holder when the site property has been changed.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A bound collection takes precedence, and the item's own Items is the fallback, so
            // children added directly with Items.Add are still reached.
            IEnumerable children = ItemsSource ?? Items;

            if (children != null)
            {
                // OfType skips entries that are not site items, such as plain data objects. Each
                // matching child's own callback then pushes the Site to its children, recursing
                // down the subtree.
                foreach (TreeItemSiteBase item in children.OfType<TreeItemSiteBase>())
                    item.Site = Site;
            }

            // Runs after the children are updated: a null Site collapses the item, so it takes no
            // space in the tree, and any non-null Site makes it visible again.
            Visibility = Site == null ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion
    }

    /// <summary>
    /// Leaf item that opens the gap-acceptance dialog. Its parent input node shows it only when the
    /// site has gap-acceptance data enabled.
    /// </summary>
    internal class TreeItemGapAcceptanceDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemGapAcceptanceDialog()
        {
            // The header comes from application resources by key. It is null if the key is missing
            // or the resource is not a string.
            Header = Application.Current.TryFindResource("dialogTitleGapAcceptanceData") as string;
            // The pack URI points into the AlroVex.GUIResources assembly. The file name, including
            // its spaces, must match the embedded resource exactly.
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Gap Acceptance 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Returns a new dialog instance on every call, so the caller owns its lifetime.
            return new AlroVex.SI.UI.Windows.GapAcceptanceDialog();
        }

        protected override void CheckItemsSource()
        {
            base.CheckItemsSource();
        }
    }

    /// <summary>
    /// Input node that holds all the site's input dialog items and filters them by the site's
    /// settings.
    /// </summary>
    internal class TreeItemInput : TreeItemSiteBase, ITreeItemParent
    {
        /// <summary>
        /// These references point to the children whose visibility depends on site flags. They are
        /// assigned only in CreateChildTreeItems and are null until then.
        /// </summary>
        protected TreeItemPrioritiesDialog treeitemPrioritiesDialog { get; private set; }
        protected TreeItemRoundaboutDataDialog treeitemRoundaboutDataDialog { get; private set; }
        protected TreeItemPedestrianMovementsDialog treeitemPedMovementsDialog { get; private set; }
        protected TreeItemPhasingTimingDialog treeitemPhasingTimingDialog { get; private set; }
        protected TreeItemGapAcceptanceDialog treeitemGapAcceptanceDialog { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemInput()
        {
            Header = Application.Current.TryFindResource("nodeSiteInput") as string;
        }

        /// <summary>
        /// Update the data holder when the site property has been changed.
        /// </summary>
        /// <param name="args"></param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base call must come first. It passes Site to the children, whose own callbacks
            // set them Visible. The refresh that follows then collapses the disabled ones; in the
            // reverse order those child callbacks would undo the refresh.
            base.SitePropertyChanged(args);
            if (Site != null)
            {
                RefreshItemsVisibility();
                // The icon follows the site type. With a null Site it is left unchanged while the
                // node is collapsed.
                LeftSmallImage = GUIResources.Classes.SvgHelper.GetSiteTypeIcon(Site.Sitetype);
            }
        }

        /// <summary>
        /// Enable child tree items depending on settings within the site object.
        /// </summary>
        private void RefreshItemsVisibility()
        {
            if (Site == null)
                return;
            // For example, a site with IsRoundabout false and IsSignals true collapses the
            // roundabout item and shows the phasing and timing item. Children without a flag keep
            // the visibility set by propagation.
            treeitemRoundaboutDataDialog.Visibility = Site.IsRoundabout ? Visibility.Visible : Visibility.Collapsed;
            treeitemPedMovementsDialog.Visibility = Site.IsPedDataEnabled ? Visibility.Visible : Visibility.Collapsed;
            treeitemPrioritiesDialog.Visibility = Site.IsPriorityDataEnabled ? Visibility.Visible : Visibility.Collapsed;
            treeitemGapAcceptanceDialog.Visibility = Site.IsGapAcceptanceDataEnabled ? Visibility.Visible : Visibility.Collapsed;
            treeitemPhasingTimingDialog.Visibility = Site.IsSignals ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Create child tree items.
        /// </summary>
        public void CreateChildTreeItems()
        {
            // The order of these 14 additions is the order shown in the tree. Call this once: a
            // second call appends another 14 items and repoints the fields to the new copies. The
            // children start without a Site and receive one only when this node's Site next
            // changes.
            Items.Add(new TreeItemIntersectionDialog());
            Items.Add(new TreeItemMovementDefinitionsDialog());
            Items.Add(new TreeItemLegsLanesDialog());
            Items.Add(new TreeItemLaneMovementsDialog());
            treeitemRoundaboutDataDialog = new TreeItemRoundaboutDataDialog();
            Items.Add(treeitemRoundaboutDataDialog);
            treeitemPedMovementsDialog = new TreeItemPedestrianMovementsDialog();
            Items.Add(treeitemPedMovementsDialog);
            Items.Add(new TreeItemVolumesDialog());
            Items.Add(new TreeItemSiteScenariosDialog());
            treeitemPrioritiesDialog = new TreeItemPrioritiesDialog();
            Items.Add(treeitemPrioritiesDialog);
            treeitemGapAcceptanceDialog = new TreeItemGapAcceptanceDialog();
            Items.Add(treeitemGapAcceptanceDialog);
            Items.Add(new TreeItemVehicleMovementsDialog());
            treeitemPhasingTimingDialog = new TreeItemPhasingTimingDialog();
            Items.Add(treeitemPhasingTimingDialog);
            Items.Add(new TreeItemDemandAndSensitivityAnalysisDialog());
            Items.Add(new TreeItemModelSettingsDialog());

            // Gives every child the same look: normal weight, a 1-pixel transparent border and no
            // margin.
            foreach (TreeItemBase item in Items)
            {
                item.FontWeight = FontWeights.Normal;
                item.BorderThickness = new Thickness(1);
                item.BorderBrush = Brushes.Transparent;
                item.Margin = new Thickness(0);
                // Searching from this element checks its resource scope before the application's.
                // If the key is not found, the brush is null.
                item.Foreground = TryFindResource("ItemTitleColorBrush") as Brush;
            }
        }
    }

    /// <summary>
    /// Leaf item that opens the input report as a tab instead of a dialog.
    /// </summary>
    internal class TreeItemInputReport : TreeItemSiteBase, ITreeItemTabBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemInputReport()
        {
            Header = Application.Current.TryFindResource("tabTitleInputReport") as string;
            // The bitmap is loaded from the application's own assembly rather than the shared
            // resources assembly used by the dialog icons.
            LeftSmallImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInputReport_16.png"));
        }

        /// <summary>
        /// Create tab item.
        /// </summary>
        /// <returns></returns>
        public TabItemBase CreateTabItem()
        {
            // Creates a new tab item on each call.
            return new UI.TabItems.InputReportTabItem();
        }
    }



    /// <summary>
    /// Leaf item that opens the intersection dialog. It has no flag-based filtering, so it shows
    /// whenever a Site is set.
    /// </summary>
    internal class TreeItemIntersectionDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemIntersectionDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleIntersection") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Intersection 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Like the other dialog items, it returns a fresh dialog on each call.
            return new AlroVex.SI.UI.Windows.IntersectionDialog();
        }
    }

    /// <summary>
    /// Leaf item that opens the lane movements dialog. Its position among its siblings is set by
    /// CreateChildTreeItems, not here.
    /// </summary>
    internal class TreeItemLaneMovementsDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemLaneMovementsDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleLaneMovements") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Movements 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            return new AlroVex.SI.UI.Windows.LaneMovementsDialog();
        }
    }

    /// <summary>
    /// Leaf item whose header key and dialog are the geometry ones, despite the class name.
    /// </summary>
    internal class TreeItemLegsLanesDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemLegsLanesDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleGeometry") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Geometry 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Returns the geometry dialog, so the header key and the dialog type stay paired.
            return new AlroVex.SI.UI.Windows.GeometryDialog();
        }
    }

    /// <summary>
    /// Leaf item shown last under the input node. It opens the advanced model settings dialog.
    /// </summary>
    internal class TreeItemModelSettingsDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemModelSettingsDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleSiteModelSettings") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Parameter Settings 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
        
            return new AlroVex.SI.UI.Windows.AdvancedModelSettingsDialog();
        }
    }

    internal class TreeItemMovementDefinitionsDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemMovementDefinitionsDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleMovementDefinitions") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Movement Definitions 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            return new AlroVex.SI.UI.Windows.MovementDefinitionsDialog();
        }
    }

    /// <summary>
    /// Leaf item that opens the pedestrian movements dialog. The input node shows it only when
    /// pedestrian data is enabled for the site.
    /// </summary>
    internal class TreeItemPedestrianMovementsDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemPedestrianMovementsDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitlePedestrianMovements") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Pedestrians 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            return new AlroVex.SI.UI.Windows.PedestrianMovementsDialog();
        }
    }

    /// <summary>
    /// Leaf item that opens the phasing and timing dialog. The input node shows it only for sites
    /// where IsSignals is true.
    /// </summary>
    internal class TreeItemPhasingTimingDialog : TreeItemSiteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeItemPhasingTimingDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitlePhasingTiming") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Phasing & Timing 19.svg");
        }

        /// <summary>
        /// Create Dialog.
        /// </summary>
        /// <returns></returns>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // A new dialog on each call; opening the item twice gives two separate instances.
            return new AlroVex.SI.UI.Windows.PhasingTimingDialog();
        }
    }
}
