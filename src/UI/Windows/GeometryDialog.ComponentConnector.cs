/*
 * Binds the dialog's markup elements to this partial class's fields and event handlers as the WPF
 * loader reaches each numbered connection point. Each case casts the target to the element type
 * declared at that point and may store it in a field so the rest of the class can read or change
 * the control. Cases may also subscribe the handlers named in the markup, and many controls share
 * one handler, so those handlers have to work out from the sender which control raised the event.
 * IDs run in markup order, and each of the four TabItem fields (IDs 17, 65, 117 and 184) is
 * followed by a similar group of controls with numbered or suffixed names: leg selector, lane
 * selector, add and delete buttons, island settings and tips panel. A field stays null until this
 * method has run for its ID, so code that runs before loading finishes must not rely on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog
    {
        /// <summary>
        /// The WPF markup loader calls this once per connection ID, and target is the object it has
        /// just created for that element. Every direct cast throws InvalidCastException if the
        /// element at that ID is of a different type, so changing an element's type in the markup
        /// means changing its case here as well. Because the interface is implemented explicitly,
        /// Connect can only be called through an IComponentConnector reference, not as a public
        /// member of the dialog.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Each case ends in return, so each connection ID is handled by exactly one section.
            // IDs listed under one section, such as 20, 68, 121 and 187, get identical wiring and
            // differ only in which element instance arrives as target.
            switch (connectionId)
            {
                case 1:
                    // The target at ID 1 is a GeometryDialog and is kept in the dialog field; no
                    // handlers are attached to it here.
                    dialog = (GeometryDialog)target;
                    return;
                // SourceUpdated is raised only by bindings that set NotifyOnSourceUpdated, and it
                // bubbles up from descendants. Registering it on the ItemsControl with AddHandler
                // lets LayoutDisciplineArrow_SourceUpdated see values pushed back into the source
                // by any binding inside the generated items. The ItemsControl itself is not kept
                // in a field.
                case 7:
                    ((ItemsControl)target).AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>(LayoutDisciplineArrow_SourceUpdated));
                    return;
                // The CommandBinding is kept in a field and given both of its handlers. CanExecute
                // decides whether controls bound to the command are enabled, and Executed runs
                // when the command is invoked. WPF calls CanExecute again whenever the command
                // manager suggests a requery, for example after focus or keyboard changes, so that
                // handler runs often and should not do heavy work.
                case 8:
                    commandBindingAddApproachLaneToLeft = (CommandBinding)target;
                    commandBindingAddApproachLaneToLeft.CanExecute += AddApproachLaneToLeftCommandCanExecute;
                    commandBindingAddApproachLaneToLeft.Executed += AddApproachLaneToLeftCommandExecuted;
                    return;
                // IDs 8 to 14 each pair one CommandBinding field with its own CanExecute and
                // Executed handlers. None of these handlers is shared between bindings, so each
                // add or delete action has its own availability check.
                case 9:
                    commandBindingAddApproachLaneToRight = (CommandBinding)target;
                    commandBindingAddApproachLaneToRight.CanExecute += AddApproachLaneToRightCommandCanExecute;
                    commandBindingAddApproachLaneToRight.Executed += AddApproachLaneToRightCommandExecuted;
                    return;
                case 10:
                    commandBindingAddExitLaneToLeft = (CommandBinding)target;
                    commandBindingAddExitLaneToLeft.CanExecute += AddExitLaneToLeftCommandCanExecute;
                    commandBindingAddExitLaneToLeft.Executed += AddExitLaneToLeftCommandExecuted;
                    return;
                case 11:
                    commandBindingAddExitLaneToRight = (CommandBinding)target;
                    commandBindingAddExitLaneToRight.CanExecute += AddExitLaneToRightCommandCanExecute;
                    commandBindingAddExitLaneToRight.Executed += AddExitLaneToRightCommandExecuted;
                    return;
                case 12:
                    commandBindingAddStripIslandToLeft = (CommandBinding)target;
                    commandBindingAddStripIslandToLeft.CanExecute += AddStripIslandToLeftCommandCanExecute;
                    commandBindingAddStripIslandToLeft.Executed += AddStripIslandToLeftCommandExecuted;
                    return;
                case 13:
                    commandBindingAddStripIslandToRight = (CommandBinding)target;
                    commandBindingAddStripIslandToRight.CanExecute += AddStripIslandToRightCommandCanExecute;
                    commandBindingAddStripIslandToRight.Executed += AddStripIslandToRightCommandExecuted;
                    return;
                // Deleting a leg item follows the same CommandBinding pattern, with
                // DeleteLegItemCanExecute controlling whether the delete command is available.
                case 14:
                    commandBindingDeleteLegItem = (CommandBinding)target;
                    commandBindingDeleteLegItem.CanExecute += DeleteLegItemCanExecute;
                    commandBindingDeleteLegItem.Executed += DeleteLegItemExecuted;
                    return;
                case 15:
                    siteLayoutSlidePanel = (AlroVex.SI.UI.Windows.SlidePanels.Site.SiteLayoutSlidePanel)target;
                    return;
                case 16:
                    dialogTabControl = (TabControl)target;
                    return;
                case 17:
                    tabitemLaneConfig = (TabItem)target;
                    return;
                // Each of the four tab pages has its own quick-input button (IDs 18, 66, 119 and
                // 185). All four use the same QuickInputButton_Click, GotFocus and LostFocus
                // handlers, so those handlers must use the sender to tell which page's button
                // raised the event.
                case 18:
                    quickInputButtonTabLaneConfig = (Button)target;
                    quickInputButtonTabLaneConfig.Click += QuickInputButton_Click;
                    quickInputButtonTabLaneConfig.GotFocus += QuickInputButton_GotFocus;
                    quickInputButtonTabLaneConfig.LostFocus += QuickInputButton_LostFocus;
                    return;
                // ButtonViewDisplays is a ToggleButton, but only its Click event is handled,
                // through MenuItemDefault_Click. Its counterparts ButtonViewDisplays1, 2 and 3 on
                // the other pages use the same handler, so that handler cannot assume which page
                // is active from the sender alone.
                case 19:
                    ButtonViewDisplays = (ToggleButton)target;
                    ButtonViewDisplays.Click += MenuItemDefault_Click;
                    return;
                // These four buttons get no field. ButtonViewDisplays_Click is their only link to
                // code, so any logic that needs the clicked button must take it from the handler's
                // sender.
                case 20:
                case 68:
                case 121:
                case 187:
                    ((Button)target).Click += ButtonViewDisplays_Click;
                    return;
                // MenuItemLayout and its counterparts MenuItemLayout1, 2 and 3 all route Click to
                // MenuItemLayout_Click.
                case 21:
                    MenuItemLayout = (MenuItem)target;
                    MenuItemLayout.Click += MenuItemLayout_Click;
                    return;
                // The leg selectors (selectorLeg here, selectorLeg2, selectorLeg3 and selectorLeg4
                // on the other pages) are only stored; no handlers are attached to them in this
                // method.
                case 22:
                    selectorLeg = (AlroVex.SI.UI.Controls.ApproachSelector)target;
                    return;
                case 23:
                    selectorLane = (AlroVex.SI.UI.Controls.LegItemSelector)target;
                    // ScrollChanged is a bubbling routed event raised by a ScrollViewer inside the
                    // selector's visual tree, so it has to be caught on the selector through
                    // AddHandler. The same SelectorLane_ScrollChanged handler is attached to
                    // selectorLaneDisc, selectorLaneData and selectorLaneDataByMC, so it must not
                    // assume which selector scrolled.
                    selectorLane.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(SelectorLane_ScrollChanged));
                    return;
                case 24:
                    // The overflow-arrow selector is stored without handlers. It is a
                    // LegItemSelector2, a different type from the lane selector above, so its
                    // field cannot be swapped with the lane selector's field.
                    selectorOverflowArrow = (AlroVex.SI.UI.Controls.LegItemSelector2)target;
                    return;
                // No Click handler is attached to the add and delete buttons here. The fields only
                // give code access to the button instances; the same is true of their numbered
                // copies on the other pages.
                case 25:
                    buttonAddApproachLane_L = (Button)target;
                    return;
                case 26:
                    buttonAddApproachLane_R = (Button)target;
                    return;
                case 27:
                    buttonAddExitLane_L = (Button)target;
                    return;
                case 28:
                    buttonAddExitLane_R = (Button)target;
                    return;
                case 29:
                    buttonAddStripIsland_L = (Button)target;
                    return;
                case 30:
                    buttonAddStripIsland_R = (Button)target;
                    return;
                case 31:
                    buttonDeleteLegItem = (Button)target;
                    return;
                case 32:
                    groupboxLaneConfigData = (GroupBox)target;
                    return;
                // comboboxLaneConfig gets the shared quick-input focus handlers and its own
                // SelectionChanged handler. SelectionChanged also fires when the selection is set
                // from code or through a binding, so comboboxLaneConfig_SelectionChanged can run
                // while values are being loaded, not only when the user picks an item.
                case 33:
                    comboboxLaneConfig = (ComboBox)target;
                    comboboxLaneConfig.GotFocus += QuickInputTarget_GotFocus;
                    comboboxLaneConfig.LostFocus += QuickInputTarget_LostFocus;
                    comboboxLaneConfig.SelectionChanged += comboboxLaneConfig_SelectionChanged;
                    return;
                // Like the lane configuration combo box, the lane type combo box combines the
                // shared focus handlers with its own selection handler. The lane control combo
                // boxes that follow are only stored.
                case 34:
                    comboboxLaneType = (ComboBox)target;
                    comboboxLaneType.GotFocus += QuickInputTarget_GotFocus;
                    comboboxLaneType.LostFocus += QuickInputTarget_LostFocus;
                    comboboxLaneType.SelectionChanged += comboboxLaneType_SelectionChanged;
                    return;
                case 35:
                    comboboxLaneCtrl = (ComboBox)target;
                    return;
                case 36:
                    comboboxSlipLaneCtrl = (ComboBox)target;
                    return;
                case 37:
                    fullLaneLength = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 38:
                    gridSegment0 = (Grid)target;
                    return;
                // These four text boxes get no field, only the shared quick-input focus handlers.
                // As a result QuickInputTarget_GotFocus and LostFocus receive TextBox senders as
                // well as ComboBox, CheckBox, RadioButton and ColorPicker senders, and must handle
                // each type.
                case 39:
                case 44:
                case 49:
                case 52:
                    ((TextBox)target).GotFocus += QuickInputTarget_GotFocus;
                    ((TextBox)target).LostFocus += QuickInputTarget_LostFocus;
                    return;
                case 40:
                case 45:
                case 50:
                case 53:
                    {
                        // The braces give colorPicker a scope of its own. All sections of a switch
                        // share one declaration space, so without them the name would clash with
                        // any local of the same name declared in another section.
                        var colorPicker = (Xceed.Wpf.Toolkit.ColorPicker)target;
                        colorPicker.GotFocus += QuickInputTarget_GotFocus;
                        colorPicker.LostFocus += QuickInputTarget_LostFocus;
                        // The handler takes nullable Color values, so
                        // ColorPicker_SelectedColorChanged has to cope with a null old or new
                        // colour. It is shared by the four pickers at IDs 40, 45, 50 and 53.
                        colorPicker.SelectedColorChanged += new RoutedPropertyChangedEventHandler<Color?>(ColorPicker_SelectedColorChanged);
                    }
                    return;
                case 41:
                    upstreamLaneWidth = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 42:
                    groupboxShortLaneSegmentData = (GroupBox)target;
                    return;
                // These two combo boxes are wired to ResetToDefaultsTarget_GotFocus and LostFocus
                // instead of the quick-input pair. Focusing them therefore runs a different
                // handler pair from the neighbouring inputs, and they have no field.
                case 43:
                case 48:
                    ((ComboBox)target).GotFocus += ResetToDefaultsTarget_GotFocus;
                    ((ComboBox)target).LostFocus += ResetToDefaultsTarget_LostFocus;
                    return;
                case 46:
                    gridTwoSegments = (Grid)target;
                    return;
                case 47:
                    groupboxSegement1Data = (GroupBox)target;
                    return;
                case 51:
                    groupboxSegement2Data = (GroupBox)target;
                    return;
                // The island settings group is repeated on each page: these fields have no suffix,
                // while the copies are suffixed InLaneDisciplines, InLaneData and ForByMC. Each
                // copy is a separate control instance, so setting a value on one changes only that
                // page's controls, unless the markup binds them to shared data.
                case 54:
                    groupboxIslandConfig = (GroupBox)target;
                    return;
                case 55:
                    gridStripIsland_FrontWidth = (Grid)target;
                    return;
                case 56:
                    txtbox_StripIsland_FrontWidth = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 57:
                    gridStripIsland = (Grid)target;
                    return;
                // These five combo boxes, one or more on each page, get no field and no
                // SelectionChanged handler. They take part only in the quick-input focus handling.
                case 58:
                case 109:
                case 163:
                case 177:
                case 214:
                    ((ComboBox)target).GotFocus += QuickInputTarget_GotFocus;
                    ((ComboBox)target).LostFocus += QuickInputTarget_LostFocus;
                    return;
                // The connected-island leg and island combo boxes on every page (IDs 59, 60, 110,
                // 111, 178, 179, 215 and 216) share cboBoxConnectedIsland_GotFocus and LostFocus.
                // Those handlers can therefore receive eight different senders and must tell them
                // apart by reference or by context.
                case 59:
                    cboBoxConnectedIslandLeg = (ComboBox)target;
                    cboBoxConnectedIslandLeg.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandLeg.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 60:
                    cboBoxConnectedIsland = (ComboBox)target;
                    cboBoxConnectedIsland.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIsland.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                // The pedestrian staging and short island check boxes are only stored here. No
                // Checked or Unchecked handler is attached to them in this method.
                case 61:
                    checkboxPedStaging = (CheckBox)target;
                    return;
                case 62:
                    checkboxShortIsland = (CheckBox)target;
                    return;
                // Each page has its own tips border and toggle pair (dialogtips_bd with
                // togglebuttontips, then the suffixes 1, 2 and 3).
                case 63:
                    dialogtips_bd = (Border)target;
                    return;
                // Checked and Unchecked are separate events, so both are subscribed to follow the
                // toggle in both directions. Unlike Click, they also fire when IsChecked is
                // changed from code.
                case 64:
                    togglebuttontips = (ToggleButton)target;
                    togglebuttontips.Checked += togglebuttontips_Checked;
                    togglebuttontips.Unchecked += togglebuttontips_Unchecked;
                    return;
                case 65:
                    tabitemLaneDisciplines = (TabItem)target;
                    return;
                case 66:
                    quickInputButtonTabLaneDis = (Button)target;
                    quickInputButtonTabLaneDis.Click += QuickInputButton_Click;
                    quickInputButtonTabLaneDis.GotFocus += QuickInputButton_GotFocus;
                    quickInputButtonTabLaneDis.LostFocus += QuickInputButton_LostFocus;
                    return;
                case 67:
                    ButtonViewDisplays1 = (ToggleButton)target;
                    ButtonViewDisplays1.Click += MenuItemDefault_Click;
                    return;
                case 69:
                    MenuItemLayout1 = (MenuItem)target;
                    MenuItemLayout1.Click += MenuItemLayout_Click;
                    return;
                case 70:
                    selectorLeg2 = (AlroVex.SI.UI.Controls.ApproachSelector)target;
                    return;
                // Only SelectionChanged is attached to comboboxShowByMC, with no quick-input focus
                // handlers. Focus moving into it does not pass through QuickInputTarget_GotFocus.
                case 71:
                    comboboxShowByMC = (ComboBox)target;
                    comboboxShowByMC.SelectionChanged += comboboxShowByMC_SelectionChanged;
                    return;
                case 72:
                    groupboxLegItemSelector = (GroupBox)target;
                    return;
                // selectorLaneDisc is the lane disciplines page's lane selector and shares the
                // scroll handler described at ID 23.
                case 73:
                    selectorLaneDisc = (AlroVex.SI.UI.Controls.LegItemSelector)target;
                    selectorLaneDisc.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(SelectorLane_ScrollChanged));
                    return;
                case 74:
                    selectorOverflowArrow2 = (AlroVex.SI.UI.Controls.LegItemSelector2)target;
                    return;
                case 75:
                    buttonAddApproachLane2_L = (Button)target;
                    return;
                case 76:
                    buttonAddApproachLane2_R = (Button)target;
                    return;
                case 77:
                    buttonAddExitLane2_L = (Button)target;
                    return;
                case 78:
                    buttonAddExitLane2_R = (Button)target;
                    return;
                case 79:
                    buttonAddStripIsland2_L = (Button)target;
                    return;
                case 80:
                    buttonAddStripIsland2_R = (Button)target;
                    return;
                case 81:
                    buttonDeleteLegItem2 = (Button)target;
                    return;
                case 82:
                    groupboxLaneDisciplines = (GroupBox)target;
                    return;
                case 83:
                    LaneDisciplinesInputDataTable = (Grid)target;
                    return;
                case 84:
                    listboxMovementOD = (ItemsControl)target;
                    return;
                case 85:
                    MovementClassColumn = (ItemsControl)target;
                    return;
                // The twelve list boxes from listbox_LV to listbox_U6 are stored without handlers.
                // Code reaches their items and selection only through these fields.
                case 86:
                    listbox_LV = (ListBox)target;
                    return;
                case 87:
                    listbox_HV = (ListBox)target;
                    return;
                case 88:
                    listbox_B = (ListBox)target;
                    return;
                case 89:
                    listbox_C = (ListBox)target;
                    return;
                case 90:
                    listbox_TR = (ListBox)target;
                    return;
                case 91:
                    listbox_T = (ListBox)target;
                    return;
                case 92:
                    listbox_U1 = (ListBox)target;
                    return;
                case 93:
                    listbox_U2 = (ListBox)target;
                    return;
                case 94:
                    listbox_U3 = (ListBox)target;
                    return;
                case 95:
                    listbox_U4 = (ListBox)target;
                    return;
                case 96:
                    listbox_U5 = (ListBox)target;
                    return;
                case 97:
                    listbox_U6 = (ListBox)target;
                    return;
                case 98:
                    gridApproachSegment2 = (Grid)target;
                    return;
                // togglebuttonSeg2MC is kept as a field with no Checked, Unchecked or Click
                // handler attached here.
                case 99:
                    togglebuttonSeg2MC = (ToggleButton)target;
                    return;
                case 100:
                    listbox_PercentLaneChange2 = (ListBox)target;
                    return;
                case 101:
                    gridFreeQueue = (Grid)target;
                    return;
                case 102:
                    listbox_FreeQueue = (ListBox)target;
                    return;
                case 103:
                    gridGeometryOneWayExitMessage = (Grid)target;
                    return;
                case 104:
                    gridGeometryOneWayExitNotSegmentedMessage = (Grid)target;
                    return;
                case 105:
                    groupboxIslandConfigInLaneDisciplines = (GroupBox)target;
                    return;
                case 106:
                    gridStripIslandInLaneDisciplines_FrontWidth = (Grid)target;
                    return;
                case 107:
                    txtbox_StripIslandInLaneDisciplines_FrontWidth = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 108:
                    gridStripIslandInLaneDisciplines = (Grid)target;
                    return;
                case 110:
                    cboBoxConnectedIslandLegInLaneDisciplines = (ComboBox)target;
                    cboBoxConnectedIslandLegInLaneDisciplines.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandLegInLaneDisciplines.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 111:
                    cboBoxConnectedIslandInLaneDisciplines = (ComboBox)target;
                    cboBoxConnectedIslandInLaneDisciplines.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandInLaneDisciplines.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 112:
                    checkboxPedStagingInLaneDisciplines = (CheckBox)target;
                    return;
                case 113:
                    checkboxShortIslandInLaneDisciplines = (CheckBox)target;
                    return;
                case 114:
                    listbox_PercentLaneChange = (ListBox)target;
                    return;
                case 115:
                    dialogtips1_bd = (Border)target;
                    return;
                case 116:
                    togglebuttontips1 = (ToggleButton)target;
                    togglebuttontips1.Checked += togglebuttontips1_Checked;
                    togglebuttontips1.Unchecked += togglebuttontips1_Unchecked;
                    return;
                case 117:
                    tabitemLaneData = (TabItem)target;
                    return;
                // The import button gets no field. buttonImportInitialDemandData_Click is its only
                // link to code.
                case 118:
                    ((Button)target).Click += buttonImportInitialDemandData_Click;
                    return;
                case 119:
                    quickInputButtonTabLaneData = (Button)target;
                    quickInputButtonTabLaneData.Click += QuickInputButton_Click;
                    quickInputButtonTabLaneData.GotFocus += QuickInputButton_GotFocus;
                    quickInputButtonTabLaneData.LostFocus += QuickInputButton_LostFocus;
                    return;
                case 120:
                    ButtonViewDisplays2 = (ToggleButton)target;
                    ButtonViewDisplays2.Click += MenuItemDefault_Click;
                    return;
                case 122:
                    MenuItemLayout2 = (MenuItem)target;
                    MenuItemLayout2.Click += MenuItemLayout_Click;
                    return;
                case 123:
                    groupboxLegSelector = (GroupBox)target;
                    return;
                case 124:
                    selectorLeg3 = (AlroVex.SI.UI.Controls.ApproachSelector)target;
                    return;
                case 125:
                    groupboxLaneSelector = (GroupBox)target;
                    return;
                case 126:
                    selectorLaneData = (AlroVex.SI.UI.Controls.LegItemSelector)target;
                    selectorLaneData.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(SelectorLane_ScrollChanged));
                    return;
                case 127:
                    selectorOverflowArrow3 = (AlroVex.SI.UI.Controls.LegItemSelector2)target;
                    return;
                case 128:
                    buttonAddApproachLane3_L = (Button)target;
                    return;
                case 129:
                    buttonAddApproachLane3_R = (Button)target;
                    return;
                case 130:
                    buttonAddExitLane3_L = (Button)target;
                    return;
                case 131:
                    buttonAddExitLane3_R = (Button)target;
                    return;
                case 132:
                    buttonAddStripIsland3_L = (Button)target;
                    return;
                case 133:
                    buttonAddStripIsland3_R = (Button)target;
                    return;
                case 134:
                    buttonDeleteLegItem3 = (Button)target;
                    return;
                case 135:
                    groupboxGeneral = (GroupBox)target;
                    return;
                case 136:
                    // The numeric boxes on the lane data page, such as Basic_saturation_flow,
                    // Utilisation and Saturation_speed, are stored without any handlers in this
                    // method.
                    Basic_saturation_flow = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                // These four combo boxes share dataComboboxProgInput_SelectionChanged.
                // comboBoxDelayModelParameter at ID 151 uses the same handler without the focus
                // pair, so the handler receives five possible senders.
                case 137:
                case 139:
                case 166:
                case 168:
                    {
                        // As with colorPicker above, the braces keep comboBox local to this
                        // section so that it cannot collide with names declared in other sections
                        // of the switch.
                        var comboBox = (ComboBox)target;
                        comboBox.GotFocus += QuickInputTarget_GotFocus;
                        comboBox.LostFocus += QuickInputTarget_LostFocus;
                        comboBox.SelectionChanged += dataComboboxProgInput_SelectionChanged;
                    }
                    return;
                case 138:
                    Utilisation = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 140:
                    Saturation_speed = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 141:
                    Capacity_adjustment = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 142:
                // These four check boxes have no field and take part only in the quick-input focus
                // handling; no Checked or Unchecked handler is attached.
                case 164:
                case 170:
                case 172:
                    ((CheckBox)target).GotFocus += QuickInputTarget_GotFocus;
                    ((CheckBox)target).LostFocus += QuickInputTarget_LostFocus;
                    return;
                case 143:
                    initial_demand = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 144:
                    checkboxSatFlow = (CheckBox)target;
                    checkboxSatFlow.GotFocus += QuickInputTarget_GotFocus;
                    checkboxSatFlow.LostFocus += QuickInputTarget_LostFocus;
                    return;
                // The short lane combo box uses dataComboboxProgFactor_SelectionChanged, not the
                // ProgInput handler shared by the other data combo boxes, so its selection changes
                // follow a separate path.
                case 145:
                    comboBoxShortlane = (ComboBox)target;
                    comboBoxShortlane.GotFocus += QuickInputTarget_GotFocus;
                    comboBoxShortlane.LostFocus += QuickInputTarget_LostFocus;
                    comboBoxShortlane.SelectionChanged += dataComboboxProgFactor_SelectionChanged;
                    return;
                // Individual ComboBoxItem elements are stored as fields, so code can identify or
                // select a specific entry by reference instead of by index or display text.
                case 146:
                    Program = (ComboBoxItem)target;
                    return;
                case 147:
                    DoNotApply = (ComboBoxItem)target;
                    return;
                case 148:
                    Factor = (ComboBoxItem)target;
                    return;
                case 149:
                    NA = (ComboBoxItem)target;
                    return;
                case 150:
                    Shortlane_capacity_factor_textbox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 151:
                    comboBoxDelayModelParameter = (ComboBox)target;
                    comboBoxDelayModelParameter.SelectionChanged += dataComboboxProgInput_SelectionChanged;
                    return;
                case 152:
                    Delay_Model_Parameter_NumericBox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 153:
                    groupboxMergeAnalysis = (GroupBox)target;
                    return;
                case 154:
                    checkboxMergeAnalysis = (CheckBox)target;
                    checkboxMergeAnalysis.GotFocus += QuickInputTarget_GotFocus;
                    checkboxMergeAnalysis.LostFocus += QuickInputTarget_LostFocus;
                    return;
                // Checked fires only when a radio button becomes checked. When radio buttons share
                // a group, checking one unchecks the other without raising Checked on it, so each
                // option has its own handler and neither handler sees the other option being
                // cleared.
                case 155:
                    radioButtonPriorityMerge = (RadioButton)target;
                    radioButtonPriorityMerge.Checked += radioButtonPriorityMerge_Checked;
                    radioButtonPriorityMerge.GotFocus += QuickInputTarget_GotFocus;
                    radioButtonPriorityMerge.LostFocus += QuickInputTarget_LostFocus;
                    return;
                case 156:
                    radioButtonZipperMerge = (RadioButton)target;
                    radioButtonZipperMerge.Checked += radioButtonZipperMerge_Checked;
                    radioButtonZipperMerge.GotFocus += QuickInputTarget_GotFocus;
                    radioButtonZipperMerge.LostFocus += QuickInputTarget_LostFocus;
                    return;
                // The merge analysis numeric boxes are stored without handlers; their values reach
                // code through the fields or through bindings in the markup.
                case 157:
                    percentOpposingInShortLane_ValidatedNumericBox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 158:
                    percentOpposingInMergeLane_ValidatedNumericBox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 159:
                    criticalGap_ValidatedNumericBox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 160:
                    followUpHeadway_ValidatedNumericBox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 161:
                    minimumDepartures_ValidatedNumericBox = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 162:
                    // The group boxes for roundabouts, signals and AWSC are kept as fields, each
                    // without handlers, so code can work with each group as a whole.
                    groupboxRoundabouts = (GroupBox)target;
                    return;
                case 165:
                    groupboxSignals = (GroupBox)target;
                    return;
                case 167:
                    Bus_Stopping = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 169:
                    Parking_Manoeuvres = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 171:
                    groupboxAWSC = (GroupBox)target;
                    return;
                case 173:
                    groupboxIslandConfigInLaneData = (GroupBox)target;
                    return;
                case 174:
                    gridStripIslandInLaneData_FrontWidth = (Grid)target;
                    return;
                case 175:
                    txtbox_StripIslandInLaneData_FrontWidth = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 176:
                    gridStripIslandInLaneData = (Grid)target;
                    return;
                case 178:
                    cboBoxConnectedIslandLegInLaneData = (ComboBox)target;
                    cboBoxConnectedIslandLegInLaneData.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandLegInLaneData.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 179:
                    cboBoxConnectedIslandInLaneData = (ComboBox)target;
                    cboBoxConnectedIslandInLaneData.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandInLaneData.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 180:
                    checkboxPedStagingInLaneData = (CheckBox)target;
                    return;
                case 181:
                    checkboxShortIslandInLaneData = (CheckBox)target;
                    return;
                case 182:
                    dialogtips2_bd = (Border)target;
                    return;
                case 183:
                    togglebuttontips2 = (ToggleButton)target;
                    togglebuttontips2.Checked += togglebuttontips2_Checked;
                    togglebuttontips2.Unchecked += togglebuttontips2_Unchecked;
                    return;
                case 184:
                    tabitemLaneDataByMC = (TabItem)target;
                    return;
                case 185:
                    quickInputButtonTabLaneDataByMC = (Button)target;
                    quickInputButtonTabLaneDataByMC.Click += QuickInputButton_Click;
                    quickInputButtonTabLaneDataByMC.GotFocus += QuickInputButton_GotFocus;
                    quickInputButtonTabLaneDataByMC.LostFocus += QuickInputButton_LostFocus;
                    return;
                case 186:
                    ButtonViewDisplays3 = (ToggleButton)target;
                    ButtonViewDisplays3.Click += MenuItemDefault_Click;
                    return;
                case 188:
                    MenuItemLayout3 = (MenuItem)target;
                    MenuItemLayout3.Click += MenuItemLayout_Click;
                    return;
                case 189:
                    selectorLeg4 = (AlroVex.SI.UI.Controls.ApproachSelector)target;
                    return;
                // comboboxShowLaneDataByMC mirrors comboboxShowByMC on the lane disciplines page.
                // It has only a SelectionChanged handler of its own.
                case 190:
                    comboboxShowLaneDataByMC = (ComboBox)target;
                    comboboxShowLaneDataByMC.SelectionChanged += comboboxShowLaneDataByMC_SelectionChanged;
                    return;
                case 191:
                    groupboxLegItemSelector2 = (GroupBox)target;
                    return;
                case 192:
                    // selectorLaneDataByMC is the last of the four lane selectors that share
                    // SelectorLane_ScrollChanged.
                    selectorLaneDataByMC = (AlroVex.SI.UI.Controls.LegItemSelector)target;
                    selectorLaneDataByMC.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(SelectorLane_ScrollChanged));
                    return;
                case 193:
                    selectorOverflowArrow4 = (AlroVex.SI.UI.Controls.LegItemSelector2)target;
                    return;
                case 194:
                    // selectorMultipleLaneArrow is a second LegItemSelector2 on this page besides
                    // selectorOverflowArrow4, and both are stored without handlers.
                    selectorMultipleLaneArrow = (AlroVex.SI.UI.Controls.LegItemSelector2)target;
                    return;
                case 195:
                    buttonAddApproachLane4_L = (Button)target;
                    return;
                case 196:
                    buttonAddApproachLane4_R = (Button)target;
                    return;
                case 197:
                    buttonAddExitLane4_L = (Button)target;
                    return;
                case 198:
                    buttonAddExitLane4_R = (Button)target;
                    return;
                case 199:
                    buttonAddStripIsland4_L = (Button)target;
                    return;
                case 200:
                    buttonAddStripIsland4_R = (Button)target;
                    return;
                case 201:
                    buttonDeleteLegItem4 = (Button)target;
                    return;
                case 202:
                    groupboxLaneDataByMC = (GroupBox)target;
                    return;
                // Only Checked is subscribed, so checkBoxMultipleLaneUse_Checked runs when the box
                // becomes checked, whether by the user or from code, while unchecking it raises no
                // handler attached here.
                case 203:
                    checkBoxMultipleLaneUse = (CheckBox)target;
                    checkBoxMultipleLaneUse.Checked += checkBoxMultipleLaneUse_Checked;
                    return;
                case 204:
                    comboBoxMultipleLaneNo = (ComboBox)target;
                    return;
                case 205:
                    MultipleLaneUseInputDataTable = (Grid)target;
                    return;
                case 206:
                    MovementClass = (ItemsControl)target;
                    return;
                case 207:
                    MovementClassMultilanePercent = (ItemsControl)target;
                    return;
                case 208:
                    gridGeometryOneWayExitMessageByMC = (Grid)target;
                    return;
                case 209:
                    gridGeometryOneWayExitNotSegmentedMessageByMC = (Grid)target;
                    return;
                case 210:
                    groupboxIslandConfigForByMC = (GroupBox)target;
                    return;
                case 211:
                    gridStripIsland_FrontWidthForByMC = (Grid)target;
                    return;
                case 212:
                    txtbox_StripIsland_FrontWidthForByMC = (AlroVex.SI.UI.Controls.ValidatedNumericBox)target;
                    return;
                case 213:
                    gridStripIslandForByMC = (Grid)target;
                    return;
                case 215:
                    cboBoxConnectedIslandLegForByMC = (ComboBox)target;
                    cboBoxConnectedIslandLegForByMC.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandLegForByMC.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 216:
                    cboBoxConnectedIslandForByMC = (ComboBox)target;
                    cboBoxConnectedIslandForByMC.GotFocus += cboBoxConnectedIsland_GotFocus;
                    cboBoxConnectedIslandForByMC.LostFocus += cboBoxConnectedIsland_LostFocus;
                    return;
                case 217:
                    checkboxPedStagingForByMC = (CheckBox)target;
                    return;
                case 218:
                    checkboxShortIslandForByMC = (CheckBox)target;
                    return;
                case 219:
                    dialogtips3_bd = (Border)target;
                    return;
                case 220:
                    togglebuttontips3 = (ToggleButton)target;
                    togglebuttontips3.Checked += togglebuttontips1_Checked;
                    togglebuttontips3.Unchecked += togglebuttontips1_Unchecked;
                    return;
            }
            _contentLoaded = true;
        }
    }
}
