/*
 * Builds the pedestrian movements dialog's visual tree in code. InitializeComponent registers
 * keyed styles and then builds three tabs: movements, movement data and timing data. Each tab
 * builder creates its controls and stores them in the internal fields, which is how handlers
 * elsewhere in this partial class reach them. The builders also wire events and assemble their
 * layout through the shared BuildToolbar and BuildListColumns helpers. Every field stays null
 * until InitializeComponent has run. The tabs and both slide panels are placed in one root Grid
 * that becomes the window's Content.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
{
    public partial class PedestrianMovementsDialog
    {
        #region Fields

        /// <summary>
        /// Set to this by InitializeComponent, so it refers to the dialog itself.
        /// </summary>
        internal PedestrianMovementsDialog dialog;
        /// <summary>
        /// Added to the root Grid after the TabControl, in the same cell, so it draws on top of the
        /// tabs.
        /// </summary>
        internal SiteLayoutSlidePanel siteLayoutSlidePanel;
        /// <summary>
        /// Added last to the root Grid, so among equal-ZIndex children it draws above both the tabs
        /// and the layout panel.
        /// </summary>
        internal SiteMovementIDsSlidePanel movementIDsSlidePanel;

        /// <summary>
        /// Assigned by BuildPedMovementsTab; the fields up to togglebuttontips belong to the first
        /// tab.
        /// </summary>
        internal TabItem tabitemPedMovements;
        internal Button ImportPedDataButton;
        internal ToggleButton ButtonViewDisplays;
        internal MenuItem MenuItemLayout;
        internal MenuItem MenuItemMovIDs;
        internal ApproachSelector selectorLeg;
        internal CheckBox DiagonalCrossingCheckBox;
        internal GroupBox groupBoxMainCrossing;
        /// <summary>
        /// Despite the name this is a StackPanel; it holds the three MainCrossing radio buttons in
        /// None, Full, Staged order.
        /// </summary>
        internal StackPanel MainCrossingCboBox;
        internal RadioButton MainCrossing_None;
        internal RadioButton MainCrossing_Full;
        internal RadioButton MainCrossing_Staged;
        internal StackPanel stackPanelStageCheckbox;
        internal CheckBox checkBoxStage1;
        internal CheckBox checkBoxStage2;
        internal Border dialogtips_bd;
        internal ToggleButton togglebuttontips;

        /// <summary>
        /// Assigned by BuildPedMovDataTab; the fields up to togglebuttontips1 belong to the second
        /// tab.
        /// </summary>
        internal TabItem tabitemPedMovData;
        internal ToggleButton ButtonViewDisplays1;
        internal MenuItem MenuItemLayout11;
        internal MenuItem MenuItemMovIDs1;
        internal ApproachSelector selectorLeg1;
        /// <summary>
        /// The eleven list boxes from here to listbox_PedMovQueueSpace become grid columns 0 to 10
        /// in declaration order.
        /// </summary>
        internal ListBox listbox_PedType1;
        internal ListBox listbox_PedMovID;
        internal ListBox listbox_PedMovCrossingDistance;
        internal ListBox listbox_PedMovConflictZoneLength;
        internal ListBox listbox_PedMovOpposingPedFactor;
        internal ListBox listbox_PracticalDegSatn;
        internal ListBox listbox_PedMovSatnFlowRate;
        internal ListBox listbox_PedMovWalkingSpeed;
        internal ListBox listbox_PedMovApproachDistance;
        internal ListBox listbox_PedMovExitDistance;
        internal ListBox listbox_PedMovQueueSpace;
        internal Border dialogtips1_bd;
        internal ToggleButton togglebuttontips1;

        /// <summary>
        /// Assigned by BuildPedTimingDataTab; the fields up to togglebuttontips2 belong to the
        /// third tab.
        /// </summary>
        internal TabItem tabitemPedTimingData;
        internal ToggleButton ButtonViewDisplays2;
        internal MenuItem MenuItemLayout2;
        internal MenuItem MenuItemMovIDs2;
        internal ApproachSelector selectorLeg2;
        /// <summary>
        /// The fourteen list boxes from here to listbox_PedMovEndGain become grid columns 0 to 13
        /// in declaration order.
        /// </summary>
        internal ListBox listbox_PedType2;
        internal ListBox listbox_PedID2;
        internal ListBox listbox_PedMovMinGreen;
        internal ListBox listbox_PedMovMaxGreen;
        internal ListBox listbox_PedMovActuationOption;
        internal ListBox listbox_PedMovIsWalkTimeExtended;
        internal ListBox listbox_PedMovHighPriority;
        internal ListBox listbox_PedMovCrossingSpeed;
        internal ListBox listbox_PedMovMinWalkTime;
        internal ListBox listbox_PedMovMinClearanceTime;
        internal ListBox listbox_PedMovClearanceTime1Overlap;
        internal ListBox listbox_PedMovClearanceTime2Overlap;
        internal ListBox listbox_PedMovStartLoss;
        internal ListBox listbox_PedMovEndGain;
        internal Border dialogtips2_bd;
        internal ToggleButton togglebuttontips2;

        #endregion Fields

        #region Layout

        ///////////////////////////////////////////////////////////////////////
        public void InitializeComponent()
        {
            dialog = this;

            AddTemplateStyles();

            siteLayoutSlidePanel = new SiteLayoutSlidePanel();
            movementIDsSlidePanel = new SiteMovementIDsSlidePanel();

            var tabs = new TabControl();
            tabs.Items.Add(BuildPedMovementsTab());
            tabs.Items.Add(BuildPedMovDataTab());
            tabs.Items.Add(BuildPedTimingDataTab());

            var root = new Grid();
            root.Children.Add(tabs);
            root.Children.Add(siteLayoutSlidePanel);
            root.Children.Add(movementIDsSlidePanel);

            Content = root;
        }
        ///////////////////////////////////////////////////////////////////////
        private void AddTemplateStyles()
        {
            // These styles are stored under string keys rather than their target type, so WPF does
            // not apply them implicitly; only elements that request a style by one of these keys
            // get the event setters.
            var stageCheckBoxStyle = new Style(typeof(CheckBox));
            stageCheckBoxStyle.Setters.Add(new EventSetter(ButtonBase.ClickEvent, new RoutedEventHandler(CheckBox_Click)));
            Resources["StageCheckBoxStyle"] = stageCheckBoxStyle;

            // Text boxes using this key route their focus changes to the ResetToDefaultsTarget
            // handlers.
            var resetToDefaultsTextBoxStyle = new Style(typeof(TextBox));
            resetToDefaultsTextBoxStyle.Setters.Add(new EventSetter(UIElement.GotFocusEvent, new RoutedEventHandler(ResetToDefaultsTarget_GotFocus)));
            resetToDefaultsTextBoxStyle.Setters.Add(new EventSetter(UIElement.LostFocusEvent, new RoutedEventHandler(ResetToDefaultsTarget_LostFocus)));
            Resources["ResetToDefaultsTextBoxStyle"] = resetToDefaultsTextBoxStyle;

            // This key wires both focus handlers and selection changes, unlike
            // ProgInputSelectionComboBoxStyle below.
            var progInputComboBoxStyle = new Style(typeof(ComboBox));
            progInputComboBoxStyle.Setters.Add(new EventSetter(UIElement.GotFocusEvent, new RoutedEventHandler(QuickInputTarget_GotFocus)));
            progInputComboBoxStyle.Setters.Add(new EventSetter(UIElement.LostFocusEvent, new RoutedEventHandler(QuickInputTarget_LostFocus)));
            progInputComboBoxStyle.Setters.Add(new EventSetter(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(dataComboboxProgInput_SelectionChanged)));
            Resources["ProgInputComboBoxStyle"] = progInputComboBoxStyle;

            // Only selection changes are wired here, so combo boxes with this key do not drive the
            // QuickInputTarget focus handlers.
            var progInputSelectionComboBoxStyle = new Style(typeof(ComboBox));
            progInputSelectionComboBoxStyle.Setters.Add(new EventSetter(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(dataComboboxProgInput_SelectionChanged)));
            Resources["ProgInputSelectionComboBoxStyle"] = progInputSelectionComboBoxStyle;

            // Focus handlers only; no Click setter, unlike StageCheckBoxStyle.
            var quickInputCheckBoxStyle = new Style(typeof(CheckBox));
            quickInputCheckBoxStyle.Setters.Add(new EventSetter(UIElement.GotFocusEvent, new RoutedEventHandler(QuickInputTarget_GotFocus)));
            quickInputCheckBoxStyle.Setters.Add(new EventSetter(UIElement.LostFocusEvent, new RoutedEventHandler(QuickInputTarget_LostFocus)));
            Resources["QuickInputCheckBoxStyle"] = quickInputCheckBoxStyle;

            // Same focus wiring as ProgInputComboBoxStyle, but selection changes go to a different
            // handler.
            var yellowIntergreenComboBoxStyle = new Style(typeof(ComboBox));
            yellowIntergreenComboBoxStyle.Setters.Add(new EventSetter(UIElement.GotFocusEvent, new RoutedEventHandler(QuickInputTarget_GotFocus)));
            yellowIntergreenComboBoxStyle.Setters.Add(new EventSetter(UIElement.LostFocusEvent, new RoutedEventHandler(QuickInputTarget_LostFocus)));
            yellowIntergreenComboBoxStyle.Setters.Add(new EventSetter(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(dataComboboxInputYellowIntergreen_SelectionChanged)));
            Resources["YellowIntergreenComboBoxStyle"] = yellowIntergreenComboBoxStyle;
        }
        ///////////////////////////////////////////////////////////////////////
        private TabItem BuildPedMovementsTab()
        {
            // Not placed in the tab directly; BuildToolbar puts it first in this tab's toolbar.
            ImportPedDataButton = new Button();
            ImportPedDataButton.Click += ImportPedDataButton_Click;

            // The Click handlers for this toggle and the two menu items are attached inside
            // BuildToolbar.
            ButtonViewDisplays = new ToggleButton();
            MenuItemLayout = new MenuItem();
            MenuItemMovIDs = new MenuItem();

            selectorLeg = new ApproachSelector();

            // Besides Checked, this box reports focus to the same QuickInputTarget handlers used
            // by the radio buttons.
            DiagonalCrossingCheckBox = new CheckBox();
            DiagonalCrossingCheckBox.Checked += DiagonalCrossingCheckBox_Checked;
            DiagonalCrossingCheckBox.GotFocus += QuickInputTarget_GotFocus;
            DiagonalCrossingCheckBox.LostFocus += QuickInputTarget_LostFocus;

            // All three share GroupName "MainCrossing", so checking one unchecks the others.
            MainCrossing_None = CreateMainCrossingRadioButton("None");
            MainCrossing_Full = CreateMainCrossingRadioButton("Full");
            MainCrossing_Staged = CreateMainCrossingRadioButton("Staged");

            MainCrossingCboBox = new StackPanel();
            MainCrossingCboBox.Children.Add(MainCrossing_None);
            MainCrossingCboBox.Children.Add(MainCrossing_Full);
            MainCrossingCboBox.Children.Add(MainCrossing_Staged);

            // Both stage boxes share CheckBox_Click, the same handler that StageCheckBoxStyle
            // attaches.
            checkBoxStage1 = new CheckBox();
            checkBoxStage1.Click += CheckBox_Click;
            checkBoxStage2 = new CheckBox();
            checkBoxStage2.Click += CheckBox_Click;

            stackPanelStageCheckbox = new StackPanel { Orientation = Orientation.Horizontal };
            stackPanelStageCheckbox.Children.Add(checkBoxStage1);
            stackPanelStageCheckbox.Children.Add(checkBoxStage2);

            // Order inside the group box is: radio buttons, stage check boxes, then two unnamed
            // check boxes that have no field and can be reached only through this panel's Children
            // or as the sender of MainCrossing_Click.
            var mainCrossingPanel = new StackPanel();
            mainCrossingPanel.Children.Add(MainCrossingCboBox);
            mainCrossingPanel.Children.Add(stackPanelStageCheckbox);
            mainCrossingPanel.Children.Add(CreateMainCrossingCheckBox());
            mainCrossingPanel.Children.Add(CreateMainCrossingCheckBox());

            groupBoxMainCrossing = new GroupBox { Content = mainCrossingPanel };

            // Toggling the tips button raises togglebuttontips_Checked or
            // togglebuttontips_Unchecked.
            togglebuttontips = new ToggleButton();
            togglebuttontips.Checked += togglebuttontips_Checked;
            togglebuttontips.Unchecked += togglebuttontips_Unchecked;
            dialogtips_bd = new Border { Child = togglebuttontips };

            // Vertical order of the tab is: toolbar, leg selector, diagonal crossing box, main
            // crossing group, tips.
            var body = new StackPanel();
            body.Children.Add(BuildToolbar(ImportPedDataButton, ButtonViewDisplays, MenuItemLayout, MenuItemMovIDs));
            body.Children.Add(selectorLeg);
            body.Children.Add(DiagonalCrossingCheckBox);
            body.Children.Add(groupBoxMainCrossing);
            body.Children.Add(dialogtips_bd);

            // Kept in a field and returned; InitializeComponent adds it first, so it is the first
            // tab.
            tabitemPedMovements = new TabItem { Header = "Pedestrian Movements", Content = body };
            return tabitemPedMovements;
        }
        ///////////////////////////////////////////////////////////////////////
        private TabItem BuildPedMovDataTab()
        {
            // This button is local, not a field, so it can be reached only through the toolbar's
            // Children or as a handler's sender.
            var resetToDefaultsButton = new Button();
            resetToDefaultsButton.Click += ResetToDefaultsButton_Click;
            resetToDefaultsButton.GotFocus += ResetToDefaultsButton_GotFocus;
            resetToDefaultsButton.LostFocus += ResetToDefaultsButton_LostFocus;

            ButtonViewDisplays1 = new ToggleButton();
            MenuItemLayout11 = new MenuItem();
            MenuItemMovIDs1 = new MenuItem();

            selectorLeg1 = new ApproachSelector();

            listbox_PedType1 = new ListBox();
            listbox_PedMovID = new ListBox();
            listbox_PedMovCrossingDistance = new ListBox();
            listbox_PedMovConflictZoneLength = new ListBox();
            listbox_PedMovOpposingPedFactor = new ListBox();
            listbox_PracticalDegSatn = new ListBox();
            listbox_PedMovSatnFlowRate = new ListBox();
            listbox_PedMovWalkingSpeed = new ListBox();
            listbox_PedMovApproachDistance = new ListBox();
            listbox_PedMovExitDistance = new ListBox();
            listbox_PedMovQueueSpace = new ListBox();

            togglebuttontips1 = new ToggleButton();
            togglebuttontips1.Checked += togglebuttontips1_Checked;
            togglebuttontips1.Unchecked += togglebuttontips1_Unchecked;
            dialogtips1_bd = new Border { Child = togglebuttontips1 };

            var body = new StackPanel();
            // Toolbar order here is: reset button, quick input button, view displays toggle, then
            // the menu button.
            body.Children.Add(BuildToolbar(resetToDefaultsButton, ButtonViewDisplays1, MenuItemLayout11, MenuItemMovIDs1));
            body.Children.Add(selectorLeg1);
            // Each list box becomes one auto-width column, in the order passed, so rows line up
            // only if the lists hold matching item counts.
            body.Children.Add(BuildListColumns(
                listbox_PedType1,
                listbox_PedMovID,
                listbox_PedMovCrossingDistance,
                listbox_PedMovConflictZoneLength,
                listbox_PedMovOpposingPedFactor,
                listbox_PracticalDegSatn,
                listbox_PedMovSatnFlowRate,
                listbox_PedMovWalkingSpeed,
                listbox_PedMovApproachDistance,
                listbox_PedMovExitDistance,
                listbox_PedMovQueueSpace));
            // The tips border sits below the list columns.
            body.Children.Add(dialogtips1_bd);

            // Added second in InitializeComponent, so this is the middle tab.
            tabitemPedMovData = new TabItem { Header = "Pedestrian Movement Data", Content = body };
            return tabitemPedMovData;
        }
        ///////////////////////////////////////////////////////////////////////
        private TabItem BuildPedTimingDataTab()
        {
            ButtonViewDisplays2 = new ToggleButton();
            MenuItemLayout2 = new MenuItem();
            MenuItemMovIDs2 = new MenuItem();

            selectorLeg2 = new ApproachSelector();

            listbox_PedType2 = new ListBox();
            listbox_PedID2 = new ListBox();
            listbox_PedMovMinGreen = new ListBox();
            listbox_PedMovMaxGreen = new ListBox();
            listbox_PedMovActuationOption = new ListBox();
            listbox_PedMovIsWalkTimeExtended = new ListBox();
            listbox_PedMovHighPriority = new ListBox();
            listbox_PedMovCrossingSpeed = new ListBox();
            listbox_PedMovMinWalkTime = new ListBox();
            listbox_PedMovMinClearanceTime = new ListBox();
            listbox_PedMovClearanceTime1Overlap = new ListBox();
            listbox_PedMovClearanceTime2Overlap = new ListBox();
            listbox_PedMovStartLoss = new ListBox();
            listbox_PedMovEndGain = new ListBox();

            togglebuttontips2 = new ToggleButton();
            togglebuttontips2.Checked += togglebuttontips2_Checked;
            togglebuttontips2.Unchecked += togglebuttontips2_Unchecked;
            dialogtips2_bd = new Border { Child = togglebuttontips2 };

            var body = new StackPanel();
            // Passing null for the leading button leaves this toolbar starting with the quick
            // input button.
            body.Children.Add(BuildToolbar(null, ButtonViewDisplays2, MenuItemLayout2, MenuItemMovIDs2));
            body.Children.Add(selectorLeg2);
            // Same column layout as the data tab, with fourteen columns instead of eleven.
            body.Children.Add(BuildListColumns(
                listbox_PedType2,
                listbox_PedID2,
                listbox_PedMovMinGreen,
                listbox_PedMovMaxGreen,
                listbox_PedMovActuationOption,
                listbox_PedMovIsWalkTimeExtended,
                listbox_PedMovHighPriority,
                listbox_PedMovCrossingSpeed,
                listbox_PedMovMinWalkTime,
                listbox_PedMovMinClearanceTime,
                listbox_PedMovClearanceTime1Overlap,
                listbox_PedMovClearanceTime2Overlap,
                listbox_PedMovStartLoss,
                listbox_PedMovEndGain));
            // The tips border sits below the list columns.
            body.Children.Add(dialogtips2_bd);

            // Added third in InitializeComponent, so this is the last tab.
            tabitemPedTimingData = new TabItem { Header = "Pedestrian Timing Data", Content = body };
            return tabitemPedTimingData;
        }
        ///////////////////////////////////////////////////////////////////////
        private StackPanel BuildToolbar(Button leadingButton, ToggleButton viewDisplaysButton, MenuItem layoutMenuItem, MenuItem movIDsMenuItem)
        {
            // Builds one horizontal toolbar per call. It attaches Click handlers to the passed
            // toggle and menu items, so passing the same controls twice would subscribe their
            // handlers twice.
            var toolbar = new StackPanel { Orientation = Orientation.Horizontal };

            // Optional first button; for example, the timing tab passes null and gets no leading
            // button.
            if (leadingButton != null)
                toolbar.Children.Add(leadingButton);

            // A new quick input button is made on every call, so each tab has its own, and none is
            // stored in a field.
            var quickInputButton = new Button();
            quickInputButton.Click += QuickInputButton_Click;
            quickInputButton.GotFocus += QuickInputButton_GotFocus;
            quickInputButton.LostFocus += QuickInputButton_LostFocus;
            toolbar.Children.Add(quickInputButton);

            // The toggle's Click goes to MenuItemDefault_Click, while the separate menu button
            // below uses ButtonViewDisplays_Click.
            viewDisplaysButton.Click += MenuItemDefault_Click;
            toolbar.Children.Add(viewDisplaysButton);

            layoutMenuItem.Click += MenuItemLayout_Click;
            movIDsMenuItem.Click += MenuItemMovIDs_Click;

            // Holds only the two passed menu items.
            var viewDisplaysMenu = new ContextMenu();
            viewDisplaysMenu.Items.Add(layoutMenuItem);
            viewDisplaysMenu.Items.Add(movIDsMenuItem);

            // A WPF ContextMenu opens on right-click of its owner; a left click raises
            // ButtonViewDisplays_Click instead.
            var viewDisplaysMenuButton = new Button { ContextMenu = viewDisplaysMenu };
            viewDisplaysMenuButton.Click += ButtonViewDisplays_Click;
            toolbar.Children.Add(viewDisplaysMenuButton);

            return toolbar;
        }
        ///////////////////////////////////////////////////////////////////////
        private static Grid BuildListColumns(params ListBox[] lists)
        {
            // Places each list in its own auto-width column at the matching index. For example,
            // three lists produce columns 0, 1 and 2, each as wide as its list's content. With no
            // arguments the grid is empty. Each list must not already have a parent, since WPF
            // throws when an element is added to a second panel.
            var grid = new Grid();
            for (int i = 0; i < lists.Length; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                Grid.SetColumn(lists[i], i);
                grid.Children.Add(lists[i]);
            }
            return grid;
        }
        ///////////////////////////////////////////////////////////////////////
        private RadioButton CreateMainCrossingRadioButton(string content)
        {
            // The shared GroupName makes the buttons mutually exclusive regardless of which panel
            // contains them.
            var radioButton = new RadioButton { Content = content, GroupName = "MainCrossing" };
            // Each radio button reports clicks to MainCrossing_Click and focus changes to the
            // QuickInputTarget handlers.
            radioButton.Click += MainCrossing_Click;
            radioButton.GotFocus += QuickInputTarget_GotFocus;
            radioButton.LostFocus += QuickInputTarget_LostFocus;
            return radioButton;
        }
        ///////////////////////////////////////////////////////////////////////
        private CheckBox CreateMainCrossingCheckBox()
        {
            // These check boxes share MainCrossing_Click with the radio buttons, so that handler
            // receives both RadioButton and CheckBox senders.
            var checkBox = new CheckBox();
            checkBox.Click += MainCrossing_Click;
            checkBox.GotFocus += QuickInputTarget_GotFocus;
            checkBox.LostFocus += QuickInputTarget_LostFocus;
            return checkBox;
        }
        #endregion Layout
    }
}
