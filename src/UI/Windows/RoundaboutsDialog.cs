/*
 * Declares the controls of a six-tab roundabout dialog (options, data, HCM 2010, HCM 2015, HCM 6,
 * FHWA 2000 and metering) and connects them to named event handlers in InitializeComponent. Every
 * control is built by a field initializer, so all of them exist before InitializeComponent runs;
 * that method only subscribes events and never creates or arranges controls. Small Connect helpers
 * attach the same sets of handlers to controls that play the same role, so one handler serves many
 * senders. Many fields, such as the Borders, Runs and numeric boxes, get no event here and are
 * only held as references.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows;

public partial class RoundaboutsDialog : MasterSiteBasedDialog
{
    #region Layout elements

    /// <summary>
    /// Self-reference set as the first step of InitializeComponent; it stays null until that method
    /// has been called.
    /// </summary>
    internal RoundaboutsDialog dialog;
    /// <summary>
    /// Built by its field initializer and given no events in InitializeComponent.
    /// </summary>
    internal SiteLayoutSlidePanel siteLayoutSlidePanel = new();
    /// <summary>
    /// Its SelectionChanged goes to tabControl_SelectionChanged. That event bubbles, so a selection
    /// change in any ListBox or ComboBox inside the tab content also reaches this handler unless an
    /// inner handler marks it handled.
    /// </summary>
    internal TabControl tabControl = new();

    // ===============================================
    //  Options tab
    // ===============================================
    internal TabItem tabitemOptions = new();
    /// <summary>
    /// Private readonly buttons are referenced only in InitializeComponent. After wiring, their
    /// handlers see them only as the event sender.
    /// </summary>
    private readonly Button quickInputButtonOptions = new();
    /// <summary>
    /// Each tab has a set of three: this toggle, a view-displays Button and a layout MenuItem,
    /// numbered 1, 2, 3, 3x, 4 and 5 on the later tabs. Each set goes through
    /// ConnectDisplayButtons.
    /// </summary>
    internal ToggleButton ButtonViewDisplays = new();
    private readonly Button buttonViewDisplaysOptions = new();
    internal MenuItem MenuItemLayout = new();
    /// <summary>
    /// Each of the three model radio buttons gets Checked and PreviewMouseDown. PreviewMouseDown
    /// tunnels and fires on the press, before the click changes IsChecked, so its handler still
    /// sees the old state. Checked also fires when IsChecked is set from code.
    /// </summary>
    internal RadioButton Radio_Button_Mimevia_Std = new();
    internal RadioButton Radio_Button_USHCM2015 = new();
    /// <summary>
    /// Wired through Click rather than Checked. Click fires for a user toggle by mouse or keyboard
    /// but not for a change to IsChecked made in code.
    /// </summary>
    internal CheckBox CheckBoxHCM6UseExtendedModel = new();
    internal RadioButton Radio_Button_USHCM2010 = new();
    /// <summary>
    /// These three radio buttons and the option check boxes without their own handlers take part
    /// only in the quick input focus tracking.
    /// </summary>
    private readonly RadioButton radioButtonOptions1 = new();
    private readonly RadioButton radioButtonOptions2 = new();
    private readonly RadioButton radioButtonOptions3 = new();
    internal CheckBox CheckboxExcludeGeometryDelay = new();
    /// <summary>
    /// Unlike most option check boxes, this one has a Click handler besides the focus handlers.
    /// </summary>
    internal CheckBox Hcm_Delay_Formula = new();
    internal CheckBox Include_od_Pattern_Effect_hcm2015 = new();
    internal CheckBox Include_od_Pattern_Effect = new();
    internal CheckBox Fhwa_2000_Model = new();
    internal CheckBox fhwa_urban_compact = new();
    /// <summary>
    /// Private and readonly like the other option controls that are only wired for focus;
    /// InitializeComponent is their single use here.
    /// </summary>
    private readonly CheckBox checkBoxOptions1 = new();
    private readonly CheckBox checkBoxOptions2 = new();

    // ===============================================
    //  Data tab
    // ===============================================
    internal TabItem tabitemData = new();
    private readonly Button quickInputButtonData = new();
    internal ToggleButton ButtonViewDisplays1 = new();
    private readonly Button buttonViewDisplaysData = new();
    internal MenuItem MenuItemLayout1 = new();
    internal SimpleSite simpleLayout = new();
    /// <summary>
    /// Run is an inline text segment, so changing its Text alters only that piece of the
    /// surrounding text block.
    /// </summary>
    internal Run runModelInfo = new();
    internal Run HCM7Info = new();
    internal ListBox listboxApproachLeg = new();
    /// <summary>
    /// The Border and Run fields of the data tab receive no events in InitializeComponent.
    /// </summary>
    internal Border tbCircLanes = new();
    internal Border tbCircWidth = new();
    internal Run runAsterisk = new();
    internal Border tb_island_diameter = new();
    internal Run runAsterisk2 = new();
    internal Border tb_inscribed_diameter = new();
    internal Run runAsterisk3 = new();
    internal Border tb_entry_radius = new();
    internal Run runAsterisk4 = new();
    internal Border tb_entry_angle = new();
    internal Run runAsterisk5 = new();
    internal Border tb_RaindropDesign = new();
    internal Border tb_TurboIsland = new();
    internal Border tb_CirculatingTransition = new();
    internal Border tbNumDownstreamCircLanes = new();
    /// <summary>
    /// The ten geometry lists from here to listboxDownstreamCircLanes, plus
    /// listboxEnvironmentFactor and listboxEntryCircAdj, are passed to ConnectSelectableList. The
    /// approach-leg lists listboxApproachLeg and listboxApproachLeg_calibration are not.
    /// </summary>
    internal ListBox listboxCircLanes = new();
    internal ListBox listboxCircWidth = new();
    internal ListBox listboxIslandDiam = new();
    internal ListBox listboxInscribedDiam = new();
    internal ListBox listboxEntryRadius = new();
    internal ListBox listboxEntryAngle = new();
    internal ListBox listboxRaindropDesign = new();
    internal ListBox listboxTurboIsland = new();
    internal ListBox listboxCirculatingTransition = new();
    internal ListBox listboxDownstreamCircLanes = new();
    internal TextBlock noteTurboIslandModified = new();
    internal ListBox listboxApproachLeg_calibration = new();
    internal Border tb_environment_factor = new();
    internal Border tb_EntryCircAdjustment = new();
    internal ListBox listboxEnvironmentFactor = new();
    internal ListBox listboxEntryCircAdj = new();
    internal Border dialogtips_bd = new();
    /// <summary>
    /// The Checked and Unchecked handlers each fire once per state change of this toggle. Each
    /// tab's tips toggle follows the same pattern with its own numbered field.
    /// </summary>
    internal ToggleButton togglebuttontips = new();

    // ===============================================
    //  HCM 2010 tab
    // ===============================================
    internal TabItem tabitemHCM2010 = new();
    /// <summary>
    /// The import buttons on the HCM tabs get only a Click handler, without the focus handlers the
    /// quick input buttons receive.
    /// </summary>
    private readonly Button buttonImportHCM2010Params = new();
    private readonly Button quickInputButtonHCM2010 = new();
    internal ToggleButton ButtonViewDisplays2 = new();
    private readonly Button buttonViewDisplaysHCM2010 = new();
    internal MenuItem MenuItemLayout2 = new();
    internal Run runModelInfo1 = new();
    internal Grid gridApproachHCM = new();
    /// <summary>
    /// None of the HCM 2010 parameter lists is passed to ConnectSelectableList. Only the twelve
    /// data-tab lists get item selection handlers.
    /// </summary>
    internal ListBox listboxApproachLegHCM2010 = new();
    internal Border HCM2010SingleLaneParameterA = new();
    internal Border HCM2010SingleLaneParameterB = new();
    internal Border HCM2010DominantLaneParameterA = new();
    internal Border HCM2010DominantLaneParameterB = new();
    internal Border HCM2010SubdominantLaneParameterA = new();
    internal Border HCM2010SubdominantLaneParameterB = new();
    internal ListBox listboxParam_a_singlelane = new();
    internal ListBox listboxParam_b_singlelane = new();
    internal ListBox listboxParam_a_multilane_dominant = new();
    internal ListBox listboxParam_b_multilane_dominant = new();
    internal ListBox listboxParam_a_multilane_subdominant = new();
    internal ListBox listboxParam_b_multilane_subdominant = new();
    internal ListBox listboxApproachLegHCM2010_2 = new();
    internal Border HCM2010EnvironmentFactor = new();
    internal Border HCM2010EntryCirculatingFlowAdjustment = new();
    internal ListBox listboxEntryEnvironment_factor_hcm = new();
    internal ListBox listboxEntry_circ_adj_hcm = new();
    internal Border dialogtips1_bd = new();
    internal ToggleButton togglebuttontips1 = new();

    // ===============================================
    //  HCM 2015 tab
    // ===============================================
    internal TabItem tabitemHCM2015 = new();
    private readonly Button buttonImportHCM2015Params = new();
    private readonly Button quickInputButtonHCM2015 = new();
    internal ToggleButton ButtonViewDisplays3 = new();
    private readonly Button buttonViewDisplaysHCM2015 = new();
    internal MenuItem MenuItemLayout3 = new();
    internal Run runModelInfo2 = new();
    internal Grid gridApproachHCM2015 = new();
    internal ListBox listboxApproachLegHCM2015 = new();
    internal Border HCM2015SingleSingleLaneParameterA = new();
    internal Border HCM2015SingleSingleLaneParameterB = new();
    internal Border HCM2015SingleMultiLaneParameterA = new();
    internal Border HCM2015SingleMultiLaneParameterB = new();
    internal Border HCM2015MultiSingleLaneParameterA = new();
    internal Border HCM2015MultiSingleLaneParameterB = new();
    internal Border HCM2015MultiDominantLaneParameterA = new();
    internal Border HCM2015MultiDominantLaneParameterB = new();
    internal Border HCM2015MultiSubdominantLaneParameterA = new();
    internal Border HCM2015MultiSubdominantLaneParameterB = new();
    internal ListBox listboxParam_a_singlesinglelane2015 = new();
    internal ListBox listboxParam_b_singlesinglelane2015 = new();
    internal ListBox listboxParam_a_singlemultilane2015 = new();
    internal ListBox listboxParam_b_singlemultilane2015 = new();
    internal ListBox listboxParam_a_multisinglelane2015 = new();
    internal ListBox listboxParam_b_multisinglelane2015 = new();
    internal ListBox listboxParam_a_multilane_dominant2015 = new();
    internal ListBox listboxParam_b_multilane_dominant2015 = new();
    internal ListBox listboxParam_a_multilane_subdominant2015 = new();
    internal ListBox listboxParam_b_multilane_subdominant2015 = new();
    internal ListBox listboxApproachLegHCM2015_1 = new();
    internal Border HCM2015EnvironmentFactor = new();
    internal Border HCM2015EntryCirculatingFlowAdjustment = new();
    internal ListBox listboxEntryEnvironment_factor_hcm2015 = new();
    internal ListBox listboxEntry_circ_adj_hcm2015 = new();
    internal Border dialogtips4_bd = new();
    internal ToggleButton togglebuttontips4 = new();

    // ===============================================
    //  HCM 6 tab
    // ===============================================
    internal TabItem tabitemHCM6x = new();
    /// <summary>
    /// Import button of the HCM 6 tab, wired to buttonImportHCM6xParams_Click just as the 2010 and
    /// 2015 import buttons are wired to their own handlers.
    /// </summary>
    private readonly Button buttonImportHCM6xParams = new();
    private readonly Button quickInputButtonHCM6x = new();
    internal ToggleButton ButtonViewDisplays3x = new();
    private readonly Button buttonViewDisplaysHCM6x = new();
    internal MenuItem MenuItemLayout3x = new();
    internal Run runModelInfo3 = new();
    internal Grid gridApproachHCM2015x = new();
    internal ListBox listboxApproachLegHCM2015x = new();
    /// <summary>
    /// Parameter Borders and ListBoxes of the HCM 6 tab come in A/B pairs per lane case. None of
    /// them is given an event in InitializeComponent.
    /// </summary>
    internal Border HCM6xSingleSingleLaneParameterA = new();
    internal Border HCM6xSingleSingleLaneParameterB = new();
    internal Border HCM6xSingleTwoLaneDominantParameterA = new();
    internal Border HCM6xSingleTwoLaneDominantParameterB = new();
    internal Border HCM6xSingleTwoLaneSubdominantParameterA = new();
    internal Border HCM6xSingleTwoLaneSubdominantParameterB = new();
    internal Border HCM6xMultiSingleLaneParameterA = new();
    internal Border HCM6xMultiSingleLaneParameterB = new();
    internal Border HCM6xMultiTwoLaneDominantParameterA = new();
    internal Border HCM6xMultiTwoLaneDominantParameterB = new();
    internal Border HCM6xMultiTwoLaneSubdominantParameterA = new();
    internal Border HCM6xMultiTwoLaneSubdominantParameterB = new();
    internal Border HCM6xMultiThreeLaneDominantParameterA = new();
    internal Border HCM6xMultiThreeLaneDominantParameterB = new();
    internal Border HCM6xMultiThreeLaneSubdominantParameterA = new();
    internal Border HCM6xMultiThreeLaneSubdominantParameterB = new();
    internal Border HCM6xSingleSlipLaneParameterA = new();
    internal Border HCM6xSingleSlipLaneParameterB = new();
    internal Border HCM6xMultiSlipLaneParameterA = new();
    internal Border HCM6xMultiSlipLaneParameterB = new();
    internal ListBox listbox_6x_param_a_single_single_lane = new();
    internal ListBox listbox_6x_param_b_single_single_lane = new();
    internal ListBox listbox_6x_param_a_single_dominant_lane = new();
    internal ListBox listbox_6x_param_b_single_dominant_lane = new();
    internal ListBox listbox_6x_param_a_single_subdominant_lane = new();
    internal ListBox listbox_6x_param_b_single_subdominant_lane = new();
    internal ListBox listbox_6x_param_a_multi_single_lane = new();
    internal ListBox listbox_6x_param_b_multi_single_lane = new();
    internal ListBox listbox_6x_param_a_multi_two_lane_dominant = new();
    internal ListBox listbox_6x_param_b_multi_two_lane_dominant = new();
    internal ListBox listbox_6x_param_a_multi_two_lane_subdominant = new();
    internal ListBox listbox_6x_param_b_multi_two_lane_subdominant = new();
    internal ListBox listbox_6x_param_a_multi_three_lane_dominant = new();
    internal ListBox listbox_6x_param_b_multi_three_lane_dominant = new();
    internal ListBox listbox_6x_param_a_multi_three_lane_subdominant = new();
    internal ListBox listbox_6x_param_b_multi_three_lane_subdominant = new();
    internal ListBox listbox_6x_param_a_single_slip_lane = new();
    internal ListBox listbox_6x_param_b_single_slip_lane = new();
    internal ListBox listbox_6x_param_a_multi_slip_lane = new();
    internal ListBox listbox_6x_param_b_multi_slip_lane = new();
    internal ListBox listboxApproachLegHCM6x_1 = new();
    internal Border HCM6xEnvironmentFactor = new();
    internal Border HCM6xEntryCirculatingFlowAdjustment = new();
    internal ListBox listboxEntryEnvironment_factor_hcm6x = new();
    internal ListBox listboxEntry_circ_adj_hcm6x = new();
    internal Border dialogtips4_bdx = new();
    internal ToggleButton togglebuttontips4x = new();

    // ===============================================
    //  FHWA 2000 tab
    // ===============================================
    internal TabItem tabitemFHWA2000 = new();
    private readonly Button quickInputButtonFHWA2000 = new();
    internal ToggleButton ButtonViewDisplays4 = new();
    private readonly Button buttonViewDisplaysFHWA2000 = new();
    internal MenuItem MenuItemLayout4 = new();
    internal Grid gridApproachFHWA = new();
    internal ListBox listboxApproachLegFHWA = new();
    internal Grid gridFHWA2000 = new();
    internal Border fhwa_approach_half_width = new();
    internal Border fhwa_flare_length = new();
    internal Border fhwa_capacity_at_zero_circulating_flow_veh_h = new();
    internal Border fhwa_GradeSeparated = new();
    internal ListBox listboxfhwa_approach_half_width = new();
    internal ListBox listboxfhwa_flare_length = new();
    internal ListBox listboxfhwa_capacity_at_zero_circulating_flow_veh_h = new();
    internal ListBox listboxfhwa_GradeSeparated = new();
    internal Border dialogtips2_bd = new();
    internal ToggleButton togglebuttontips2 = new();

    // ===============================================
    //  Metered roundabout tab
    // ===============================================
    internal TabItem tabitemMeteredRoundabout = new();
    private readonly Button quickInputButtonMetering = new();
    internal ToggleButton ButtonViewDisplays5 = new();
    private readonly Button buttonViewDisplaysMetering = new();
    internal MenuItem MenuItemLayout5 = new();
    /// <summary>
    /// The metering selector is created here and given no event in InitializeComponent.
    /// </summary>
    internal RoundaboutMeteringSelector selectorroundaboutmetering = new();
    /// <summary>
    /// None of the ValidatedNumericBox fields on the metering tab is wired in InitializeComponent.
    /// </summary>
    internal ValidatedNumericBox Stop_line_setback_distance = new();
    internal ValidatedNumericBox Start_loss = new();
    internal ValidatedNumericBox End_gain = new();
    internal ValidatedNumericBox Queue_Detector_setback_distance = new();
    /// <summary>
    /// Option radio buttons and progression combo boxes are wired as pairs in order:
    /// radiobuttonOption1 with comboboxProgInput1, then radiobuttonOption2 with comboboxProgInput2.
    /// The combos also get a SelectionChanged handler.
    /// </summary>
    private readonly RadioButton radiobuttonOption1 = new();
    private readonly ComboBox comboboxProgInput1 = new();
    internal ValidatedNumericBox Lowerpracticaltxtbox = new();
    private readonly RadioButton radiobuttonOption2 = new();
    private readonly ComboBox comboboxProgInput2 = new();
    internal ValidatedNumericBox Lowertxtbox = new();
    /// <summary>
    /// radiobuttonOptionDefault and radiobuttonOption3 get only the quick input focus handlers.
    /// </summary>
    private readonly RadioButton radiobuttonOptionDefault = new();
    internal RadioButton radiobuttonOption3 = new();
    /// <summary>
    /// Timing Borders exist in three variants per quantity: plain, _blank and _red. All of them are
    /// plain references with no events here.
    /// </summary>
    internal Border RoundaboutMetering_PhaseTime = new();
    internal Border RoundaboutMetering_YellowTime = new();
    internal Border RoundaboutMetering_RedTime = new();
    internal Border RoundaboutMetering_MinPhaseTime = new();
    internal Border RoundaboutMetering_PhaseTime_blank = new();
    internal Border RoundaboutMetering_YellowTime_blank = new();
    internal Border RoundaboutMetering_RedTime_blank = new();
    internal Border RoundaboutMetering_MinPhaseTime_blank = new();
    internal Border RoundaboutMetering_PhaseTime_red = new();
    internal ValidatedNumericBox txtbox = new();
    internal Border RoundaboutMetering_YellowTime_red = new();
    internal Border RoundaboutMetering_RedTime_red = new();
    internal Border RoundaboutMetering_MinPhaseTime_red = new();
    /// <summary>
    /// Held as a reference only; no handler is attached.
    /// </summary>
    internal TextBlock textblockPhaseTimeOptional = new();
    internal Border dialogtips3_bd = new();
    internal ToggleButton togglebuttontips3 = new();

    #endregion

    #region Layout events

    /// <summary>
    ///     Connects the layout elements to their event handlers.
    /// </summary>
    private void InitializeComponent()
    {
        dialog = this;

        tabControl.SelectionChanged += tabControl_SelectionChanged;

        // ===============================================
        //  Options tab
        // ===============================================
        ConnectQuickInputButton(quickInputButtonOptions);
        ConnectDisplayButtons(ButtonViewDisplays, buttonViewDisplaysOptions, MenuItemLayout);

        Radio_Button_Mimevia_Std.Checked += Radio_Button_Mimevia_Std_Checked;
        ConnectQuickInputTarget(Radio_Button_Mimevia_Std);
        Radio_Button_Mimevia_Std.PreviewMouseDown += Radio_Button_Mimevia_Std_PreviewMouseDown;

        Radio_Button_USHCM2015.Checked += Radio_Button_USHCM2015_Checked;
        ConnectQuickInputTarget(Radio_Button_USHCM2015);
        Radio_Button_USHCM2015.PreviewMouseDown += Radio_Button_USHCM2015_PreviewMouseDown;

        CheckBoxHCM6UseExtendedModel.Click += CheckBoxHCM6UseExtendedModel_Click;
        ConnectQuickInputTarget(CheckBoxHCM6UseExtendedModel);

        Radio_Button_USHCM2010.Checked += Radio_Button_USHCM2010_Checked;
        ConnectQuickInputTarget(Radio_Button_USHCM2010);
        Radio_Button_USHCM2010.PreviewMouseDown += Radio_Button_USHCM2010_PreviewMouseDown;

        ConnectQuickInputTarget(radioButtonOptions1);
        ConnectQuickInputTarget(radioButtonOptions2);
        ConnectQuickInputTarget(radioButtonOptions3);
        ConnectQuickInputTarget(CheckboxExcludeGeometryDelay);

        Hcm_Delay_Formula.Click += Hcm_Delay_Formula_Click;
        ConnectQuickInputTarget(Hcm_Delay_Formula);

        ConnectQuickInputTarget(Include_od_Pattern_Effect_hcm2015);
        ConnectQuickInputTarget(Include_od_Pattern_Effect);
        ConnectQuickInputTarget(Fhwa_2000_Model);
        ConnectQuickInputTarget(fhwa_urban_compact);
        ConnectQuickInputTarget(checkBoxOptions1);
        ConnectQuickInputTarget(checkBoxOptions2);

        // ===============================================
        //  Data tab
        // ===============================================
        ConnectQuickInputButton(quickInputButtonData);
        ConnectDisplayButtons(ButtonViewDisplays1, buttonViewDisplaysData, MenuItemLayout1);

        ConnectSelectableList(listboxCircLanes);
        ConnectSelectableList(listboxCircWidth);
        ConnectSelectableList(listboxIslandDiam);
        ConnectSelectableList(listboxInscribedDiam);
        ConnectSelectableList(listboxEntryRadius);
        ConnectSelectableList(listboxEntryAngle);
        ConnectSelectableList(listboxRaindropDesign);
        ConnectSelectableList(listboxTurboIsland);
        ConnectSelectableList(listboxCirculatingTransition);
        ConnectSelectableList(listboxDownstreamCircLanes);
        ConnectSelectableList(listboxEnvironmentFactor);
        ConnectSelectableList(listboxEntryCircAdj);

        togglebuttontips.Checked += togglebuttontips_Checked;
        togglebuttontips.Unchecked += togglebuttontips_Unchecked;

        // ===============================================
        //  HCM 2010 tab
        // ===============================================
        buttonImportHCM2010Params.Click += buttonImportHCM2010Params_Click;
        ConnectQuickInputButton(quickInputButtonHCM2010);
        ConnectDisplayButtons(ButtonViewDisplays2, buttonViewDisplaysHCM2010, MenuItemLayout2);

        togglebuttontips1.Checked += togglebuttontips1_Checked;
        togglebuttontips1.Unchecked += togglebuttontips1_Unchecked;

        // ===============================================
        //  HCM 2015 tab
        // ===============================================
        buttonImportHCM2015Params.Click += buttonImportHCM2015Params_Click;
        ConnectQuickInputButton(quickInputButtonHCM2015);
        ConnectDisplayButtons(ButtonViewDisplays3, buttonViewDisplaysHCM2015, MenuItemLayout3);

        togglebuttontips4.Checked += togglebuttontips4_Checked;
        togglebuttontips4.Unchecked += togglebuttontips4_Unchecked;

        // ===============================================
        //  HCM 6 tab
        // ===============================================
        buttonImportHCM6xParams.Click += buttonImportHCM6xParams_Click;
        ConnectQuickInputButton(quickInputButtonHCM6x);
        ConnectDisplayButtons(ButtonViewDisplays3x, buttonViewDisplaysHCM6x, MenuItemLayout3x);

        togglebuttontips4x.Checked += togglebuttontips4_Checked;
        togglebuttontips4x.Unchecked += togglebuttontips4_Unchecked;

        // ===============================================
        //  FHWA 2000 tab
        // ===============================================
        ConnectQuickInputButton(quickInputButtonFHWA2000);
        ConnectDisplayButtons(ButtonViewDisplays4, buttonViewDisplaysFHWA2000, MenuItemLayout4);

        togglebuttontips2.Checked += togglebuttontips2_Checked;
        togglebuttontips2.Unchecked += togglebuttontips2_Unchecked;

        // ===============================================
        //  Metered roundabout tab
        // ===============================================
        ConnectQuickInputButton(quickInputButtonMetering);
        ConnectDisplayButtons(ButtonViewDisplays5, buttonViewDisplaysMetering, MenuItemLayout5);

        ConnectQuickInputTarget(radiobuttonOption1);
        ConnectProgressionInput(comboboxProgInput1);
        ConnectQuickInputTarget(radiobuttonOption2);
        ConnectProgressionInput(comboboxProgInput2);
        ConnectQuickInputTarget(radiobuttonOptionDefault);
        ConnectQuickInputTarget(radiobuttonOption3);

        togglebuttontips3.Checked += togglebuttontips3_Checked;
        togglebuttontips3.Unchecked += togglebuttontips3_Unchecked;
    }

    // ------------------------------------------------------
    //  Controls linked to the Quick input options
    // ------------------------------------------------------
    private void ConnectQuickInputTarget(Control control)
    {
        // GotFocus and LostFocus are bubbling routed events. The handlers therefore also fire when
        // a child element inside the control's template gains or loses focus. In that case sender
        // is still this control and e.OriginalSource is the child.
        control.GotFocus += QuickInputTarget_GotFocus;
        control.LostFocus += QuickInputTarget_LostFocus;
    }

    // ------------------------------------------------------
    //  Quick input buttons
    // ------------------------------------------------------
    private void ConnectQuickInputButton(Button button)
    {
        // Click fires for a mouse click and for keyboard activation, so a quick input button works
        // from the keyboard too. Its own focus events are kept apart from the focus events of
        // quick input targets.
        button.Click += QuickInputButton_Click;
        button.GotFocus += QuickInputButton_GotFocus;
        button.LostFocus += QuickInputButton_LostFocus;
    }

    // ------------------------------------------------------
    //  Displays and layout buttons of a tab
    // ------------------------------------------------------
    private void ConnectDisplayButtons(ToggleButton viewDisplays, Button viewDisplaysButton, MenuItem layoutItem)
    {
        // All six tabs share these three handlers. The sender is the only thing that tells apart
        // which tab's toggle, button or menu item raised the event.
        viewDisplays.Click += MenuItemDefault_Click;
        viewDisplaysButton.Click += ButtonViewDisplays_Click;
        layoutItem.Click += MenuItemLayout_Click;
    }

    // ------------------------------------------------------
    //  Geometry list boxes
    // ------------------------------------------------------
    private void ConnectSelectableList(ListBox listBox)
    {
        // AddHandler on the list catches the Selected event that bubbles up from each ListBoxItem,
        // so the handler gets the item container as e.OriginalSource. Selected fires only when an
        // item becomes selected, so clicking an item that is already selected raises nothing.
        // Because handledEventsToo is not set, an item whose Selected was marked handled below is
        // missed. SelectionChanged then reports the list's added and removed items together.
        listBox.AddHandler(ListBoxItem.SelectedEvent, new RoutedEventHandler(listboxItem_Selected));
        listBox.SelectionChanged += listboxItems_SelectionChanged;
    }

    // ------------------------------------------------------
    //  Progression input combo boxes
    // ------------------------------------------------------
    private void ConnectProgressionInput(ComboBox comboBox)
    {
        // The combo joins the quick input focus tracking first and then gets SelectionChanged.
        // SelectionChanged also fires when SelectedIndex or SelectedItem is set from code, not
        // only on user choice.
        ConnectQuickInputTarget(comboBox);
        comboBox.SelectionChanged += dataComboboxProgInput_SelectionChanged;
    }

    #endregion
}
