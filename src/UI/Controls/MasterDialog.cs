/*
 * Gives the application's edit dialogs a common base window. It places each dialog from a position
 * saved in the user workspace, moves the slide panels found in a subclass's content into a
 * bindable collection, and handles the OK, Cancel, Apply, Process and Help commands for the dialog
 * passed as the command parameter. Subclasses supply DoValidateChanges, DoAcceptChanges and
 * DoRejectChanges, and the command handlers, OnClosing and OnClosed decide when each runs, mostly
 * through DialogResult and the _isSubmitChangeOK flag. A modal dialog closes by setting
 * DialogResult: OnClosing then validates and OnClosed accepts or rejects. Closing also writes the
 * dialog's position and slide panel width back to the user workspace for the next dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Runtime.InteropServices;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.SI.UI.Windows.SlidePanels;
using System.Windows.Interop;
using Serilog;
using AlroVex.SI.Resources;
using Screen = System.Windows.Forms.Screen;
using AlroVex.SI.Licensing;

namespace AlroVex.SI.UI.Controls
{
    public abstract class MasterDialog : Window
    {
        /// <summary>
        /// Together with DialogEdited_Minor, this flag enables Apply and triggers the save prompt
        /// on close. Changes are passed to the virtual DialogEditedPropertyChanged hook.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(MasterDialog),
                new UIPropertyMetadata(false, DialogEditedPropertyChanged));



        /// <summary>
        /// Every check in this class treats this second edited flag the same as DialogEdited:
        /// either one set enables Apply and the save prompt, and Cancel on a non-modal dialog
        /// clears both.
        /// </summary>
        public static readonly DependencyProperty DialogEdited_MinorProperty =
            DependencyProperty.Register("DialogEdited_Minor", typeof(bool), typeof(MasterDialog),
                new UIPropertyMetadata(false, DialogEdited_MinorPropertyChanged));


        /// <summary>
        /// Image for the dialog; its change callback only forwards to a virtual hook that does
        /// nothing here.
        /// </summary>
        public static readonly DependencyProperty DialogImageSourceProperty =
            DependencyProperty.Register("DialogImageSource", typeof(ImageSource), typeof(MasterDialog),
                new UIPropertyMetadata(null, DialogImageSourcePropertyChanged));

        /// <summary>
        /// SetWindowPos flags. With SWP_NOSIZE the cx and cy arguments are ignored, and with
        /// SWP_NOZORDER the insert-after handle is ignored, so the calls below can pass the
        /// window's own handle there.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOZORDER = 0x0004;

        /// <summary>
        /// Returns the monitor that Screen.FromHandle picks for this window's handle, falling back
        /// to the primary screen. A handle exists from construction on because the constructor
        /// calls EnsureHandle.
        /// </summary>
        internal System.Windows.Forms.Screen GetDialogScreen()
        {
            var screen = Screen.FromHandle(new WindowInteropHelper(this).Handle);

            if (screen == null)
                screen = Screen.PrimaryScreen;

            return screen;
        }

        /// <summary>
        /// Centres the window in the working area of its current screen, in device pixels. Width
        /// and Height are in 96-dpi units, so they are scaled by the device ratio first. Example:
        /// working area 1920x1040 at (0,0), Width 600, Height 400 and ratio 1.5 give a 900x600
        /// window placed at x=(1920-900)/2=510, y=(1040-600)/2=220. The size arguments are ignored
        /// because of SWP_NOSIZE.
        /// </summary>
        internal void BringDialogToCentre()
        {
            double dpiRatio = 1;

            // WorkingArea is the screen's bounds without taskbars and docked bars, in device
            // pixels.
            System.Drawing.Rectangle dialogScreenBounds = GetDialogScreen().WorkingArea;

            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null)
            {
                // M11 is the horizontal device scale, e.g. 1.5 at 144 dpi, and it is used for both
                // axes. Without a presentation source the ratio stays 1.
                dpiRatio = source.CompositionTarget.TransformToDevice.M11;
            }

            var handle = new WindowInteropHelper(this).Handle;

            SetWindowPos(handle, handle,
                (int) ((dialogScreenBounds.Width - (Width * dpiRatio)) / 2 + dialogScreenBounds.Left), 
                (int) ((dialogScreenBounds.Height - (Height * dpiRatio)) / 2 + dialogScreenBounds.Top), 
                (int) (Width * dpiRatio), 
                (int) (Height * dpiRatio), 
                SWP_NOSIZE | SWP_NOZORDER);

            //Store left and top positions based on screen resolution (96 dpi)
            UserSettingsManager.UserWorkspace.Dialog_Left = Left * dpiRatio;
            // MasterDialog_Initialized reads these two values back, so the next dialog opens at
            // the same place.
            UserSettingsManager.UserWorkspace.Dialog_Top  = Top  * dpiRatio;
        }

        /// <summary>
        /// Reports whether the rectangle overlaps some screen's working area by more than a third
        /// of its width and more than a third of its height. Example: a 600x400 rectangle that
        /// overlaps one screen by 250x150 passes, as 250&gt;200 and 150&gt;133.3; an overlap of
        /// 150x400 fails. The ordering by overlap area only decides which match comes first. Any
        /// match gives true; no match gives false.
        /// </summary>
        internal Boolean CheckIfRectIsOnScreen(Rect rect)
        {
            var result = Screen.AllScreens.
                    Select(s => new { DialogIntersect = Rect.Intersect(rect, new Rect(s.WorkingArea.Left, s.WorkingArea.Top, s.WorkingArea.Width, s.WorkingArea.Height)), Screen = s }).Where(si =>
                        !si.DialogIntersect.IsEmpty 
                        && si.DialogIntersect.Width > rect.Width / 3 
                        && si.DialogIntersect.Height > rect.Height / 3).OrderByDescending(si=>  si.DialogIntersect.Width * si.DialogIntersect.Height).FirstOrDefault();
            
            if (result != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// This function allows us to change class pointer-size attributes.
        /// </summary>
        /// <param name="nIndex">One of the following: GCL_CBCLSEXTRA, GCL_CBWNDEXTRA, GCL_HBRBACKGROUND, GCL_HCURSOR, GCL_HICON, GCL_HICONSM, GCL_HMODULE, GCL_MENUNAME, GCL_STYLE, or GCL_WNDPROC.</param>
        /// <param name="dwNewLong">The replacement value.</param>
        /// <returns> If the function succeeds, the return value is the previous value of the specified 32-bit integer.
        /// If the function fails, the return value is zero. To get extended error information, call GetLastError.</returns>
        public static IntPtr SetClassLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            // An IntPtr.Size above 4 means a 64-bit process, where SetClassLongPtr takes and
            // returns a full pointer. A 32-bit process calls SetClassLong with the value narrowed
            // to 32 bits and wraps its result back into an IntPtr.
            if (IntPtr.Size > 4)
                return SetClassLongPtr64(hWnd, nIndex, dwNewLong);

            return new IntPtr(SetClassLongPtr32(hWnd, nIndex, (uint)dwNewLong.ToInt32()));
        }

        /// <summary>
        /// Runs once for the type. It points the default style key at MasterDialog and registers
        /// the class command bindings, so every dialog instance answers the five dialog commands
        /// without bindings of its own.
        /// </summary>
        static MasterDialog()
        {
            // Ref: https://stackoverflow.com/questions/741956/wpf-pop-up-window-loading-position
            //      Including DefaultStyleKeyProperty below means that the xaml styling isn't used making the app start a bit quicker.
            // This probably isn't needed as the WindowStartupLocation is about to be set to "Manual" anyway.
            
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterDialog),
                new FrameworkPropertyMetadata(typeof(MasterDialog)));

            InitialiseCommands();
        }

        public MasterDialog()
        {
            // -1 means no slide panel width is known yet. OnClosing only saves widths above 10, so
            // this value is never saved.
            _SlidePanelWidth = -1;
            // By default, closing runs validation, the save prompt, and accept or reject in
            // OnClosing and OnClosed. A subclass that clears this flag skips all of that, and any
            // exception from accepting is then swallowed instead of rethrown.
            _isSubmitChangeOK = true;

            SlidePanels = new ObservableCollection<SlidePanel>();
            // The handler keeps ShowSlidePanel true exactly while the collection holds at least
            // one panel.
            SlidePanels.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SlidePanels_CollectionChanged);

            // The runtime subclass chooses the Process button caption. Route-based dialogs share
            // the network caption, and a dialog of none of these types keeps the null default.
            if (this is MasterSiteBasedDialog)
                ProcessButtonText = TryFindResource("dialogtextMasterButtonProcessSite") as string;
            else if (this is MasterAssignBasedDialog)
                ProcessButtonText = TryFindResource("dialogtextMasterButtonProcessAssign") as string;
            else if (this is MasterNetworkBasedDialog)
                ProcessButtonText = TryFindResource("dialogtextMasterButtonProcessNetwork") as string;
            else if (this is MasterRouteBasedDialog)
                ProcessButtonText = TryFindResource("dialogtextMasterButtonProcessNetwork") as string;

            // Both handlers are removed again in OnClosed.
            Initialized += MasterDialog_Initialized;
            Loaded += MasterDialog_Loaded;
            // EnsureHandle creates the Win32 window before it is shown. That lets the class value
            // be set here and gives SetWindowPos in MasterDialog_Initialized a real handle. The
            // value passed is a system colour brush from GetSysColorBrush.
            SetClassLong(new WindowInteropHelper(this).EnsureHandle(), (-10), GetSysColorBrush(5));

            // Deal with following scenario:
            //   * While view is maximized the dialog is shown and 'Accepted'.
            //   * While the dialog is visible the row is dragged to the second screen.
            //   * When the dialog is accepted the dialog is shown off the right edge of the screen.
            //   * There are two relevent values: Left and RestoreBounds.Left
            //       - Using RestoreBounds.Left works if the SIDRAI11 window is in a Maximized state.
            //       - Using Left works if the SIDRAI11 window is in a Normal state.
            Left = -100000;
            // MasterDialog_Initialized moves the window from here to the saved or centred
            // position.
            Top = -100000;
        }

        /// <summary>
        /// 32-bit entry point. SetLastError is enabled so a failure code can be read after a zero
        /// result.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetClassLong", SetLastError = true)]
        public static extern uint SetClassLongPtr32(IntPtr hWnd, int nIndex, uint dwNewLong);

        /// <summary>
        /// Pointer-sized entry point, reached only from 64-bit processes through SetClassLong
        /// above.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetClassLongPtr")]
        public static extern IntPtr SetClassLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        static extern IntPtr GetSysColorBrush(int nIndex);

        /// <summary>
        /// Moves the window in device pixels; this class always calls it with SWP_NOSIZE |
        /// SWP_NOZORDER.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint flags);
        
        /// <summary>
        /// Places the dialog before it appears and wires up its slide panels. A Manual startup
        /// location keeps WPF from applying its own startup positioning over the SetWindowPos calls
        /// below.
        /// </summary>
        private void MasterDialog_Initialized(object sender, EventArgs e)
        {
            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

            // The saved coordinates are cast to int for SetWindowPos, so NaN, infinite or
            // out-of-Int32-range values fall back to centring.
            if (double.IsNaN(UserSettingsManager.UserWorkspace.Dialog_Left)
                || double.IsNaN(UserSettingsManager.UserWorkspace.Dialog_Top)
                || (UserSettingsManager.UserWorkspace.Dialog_Left > Int32.MaxValue)
                || (UserSettingsManager.UserWorkspace.Dialog_Left < Int32.MinValue)
                || (UserSettingsManager.UserWorkspace.Dialog_Top > Int32.MaxValue)
                || (UserSettingsManager.UserWorkspace.Dialog_Top < Int32.MinValue)
                || double.IsInfinity(UserSettingsManager.UserWorkspace.Dialog_Left)
                || double.IsInfinity(UserSettingsManager.UserWorkspace.Dialog_Top)
                )
            {
                BringDialogToCentre();
            }
            else
            {
                var hwd = new WindowInteropHelper(this).Handle;
                // This rectangle combines the saved device-pixel position with the WPF Width and
                // Height; it is used only for the one-third overlap test.
                var place = new Rect(UserSettingsManager.UserWorkspace.Dialog_Left, UserSettingsManager.UserWorkspace.Dialog_Top,
                    Width, Height);

                if (CheckIfRectIsOnScreen(place))
                {
                    SetWindowPos(hwd, hwd, (int)UserSettingsManager.UserWorkspace.Dialog_Left, (int)UserSettingsManager.UserWorkspace.Dialog_Top,
                        (int)Width, (int)Height, SWP_NOSIZE | SWP_NOZORDER);
                }
                else
                {
                    // The window is first moved to the saved place so that GetDialogScreen, called
                    // inside BringDialogToCentre, picks the screen for that place. The dialog is
                    // then centred on that screen.
                    SetWindowPos(hwd, hwd, (int)UserSettingsManager.UserWorkspace.Dialog_Left, (int)UserSettingsManager.UserWorkspace.Dialog_Top,
                        (int)Width, (int)Height, SWP_NOSIZE | SWP_NOZORDER);
                    BringDialogToCentre();
                }
            }


            // A stored width of 0 or less keeps the -1 set in the constructor.
            if (UserSettingsManager.UserWorkspace.Slide_Panel_Width > 0)
                _SlidePanelWidth = UserSettingsManager.UserWorkspace.Slide_Panel_Width;

            // The dialogs place their slide panels in their content: each moves into SlidePanels,
            // which the slide control shows, and draws the dialog's control group, or its site (a
            // volume store dialog's site built from its set, with the set; a site dialog's
            // SiteInternal while it sets one, such as a scenario's site with its set's volumes).
            foreach (SlidePanel panel in FindSlidePanels(Content).ToList())
            {
                ((Panel)LogicalTreeHelper.GetParent(panel)).Children.Remove(panel);
                // The panels were collected with ToList before the loop, because removing a panel
                // from its parent changes the logical tree being walked. Each panel's logical
                // parent must be a Panel, or the cast above throws.
                SlidePanels.Add(panel);
                // Each binding uses this dialog as its Source and names a property on it. A site
                // panel in a non-volume-store dialog whose runtime type has a public SiteInternal
                // property gets a MultiBinding over SiteInternal then Site, combined by
                // FirstSiteConverter. Other site panels bind to SiteInternal on volume store
                // dialogs and to Site elsewhere.
                if (panel is CCGBasedSlidePanel)
                    panel.SetBinding(CCGBasedSlidePanel.CCGProperty, new Binding("SelectedControlGroup") { Source = this });
                else if (panel is SiteBasedSlidePanel && this is not MasterVolumeStoreBasedDialog && GetType().GetProperty("SiteInternal") != null)
                    panel.SetBinding(SiteBasedSlidePanel.SiteProperty, new MultiBinding { Converter = new FirstSiteConverter(), Bindings = { new Binding("SiteInternal") { Source = this }, new Binding("Site") { Source = this } } });
                else if (panel is SiteBasedSlidePanel)
                    panel.SetBinding(SiteBasedSlidePanel.SiteProperty, new Binding(this is MasterVolumeStoreBasedDialog ? "SiteInternal" : "Site") { Source = this });
                // Volume store dialogs also feed SiteVolumeBin to their site panels, whichever
                // Site binding was chosen above.
                if (panel is SiteBasedSlidePanel && this is MasterVolumeStoreBasedDialog)
                    panel.SetBinding(SiteBasedSlidePanel.SiteVolumeBinProperty, new Binding("SiteVolumeBin") { Source = this });
            }
        }

        /// <summary>
        /// Walks the logical tree depth-first from the given element and yields each SlidePanel
        /// found, without looking inside a SlidePanel. Children that are not DependencyObjects,
        /// such as plain text, and a null content yield nothing.
        /// </summary>
        private static IEnumerable<SlidePanel> FindSlidePanels(object element) =>
            element is SlidePanel panel ? new[] { panel }
            : element is DependencyObject parent ? LogicalTreeHelper.GetChildren(parent).Cast<object>().SelectMany(FindSlidePanels)
            : Enumerable.Empty<SlidePanel>();

        /// <summary>
        /// Called on each add or remove; ShowSlidePanel becomes false again once the last panel is
        /// removed.
        /// </summary>
        private void SlidePanels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (SlidePanels != null)
                ShowSlidePanel = SlidePanels.Any();
        }

        /// <summary>
        /// The handlers take the dialog from the command parameter, not from the sender, so a
        /// button must pass its dialog as CommandParameter. With any other parameter, the Executed
        /// handlers do nothing and the CanExecute handlers leave CanExecute false.
        /// </summary>
        private static void InitialiseCommands()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MasterDialog),
                new CommandBinding(ProcessDialogCommand, OnProcessDialogCommandExecuted, OnProcessDialogCommandCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MasterDialog),
                new CommandBinding(_okdialogCommand, OnOkDialogCommandExecuted));

            CommandManager.RegisterClassCommandBinding(typeof(MasterDialog),
                new CommandBinding(_applydialogCommand, OnApplyDialogCommandExecuted, OnApplyDialogCommandCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(MasterDialog),
                new CommandBinding(_canceldialogCommand, OnCancelDialogCommandExecuted));

            CommandManager.RegisterClassCommandBinding(typeof(MasterDialog),
                new CommandBinding(_helpdialogCommand, OnHelpDialogCommandExecuted));
        }

        /// <summary>
        /// Walks up the visual parents, starting from the element's parent, and returns the first
        /// MasterDialog, or null once the root is passed without finding one. The element passed in
        /// is not tested itself.
        /// </summary>
        public static MasterDialog GetParentDialog(DependencyObject visual)
        {
            do
            {
                visual = VisualTreeHelper.GetParent(visual);

                if (visual is MasterDialog)
                    return visual as MasterDialog;
            }
            while (visual != null);

            return null;
        }

        #region Properties

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public bool DialogEdited_Minor
        {
            get { return (bool)GetValue(DialogEdited_MinorProperty); }
            set { SetValue(DialogEdited_MinorProperty, value); }
        }

        public ImageSource DialogImageSource
        {
            get { return (ImageSource)GetValue(DialogImageSourceProperty); }
            set { SetValue(DialogImageSourceProperty, value); }
        }

        /// <summary>
        /// MasterDialog_Loaded sets this to the width without a slide panel; OnRenderSizeChanged
        /// measures the panel width against it.
        /// </summary>
        public double InitialWidth
        {
            get { return (double)GetValue(InitialWidthProperty); }
            set { SetValue(InitialWidthProperty, value); }
        }

        public double InitialHeight
        {
            get { return (double)GetValue(InitialHeightProperty); }
            set { SetValue(InitialHeightProperty, value); }
        }

        public bool ShowApplyButton
        {
            get { return (bool)GetValue(ShowApplyButtonProperty); }
            set { SetValue(ShowApplyButtonProperty, value); }
        }

        public bool ShowProcessButton
        {
            get { return (bool)GetValue(ShowProcessButtonProperty); }
            set { SetValue(ShowProcessButtonProperty, value); }
        }

        public string ProcessButtonText
        {
            get { return (string) GetValue(ProcessButtonTextProperty); }
            set { SetValue(ProcessButtonTextProperty, value); }
        }

        /// <summary>
        /// SlidePanels_CollectionChanged keeps this in step with SlidePanels.
        /// </summary>
        public bool ShowSlidePanel
        {
            get { return (bool)GetValue(ShowSlidePanelProperty); }
            set { SetValue(ShowSlidePanelProperty, value); }
        }

        public bool IsSlidePanelVisible
        {
            get { return (bool)GetValue(IsSlidePanelVisibleProperty); }
            set { SetValue(IsSlidePanelVisibleProperty, value); }
        }

        /// <summary>
        /// The constructor creates this collection, and MasterDialog_Initialized fills it with the
        /// panels moved out of Content.
        /// </summary>
        public ObservableCollection<SlidePanel> SlidePanels
        {
            get { return (ObservableCollection<SlidePanel>)GetValue(SlidePanelsProperty); }
            set { SetValue(SlidePanelsProperty, value); }
        }

        public bool ShowMargin
        {
            get { return (bool)GetValue(ShowMarginProperty); }
            set { SetValue(ShowMarginProperty, value); }
        }

        #endregion

        #region Local Data Members
        /// <summary>
        /// Last measured slide panel width in 96-dpi units, -1 until known; it is saved to the
        /// workspace only when above 10.
        /// </summary>
        private double _SlidePanelWidth;
        #endregion

        public static readonly DependencyProperty ShowApplyButtonProperty =
            DependencyProperty.Register("ShowApplyButton", typeof(bool), typeof(MasterDialog), new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowProcessButtonProperty =
            DependencyProperty.Register("ShowProcessButton", typeof(bool), typeof(MasterDialog), new UIPropertyMetadata(true));

        public static readonly DependencyProperty ProcessButtonTextProperty =
            DependencyProperty.Register("ProcessButtonText", typeof(string), typeof(MasterDialog), new UIPropertyMetadata(null));

        public static DependencyProperty ShowSlidePanelProperty =
            DependencyProperty.Register("ShowSlidePanel", typeof(bool), typeof(MasterDialog), new PropertyMetadata(false));

        public static DependencyProperty IsSlidePanelVisibleProperty =
            DependencyProperty.Register("IsSlidePanelVisible", typeof(bool), typeof(MasterDialog), new PropertyMetadata(false));

        /// <summary>
        /// Registered without metadata, so the value is null until the constructor assigns a
        /// collection.
        /// </summary>
        public static DependencyProperty SlidePanelsProperty =
            DependencyProperty.Register("SlidePanels", typeof(ObservableCollection<SlidePanel>), typeof(MasterDialog), null);

        public static readonly DependencyProperty ShowMarginProperty =
            DependencyProperty.Register("ShowMargin", typeof(bool), typeof(MasterDialog), new PropertyMetadata(true));

        /// <summary>
        /// Registered without metadata, so the value is 0 until Loaded sets it.
        /// </summary>
        public static DependencyProperty InitialWidthProperty =
            DependencyProperty.Register("InitialWidth", typeof(double), typeof(MasterDialog));

        public static DependencyProperty InitialHeightProperty =
            DependencyProperty.Register("InitialHeight", typeof(double), typeof(MasterDialog));





        /// <summary>
        /// Called by Cancel on non-modal dialogs, and from OnClosed when a submitting dialog closes
        /// with a DialogResult that is not true.
        /// </summary>
        protected abstract void DoRejectChanges();

        /// <summary>
        /// Called by OK on non-modal dialogs, by Apply, by Yes at the save prompt on non-modal
        /// dialogs, and from OnClosed when DialogResult is true.
        /// </summary>
        protected abstract void DoAcceptChanges();

        /// <summary>
        /// Returning false keeps the dialog open on OK, Process or Yes, and stops Apply before
        /// anything is accepted.
        /// </summary>
        protected abstract bool DoValidateChanges();

        /// <summary>
        /// The Process command sets this just before DialogResult closes the dialog, so closing
        /// code can tell Process from OK. It is cleared when validation cancels the close and at
        /// the end of OnClosed.
        /// </summary>
        protected bool _isProcessButtonClicked;

        protected bool _isSubmitChangeOK;

        /// <summary>
        /// These static callbacks forward each change to the matching virtual hook on the instance,
        /// so subclasses can react by overriding the hook.
        /// </summary>
        private static void DialogEditedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MasterDialog).DialogEditedPropertyChanged(args);
        }

        private static void DialogEdited_MinorPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MasterDialog).DialogEdited_MinorPropertyChanged(args);
        }

        private static void DialogImageSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MasterDialog).DialogImageSourcePropertyChanged(args);
        }

        /// <summary>
        /// Empty here; overrides run on every change of DialogEdited.
        /// </summary>
        protected virtual void DialogEditedPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void DialogEdited_MinorPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        protected virtual void DialogImageSourcePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// MasterDialog owns these commands and handles them through the class bindings from
        /// InitialiseCommands; the public properties below expose them to XAML.
        /// </summary>
        private static RoutedUICommand _okdialogCommand =
            new RoutedUICommand("OKDialogCommand", "OKDialogCommand", typeof(MasterDialog));

        private static RoutedUICommand _canceldialogCommand =
            new RoutedUICommand("CancelDialogCommand", "CancelDialogCommand", typeof(MasterDialog));

        private static RoutedUICommand _applydialogCommand =
            new RoutedUICommand("ApplyDialogCommand", "ApplyDialogCommand", typeof(MasterDialog));

        private static RoutedUICommand _processdialogCommand =
            new RoutedUICommand("ProcessDialogCommand", "ProcessDialogCommand", typeof(MasterDialog));

        private static RoutedUICommand _helpdialogCommand =
            new RoutedUICommand("HelpDialogCommand", "HelpDialogCommand", typeof(MasterDialog));

        public static RoutedUICommand OkDialogCommand { get { return _okdialogCommand; } }

        public static RoutedUICommand CancelDialogCommand { get { return _canceldialogCommand; } }

        public static RoutedUICommand ApplyDialogCommand { get { return _applydialogCommand; } }

        public static RoutedUICommand ProcessDialogCommand { get { return _processdialogCommand; } }

        public static RoutedUICommand HelpDialogCommand { get { return _helpdialogCommand; } }

        /// <summary>
        /// OK closes a modal dialog through DialogResult, so OnClosing validates and OnClosed
        /// accepts. A non-modal dialog accepts its changes here and then closes.
        /// </summary>
        private static void OnOkDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var dialog = args.Parameter as MasterDialog;

            if (dialog != null)
            {
                // A modal dialog is closed by setting its result.
                if (ComponentDispatcher.IsThreadModal)
                {
                    dialog.DialogResult = true;
                    return;
                }

                dialog.DoAcceptChanges();
                dialog.Close();
            }
        }

        /// <summary>
        /// Cancel gives a modal dialog DialogResult false, so OnClosed rejects the changes. A
        /// non-modal dialog rejects them here.
        /// </summary>
        private static void OnCancelDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var dialog = args.Parameter as MasterDialog;

            if (dialog != null)
            {
                // A modal dialog is closed by setting its result.
                if (ComponentDispatcher.IsThreadModal)
                {
                    dialog.DialogResult = false;
                    return;
                }

                // The edits are taken back here, so the close neither offers to save them nor
                // takes them back again.
                dialog.DoRejectChanges();
                dialog.DialogEdited = false;
                dialog.DialogEdited_Minor = false;
                dialog.Close();
            }
        }

        /// <summary>
        /// Forwards to the instance method so subclasses can override Apply; the command ignores
        /// its return value.
        /// </summary>
        private static void OnApplyDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var dialog = args.Parameter as MasterDialog;

            if (dialog != null)
                dialog.OnApplyDialogCommandExecuted(args);
        }

        /// <summary>
        /// Validates, then accepts without closing, and returns true on success. If accepting
        /// throws, a submitting dialog rethrows; otherwise the dialog is closed and false is
        /// returned.
        /// </summary>
        protected virtual bool OnApplyDialogCommandExecuted(ExecutedRoutedEventArgs args)
        {
            if (!DoValidateChanges()) return false;

            try
            {
                DoAcceptChanges();
            }
            catch (Exception)
            {
                if (_isSubmitChangeOK)
                    throw;
                else
                {
                    Close();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The network configuration dialog is tested first and is enabled by its merge modes,
        /// whatever the edited flags say. Any other dialog enables Apply while either edited flag
        /// is set.
        /// </summary>
        private static void OnApplyDialogCommandCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            var dialog = args.Parameter as MasterDialog;
            var nwDialog = args.Parameter as AddSubnetworkToNetworkConfigurationDialog;

            if (nwDialog != null)
                args.CanExecute = nwDialog.IsMergeNetworksMode || nwDialog.HasNetworksMergedMode;
            else if (dialog != null)
                args.CanExecute = (dialog.DialogEdited || dialog.DialogEdited_Minor);
        }


        /// <summary>
        /// Process closes the dialog as accepted, which needs the dialog to have been shown
        /// modally. The flag is set before DialogResult so the closing code can see it.
        /// </summary>
        private static void OnProcessDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var dialog = args.Parameter as MasterDialog;
            if (dialog == null) return;  

            dialog._isProcessButtonClicked = true;
            dialog.DialogResult = true;
        }

        /// <summary>
        /// Each dialog family needs a licence, and all except site dialogs also need a non-empty
        /// target; OverrideProcessCheck lets a subclass enable Process when the target is empty.
        /// The parameter is tested as site, then assign, then network, then route, so a dialog that
        /// matches several types takes the first branch.
        /// </summary>
        private static void OnProcessDialogCommandCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            AssignScheme assignment;
            Network nw;
            Route route;

            var sd = args.Parameter as MasterSiteBasedDialog;
            var nd = args.Parameter as MasterNetworkBasedDialog;
            var ad = args.Parameter as MasterAssignBasedDialog;
            var rd = args.Parameter as MasterRouteBasedDialog;

            if (sd != null)
            {
                // Site dialogs depend only on the licence and their own IsDialogProcessEnabled.
                args.CanExecute = (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && sd.IsDialogProcessEnabled;
            }
            else if (ad != null)
            {
                if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
                    args.CanExecute = false;
                else
                {
                    // An assignment needs a scheme folder and a network; after that, either
                    // network sites or the override enable it.
                    assignment = ad.AssignScheme;
                    if (assignment == null || assignment.SchemeFolder == null)
                        args.CanExecute = false;
                    else
                    {
                        nw = assignment.Network;
                        if (nw == null)
                            args.CanExecute = false;
                        else
                            args.CanExecute = nw.NetworkSites.Any() || ad.OverrideProcessCheck();
                    }
                }
            }
            else if (nd != null)
            {
                if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
                    args.CanExecute = false;
                else
                {
                    nw = nd.Network;
                    if (nw == null)
                        args.CanExecute = false;
                    else if (args.Parameter is NetworkRouteOutputOptionsDialog)
                        args.CanExecute = nw.Routes.Any(r => r.IsIncludedInMultiRoutesSummary) || nd.OverrideProcessCheck();
                    else
                        args.CanExecute = nw.NetworkSites.Any() || nd.OverrideProcessCheck();
                }
            }
            else if (rd != null)
            {
                if (!(bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty))
                    args.CanExecute = false;
                else
                {
                    // A route needs at least one route network site, or the override.
                    route = rd.Route;
                    if (route == null)
                        args.CanExecute = false;
                    else
                        args.CanExecute = route.RouteNwSites.Any() || rd.OverrideProcessCheck();
                }
            }
        }

        private static void OnHelpDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var dialog = args.Parameter as MasterDialog;

            if (dialog != null)
                dialog.DoHelp();
        }

        /// <summary>
        /// Nothing to do here: the dialogs' texts come from the string resource dictionaries
        /// (DynamicResource), which follow the chosen language themselves.
        /// </summary>
        protected void TranslateControls()
        {
        }

        /// <summary>
        /// Reads the HelpProvider help string from this dialog and, if one is set, opens the help
        /// file named by the stringHelpFilename resource at the topic formed by adding .html. For
        /// example, a help string X opens X.html. With no help string, nothing happens.
        /// </summary>
        protected virtual void DoHelp()
        {
            var helpString = GetValue(HelpProvider.HelpStringProperty) as string;

            if (!string.IsNullOrEmpty(helpString))
                System.Windows.Forms.Help.ShowHelp(null, Application.Current.TryFindResource("stringHelpFilename") as string, string.Format("{0}.html", helpString));
        }

        /// <summary>
        /// Decides whether the close goes ahead and, if it does, saves the position and slide panel
        /// width. base.OnClosing runs first, so Closing event handlers see the request before the
        /// checks below.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            #region Set save modified data prompt

            // Dialogs that do not submit changes skip validation and the save prompt.
            if (_isSubmitChangeOK)
            {
                var result = DialogResult;

                // A true DialogResult comes from OK, Process or Yes. Invalid data cancels the
                // close and clears the Process flag, so a later close is not taken as Process.
                if (result == true)
                {
                    if (!DoValidateChanges())
                    {
                        _isProcessButtonClicked = false;
                        e.Cancel = true;
                    }
                }
                else if ((DialogEdited || DialogEdited_Minor)
                         && UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation)
                {
                    // Reached on Cancel, on the title-bar close or on a non-modal close while an
                    // edited flag is set, if the user option allows the prompt.
                    bool showMsg = true;
                    // showMsg returns the prompt's do-not-show-again choice, and it is stored
                    // below for later closes.
                    var buttonPressed = showConfirmMessage("msgboxtextSaveChanges", out showMsg);

                    if (buttonPressed == GeneralPurposeModelDialog.DlgResults.YES)
                    {
                        // Yes with invalid data keeps the dialog open rather than discarding the
                        // edits. A non-modal dialog has no DialogResult, so Yes accepts the changes
                        // directly, as its OK does; OnClosed then finds no edits left to reject.
                        if (!DoValidateChanges())
                            e.Cancel = true;
                        else if (ComponentDispatcher.IsThreadModal)
                            DialogResult = true;
                        else
                            DoAcceptChanges();
                    }
                    else if (buttonPressed == GeneralPurposeModelDialog.DlgResults.CANCEL)
                    {
                        // Cancel at the prompt keeps the dialog open. No lets the close go on, and
                        // OnClosed then rejects the edits because DialogResult is not true.
                        e.Cancel = true;
                    }

                    UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation = showMsg;
                }
            }
            #endregion

            // A cancelled close saves nothing, so the stored position stays that of the last
            // dialog that actually closed.
            if (e.Cancel) return;

            var source = PresentationSource.FromVisual(this);
            double dpiRatio = 1;

            if (source != null)
            {
                dpiRatio = source.CompositionTarget.TransformToDevice.M11;
            }
            //Store left and top positions based on screen resolution (96 dpi)
            UserSettingsManager.UserWorkspace.Dialog_Left = Left * dpiRatio;
            UserSettingsManager.UserWorkspace.Dialog_Top = Top * dpiRatio;

            // The limit of 10 keeps the -1 starting value and small or negative measured widths
            // out of the workspace.
            if (_SlidePanelWidth > 10)
                UserSettingsManager.UserWorkspace.Slide_Panel_Width = _SlidePanelWidth;
        }

        /// <summary>
        /// Runs after the window has closed. It unhooks the handlers, accepts or rejects according
        /// to DialogResult, checks project data for project dialogs, and restores the owner's
        /// status. Only an owner that is a MainWindow gets status changes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            var win = Owner as MainWindow;

            try
            {
                Initialized -= MasterDialog_Initialized;
                Loaded -= MasterDialog_Loaded;

                if (win != null)
                    win.ApplicationStatus = 16;    // HATObservedView.BusyCursor;

                // With DialogResult true, OK, Process and Yes on modal dialogs save here, after
                // OnClosing has validated.
                if (_isSubmitChangeOK)
                {
                    if (DialogResult == true)
                    {
                        if (win != null)
                            win.ApplicationStatusText = TryFindResource("stringUpdatingData") as string;

                        DoAcceptChanges();
                    }
                    else
                    {
                        DoRejectChanges();
                    }
                }

                // Project database dialogs then check the project data. A failure is logged and
                // reported with the log path, and the close is not stopped.
                var dialog = this as MasterSIProjectDBBasedDialog;

                if (dialog != null && dialog.ProjectContext != null)
                {
                    var msgBuilder = new StringBuilder();

                    if (!dialog.ProjectContext.CheckNewMCAndPedData(true, false, msgBuilder))
                    {
                        Log.Error(msgBuilder.ToString());
                        MessageBox.Show(String.Format(SIResourceManager.GetStringResource("stringNewMCsPedsDataError"), 
                            EVMEVIK.SIApp.LogPath), "Data Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception)
            {
                // A non-submitting dialog swallows any exception from the steps above. A
                // submitting one rethrows it, and the finally block still runs.
                if (_isSubmitChangeOK)
                    throw;
            }
            finally
            {
                // The Process flag is cleared on every close, whether or not an exception escaped.
                _isProcessButtonClicked = false;

                // The owner is set back to Ready and focused unless its status is 1 at this point.
                if (win != null && win.ApplicationStatus != 1)
                {
                    win.ApplicationStatus = (int)enumApplicationStatus.Ready;    //HATObservedView.NormalCursor;
                    win.Focus();
                }
            }
        }

        /// <summary>
        /// Takes the slide panel width as how far Width has grown beyond InitialWidth. Example:
        /// InitialWidth 600 and Width 850 give 250, which is stored. A width within 0.01 of
        /// InitialWidth leaves the last value, and a result of 10 or less is kept in the field but
        /// not stored.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Preserve slide panel width
            if (Math.Abs(InitialWidth - Width) > 0.01)
            {
                _SlidePanelWidth = Width - InitialWidth;

                if (_SlidePanelWidth > 10)
                    UserSettingsManager.UserWorkspace.Slide_Panel_Width = _SlidePanelWidth;
            }
        }

        private void MasterDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The width without a slide panel, which closing a panel returns to.
            InitialWidth = ActualWidth;
        }

        /// <summary>
        /// Shows the do-not-show-again message box modally over this dialog, with the text from the
        /// given resource key. It returns the button pressed and, through showMsg, whether the
        /// prompt should appear again.
        /// </summary>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
        {
            DoNotShowAgainMsgDialog form;

            form = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string);
            form.Owner = this;
            form.ShowDialog();
            showMsg = form.ShowConfirmationMsg;

            return form.ButtonClicked;
        }
    }
}
