/*
 * A base WPF window for dialogs. Its dependency properties hold an image and a set of boolean
 * flags that say which buttons, button bar and close icon to show. Its static routed commands are
 * for those buttons. A protected result field, exposed read-only, starts at CANCEL. Derived
 * dialogs can call a recursive check for validation errors in visible numeric boxes. A Help
 * command bound at class level on every Button opens a help topic chosen by the dialog's attached
 * help string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Derived dialogs supply their content. The static constructor gives this type its own default
    /// style key, so the look and the button layout come from a style that is not shown here.
    /// </summary>
    public class GeneralPurposeModelDialog : Window
    {
        /// <summary>
        /// Possible values of ButtonClicked. CANCEL is the starting value of buttonClicked.
        /// </summary>
        public enum DlgResults
        {
            YES, NO, CANCEL
        }

        #region Commands

        /// <summary>
        /// The OK and Cancel commands under the names the licence dialogs' command bindings use:
        /// the dialog's own OK and Cancel, which its buttons send.
        /// </summary>
        public static RoutedUICommand OkCommand => OkDialogCommand;
        public static RoutedUICommand CancelCommand => CancelDialogCommand;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Defaults to null. Each change goes through the static callback to the virtual
        /// DialogImageSourcePropertyChanged(args), so a derived dialog can react by overriding it.
        /// </summary>
        public static readonly DependencyProperty DialogImageSourceProperty = DependencyProperty.Register(
                        "DialogImageSource",
                        typeof(ImageSource),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(null,
                                               DialogImageSourcePropertyChanged));

        /// <summary>
        /// The Show* flags are plain booleans with no change callbacks. All of them default to true
        /// except ShowCancelProcessButton and ShowStopMessagesButton.
        /// </summary>
        public static readonly DependencyProperty ShowYesButtonProperty = DependencyProperty.Register(
                        "ShowYesButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowNoButtonProperty = DependencyProperty.Register(
                        "ShowNoButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowOKButtonProperty = DependencyProperty.Register(
                        "ShowOKButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowCancelButtonProperty = DependencyProperty.Register(
                        "ShowCancelButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowApplyButtonProperty = DependencyProperty.Register(
                        "ShowApplyButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowHelpButtonProperty = DependencyProperty.Register(
                        "ShowHelpButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowButtonBarProperty = DependencyProperty.Register(
                        "ShowButtonBar",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowCloseIconProperty = DependencyProperty.Register(
                        "ShowCloseIcon",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(true));

        /// <summary>
        /// Defaults to false, unlike the standard buttons above, so a dialog must opt in to it.
        /// </summary>
        public static readonly DependencyProperty ShowCancelProcessButtonProperty = DependencyProperty.Register(
                        "ShowCancelProcessButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to false, like ShowCancelProcessButton.
        /// </summary>
        public static readonly DependencyProperty ShowStopMessagesButtonProperty = DependencyProperty.Register(
                        "ShowStopMessagesButton",
                        typeof(bool),
                        typeof(GeneralPurposeModelDialog),
                        new UIPropertyMetadata(false));

        #endregion Dependency Properties

        #region Commands

        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static GeneralPurposeModelDialog()
        {
            // Makes WPF look up the default style keyed by this type instead of the style for
            // Window, which would otherwise apply to the subclass.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GeneralPurposeModelDialog), new FrameworkPropertyMetadata(typeof(GeneralPurposeModelDialog)));
            // The binding is registered on the Button class, not on this dialog. Any Button in the
            // application that raises HelpDialogCommand reaches OnHelpDialogCommandExecuted, which
            // then filters on the command parameter.
            CommandManager.RegisterClassCommandBinding(typeof(Button), new CommandBinding(HelpDialogCommand, OnHelpDialogCommandExecuted));
        }

        /// <summary>
        /// Each command uses the same string for its text and its name, and is owned by this type.
        /// The backing fields are created once, and the getters always return the same instance.
        /// </summary>
        private static RoutedUICommand _yesdialogCommand = new RoutedUICommand("YesDialogCommand", "YesDialogCommand", typeof(GeneralPurposeModelDialog));
        public static RoutedUICommand YesDialogCommand
        {
            get { return _yesdialogCommand; }
        }

        private static RoutedUICommand _nodialogCommand = new RoutedUICommand("NoDialogCommand", "NoDialogCommand", typeof(GeneralPurposeModelDialog));
        public static RoutedUICommand NoDialogCommand
        {
            get { return _nodialogCommand; }
        }

        private static RoutedUICommand _okdialogCommand = new RoutedUICommand("OKDialogCommand", "OKDialogCommand", typeof(GeneralPurposeModelDialog));
        public static RoutedUICommand OkDialogCommand
        {
            get { return _okdialogCommand; }
        }

        private static RoutedUICommand _canceldialogCommand = new RoutedUICommand("CancelDialogCommand", "CancelDialogCommand", typeof(GeneralPurposeModelDialog));
        public static RoutedUICommand CancelDialogCommand
        {
            get { return _canceldialogCommand; }
        }

        private static RoutedUICommand _applydialogCommand = new RoutedUICommand("ApplyDialogCommand", "ApplyDialogCommand", typeof(GeneralPurposeModelDialog));
        public static RoutedUICommand ApplyDialogCommand
        {
            get { return _applydialogCommand; }
        }

        private static RoutedUICommand _helpdialogCommand = new RoutedUICommand("HelpDialogCommand", "HelpDialogCommand", typeof(GeneralPurposeModelDialog));
        public static RoutedUICommand HelpDialogCommand
        {
            get { return _helpdialogCommand; }
        }

        /// <summary>
        /// Stays at CANCEL until a derived class assigns another value. Code that reads
        /// ButtonClicked after a close that set nothing therefore sees CANCEL.
        /// </summary>
        protected DlgResults buttonClicked = DlgResults.CANCEL;

        #endregion Commands

        #region Properties

        public ImageSource DialogImageSource
        {
            get { return (ImageSource)GetValue(DialogImageSourceProperty); }
            set { SetValue(DialogImageSourceProperty, value); }
        }

        public bool ShowYesButton
        {
            get { return (bool)GetValue(ShowYesButtonProperty); }
            set { SetValue(ShowYesButtonProperty, value); }
        }

        public bool ShowNoButton
        {
            get { return (bool)GetValue(ShowNoButtonProperty); }
            set { SetValue(ShowNoButtonProperty, value); }
        }

        public bool ShowOKButton
        {
            get { return (bool)GetValue(ShowOKButtonProperty); }
            set { SetValue(ShowOKButtonProperty, value); }
        }

        public bool ShowCancelButton
        {
            get { return (bool)GetValue(ShowCancelButtonProperty); }
            set { SetValue(ShowCancelButtonProperty, value); }
        }

        public bool ShowApplyButton
        {
            get { return (bool)GetValue(ShowApplyButtonProperty); }
            set { SetValue(ShowApplyButtonProperty, value); }
        }

        public bool ShowHelpButton
        {
            get { return (bool)GetValue(ShowHelpButtonProperty); }
            set { SetValue(ShowHelpButtonProperty, value); }
        }

        public bool ShowButtonBar
        {
            get { return (bool)GetValue(ShowButtonBarProperty); }
            set { SetValue(ShowButtonBarProperty, value); }
        }

        public bool ShowCloseIcon
        {
            get { return (bool)GetValue(ShowCloseIconProperty); }
            set { SetValue(ShowCloseIconProperty, value); }
        }

        public bool ShowCancelProcessButton
        {
            get { return (bool)GetValue(ShowCancelProcessButtonProperty); }
            set { SetValue(ShowCancelProcessButtonProperty, value); }
        }

        public bool ShowStopMessagesButton
        {
            get { return (bool)GetValue(ShowStopMessagesButtonProperty); }
            set { SetValue(ShowStopMessagesButtonProperty, value); }
        }

        /// <summary>
        /// Read-only for callers. Only this class and its subclasses can change the result, through
        /// the protected field.
        /// </summary>
        public DlgResults ButtonClicked
        {
            get { return buttonClicked; }
        }

        #endregion Properties

        #region Event handlers

        /// <summary>
        /// The callback is registered only on this type's property, so obj is this dialog or a
        /// subclass. The call resolves to the protected virtual overload, not to this static
        /// method, because the argument lists differ.
        /// </summary>
        private static void DialogImageSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as GeneralPurposeModelDialog).DialogImageSourcePropertyChanged(args);
        }

        /// <summary>
        /// Here sender is the Button that raised the command, not the dialog. A Help button must
        /// pass its dialog as CommandParameter. With any other parameter, or none, the command does
        /// nothing.
        /// </summary>
        private static void OnHelpDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (args.Parameter is GeneralPurposeModelDialog)
                (args.Parameter as GeneralPurposeModelDialog).DoHelp();
        }

        #endregion Event handlers

        #region Protected methods

        /// <summary>
        /// An empty hook by default. Overrides see both the old and the new image source in args.
        /// </summary>
        protected virtual void DialogImageSourcePropertyChanged(DependencyPropertyChangedEventArgs args)
        {/* Override this to do something to the content when the image source is changed in the designer or in code */
        }

        /// <summary>
        /// A depth-first walk of the logical tree below obj that returns true at the first error
        /// found. obj itself is not tested, only its descendants.
        /// </summary>
        protected virtual bool HasInputError(DependencyObject obj)
        {
            foreach (var node in LogicalTreeHelper.GetChildren(obj))
            {
                // Children that are not UIElements, such as plain strings in a content tree, are
                // skipped. A Hidden or Collapsed element is skipped together with its whole
                // subtree. For example, an invalid box inside a collapsed panel does not count.
                if (node is UIElement uiNode && uiNode.Visibility == Visibility.Visible)
                {
                    // A ValidatedNumericBox is checked through its validation error flag and is
                    // not descended into. Every other visible element is searched recursively.
                    if (node is ValidatedNumericBox vBox)
                    {
                        if (Validation.GetHasError(vBox))
                            return true;
                    }
                    else if (HasInputError(uiNode)) return true;
                }
            }

            // Also reached when obj has no logical children at all.
            return false;
        }

        /// <summary>
        /// Called by the class-level Help handler. Derived dialogs can override it to show help
        /// another way.
        /// </summary>
        protected virtual void DoHelp()
        {
            // Reads the HelpString attached property from HelpProvider on this dialog. A null,
            // empty or non-string value leaves the method without showing anything.
            string helpString = base.GetValue(HelpProvider.HelpStringProperty) as string;

            if (!string.IsNullOrEmpty(helpString))
            {
                // TryFindResource gives null when the key is missing, and the cast gives null when
                // the resource is not a string. No check follows, so the help file name passed on
                // may be null.
                var helpfilename = Application.Current.TryFindResource("stringHelpFilename") as string;
                // Uses the Windows Forms help viewer with no parent control. The topic is the help
                // string plus ".html", so a help string of "Licence" opens the topic
                // "Licence.html".
                System.Windows.Forms.Help.ShowHelp(null, helpfilename, string.Format("{0}.html", helpString));
            }
        }

        #endregion Protected methods

    } // End class GeneralPurposeModelDialog
} // End namespace AlroVex.SI.UI.Controls
