using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Lógica de interacción para ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        /// <summary>
        /// Win32 calls used to strip the system menu style from this window's native handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressWindow"/> class.
        /// </summary>
        public ProgressWindow()
        {
            InitializeComponent();

            //Progrseport batÍ bailara instantziatzean, x botuna desgaitua.
            Loaded += ProgressWindow_Loaded;
        }

        //Progrseport batÍ bailara instantziatzean, x botuna desgaitua.
        private void ProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Must run on Loaded, not in the constructor: the native handle exists only once the
            // window has been shown, so before that the helper returns zero and the style change
            // would have nothing to act on.
            if (HideCloseButton)
            {
                var hWnd = new WindowInteropHelper(this).Handle;
                // Index -16 reads and writes the window style; clearing bit 0x80000 removes the
                // system menu, which also takes away the title-bar close button. HideCloseButton
                // has to be set before the window loads, because later changes are never applied.
                _ = SetWindowLong(hWnd, -16, GetWindowLong(hWnd, -16) & ~0x80000);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide close button].
        /// </summary>
        public bool HideCloseButton { get; set; }

        #region Dependency Properties

        /// <summary>
        /// The value property
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(int),
            typeof(ProgressWindow),
            new PropertyMetadata(
                (s, e) => ((ProgressWindow)s).OnValueChanged(e)
            )
        );

        /// <summary>
        /// The window closes itself only once Value goes past Maximum, not when it equals it. With
        /// the default Maximum of 100, setting Value to 100 leaves it open and 101 closes it.
        /// </summary>
        private void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Value > Maximum)
            {
                // we're done here
                Close();
            }
        }

        /// <summary>
        ///Gets or sets the Value property.
        ///This dependency property indicates the value of the progress bar.
        /// </summary>
        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// The maximum property
        /// </summary>
        public static DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum",
            typeof(int),
            typeof(ProgressWindow),
            new PropertyMetadata(100));

        /// <summary>
        ///Gets or sets the Maximum property.
        ///This dependency property indicates the maximum value of the progress bar.
        /// </summary>
        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// The text property
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(ProgressWindow));

        /// <summary>
        ///Gets or sets the Text property.
        ///This dependency property indicates the text to be displayed.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }


        #endregion
    }
}
