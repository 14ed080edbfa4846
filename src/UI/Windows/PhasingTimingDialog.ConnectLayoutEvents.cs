/*
 * Connects the dialog's named layout elements and command bindings to its handler methods. The
 * internal fields hold the elements of six tabbed pages, along with slide panels and command
 * bindings. ConnectLayoutEvents reads those fields and subscribes handlers, so every field it
 * touches must refer to an object before it runs. Small helpers do the repeated work: BindCommand
 * pairs a binding with its CanExecute and Executed handlers, AttachDisplayMenu gives each page's
 * display toggle and three menu items the same four click handlers, and AttachQuickInputTarget and
 * AttachQuickInputButton route focus changes to the quick input handlers. Each subscription adds
 * to an event, so running the wiring twice would make every handler fire twice per event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows {
    /// <summary>
    /// Interaction logic for PhasingTimingDialog.xaml
    /// </summary>
    public partial class PhasingTimingDialog : MasterSiteBasedDialog {
        /// <summary>
        /// Refers to the dialog itself once ConnectLayoutEvents has run, and is null before then.
        /// </summary>
        internal PhasingTimingDialog dialog;

        /// <summary>
        /// ConnectLayoutEvents hooks the CanExecute and Executed events of each binding through
        /// BindCommand, so each one must be assigned by then, or that call throws a
        /// NullReferenceException.
        /// </summary>
        internal CommandBinding commandNewSequence;
        internal CommandBinding commandCloneSequence;
        internal CommandBinding commandDeleteSequence;
        internal CommandBinding commandMoveSequenceUp;
        internal CommandBinding commandMoveSequenceDown;
        /// <summary>
        /// These three bindings act on performance measures; the bindings above them act on
        /// sequences.
        /// </summary>
        internal CommandBinding commandResetDefaultMeasure;
        internal CommandBinding commandMoveMeasureUp;
        internal CommandBinding commandMoveMeasureDown;
        /// <summary>
        /// The phase bindings come as plain, Left and Right forms for both new and clone, and each
        /// form has its own pair of handlers.
        /// </summary>
        internal CommandBinding commandNewPhase;
        internal CommandBinding commandNewPhaseLeft;
        internal CommandBinding commandNewPhaseRight;
        internal CommandBinding commandClonePhase;
        internal CommandBinding commandClonePhaseLeft;
        internal CommandBinding commandClonePhaseRight;
        internal CommandBinding commandDeletePhase;
        internal CommandBinding commandMovePhaseLeft;
        internal CommandBinding commandMovePhaseRight;

        /// <summary>
        /// ConnectLayoutEvents subscribes nothing on the slide panels.
        /// </summary>
        internal SitePhaseSequenceSlidePanel phaseSequenceSlidePanel;
        internal SiteLayoutSlidePanel siteLayoutSlidePanel;
        internal SiteMovementIDsSlidePanel movementIDsSlidePanel;

        // Sequences tab
        internal TabItem tabitemSequences;
        /// <summary>
        /// buttonImportSequence is the only Sequences tab button given a Click handler here; the
        /// add, clone, move and delete buttons get none.
        /// </summary>
        internal Button buttonImportSequence;
        /// <summary>
        /// Display toggle and its three menu items for this tab; the same set repeats on the later
        /// tabs with suffixes 1 to 4, and AttachDisplayMenu wires each set.
        /// </summary>
        internal ToggleButton ButtonViewDisplays;
        internal MenuItem MenuItemPhaseSequence;
        internal MenuItem MenuItemLayout;
        internal MenuItem MenuItemMovIDs;
        internal GroupBox groupboxAnalysisMethod;
        internal ComboBox comboboxSignalAnalysisMethod;
        internal GroupBox groupboxSequences;
        internal Button buttonAddSequence;
        internal Button buttonCloneSequence;
        internal Button buttonMoveSequenceUp;
        internal Button buttonMoveSequenceDown;
        internal Button buttonDeleteSequence;
        /// <summary>
        /// Only unchecking this box reaches a handler from this file.
        /// </summary>
        internal CheckBox checkboxUseMultiSeq;
        internal CheckBox checkboxSelectAllSeq;
        /// <summary>
        /// ConnectLayoutEvents subscribes nothing on the sequence list.
        /// </summary>
        internal ListBox listbox_Sequence;
        internal TextBlock txtBlockNoteHasVariablePhase;

        // Sequence editor tab
        internal TabItem tabitemSequenceEditor;
        /// <summary>
        /// Unlike QuickInputButton2, this button gets a single Click handler and no focus handlers.
        /// </summary>
        internal Button QuickInputButton1;
        internal ToggleButton ButtonViewDisplays1;
        internal MenuItem MenuItemPhaseSequence1;
        internal MenuItem MenuItemLayout1;
        internal MenuItem MenuItemMovIDs1;
        internal GroupBox groupboxCurrentSequencePhases;
        /// <summary>
        /// ConnectLayoutEvents wires neither the phase list nor the phase buttons.
        /// </summary>
        internal ListBoxEx listbox_Phases;
        internal Button buttonAddPhase_L;
        internal Button buttonAddPhase_R;
        internal Button buttonClonePhase_L;
        internal Button buttonClonePhase_R;
        internal Button buttonMovePhase_L;
        internal Button buttonMovePhase_R;
        internal GroupBox groupboxPhaseEditor;
        internal TextBox txtBoxPhaseName;
        internal ListBox listboxMC;
        internal SiteDisplay phaseEditor;
        /// <summary>
        /// This border sits beside togglebuttontips, whose Checked and Unchecked events are both
        /// handled.
        /// </summary>
        internal Border dialogtips_bd;
        internal ToggleButton togglebuttontips;

        // Phase sequence data tab
        internal TabItem tabitemPhaseSequenceData;
        internal ToggleButton ButtonViewDisplays2;
        internal MenuItem MenuItemPhaseSequence2;
        internal MenuItem MenuItemLayout2;
        internal MenuItem MenuItemMovIDs2;
        internal GroupBox groupboxPhaseData;
        /// <summary>
        /// ConnectLayoutEvents wires none of this tab's lists; only its display menu gets handlers.
        /// </summary>
        internal ItemsControl listbox_PhaseHeader;
        internal ListBox listbox_VariablePhase;
        internal ListBox listbox_ReferencePhase;
        internal ListBox listbox_PhaseTime;
        internal ListBox listbox_PhaseFrequency;
        internal ListBox listbox_YellowTime;
        internal ListBox listbox_RedTime;
        internal ItemsControl listbox_EmptyCell;
        internal ListBox listbox_DummyExists;
        internal ListBox listbox_DummyMinGreen;
        internal ListBox listbox_DummyMaxGreen;
        internal GroupBox groupboxDetection;
        internal GroupBox groupboxActuated;

        // Timing options tab
        internal TabItem tabitemTimingOptions;
        internal ToggleButton ButtonViewDisplays3;
        internal MenuItem MenuItemPhaseSequence3;
        internal MenuItem MenuItemLayout3;
        internal MenuItem MenuItemMovIDs3;
        /// <summary>
        /// The field order of the cycle time radio buttons is 0, 1, 4, 2, 3. Every one of them is
        /// made a quick input target.
        /// </summary>
        internal RadioButton radioBtnCycleTimeOption0;
        internal Grid gridPracticalCycleTime;
        internal ComboBox comboBoxPracticalCycleTimeLowerUser;
        /// <summary>
        /// ConnectLayoutEvents subscribes nothing on the numeric boxes.
        /// </summary>
        internal ValidatedNumericBox validatedNumericBoxPracticalCycleTimeLower;
        internal ValidatedNumericBox validatedNumericBoxPracticalMaxCycleTime;
        internal ValidatedNumericBox validatedNumericBoxPracticalCycleRounding;
        internal RadioButton radioBtnCycleTimeOption1;
        internal Grid gridOptimumCycleTime;
        internal ComboBox comboBoxOptimumCycleTimeLowerUser;
        internal ValidatedNumericBox validatedNumericBoxOptimumCycleTimeLower;
        internal ValidatedNumericBox validatedNumericBoxOptimumCycleTimeUpper;
        internal ValidatedNumericBox validatedNumericBoxOptimumCycleTimeIncrement;
        internal RadioButton radioBtnCycleTimeOption4;
        internal Grid gridOptimumMaxGreenSettings;
        internal ValidatedNumericBox validatedNumericBoxOptimumMaxGreenPercentLower;
        internal ValidatedNumericBox validatedNumericBoxOptimumMaxGreenPercentUpper;
        internal ValidatedNumericBox validatedNumericBoxOptimumMaxGreenPercentIncrement;
        internal RadioButton radioBtnCycleTimeOption2;
        internal Grid gridUserGivenCycleTime;
        internal ValidatedNumericBox validatedNumericBoxUserGivenCycleTime;
        internal RadioButton radioBtnCycleTimeOption3;

        // Advanced tab
        internal TabItem tabitemAdvanced;
        internal Button QuickInputButton2;
        internal ToggleButton ButtonViewDisplays4;
        internal MenuItem MenuItemPhaseSequence4;
        internal MenuItem MenuItemLayout4;
        internal MenuItem MenuItemMovIDs4;
        internal GroupBox groupboxCurrentSequencePhasesAdv;
        internal ListBox listbox_PhasesAdv;
        internal TextBlock txtBoxPhaseNameAdv;
        internal StackPanel advancedPropertiesContainer;
        internal ComboBox listboxMCAdv;
        /// <summary>
        /// Each advanced option has a checkbox, a box for all items and a box for a single item.
        /// None of them is wired here.
        /// </summary>
        internal CheckBox cbEarlyCutoff;
        internal ValidatedNumericBox numericBoxEarlyCutoffAllMC;
        internal ValidatedNumericBox numericBoxEarlyCutoff;
        internal CheckBox cbLateStart;
        internal ValidatedNumericBox numericBoxLateStartAllMC;
        internal ValidatedNumericBox numericBoxLateStart;
        internal CheckBox cbRedArrowDropOff;
        internal ValidatedNumericBox numericBoxRedArrowDropOffAllMC;
        internal ValidatedNumericBox numericBoxRedArrowDropOff;
        internal CheckBox cbPhaseTransition;
        /// <summary>
        /// cbUndetected is the only checkbox on this tab that is made a quick input target.
        /// </summary>
        internal CheckBox cbUndetected;
        internal SiteDisplay phaseAdvanced;
        internal Border dialogtips1_bd;
        internal ToggleButton togglebuttontips1;

        // Other tab
        internal TabItem tabitemOther;
        /// <summary>
        /// ConnectLayoutEvents subscribes nothing on any element of the Other tab.
        /// </summary>
        internal GroupBox groupboxPerformanceMeasure;
        internal Button buttonResetDefaultMeasure;
        internal Button buttonMoveMeasureUp;
        internal Button buttonMoveMeasureDown;
        internal ListBox listbox_Priority;
        internal ListBox listbox_Measure;

        /// <summary>
        /// Attaches the dialog's handlers to the named layout elements.
        /// </summary>
        private void ConnectLayoutEvents() {
            // Assigned first, so the dialog field is already set when any handler runs.
            dialog = this;

            // WPF asks each CanExecute handler whether its command may run, and calls the Executed
            // handler when the command runs.
            BindCommand(commandNewSequence, NewSequenceCanExecute, NewSequenceExecuted);
            BindCommand(commandCloneSequence, CloneSequenceCanExecute, CloneSequenceExecuted);
            BindCommand(commandDeleteSequence, DeleteSequenceCanExecute, DeleteSequenceExecuted);
            BindCommand(commandMoveSequenceUp, MoveSequenceUpCanExecute, MoveSequenceUpExecuted);
            BindCommand(commandMoveSequenceDown, MoveSequenceDownCanExecute, MoveSequenceDownExecuted);
            BindCommand(commandResetDefaultMeasure, ResetDefaultMeasureCanExecute, ResetDefaultMeasureExecuted);
            BindCommand(commandMoveMeasureUp, MoveMeasureUpCanExecute, MoveMeasureUpExecuted);
            BindCommand(commandMoveMeasureDown, MoveMeasureDownCanExecute, MoveMeasureDownExecuted);
            BindCommand(commandNewPhase, NewPhaseCanExecute, NewPhaseExecuted);
            BindCommand(commandNewPhaseLeft, NewPhaseLeftCanExecute, NewPhaseLeftExecuted);
            BindCommand(commandNewPhaseRight, NewPhaseRightCanExecute, NewPhaseRightExecuted);
            BindCommand(commandClonePhase, ClonePhaseCanExecute, ClonePhaseExecuted);
            BindCommand(commandClonePhaseLeft, ClonePhaseLeftCanExecute, ClonePhaseLeftExecuted);
            BindCommand(commandClonePhaseRight, ClonePhaseRightCanExecute, ClonePhaseRightExecuted);
            BindCommand(commandDeletePhase, DeletePhaseCanExecute, DeletePhaseExecuted);
            BindCommand(commandMovePhaseLeft, MovePhaseLeftCanExecute, MovePhaseLeftExecuted);
            BindCommand(commandMovePhaseRight, MovePhaseRightCanExecute, MovePhaseRightExecuted);

            // Wiring for the Sequences tab starts here.
            buttonImportSequence.Click += buttonImportSequence_Click;
            AttachDisplayMenu(ButtonViewDisplays, MenuItemPhaseSequence, MenuItemLayout, MenuItemMovIDs);
            // The combo box gets the quick input focus handlers as well as its own
            // SelectionChanged handler, and each runs on its own event.
            AttachQuickInputTarget(comboboxSignalAnalysisMethod);
            comboboxSignalAnalysisMethod.SelectionChanged += comboboxSignalAnalysisMethod_SelectionChanged;
            // Only Unchecked is subscribed, so checking the box runs no handler from this file.
            checkboxUseMultiSeq.Unchecked += checkboxUseMultiSeq_Unchecked;
            // WPF raises Click when the user clicks the box, but not when IsChecked is set in
            // code, so changes made in code do not reach this handler.
            checkboxSelectAllSeq.Click += checkboxSelectAllSeq_Click;

            // Wiring for the Sequence editor tab starts here.
            QuickInputButton1.Click += QuickInputButton1_Click;
            AttachDisplayMenu(ButtonViewDisplays1, MenuItemPhaseSequence1, MenuItemLayout1, MenuItemMovIDs1);
            listboxMC.SelectionChanged += listboxMC_SelectionChanged;
            // Checked and Unchecked are separate events, so both are subscribed to give each state
            // a handler.
            togglebuttontips.Checked += togglebuttontips_Checked;
            togglebuttontips.Unchecked += togglebuttontips_Unchecked;

            // The Phase sequence data tab wires only its display menu.
            AttachDisplayMenu(ButtonViewDisplays2, MenuItemPhaseSequence2, MenuItemLayout2, MenuItemMovIDs2);

            // Wiring for the Timing options tab starts here.
            AttachDisplayMenu(ButtonViewDisplays3, MenuItemPhaseSequence3, MenuItemLayout3, MenuItemMovIDs3);
            AttachQuickInputTarget(radioBtnCycleTimeOption0);
            AttachQuickInputTarget(comboBoxPracticalCycleTimeLowerUser);
            // This handler is shared with comboBoxOptimumCycleTimeLowerUser below, so it can tell
            // the two boxes apart only through sender.
            comboBoxPracticalCycleTimeLowerUser.SelectionChanged += dataComboboxProgInput_SelectionChanged;
            AttachQuickInputTarget(radioBtnCycleTimeOption1);
            AttachQuickInputTarget(comboBoxOptimumCycleTimeLowerUser);
            comboBoxOptimumCycleTimeLowerUser.SelectionChanged += dataComboboxProgInput_SelectionChanged;
            AttachQuickInputTarget(radioBtnCycleTimeOption4);
            AttachQuickInputTarget(radioBtnCycleTimeOption2);
            AttachQuickInputTarget(radioBtnCycleTimeOption3);

            // Wiring for the Advanced tab starts here. This button gets Click, GotFocus and
            // LostFocus handlers through AttachQuickInputButton.
            AttachQuickInputButton(QuickInputButton2);
            AttachDisplayMenu(ButtonViewDisplays4, MenuItemPhaseSequence4, MenuItemLayout4, MenuItemMovIDs4);
            listbox_PhasesAdv.SelectionChanged += listbox_PhasesAdv_SelectionChanged;
            AttachQuickInputTarget(cbUndetected);
            togglebuttontips1.Checked += togglebuttontips1_Checked;
            togglebuttontips1.Unchecked += togglebuttontips1_Unchecked;
        }

        /// <summary>
        /// Static because it touches only its arguments. A null binding makes the first += throw a
        /// NullReferenceException.
        /// </summary>
        private static void BindCommand(CommandBinding binding, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed) {
            binding.CanExecute += canExecute;
            binding.Executed += executed;
        }

        /// <summary>
        /// Every tab passes its own set, but all of them reach the same four handlers, which can
        /// learn the clicked element only from sender. The toggle's Click goes to
        /// MenuItemDefault_Click.
        /// </summary>
        private void AttachDisplayMenu(ToggleButton viewDisplays, MenuItem phaseSequence, MenuItem layout, MenuItem movementIDs) {
            viewDisplays.Click += MenuItemDefault_Click;
            phaseSequence.Click += MenuItemPhaseSeq_Click;
            layout.Click += MenuItemLayout_Click;
            movementIDs.Click += MenuItemMovIDs_Click;
        }

        /// <summary>
        /// Wires the tab control hosting the dialog pages.
        /// </summary>
        private void AttachTabControl(TabControl tabControl) {
            // Adds one SelectionChanged subscription, which makes tab switches reach
            // TabControl_SelectionChanged.
            tabControl.SelectionChanged += TabControl_SelectionChanged;
        }

        /// <summary>
        /// Wires a quick input button on one of the dialog pages.
        /// </summary>
        private void AttachQuickInputButton(ButtonBase button) {
            // Along with the click, the button's focus gain and loss are sent to the shared quick
            // input button handlers.
            button.Click += QuickInputButton_Click;
            button.GotFocus += QuickInputButton_GotFocus;
            button.LostFocus += QuickInputButton_LostFocus;
        }

        /// <summary>
        /// Wires the button that opens the view displays menu.
        /// </summary>
        private void AttachViewDisplaysButton(ButtonBase button) {
            // Sends the button's Click to ButtonViewDisplays_Click, a different handler from the
            // MenuItemDefault_Click that AttachDisplayMenu uses.
            button.Click += ButtonViewDisplays_Click;
        }

        /// <summary>
        /// Wires an input control that quick input help follows.
        /// </summary>
        private void AttachQuickInputTarget(UIElement element) {
            // GotFocus and LostFocus are bubbling routed events. For a composite control such as a
            // ComboBox, focus moving into or out of its inner parts also raises them on the
            // element.
            element.GotFocus += QuickInputTarget_GotFocus;
            element.LostFocus += QuickInputTarget_LostFocus;
        }
    }
}
