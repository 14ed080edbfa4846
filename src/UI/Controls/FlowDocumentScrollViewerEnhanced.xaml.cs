/*
 * A FlowDocumentScrollViewer subclass that wires its own commands and menu at construction. The
 * static constructor creates the routed commands once for all instances. Each instance gets a
 * fresh TabDocumentVM as its data context, a Copy/Select All context menu, and command bindings
 * for copy, table selection, popups, print, print preview and the two volume assignments. It also
 * subscribes its Loaded, Unloaded and ContextMenuOpening handlers, and the Unloaded handler
 * removes these subscriptions only when the data context is gone and the enclosing tab has no
 * network.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;


namespace AlroVex.SI.UI.Controls
{
    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        private Table selectedTable;
        /// <summary>
        /// Static, so every viewer shares one command object per action. Each instance binds these
        /// commands to its own handlers in the constructor.
        /// </summary>
        public static RoutedCommand SelectTableCommand;
        public static RoutedCommand OpenPopupsCommand;
        public static RoutedCommand ClosePopupsCommand;
        public static RoutedCommand AssignVolumeBinSetupCommand;
        public static RoutedCommand AssignODVolumesCommand;
        private Size savedPageSize;
        private static readonly string zoombarBorderTemplateName;
        private static DivideBy100Converter DivideBy100Converter = new DivideBy100Converter();
        private Border zoombarBorder;
        private int _selectDeselectIndex;
        private double oldPageWidth;
        private double oldMinPageWidth;

        public Size PrintPageReservedMargin { get; set; } = new Size(0, 600);

        /// <summary>
        /// Runs once, before the first instance is built. The string passed to each RoutedCommand
        /// is that command's name, and the class is recorded as its owner type.
        /// </summary>
        static FlowDocumentScrollViewerEnhanced()
        {
            SelectTableCommand = new RoutedCommand("SelectTable", typeof(FlowDocumentScrollViewerEnhanced));
            OpenPopupsCommand = new RoutedCommand("OpenPopups", typeof(FlowDocumentScrollViewerEnhanced));
            ClosePopupsCommand = new RoutedCommand("ClosePopups", typeof(FlowDocumentScrollViewerEnhanced));
            AssignVolumeBinSetupCommand = new RoutedCommand("AssignVolumeBinSetup", typeof(FlowDocumentScrollViewerEnhanced));
            AssignODVolumesCommand = new RoutedCommand("AssignODVolumes", typeof(FlowDocumentScrollViewerEnhanced));
            // The border of the base viewer's template that holds its zoom bar.
            zoombarBorderTemplateName = "PART_ToolBarHost";
        }

        public FlowDocumentScrollViewerEnhanced()
        {
            // A new view model is created for each viewer, so no two viewers share one unless a
            // caller replaces it.
            DataContext = new TabDocumentVM();
            // The toolbar host shows the zoom slider that OnApplyTemplate puts in it.
            IsToolBarVisible = true;
            // The default menu (Copy and Select All) that Loaded copies into the report menu.
            ContextMenu = new ContextMenu();
            // The menu items have no Header set, so WPF shows each RoutedUICommand's own text and
            // enables the item through the command's CanExecute.
            ContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            ContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.SelectAll });
            // Binding on the control itself means these commands raised from inside the viewer or
            // its menu reach these handlers.
            var binding1 = new CommandBinding(ApplicationCommands.Copy, CopyExecuted, CanCopyExecute);
            CommandBindings.Add(binding1);
            var binding2 = new CommandBinding(SelectTableCommand, commandSelectTable_Executed, commandSelectTable_CanExecute);
            CommandBindings.Add(binding2);
            var binding3 = new CommandBinding(OpenPopupsCommand, commandOpenPopups_Executed, commandOpenPopups_CanExecute);
            CommandBindings.Add(binding3);
            var binding4 = new CommandBinding(ClosePopupsCommand, commandClosePopups_Executed, commandClosePopups_CanExecute);
            CommandBindings.Add(binding4);
            var binding10 = new CommandBinding(ApplicationCommands.Print, PrintExecuted, CanPrintExecute);
            CommandBindings.Add(binding10);
            var binding11 = new CommandBinding(ApplicationCommands.PrintPreview, PrintPreviewExecuted, CanPrintPreviewExecute);
            CommandBindings.Add(binding11);
            var binding12 = new CommandBinding(AssignODVolumesCommand, AssignODVolumes_Executed, AssignODVolumes_CanExecute);
            CommandBindings.Add(binding12);
            var binding13 = new CommandBinding(AssignVolumeBinSetupCommand, AssignVolumeBinSetup_Executed, AssignVolumeBinSetupCommand_CanExecute);
            CommandBindings.Add(binding13);
            // These three subscriptions are the ones the Unloaded handler may later remove.
            Loaded += FlowDocumentScrollViewerEnhanced_Loaded;
            Unloaded += FlowDocumentScrollViewerEnhanced_Unloaded;
            ContextMenuOpening += FlowDocumentScrollViewerEnhanced_ContextMenuOpening;
        }

        private void FlowDocumentScrollViewerEnhanced_Unloaded(object sender, RoutedEventArgs e)
        {
            // The `as` cast yields null when the ancestor tab is some other TabItemBase type.
            NetworkCCGBasedTabItem containingTabItem = this.FindAncestor<TabItemBase>() as NetworkCCGBasedTabItem;
            // The constructor always sets a data context, so this branch runs only after something
            // has cleared it.
            if (DataContext is null)
            {
                // Example: a tab whose NetworkCCG.Network is set returns here and keeps the
                // handlers for a later reload. A null tab, NetworkCCG or Network falls through to
                // detach them.
                if (containingTabItem is not null && containingTabItem.NetworkCCG is not null && containingTabItem.NetworkCCG.Network is not null)
                {
                    return;
                }
                // After this, a later Loaded no longer runs the handler, and this handler
                // unsubscribes itself.
                Loaded -= FlowDocumentScrollViewerEnhanced_Loaded;
                Unloaded -= FlowDocumentScrollViewerEnhanced_Unloaded;
                ContextMenuOpening -= FlowDocumentScrollViewerEnhanced_ContextMenuOpening;
            }
        }

    }
}
